/*
 * Writes saves with a chosen stage and equipped turrets, scripts taps, drags and waits through
 * GameProcess, and reads the printed screens. It checks stage start, placement, combat, tower
 * lifetime, castle loss, upgraded gauges and stage clear. The skill and pause tests reuse these
 * helpers: ToStage reaches a running stage, Game writes the save before a run, Cell turns grid
 * cells into drags and Mana reads the energy gauge.
 */
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

// Issue 4: stages play.
public class StageTests
{
    /// <summary>
    /// Starts the stage from the lobby. A loading panel comes first, so callers wait about 3.5
    /// seconds more before using the decks.
    /// </summary>
    internal const string ToStage = "wait 3\nclick StartButton\nwait 4\nclick Lobby/StartButton\n";

    // A save with these turrets unlocked and equipped on slots 0, 1, ... and the stage to play.
    internal static GameProcess Game(int stageIndex, params MIXED_TOWER_TYPE[] deck)
    {
        return Game(stageIndex, "", deck);
    }

    internal static GameProcess Game(int stageIndex, string save, params MIXED_TOWER_TYPE[] deck)
    {
        // The extra save text comes first, then the stage keys; MyBestStage is set to the same
        // index as the stage to play.
        var prefs = new StringBuilder(save + "CurrentStageLevelIndex=" + stageIndex + "\nMyBestStage=" + stageIndex + "\n");
        for (int i = 0; i < deck.Length; i++)
        {
            // Upgrade item numbers sit 4 above the tower enum value. For example, a type with
            // value 2 writes UpgradeItemsList6=1 and isEquiped6=1, then its enum name set to its
            // deck slot.
            int item = 4 + (int)deck[i];
            prefs.Append("UpgradeItemsList" + item + "=1\nisEquiped" + item + "=1\n" + deck[i] + "=" + i + "\n");
        }
        var game = new GameProcess();
        game.Save(prefs.ToString());
        return game;
    }

    /// <summary>
    /// Each grid step is 120 pixels from a first cell at (60, 540). For example, Cell(0, 4, 0)
    /// gives "drag Deck0 540 540" and Cell(2, 6, 2) gives "drag Deck2 780 780".
    /// </summary>
    internal static string Cell(int deck, int x, int y) { return "drag Deck" + deck + " " + (60 + 120 * x) + " " + (540 + 120 * y) + "\n"; }

    [Fact]
    public void Start_TheLoadingPanelThenTheWaveOfTheFormation()
    {
        string output = Game(1, MIXED_TOWER_TYPE.LINE_NORMAL).Run(ToStage + "wait 1\nscreen\nwait 2\nscreen\n");

        Assert.Contains("[text] Canvas/LoadingPanel/Text: LOAD", GameProcess.Screen(output, 0));
        Assert.DoesNotContain("Canvas/InGame", GameProcess.Screen(output, 0));
        string stage = GameProcess.Screen(output, 1);
        // Stage index 1 is shown as stage 2; its wave holds 6 monsters and the first deck costs 10
        // mana.
        Assert.Contains("[text] Canvas/InGame/InGame_StageText: STAGE : 2", stage);
        Assert.Contains("[text] Canvas/InGame/RemainEnemyText: 6 / 6", stage);
        Assert.Contains("[text] Canvas/InGame/DeckBox/Deck0/myManaText: 10", stage);
        Assert.DoesNotContain("Canvas/Lobby", stage);
    }

    [Fact]
    public void Start_LaterStagesHaveASecondWaveBehind()
    {
        string output = Game(10, MIXED_TOWER_TYPE.LINE_NORMAL).Run(ToStage + "wait 3\nscreen\n");

        Assert.Contains("[text] Canvas/InGame/RemainEnemyText: 20 / 20", GameProcess.Screen(output));
    }

    /// <summary>
    /// Reads the current value before the slash; int.Parse throws a FormatException when the gauge
    /// is not on the screen.
    /// </summary>
    internal static int Mana(string screen) { return int.Parse(Regex.Match(screen, @"EnergyFillText: (\d+) /").Groups[1].Value); }

    [Fact]
    public void Placing_SpendsManaOnAFreeCellOnly()
    {
        string output = Game(0, MIXED_TOWER_TYPE.LINE_NORMAL, MIXED_TOWER_TYPE.SPRINKLER_SPLASH)
            .Run(ToStage + "wait 3.5\n" + Cell(1, 4, 0) + "wait 0.2\nscreen\n" + Cell(0, 4, 0) + "wait 0.2\nscreen\n"
                + Cell(0, 4, 0) + "wait 0.2\nscreen\n" + Cell(0, 5, 0) + "wait 0.2\nscreen\n");
        string tooDear = GameProcess.Screen(output, 0), placed = GameProcess.Screen(output, 1), taken = GameProcess.Screen(output, 2);

        // The deck 1 drag comes while mana is below 40, and no spend is shown, so that placement
        // was refused.
        Assert.True(Mana(tooDear) < 40);
        Assert.DoesNotContain("EnergyDurationText", tooDear);
        Assert.Contains("[text] Canvas/InGame/EnergyDurationText: -10", placed);
        // A placement costs 10, but mana regenerating during the 0.2 second wait can make the drop
        // only 8 or 9.
        Assert.InRange(Mana(placed) - Mana(tooDear), -10, -8);
        // Dropping on the occupied cell spends nothing; any gain of up to 1 comes from
        // regeneration.
        Assert.InRange(Mana(taken) - Mana(placed), 0, 1);
        Assert.InRange(Mana(GameProcess.Screen(output, 3)) - Mana(taken), -10, -8);
    }

