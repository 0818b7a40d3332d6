// Scene 1, the title: touch to start, the pack map, the stage list, the store, the tutorial.
// World units: the camera (orthographic size 5) sees x -2.8..2.8, y -5..5, and x -1.1..1.1, y -2..2 when it focuses a pack
// for its stage list (size 2); UI panels slide between x -10, 0 and 10.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds scene 1: step panels, pack map, stage list and pop-ups, wired into M_TitleUIManager.
/// </summary>
public static class TitleScene
{
    public static void Build()
    {
        SceneKit.Manager();
        // Takes the last object named Manager in the engine's list, the one Manager() has just
        // added.
        var thirdParty = EngineHost.GameObjects.Last(g => g.name == "Manager").GetComponent<M_ThirdPartyManager>();
        // Sets the link fields on this scene's third-party manager.
        thirdParty.rateUrl = "https://example.com/rate";
        thirdParty.facebookUrl = "https://example.com/facebook";
        thirdParty.youtubeUrl = "https://example.com/youtube";
        thirdParty.moreGamesUrl = "https://example.com/more-games";
        var camera = SceneKit.MainCamera(); // O_DragPackMovePanel reads Camera.main in Awake

        var canvas = SceneKit.Make("Canvas", null).transform;

        // The three step panels and their pivots.
        Transform Popup(string name, Transform parent) { var t = SceneKit.At(name, parent, 0, 0); t.localScale = Vector3.zero; return t; }
        // Adds T on a new object and sets the object's active state in one call.
        T UI<T>(string name, Transform parent, bool active = true) where T : Component
        {
            var c = SceneKit.Add<T>(name, parent);
            c.gameObject.SetActive(active);
            return c;
        }
        // An image with a fully transparent colour.
        Image Clear(string name, Transform parent) { var i = UI<Image>(name, parent); i.color = new Color(0, 0, 0, 0); return i; }

        // The panels slide between these pivots at x 0, 10 and -10.
        var centerPivot = SceneKit.At("titleStepPanelPivot", canvas, 0, 0);
        var rightPivot = SceneKit.At("TitleStepPanelRightPivot", canvas, 10, 0);
        var leftPivot = SceneKit.At("TitleStepPanelLeftPivot", canvas, -10, 0);
        var step0 = SceneKit.At("titleStep0", canvas, 0, 0);
        var firstStepPanel = SceneKit.At("firstStepPanel", step0, 0, 0).gameObject;
        // Step 1 starts at x 10, on the right pivot.
        var step1 = SceneKit.At("titleStep1", canvas, 10, 0);
        var step1Basic = SceneKit.At("titleStep1Basic", canvas, 0, 4.2f);
        var step1BasicAfter = SceneKit.At("titleStep1BasicAfterPivot", canvas, 0, 1.5f);
        var step2 = SceneKit.At("titleStep2", canvas, 0, 0);
        // The stage list starts 8 units below step 2; its shown position is stageScrollAfterPivot
        // at y -1.4.
        var stageScroll = SceneKit.At("StageScroll", step2, 0, -8);
        var stageScrollAfter = SceneKit.At("stageScrollAfterPivot", canvas, 0, -1.4f);

        // The pack map: O_PackScroll > pack panel (O_DragPackMovePanel) > seven pack slots and the corner markers.
        var packScroll = SceneKit.Make("PackScroll", canvas).AddComponent<O_PackScroll>();
        var panelObject = SceneKit.Make("PackSelectPanel", packScroll.transform, typeof(RectTransform));
        panelObject.tag = "PackSelectPanel";
        var panelRect = (RectTransform)panelObject.transform;
        panelRect.sizeDelta = new Vector2(16, 12);
        // With a pivot of 0.3, the left edge sits at -0.3 × 16 = -4.8 and the right edge at 0.7 ×
        // 16 = 11.2.
        panelRect.pivot = new Vector2(0.3f, 0.5f); // the rect spans x -4.8..11.2, y -6..6 around the panel's position
        var box = panelObject.AddComponent<BoxCollider2D>();
        box.size = new Vector2(16, 12);
        // The offset moves the collider's centre to the rect's centre, (-4.8 + 11.2) / 2 = 3.2.
        box.offset = new Vector2(3.2f, 0);
        var touchPanel = SceneKit.Make("TouchPanel", canvas).AddComponent<O_DragPackTouchPanel>();
        // Start runs in the order scripts are added, as a script execution order would set it: the map panel registers its
        // listeners before M_TitleUIManager's Start posts to them, and that Start writes the tutorial's end before the pack
        // slots read it. The other title scripts register in Awake.
        var move = panelObject.AddComponent<O_DragPackMovePanel>();
        var t = canvas.gameObject.AddComponent<M_TitleUIManager>();
        // Pack 1's planet is kept for M_TitleUIManager.
        Transform packGroup1 = null;
        for (int p = 1; p <= VarList.allPackCount; p++)
        {
            // Slots run along x from -1.6 in steps of 1.6, so pack 7 sits at 8. Odd packs sit at y
            // -1 and even packs at y 1.
            var slot = SceneKit.At("Pack" + p, panelRect, -1.6f + 1.6f * (p - 1), p % 2 == 1 ? -1 : 1);
            var button = SceneKit.Make("PackButton" + p, slot);
            SceneKit.Make("PackImage" + p, button.transform, typeof(Image));
            UI<Text>("PackName" + p, button.transform).text = "";
            SceneKit.Make("PackLock" + p, button.transform, typeof(Image)); // child 2: the lock image
            // The planet is made after the image, the name and the lock, so it is the button's
            // fourth child.
            var group = PackGroups.Make(p, button.transform);
            if (p == 1) packGroup1 = group.transform;
            button.AddComponent<O_PackSelectButton>();
            var area = SceneKit.Make("PackArea" + p, slot).AddComponent<O_PackSelectArea>();
            area.packSelect = button.GetComponent<O_PackSelectButton>();
            area.touchPanel = touchPanel;
            SceneKit.Make("PackDrag" + p, slot).AddComponent<O_PackSelectButtonDragPanel>();
        }
        move.dragSpeed = 2 * camera.orthographicSize; // divided by the screen height in Start: the map follows the finger
        move.moveSpeed = 10;
        // Both marker pairs sit exactly on the rect's corners, as worked out for the pivot above.
        move.leftUpPos = SceneKit.At("LeftUp", panelRect, -4.8f, 6);
        move.rightDownPos = SceneKit.At("RightDown", panelRect, 11.2f, -6);
        move.leftUpRealPos = SceneKit.At("LeftUpReal", panelRect, -4.8f, 6);
        move.rightDownRealPos = SceneKit.At("RightDownReal", panelRect, 11.2f, -6);
        packScroll.packPanel = panelRect;
        // The list bar sits under step 1 and starts hidden.
        packScroll.listBar = SceneKit.At("PackListBar", step1, 0, -4.5f, false).gameObject;

        // The stage list: 30 O_StageSelect, the most a pack holds (road30, "12 / 30"), in rows of three; O_StageScroll shows
        // those up to the pack's count. The stage object is the button (its image); children 0 back image, 1 number,
        // 2 frame, 3 shadow, 4 gold effect.
        var stageButtons = new O_StageSelect[30];
        for (int s = 1; s <= stageButtons.Length; s++)
        {
            // Three columns at x -0.8, 0 and 0.8, with a new row every 0.6 down. Stage 5 is in
            // column 1, row 1, at (0, -0.6); stage 30 is at (0.8, -5.4).
            var b = SceneKit.At("Stage" + s, stageScroll, -0.8f + 0.8f * ((s - 1) % 3), -0.6f * ((s - 1) / 3)).gameObject;
            var select = b.AddComponent<O_StageSelect>();
            // Stage numbers are 1-based, matching s.
            select.thisStage = s;
            select.stageButtonImage = b.AddComponent<Image>();
            b.AddComponent<Button>();
            // The back image carries its own Button, apart from the Button on the stage object.
            select.stageButtonBackImage = SceneKit.Make("Stage" + s + "Back", b.transform, typeof(Image), typeof(Button)).GetComponent<Image>();
            select.stageButtonText = SceneKit.Add<Text>("Stage" + s + "Text", b.transform);
            SceneKit.Add<Image>("Stage" + s + "Frame", b.transform);
            SceneKit.Make("Stage" + s + "Shadow", b.transform);
            // The gold effect starts hidden.
            SceneKit.At("Stage" + s + "Gold", b.transform, 0, 0, false);
            stageButtons[s - 1] = select;
        }
        var stageScrollScript = stageScroll.gameObject.AddComponent<O_StageScroll>();
        stageScrollScript.stageButtons = stageButtons;

        t.mainCamera = camera;
        t.packSelectPanel = panelRect;
        t.packGroup1 = packGroup1;
        t.titleStepPanelPivot = centerPivot;
        t.TitleStepPanelRightPivot = rightPivot;
        t.TitleStepPanelLeftPivot = leftPivot;
        t.titleStep0 = step0;
        t.firstStepPanel = firstStepPanel;
        t.titleStep1 = step1;
        t.titleStep1Basic = step1Basic;
        t.titleStep1BasicAfterPivot = step1BasicAfter;
        t.titleStep2 = step2;
        t.stageScroll = stageScroll;
        t.stageScrollAfterPivot = stageScrollAfter;
        t.stageScrollScript = stageScrollScript;
        t.stageButton1 = stageButtons[0].transform;
        // Four tier sprites and seven circle sprites.
        t.tierSprite = SceneKit.Many<Sprite>("tier", 4, null);
        t.circleSprite = SceneKit.Many<Sprite>("circle", 7, null);

        // The pack step: the name bar, the stage progress, the back button, the three random buttons.
        t.packButtonNameText = SceneKit.Add<Text>("packButtonNameText", step1Basic);
        t.packNameBarImage = SceneKit.Add<Image>("packNameBarImage", step1Basic);
        t.packStageProgressText = SceneKit.Add<Text>("packStageProgressText", step1Basic);
        t.packStageProgressFrontImage = SceneKit.Add<Image>("packStageProgressFrontImage", step1Basic);
        t.packStageProgressBackImage = SceneKit.Add<Image>("packStageProgressBackImage", step1Basic);
        // The back button sits under step 2 at (-0.9, 1.8) and starts hidden.
        t.titleStepBack = SceneKit.At("titleStepBack", step2, -0.9f, 1.8f, false).gameObject;
        t.backButtonImage = SceneKit.Add<Image>("backButtonImage", t.titleStepBack.transform);
        t.backButtonBackImage = SceneKit.Add<Image>("backButtonBackImage", t.titleStepBack.transform);
        t.backButtonIcon = SceneKit.Add<Image>("backButtonIcon", t.titleStepBack.transform);
        t.stageSelectBackImage = SceneKit.Add<Image>("stageSelectBackImage", stageScroll);
        t.StageStepBackPanel = SceneKit.At("StageStepBackPanel", step2, 0, 0, false).gameObject;
        // Three buttons under step 1, each at scale 0 and inactive.
        t.button3 = Enumerable.Range(0, 3).Select(i => { var b = Popup("button3_" + i, step1); b.gameObject.SetActive(false); return b; }).ToArray();
        t.titleStoreButton = Popup("titleStoreButton", canvas).gameObject;
        t.titleStoreButton.SetActive(false);
        t.noadsButton = Popup("noadsButton", canvas);
        t.noadsButton.gameObject.SetActive(false);
        t.editButton = SceneKit.At("editButton", canvas, 2.2f, 4.4f).gameObject;
        t.emptyPanel = SceneKit.At("emptyPanel", canvas, 0, 0, false).gameObject;
        t.fadeImage = SceneKit.Add<Image>("fadeImage", canvas);
        // The fade image starts fully black.
        t.fadeImage.color = Color.black;
        t.backColor = SceneKit.Add<Image>("backColor", canvas);
        t.packSelectEffect = SceneKit.At("packSelectEffect", canvas, 0, 0, false);
        // Four images under the select effect, which starts hidden.
        for (int i = 0; i < 4; i++) SceneKit.Add<Image>("packSelectEffect" + i, t.packSelectEffect);
        t.listCirclePanel = SceneKit.At("listCirclePanel", step2, 0, 0).gameObject;
        t.listCirclePanelPack1 = SceneKit.At("listCirclePanelPack1", step2, 0, 0).gameObject;
        t.road30 = SceneKit.At("road30", t.listCirclePanel.transform, 0, 0).gameObject;
        // Five placeholders, nonePack1_0 to nonePack1_4, under the circle list.
        t.nonePack1 = SceneKit.Many<GameObject>("nonePack1_", 5, t.listCirclePanel.transform);

        // The pop-ups: new pack, buy pack, store with its reward effect, exit, rate us, tutorial.
        t.newPackPanel = SceneKit.At("newPackPanel", canvas, 0, 0, false).gameObject;
        // Each pop-up follows one pattern: an inactive panel, a transparent back image, and a
        // popup at scale 0 holding its contents.
        t.newPackPanelBackImage = Clear("newPackPanelBackImage", t.newPackPanel.transform);
        t.newPackPanelPopUp = Popup("newPackPanelPopUp", t.newPackPanel.transform);
        t.newPackPanelPopUpTop = SceneKit.Add<Image>("newPackPanelPopUpTop", t.newPackPanelPopUp);
        t.newPackPanelPopUpNameText = SceneKit.Add<Text>("newPackPanelPopUpNameText", t.newPackPanelPopUp);
        t.newPackPanelPopUpButton = SceneKit.Add<Image>("newPackPanelPopUpButton", t.newPackPanelPopUp);
        t.newPackPanelPopUpCicle = SceneKit.Add<Image>("newPackPanelPopUpCicle", t.newPackPanelPopUp);
        t.buyPackPanel = SceneKit.At("buyPackPanel", canvas, 0, 0, false).gameObject;
        t.buyPackPanelBackImage = Clear("buyPackPanelBackImage", t.buyPackPanel.transform);
        t.buyPackPanelPopUp = Popup("buyPackPanelPopUp", t.buyPackPanel.transform);
        t.buyPackPanelPopUpTop = SceneKit.Add<Image>("buyPackPanelPopUpTop", t.buyPackPanelPopUp);
        t.buyPackPanelPopUpNameText = SceneKit.Add<Text>("buyPackPanelPopUpNameText", t.buyPackPanelPopUp);
        t.buyPackPanelPopUpBuyButton = SceneKit.Add<Image>("buyPackPanelPopUpBuyButton", t.buyPackPanelPopUp);
        t.buyPackPanelPopUpCicle = SceneKit.Add<Image>("buyPackPanelPopUpCicle", t.buyPackPanelPopUp);
        t.buyPackPanelPopUpClearText = SceneKit.Add<Text>("buyPackPanelPopUpClearText", t.buyPackPanelPopUp);
        t.storePanel = SceneKit.At("storePanel", canvas, 0, 0, false).gameObject;
        t.storePanelBackImage = Clear("storePanelBackImage", t.storePanel.transform);
        t.storePanelPopUp = Popup("storePanelPopUp", t.storePanel.transform);
        t.haveHintCount = SceneKit.Add<Text>("haveHintCount", t.storePanelPopUp);
        // The reward panel sits on the canvas at scale 0 and starts inactive.
        t.RewardPanel = Popup("RewardPanel", canvas);
        t.RewardPanel.gameObject.SetActive(false);
        t.HintRewardBackImage = SceneKit.Add<Image>("HintRewardBackImage", t.RewardPanel);
        t.gameExitPanel = Clear("gameExitPanel", canvas).gameObject;
        t.gameExitPanel.SetActive(false);
        t.gameExitPopUp = Popup("gameExitPopUp", t.gameExitPanel.transform).gameObject;
        t.rateUsPanel = Clear("rateUsPanel", canvas).gameObject;
        t.rateUsPanel.SetActive(false);
        t.rateUsPopUp = Popup("rateUsPopUp", t.rateUsPanel.transform).gameObject;
        t.tutorialPanel = SceneKit.At("tutorialPanel", canvas, 0, 0, false).gameObject;
        t.tutorialPanelBackImage = Clear("tutorialPanelBackImage", t.tutorialPanel.transform);
        t.tutorialPanelPopUp = Popup("tutorialPanelPopUp", t.tutorialPanel.transform);
        t.tutorialGuidePanel = SceneKit.At("tutorialGuidePanel", canvas, 0, 0, false).gameObject;
        t.tutorialHand1 = SceneKit.At("tutorialHand1", canvas, 0, 0, false).gameObject;
        t.tutorialHand2 = SceneKit.At("tutorialHand2", canvas, 0, 0, false).gameObject;
        // Each hand gets an arrow child that bobs 0.2, starting upward, each 0.4 seconds.
        foreach (var hand in new[] { t.tutorialHand1, t.tutorialHand2 })
        {
            var arrow = SceneKit.Make(hand.name + "Arrow", hand.transform).AddComponent<O_Arrow>();
            arrow.amount = 0.2f; arrow.isFirstUp = true; arrow.time = 0.4f;
        }
        // Runs last, so every field assigned above is kept and only the ones left unset get
        // placeholders under the canvas.
        SceneKit.Fill(t, canvas);
    }
}
