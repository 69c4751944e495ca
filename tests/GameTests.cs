/*
 * Plays the game in a separate host process, driven by command strings such as "wait", "click",
 * "key", "tilt", "press", "hit", "gate" and "show". HostProcess can be seeded with "key value"
 * pref lines, and Save and Pref write and read saved prefs. Each "show" returns a text dump of the
 * current panel and game state, starting at index 1 of Play's result. HostProcess.Number reads a
 * named number out of such a dump, so the tests assert on panel names, flags, speeds and counts
 * over timed runs.
 */
using System.Globalization;
using Xunit;

/// <summary>
/// Jobs 1 to 7, played through the host.
/// </summary>
public class GameTests
{
    private const string Start = "click StartPanel/StartBtn";

    [Fact]
    public void LaunchLoadsPrefsATrackAThemeThePanelAndMusic()
    {
        HostProcess host = new HostProcess();
        // With no saved prefs the game opens on the first-use panel, with default sensitivity 1,
        // the second track and theme, and the background music playing.
        string first = host.Play("show")[1];
        Assert.StartsWith("FirstUsePanel\n", first);
        Assert.Contains("player: Band0/", first);
        Assert.Contains("skybox: skybox2, road: road2\n", first);
        Assert.Contains("sounds: bgm\n", first);
        Assert.Contains("sensitivity: 1\n", first);

        // Prefs saved before the next launch are loaded: control type 1 gives the Band1 player,
        // and the best distance 123.7 is shown cut down to 123.
        host.Save("ControlType 1", "CurrLevel 20", "maxDistance 123.7");
        string second = host.Play("wait 1", "show")[1];
        Assert.StartsWith("StartPanel\n", second);
        Assert.Contains("CurrLevel: 关卡:20\n", second);
        Assert.Contains("BestDistanceText: 最高分:123\n", second);
        Assert.Contains("player: Band1/", second);
        Assert.Contains("sounds: bgm\n", second);
    }

    [Fact]
    public void FirstRunChoiceIsSavedAndShowsTheStartPanel()
    {
        HostProcess host = new HostProcess();
        string shown = host.Play("click FirstUsePanel/Touch", "wait 1", "show")[1];
        Assert.StartsWith("StartPanel\n", shown);
        Assert.Contains("control: 2,", shown);
        Assert.Equal("2", host.Pref("ControlType"));
    }

    [Fact]
    public void ARunSettlesThenClimbsToFullSpeedPlacingObstaclesAndTheGate()
    {
        // Timeline: 0.6 s after Start the speed is 10, the run is invincible and the gate is off;
        // 2.5 s later the speed is 25 to 32, the gate is on and 7 to 9 more obstacles are out; 7.5
        // s later the run is at its maximum speed of 90.
        string[] shows = new HostProcess("ControlType 1").Play("wait 1", Start, "wait 0.6", "show", "wait 2.5", "show", "wait 7.5", "show");
        Assert.StartsWith("GamePanel\n", shows[1]);
        Assert.Equal(10f, HostProcess.Number(shows[1], "speed"), 1);
        Assert.Contains("isStart True, isPause False, isInvincible True, isMaxSpeed False", shows[1]);
        Assert.Contains("gate: off", shows[1]);
        Assert.InRange(HostProcess.Number(shows[2], "speed"), 25f, 32f);
        Assert.Contains("isInvincible False", shows[2]);
        Assert.Contains("gate: on", shows[2]);
        Assert.InRange(HostProcess.Number(shows[2], "obstacles") - HostProcess.Number(shows[1], "obstacles"), 7f, 9f);
        Assert.Equal(90f, HostProcess.Number(shows[3], "speed"), 1);
        Assert.Contains("isMaxSpeed True", shows[3]);
    }