    // Start mana at its most, and fast mana recovery.
    internal const string RichMana = "UpgradeItemsList1=30\nUpgradeItemsList2=70\n";

    // Start mana and max mana of 200.
    internal const string MostMana = "UpgradeItemsList2=171\nUpgradeItemsList3=101\n";

    [Fact]
    public void Towers_ShootAndHitMonstersThatDieForGold()
    {
        string output = Game(4, RichMana, MIXED_TOWER_TYPE.LINE_LASERDOT, MIXED_TOWER_TYPE.CLOSE_1X10, MIXED_TOWER_TYPE.BUFF_DAMAGE, MIXED_TOWER_TYPE.LINE_NORMAL)
            .Run(ToStage + "wait 3.5\n" + Cell(2, 6, 2) + Cell(0, 1, 0) + Cell(1, 2, 0) + "wait 1\nscreen\nwait 0.3\nscreen\n"
                + Cell(3, 5, 4) + "wait 2\nscreen\nwait 0.5\nscreen\nwait 2\nscreen\n");

        // the damage buff at (6, 2) doubles the turret at (5, 4) only
        Assert.Matches(@"MobDamageText\d: -1\.1\n", output);
        // No -2.2 hit appears, so the 1.1 damage is never doubled by the buff.
        Assert.DoesNotMatch(@"MobDamageText\d: -2\.2\n", output);
        Assert.Matches(@"MobDamageText\d: -3\n", output);
        Assert.Matches(@"MobDamageText\d: -2\n", output);
        string last = GameProcess.Screen(output, 4);
        // Screen 4 is the fifth dump: some of the 9 monsters are dead, but not all.
        Assert.Matches(@"RemainEnemyText: [1-7] / 9", last);
        Assert.Matches(@"InGame_GoldText: [1-9]\d*0\n", last);
    }

    [Theory]
    [InlineData(MIXED_TOWER_TYPE.LINE_SPLASH, MIXED_TOWER_TYPE.LINE_CHAINLIGHTNING, MIXED_TOWER_TYPE.LINE_ICE, MIXED_TOWER_TYPE.GUIDE_NORMAL,
        MIXED_TOWER_TYPE.BACK_TOWER, MIXED_TOWER_TYPE.PLUS_DOTLASER, MIXED_TOWER_TYPE.TRIANGLE_LASERDOT, MIXED_TOWER_TYPE.TRIANGLE_NUCKBACK)]
    [InlineData(MIXED_TOWER_TYPE.TRIANGLE_ICE, MIXED_TOWER_TYPE.SPRINKLER_SPLASH, MIXED_TOWER_TYPE.WALL_1x1, MIXED_TOWER_TYPE.CLOSE_3X3,
        MIXED_TOWER_TYPE.CLOSE_10X1, MIXED_TOWER_TYPE.BUFF_ATTACKSPD, MIXED_TOWER_TYPE.GUIDE_SUICIDE, MIXED_TOWER_TYPE.LINE_NORMAL)]
    public void Towers_EveryKindPlaysWithoutError(params MIXED_TOWER_TYPE[] deck)
    {
        var input = new StringBuilder(ToStage + "wait 3.5\n");
        // Each slot gets one screen before and one after its drag, so slot i owns screens 2i and
        // 2i+1. For example, slot 3 is dragged to (3, 4) and read from screens 6 and 7.
        for (int i = 0; i < deck.Length; i++) input.Append("screen\n" + Cell(i, i, 4) + "wait 0.1\nscreen\n");
        input.Append("wait 15\nscreen\n");
        string output = Game(4, RichMana + MostMana, deck).Run(input.ToString());

        for (int i = 0; i < deck.Length; i++)
        {
            string before = GameProcess.Screen(output, 2 * i), placed = GameProcess.Screen(output, 2 * i + 1);
            // The cost is read from the slot's own mana label on the screen taken before the drag.
            int cost = int.Parse(Regex.Match(before, "Deck" + i + @"/myManaText: (\d+)").Groups[1].Value);
            Assert.Contains("EnergyDurationText: -" + cost + "\n", placed);
            Assert.InRange(Mana(before) - Mana(placed), cost - 2, cost);
        }
        // Eight placements make 16 screens, so the last dump is index 16; by then the stage may
        // show survivors or may already be cleared.
        Assert.Matches(@"RemainEnemyText: [0-8] / 9|SuccessCoinText", GameProcess.Screen(output, 2 * deck.Length));
    }

