/*
 * Drives the in-game scene through the test host and checks UI text, block state and saved data
 * after each action. Each test starts the game over its own temporary save folder, then enters a
 * stage by setting the game manager's pack and stage indexes and posting a scene change. It then
 * taps blocks at their screen positions and calls canvas handlers. Helpers read the shipped stage
 * JSON to find the answer cells, work out the fewest taps that solve a stage, and pick a decoy
 * road that only spends moves. Console output is captured for the whole test and checked on
 * dispose.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using EnumList;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using EventList = NorvelixLibrary.EventList;

// The in-game scene (2): each job through the host's commands, then the rules they rest on.
public class InGameTests : IDisposable
{
    /// <summary>
    /// A new Guid per instance, so no two tests share a save folder; it goes to Host.Start and is
    /// deleted in Dispose.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "ingame-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Collects everything written to Console while the test runs; Ads and Dispose both search its
    /// text.
    /// </summary>
    readonly StringWriter log = new StringWriter();
    /// <summary>
    /// Taken at construction, before the constructor replaces Console.Out, so Dispose can put the
    /// real writer back.
    /// </summary>
    readonly TextWriter console = Console.Out;

    // The game's output is kept; code faults are logged there, not thrown, so none may appear.
    public InGameTests() { Console.SetOut(log); }

    public void Dispose()
    {
        // The console is restored before the engine reset, so anything Reset writes is not
        // captured or checked.
        Console.SetOut(console);
        EngineHost.Reset();
        // Guarded because a test may finish without the folder ever being created, and a recursive
        // delete of a missing folder throws.
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
        // Checked last so that the console, engine and folder are already cleaned up if this
        // assertion throws.
        Assert.DoesNotMatch("Exception:|Error:", log.ToString());
    }

    /// <summary>
    /// Splitting on the marker gives one more piece than there are markers; two shown lines give
    /// three pieces, so the count is 2. The count covers the whole test, so callers compare running
    /// totals.
    /// </summary>
    int Ads() => log.ToString().Split("[ads] interstitial shown").Length - 1;

    // Starts the game, then opens a stage as a stage button does.
    void Open(int pack, int stage, bool edit = false)
    {
        // The data manager's user record must exist before Enter reads it, so the host is started
        // first.
        Host.Start(edit, dir);
        Enter(pack, stage);
    }

    /// <summary>
    /// Can also be called while a stage is already open, to switch to another stage without
    /// restarting the host.
    /// </summary>
    static void Enter(int pack, int stage)
    {
        var data = M_DataManager.Instance.dbUser;
        M_GameManager.Instance.nowPackIndex = pack;
        M_GameManager.Instance.nowStageIndex = stage;
        // Packs are numbered from 1 but packInfo is indexed from 0, so pack 1 reads entry 0.
        M_GameManager.Instance.allStageCount = data.packInfo[pack - 1].stageCount;
        // The argument 2 is the in-game scene index; the wait that follows gives the load time to
        // finish.
        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.CHANGE_SCENE, null, 2);
        Run("wait 0.5");
    }

    /// <summary>
    /// Commands run one at a time, in the order given.
    /// </summary>
    static void Run(params string[] lines) { foreach (var l in lines) Host.Execute(l); }
    static M_InGameUIManager UI => Host.Find("Canvas").GetComponent<M_InGameUIManager>();
    static string Text(string name) => Host.Find(name).GetComponent<Text>().text;
    /// <summary>
    /// GameObject.Find returns only active objects, so an inactive panel counts as not shown even
    /// if it exists.
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name) != null;
    static M_DataManager Data => M_DataManager.Instance;
    /// <summary>
    /// Builds the (pack, stage) key that the tier and best-move lookups take.
    /// </summary>
    static KeyValuePair<int, int> S(int pack, int stage) => new KeyValuePair<int, int>(pack, stage);

    /// <summary>
    /// Inactive blocks are skipped; First throws InvalidOperationException when no active block has
    /// these coordinates.
    /// </summary>
    static O_Block Block(int x, int y) => EngineHost.GameObjects.Select(g => g.GetComponent<O_Block>())
        .First(b => b != null && b.gameObject.activeInHierarchy && b.coor.x == x && b.coor.y == y);

    // `tap` at the block's screen position.
    static void Tap(int x, int y, int times = 1)
    {
        // The screen point comes from the main camera, and the invariant culture writes the
        // numbers with a dot on any machine.
        Vector3 p = Camera.main.WorldToScreenPoint(Block(x, y).transform.position);
        for (int i = 0; i < times; i++) Host.Execute(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y));
    }

    /// <summary>
    /// For pack 2 stage 1 this loads "StageInfo/Pack2/Stage1" and takes the first entry of its JSON
    /// array.
    /// </summary>
    static StageInfo Stage(int pack, int stage) => JsonHelper.FromJson<StageInfo>(((TextAsset)Resources.Load("StageInfo/Pack" + pack + "/Stage" + stage)).text)[0];

    static List<(int x, int y)> AnswerCells(StageInfo s)
    {
        // Routes are separated by '/' and cells by ','; splitting on both flattens every route
        // into one list. With X "0,1/2" and Y "3,3/4" the cells are (0,3), (1,3) and (2,4). A cell
        // on two routes appears twice.
        var xs = s.answerCoorX.Split('/', ','); var ys = s.answerCoorY.Split('/', ',');
        return xs.Select((x, i) => (int.Parse(x), int.Parse(ys[i]))).ToList();
    }

    // Turns every unlocked answer road to its answer direction: the fewest moves. Returns how many.
    static int Solve(int pack, int stage)
    {
        int moves = 0;
        foreach (var (x, y) in AnswerCells(Stage(pack, stage)))
        {
            var b = Block(x, y);
            // Locked blocks refuse taps, as the tapping test shows, so they are skipped along with
            // non-road blocks.
            if (b.blockType != BlockType.ROAD_BLOCK || b.lockType == LockType.LOCK) continue;
            // One tap adds 1 to nowDir, wrapping 3 to 0. Straight roads look the same every two
            // turns, so an odd direction needs one tap and an even one none. Other roads must
            // reach 0: direction 1 takes 3 taps, 3 takes 1. A cell listed twice is already at its
            // answer the second time, so it takes no taps.
            int turns = b.roadType == RoadType.UP_DOWN || b.roadType == RoadType.LEFT_RIGHT ? (int)b.nowDir % 2 : (4 - (int)b.nowDir) % 4;
            Tap(x, y, turns);
            // The total is exactly the number of taps sent; the clearing test compares it with the
            // saved best move count.
            moves += turns;
        }
        return moves;
    }

    // A road on no answer route: tapping it only spends moves.
    static (int x, int y) Decoy(int pack, int stage)
    {
        // Any active, unlocked road not on an answer route qualifies; First throws if a stage has
        // none.
        var answer = AnswerCells(Stage(pack, stage));
        return EngineHost.GameObjects.Select(g => g.GetComponent<O_Block>())
            .Where(b => b != null && b.gameObject.activeInHierarchy && b.blockType == BlockType.ROAD_BLOCK && b.lockType == LockType.UNLOCK && !answer.Contains((b.coor.x, b.coor.y)))
            .Select(b => (b.coor.x, b.coor.y)).First();
    }

    [Fact]
    public void OpeningAStageShowsItsBoardLimitsAndPack()
    {
        // A first run: the title's tutorial leads into stage 1 of pack 1.
        Host.Start(false, dir);
        // Touch to start, open pack 1, and follow both tutorial steps; each wait lets a transition
        // finish before the next command.
        Run("wait 1", "call Canvas TouchToStart", "wait 1", "click PackArea1", "wait 1", "call Canvas ClickTutorial1", "wait 1.2", "call Canvas ClickTutorial2", "wait 1.5");
        var info = Stage(1, 1);
        // Stage 1 of pack 1 is a 4 x 4 board, so exactly 16 active blocks.
        Assert.Equal(16, EngineHost.GameObjects.Count(g => g.activeInHierarchy && g.GetComponent<O_Block>() != null));
        for (int y = 0; y < 4; y++)
            for (int x = 0; x < 4; x++)
            {
                var b = Block(x, y);
                // Stage rows are indexed by y and then x; a digit minus '0' gives the enum value.
                Assert.Equal(info.blockType[y][x] - '0', (int)b.blockType);
                // Aim types are letters, so 'C' minus 'A' is 2.
                if (b.blockType == BlockType.AIM_BLOCK) Assert.Equal(info.aimType[y][x] - 'A', (int)b.aimType);
                // quastion holds each block's starting direction.
                Assert.Equal(info.quastion[y][x] - '0', (int)b.nowDir);
            }
        Assert.Equal("MOVE", Text("movePanelMoveText"));
        Assert.Equal("12", Text("limitValueText")); // givenMove 2 x the 6 fewest moves
        Assert.Equal("-", Text("bestCountText"));
        Assert.Equal("+", Text("inGameHintCountText"));
        Assert.Equal(VarList.inGameButtonColor1[1], Host.Find("infoPanelBackImage").GetComponent<Image>().color);
        Assert.StartsWith("PackGroup1", UI.topPackGroupObject.name);
        Assert.Equal("backImage0", Host.Find("BackImage").GetComponent<SpriteRenderer>().sprite.name);
        // The true argument includes inactive children, so every effect image must use a pack 1
        // sprite.
        Assert.All(Host.Find("BackgroundEffect").GetComponentsInChildren<Image>(true), i => Assert.StartsWith("back1_", i.sprite.name));

        // A time stage plays its intro, paused, before the clock runs.
        Enter(2, 2);
        Assert.Equal("TIME", Text("movePanelMoveText"));
        Assert.True(Shown("showTimerPanel"));
        Assert.True(M_GameManager.Instance.isPause);
        // Two seconds covers the timer intro.
        Run("wait 2");
        Assert.False(Shown("showTimerPanel"));
        Assert.False(M_GameManager.Instance.isPause);
        // Once the intro ends, the display still reads the full given time.
        Assert.Equal(Stage(2, 2).givenTime.ToString(), Text("limitValueText"));
    }

    [Fact]
    public void TappingTurnsOpenBlocksRefusesLockedOnesAndPaintsJoinedColours()
    {
        Open(2, 1);
        var info = Stage(2, 1);
        var given = Text("limitValueText");
        // The first answer cell whose lock character is '1'; First throws if the stage has none.
        var locked = AnswerCells(info).First(c => info.lockType[c.y][c.x] == '1');
        // The block's child at index 1 is checked as its lock marker.
        Assert.True(Block(locked.x, locked.y).transform.GetChild(1).gameObject.activeSelf);
        Tap(locked.x, locked.y);
        // A refused tap plays the lock sound and spends no move.
        Assert.True(M_SoundManager.Instance.lockBlock.isPlaying);
        Assert.Equal(given, Text("limitValueText"));

        var (dx, dy) = Decoy(2, 1);
        var before = Block(dx, dy).nowDir;
        Tap(dx, dy);
        // One tap turns the block one step, wrapping 3 back to 0.
        Assert.Equal(((int)before + 1) % 4, (int)Block(dx, dy).nowDir);
        Assert.Equal((int.Parse(given) - 1).ToString(), Text("limitValueText"));

        // The first route turned to its answer: its roads take its colour, the gauge grows to half the clear point.
        var route = info.answerCoorX.Split('/')[0].Split(',').Zip(info.answerCoorY.Split('/')[0].Split(','), (x, y) => Block(int.Parse(x), int.Parse(y))).ToList();
        foreach (var b in route.Where(b => b.blockType == BlockType.ROAD_BLOCK && b.lockType == LockType.UNLOCK))
            while (b.nowDir != NowDir.UP && !((b.roadType == RoadType.UP_DOWN || b.roadType == RoadType.LEFT_RIGHT) && b.nowDir == NowDir.DOWN)) Tap(b.coor.x, b.coor.y);
        // The wait gives the colouring time to spread before the colours are read.
        Run("wait 0.2");
        var colour = route[0].aimType;
        Assert.All(route, b => Assert.Equal(colour, b.aimType));
        // The second cell's sprite takes the colour kept for this aim type's index.
        Assert.Equal(UI.gameFlow.aimBlockColor[(int)colour], route[1].blockSprite.color);
        Assert.Equal(0.3f, UI.gaugeFront.fillAmount, 3);
    }

    [Fact]
    public void ClearingSavesTheResultShowsThePopupAndNextOpensTheNextStage()
    {
        Open(1, 1);
        int moves = Solve(1, 1);
        // Eight seconds covers the clear sequence until the popup is up.
        Run("wait 8");
        // Solved in the fewest moves, so the top tier, 3.
        Assert.Equal(3, Data.GetTier(S(1, 1)));
        Assert.Equal(1, Data.GetBestStage(1));
        Assert.Equal(moves, Data.GetBestMove(S(1, 1)));
        Assert.Equal(1f, UI.gaugeFront.fillAmount, 3);
        // Medal names run from tier minus one, so tier 3 shows medal2.
        Assert.True(Shown("medal2"));
        Assert.True(Shown("gameClearPanel"));
        Assert.Equal(Vector3.one, Host.Find("gameClearPopUpTop").transform.localScale);
        Assert.Equal("Pebble Isle - 01", Text("clearPopUpStageText"));
        // The first clear of the first run ends the tutorial with three hints.
        Assert.Equal(3, Data.dbUser.remainHint);

        // The next button moves to stage 2 of the same pack.
        Run("call Canvas ClickGameClearNextButton", "wait 0.5");
        Assert.Equal(2, M_GameManager.Instance.nowStageIndex);
        Assert.Equal("Pebble Isle - 02", Text("planetNameText"));
        Assert.False(Shown("gameClearPanel"));
        // Re-entering the cleared stage shows the saved best move count where a first visit shows
        // "-".
        Enter(1, 1);
        Assert.Equal(moves.ToString(), Text("bestCountText"));
    }

    [Fact]
    public void AGiftStagesFirstClearPlaysThePlanetsGainBeforeThePopup()
    {
        Open(2, 2);
        // The intro of this time stage has to finish before taps count.
        Run("wait 2");
        Solve(2, 2);
        Run("wait 9");
        Assert.True(Shown("packGroupGainEndPanel"));
        Assert.True(UI.topPackGroupObject.GetComponent<O_PackGroup>().items[0].activeSelf);
        // The popup stays at zero scale while the planet's gain plays, and grows only after
        // GainEnd.
        Assert.Equal(Vector3.zero, Host.Find("gameClearPopUpTop").transform.localScale);
        Run("call Canvas GainEnd", "wait 1");
        Assert.Equal(Vector3.one, Host.Find("gameClearPopUpTop").transform.localScale);
        Assert.False(Shown("packGroupGainEndPanel"));
    }

    [Fact]
    public void RunningOutOfMovesOrTimeEndsTheGame()
    {
        Open(1, 1);
        var (dx, dy) = Decoy(1, 1);
        int given = int.Parse(Text("limitValueText"));
        // Spends all but warningMove moves on the decoy; the limit text then turns to its warning
        // colour, with a red channel of 0.65.
        Tap(dx, dy, given - VarList.warningMove);
        Run("wait 0.2");
        Assert.Equal(0.65f, UI.limitValueText.color.r, 2);
        // Spending the rest brings the count to zero.
        Tap(dx, dy, VarList.warningMove);
        Run("wait 1");
        Assert.True(Shown("gameOverPanel"));
        var dir = Block(dx, dy).nowDir;
        Tap(dx, dy);
        // After game over a tap no longer turns the block.
        Assert.Equal(dir, Block(dx, dy).nowDir);
        Assert.Equal("0", Text("limitValueText"));

        // The clock counts down after the intro, warns in its last seconds, and stops play at zero.
        Enter(1, 2);
        int time = Stage(1, 2).givenTime;
        Run("wait 5");
        // The wait includes the intro, so only three seconds have been counted off when the
        // display is read.
        Assert.Equal((time - 3).ToString(), Text("limitValueText"));
        // Leaves warningTime seconds; with a given time of 30 and a warning time of 5 this waits
        // 22 more seconds.
        Run("wait " + (time - 3 - VarList.warningTime));
        Assert.Equal(0.65f, UI.limitValueText.color.r, 2);
        Assert.False(Shown("gameOverPanel"));
        // One second past the warning span, the clock reaches zero.
        Run("wait " + (VarList.warningTime + 1));
        Assert.Equal("0", Text("limitValueText"));
        Assert.True(Shown("gameOverPanel"));
        (dx, dy) = Decoy(1, 2);
        dir = Block(dx, dy).nowDir;
        Tap(dx, dy);
        Assert.Equal(dir, Block(dx, dy).nowDir);
    }

    [Fact]
    public void TheHintSetsOneRouteWithAHintLeftAndOpensTheStoreWithNone()
    {
        Open(1, 3);
        // With no hints left, the hint button opens the store instead.
        Run("call Canvas ClickHint", "wait 0.6");
        Assert.True(Shown("storePanel"));
        // CheatKeyHint adds one hint, and the next ClickHint spends it on the first route.
        Run("call Canvas ClickCloseStorePanel", "wait 0.5", "call Canvas CheatKeyHint", "call Canvas ClickHint", "wait 0.3");
        Assert.Equal(0, Data.dbUser.remainHint);
        Assert.Equal("+", Text("inGameHintCountText"));
        var info = Stage(1, 3);
        var first = info.answerCoorX.Split('/')[0].Split(',').Zip(info.answerCoorY.Split('/')[0].Split(','), (x, y) => Block(int.Parse(x), int.Parse(y))).ToList();
        // The ends of the route are excluded; each inner cell's child at index 3 is scaled to
        // half.
        Assert.All(first.Skip(1).SkipLast(1), b => Assert.Equal(0.5f, b.transform.GetChild(3).localScale.x, 3));
        Assert.All(first, b => Assert.Equal(first[0].aimType, b.aimType));
        Assert.Equal(0.2f, UI.gaugeFront.fillAmount, 3);
        Assert.Equal("22", Text("limitValueText")); // givenMove 2 x the 11 fewest moves
    }

    [Fact]
    public void TheIdleHintOfferAndTheGameOverRewardAdEachAddAHint()
    {
        Open(1, 3);
        // Staying idle two seconds past hintTime brings up the hint offer.
        Run("wait " + (VarList.hintTime + 2));
        Assert.True(Shown("hintObject"));
        Run("call Canvas ClickHintObjectRewardAd", "wait 0.5");
        Assert.True(Shown("rewardConfirmPanel"));
        // Confirming the reward ad closes the offer and adds one hint.
        Run("call Canvas ClickHintObjectRewardAdYes", "wait 1");
        Assert.False(Shown("hintObject"));
        Assert.Equal(1, Data.dbUser.remainHint);
        Assert.Equal("1", Text("inGameHintCountText"));

        var (dx, dy) = Decoy(1, 3);
        // Spending every remaining move on the decoy ends the game.
        Tap(dx, dy, int.Parse(Text("limitValueText")));
        // The game-over reward ad adds a second hint.
        Run("wait 2", "call Canvas ClickRewardAd", "wait 0.5");
        Assert.Equal(2, Data.dbUser.remainHint);
        Assert.True(Shown("afterRewardAd0"));
    }

    [Fact]
    public void PauseResetRestartLeaveAndTheClearPanelWork()
    {
        Open(1, 1);
        var (dx, dy) = Decoy(1, 1);
        // Pausing sets Time.timeScale to 0, and taps made while paused are ignored.
        Run("call Canvas ClickPause true", "wait 0.5");
        Assert.Equal(0f, Time.timeScale);
        var dir = Block(dx, dy).nowDir;
        Tap(dx, dy);
        Assert.Equal(dir, Block(dx, dy).nowDir);
        Run("call Canvas ClickPause false", "wait 0.5");
        Assert.False(M_GameManager.Instance.isPause);
        Tap(dx, dy, 2);
        // Reset puts the block back to its starting direction and restores the full 12 moves.
        Run("call Canvas ClickReset", "wait 1");
        Assert.Equal(dir, Block(dx, dy).nowDir);
        Assert.Equal("12", Text("limitValueText"));
        Assert.False(UI.gameFlow.isInitBlockScale);
        Tap(dx, dy);
        // Restart restores the starting direction too.
        Run("call Canvas ClickRestart", "wait 0.5");
        Assert.Equal(dir, Block(dx, dy).nowDir);

        Solve(1, 1);
        // Closing the clear panel disables its image and shows a touch area that opens it again.
        Run("wait 8", "call Canvas ClickClearPanelClose", "wait 1");
        Assert.False(Host.Find("gameClearPanel").GetComponent<Image>().enabled);
        Assert.True(Shown("clearPanelOpenTouch"));
        Run("call Canvas ClickClearPanelOpen", "wait 1");
        Assert.True(Host.Find("gameClearPanel").GetComponent<Image>().enabled);

        // Going back to title step 2 removes the game flow object and shows the stage step-back
        // panel.
        Run("call Canvas ClickTitleBack 2", "wait 1");
        Assert.Equal(2, M_GameManager.Instance.nowTitleIndex);
        Assert.Null(GameObject.Find("GameFlow"));
        Assert.True(Shown("StageStepBackPanel"));
        Enter(1, 1);
        // Title step 0 shows the empty panel instead of the step-back panel.
        Run("call Canvas ClickTitle 0", "wait 1");
        Assert.Equal(0, M_GameManager.Instance.nowTitleIndex);
        Assert.Null(GameObject.Find("GameFlow"));
        Assert.True(Shown("emptyPanel"));
        Assert.False(Shown("StageStepBackPanel"));
    }

    [Fact]
    public void SoundMuteCreditsAndInterstitials()
    {
        Open(1, 1);
        // The mute is still on after a restart.
        Run("call Canvas SetSfx", "call Canvas ClickRestart", "wait 0.5");
        Assert.True(M_SoundManager.Instance.click.mute);
        Assert.Equal("sfxOffSprite", Host.Find("sfxImage").GetComponent<Image>().sprite.name);
        Run("call Canvas ActiveCreditReal true", "wait 1");
        Assert.True(Host.Find("creditPanel").GetComponent<Button>().enabled);
        Run("call Canvas ActiveCreditReal false", "wait 0.5");
        Assert.False(Shown("creditPanel"));

        // Below the first dead line, every third clear shows an interstitial; a game over shows one.
        for (int i = 0; i < 3; i++) { Solve(1, 1); Run("wait 8", "call Canvas ClickRestart", "wait 0.5"); }
        Assert.Equal(1, Ads());
        var (dx, dy) = Decoy(1, 1);
        // Twelve taps are the whole move limit of this stage, so the game ends and a second
        // interstitial shows.
        Tap(dx, dy, 12);
        Run("wait 2");
        Assert.Equal(2, Ads());

        // Once no-ads is bought (restored here), none.
        UM_InAppPurchaseManager.Client.MarkPaidForTest("linkisland_noads");
        Run("call Canvas ClickRestore", "popup Ok", "wait 0.5");
        Assert.True(Data.dbUser.isBuyNoAds);
        Enter(1, 1);
        // The same three clears and one game over add no interstitial; the running total stays at
        // 2.
        for (int i = 0; i < 3; i++) { Solve(1, 1); Run("wait 8", "call Canvas ClickRestart", "wait 0.5"); }
        Tap(dx, dy, 12);
        Run("wait 2");
        Assert.Equal(2, Ads());
    }

    // A saved edit-version stage (5 x 5, y up): red ends joined by (1,0), with a dead-end branch up the left
    // side; blue's road stops short of its other end; green's end sits on a ring of roads back to itself.
    [Fact]
    public void TheColourWalkFollowsBranchesStopsAtDeadEndsAndCannotLoopARing()
    {
        // Rows are listed in y order, and each character is read as in the other stage files.
        var stage = new StageInfo
        {
            mapScaleWidth = 5, mapScaleHeight = 5,
            blockType = new[] { "01020", "12221", "11221", "22012", "02110" },
            aimType = new[] { "BABAC", "AAAAA", "AAAAA", "AADAA", "DAAAC" },
            roadType = new[] { "02000", "10001", "42001", "00060", "00450" },
            lockType = new[] { "00000", "00000", "00000", "00000", "00000" },
            quastion = new[] { "00000", "00000", "00000", "00000", "00000" },
            answerCoorX = "0,1,2", answerCoorY = "0,0,0", givenMove = 2, goldenMove = 1,
        };
        Directory.CreateDirectory(Path.Combine(dir, "Pack1"));
        // Saved as a one-element JSON array at Pack1/Stage1.json in the save folder; the test
        // relies on the edit version loading this file for pack 1 stage 1.
        File.WriteAllText(Path.Combine(dir, "Pack1", "Stage1.json"), JsonHelper.ToJson(new[] { stage }, true));
        Open(1, 1, true);
        // The extra wait lets the colour walk finish before any colour is read.
        Run("wait 0.5");
        AimType Colour(int x, int y) => Block(x, y).aimType;
        Assert.Equal(AimType.RED, Colour(1, 0));
        Assert.Equal(new[] { AimType.RED, AimType.RED, AimType.RED }, new[] { Colour(0, 1), Colour(0, 2), Colour(1, 2) });
        Assert.Equal(new[] { AimType.BLUE, AimType.BLUE }, new[] { Colour(4, 1), Colour(4, 2) });
        Assert.Equal(new[] { AimType.GREEN, AimType.GREEN, AimType.GREEN }, new[] { Colour(3, 3), Colour(3, 4), Colour(2, 4) });
        // Only red counts as joined: one colour of three.
        Assert.Equal(0.2f, UI.gaugeFront.fillAmount, 3);
    }

    // Move limit: given 2 x fewest, gold at 1.25 x fewest (pack 1 stage 1: 12 and 7 for 6); a tier only rises.
    // Time limit: gold within goldenTime seconds, bronze when little time is left.
    [Fact]
    public void TheTierFollowsTheMovesOrTimeLeft()
    {
        Open(1, 1);
        var (dx, dy) = Decoy(1, 1);
        // Extra decoy taps are added to the 6 fewest moves. The first pass makes 10 moves and
        // gives tier 1; the second makes 8 and gives tier 2, a rise, so it is kept.
        int[] expected = { 1, 2 };
        int[] extra = { 4, 2 };
        for (int i = 0; i < 2; i++)
        {
            Tap(dx, dy, extra[i]);
            Solve(1, 1);
            Run("wait 8");
            Assert.Equal(expected[i], Data.GetTier(S(1, 1)));
            Assert.True(Shown("medal" + (expected[i] - 1)));
            Run("call Canvas ClickRestart", "wait 0.5");
        }
        Enter(1, 2);
        // Two seconds of intro, then givenTime minus 5, so the stage is solved with about five
        // seconds left and earns bronze.
        Run("wait " + (2 + Stage(1, 2).givenTime - 5));
        Solve(1, 2);
        Run("wait 12");
        Assert.Equal(1, Data.GetTier(S(1, 2)));
        // This is the stage's first clear, so GainEnd is needed to finish the gain. After a
        // restart, a quick solve earns the top tier.
        Run("call Canvas GainEnd", "wait 3", "call Canvas ClickRestart", "wait 2.5");
        Solve(1, 2);
        Run("wait 12");
        Assert.Equal(3, Data.GetTier(S(1, 2)));
    }

    // A gift only on a multiple of giftStageGap cleared for the first time; the last stage of a pack
    // unlocks the next one (unannounced), except for the last pack.
    [Fact]
    public void GiftsAndUnlocksFollowTheStageNumbers()
    {
        // Must be set before Open, so the data manager reads this folder.
        Application.persistentDataPath = dir;
        PlayerPrefs.SetInt("bestStage5", 2); // the gift stage 5-2 cleared before
        Open(5, 2);
        Run("wait 2");
        Solve(5, 2);
        Run("wait 10");
        // Not a first clear, so the gain does not play and the popup comes straight up.
        Assert.False(Shown("packGroupGainEndPanel"));
        Assert.True(Shown("medal2"));
        // Pack 6 is still locked at -1 after a stage that is not the last of pack 5.
        Assert.Equal(-1, Data.GetPackGain(6));

        // The last stage of pack 5 sets pack 6 to 0: unlocked but not yet announced.
        Enter(5, 3);
        Solve(5, 3);
        Run("wait 8");
        Assert.False(Shown("packGroupGainEndPanel"));
        Assert.Equal(0, Data.GetPackGain(6));
        // Back on the pack map the title announces it.
        Run("call Canvas ClickTitleBack 1", "wait 2");
        Assert.True(Shown("newPackPanel"));
        Assert.Equal(1, Data.GetPackGain(6));
        // Stage 3 of pack 7 ends the last pack, so pack 8 stays at -1.
        Enter(7, 3);
        Solve(7, 3);
        Run("wait 8");
        Assert.True(Shown("medal2"));
        Assert.Equal(-1, Data.GetPackGain(8));
    }

    [Fact]
    public void EveryShippedStageClearsByTurningItsAnswerRoutes()
    {
        Host.Start(false, dir);
        // Each pack is played as stages 1 to 3.
        for (int pack = 1; pack <= VarList.allPackCount; pack++)
            for (int stage = 1; stage <= 3; stage++)
            {
                Enter(pack, stage);
                Run("wait 2");
                // A stage must not start already cleared, or the check after Solve would prove
                // nothing.
                Assert.False(M_GameManager.Instance.isClear);
                Solve(pack, stage);
                // The message names the stage whose answer routes did not clear it.
                Assert.True(M_GameManager.Instance.isClear, "Pack" + pack + "/Stage" + stage);
            }
    }
}
