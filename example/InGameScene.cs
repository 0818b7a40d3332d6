// Scene 2, the in-game board.
using EZObjectPools;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds scene 2 in a fixed order: Manager, camera, Canvas with the board, then the background
/// objects.
/// </summary>
public static class InGameScene
{
    public static void Build()
    {
        SceneKit.Manager();
        SceneKit.MainCamera();
        UI();

        // Each of the seven packs gets two background sprites, back{n}_0 and back{n}_1.
        var effects = SceneKit.Add<O_BackGroundEffectManager>("BackgroundEffect", null);
        effects.pack1Sprite = SceneKit.Many<Sprite>("back1_", 2, null); effects.pack2Sprite = SceneKit.Many<Sprite>("back2_", 2, null);
        effects.pack3Sprite = SceneKit.Many<Sprite>("back3_", 2, null); effects.pack4Sprite = SceneKit.Many<Sprite>("back4_", 2, null);
        effects.pack5Sprite = SceneKit.Many<Sprite>("back5_", 2, null); effects.pack6Sprite = SceneKit.Many<Sprite>("back6_", 2, null);
        effects.pack7Sprite = SceneKit.Many<Sprite>("back7_", 2, null);
        // Four effect objects sit under the effect manager, each holding an Image and an
        // O_InGameBackgroundEffect.
        for (int i = 0; i < 4; i++) SceneKit.Make("Effect" + i, effects.transform, typeof(Image), typeof(O_InGameBackgroundEffect));

        var back = SceneKit.Add<O_BackImage>("BackImage", null);
        back.thisSpriteRenderer = back.gameObject.AddComponent<SpriteRenderer>();
        // Seven background sprites, backImage0 to backImage6.
        back.backImageList = SceneKit.Many<Sprite>("backImage", 7, null);
    }

