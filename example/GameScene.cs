/*
 * Builds the "Game" scene in code and wires it up: two cameras, a scaled canvas, one root object
 * per manager, then panels whose objects go into the managers' public fields and whose buttons
 * call the managers' methods. Make is the entry point. It runs Shop and InfoPanel before Lobby
 * because Build.Fill only creates children for fields that are still empty, so the "Title_" fields
 * those two set stay where they put them. Lobby must also run before the inventory wiring, which
 * reads the mask grid that Lobby assigns. The two type tables are read by index as the lobby's
 * turret items are made.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// The "Game" scene: the lobby (stage select, upgrades, deck, shop), the stage's panels and the stage itself.
// The UI lives in a canvas seen by the UI camera: one canvas unit is one screen pixel, its centre at (0, 0).
static partial class GameScene
{
    /// <summary>
    /// One entry per turret item of the lobby, read as TowerTypes[t] for t from 0 to 19, so it must
    /// hold at least 20 entries or building itemList throws.
    /// </summary>
    public static readonly TowerType[] TowerTypes =
    {
        TowerType.LINE, TowerType.LINE, TowerType.LINE, TowerType.LINE, TowerType.LINE, TowerType.LINE,
        TowerType.GUIDE, TowerType.BACK, TowerType.PLUS, TowerType.THREE, TowerType.GUIDE, TowerType.THREE,
        TowerType.THREE, TowerType.SPRINKLER, TowerType.WALL, TowerType.CLOSE_3X3, TowerType.CLOSE_1X10,
        TowerType.CLOSE_10X1, TowerType.BUFF_DAMAGE, TowerType.BUFF_ATTACKSPD
    };

    /// <summary>
    /// Paired by index with TowerTypes, so entry t is the bullet of the same turret item; it also
    /// needs 20 entries.
    /// </summary>
    public static readonly BulletType[] BulletTypes =
    {
        BulletType.ARROW, BulletType.SPLASH, BulletType.SUICIDE, BulletType.LIGHTNING, BulletType.LASER_DOT,
        BulletType.FREEZING, BulletType.ARROW, BulletType.ARROW, BulletType.LASER_DOT, BulletType.LASER_DOT,
        BulletType.SUICIDE, BulletType.NUCKBACK, BulletType.FREEZING, BulletType.SPLASH, BulletType.ARROW,
        BulletType.ARROW, BulletType.ARROW, BulletType.ARROW, BulletType.ARROW, BulletType.ARROW
    };

    public static void Make()
    {
        Camera main = NewCamera("Main Camera", new Vector3(4, 3.5f, -10));
        // Camera.main finds a camera by this tag, so this camera, not the UI camera, is the one
        // returned there.
        main.tag = "MainCamera";
        // Placed at the origin so the canvas centre sits in the middle of its view.
        Camera uiCamera = NewCamera("UICamera", new Vector3(0, 0, -10));
        RectTransform canvas = Build.Rect("Canvas", null, 0, 0);
        // Worked: 1080 / 120 = 9 units wide and 1920 / 120 = 16 units tall, exactly the height
        // seen by a camera with orthographicSize 8.
        canvas.localScale = Vector3.one / 120f;
        canvas.sizeDelta = new Vector2(1080, 1920);

        var ui = Build.Obj("UIManager", null, typeof(UIManager)).GetComponent<UIManager>();
        var inventory = Build.Obj("InventoryManager", null, typeof(InventoryManager)).GetComponent<InventoryManager>();
        var stage = Build.Obj("StageManager", null, typeof(StageManager)).GetComponent<StageManager>();
        var towers = Build.Obj("TowerSpawnManager", null, typeof(TowerSpawnManager)).GetComponent<TowerSpawnManager>();
        var skills = Build.Obj("SkillManager", null, typeof(SkillManager)).GetComponent<SkillManager>();

        ui.mainCamera = main;
        ui.mainCanvas = canvas;
        // The order sets the indices used below: 0 is the lobby, 1 the stage and 2 the result, and
        // all three start active.
        ui.panels = new[] { Panel("Lobby", canvas, true), Panel("InGame", canvas, true), Panel("Result", canvas, true) };
        // Shop and InfoPanel go first because they assign "Title_" fields of ui that the Fill in
        // Lobby would otherwise create as bare children under the lobby.
        Shop(ui, inventory, canvas);
        InfoPanel(ui, canvas);
        Lobby(ui, inventory, stage, ui.panels[0].transform);
        InGame(ui, stage, skills, ui.panels[1].transform);
        Result(ui, stage, ui.panels[2].transform);
        ui.loadingPanel = TitleScene.LoadingPanel(canvas);

        inventory.UICamera = uiCamera;
        // Reads the grid that Lobby assigned above; moved before the Lobby call, this would store
        // null.
        inventory.GridTransform = ui.Title_AllMaskingGrid;
        // The assignment inside the call runs first, so CursorObject exists before the body image
        // is put under it and before the head's line reads it.
        inventory.inven_cursorTurretBody = Build.Add<Image>("CursorTurretBody", inventory.CursorObject = Build.Rect("InventoryCursor", canvas, 0, 0));
        inventory.inven_cursorTurretHead = Build.Add<Image>("CursorTurretHead", inventory.CursorObject);
        // Twenty sprites named turretBody0 to turretBody19, the same count as the turret items.
        inventory.turretBodySprites = Build.Sprites("turretBody", 20);
        inventory.turretHeadSprites = Build.Sprites("turretHead", 20);
        // Two sprites each, with the index appended to the name, as LockOrUpgrade0 and
        // LockOrUpgrade1.
        inventory.LockOrUpgrade = Build.Sprites("LockOrUpgrade", 2);
        inventory.inappButtonBackgroundImages = Build.Sprites("inappButtonBackground", 2);
        inventory.UnlockSprite = new Sprite("Unlock");
        inventory.HasMoney = Color.white;
        inventory.NoMoney = Color.red;
        inventory.RightPurchaseButtonOff = Color.gray;

        Stage(stage, towers, skills);
    }

    static Camera NewCamera(string name, Vector3 position)
    {
        var camera = Build.Obj(name, null, typeof(Camera)).GetComponent<Camera>();
        camera.transform.position = position;
        // This is half the view height: 16 units are seen vertically, which matches the canvas's
        // 16-unit height.
        camera.orthographicSize = 8;
        return camera;
    }

    static UIPanels Panel(string name, Transform parent, bool active)
    {
        // RectTransform is listed so the panel is a UI object whatever the parent; active false is
        // used for the dialogs that open later (shop, pause, credits, success, failed).
        GameObject go = Build.Obj(name, parent, typeof(RectTransform), typeof(UIPanels));
        go.SetActive(active);
        return go.GetComponent<UIPanels>();
    }

    static Text Label(string name, Transform parent, string text)
    {
        // Text is a UnityEngine.UI component, so the label gets a RectTransform.
        Text label = Build.Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// Builds the lobby in this order: stage select, the three tabs and their item grids, the deck
    /// preview, then a Fill for every "Title_" field of ui still empty, placing those under the
    /// lobby.
    /// </summary>
    static void Lobby(UIManager ui, InventoryManager inventory, StageManager stage, Transform lobby)
    {
        ui.Title_SelectStagePanel = Build.Rect("SelectStage", lobby, 0, 780);
        ui.Title_TopStageText = Build.Add<Text>("StageText", ui.Title_SelectStagePanel);
        ui.Title_LeftArrow = Build.Rect("LeftArrow", ui.Title_SelectStagePanel, -300, 0);
        ui.Title_RightArrow = Build.Rect("RightArrow", ui.Title_SelectStagePanel, 300, 0);
        Build.Button(ui.Title_LeftArrow, () => stage.AddStageLevel(false));
        Build.Button(ui.Title_RightArrow, () => stage.AddStageLevel(true));
        Build.Button(Build.Rect("StartButton", lobby, 0, -650), stage.StartGame);
        Build.Button(Build.Rect("ShopButton", lobby, 400, 850), () => ui.SetInappPanel(true));
        Build.Button(Build.Rect("TestMoneyButton", lobby, -400, 850), ui.TEST_GETMONEY);
        Build.Button(Build.Rect("TitleButton", lobby, -200, 850), ui.ChangeSceneToTitle);
        ui.Title_YouGotNoTurret = Label("YouGotNoTurret", lobby, "YOU GOT NO TURRET!").rectTransform;

        string[] tabs = { "TurretTab", "SpecialTab", "CastleTab" };
        ui.Title_AllMaskingGrid = Build.Rect("AllMaskingGrid", lobby, 0, 50);
        ui.Title_ToggleButtons = new RectTransform[3];
        ui.Title_AllMaskingGridChilds = new RectTransform[3];
        ui.Title_TogglePanels = new UIPanels[3];
        for (int i = 0; i < 3; i++)
        {
            // A fresh copy is needed on each pass. The lambda captures a variable, and the for
            // loop's i is one variable for all passes, so capturing i would make every tab call
            // SetTitleTogglePanel(3) once the loop ends.
            int index = i;
            // The tabs sit at x -300, 0 and 300 along the bottom.
            ui.Title_ToggleButtons[i] = Build.Rect(tabs[i], lobby, -300 + 300 * i, -886);
            Build.Button(ui.Title_ToggleButtons[i], () => ui.SetTitleTogglePanel(index));
            ui.Title_TogglePanels[i] = Panel(tabs[i] + "Panel", ui.Title_AllMaskingGrid, true);
            // These are the same three transforms as the toggle panels, kept as RectTransforms;
            // the item lists below pick their parent through this array by tab index.
            ui.Title_AllMaskingGridChilds[i] = (RectTransform)ui.Title_TogglePanels[i].transform;
        }
        ui.BackGroundColors = new[] { Color.white, Color.cyan, Color.gray };

        // the deck preview (eight slots on the drop box layer) or, on the castle tab, the castle
        RectTransform equip = Build.Rect("EquipPreview", lobby, 0, 0);
        RectTransform castle = Build.Rect("CastlePreview", lobby, 0, 0);
        // The array's order is equip then castle; both sit at the lobby's centre.
        ui.Title_ToggleEquipOrCastlePanels = new[] { equip, castle };
        ui.Title_CastleImage = Build.Rect("CastleImage", castle, 0, 600);
        ui.Title_FireImage = Build.Rect("FireImage", castle, 0, 700);
        Label("CastleName", castle, "CASTLE");
        inventory.deckList = new DeckSlot[Enums.PLAYER_SLOT_MAX];
        for (int i = 0; i < inventory.deckList.Length; i++)
        {
            GameObject go = Build.Obj("Slot" + i, equip, typeof(Image), typeof(BoxCollider2D), typeof(DeckSlot));
            // Each slot is on the drop box layer with a 110 by 110 collider; the slots are 120
            // apart, so 10 units lie between colliders.
            go.layer = Enums.LAYER_UIDROPBOX;
            go.GetComponent<BoxCollider2D>().size = new Vector2(110, 110);
            var slot = go.GetComponent<DeckSlot>();
            // myRectPos is set before Fill, so Fill sees it as non-null and makes no child for it.
            slot.myRectPos = (RectTransform)go.transform;
            // x = -420 + 120 * i puts slot 0 at -420 and slot 7 at 420, so eight slots are centred
            // on 0.
            slot.myRectPos.anchoredPosition = new Vector2(-420 + 120 * i, 650);
            slot.myIndex = i;
            slot.isTurretEquip = true;
            // Fill with no parent puts the slot's other empty references under the slot itself.
            inventory.deckList[i] = Build.Fill(slot);
        }

        // the lists of the tabs: four items a row, the first row at the top of the list
        inventory.itemList = new InventoryTurretItem[20];
        // A running count per tab, so each tab numbers its items from 0 in the order of t,
        // whatever their t.
        int[] listed = new int[2];
        for (int t = 0; t < inventory.itemList.Length; t++)
        {
            var type = (MIXED_TOWER_TYPE)t;
            // Items 11 to 19 except 14 go to tab 1, and the rest go to tab 0: eight and twelve
            // items. Example: t = 14 is the twelfth item of tab 0, position index 11, which gives
            // column 3 and row 2, at (405, -360).
            int tab = t >= 11 && t != 14 ? 1 : 0;
            InventoryTurretItem item = Item(type.ToString(), ui.Title_AllMaskingGridChilds[tab], InventoryItemType.TURRET, listed[tab]++);
            item.mixedTowerType = type;
            item.myTowerType = TowerTypes[t];
            item.myMissileType = BulletTypes[t];
            // Integer division steps the price every five items: t 0 to 4 cost 500, 5 to 9 cost
            // 1000, 10 to 14 cost 1500, and 15 to 19 cost 2000.
            item.FirstPurchaseCost = 500 * (1 + t / 5);
            // Item added this handler because the type is TURRET, so GetComponent finds it.
            item.GetComponent<EquipDragHandler>().myIndex = t;
            inventory.itemList[t] = item;
        }
        Transform castleTab = ui.Title_AllMaskingGridChilds[2];
        // Positions 0 to 3 fill one row of the castle tab, at x -405, -135, 135 and 405.
        inventory.hpItem = Item("HP", castleTab, InventoryItemType.HP, 0);
        inventory.MANA_RECOVERY_Item = Item("MANA_RECOVERY", castleTab, InventoryItemType.MANA_RECOVERY, 1);
        inventory.MANA_START_Item = Item("MANA_START", castleTab, InventoryItemType.MANA_START, 2);
        inventory.MANA_MAX_Item = Item("MANA_MAX", castleTab, InventoryItemType.MANA_MAX, 3);

        // This runs after the fields above are set, so only the still-empty "Title_" references
        // get new children under the lobby.
        Build.Fill(ui, lobby, "Title_");
        // As the first sibling it is drawn behind every other lobby child.
        ui.Title_ToggleBackgroundImage.transform.SetAsFirstSibling();

        // kept hidden until it is used: rate us, with the store and a close button
        RectTransform rateUs = ui.Title_RateUsPanel;
        // The rate-us panel was made by the Fill above; its buttons are added while it is still
        // active, and then the whole panel is hidden.
        Build.Button(Build.Rect("StoreButton", rateUs, -200, -100), ui.OpenStore);
        // The lambda captures the local rateUs, so closing hides that panel directly.
        Build.Button(Build.Rect("CloseButton", rateUs, 200, -100), () => rateUs.gameObject.SetActive(false));
        rateUs.gameObject.SetActive(false);
    }

    // An upgrade item of the lobby: turrets can also be dragged onto the deck.
    static InventoryTurretItem Item(string name, Transform parent, InventoryItemType type, int index)
    {
        // Items lie on a grid of four columns 270 apart (x -405, -135, 135, 405) and rows 230
        // apart starting at y 100. For example, index 5 gives column 1, row 1, at (-135, -130).
        GameObject go = Build.Obj(name, parent, typeof(InventoryTurretItem));
        ((RectTransform)go.transform).anchoredPosition = new Vector2(-405 + 270 * (index % 4), 100 - 230 * (index / 4));
        // Only turret items get the drag handler, which the turret loop in Lobby then reads with
        // GetComponent.
        if (type == InventoryItemType.TURRET) go.AddComponent<EquipDragHandler>();
        // Fill creates the item's empty references, such as DamageText, SkillDamageText and
        // directUpgradeButton, which the lines below read; without it those lines would meet null.
        var item = Build.Fill(go.GetComponent<InventoryTurretItem>());
        item.myItemType = type;
        // Underscores become spaces, so "MANA_RECOVERY" shows as "MANA RECOVERY".
        item.myName = name.Replace('_', ' ');
        // Turrets start at 100 and the castle upgrades at 150.
        item.DefaultUpgradeCost = type == InventoryItemType.TURRET ? 100 : 150;
        item.InvideCount = 5;
        item.InvideAddCost = 50;
        item.SetOffTexts = new[] { item.DamageText, item.SkillDamageText };
        item.SetOffImages = new Image[0];
        ((RectTransform)item.directUpgradeButton.transform).anchoredPosition = new Vector2(0, -80);
        Build.Button(item.directUpgradeButton, item.DirectUpgrade);
        // Only turret items get an info button, placed 40 units above the item centre, which opens
        // the upgrade panel.
        if (type == InventoryItemType.TURRET) Build.Button(Build.Rect("InfoButton", go.transform, 0, 40), () => item.SetUpgradePanel(true));
        return item;
    }

    /// <summary>
    /// Builds the shop dialog hidden, with three boxes, one selector button per box, and purchase
    /// buttons that call PurchaseGoods with a goods index.
    /// </summary>
    static void Shop(UIManager ui, InventoryManager inventory, Transform canvas)
    {
        UIPanels shop = Panel("Shop", canvas, false);
        ui.Title_InappPanel = shop;
        ui.Title_InappBG = Build.Add<Image>("ShopBG", shop.transform);
        // The background is 1080 by 1920, the canvas size, so it covers the whole screen.
        ui.Title_InappBG.rectTransform.sizeDelta = new Vector2(1080, 1920);
        ui.Title_InappBox = Build.Add<Image>("ShopBox", shop.transform);
        ui.Title_InappBlockPanel = Build.Add<Image>("BlockPanel", shop.transform);
        ui.Title_Inapp_BackButton = Build.Rect("BackButton", shop.transform, -250, -850);
        ui.Title_Inapp_RestoreButton = Build.Rect("RestoreButton", shop.transform, 250, -850);
        Build.Button(ui.Title_Inapp_BackButton, () => ui.SetInappPanel(false));
        Build.Button(ui.Title_Inapp_RestoreButton, ui.DoInGameRestore);

        Transform box = ui.Title_InappBox.transform;
        string[] boxes = { "Packages", "Towers", "Diamonds" };
        inventory.InappBoxes = new UIPanels[3];
        inventory.InappButtons = new InappButton[3];
        for (int i = 0; i < 3; i++)
        {
            // Box i and button i share index i (0 packages, 1 towers, 2 diamonds); the buttons sit
            // at x -300, 0 and 300.
            inventory.InappBoxes[i] = Panel(boxes[i], box, true);
            GameObject go = Build.Obj(boxes[i] + "Button", box, typeof(Image), typeof(InappButton));
            ((RectTransform)go.transform).anchoredPosition = new Vector2(-300 + 300 * i, 700);
            var button = go.GetComponent<InappButton>();
            button.index = i;
            button.myImage = go.GetComponent<Image>();
            // Each button gets its own pair of new sprites.
            button.OnSelectSprite = new Sprite("OnSelect");
            button.OnDeSelectSprite = new Sprite("OnDeSelect");
            inventory.InappButtons[i] = button;
        }

        // the packages, the towers bought once, the diamonds
        Transform packages = inventory.InappBoxes[0].transform;
        // Twenty-four level texts are all made under packages; three of them are moved into the
        // tower columns below.
        inventory.InapplevelTexts = new Text[24];
        for (int i = 0; i < inventory.InapplevelTexts.Length; i++)
        {
            inventory.InapplevelTexts[i] = Build.Add<Text>("LevelText" + i, packages);
        }
        string[] packageNames = { "NormalPackageButton", "SpecialPackageButton", "UserPackageButton" };
        for (int i = 0; i < 3; i++)
        {
            // Goods 8, 9 and 10 for the three packages, copied to a local so each lambda keeps its
            // own value; the buttons sit at y 300, 0 and -300.
            int index = 8 + i;
            Build.Button(Build.Rect(packageNames[i], packages, 0, 300 - 300 * i), () => inventory.PurchaseGoods(index));
        }

        string[] columns = { "SpeedBuffColumn", "DamageBuffColumn", "SuicideColumn" };
        // The three arrays are paired by i: the speed buff buys goods 6 and shows level text 23,
        // the damage buff buys goods 5 with text 22, and suicide buys goods 7 with text 6.
        int[] goods = { 6, 5, 7 };
        int[] levels = { 23, 22, 6 };
        inventory.CheckRepeatButtons = new InappColumn[3];
        for (int i = 0; i < 3; i++)
        {
            int index = goods[i];
            GameObject go = Build.Obj(columns[i], inventory.InappBoxes[1].transform, typeof(Image), typeof(InappColumn));
            ((RectTransform)go.transform).anchoredPosition = new Vector2(0, 300 - 300 * i);
            var column = go.GetComponent<InappColumn>();
            // Index is the column's position, 0 to 2, not the goods number it buys.
            column.Index = i;
            column.myImage = go.GetComponent<Image>();
            column.myButton = Build.Button(column, () => inventory.PurchaseGoods(index));
            column.priceImage = Build.Add<Image>("PriceImage", go.transform);
            // SetParent with false keeps the text's local position, now relative to the column;
            // this also moves text 6 out of the packages box.
            inventory.InapplevelTexts[levels[i]].transform.SetParent(go.transform, false);
            inventory.CheckRepeatButtons[i] = column;
        }

        Transform diamonds = inventory.InappBoxes[2].transform;
        inventory.InappDiaText = Build.Add<Text>("DiamondText", diamonds);
        for (int i = 1; i <= 4; i++)
        {
            // Goods 1 to 4 at y 200, 0, -200 and -400; the copy gives each lambda its own number,
            // since i ends at 5.
            int index = i;
            Build.Button(Build.Rect("Diamond" + i + "Button", diamonds, 0, 400 - 200 * i), () => inventory.PurchaseGoods(index));
        }
        Build.Button(Build.Rect("DiamondsToGoldButton", diamonds, 0, -600), inventory.ChangeDiamondsToGold);
    }

    static void InfoPanel(UIManager ui, Transform canvas)
    {
        // The info dialog starts hidden, and its UIPanels is what ui stores as the upgrade panel.
        GameObject go = Build.Obj("InfoPanel", canvas, typeof(RectTransform), typeof(UIPanels), typeof(TitleInformationPanel));
        go.SetActive(false);
        ui.Title_UpgradePanel = go.GetComponent<UIPanels>();
        ui.Title_InfoBG = Build.Add<Image>("InfoBG", go.transform);
        ui.Title_InfoBG.rectTransform.sizeDelta = new Vector2(1080, 1920);
        ui.Title_InfoBox = Build.Rect("InfoBox", go.transform, 0, 0);
        var info = go.GetComponent<TitleInformationPanel>();
        // The same buy button goes to both fields.
        info.UpgradeButtonReal = info.upgradeButton = Build.Button(Build.Rect("BuyButton", ui.Title_InfoBox, 0, -500), info.PurchaseIt);
        Build.Button(Build.Rect("CloseButton", ui.Title_InfoBox, 400, 500), () => ui.SetInfoPanel(false));
        info.itemGrids = new Transform[20];
        // Twenty grids, all at (0, 200) in the box, so they overlap.
        for (int i = 0; i < info.itemGrids.Length; i++) info.itemGrids[i] = Build.Rect("ItemGrid" + i, ui.Title_InfoBox, 0, 200);
        // the skill row holds its texts, so that hiding it hides them
        Build.Fill(info, info.SkillCoulmn = Build.Rect("SkillCoulmn", ui.Title_InfoBox, 0, -300), "SkillDamage");
        // The skill-damage pass must come first. Once its fields are set, this pass skips them, so
        // they stay in the skill row; run the other way round, they would land in the box.
        Build.Fill(info, ui.Title_InfoBox);
    }

    /// <summary>
    /// Builds the stage's UI: pause and credit dialogs, the skill tab, the deck, pools of coin and
    /// damage objects, a drag cursor, then several Fill passes for the remaining ui fields.
    /// </summary>
    static void InGame(UIManager ui, StageManager stage, SkillManager skills, Transform inGame)
    {
        ui.Ingame_PauseButton = Build.Button(Build.Rect("PauseButton", inGame, 450, 850), () => ui.SetPause(true));
        ui.InGame_PausePanel = Panel("PausePanel", inGame, false);
        Transform pause = ui.InGame_PausePanel.transform;
        // The panel's own image, sized to the canvas, covers the screen behind its buttons.
        pause.gameObject.AddComponent<Image>().rectTransform.sizeDelta = new Vector2(1080, 1920);
        Build.Button(Build.Rect("ResumeButton", pause, 0, 200), () => ui.SetPause(false));
        Build.Button(Build.Rect("HomeButton", pause, 0, 0), stage.SetPauseToHome);
        Build.Button(Build.Rect("CreditButton", pause, 0, -200), () => ui.SetCreditPanel(true));
        ui.sfxButton = Build.Add<Image>("SFXButton", pause);
        ui.bgmButton = Build.Add<Image>("BGMButton", pause);
        ui.ParticleButton = Build.Add<Image>("ParticleButton", pause);
        // Build.Button reuses a Button already on the image or adds one, so these images become
        // the buttons.
        Build.Button(ui.sfxButton, ui.SetSFX);
        Build.Button(ui.bgmButton, ui.SetBGM);
        Build.Button(ui.ParticleButton, ui.SetParticle);
        ui.sfxButton.rectTransform.anchoredPosition = new Vector2(-250, -450);
        ui.bgmButton.rectTransform.anchoredPosition = new Vector2(0, -450);
        ui.ParticleButton.rectTransform.anchoredPosition = new Vector2(250, -450);
        // Two sprites per toggle, at indices 0 and 1.
        ui.sfxOnOff = Build.Sprites("sfx", 2);
        ui.bgmOnOff = Build.Sprites("bgm", 2);
        ui.particleOnOff = Build.Sprites("particle", 2);
        ui.Ingame_CreditPanel = Panel("CreditPanel", inGame, false);
        Label("CreditText", ui.Ingame_CreditPanel.transform, "CREDITS");
        Build.Button(Build.Rect("CloseButton", ui.Ingame_CreditPanel.transform, 0, -500), () => ui.SetCreditPanel(false));

        // the skill tab and its four skills, paid in diamonds
        ui.Ingame_Skilltap = Build.Rect("SkillTab", inGame, -5, -300);
        ui.Ingame_SkilltapButton = Build.Button(Build.Rect("SkillTabButton", inGame, -500, -300), ui.SetIngameSkilltap).transform;
        ui.Ingame_SkilltapArrow = Build.Rect("SkillTabArrow", ui.Ingame_SkilltapButton, 0, 0);
        string[] names = { "NuckBackSkill", "FreezeSkill", "BlackholeSkill", "SuicideMissilesSkill" };
        // Same order as names, so skill i's button calls calls[i].
        Action[] calls = { skills.Skill_AllNuckBack, skills.Skill_AllFreeze, skills.Skill_Blackhole, skills.Skill_SuicideMissiles };
        skills.SkillList = new Image[4];
        skills.buttons = new Button[4];
        skills.SkillEffectImages = new Image[4];
        for (int i = 0; i < 4; i++)
        {
            // Copied so each lambda keeps its own skill; wrapping it in a lambda turns the Action
            // into the UnityAction that onClick takes.
            Action call = calls[i];
            skills.SkillList[i] = Build.Add<Image>(names[i], ui.Ingame_Skilltap);
            // Worked: x is -165, -55, 55 and 165, each 110 apart, so the four span 440 units
            // centred on 0, the width of the block below.
            skills.SkillList[i].rectTransform.anchoredPosition = new Vector2(-165 + 110 * i, 0);
            skills.buttons[i] = Build.Button(skills.SkillList[i], () => call());
            skills.SkillEffectImages[i] = Build.Obj(names[i] + "Effect", inGame, typeof(Image), typeof(Animator)).GetComponent<Image>();
        }
        // One cost per skill, in the order of names.
        skills.Costs = new[] { 1, 1, 2, 2 };
        skills.NoMoneyColor = Color.gray;
        skills.blackholeSpawnPositions = new[] { new Vector2(2, 3), new Vector2(6, 3) };
        skills.blockObject = Build.Rect("SkillBlock", ui.Ingame_Skilltap, 0, 0);
        // At 440 by 110, the block covers all four skill images at once.
        skills.blockObject.gameObject.AddComponent<Image>().rectTransform.sizeDelta = new Vector2(440, 110);
        skills.CountText = Build.Add<Text>("SkillCountText", skills.blockObject);
        skills.BlingBlingDiaImage = Build.Rect("BlingBlingDiaImage", ui.Ingame_Skilltap, 0, 100);

        // the deck of the stage: eight cards dragged onto the grid, in a box of their own (a card that can be
        // used comes to the front of the box)
        Transform deckBox = Build.Rect("DeckBox", inGame, 0, 0);
        stage.deckList = new Player_Deck[Enums.PLAYER_SLOT_MAX];
        stage.TutorialStartPositions = new Vector2[Enums.PLAYER_SLOT_MAX];
        stage.TutorialEndPositions = new Vector2[Enums.PLAYER_SLOT_MAX];
        for (int i = 0; i < stage.deckList.Length; i++)
        {
            // deckBox is a RectTransform, so each card gets one and the cast on the next line
            // holds.
            var deck = Build.Add<Player_Deck>("Deck" + i, deckBox);
            ((RectTransform)deck.transform).anchoredPosition = new Vector2(-420 + 120 * i, -800);
            deck.MyIndex = i;
            deck.myDeckType = InventoryItemType.TURRET;
            deck.towerDatas = new PlayerDeckStats();
            deck.defaultColor = Color.gray;
            deck.canuseColor = Color.white;
            // Fill runs after the fields are set and places the card's remaining empty references
            // under the card.
            stage.deckList[i] = Build.Fill(deck);
            // Each tutorial start point equals its card's own position, and all of them end at (0,
            // -200).
            stage.TutorialStartPositions[i] = new Vector2(-420 + 120 * i, -800);
            stage.TutorialEndPositions[i] = new Vector2(0, -200);
        }

        // what a stage shows over the grid: coins, damage texts, hit marks
        stage.MobCoinImages = new MobCoinimage[10];
        stage.MobDamageTexts = new MobDamageText[10];
        stage.playerTowerDamageTexts = new PlayerTowerDamageText[10];
        for (int i = 0; i < 10; i++)
        {
            stage.MobCoinImages[i] = Build.Obj("MobCoin" + i, inGame, typeof(Image), typeof(MobCoinimage)).GetComponent<MobCoinimage>();
            stage.MobDamageTexts[i] = Build.Obj("MobDamageText" + i, inGame, typeof(Text), typeof(Outline), typeof(MobDamageText)).GetComponent<MobDamageText>();
            stage.playerTowerDamageTexts[i] = Build.Obj("TowerHitMark" + i, inGame, typeof(Image), typeof(PlayerTowerDamageText)).GetComponent<PlayerTowerDamageText>();
        }

        // A cursor for the stage, separate from the inventory's cursor under the canvas.
        ui.CursorObject = Build.Rect("Cursor", inGame, 0, 0);
        ui.cursorTurretBody = Build.Add<Image>("CursorTurretBody", ui.CursorObject);
        ui.cursorTurretHead = Build.Add<Image>("CursorTurretHead", ui.CursorObject);
        // Made first so the boss Fill below puts its fields under it and does not create this
        // field itself.
        ui.Ingame_BOSS_HPProgressObjects = Build.Rect("Ingame_BOSS_HPProgressObjects", inGame, 0, 750);
        // Order matters here: the boss pass claims the "Ingame_BOSS_" fields first, because the
        // "Ingame_" pass that follows would also match them and put them under inGame.
        Build.Fill(ui, ui.Ingame_BOSS_HPProgressObjects, "Ingame_BOSS_");
        Build.Fill(ui, inGame, "Ingame_");
        // The tutorial object exists only after the "Ingame_" pass above, and it starts hidden.
        ui.Ingame_TutoObject.gameObject.SetActive(false);
        // StartsWith compares case, so the "InGame_" fields need their own pass apart from
        // "Ingame_".
        Build.Fill(ui, inGame, "InGame_");
        Build.Fill(ui, inGame, "Energy");
        Build.Fill(ui, inGame, "HP");
        Build.Fill(ui, inGame, "RemainEnemyText");
        Build.Fill(ui, inGame, "HpDurationText");
        // This image is made by the "Energy" pass and then resized to 800 by 40.
        ui.EnergyMinusAmountImage.rectTransform.sizeDelta = new Vector2(800, 40);

        // drawn over the stage's UI: the pause panel, and the credits opened from it
        pause.SetAsLastSibling();
        ui.Ingame_CreditPanel.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Builds the result screen: hidden success and failed panels with their coins, texts and
    /// buttons, plus physics bodies for the dropped coins and stones.
    /// </summary>
    static void Result(UIManager ui, StageManager stage, Transform result)
    {
        ui.OnSuccessPanel = Panel("SuccessPanel", result, false);
        ui.OnFailedPanel = Panel("FailedPanel", result, false);
        Transform success = ui.OnSuccessPanel.transform, failed = ui.OnFailedPanel.transform;
        ui.Result_Background = Build.Add<Image>("Background", result);
        ui.Result_SuccessBigBackground = Build.Rect("SuccessBigBackground", success, 0, 0);
        ui.Result_FailedBigBackground = Build.Rect("FailedBigBackground", failed, 0, 0);
        Transform sb = ui.Result_SuccessBigBackground, fb = ui.Result_FailedBigBackground;
        ui.Result_Success345Image = Build.Add<Image>("Success345Image", sb);
        ui.Result_SuccessCoinImage = Build.Add<Image>("SuccessCoinImage", sb);
        ui.Result_SuccessCoinText = Build.Add<Text>("SuccessCoinText", sb);
        ui.Result_SuccessADSCoinText = Build.Add<Text>("SuccessADSCoinText", sb);
        ui.Result_SuccessDiaText = Build.Add<Text>("SuccessDiaText", sb);
        ui.Result_SuccessStageText = Build.Add<Text>("SuccessStageText", sb);
        ui.Result_Success_LeftBar = Build.Rect("SuccessLeftBar", sb, -480, 0);
        ui.Result_Success_RightBar = Build.Rect("SuccessRightBar", sb, 480, 0);
        ui.Result_Failed345Image = Build.Add<Image>("Failed345Image", fb);
        ui.Result_FailedCoinImage = Build.Add<Image>("FailedCoinImage", fb);
        ui.Result_FailedCoinText = Build.Add<Text>("FailedCoinText", fb);
        ui.Result_FailedADSCoinText = Build.Add<Text>("FailedADSCoinText", fb);
        ui.Result_FailedDiaText = Build.Add<Text>("FailedDiaText", fb);
        ui.Result_FailedStageText = Build.Add<Text>("FailedStageText", fb);
        ui.Result_StoneGroundImage = Build.Rect("StoneGroundImage", fb, 0, -500);
        ui.Result_InappOnFailed = Build.Add<Image>("InappOnFailed", fb);
        ui.successBoxCollider = Build.Add<BoxCollider2D>("SuccessGround", success);
        ui.failedBoxCollider = Build.Add<BoxCollider2D>("FailedGround", failed);

        // The field is assigned inside the call, so the button goes on the rect it names.
        Build.Button(ui.Result_SuccessADSButton = Build.Rect("SuccessADSButton", sb, 0, -300), ui.ShowRewardVideo);
        Build.Button(ui.Result_FailedADSButton = Build.Rect("FailedADSButton", fb, 0, -300), ui.ShowRewardVideo);
        // The array's order is next stage, success home, failed home, more strong, achievements,
        // then leaderboard.
        ui.result_Buttons = new[]
        {
            Build.Button(Build.Rect("NextStageButton", sb, 0, -700), stage.PlayNextLevel),
            Build.Button(Build.Rect("SuccessHomeButton", sb, -300, -700), ui.ResetScene),
            Build.Button(Build.Rect("FailedHomeButton", fb, -300, -700), ui.ResetScene),
            Build.Button(ui.Result_MoreStrongButton = Build.Rect("MoreStrongButton", fb, 300, -700), ui.DoMoreStrong),
            Build.Button(ui.Result_AchiveButton = Build.Rect("AchievementButton", result, -532, -880), ui.ShowAchivement),
            Build.Button(ui.Result_LeaderBoardButton = Build.Rect("LeaderBoardButton", result, -340, -880), ui.ShowLeaderBoard),
        };
        // The image is added to the same objects that already carry the Button.
        ui.Result_SuccessADSButton.gameObject.AddComponent<Image>();
        ui.Result_FailedADSButton.gameObject.AddComponent<Image>();
        ui.Result_PercentBadge = Build.Rect("PercentBadge", result, 200, 800);
        ui.Result_345Images = Build.Sprites("Result345", 3);
        ui.coinImages = Build.Sprites("coin", 2);

        // The three coin arrays are parallel: index i holds the same coin's transform, collider
        // and body.
        ui.DropCoins = new RectTransform[5];
        ui.dropCoinsColliders = new CircleCollider2D[5];
        ui.DropCoinsRig = new Rigidbody2D[5];
        for (int i = 0; i < ui.DropCoins.Length; i++)
        {
            GameObject coin = Build.Obj("DropCoin" + i, result, typeof(Image), typeof(CircleCollider2D), typeof(Rigidbody2D));
            ui.DropCoins[i] = (RectTransform)coin.transform;
            ui.dropCoinsColliders[i] = coin.GetComponent<CircleCollider2D>();
            ui.DropCoinsRig[i] = coin.GetComponent<Rigidbody2D>();
        }
        // The stones hang under the failed background and have a body but no collider.
        ui.DropStones = new RectTransform[3];
        ui.stoneRigs = new Rigidbody2D[3];
        for (int i = 0; i < ui.DropStones.Length; i++)
        {
            GameObject stone = Build.Obj("DropStone" + i, fb, typeof(Image), typeof(Rigidbody2D));
            ui.DropStones[i] = (RectTransform)stone.transform;
            ui.stoneRigs[i] = stone.GetComponent<Rigidbody2D>();
        }
    }
}
