/*
 * Checks the lobby by running the game from the title into the lobby with ToLobby and then typing
 * clicks, drags and screen commands. Each test reads its results from the screen listings in the
 * order of its screen commands, from lines the game prints, and from the prefs file, which Save
 * can seed before the run. Tests that run twice on one GameProcess rely on prefs surviving between
 * runs.
 */
using Xunit;

// Issue 3: the lobby of the game scene.
public class LobbyTests
{
    /// <summary>
    /// Every test starts from here: a wait, StartButton on the title, then a wait for the game
    /// scene.
    /// </summary>
    const string ToLobby = "wait 3\nclick StartButton\nwait 4\n";

    [Fact]
    public void Start_OpensTheLobbyAtStageOne()
    {
        string output = new GameProcess().Run(ToLobby + "screen\n");
        string screen = GameProcess.Screen(output);

        Assert.Contains("Scene: Game", output);
        // A fresh HOME opens with 100 gold and 3 diamonds.
        Assert.Contains("[text] Canvas/Lobby/Title_GoldText: 100", screen);
        Assert.Contains("[text] Canvas/Lobby/Title_DiamondText: 3", screen);
        Assert.Contains("[text] Canvas/Lobby/SelectStage/StageText: STAGE 1", screen);
        Assert.Contains("TurretTabPanel/LINE_NORMAL/LevelText: LV.1", screen);
        // At stage 1 with no best stage saved, neither arrow is shown.
        Assert.DoesNotContain("Arrow", screen);
        Assert.DoesNotContain("LoadingPanel", screen);
    }

    [Fact]
    public void StageSelect_MovesBetweenOneAndTheBestStagePlusOne()
    {
        var game = new GameProcess();
        // With a best stage of 2 the range is 1 to 3: two RightArrow clicks reach 3, where
        // RightArrow is hidden, and one LeftArrow goes back to 2.
        game.Save("MyBestStage=2\n");
        string output = game.Run(ToLobby + "screen\nclick RightArrow\nclick RightArrow\nscreen\nclick LeftArrow\nscreen\n");

        Assert.Contains("[button] Canvas/Lobby/SelectStage/RightArrow", GameProcess.Screen(output, 0));
        Assert.DoesNotContain("LeftArrow", GameProcess.Screen(output, 0));
        Assert.Contains("StageText: STAGE 3", GameProcess.Screen(output, 1));
        Assert.DoesNotContain("RightArrow", GameProcess.Screen(output, 1));
        Assert.Contains("[button] Canvas/Lobby/SelectStage/LeftArrow", GameProcess.Screen(output, 1));
        Assert.Contains("StageText: STAGE 2", GameProcess.Screen(output, 2));
        // STAGE 2 is on screen while the saved index is 1, so the stored index is one below the
        // stage number.
        Assert.Equal("1", game.Pref("CurrentStageLevelIndex"));
    }

    [Fact]
    public void Tabs_ShowTheirPanels()
    {
        string output = new GameProcess().Run(ToLobby + "click SpecialTab\nwait 1\nscreen\nclick CastleTab\nwait 1\nscreen\n");
        string special = GameProcess.Screen(output, 0), castle = GameProcess.Screen(output, 1);

        Assert.Contains("SpecialTabPanel/SPRINKLER_SPLASH/", special);
        Assert.DoesNotContain("TurretTabPanel", special);
        Assert.Contains("CastleTabPanel/HP/LevelText: LV.1", castle);
        Assert.Contains("[text] Canvas/Lobby/CastlePreview/CastleName: CASTLE", castle);
        Assert.DoesNotContain("SpecialTabPanel", castle);
    }

    [Fact]
    public void Upgrade_TakesItsCostOrIsDenied()
    {
        var game = new GameProcess();
        // The first upgrade costs all of the starting 100 gold and sets the next cost to 200, so
        // the second click is denied and the level stays 2.
        string output = game.Run(ToLobby + "click LINE_NORMAL/directUpgradeButton\nwait 1\nscreen\nclick LINE_NORMAL/directUpgradeButton\nwait 1\nscreen\n");

        Assert.Contains("LINE_NORMAL/LevelText: LV.2", GameProcess.Screen(output, 0));
        Assert.Contains("LINE_NORMAL/CostText: 200", GameProcess.Screen(output, 0));
        Assert.Contains("Title_GoldText: 0", GameProcess.Screen(output, 0));
        Assert.Contains("NO GOLDS DENIED", output);
        Assert.Contains("LINE_NORMAL/LevelText: LV.2", GameProcess.Screen(output, 1));
        // The saved level of LINE_NORMAL is kept under UpgradeItemsList4.
        Assert.Equal("2", game.Pref("UpgradeItemsList4"));
        Assert.Equal("0", game.Pref("GOLD"));
    }

    [Fact]
    public void Upgrade_LockedTurretOpensTheInformationPanelWhoseBuyButtonUnlocksIt()
    {
        var game = new GameProcess();
        // After the 500 cost the gold reads 999,600, which matches the 1,000,100 that
        // TestMoneyButton leaves in the shop test.
        string output = game.Run(ToLobby + "click TestMoneyButton\nclick LINE_SPLASH/directUpgradeButton\nwait 1\nscreen\nclick BuyButton\nclick CloseButton\nwait 1\nscreen\n");

        Assert.Contains("[text] Canvas/InfoPanel/InfoBox/NameText: LINE SPLASH", GameProcess.Screen(output, 0));
        Assert.Contains("[text] Canvas/InfoPanel/InfoBox/CostText: 500", GameProcess.Screen(output, 0));
        Assert.Contains("LINE_SPLASH/LevelText: LV.1", GameProcess.Screen(output, 1));
        Assert.Contains("Title_GoldText: 999,600", GameProcess.Screen(output, 1));
        Assert.DoesNotContain("InfoPanel", GameProcess.Screen(output, 1));
        Assert.Equal("1", game.Pref("UpgradeItemsList5"));
    }

