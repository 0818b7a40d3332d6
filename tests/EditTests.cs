/*
 * Runs the level editor end to end and checks its grid, panels, pickers and saved stage files.
 * Each test opens the editor with Open, acts through Do, Drag, Tap, Finger and Step, and asserts
 * on the single active O_EditBlock at a grid coordinate. Drag and Tap find a cell by turning its
 * block's world position into a screen point with Camera.main, so they depend on the camera
 * showing the current grid. Console output is captured for the whole test so NoErrors can fail on
 * any logged error, and Dispose restores the console, resets the host's static state and deletes
 * the test's folder.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using EnumList;
using UnityEngine;
using Xunit;

// The editor (scene 3) driven through the host's commands, from the edit version's start.
public class EditTests : IDisposable
{
    /// <summary>
    /// A fresh folder per test: Open passes it to Host.Start, some tests seed Pack1 stage files in
    /// it before opening, and saved stages are read back from it, such as dir/Pack2/Stage1.json
    /// after a save.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "edit-" + Guid.NewGuid().ToString("N"));
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    /// <summary>
    /// Redirected before anything runs, so the stub's Debug.LogError and LogException lines, which
    /// go to Console.Out prefixed Error: and Exception:, land in log for NoErrors.
    /// </summary>
    public EditTests() => Console.SetOut(log);

    public void Dispose()
    {
        // Restored first, so later output is not captured even if the reset or the delete throws;
        // the reset keeps this test's static engine state out of the next test.
        Console.SetOut(console);
        EngineHost.Reset();
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
    }

    // The edit version's start, then the title's edit button.
    void Open()
    {
        Host.Start(true, dir);
        Do("call Canvas ClickGoEdit", "wait 0.2");
    }

    /// <summary>
    /// Matches anywhere in everything logged since the constructor, so one logged error or
    /// exception fails the test.
    /// </summary>
    void NoErrors() => Assert.DoesNotMatch("Exception:|Error:", log.ToString());
    static void Do(params string[] lines) { foreach (var l in lines) Host.Execute(l); }
    static M_EditUIManager Ui => GameObject.Find("Canvas").GetComponent<M_EditUIManager>();
    /// <summary>
    /// Only active objects count, so blocks of a replaced grid or of a left scene drop out, which
    /// the 30 and 6 counts after resizing and the empty list after saving rely on.
    /// </summary>
    static O_EditBlock[] Blocks => EngineHost.GameObjects.Where(g => g.activeInHierarchy)
        .Select(g => g.GetComponent<O_EditBlock>()).Where(b => b != null).ToArray();
    static O_EditBlock B(int x, int y) => Blocks.Single(b => b.coor.x == x && b.coor.y == y);
    static string At(int x, int y) => At(B(x, y));
    /// <summary>
    /// The invariant culture keeps the decimal separator a dot on any machine; x and y are joined
    /// by a space, as the tap and path commands take them.
    /// </summary>
    static string At(Component c)
    {
        var p = Camera.main.WorldToScreenPoint(c.transform.position);
        return p.x.ToString(CultureInfo.InvariantCulture) + " " + p.y.ToString(CultureInfo.InvariantCulture);
    }
    // A drag from cell to cell (x, y pairs), released on the last.
    static void Drag(params int[] c) => Host.Execute("path " + string.Join(" ", Enumerable.Range(0, c.Length / 2).Select(i => At(c[2 * i], c[2 * i + 1]))));
    static void Tap(int x, int y) => Host.Execute("tap " + At(x, y));
    // One frame of the finger on a cell, as a quick finger that moves and lifts in the same frame.
    static void Finger(TouchPhase phase, int x, int y) { Input.SetTouches(new Touch(Camera.main.WorldToScreenPoint(B(x, y).transform.position), phase)); EngineHost.Step(); }
    /// <summary>
    /// Each click moves the editor one step on: Step(1) leads to step 2, Step(2) to the step where
    /// taps lock roads, Step(3) to the step where taps turn them.
    /// </summary>
    static void Step(int n) { for (int i = 0; i < n; i++) Host.Execute("call Canvas ClickControlNowStep true"); }

    /// <summary>
    /// Coordinates come in x, y pairs; comparing whole tuples makes a failure show every checked
    /// field of the block at once.
    /// </summary>
    static void IsEnd(AimType c, params int[] xy) { for (int i = 0; i < xy.Length; i += 2) { var b = B(xy[i], xy[i + 1]); Assert.Equal((BlockType.AIM_BLOCK, c), (b.blockType, b.aimType)); } }
    static void IsRoad(AimType c, RoadType r, params int[] xy) { for (int i = 0; i < xy.Length; i += 2) { var b = B(xy[i], xy[i + 1]); Assert.Equal((BlockType.ROAD_BLOCK, c, r), (b.blockType, b.aimType, b.roadType)); } }
    /// <summary>
    /// In step 1 an unused cell is a colourless aim block, not an empty one; empty blocks appear
    /// once step 2 begins.
    /// </summary>
    static void IsBlank(params int[] xy) { for (int i = 0; i < xy.Length; i += 2) { var b = B(xy[i], xy[i + 1]); Assert.Equal((BlockType.AIM_BLOCK, AimType.NO_AIM, RoadType.NO_ROAD, false), (b.blockType, b.aimType, b.roadType, b.isRoute)); } }

    [Fact]
    public void OpeningShowsA5x5GridAndCountsThePacksSavedStages()
    {
        Directory.CreateDirectory(Path.Combine(dir, "Pack1"));
        // notes.txt is not a stage file, so only two stages count, which makes stage 3 the new
        // slot below.
        foreach (var f in new[] { "Stage1.json", "Stage2.json", "notes.txt" }) File.WriteAllText(Path.Combine(dir, "Pack1", f), "{}");
        Open();
        Assert.Equal(25, Blocks.Length);
        Assert.Equal(Enumerable.Range(0, 5), Blocks.Select(b => b.coor.x).Distinct().OrderBy(v => v));
        Assert.Equal(Enumerable.Range(0, 5), Blocks.Select(b => b.coor.y).Distinct().OrderBy(v => v));
        Assert.Equal("1", Ui.setPackText.text);
        Assert.Equal("1", Ui.setStageText.text);
        Assert.Equal(EditStep.EDIT_STEP01, M_GameManager.Instance.editStep);
        Assert.True(Ui.editStep01Panel.activeSelf && !Ui.editStep02Panel.activeSelf);
        // Two stages saved: stage 3 is the new slot and the last reachable.
        Do("call Canvas ClickControlSetStage true", "call Canvas ClickControlSetStage true");
        Assert.Equal("3", Ui.setStageText.text);
        Assert.False(Ui.setStageNextCount.interactable);
        // Pack 2 has nothing saved yet: stage 1 is already the new slot.
        Do("call Canvas ClickControlSetPack true");
        Assert.Equal(("2", "1", false), (Ui.setPackText.text, Ui.setStageText.text, Ui.setStageNextCount.interactable));
        NoErrors();
    }

    [Fact]
    public void ResizingRebuildsTheGridAndDropsTheRoutes()
    {
        Open();
        Drag(0, 0, 0, 2);
        Do("call Canvas ClickScaleUp true", "wait 0.1");
        // Scaling the width from 5 to 6 gives 6 × 5 = 30 blocks, and the route drawn before is
        // gone.
        Assert.Equal(30, Blocks.Length);
        Assert.Equal("6", Ui.mapScaleWidthText.text);
        IsBlank(0, 0, 0, 1, 0, 2);
        // The longer side still spans the pivots: six columns of 5/6 unit.
        Assert.Equal(128f * 5 / 6, Camera.main.WorldToScreenPoint(B(1, 0).transform.position).x - Camera.main.WorldToScreenPoint(B(0, 0).transform.position).x, 2);
        // Four clicks take the height from 5 to 1, leaving 6 × 1 = 6 blocks, and at height 1 the
        // height's down button is off.
        for (int i = 0; i < 4; i++) Do("call Canvas ClickScaleDown false");
        Do("wait 0.1");
        Assert.Equal(6, Blocks.Length);
        Assert.False(Ui.heightScaleBeforeStep.interactable);
        NoErrors();
    }

    [Fact]
    public void Step1DrawsDropsAndClearsRoutes()
    {
        Open();
        Drag(0, 0, 0, 2, 2, 2);
        IsEnd(AimType.RED, 0, 0, 2, 2);
        IsRoad(AimType.RED, RoadType.UP_DOWN, 0, 1);
        Assert.Equal(("aimBlock", "aimBlock"), (B(0, 0).blockSprite.sprite.name, B(2, 2).blockSprite.sprite.name));
        // Too short (no road between the ends), then released off the grid: both dropped.
        Drag(1, 0, 2, 0);
        IsBlank(1, 0, 2, 0);
        // 715 lies near the right edge of the stub's 720-pixel-wide screen, past the grid; keeping
        // row 1's y makes the finger cross 3,1 before release, so 3,1 is checked blank as well.
        Do("path " + At(2, 0) + " " + At(2, 1) + " 715 " + At(2, 1).Split(' ')[1]);
        IsBlank(2, 0, 2, 1, 3, 1);
        // Pressing a route clears it whole and frees its colour for the next route.
        Tap(1, 2);
        IsBlank(0, 0, 0, 1, 0, 2, 1, 2, 2, 2);
        Drag(1, 1, 3, 1);
        IsEnd(AimType.RED, 1, 1, 3, 1);
        // Lifted on the next block in the frame that leaves the last: that block closes the route.
        Finger(TouchPhase.Began, 0, 3); Finger(TouchPhase.Moved, 1, 3); Finger(TouchPhase.Moved, 2, 3); Finger(TouchPhase.Ended, 3, 3);
        IsEnd(AimType.BLUE, 0, 3, 3, 3);
        IsRoad(AimType.BLUE, RoadType.LEFT_RIGHT, 1, 3, 2, 3);
        Tap(3, 3);
        IsBlank(0, 3, 1, 3, 2, 3, 3, 3);
        NoErrors();
    }

    [Fact]
    public void Step2TurnsTheOtherBlocksEmptyOrIntoEachRoad()
    {
        Open();
        Drag(0, 0, 0, 2);
        Step(1);
        Assert.True(Ui.editStep02Panel.activeSelf && !Ui.editStep01Panel.activeSelf);
        // After step 1 the unused cell 3,3 is an empty block with its second child shown.
        Assert.Equal(BlockType.EMPTY_BLOCK, B(3, 3).blockType);
        Assert.True(B(3, 3).transform.GetChild(1).gameObject.activeSelf);
        // Skip(1) leaves out the first declared road type; each tap moves the cell to the next
        // road type in enum order, and the tap after the last one returns it to an empty block
        // with NO_ROAD.
        foreach (RoadType r in Enum.GetValues(typeof(RoadType)).Cast<RoadType>().Skip(1))
        {
            Tap(3, 3);
            IsRoad(AimType.NO_AIM, r, 3, 3);
        }
        Tap(3, 3);
        Assert.Equal((BlockType.EMPTY_BLOCK, RoadType.NO_ROAD), (B(3, 3).blockType, B(3, 3).roadType));
        // Route blocks keep their kind.
        Tap(0, 1);
        IsRoad(AimType.RED, RoadType.UP_DOWN, 0, 1);
        NoErrors();
    }

    [Fact]
    public void Step3LocksRoadsAndStep4TurnsAndScramblesThemTracingTheColours()
    {
        Open();
        Drag(0, 0, 0, 2, 2, 2);
        Step(2);
        // Empty blocks are hidden, the other non-road blocks dimmed.
        Assert.Equal((0f, 0.5f), (B(4, 4).blockSprite.color.a, B(0, 0).blockSprite.color.a));
        // Roads 0,1 and 1,2 lock on a tap while the end 0,0 stays unlocked; a locked road shows
        // its third child.
        Tap(0, 1); Tap(1, 2); Tap(0, 0);
        Assert.Equal((LockType.LOCK, LockType.LOCK, LockType.UNLOCK), (B(0, 1).lockType, B(1, 2).lockType, B(0, 0).lockType));
        Assert.True(B(1, 2).transform.GetChild(2).gameObject.activeSelf);
        Step(1);
        Assert.False(Ui.nextStep.interactable);
        Tap(1, 2);
        // A locked road does not turn: 1,2 stays UP.
        Assert.Equal(NowDir.UP, B(1, 2).nowDir);
        // Two turns take the bend off the route, uncoloured; four bring it back.
        Tap(0, 2); Tap(0, 2);
        Assert.Equal((NowDir.DOWN, AimType.NO_AIM), (B(0, 2).nowDir, B(0, 2).aimType));
        Tap(0, 2); Tap(0, 2);
        IsRoad(AimType.RED, RoadType.RIGHT_DOWN, 0, 2);
        // Random turns only the unlocked road; the colours follow where it opens.
        for (int i = 0; i < 8; i++)
        {
            Do("call Canvas ClickSetRandom");
            var c = B(0, 2).colorDir;
            // The bend joins 0,1 below and 1,2 to its right, since a lower y is down; it is RED
            // exactly when colorDir opens right or down, while the locked 0,1 and 1,2 keep UP and
            // RED.
            Assert.Equal(c.isRight || c.isDown ? AimType.RED : AimType.NO_AIM, B(0, 2).aimType);
            Assert.Equal((NowDir.UP, NowDir.UP, AimType.RED, AimType.RED), (B(0, 1).nowDir, B(1, 2).nowDir, B(0, 1).aimType, B(1, 2).aimType));
        }
        NoErrors();
    }

    [Fact]
    public void PickersSetModeTimesAndMovesAndTheNewStageSlot()
    {
        Directory.CreateDirectory(Path.Combine(dir, "Pack1"));
        File.WriteAllText(Path.Combine(dir, "Pack1", "Stage1.json"), "{}");
        Open();
        Do("call Canvas ClickControlSetGameMode true");
        // Two modes: true steps 0 to 1 and wraps 1 to 0, and false wraps 0 back to 1.
        Assert.Equal((1, "TIME_LIMIT"), (Ui.nowGameMode, Ui.setGameModeText.text));
        Do("call Canvas ClickControlSetGameMode true");
        Assert.Equal((0, "MOVE_LIMIT"), (Ui.nowGameMode, Ui.setGameModeText.text));
        Do("call Canvas ClickControlSetGameMode false");
        Assert.Equal(1, Ui.nowGameMode);
        // Golden time starts at 1, as the saved defaults show: 1 + 10 − 1 = 10, then 10 − 10 = 0,
        // and the −1 at 0 keeps 0 with both down buttons off.
        Do("call Canvas ClickControlSetGoldenTime10 true", "call Canvas ClickControlSetGoldenTime false");
        Assert.Equal(("10", true), (Ui.setGoldenTimeText.text, Ui.setGoldenTimeBeforeCount.interactable));
        Do("call Canvas ClickControlSetGoldenTime10 false", "call Canvas ClickControlSetGoldenTime false");
        Assert.Equal((0, false, false), (Ui.nowGoldenTime, Ui.setGoldenTimeBeforeCount.interactable, Ui.setGoldenTimeBeforeCount10.interactable));
        // Given time from 1: 1 + 10 + 10 + 1 = 22.
        Do("call Canvas ClickControlSetGivenTime10 true", "call Canvas ClickControlSetGivenTime10 true", "call Canvas ClickControlSetGivenTime true");
        Assert.Equal("22", Ui.setGivenTimeText.text);
        // Moves step by 0.1 from 1: golden ends at 1.3 after three clicks, given at 1.3 − 0.1 =
        // 1.2.
        for (int i = 0; i < 3; i++) Do("call Canvas ClickControlSetGoldenMove true", "call Canvas ClickControlSetGivenMove true");
        Do("call Canvas ClickControlSetGivenMove false");
        Assert.Equal(1.3, Ui.nowGoldenMove, 4);
        Assert.Equal(1.2, Ui.nowGivenMove, 4);
        // From 1.3 three clicks reach the floor of 1 and the last two change nothing.
        for (int i = 0; i < 5; i++) Do("call Canvas ClickControlSetGoldenMove false");
        Assert.Equal((1f, false), (Ui.nowGoldenMove, Ui.setGoldenMoveBeforeCount.interactable));
        // One stage saved in pack 1: the new slot is stage 2.
        Do("call Canvas ClickSetStageNew");
        Assert.Equal(("2", false), (Ui.setStageText.text, Ui.setStageNextCount.interactable));
        NoErrors();
    }

    [Fact]
    public void SavingWritesThePackStageFileThenGoesBackToTheTitle()
    {
        Open();
        Drag(0, 0, 0, 2, 2, 2);
        // Pack 2, TIME_LIMIT and given time 1 + 10 = 11 are what the saved file shows below.
        Do("call Canvas ClickControlSetPack true", "call Canvas ClickControlSetGameMode true", "call Canvas ClickControlSetGivenTime10 true");
        Step(3);
        Do("call Canvas ClickSaveBlock");
        Assert.True(Ui.saveLoadingPanel.activeSelf);
        // Read before any wait, so the click writes the file at once while the loading panel is
        // shown.
        var s = JsonHelper.FromJson<StageInfo>(File.ReadAllText(Path.Combine(dir, "Pack2", "Stage1.json")))[0];
        Assert.Equal((5, 5, 1, 11), (s.mapScaleWidth, s.mapScaleHeight, s.gameMode, s.givenTime));
        // X coordinates of the route's cells in drawn order: 0,0, 0,1, 0,2, 1,2, 2,2.
        Assert.Equal("0,0,0,1,2", s.answerCoorX);
        Do("wait 1.2");
        Assert.Null(GameObject.Find("EditGameFlow"));
        Assert.Empty(Blocks);
        NoErrors();
    }

    [Fact]
    public void OpeningTheEditorWritesTheSixStoredLayouts()
    {
        var store = Path.Combine(Application.dataPath, "Resources", "EditStageStore");
        // Emptied first so the listing below holds only what opening the editor writes; the folder
        // lies in the program's Resources and is shared by every test.
        foreach (var f in Directory.GetFiles(store)) File.Delete(f);
        Open();
        Assert.Equal(Enumerable.Range(1, 6).Select(i => "Stage" + i + ".json"), Directory.GetFiles(store).Select(Path.GetFileName).OrderBy(n => n));
        var s = JsonHelper.FromJson<StageInfo>(File.ReadAllText(Path.Combine(store, "Stage6.json")));
        // Stage6 holds one stage 4 wide and 5 high, and each roadType row has one code per column,
        // so 4 characters.
        Assert.Equal((1, 4, 5, "1200"), (s.Length, s[0].mapScaleWidth, s[0].mapScaleHeight, s[0].blockType[1]));
        Assert.All(s[0].roadType, r => Assert.Equal(4, r.Length));
        NoErrors();
    }

    [Fact]
    public void TheTitleCountsTheSavedStagesAndTheGamePlaysThem()
    {
        // PlayerPrefs then keeps its file in the test's folder; setting the path drops the cached
        // keys, so the next read starts from that file.
        Application.persistentDataPath = dir;
        PlayerPrefs.SetInt("bestStage1", 3); // stages 1 to 3 cleared: stage 4 is open
        Open();
        for (int i = 0; i < 3; i++)
        {
            // Each round saves a one-road stage in the next new slot and comes back through the
            // title to the editor, saving stages 1 to 3 in pack 1.
            Drag(0, 0, 2, 0);
            Do("call Canvas ClickSetStageNew", "call Canvas ClickSaveBlock", "wait 1.5", "call Canvas ClickGoEdit", "wait 0.2");
        }
        Do("call Canvas ClickSetStageNew");
        Drag(0, 0, 0, 2, 2, 2);
        Step(3);
        // In the turning step one tap turns 0,1 from UP to RIGHT, off the route; the game starts
        // stage 4 that way, and one tap there clears it.
        Tap(0, 1);
        Do("call Canvas ClickSaveBlock", "wait 1.5");
        // Pack 1's stage list holds one button per saved stage.
        Do("call Canvas TouchToStart", "wait 1", "click PackArea1", "wait 1.5");
        Assert.Equal(4, M_GameManager.Instance.allStageCount);
        Assert.Equal(new[] { "Stage1", "Stage2", "Stage3", "Stage4" }, EngineHost.GameObjects.Where(g => g.activeInHierarchy && g.GetComponent<O_StageSelect>() != null).Select(g => g.name));
        Do("call Stage4 PointerDown", "wait 2");
        Assert.Equal(4, M_GameManager.Instance.nowStageIndex);
        // The game's blocks are O_Block, not O_EditBlock, so the helpers above don't reach them.
        O_Block G(int x, int y) => EngineHost.GameObjects.Select(g => g.GetComponent<O_Block>()).Single(b => b != null && b.gameObject.activeInHierarchy && b.coor.x == x && b.coor.y == y);
        Assert.Equal((RoadType.UP_DOWN, NowDir.RIGHT, AimType.NO_AIM), (G(0, 1).roadType, G(0, 1).nowDir, G(0, 1).aimType));
        Assert.Equal((BlockType.AIM_BLOCK, AimType.RED), (G(2, 2).blockType, G(2, 2).aimType));
        Do("tap " + At(G(0, 1)), "wait 1");
        Assert.True(M_GameManager.Instance.isClear);
        NoErrors();
    }

    // Rules the jobs rest on.

    [Fact]
    public void ARoadTakesTheShapeJoiningTheSidesItWasEnteredAndLeftBy()
    {
        Open();
        // The finger runs 0,0, 0,1, 1,1, 1,0, 2,0, 3,0, 3,1, 3,2; a lower y is down, so 0,1,
        // entered from below and left to the right, becomes RIGHT_DOWN.
        Drag(0, 0, 0, 1, 1, 1, 1, 0, 3, 0, 3, 2);
        IsEnd(AimType.RED, 0, 0, 3, 2);
        IsRoad(AimType.RED, RoadType.RIGHT_DOWN, 0, 1);
        IsRoad(AimType.RED, RoadType.LEFT_DOWN, 1, 1);
        IsRoad(AimType.RED, RoadType.UP_RIGHT, 1, 0);
        IsRoad(AimType.RED, RoadType.LEFT_RIGHT, 2, 0);
        IsRoad(AimType.RED, RoadType.UP_LEFT, 3, 0);
        IsRoad(AimType.RED, RoadType.UP_DOWN, 3, 1);
        NoErrors();
    }

    [Fact]
    public void AClearedRoutesEndsAreNoLongerTraced()
    {
        Open();
        Drag(1, 0, 1, 1, 0, 1, 0, 2);
        Drag(2, 1, 3, 1, 3, 2);
        // Tapping 3,1 clears the blue route, leaving 2,1 a blank cell to the right of the red bend
        // at 1,1.
        Tap(3, 1);
        Step(3);
        // Three turns open the bend toward its end below and the cleared end at its right.
        Tap(1, 1); Tap(1, 1); Tap(1, 1);
        Assert.Equal(AimType.RED, B(1, 1).aimType);
        NoErrors();
    }

    [Fact]
    public void DraggingBackCutsTheRouteThereAndTheCutBlockBendsAnew()
    {
        Open();
        // The finger goes up to 0,3, comes back to 0,1 and then right to 2,1; coming back cuts off
        // 0,2 and 0,3, and 0,1 now joins 0,0 below and 1,1 to its right.
        Drag(0, 0, 0, 3, 0, 1, 2, 1);
        IsEnd(AimType.RED, 0, 0, 2, 1);
        IsRoad(AimType.RED, RoadType.RIGHT_DOWN, 0, 1);
        IsRoad(AimType.RED, RoadType.LEFT_RIGHT, 1, 1);
        IsBlank(0, 2, 0, 3);
        // The freed blocks are open to another colour.
        Drag(0, 4, 0, 2);
        IsEnd(AimType.BLUE, 0, 4, 0, 2);
        IsRoad(AimType.BLUE, RoadType.UP_DOWN, 0, 3);
        NoErrors();
    }

    [Fact]
    public void TheSaveFormatKeepsRowsOfCodesLettersForColoursAndRoutesSplitBySlash()
    {
        Open();
        // Red runs from 0,0 to 2,2 and blue from 4,4 down to 4,1; then 1,2 is locked in the lock
        // step and 4,2 is turned once in the turning step.
        Drag(0, 0, 0, 2, 2, 2);
        Drag(4, 4, 4, 1);
        Step(2);
        Tap(1, 2);
        Step(1);
        Tap(4, 2);
        Do("call Canvas ClickSaveBlock");
        var s = JsonHelper.FromJson<StageInfo>(File.ReadAllText(Path.Combine(dir, "Pack1", "Stage1.json")))[0];
        // Each string is one row y and each character one x: row 2, 11021, holds roads at 0,2, 1,2
        // and 4,2, the end 2,2 and the empty 3,2.
        Assert.Equal(new[] { "02222", "12220", "11021", "22221", "22220" }, s.blockType);
        // The first route's cells read B and the second's C, and A marks no colour, as at 4,2 once
        // its turn took it off the route.
        Assert.Equal(new[] { "BAAAA", "BAAAC", "BBBAA", "AAAAC", "AAAAC" }, s.aimType);
        Assert.Equal(new[] { "00000", "10000", "42001", "00001", "00000" }, s.roadType);
        Assert.Equal(new[] { "00000", "00000", "01000", "00000", "00000" }, s.lockType);
        Assert.Equal(new[] { "00000", "00000", "00001", "00000", "00000" }, s.quastion);
        // Routes are split by a slash, each listing its cells in drawn order; the blue one runs
        // 4,4, 4,3, 4,2, 4,1.
        Assert.Equal(("0,0,0,1,2/4,4,4,4", "0,1,2,2,2/4,3,2,1"), (s.answerCoorX, s.answerCoorY));
        // Untouched pickers save their starting values: move limit, golden time 1, golden move 1,
        // given time 1 and given move 1.
        Assert.Equal((0, 1, 1f, 1, 1f), (s.gameMode, s.goldenTime, s.goldenMove, s.givenTime, s.givenMove));
        NoErrors();
    }
}
