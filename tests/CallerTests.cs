/*
 * Tests that drive the game's own classes on the host's in-process scene instead of through a
 * separate process. The static constructor switches to a fresh working folder, loads the scene and
 * picks Gravity on the first-use panel. After that, each test only clicks UI paths, calls managers
 * and runs timed waits through Program. Because every test shares one running game, the helpers
 * first check that state: StartRun clicks Start only when no run is going, and StartRoad sets up
 * the road only once per process.
 */
using System.IO;
using System.Linq;
using FluffyUnderware.Curvy.Controllers;
using Framework;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 12, 14 and 15, called on the host's scene in this process. GameData and EventSystem are
/// static, so the game is started once for all of them.
/// </summary>
[Collection("engine")]
public class CallerTests
{
    private static bool roadReady;

    static CallerTests()
    {
        // Any file written relative to the working directory lands in a new temporary folder
        // rather than beside the test binaries.
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory("game").FullName);
        Scene.Load();
        Program.Wait(0.1f);
        // Choosing Gravity here leaves the game on the start panel with that control type for
        // every test in the class.
        Click("FirstUsePanel/Gravity");
        Program.Wait(1);
    }

    private static void Click(string path)
    {
        Scene.ui.Find(path).GetComponent<Button>().onClick.Invoke();
    }

    private static bool Shown(string panel)
    {
        return Scene.ui.Find(panel).gameObject.activeSelf;
    }

    private static void StartRun()
    {
        // Tests share one game and can run in any order, so a run that is already going is reused
        // rather than clicked again.
        if (!GameData.isStart)
        {
            Click("StartPanel/StartBtn");
            Program.Wait(1);
        }
    }

    /// <summary>
    /// The endless road set up once, as its caller would, then a lap filled.
    /// </summary>
    private static SplineController[] StartRoad()
    {
        StartRun();
        // OnInit runs once per process, guarded by the static flag; OnGameStart then fills a fresh
        // lap on every call, and the result is the SplineController of each RoadObject now in the
        // scene.
        if (!roadReady)
        {
            RoadData.instance.OnInit();
            RoadManager.instance.OnInit();
            Program.Wait(Program.step);
            roadReady = true;
        }
        RoadManager.instance.OnGameStart();
        return Object.FindObjectsOfType<RoadObject>().Select(o => o.GetComponent<SplineController>()).ToArray();
    }

    private static float Wrap(float value)
    {
        // Keeps the fractional part, so a lap position wraps into 0..1: -0.2 gives 0.8 and 1.3
        // gives 0.3.
        return value - (float)System.Math.Floor(value);
    }

    [Fact]
    public void AdsBackButtonReturnsToTheGamePanelAndFailsTheRun()
    {
        StartRun();
        UIManager.instance.ShowAdsPanel();
        Program.Wait(0.6f);
        Assert.True(Shown("AdsPanel"));
        Click("AdsPanel/backBtn");
        Program.Wait(0.6f);
        Assert.False(Shown("AdsPanel"));
        Assert.True(Shown("GamePanel"));
        Program.Wait(1.5f);
        Assert.False(GameData.isStart);
        Assert.True(Shown("StartPanel"));
        Assert.Empty(Object.FindObjectsOfType<Obstacle>());
    }

    [Fact]
    public void EndlessRoadFillsALapRefreshesThePassedSpanAndEmptiesOnGameOver()
    {
        SplineController[] lap = StartRoad();
        float start = GameData.playerStartPosValue;
        Assert.InRange(lap.Length, 17, 19);
        // Measured from the player's start, each object lies between about 3% and 98% of a lap
        // ahead, so no object sits right on the player.
        Assert.All(lap, o => Assert.InRange(Wrap(o.RelativePosition - start), 0.029f, 0.981f));
        RefreshTrigger trigger = Object.FindObjectOfType<RefreshTrigger>();
        SplineController triggerPosition = trigger.transform.parent.GetComponent<SplineController>();
        Assert.Equal(Wrap(start + 0.5f), triggerPosition.RelativePosition, 3);

        // The player is moved just past the trigger, half a lap plus 0.001 ahead, and the trigger
        // exit is then sent as if the player had crossed it.
        PlayerController.instance.SetPosValue(Wrap(start + 0.501f));
        float passed = PlayerController.instance.GetRelativePosition();
        SplineController[] ahead = lap.Where(o => Wrap(o.RelativePosition - start) > 0.501f).ToArray();
        float[] aheadPositions = ahead.Select(o => o.RelativePosition).ToArray();
        Scene.player.SendMessage("OnTriggerExit", trigger.GetComponent<Collider>());

        // Objects still ahead must not move, the passed span gets 10 or 12 new objects, the
        // trigger moves half a lap beyond the new position and that position becomes the new
        // start.
        Assert.Equal(aheadPositions, ahead.Select(o => o.RelativePosition));
        int refilled = Object.FindObjectsOfType<RoadObject>().Count(o => Wrap(o.GetPos() - start) < 0.501f);
        Assert.True(refilled == 10 || refilled == 12, refilled + " refilled");
        Assert.Equal(Wrap(passed + 0.5f), triggerPosition.RelativePosition, 3);
        Assert.Equal(passed, GameData.playerStartPosValue);

        RoadManager.instance.OnGameOver();
        Assert.Empty(Object.FindObjectsOfType<RoadObject>());
    }

    [Fact]
    public void RefreshSplitsASpanThatWrapsPastTheEnd()
    {
        SplineController[] lap = StartRoad();
        // The cleared span runs from 0.8 past 1.0 and on to 0.3, matching the { 0.8, 0.3 } payload
        // broadcast below.
        bool cleared(float p) => p > 0.8f || p < 0.3f;
        Assert.Contains(lap, o => o.RelativePosition > 0.8f);
        Assert.Contains(lap, o => o.RelativePosition < 0.3f);
        SplineController[] kept = lap.Where(o => !cleared(o.RelativePosition)).ToArray();
        float[] keptPositions = kept.Select(o => o.RelativePosition).ToArray();

        EventSystem.Broadcast(EventDefine.REFRESH_ROAD.GetHashCode(), new[] { 0.8f, 0.3f });

        Assert.All(kept, o => Assert.True(o.gameObject.activeSelf));
        Assert.Equal(keptPositions, kept.Select(o => o.RelativePosition));
        int refilled = Object.FindObjectsOfType<RoadObject>().Count(o => cleared(o.GetPos()));
        Assert.True(refilled == 10 || refilled == 12, refilled + " refilled");
        RoadManager.instance.OnGameOver();
    }

    [Fact]
    public void OnePassLevelPlacesTheWholeLevelAndTheGateAtOnce()
    {
        StartRun();
        CreateLevel.instance.ClearLevel();
        CreateLevel.instance.GenerateLevel(LevelManager.instance.CurrLevel);
        SplineController[] placed = Object.FindObjectsOfType<Obstacle>().Select(o => o.GetComponent<SplineController>()).ToArray();
        // A one-pass level places more than 30 obstacles on the level's own spline, with the last
        // one at 0.95 to 0.99 and the gate collider switched on at 0.99.
        Assert.True(placed.Length > 30);
        Assert.All(placed, o => Assert.Same(CreateLevel.instance.CurrRoadData.myCurvySpline, o.Spline));
        Assert.InRange(placed.Max(o => o.RelativePosition), 0.95f, 0.99f);
        BoxCollider gate = GameObject.FindGameObjectWithTag("Over").GetComponent<BoxCollider>();
        Assert.True(gate.enabled);
        Assert.Equal(0.99f, gate.GetComponent<SplineController>().RelativePosition);

        // Clearing removes every obstacle and switches the gate collider off again.
        CreateLevel.instance.ClearLevel();
        Assert.Empty(Object.FindObjectsOfType<Obstacle>());
        Assert.False(gate.enabled);
    }
}