    // The Canvas with M_InGameUIManager, made before O_GameFlow so its listeners are in place first.
    static void UI()
    {
        var canvas = SceneKit.Make("Canvas", null, typeof(RectTransform));
        var ui = canvas.AddComponent<M_InGameUIManager>();
        // The board is made before any field is filled, so ui.gameFlow already points at the real
        // O_GameFlow when Fill runs.
        Board(ui);
        var t = canvas.transform;
        // Both buttons are O_ButtonText objects whose own unset fields are filled with
        // placeholders made under them.
        ui.restartButton = Buttons("restartButton", t);
        ui.homeButton = Buttons("homeButton", t);
        ui.clearPopUpBackTopScale = SceneKit.Add<O_BadgeScaleChange>("clearPopUpBackTopScale", t);
        // The top of the clear popup pulses by 0.1 over 0.5 seconds, every 1 second. It starts
        // disabled, so it does not pulse until something enables it.
        ui.clearPopUpBackTopScale.scaleTime = 0.5f; ui.clearPopUpBackTopScale.scaleCoolTime = 1f; ui.clearPopUpBackTopScale.scaleAmount = 0.1f;
        ui.clearPopUpBackTopScale.enabled = false;

        var hint = SceneKit.Make("hintObject", t, typeof(Image), typeof(Button));
        // hintButton is the Button on the same hint object.
        hint.AddComponent<O_HintObject>().hintButton = hint.GetComponent<Button>();
        ui.hintObject = hint;

        // The planet sits under packGroupParent, whose parent moves between infoPanel and showPackGainPanel.
        ui.infoPanel = SceneKit.Make("infoPanel", t).transform;
        ui.showPackGainPanel = SceneKit.Make("showPackGainPanel", t).transform;
        // The chain is infoPanel > packGroupHolder > packGroupParent. Moving the holder moves the
        // planet with it.
        ui.packGroupParent = SceneKit.Make("packGroupParent", SceneKit.Make("packGroupHolder", ui.infoPanel).transform).transform;
        ui.packGroupGainEndPanel = SceneKit.Make("packGroupGainEndPanel", ui.showPackGainPanel);
        ui.packGroupAfterPos = SceneKit.Make("packGroupAfterPos", t).transform;
        // Two units above the canvas origin.
        ui.packGroupAfterPos.localPosition = new Vector3(0, 2f, 0);

        ui.clearTier1TextTrans = Letters("clearTier1TextTrans", "GOOD", t);
        ui.clearTier2TextTrans = Letters("clearTier2TextTrans", "GREAT", t);
        ui.clearTier3TextTrans = Letters("clearTier3TextTrans", "PERFECT", t);
        ui.gameOverTextTrans = Letters("gameOverTextTrans", "GAMEOVER", t);
        // Three medal objects and three medal sprites, named medal0..2 and tierMedal0..2.
        ui.medalObject = SceneKit.Many<GameObject>("medal", 3, t);
        ui.tierMedalSprite = SceneKit.Many<Sprite>("tierMedal", 3, t);
        // Both arrays hold one element. Only afterRewardAd0 is hidden below; beforeRewardAd0 stays
        // active.
        ui.beforeRewardAdAciveObject = SceneKit.Many<GameObject>("beforeRewardAd", 1, t);
        ui.afterRewardAdAciveObject = SceneKit.Many<GameObject>("afterRewardAd", 1, t);
        ui.creditText = SceneKit.Many<Text>("creditText", 3, t);
        ui.creditPanel = SceneKit.Make("creditPanel", t, typeof(Image), typeof(Button)).GetComponent<Image>();
        ui.overRewardButtonImage = SceneKit.Make("overRewardButtonImage", t, typeof(Image), typeof(Button)).GetComponent<Image>();
        ui.gameExitPanel = SceneKit.Make("gameExitPanel", t, typeof(Image));
        ui.showTimer = SceneKit.Make("showTimer", t, typeof(Image)).transform;
        ui.clearPopUpCloseTrans = SceneKit.Make("clearPopUpCloseTrans", t).transform;
        // World y -12, the same height the pause panel starts at below.
        ui.clearPopUpCloseTrans.position = new Vector3(0, -12f, 0);
        ui.pausePanelActivePos = SceneKit.Make("pausePanelActivePos", t).transform;
        ui.gaugeFullPos = SceneKit.Make("gaugeFullPos", t).transform;
        // The gauge ends sit at y 4: x -2 when empty and x 2 when full.
        ui.gaugeFullPos.position = new Vector3(2f, 4f, 0);
        ui.gaugeEmptyPos = SceneKit.Make("gaugeEmptyPos", t).transform;
        ui.gaugeEmptyPos.position = new Vector3(-2f, 4f, 0);
        // Fill keeps every field assigned above and gives each remaining one a placeholder under
        // the canvas. gaugeFront and pausePanel, used next, exist only after this call.
        SceneKit.Fill(ui, t);
        // The gauge starts empty.
        ui.gaugeFront.fillAmount = 0f;
        ui.pausePanel.position = new Vector3(0, -12f, 0);

        // What opens later starts hidden; popups grow from scale 0.
        foreach (var g in new GameObject[] { hint, ui.storePanel, ui.rewardConfirmPanel.gameObject, ui.clearParticle, ui.clearParticlePanel.gameObject,
            ui.gameClearPanel.gameObject, ui.gameOverPanel.gameObject, ui.pausePanel.gameObject, ui.gameExitPanel, ui.showTimerPanel.gameObject,
            ui.creditPanel.gameObject, ui.mj, ui.RewardPanel.gameObject, ui.tutorialText1.gameObject, ui.tutorialText2.gameObject,
            ui.tutorialRewardBack.gameObject, ui.loadingImage.gameObject, ui.pointEffect.gameObject, ui.pointEffect2.gameObject,
            ui.packGroupGainEndPanel, ui.packGroupBackImage.gameObject, ui.clearPanelOpenTouch, ui.clearPanelOpenArea.gameObject, ui.firePanel,
            ui.silverIconEffect.gameObject, ui.goldIconEffect.gameObject, ui.clearTier1TextTrans.gameObject, ui.clearTier2TextTrans.gameObject,
            ui.clearTier3TextTrans.gameObject, ui.gameOverTextTrans.gameObject, ui.afterRewardAdAciveObject[0] })
            g.SetActive(false);
        // Every medal starts hidden.
        foreach (var g in ui.medalObject) g.SetActive(false);
        // These popups start at scale 0 so they can grow in when opened.
        foreach (var p in new Transform[] { ui.gameClearPopUpTop, ui.gameClearPopUpBottom1, ui.gameClearPopUpBottom2, ui.gameClearPopUpBottom3,
            ui.gameClearPopUpBottom4, ui.gameClearPopUpBottomComple1, ui.gameClearPopUpBottomComple2, ui.gameOverPopUpTop, ui.gameOverStageButton,
            ui.gameOverRetryButton, ui.gameOverRewardButton, ui.rewardConfirmPopUp, ui.storePanelPopUp, ui.gameExitPopUp.transform, ui.RewardPanel,
            ui.tutorialText1, ui.tutorialText2, ui.showTimer1, ui.showTimer2, ui.showTimer3, ui.showTimer4 })
            p.localScale = Vector3.zero;
    }