    [Fact]
    public void Towers_SuicideMissileKillsAtOnce()
    {
        string output = Game(4, MIXED_TOWER_TYPE.LINE_SUICIDE).Run(ToStage + "wait 3.5\n" + Cell(0, 4, 0) + "wait 12\nscreen\n");

        // One of the 9 monsters is gone and 50 gold was earned, yet no damage number was ever
        // printed.
        Assert.Contains("RemainEnemyText: 8 / 9", GameProcess.Screen(output));
        Assert.Contains("InGame_GoldText: 50", GameProcess.Screen(output));
        Assert.DoesNotContain("MobDamageText", output);
    }

    [Fact]
    public void Towers_LeaveWhenTheirLifeEnds()
    {
        string output = Game(0, MIXED_TOWER_TYPE.LINE_NORMAL).Run(ToStage + "wait 3.5\n" + Cell(0, 4, 0) + "wait 10\n" + Cell(0, 4, 0) + "wait 0.2\nscreen\nwait 4\n" + Cell(0, 4, 0) + "wait 0.2\nscreen\n");

        // Ten seconds after placing, the same cell still refuses a drag.
        Assert.DoesNotContain("EnergyDurationText", GameProcess.Screen(output, 0));
        // About four seconds later the cell accepts a new tower, so the first one left in between.
        Assert.Contains("[text] Canvas/InGame/EnergyDurationText: -10", GameProcess.Screen(output, 1));
    }

    [Fact]
    public void Castle_MonstersAtTheEndLineHitItUntilTheStageIsLost()
    {
        var game = Game(0, MIXED_TOWER_TYPE.LINE_NORMAL);
        string output = game.Run(ToStage + "wait 30\nscreen\nwait 20\nscreen\n");

        // After 30 seconds with no tower placed, the castle has lost some of its 5 HP but not all.
        Assert.Matches(@"HPFillText: [1-4] / 5", GameProcess.Screen(output, 0));
        string lost = GameProcess.Screen(output, 1);
        Assert.Contains("[text] Canvas/Result/FailedPanel/FailedBigBackground/FailedStageText: STAGE 1", lost);
        Assert.Contains("[button] Canvas/Result/FailedPanel/FailedBigBackground/FailedHomeButton", lost);
        Assert.DoesNotContain("SuccessPanel", lost);
        Assert.Equal("0", game.Pref("MyBestStage"));
        Assert.Equal("0", game.Pref("CurrentStageLevelIndex"));
    }

    [Fact]
    public void Gauges_ShowTheCastleAsUpgradedBetweenStages()
    {
        // Pause and home lead to the failed panel, whose home button returns to the lobby. There,
        // HP and max mana each get one upgrade, paid from the saved 1000 gold.
        string output = Game(0, "GOLD=1000\n", MIXED_TOWER_TYPE.LINE_NORMAL).Run(ToStage + "wait 3.5\nclick PauseButton\nclick HomeButton\nwait 5\n"
            + "click FailedHomeButton\nwait 2\nclick CastleTab\nwait 1\nclick HP/directUpgradeButton\nclick MANA_MAX/directUpgradeButton\nclick Lobby/StartButton\nwait 3.5\nscreen\n");

        Assert.Contains("HPFillText: 6 / 6\n", GameProcess.Screen(output));
        Assert.Matches(@"EnergyFillText: \d+ / 101\n", GameProcess.Screen(output));
    }

    [Fact]
    public void Clear_RaisesTheStageSavesAndShowsTheStagesGold()
    {
        var game = Game(0, MIXED_TOWER_TYPE.LINE_NORMAL);
        string output = game.Run(ToStage + "wait 6\n" + Cell(0, 0, 4) + Cell(0, 3, 4) + Cell(0, 4, 4) + Cell(0, 7, 4)
            + "wait 3\n" + Cell(0, 8, 4) + "wait 15\nscreen\nclick SuccessHomeButton\nwait 2\nscreen\n");
        string result = GameProcess.Screen(output, 0);

        Assert.Contains("[text] Canvas/Result/SuccessPanel/SuccessBigBackground/SuccessCoinText: YOU GOT 250", result);
        Assert.Contains("[button] Canvas/Result/SuccessPanel/SuccessBigBackground/NextStageButton", result);
        Assert.DoesNotContain("Canvas/InGame", result);
        Assert.Contains("StageText: STAGE 2", GameProcess.Screen(output, 1));
        Assert.Equal("1", game.Pref("MyBestStage"));
        Assert.Equal("1", game.Pref("CurrentStageLevelIndex"));
        // The default 100 gold plus the 250 shown on the success panel.
        Assert.Equal("350", game.Pref("GOLD"));
    }
}
