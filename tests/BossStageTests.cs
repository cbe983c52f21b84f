/*
 * Drives the game through the stage 10 boss and through stage endings by building typed command
 * scripts and checking the screen listings and saved prefs that GameProcess hands back. TopRow and
 * Twenty join the command text that StageTests.Cell yields for a set of cells, so each test is one
 * plain string fed to a single run of the game. The boss test runs the same GameProcess twice, so
 * the second run starts from the prefs the first run saved.
 */
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

// Issue 8: the boss stage and what ends a stage.
public class BossStageTests
{
    internal static string TopRow(params int[] columns)
    {
        var input = new StringBuilder();
        // The second argument takes each given column in order and the third is fixed at 4, so
        // TopRow(0, 1, 2) yields three Cell texts and TopRow() yields an empty string.
        foreach (int x in columns) input.Append(StageTests.Cell(0, x, 4));
        return input.ToString();
    }

    [Fact]
    public void Boss_ShowsItsNameIsKilledByTowersOnTheTopRowGivesDiamondsFirstThenGoldAndIsGoneNextStage()
    {
        var game = StageTests.Game(9, StageTests.RichMana, MIXED_TOWER_TYPE.LINE_NORMAL);
        // The screen commands come in this order: the boss stage, the cleared result, then the
        // next stage, which become Screen indexes 0, 1 and 2 below.
        string output = game.Run(StageTests.ToStage + "wait 3.5\nscreen\n" + TopRow(0, 1, 2, 3, 4, 5, 6, 7, 8) + "wait 10\nscreen\nclick NextStageButton\nwait 3.5\nscreen\n");
        string boss = GameProcess.Screen(output, 0), cleared = GameProcess.Screen(output, 1), next = GameProcess.Screen(output, 2);

        Assert.Contains("[text] Canvas/InGame/Ingame_BOSS_HPProgressObjects/Ingame_BOSS_NameText: SLIME KING", boss);
        Assert.Contains("[text] Canvas/InGame/RemainEnemyText: BOSS", boss);
        Assert.Contains("SuccessCoinText: YOU GOT 2\n", cleared);
        Assert.Contains("Game services: achievement clearstage10 unlocked", output);
        // The second run checks the same value, so clearing the boss stage again adds no diamonds.
        Assert.Equal("5", game.Pref("DIAMOND"));
        Assert.Contains("[text] Canvas/InGame/InGame_StageText: STAGE : 11", next);
        Assert.DoesNotContain("BOSS", next);

        // The second run uses the same HOME and steps one stage back with LeftArrow before
        // clearing it again; the prize is then gold, matched as 9, any digit, 0.
        output = game.Run("wait 3\nclick StartButton\nwait 4\nclick LeftArrow\nclick Lobby/StartButton\nwait 3.5\n" + TopRow(0, 1, 2, 3, 4, 5, 6, 7, 8) + "wait 10\nscreen\n");
        Assert.Matches(@"SuccessCoinText: YOU GOT 9\d0\n", GameProcess.Screen(output));
        Assert.Equal("5", game.Pref("DIAMOND"));
    }

    [Fact]
    public void NextStage_StartsTheNextStageWithTheLobbyClosed()
    {
        // Columns 0, 3, 4 and 7 are placed first and column 8 three seconds later; the next stage
        // must open at 6 / 6 remaining, with neither the lobby nor the result on screen.
        string output = StageTests.Game(0, MIXED_TOWER_TYPE.LINE_NORMAL).Run(StageTests.ToStage + "wait 6\n" + TopRow(0, 3, 4, 7)
            + "wait 3\n" + TopRow(8) + "wait 15\nclick NextStageButton\nwait 3.5\nscreen\n");
        string next = GameProcess.Screen(output);

        Assert.Contains("[text] Canvas/InGame/RemainEnemyText: 6 / 6", next);
        Assert.DoesNotContain("Canvas/Lobby", next);
        Assert.DoesNotContain("Canvas/Result", next);
    }

    // Every cell of the four columns no monster of stage 1 walks down.
    static string Twenty()
    {
        var input = new StringBuilder();
        foreach (int x in new[] { 1, 2, 5, 6 })
        {
            // Four columns times five values of the last argument give twenty cells.
            for (int y = 0; y < 5; y++) input.Append(StageTests.Cell(0, x, y));
        }
        // Each call ends with its own screen command, so two calls give Screen indexes 0 and 1.
        return input.ToString() + "wait 0.1\nscreen\n";
    }

    [Fact]
    public void StageEndingWithTwentyTowers_TakesEveryTowerAwayAndTheirCellsArePaidForAgain()
    {
        // The first twenty end through pause, home and the failed result's home button; the same
        // twenty are then placed in the new stage, and both listings must show mana between 0 and
        // 9.
        string output = StageTests.Game(0, StageTests.MostMana, MIXED_TOWER_TYPE.LINE_NORMAL)
            .Run(StageTests.ToStage + "wait 3.5\n" + Twenty() + "click PauseButton\nclick HomeButton\nwait 5\nclick FailedHomeButton\nwait 2\nclick Lobby/StartButton\nwait 3.5\n" + Twenty());

        for (int i = 0; i < 2; i++) Assert.InRange(StageTests.Mana(GameProcess.Screen(output, i)), 0, 9);
    }
}