    [Fact]
    public void Upgrade_CastleItemsRaiseHpAndMana()
    {
        var game = new GameProcess();
        // From 1000 seeded gold the two castle upgrades leave 700, so together they cost 300.
        game.Save("GOLD=1000\n");
        string output = game.Run(ToLobby + "click CastleTab\nwait 1\nclick HP/directUpgradeButton\nclick MANA_MAX/directUpgradeButton\nscreen\n");
        string screen = GameProcess.Screen(output);

        Assert.Contains("CastleTabPanel/HP/DamageText: 6", screen);
        Assert.Contains("CastleTabPanel/MANA_MAX/DamageText: 101", screen);
        Assert.Contains("Title_GoldText: 700", screen);
    }

    [Fact]
    public void Equip_DraggingPutsATurretOnASlotAndItIsBackAfterARestart()
    {
        var game = new GameProcess();
        // The turret is dragged to one slot position, Slot3 is clicked and the turret is dragged
        // to another position; the unequip message must appear and prefs must record it as
        // equipped.
        string output = game.Run(ToLobby + "drag LINE_NORMAL 480 1610\nclick Slot3\ndrag LINE_NORMAL 240 1610\n");

        Assert.Contains("UN EQUIPED", output);
        Assert.Equal("1", game.Pref("isEquiped4"));
        Assert.Equal("1", game.Pref("LINE_NORMAL"));

        // The second run in the same HOME starts a stage, so the deck shows the turret equipped in
        // the first run.
        output = game.Run(ToLobby + "click Lobby/StartButton\nwait 3\nscreen\n");
        Assert.Contains("[text] Canvas/InGame/DeckBox/Deck1/myManaText: 10", GameProcess.Screen(output));
    }

    [Fact]
    public void DiamondsToGold_FiveDiamondsBuyTenThousandGold()
    {
        var game = new GameProcess();
        // The first exchange turns 7 diamonds into 2 and 100 gold into 10,100; the second click
        // finds too few diamonds and prints the refusal.
        game.Save("DIAMOND=7\n");
        string output = game.Run(ToLobby + "click ShopButton\nwait 1\nclick DiamondsButton\nclick DiamondsToGoldButton\nclick DiamondsToGoldButton\nscreen\n");

        Assert.Contains("[text] Canvas/Shop/ShopBox/Diamonds/DiamondText: 2", GameProcess.Screen(output));
        Assert.Contains("Title_GoldText: 10,100", GameProcess.Screen(output));
        Assert.Contains("You have no diamods XD", output);
        Assert.Equal("10100", game.Pref("GOLD"));
    }

    [Fact]
    public void Shop_ShowsBoxesSellsNothingUnpaidRestoresAndCloses()
    {
        var game = new GameProcess();
        // UpgradeItemsList23=1 marks the speed buff as owned, so its column shows LV.MAX without a
        // button while the damage buff column stays a button.
        game.Save("UpgradeItemsList23=1\n");
        string output = game.Run(ToLobby + "click ShopButton\nwait 1\nscreen\nclick TowersButton\nwait 1\nscreen\n"
            + "click DamageBuffColumn\nclick RestoreButton\nwait 1\nscreen\nclick ShopButton\nwait 1\nclick BackButton\nwait 1\nclick TestMoneyButton\nwait 1\nscreen\n");

        Assert.Contains("[text] Canvas/Shop/ShopBox/Packages/LevelText4: LV.1 -> LV.6", GameProcess.Screen(output, 0));
        Assert.Contains("[button] Canvas/Shop/ShopBox/Packages/NormalPackageButton", GameProcess.Screen(output, 0));
        string towers = GameProcess.Screen(output, 1);
        Assert.Contains("[button] Canvas/Shop/ShopBox/Towers/DamageBuffColumn", towers);
        Assert.DoesNotContain("[button] Canvas/Shop/ShopBox/Towers/SpeedBuffColumn", towers);
        Assert.Contains("SpeedBuffColumn/LevelText23: LV.MAX", towers);
        Assert.DoesNotContain("NormalPackageButton", towers);
        // After the billing refusal, UpgradeItemsList22 stays at 0.
        Assert.Contains("Billing: tower_buffspd was not paid\nPurchase Failed", output);
        Assert.Equal("0", game.Pref("UpgradeItemsList22"));
        Assert.Contains("Called RestorePurchase In Android", output);
        Assert.DoesNotContain("Canvas/Shop", GameProcess.Screen(output, 2));
        Assert.DoesNotContain("Canvas/Shop", GameProcess.Screen(output, 3));
        Assert.Contains("Title_GoldText: 1,000,100", GameProcess.Screen(output, 3));
    }

    [Fact]
    public void StartWithNoTurret_ShowsTheNoticeAndStartsNothing()
    {
        // The notice is shown after 0.2 seconds and gone 3 seconds later, with the lobby still up
        // and no stage started, since a fresh HOME has no turret equipped.
        string output = new GameProcess().Run(ToLobby + "click Lobby/StartButton\nwait 0.2\nscreen\nwait 3\nscreen\n");

        Assert.Contains("[text] Canvas/Lobby/YouGotNoTurret: YOU GOT NO TURRET!", GameProcess.Screen(output, 0));
        Assert.DoesNotContain("YouGotNoTurret", GameProcess.Screen(output, 1));
        Assert.DoesNotContain("Canvas/InGame", GameProcess.Screen(output, 1));
        Assert.Contains("Canvas/Lobby/StartButton", GameProcess.Screen(output, 1));
    }
}
