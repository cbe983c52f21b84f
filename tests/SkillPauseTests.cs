/*
 * Drives a stage through GameProcess scripts and reads the printed screens, the log lines and the
 * saved prefs. It checks that skills spend diamonds and are blocked while counting down or hidden.
 * It also checks that the pause panel freezes the stage, blocks input beneath it, saves its sound
 * and particle switches, and leads back to play or to the failed result.
 */
using Xunit;

// Issue 7: touches reach only what is on top: the skills, the pause panel and the quit popup.
public class SkillPauseTests
{
    [Fact]
    public void Skills_CostDiamondsWhileTheStageRunsAndAreCoveredDuringTheCountOrOffScreenWithTheTabClosed()
    {
        var game = StageTests.Game(0, "DIAMOND=6\n", MIXED_TOWER_TYPE.LINE_NORMAL);
        string output = game.Run(StageTests.ToStage + "wait 4\nclick SkillTabButton\nwait 1\nclick FreezeSkill\nclick SkillTabButton\n"
            + "wait 7\nclick SuicideMissilesSkill\nclick FreezeSkill\nscreen\nwait 3.1\nclick FreezeSkill\nwait 3.1\nclick BlackholeSkill\nwait 1\nscreen\n"
            + "wait 2.1\nclick NuckBackSkill\nscreen\n");
        // Screens are numbered by the order of the screen commands in the script: 0 follows the
        // off-screen click, 1 follows the blackhole click and 2 follows the knockback click.
        string count = GameProcess.Screen(output, 0), tooDear = GameProcess.Screen(output, 1), ended = GameProcess.Screen(output, 2);

        Assert.Contains("> click FreezeSkill\nOff screen: FreezeSkill\n", output);
        Assert.Contains("> click FreezeSkill\nCovered: FreezeSkill by Canvas/InGame/SkillTab/SkillBlock\n", output);
        // Of the 6 saved diamonds, 2 are gone by the first screen.
        Assert.Contains("InGame_DiamondText: 4", count);
        Assert.Contains("SkillBlock/SkillCountText: 3.0", count);
        Assert.Contains("InGame_DiamondText: 1", tooDear);
        Assert.Contains("[button] Canvas/InGame/SkillTab/NuckBackSkill", tooDear);
        // With 1 diamond left, the blackhole skill is no longer listed as a button, while
        // knockback still is.
        Assert.DoesNotContain("[button] Canvas/InGame/SkillTab/BlackholeSkill", tooDear);
        Assert.Matches(@"RemainEnemyText: [0-4] / 5", tooDear);
        Assert.Contains("RemainEnemyText: 0 / 5", ended);
        Assert.Contains("InGame_DiamondText: 1", ended);
        // The saved count matches the 1 shown on the last two screens, so the final knockback
        // click spent nothing.
        Assert.Equal("1", game.Pref("DIAMOND"));
    }

    [Fact]
    public void Pause_StopsTimeCoversTheStageKeepsItsSwitchesAndGoesOnOrHome()
    {
        var game = StageTests.Game(0, "DIAMOND=6\n", MIXED_TOWER_TYPE.LINE_NORMAL);
        string output = game.Run(StageTests.ToStage + "wait 3.5\nclick PauseButton\nwait 1\nscreen\nwait 1\nscreen\n"
            + StageTests.Cell(0, 4, 0) + "click FreezeSkill\nclick SFXButton\nclick BGMButton\nclick ParticleButton\nclick CreditButton\nscreen\n"
            + "click CreditPanel/CloseButton\nclick ResumeButton\nwait 1\nscreen\nclick PauseButton\nclick HomeButton\nwait 5\nscreen\n");
        string paused = GameProcess.Screen(output, 0), credits = GameProcess.Screen(output, 2), resumed = GameProcess.Screen(output, 3);

        Assert.Contains("[button] Canvas/InGame/PausePanel/ResumeButton", paused);
        // Equal mana across a second of pause shows that regeneration is stopped.
        Assert.Equal(StageTests.Mana(paused), StageTests.Mana(GameProcess.Screen(output, 1)));
        Assert.Contains("Covered: Deck0 by Canvas/InGame/PausePanel\n", output);
        Assert.Contains("Covered: FreezeSkill by Canvas/InGame/PausePanel\n", output);
        Assert.Contains("[text] Canvas/InGame/CreditPanel/CreditText: CREDITS", credits);
        Assert.DoesNotContain("PausePanel", resumed);
        Assert.DoesNotContain("CreditPanel", resumed);
        Assert.True(StageTests.Mana(resumed) > StageTests.Mana(paused));
        Assert.Contains("InGame_DiamondText: 6", resumed);
        Assert.Contains("[text] Canvas/Result/FailedPanel/FailedBigBackground/FailedStageText: STAGE 1", GameProcess.Screen(output, 4));
        // Each of the three switches was pressed once during the pause and is read back from the
        // saved prefs after the run.
        Assert.Equal("1", game.Pref("SFXMute"));
        Assert.Equal("1", game.Pref("BGMMute"));
        Assert.Equal("0", game.Pref("ParticleisOn"));

        // This second run uses the same save: one more SFX press sets SFXMute back to 0, while
        // BGMMute keeps the 1 from the first run.
        game.Run(StageTests.ToStage + "wait 3.5\nclick PauseButton\nclick SFXButton\n");
        Assert.Equal("0", game.Pref("SFXMute"));
        Assert.Equal("1", game.Pref("BGMMute"));
    }
}
