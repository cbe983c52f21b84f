/*
 * Checks the result screens, the ads, the tutorial fingers and the rate-us panel by scripting
 * whole sessions and reading screen listings, printed service lines and prefs. ClearStageOne
 * reaches and wins stage 1, Defeat starts a stage and leaves it through pause and home, and
 * threeStages chains three defeats. The tutorial and rate-us tests each run one GameProcess twice,
 * so a shown-once flag saved in the first run must still hold in the second.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Issue 9: the result screen, the ads, the tutorial and rate us.
public class ResultTests
{
    const string Clear = StageTests.ToStage + "wait 6\n";
    /// <summary>
    /// Leaving a started stage through pause and home ends it as a defeat.
    /// </summary>
    const string Defeat = "click Lobby/StartButton\nwait 3.5\nclick PauseButton\nclick HomeButton\nwait 5\n";

    /// <summary>
    /// The same placements as the next-stage test, then 15 seconds for the stage to end.
    /// </summary>
    static string ClearStageOne() { return Clear + BossStageTests.TopRow(0, 3, 4, 7) + "wait 3\n" + BossStageTests.TopRow(8) + "wait 15\n"; }

    [Fact]
    public void Clear_ShowsTheOfferThatTheRewardVideoPaysThenServicesLobbyAndTitle()
    {
        var game = StageTests.Game(0, MIXED_TOWER_TYPE.LINE_NORMAL);
        string output = game.Run(ClearStageOne() + "screen\nclick SuccessADSButton\nscreen\nclick AchievementButton\nclick LeaderBoardButton\n"
            + "click SuccessHomeButton\nwait 2\nclick TitleButton\nwait 4\nclick StartButton\nwait 4\n" + Defeat + "screen\n");
        string result = GameProcess.Screen(output, 0), rewarded = GameProcess.Screen(output, 1);
        // Commas are removed before parsing, so 1,000 becomes 1000; the offer must be one of three
        // values.
        int offer = int.Parse(Regex.Match(result, @"SuccessADSCoinText: GET  ([\d,]+)").Groups[1].Value.Replace(",", ""));

        Assert.Contains("SuccessStageText: STAGE 1", result);
        Assert.Contains("SuccessCoinText: YOU GOT 250", result);
        Assert.Contains("SuccessDiaText: 3", result);
        Assert.Contains(offer, new[] { 750, 1000, 1250 });
        Assert.Contains("[button] Canvas/Result/SuccessPanel/SuccessBigBackground/SuccessADSButton", result);
        Assert.Contains("Game services: score 1 to leaderboard leaderboard", output);
        Assert.Contains("Advertisement: rewardedVideo shown", output);
        Assert.Contains("SuccessCoinText: WE LOVE YOU! GOT " + offer.ToString("N0") + "\n", rewarded);
        Assert.DoesNotContain("SuccessADSButton", rewarded);
        Assert.DoesNotContain("LoadingPanel", rewarded);
        // The saved gold is the starting 100 plus the 250 won plus the offer: 350 + offer.
        Assert.Equal((350 + offer).ToString(), game.Pref("GOLD"));
        Assert.Contains("> click AchievementButton\nGame services: achievements shown\n", output);
        Assert.Contains("> click LeaderBoardButton\nGame services: leaderboard leaderboard shown\n", output);
        Assert.Contains("> click TitleButton\n> wait 4\nScene: Title\n", output);
        // the game scene loaded again plays with none of the first one's managers
        Assert.Contains("FailedStageText: STAGE 2", GameProcess.Screen(output, 2));
        Assert.DoesNotContain("Coroutine couldn't be started", output);
    }

    [Fact]
    public void Defeat_WithNoGoldHasTheOfferOffAndMoreStrongOpensTheLobbyWithTheShop()
    {
        string output = StageTests.Game(0, MIXED_TOWER_TYPE.LINE_NORMAL).Run("wait 3\nclick StartButton\nwait 4\n" + Defeat + "screen\nclick MoreStrongButton\nwait 2\nscreen\n");
        string result = GameProcess.Screen(output, 0), lobby = GameProcess.Screen(output, 1);

        Assert.Contains("FailedStageText: STAGE 1", result);
        Assert.Contains("FailedCoinText: YOU GOT 0", result);
        Assert.Contains("FailedDiaText: 3", result);
        Assert.Contains("FailedADSCoinText: NO :P", result);
        Assert.DoesNotContain("FailedADSButton", result);
        Assert.Contains("Game services: score 0 to leaderboard leaderboard", output);
        Assert.Contains("[button] Canvas/Shop/BackButton", lobby);
        Assert.Contains("[text] Canvas/Lobby/SelectStage/StageText: STAGE 1", lobby);
    }

    [Fact]
    public void Ads_BannerOnlyDuringStagesAnInterstitialEveryThirdFinishedStageAndNoneWithNoAds()
    {
        // Three defeats in a row, going home from the failed result between them.
        string threeStages = "wait 3\nclick StartButton\nwait 4\n" + Defeat + "click FailedHomeButton\nwait 2\n" + Defeat + "click FailedHomeButton\nwait 2\n" + Defeat;
        string output = StageTests.Game(0, MIXED_TOWER_TYPE.LINE_NORMAL).Run(threeStages);
        // Only start clicks, ad lines and score lines are kept, in order, so the expected list
        // checks that the banner shows and hides around each stage and that the video follows the
        // third.
        string[] ads = Regex.Matches(output, @"> click Lobby/StartButton|Advertisement: .*|Game services: score").Select(m => m.Value).ToArray();

        Assert.Equal(new[]
        {
            "> click Lobby/StartButton", "Advertisement: banner shown", "Game services: score", "Advertisement: banner hidden",
            "> click Lobby/StartButton", "Advertisement: banner shown", "Game services: score", "Advertisement: banner hidden",
            "> click Lobby/StartButton", "Advertisement: banner shown", "Game services: score", "Advertisement: banner hidden",
            "Advertisement: video shown (nothing to play)",
        }, ads);

        // With NOADS=1 seeded, the same three stages print no ad line at all.
        output = StageTests.Game(0, "NOADS=1\n", MIXED_TOWER_TYPE.LINE_NORMAL).Run(threeStages);
        Assert.DoesNotContain("Advertisement", output);
    }

    [Fact]
    public void Tutorial_FingersShowUntilATowerIsPlacedAndNeverAfter()
    {
        var game = StageTests.Game(0, MIXED_TOWER_TYPE.LINE_NORMAL);
        string fingers = "click Title_TutoFinger\nclick Lobby/StartButton\nwait 3.5\nclick Ingame_TutoObject\n";
        // One tower is placed while the tutorial is on; the last click on Ingame_TutoObject then
        // finds it gone.
        string output = game.Run("wait 3\nclick StartButton\nwait 4\n" + fingers + StageTests.Cell(0, 4, 0) + "click Ingame_TutoObject\n");

        Assert.Contains("> click Title_TutoFinger\n> click Lobby/StartButton\n", output);
        Assert.Contains("> click Ingame_TutoObject\n> drag Deck0", output);
        Assert.EndsWith("> click Ingame_TutoObject\nNo active object: Ingame_TutoObject\nApplication quit\n", output);
        Assert.Equal("1", game.Pref("showedTutorial"));

        // With showedTutorial saved as 1, neither finger is active in the second run.
        output = game.Run("wait 3\nclick StartButton\nwait 4\n" + fingers);
        Assert.Contains("No active object: Title_TutoFinger\n", output);
        Assert.Contains("No active object: Ingame_TutoObject\n", output);
    }

    [Fact]
    public void RateUs_ShowsTheEighthTimeTheLobbyOpensOpensTheStoreClosesAndNeverComesBack()
    {
        var game = new GameProcess();
        // The first lobby opening comes from the title and six title round trips add six more, for
        // seven.
        string sevenTimes = "wait 3\nclick StartButton\nwait 4\n" + string.Concat(Enumerable.Repeat("click TitleButton\nwait 4\nclick StartButton\nwait 4\n", 6));
        // The eighth opening shows the panel; the store is opened, the panel closed and
        // showedRateUs saved as 1.
        string output = game.Run(sevenTimes + "screen\nclick TitleButton\nwait 4\nclick StartButton\nwait 4\nscreen\nclick StoreButton\nclick Title_RateUsPanel/CloseButton\nscreen\n");

        Assert.DoesNotContain("RateUs", GameProcess.Screen(output, 0));
        Assert.Contains("[button] Canvas/Lobby/Title_RateUsPanel/StoreButton", GameProcess.Screen(output, 1));
        Assert.Contains("> click StoreButton\nOpenURL: https://play.google.com/store/apps/details?id=com.example.towergame\n", output);
        Assert.DoesNotContain("RateUs", GameProcess.Screen(output, 2));
        Assert.Equal("1", game.Pref("showedRateUs"));

        // Eight openings again in the same HOME, and the panel does not appear.
        output = game.Run(sevenTimes + "click TitleButton\nwait 4\nclick StartButton\nwait 4\nscreen\n");
        Assert.DoesNotContain("RateUs", GameProcess.Screen(output));
    }
}