    static O_ButtonText Buttons(string name, Transform parent)
    {
        var b = SceneKit.Add<O_ButtonText>(name, parent);
        SceneKit.Fill(b, b.transform);
        return b;
    }

    // A group of one Text per letter, hidden; each letter grows in when shown.
    static Transform Letters(string name, string word, Transform parent)
    {
        // Each letter's object is named after its character, so "PERFECT" gets two children named
        // "E".
        var g = SceneKit.Make(name, parent).transform;
        foreach (char c in word)
        {
            var letter = SceneKit.Add<Text>(c.ToString(), g);
            letter.text = c.ToString();
            letter.transform.localScale = Vector3.zero;
        }
        return g;
    }

    // O_GameFlow with its pooled blocks (under the map, so the map scale fits them) and its end effects.
    static void Board(M_InGameUIManager ui)
    {
        // GameFlow sits at the scene root. It and the UI manager hold references to each other.
        var flow = SceneKit.Add<O_GameFlow>("GameFlow", null);
        ui.gameFlow = flow;
        flow.uiManager = ui;
        flow.o_map = SceneKit.Make("Map", null).transform;
        // The pivots lie 5 world units apart on each axis, one at each corner of the board.
        flow.mapPivotUpLeft = SceneKit.At("mapPivotUpLeft", null, -2.5f, 2.5f);
        flow.mapPivotRightDown = SceneKit.At("mapPivotRightDown", null, 2.5f, -2.5f);
        flow.aimBlockSprite = new Sprite("aimBlock");
        flow.roadBlockSprite = SceneKit.RoadSprites();
        flow.aimBlockColor = SceneKit.AimColors();

        // The block template: children 0 tile, 1 lock, 2 back, 3 hint, 4 end, and its collider.
        var block = SceneKit.Make("Block", null, typeof(BoxCollider2D), typeof(O_Block));
        foreach (var part in new[] { "Tile", "Lock", "Back", "Hint", "End" }) SceneKit.Make(part, block.transform, typeof(SpriteRenderer));
        // The template stays inactive; the pool hands out copies of it.
        block.SetActive(false);
        // 36 blocks, pooled under the map object.
        flow.blockPool = Pool("BlockPool", flow.o_map, block, 36);

        var effect = SceneKit.Make("EndEffect", null, typeof(SpriteRenderer));
        effect.SetActive(false);
        // Four end effects, pooled at the scene root.
        flow.endEffectPool = Pool("EndEffectPool", null, effect, 4);
    }

    static EZObjectPool Pool(string name, Transform parent, GameObject template, int size)
    {
        var pool = SceneKit.Add<EZObjectPool>(name, parent);
        // The template moves under its pool. Passing false keeps its local position rather than
        // its world position.
        template.transform.SetParent(pool.transform, false);
        pool.template = template;
        pool.poolSize = size;
        return pool;
    }

    // The PackGroup prefabs that Resources.Load finds.
    public static void RegisterPrefabs()
    {
        // One prefab per pack, from 1 to allPackCount, registered under "PackGroup/PackGroup1" and
        // so on.
        for (int n = 1; n <= VarList.allPackCount; n++)
            EngineHost.RegisterResource("PackGroup/PackGroup" + n, PackGroups.Make(n, null));
    }
}
