/*
 * Boots GameProcess with or without a save and checks the loading and title scenes from the log,
 * the screen dumps and the prefs. It covers defaults and saved progress, the no-ads offer and
 * cross promotion, and the link buttons. It also covers purchase and restore outcomes, the Escape
 * quit popup and the frame time label.
 */
using System.Text.RegularExpressions;
using Xunit;

// Issue 2: the loading and title scenes.
public class TitleTests
{
    [Fact]
    public void Boot_LoadsDefaultsAndOpensTheTitleASecondLater()
    {
        var game = new GameProcess();
        string output = game.Run("wait 0.9\nscreen\nwait 0.2\n");

        // The loading scene connects first. The title scene is logged after the screen taken at
        // 0.9 seconds, so it opens later than that.
        Assert.StartsWith("Scene: Loading\nConnected\n", output);
        Assert.True(output.IndexOf("Scene: Title") > output.IndexOf("--- end of screen ---"));
        // With no save, the boot writes 100 gold, 3 diamonds and stage index 0.
        Assert.Equal("100", game.Pref("GOLD"));
        Assert.Equal("3", game.Pref("DIAMOND"));
        Assert.Equal("0", game.Pref("CurrentStageLevelIndex"));
    }

    [Fact]
    public void Boot_LoadsSavedProgress()
    {
        var game = new GameProcess();
        game.Save("GOLD=4321\nDIAMOND=7\nCurrentStageLevelIndex=2\nMyBestStage=2\n");
        string screen = GameProcess.Screen(game.Run("wait 3\nclick StartButton\nwait 4\nscreen\n"));

        // Gold is shown with thousands separators, and stage index 2 is shown as stage 3.
        Assert.Contains("Title_GoldText: 4,321", screen);
        Assert.Contains("Title_DiamondText: 7", screen);
        Assert.Contains("StageText: STAGE 3", screen);
    }

    [Fact]
    public void TitleScreen_ShowsVersionOneBubbleAndTheNoAdsOffer()
    {
        string output = new GameProcess().Run("wait 2\nscreen\n");
        string screen = GameProcess.Screen(output);

        Assert.Contains("[text] TitleManager/VersionText: Realease 1.0v", screen);
        // Exactly one speech bubble is shown at a time.
        Assert.Single(Regex.Matches(screen, @"\[text\] TitleManager/SpeechBubble\d"));
        Assert.Contains("CrossPromotion: asked to show ads", output);
        Assert.Contains("[button] TitleManager/NoADSButton", screen);
        Assert.Contains("[button] TitleManager/StartButton", screen);
    }

    [Fact]
    public void TitleScreen_WithNoAdsSaved_OffersNoAdsNorPromotion()
    {
        var game = new GameProcess();
        game.Save("NOADS=1\n");
        string output = game.Run("wait 2\nscreen\n");

        // A saved NOADS of 1 hides both the offer and any cross promotion log.
        Assert.DoesNotContain("CrossPromotion", output);
        Assert.DoesNotContain("NoADSButton", GameProcess.Screen(output));
        Assert.Contains("[button] TitleManager/StartButton", GameProcess.Screen(output));
    }

    [Fact]
    public void Links_PrintTheirAddresses()
    {
        string output = new GameProcess().Run("wait 3\nclick FacebookButton\nclick YoutubeButton\nclick MoreGamesButton\n");

        // Each link button logs an OpenURL line right after its click.
        Assert.Contains("> click FacebookButton\nOpenURL: https://www.facebook.com/taltatix/\n", output);
        Assert.Contains("> click YoutubeButton\nOpenURL: https://www.youtube.com/taltatix\n", output);
        Assert.Contains("> click MoreGamesButton\nOpenURL: https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID\n", output);
    }

    [Fact]
    public void NoAdsPurchase_IsNotPaidAndTheOfferStays()
    {
        var game = new GameProcess();
        string output = game.Run("wait 3\nclick NoADSButton\nscreen\n");

        // The billing log reports no payment, then the failure message; the offer stays up and no
        // loading panel opens.
        Assert.Contains("Billing: noads was not paid\nPurchase Failed", output);
        Assert.Contains("[button] TitleManager/NoADSButton", GameProcess.Screen(output));
        Assert.DoesNotContain("LoadingPanel", GameProcess.Screen(output));
        Assert.Equal("0", game.Pref("NOADS"));
    }

    [Fact]
    public void RestorePurchases_RestoresNothing()
    {
        var game = new GameProcess();
        string output = game.Run("wait 3\nclick RestoreButton\nscreen\n");

        // Restoring only logs the Android call; nothing is restored and NOADS stays 0.
        Assert.Contains("Called RestorePurchase In Android", output);
        Assert.DoesNotContain("Restore NoAds", output);
        Assert.DoesNotContain("LoadingPanel", GameProcess.Screen(output));
        Assert.Equal("0", game.Pref("NOADS"));
    }

    [Fact]
    public void Quit_EscapeStopsTimeEscapeOrYesResumesNoQuitsAndTheNextRunLoadsWhatWasSaved()
    {
        var game = new GameProcess();
        string output = game.Run("wait 3\nkey Escape\nwait 1\nscreen\nclick StartButton\nkey Escape\nwait 1\nscreen\n"
            + "key Escape\nclick YES\nwait 3\nscreen\nclick StartButton\nwait 4\nclick TestMoneyButton\nkey Escape\nclick NO\nwait 1\n");

        // Escape logs the popup title and message.
        Assert.Contains("> key Escape\nQuit To:War?\nAre you Handsome?\n", output);
        Assert.Contains("[button] MNPopup/YES", GameProcess.Screen(output, 0));
        // While the popup is up, the frame label does not read 20.0 ms.
        Assert.DoesNotContain("[label] 20.0 ms", GameProcess.Screen(output, 0));
        // The start click is blocked by the popup, and the next Escape logs nothing before the
        // wait.
        Assert.Contains("> click StartButton\nCovered: StartButton by MNPopup\n> key Escape\n> wait 1\n", output);
        for (int i = 1; i <= 2; i++)
        {
            Assert.DoesNotContain("MNPopup", GameProcess.Screen(output, i));
            // After Escape and after YES, the popup is gone and frames run at 20 ms, which is 50
            // fps.
            Assert.Contains(" ms (50 fps)", GameProcess.Screen(output, i));
        }
        Assert.EndsWith("> click NO\nApplication quit\n", output);

        output = game.Run("wait 3\nclick StartButton\nwait 4\nscreen\n");
        // The new run shows the default 100 gold plus 1,000,000 from TestMoneyButton, saved before
        // NO quit the game.
        Assert.Contains("Title_GoldText: 1,000,100", GameProcess.Screen(output));
    }

    [Fact]
    public void FpsDisplay_ShowsFrameTime()
    {
        string output = new GameProcess().Run("wait 2\nscreen\n");

        // Milliseconds are shown with one decimal, and fps as a whole number.
        Assert.Matches(@"\[label\] \d+\.\d ms \(\d+ fps\)", GameProcess.Screen(output));
    }
}