    [Fact]
    public void KeysAlwaysSteerTiltOnlyWithGravityButtonsOnlyWithTouch()
    {
        string[] gravity = new HostProcess("ControlType 1").Play("wait 1", Start, "wait 1", "key A 1", "show", "key D 0.5", "tilt -0.2", "wait 1", "show");
        Assert.Equal(100f, HostProcess.Number(gravity[1], "roll"), 1);
        Assert.Equal(200f, HostProcess.Number(gravity[2], "roll"), 1);

        // With touch control the 0.5 tilt must add nothing, so the roll of 70 comes only from the
        // held buttons.
        string[] touch = new HostProcess("ControlType 2").Play("wait 1", Start, "wait 1", "tilt 0.5", "press GamePanel/LeftBtn", "wait 1",
            "press GamePanel/RightBtn", "wait 0.3", "release GamePanel/RightBtn", "wait 1", "show");
        Assert.Equal(70f, HostProcess.Number(touch[1], "roll"), 1);
    }

    [Fact]
    public void DistanceFollowsSpeedAndLevelWithBadgesAndTheMultiplier()
    {
        string[] shows = new HostProcess("ControlType 1", "CurrLevel 10").Play("wait 1", Start, "wait 4", "show", "wait 6.5", "show", "wait 1", "show");
        // At 4 s into the run one badge is shown; at 10.5 s there are three and the multiplier is
        // on, with the position matching the shown progress.
        Assert.Contains("badges 1, multiplier off", shows[1]);
        Assert.Contains("badges 3, multiplier on", shows[2]);
        Assert.Equal(HostProcess.Number(shows[2], "position"), HostProcess.Number(shows[2], "progress"), 2);
        // speed 90 x 0.01 x level factor 1.1 x 1.5, for 50 frames
        float gained = HostProcess.Number(shows[3], "NewDistanceText") - HostProcess.Number(shows[2], "NewDistanceText");
        Assert.InRange(gained, 73f, 75.5f);
    }

    [Fact]
    public void HitsSlowWhileInvincibleGiveAShortInvincibilityAtFullSpeedAndFailOtherwise()
    {
        HostProcess host = new HostProcess("ControlType 1");
        string[] shows = host.Play("wait 1", Start, "wait 2", "show", "hit", "wait 0.3", "show",
            "wait 10", "show", "hit", "show", "wait 2.5", "hit", "wait 1.5", "show");
        Assert.True(HostProcess.Number(shows[2], "speed") < HostProcess.Number(shows[1], "speed"));
        Assert.Contains("isStart True, isPause False, isInvincible True", shows[2]);
        Assert.Contains("isMaxSpeed True", shows[3]);
        Assert.Contains("isStart True, isPause False, isInvincible True, isMaxSpeed False", shows[4]);
        Assert.StartsWith("StartPanel\n", shows[5]);
        Assert.Contains("isStart False", shows[5]);
        Assert.Contains("obstacles: 0\n", shows[5]);
        Assert.Contains("BestDistanceText: 最高分:" + (int)float.Parse(host.Pref("maxDistance"), CultureInfo.InvariantCulture), shows[5]);
    }

    [Fact]
    public void TheGateSavesTheNextLevelAndStartsItOnANewTrackAndTheme()
    {
        HostProcess host = new HostProcess("ControlType 1");
        // Passing the gate 2.6 s into level 1 saves level 2 as current and highest, and the next
        // run starts at once on the third track and theme.
        string[] shows = host.Play("wait 1", Start, "wait 2.6", "gate", "wait 3", "show");
        Assert.StartsWith("GamePanel\n", shows[1]);
        Assert.Contains("CurrLevel: 关卡:2\n", shows[1]);
        Assert.Contains("isStart True", shows[1]);
        Assert.Contains("skybox: skybox3, road: road3\n", shows[1]);
        Assert.Equal("2", host.Pref("CurrLevel"));
        Assert.Equal("2", host.Pref("maxLevel"));
    }

    [Fact]
    public void TheGateAtTheLastLevelKeepsItAndReturnsToTheStartPanel()
    {
        // Level 89 is the last here: passing its gate keeps level 89 and ends the run on the start
        // panel.
        HostProcess host = new HostProcess("ControlType 1", "CurrLevel 89", "maxLevel 89");
        string[] shows = host.Play("wait 1", Start, "wait 2.6", "gate", "wait 2", "show");
        Assert.StartsWith("StartPanel", shows[1]);
        Assert.Contains("CurrLevel: 关卡:89\n", shows[1]);
        Assert.Contains("isStart False", shows[1]);
        Assert.Equal("89", host.Pref("CurrLevel"));
    }
}
