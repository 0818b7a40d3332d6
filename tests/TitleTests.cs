/*
 * Drives the title scene through the host's commands and checks the title UI manager's panels,
 * pack locks, camera and saved data. Start resets the engine, points persistent data at a
 * per-instance temporary folder and seeds PlayerPrefs. Only then does it start the host, so the
 * title reads those keys as it loads. A test may call Start twice over the same folder to act as a
 * later launch of the program. Console output is captured and must contain no "Exception" when the
 * test ends.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The title scene as its builder makes it, driven through the host's commands.
public class TitleTests : IDisposable
{
    /// <summary>
    /// Collects Console output; several tests look in it for logged service, store and refusal
    /// lines.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    /// <summary>
    /// A new Guid per instance keeps every test's saved files apart.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "title-" + Guid.NewGuid().ToString("N"));

    // A returning player by default (pack 1 cleared to stage 2, so the title ends the tutorial), plus the given saved keys.
    void Start(bool edit = false, bool returning = true, params (string key, int value)[] prefs)
    {
        // Resetting first means a second Start in the same test begins from an empty scene.
        EngineHost.Reset();
        Application.persistentDataPath = dir;
        // A best stage of 2 in pack 1 and one earlier visit stand for a player who has finished
        // the tutorial.
        if (returning) { PlayerPrefs.SetInt("bestStage1", 2); PlayerPrefs.SetInt("visitCount", 1); }
        // Applied after the defaults, so a given key overrides them.
        foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
        // Redirected on every Start, always into the same writer.
        Console.SetOut(output);
        Host.Start(edit, dir);
    }

    static void Run(params string[] lines) { foreach (var line in lines) Host.Execute(line); }
    static GameObject Find(string name) => Host.Find(name);
    static M_TitleUIManager Title => Find("Canvas").GetComponent<M_TitleUIManager>();
    /// <summary>
    /// The pack button's child at index 2 is read as its lock marker.
    /// </summary>
    static bool Locked(int pack) => Find("PackButton" + pack).transform.GetChild(2).gameObject.activeSelf;
    static bool Active(GameObject g) => g != null && g.activeInHierarchy;
    /// <summary>
    /// Looks through every object the engine lists for a component of type T.
    /// </summary>
    static bool SceneHas<T>() => EngineHost.GameObjects.Any(g => g.GetComponent<T>() != null);

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.DoesNotContain("Exception", output.ToString());
        EngineHost.Reset();
        // DirectoryNotFoundException derives from IOException, so a missing folder is ignored as
        // well as a busy one.
        try { Directory.Delete(dir, true); } catch (IOException) { }
    }

    [Fact]
    public void OpeningTheTitleReadsSavedPacksCountsTheVisitAndOffersRatingAndNoAds()
    {
        // One visit below the rating threshold; opening the title counts a visit, which reaches
        // it.
        Start(prefs: ("visitCount", VarList.showRateVisitCount - 1));
        Run("wait 1");
        // With pack 1 at best stage 2, packs 1 to 5 are open and packs 6 and 7 are locked.
        Assert.False(Locked(1));
        Assert.False(Locked(5));
        Assert.True(Locked(6));
        Assert.True(Locked(7));
        Assert.Equal(VarList.showRateVisitCount, M_DataManager.Instance.dbUser.visitCount);
        Assert.True(Title.rateUsPanel.activeSelf);
        Assert.True(Title.noadsButton.gameObject.activeSelf);
        Assert.False(Title.editButton.activeSelf);
        Assert.Contains("[services] cross-promotion shown", output.ToString());

        // At the threshold the visit goes past it, so no rating panel. The bought no-ads flag
        // hides its button, and a gain of 1 opens pack 7.
        Start(prefs: new[] { ("visitCount", VarList.showRateVisitCount), ("isBuyNoAds", 1), ("packGain7", 1) });
        Run("wait 1");
        Assert.False(Locked(7));
        Assert.False(Title.rateUsPanel.activeSelf);
        Assert.False(Title.noadsButton.gameObject.activeSelf);
    }

    [Fact]
    public void TouchToStartShowsThePackMapAndAnnouncesAnUnlockedPack()
    {
        // A gain of 0 means unlocked but not yet announced; going to the pack map announces it and
        // sets the gain to 1.
        Start(prefs: ("packGain6", 0));
        Run("wait 1", "call Canvas TouchToStart", "wait 1");
        Assert.Equal(1, M_GameManager.Instance.nowTitleIndex);
        Assert.False(Title.titleStep0.gameObject.activeSelf);
        Assert.Equal(0, Title.titleStep1.position.x, 2);
        Assert.Equal("Lagoon Isle", Find("newPackPanelPopUpNameText").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(1, M_DataManager.Instance.GetPackGain(6));
        Assert.False(Locked(6));
        Assert.Equal(0, Find("PackButton6").transform.position.x, 1); // the map slid to the new pack
        Run("call Canvas ClickCloseNewPackPanel", "wait 0.5");
        Assert.False(Title.newPackPanel.activeSelf);
    }

    [Fact]
    public void AnOpenPackShowsItsStageListWithTheCameraOnItAndGoesBack()
    {
        // A first run: the tutorial into stage 1-1, its fewest-moves clear, back to the title.
        Start(returning: false);
        // The six taps solve stage 1 of pack 1 in its fewest moves before returning to the pack
        // map.
        Run("wait 1", "call Canvas TouchToStart", "wait 1", "call Canvas ClickTutorial1", "wait 1.2", "call Canvas ClickTutorial2", "wait 1.5",
            "tap 280 400", "tap 280 400", "tap 440 400", "tap 120 720", "tap 280 880", "tap 440 880", "wait 8", "call Canvas ClickTitleBack 1", "wait 2");
        Run("call Canvas TouchToStart", "wait 1", "click PackArea1", "wait 1.5");
        Assert.Equal(2, M_GameManager.Instance.nowTitleIndex);
        // The stage list zooms the camera in to size 2.
        Assert.Equal(2, Camera.main.orthographicSize, 2);
        Assert.Equal(0, Find("PackButton1").transform.position.x, 1);
        Assert.Equal("Pebble Isle", Find("packButtonNameText").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("1 / 3", Find("packStageProgressText").GetComponent<UnityEngine.UI.Text>().text);
        var stages = Enumerable.Range(1, 3).Select(s => Find("Stage" + s).GetComponent<O_StageSelect>()).ToArray();
        Assert.Equal(new[] { "01", "02", "03" }, stages.Select(s => s.stageButtonText.text));
        // Stage 1 shows tier 3, stage 2 is open, and stage 3 stays locked.
        Assert.Equal(new[] { "tier3", "tier0", "tier0" }, stages.Select(s => s.stageButtonImage.sprite.name));
        Assert.Equal(new[] { true, true, false }, stages.Select(s => s.stageButtonImage.GetComponent<UnityEngine.UI.Button>().interactable));
        Run("call Stage3 PointerDown", "call Manager SetPackGain 7", "wait 1"); // a locked stage, and no button at all
        Assert.Contains("cannot do that: Stage3's button is not interactable", output.ToString());
        Assert.Contains("cannot do that: Manager is kept across scenes", output.ToString());
        // The refused call changed nothing, so pack 7 is still locked.
        Assert.Equal(-1, M_DataManager.Instance.GetPackGain(7));
        Assert.True(SceneHas<M_TitleUIManager>());
        // Only the first stage's child at index 4 is active.
        Assert.Equal(new[] { true, false, false }, stages.Select(s => s.transform.GetChild(4).gameObject.activeSelf));

        // Stepping back zooms out to size 5 and hides the stage buttons.
        Run("call Canvas ClickBackStep", "wait 1.5");
        Assert.Equal(1, M_GameManager.Instance.nowTitleIndex);
        Assert.Equal(5, Camera.main.orthographicSize, 1);
        Assert.All(stages, s => Assert.False(s.gameObject.activeSelf));

        // The next start of the program opens the list on the first tap too.
        Start(returning: false);
        Run("wait 1", "call Canvas TouchToStart", "wait 1", "click PackArea1", "wait 1.5");
        Assert.Equal(2, M_GameManager.Instance.nowTitleIndex);
    }

    [Fact]
    public void ALockedPackOffersItsPurchaseWhichEndsUnpaid()
    {
        Start();
        // Pack 7 is locked, so the click opens its purchase panel instead of the stage list.
        Run("wait 1", "call Canvas TouchToStart", "wait 1", "click PackArea7", "wait 0.6");
        Assert.True(Title.buyPackPanel.activeSelf);
        Assert.Equal("Nightfall Isle", Title.buyPackPanelPopUpNameText.text);
        Assert.Equal("Clear Lagoon Isle", Title.buyPackPanelPopUpClearText.text);
        // The purchase is logged as not paid; the pack stays locked and the title stays on the
        // pack map.
        Run("call Canvas ClickBuyPack", "wait 0.5");
        Assert.Contains("[store] purchase linkisland_pack7 not paid", output.ToString());
        Assert.Equal(-1, M_DataManager.Instance.GetPackGain(7));
        Assert.True(Locked(7));
        Assert.Equal(1, M_GameManager.Instance.nowTitleIndex);
    }

    [Fact]
    public void ThePackMapDragsAndPinchesEasesBackAndADragIsNotAPackTap()
    {
        Start();
        Run("wait 1", "call Canvas TouchToStart", "wait 1");
        var map = Find("PackSelectPanel").transform;
        var touch = Find("TouchPanel").GetComponent<O_DragPackTouchPanel>();
        float viewLeft = Camera.main.ViewportToWorldPoint(Vector3.zero).x;
        // A 400-pixel drag to the right across the touch panel.
        Run("drag TouchPanel 100 640 500 640");
        Assert.True(map.position.x > 2.5f); // 400 pixels: the left edge came into view
        Run("wait 2");
        Assert.Equal(viewLeft, Find("LeftUp").transform.position.x, 1); // eased back to the view's edge
        // After a drag the flag stays false, so the following click does not open the pack.
        Assert.False(touch.isPackButtonPossible);
        Run("click PackArea1", "wait 1");
        Assert.Equal(1, M_GameManager.Instance.nowTitleIndex);

        // The pinch takes the map past its largest scale, and the half-second wait lets it ease
        // back.
        Run("pinch 360 640 100 300");
        Assert.True(map.localScale.x > VarList.adjustPanelScaleMax);
        Run("wait 0.5");
        Assert.Equal(VarList.adjustPanelScaleMax, map.localScale.x, 2);
        // A plain tap makes pack taps possible again, so this click opens the stage list.
        Run("tap 360 640", "click PackArea1", "wait 1");
        Assert.Equal(2, M_GameManager.Instance.nowTitleIndex);
    }

    [Fact]
    public void DraggingThePackListMovesThePackScrollSideways()
    {
        Start();
        Run("wait 1", "call Canvas TouchToStart", "wait 1");
        Run("drag PackDrag3 400 600 144 600");
        // The drag moves 144 - 400 = -256 pixels; at 10 world units per 1280 pixels the scroll
        // ends at -2.
        Assert.Equal(-256 * 10f / 1280, Find("PackScroll").transform.position.x, 3);
    }

    [Fact]
    public void AStageButtonOpensTheGameWithThatPackAndStage()
    {
        Start();
        // Stage 3 is open because the returning player's best stage is 2.
        Run("wait 1", "call Canvas TouchToStart", "wait 1", "click PackArea1", "wait 1.5", "call Stage3 PointerDown", "wait 1");
        Assert.Equal(1, M_GameManager.Instance.nowPackIndex);
        Assert.Equal(3, M_GameManager.Instance.nowStageIndex);
        Assert.False(SceneHas<M_TitleUIManager>());
        Assert.True(SceneHas<M_InGameUIManager>());
    }

    [Fact]
    public void TheStoreShowsHintsAndItsPurchasesGrantNothingUnpaid()
    {
        Start(prefs: ("remainHint", 4));
        Run("wait 1", "call Canvas TouchToStart", "wait 1", "call Canvas ActiveCotrolStorePanel True", "wait 0.6");
        Assert.True(Title.storePanel.activeSelf);
        // The hint count comes from the seeded remainHint.
        Assert.Equal("You have now 4 hint.", Title.haveHintCount.text);
        // Unpaid purchases leave the hint count and the no-ads flag unchanged.
        Run("call Canvas ClickPurchaseItem linkisland_hint_3", "wait 0.2", "call Canvas ClickBuyNoAds", "wait 0.2");
        Assert.Equal(4, M_DataManager.Instance.dbUser.remainHint);
        Assert.False(M_DataManager.Instance.dbUser.isBuyNoAds);
        Assert.True(Title.noadsButton.gameObject.activeSelf);
        Run("call Canvas ClickRestore");
        // With nothing paid, restoring only shows this message.
        Assert.Equal("You don't have Restore Items", MNPopup.Shown.message);
        Run("popup Ok", "call Canvas ClickCloseStorePanel", "wait 0.5");
        Assert.False(Title.storePanel.activeSelf);

        // Paid at the store, the order still has to pass the receipt server, which cannot be reached.
        UM_InAppPurchaseManager.Client.MarkPaidForTest("linkisland_hint_16");
        Run("call Canvas ClickPurchaseItem linkisland_hint_16");
        // Polls up to 120 times at 0.1 seconds each, 12 seconds in all, until a popup appears.
        for (int i = 0; i < 120 && MNPopup.Shown == null; i++) Run("wait 0.1");
        Assert.Equal("Unverified Order", MNPopup.Shown.message);
        Assert.Equal(4, M_DataManager.Instance.dbUser.remainHint);
    }

    [Fact]
    public void TheFirstRunLeadsTheHandToPackOneThenStageOneIntoTheGame()
    {
        Start(returning: false);
        Run("wait 1", "call Canvas TouchToStart", "wait 1");
        // The first hand sits 0.2 units left of pack group 1.
        Assert.True(Title.tutorialHand1.activeSelf);
        Assert.Equal(Title.packGroup1.position.x - 0.2f, Title.tutorialHand1.transform.position.x, 2);
        Run("click PackArea1", "wait 1");
        Assert.Equal(1, M_GameManager.Instance.nowTitleIndex); // only the hand leads on
        Run("call Canvas ClickTutorial1", "wait 1.2");
        Assert.True(Title.tutorialHand2.activeSelf);
        // The second hand lines up with the stage 1 button in y.
        Assert.Equal(Find("Stage1").transform.position.y, Title.tutorialHand2.transform.position.y, 1);
        Run("call Canvas ClickTutorial2", "wait 1");
        Assert.Equal(1, M_GameManager.Instance.nowStageIndex);
        Assert.True(SceneHas<M_InGameUIManager>());
    }

    [Fact]
    public void EscapeTogglesTheExitPopupAndTheLinksGoToTheirServices()
    {
        Start();
        // Escape opens the exit popup, and ClickExit with True closes it without quitting.
        Run("wait 1", "key Escape", "wait 0.2");
        Assert.True(Title.gameExitPanel.activeSelf);
        Run("call Canvas ClickExit True", "wait 0.2");
        Assert.False(Title.gameExitPanel.activeSelf);
        // Each link and service call is checked only through the line it writes to the output.
        Run("call Canvas ClickRate", "call Canvas ClickFacebook", "call Canvas ClickUtube", "call Canvas ClickMoreGames",
            "call Canvas ClickLeaderboard", "call Canvas ClickAchievement");
        foreach (var line in new[] { "OpenURL: https://example.com/rate", "OpenURL: https://example.com/facebook", "OpenURL: https://example.com/youtube",
            "OpenURL: https://example.com/more-games", "[services] leaderboard shown", "[services] achievements shown" })
            Assert.Contains(line, output.ToString());
        // ClickExit with False asks the engine to quit.
        Run("key Escape", "call Canvas ClickExit False");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void TheEditVersionOpensTheEditorAndItsTestButtonsWipeDataAndAddAHint()
    {
        Start(edit: true, prefs: ("remainHint", 2));
        Run("wait 1");
        // The edit version shows the edit button.
        Assert.True(Title.editButton.activeSelf);
        Run("call Canvas CheatKeyHint");
        // Adds one hint to the saved count, 2 to 3.
        Assert.Equal(3, PlayerPrefs.GetInt("remainHint"));
        Run("call Canvas CheatKeyInit");
        // CheatKeyInit deletes the saved keys, including the returning player's defaults.
        Assert.False(PlayerPrefs.HasKey("remainHint"));
        Assert.False(PlayerPrefs.HasKey("bestStage1"));
        // The editor scene replaces the title.
        Run("call Canvas ClickGoEdit", "wait 1");
        Assert.True(SceneHas<M_EditUIManager>());
        Assert.False(SceneHas<M_TitleUIManager>());
    }

    [Fact]
    public void APackGroupOnTheTitleShowsTheGiftsReachedAndMovesItsBadges()
    {
        Start(prefs: ("bestStage2", 1));
        Run("wait 1");
        Assert.True(Find("PackGroup1").GetComponent<O_PackGroup>().items[0].activeSelf);  // best 2 reaches gift 1 (gap 2)
        Assert.False(Find("PackGroup2").GetComponent<O_PackGroup>().items[0].activeSelf); // best 1 does not
        // The badge mover is enabled on pack group 2.
        Assert.True(Find("PackGroup2").GetComponentInChildren<O_BadgePositionMove>().enabled);
    }
}
