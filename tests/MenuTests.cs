/*
 * Each test launches the host through HostProcess in a fresh temporary folder seeded with saved
 * preferences, sends a script of waits, clicks and "show" commands, and checks the printed show
 * blocks. The preference files persist between launches that share one HostProcess, so a second
 * Play sees what the first one saved. Play splits the output on "panels: ", so index 0 holds what
 * was printed before the first show and index n holds the nth show block.
 */
using Xunit;

/// <summary>
/// Jobs 8 to 11 and 13, played through the host.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// This click begins a run from the start panel. Every test waits a second after launch before
    /// sending it.
    /// </summary>
    private const string Start = "click StartPanel/StartBtn";

    [Fact]
    public void PauseStopsContinueClimbsAgainAndBackEndsTheRunKeepingTheDistance()
    {
        HostProcess host = new HostProcess("ControlType 1");
        // The shows are taken in this order: paused, one second after continuing, five seconds
        // later, after going back to the start panel, and four seconds into a new run.
        string[] shows = host.Play("wait 1", Start, "wait 5", "click GamePanel/PauseBtn", "wait 0.5", "show",
            "click PausePanel/continue", "wait 1", "show", "wait 5", "show",
            "click GamePanel/PauseBtn", "wait 0.5", "click PausePanel/back", "wait 1.5", "show",
            "wait 0.5", Start, "wait 4", "show");
        Assert.StartsWith("PausePanel\n", shows[1]);
        Assert.Contains("speed 0.0,", shows[1]);
        Assert.Contains("isPause True", shows[1]);
        Assert.StartsWith("GamePanel\n", shows[2]);
        Assert.Contains("isPause False", shows[2]);
        // Continuing resumes the climb at a mid speed rather than from zero or at the cap, so the
        // value must lie between the two.
        Assert.InRange(HostProcess.Number(shows[2], "speed"), 45f, 60f);
        Assert.Contains("speed 90.0,", shows[3]);
        Assert.Contains("isMaxSpeed True", shows[3]);
        Assert.StartsWith("StartPanel\n", shows[4]);
        Assert.Contains("isStart False", shows[4]);
        Assert.Contains("obstacles: 0\n", shows[4]);
        // A positive distance on the start panel shows that backing out kept the run's distance.
        Assert.True(HostProcess.Number(shows[4], "NewDistanceText") > 0);
        // The next run starts its speed stages afresh.
        Assert.Contains("badges 1, multiplier off", shows[5]);
        Assert.Contains("isMaxSpeed False", shows[5]);
    }

    [Fact]
    public void PauseWhileNoRunIsGoingDoesNothing()
    {
        // Between the gate and the next run the game panel stays up with no run going.
        string shown = new HostProcess("ControlType 1").Play("wait 1", Start, "wait 2.6", "gate", "wait 0.5", "click GamePanel/PauseBtn", "wait 0.5", "show")[1];
        // The pause click sent after the gate must leave the game panel up and both flags false.
        Assert.StartsWith("GamePanel\n", shown);
        Assert.Contains("isStart False, isPause False", shown);
    }

    [Fact]
    public void SettingsKeepSensitivityControlAndMusic()
    {
        HostProcess host = new HostProcess("ControlType 1");
        // The slider sets sensitivity to 2 and the Touch button sets control type 2. The first
        // show is taken before okBtn, while the settings panel is still up.
        string[] shows = host.Play("wait 1", "click StartPanel/SetBtn", "wait 1", "slide SetPanel/Slider 2", "click SetPanel/Touch",
            "toggle SetPanel/Music on", "show", "click SetPanel/okBtn", "wait 1", Start, "wait 1", "press GamePanel/LeftBtn", "wait 0.5", "show");
        Assert.StartsWith("SetPanel\n", shows[1]);
        Assert.DoesNotContain("bgm", shows[1]);
        Assert.Contains("control: 2, sensitivity: 2\n", shows[2]);
        // A half-second press of the left button at sensitivity 2 must roll to 100, within one
        // decimal place.
        Assert.Equal(100f, HostProcess.Number(shows[2], "roll"), 1);
        Assert.Equal("2", host.Pref("Sensivity"));
        Assert.Equal("2", host.Pref("ControlType"));

        // This second launch reads the preferences saved by the first. bgm is missing at startup
        // and appears only once the Music toggle is turned off.
        shows = host.Play("wait 1", "show", "click StartPanel/SetBtn", "wait 1", "toggle SetPanel/Music off", "show");
        Assert.DoesNotContain("bgm", shows[1]);
        Assert.Contains("sounds: bgm", shows[2]);
    }

    [Fact]
    public void LevelSelectLoadsTheChosenLevelsTrackAndTheNextTheme()
    {
        // With maxLevel at 40, the level slider can reach level 35.
        HostProcess host = new HostProcess("ControlType 1", "maxLevel 40");
        string[] shows = host.Play("wait 1", "click StartPanel/LevelBtn", "wait 1", "slide LevelPanel/LevelSlider 35", "click LevelPanel/okBtn", "wait 2.5", "show");
        Assert.StartsWith("StartPanel\n", shows[1]);
        Assert.Contains("CurrLevel: 关卡:35\n", shows[1]);
        Assert.Contains("player: Band2/", shows[1]);
        Assert.Contains("skybox: skybox3, road: road3\n", shows[1]);
        Assert.Equal("35", host.Pref("CurrLevel"));
    }

    [Fact]
    public void LevelSelectOfTheCurrentLevelGoesStraightBack()
    {
        string[] shows = new HostProcess("ControlType 1", "maxLevel 40").Play("wait 1", "show", "click StartPanel/LevelBtn", "wait 1", "click LevelPanel/okBtn", "wait 1", "show");
        Assert.StartsWith("StartPanel\n", shows[2]);
        Assert.Contains("speed 10.0,", shows[2]);
        // The 21 characters starting at "player: " must match before and after, so choosing the
        // current level keeps the same track.
        Assert.Equal(shows[1].Substring(shows[1].IndexOf("player: "), 21), shows[2].Substring(shows[2].IndexOf("player: "), 21));
        Assert.Contains("skybox: skybox2, road: road2\n", shows[2]);
    }

    [Fact]
    public void MoreGamesCallsTheAndroidGameCenter()
    {
        // No show is sent, so index 0 holds the whole output.
        string printed = new HostProcess("ControlType 1").Play("wait 1", "click StartPanel/moregames")[0];
        Assert.Contains("UnityPlayerActivity.do_moregames\n", printed);
    }

    [Fact]
    public void SoundEffectsPlayAndEndWithTheirClips()
    {
        // The click sound is heard right after the start click and has ended 0.3 seconds later.
        // The collision sound heard on the hit has ended a second later.
        string[] shows = new HostProcess("ControlType 1").Play("wait 1", Start, "show", "wait 0.3", "show", "wait 3", "hit", "show", "wait 1", "show");
        Assert.Contains("sounds: bgm, click\n", shows[1]);
        Assert.Contains("sounds: bgm\n", shows[2]);
        Assert.Contains("collisionObs", shows[3]);
        Assert.Contains("sounds: bgm\n", shows[4]);
    }

    [Fact]
    public void SoundOffSilencesEffectsAndIsSaved()
    {
        HostProcess host = new HostProcess("ControlType 1");
        // The show follows okBtn directly, so the start click's sound must already be absent.
        string shown = host.Play("wait 1", "click StartPanel/SetBtn", "wait 1", "toggle SetPanel/Sound off", "click SetPanel/okBtn", "show")[1];
        Assert.Contains("sounds: bgm\n", shown);
        Assert.Equal("0", host.Pref("isOpenSound"));
    }
}
