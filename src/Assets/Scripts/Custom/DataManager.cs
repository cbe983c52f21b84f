/*
 * Keeps the player's saved progress in one object that survives scene loads. It loads that
 * progress from ObscuredPrefs at startup and writes it back on purchases, stage clears, quitting
 * and the back-key popup. Currency and stage indexes are static fields. Upgrade levels sit in a
 * 29-entry list whose positions match the "UpgradeItemsList"+i prefs keys: 0–3 are player stats
 * and 4–28 are turret levels. Helper methods turn a tower type and level into damage, attack
 * interval, lifetime and skill values. A purchase goes from PurchaseInapplItems through the
 * billing callback to a server receipt check, and the reward is granted in SuccessPurchasePakage
 * only after that check passes.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Text;
using System.Collections.Generic;
using Percent;
using Percent.Event;


/// <summary>
/// Awake assigns Instance on every copy, so the copy that woke most recently is the one other
/// scripts reach through Instance.
/// </summary>
public class DataManager : MonoBehaviour
{
    //Common
    public static DataManager Instance;

    //Player Data
    //Main Variables
    public static ObscuredInt GOLD = 0;
    /// <summary>
    /// These are static, so their values live apart from the component and outlast scene changes;
    /// SaveMoney, OnClearSave, SavePlayerAllData and the purchase rewards all write them.
    /// </summary>
    public static ObscuredInt DIAMOND = 0;

    /// <summary>
    /// HasClear uses this to build its "clearboss" key, and OnClearSave and SavePlayerAllData save
    /// it.
    /// </summary>
    public static ObscuredInt CurrentStageLevelIndex = 0;
    public static ObscuredInt MyBestStage = 0;

    [HideInInspector]
    public ObscuredInt StartGold = 0;
    [HideInInspector]
    public ObscuredInt GetOnStageGold = 0;


    //Player Default Units
    public int[] DEAFULT_TURRET_COST;
    //Player Deck Units
    public PlayerDeckStats[] PlayerDeckStats;
    //Skill Deck Units
    public PlayerDeckStats[] SkillDeckStats;

    public int RateusCount = 7;


    //Upgrade Items v1.1
    [Header("About Player Stats")]
    public ObscuredInt PLAYER_HP_LEVEL;
    public ObscuredInt PLAYER_MANA_RECOVERY_LEVEL;
    public ObscuredInt PLAYER_MANA_START_LEVEL;
    public ObscuredInt PLAYER_MANA_MAX_LEVEL;

    /// <summary>
    /// A flat upgrade table: entries 0–3 are HP, mana recovery, mana start and mana max, and
    /// entries 4–28 are the 25 turret levels. Entry i is saved under key "UpgradeItemsList"+i, and
    /// the purchase code writes fixed positions such as 6, 22 and 23 directly.
    /// </summary>
    public List<ObscuredInt> UpgradeItemsList = new List<ObscuredInt>();


    //*in app purchase watch
    public ObscuredBool NOADS;

    /// <summary>
    /// SetRateUs and SetShowedTutorial save these at the moment they are set; SavePlayerAllData
    /// does not write them.
    /// </summary>
    public ObscuredBool showedRateUs;
    public ObscuredBool showedTutorial;

    /// <summary>
    /// Allocated in Awake so it exists before Start loads keys 4–28 into it; InitUpgradeLists then
    /// appends its entries to UpgradeItemsList.
    /// </summary>
    private ObscuredInt[] TurretLevels;

    //*About Towers
    [Header("TowerStats")]
    //*각 타워의 스테이지별 스텟
    public TowerDefaultStats[] TowerSavedStats;

    //*Tower Power
    //mana use
    public int[] ManaUseData;

    //Attribs Data
    public float[] LifeTimeData;

    //Wave Data
    public MonsterSpawnDataBox mobSpawnDataBox;



    //*major component
    PercentTracker tracker;




    //*Omit Manager
    private bool isInTitleScene = false;


    //*Default Data
    private int defaultGold = 100;
    private int defaultDiamond = 3;
    private int defaultBestStage = 0;
    private int defaultCurrentStage = 0;
    /// <summary>
    /// Holds the time scale that was in force when the quit popup opened; OnQuitCancle puts it
    /// back.
    /// </summary>
    private float savedTime;
    /// <summary>
    /// Index of the purchase in progress. SetPurchaseLoading uses it to choose a loading panel, and
    /// PostReceipt passes it to SuccessPurchasePakage once the receipt passes.
    /// </summary>
    private int savedPurchaseIndex;

    //HTTP Client
    private string Url = "https://api.receipts.example/v3/receipt/validation";
    /// <summary>
    /// PostReceipt uses this instead of Url when Debug.isDebugBuild is true.
    /// </summary>
    private string DevUrl = "https://dev.receipts.example/v3/receipt/validation";
    private string gameID = "YOUR_GAME_ID";
    /// <summary>
    /// Sent with every receipt check; PurchaseInapplItems resets it, then replaces it with the
    /// UUIDLoader value when one exists.
    /// </summary>
    private string uuid = "0000";


    //CanQuit
    private bool CanQuit = true;

    /// <summary>
    /// Keeps the object across scene loads and claims Instance. The arrays are sized to 25 here,
    /// which replaces any inspector-assigned TowerSavedStats, and the billing client starts
    /// connecting straight away.
    /// </summary>
    private void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
        Instance = this;

        TurretLevels = new ObscuredInt[25];
        TowerSavedStats = new TowerDefaultStats[25];

        // Added at runtime; purchase rewards are reported through it only when it is non-null.
        tracker = this.gameObject.AddComponent<PercentTracker>();

        //init Billing client
		UM_InAppPurchaseManager.Client.OnServiceConnected+= OnBillingConnectFinishedAction;
		UM_InAppPurchaseManager.Client.Connect();
    }
    // Use this for initialization
    void Start()
    {
        // Order matters here. Loading fills the four stat fields and TurretLevels, and
        // InitUpgradeLists then copies them into the list. Swapping the two calls would append the
        // values that existed before loading.
        LoadPlayerData();
        InitUpgradeLists();
    }
    void OnLevelWasLoaded()
    {
        // This flag is refreshed only here. The loading-panel and restore code use it to choose
        // between TitleManager and UIManager/InventoryManager.
        isInTitleScene = SceneManager.GetActiveScene().name.Equals("Title");
    }
    void InitUpgradeLists()
    {
        // Appending in this order puts the stats at positions 0–3. The loop then puts
        // TurretLevels[k] at position k+4, the reverse of returnTurretLevelsIndex.
        UpgradeItemsList.Add(PLAYER_HP_LEVEL);
        UpgradeItemsList.Add(PLAYER_MANA_RECOVERY_LEVEL);
        UpgradeItemsList.Add(PLAYER_MANA_START_LEVEL);
        UpgradeItemsList.Add(PLAYER_MANA_MAX_LEVEL);

        for (int i = 0; i < TurretLevels.Length; i++)
        {
            UpgradeItemsList.Add(TurretLevels[i]);
        }
    }
    /// <summary>
    /// Converts a list or prefs position into a TurretLevels index, e.g. position 6 gives 2. It is
    /// valid only for positions 4–28.
    /// </summary>
    int returnTurretLevelsIndex(int i)
    {
        return i - 4;
    }
    void LoadPlayerData()
    {
        // A missing key falls back to the default fields, so a first launch starts with 100 gold,
        // 3 diamonds and stage 0.
        GOLD = ObscuredPrefs.HasKey("GOLD")?
            ObscuredPrefs.GetInt("GOLD") : defaultGold;
        DIAMOND = ObscuredPrefs.HasKey("DIAMOND") ?
            ObscuredPrefs.GetInt("DIAMOND") : defaultDiamond;

        MyBestStage = ObscuredPrefs.HasKey("MyBestStage") ?
            ObscuredPrefs.GetInt("MyBestStage") : defaultBestStage;
        CurrentStageLevelIndex = ObscuredPrefs.HasKey("CurrentStageLevelIndex") ?
            ObscuredPrefs.GetInt("CurrentStageLevelIndex") : defaultCurrentStage;

        NOADS = ObscuredPrefs.HasKey("NOADS") ? ObscuredPrefs.GetBool("NOADS") : false;
        showedRateUs = ObscuredPrefs.HasKey("showedRateUs") ? ObscuredPrefs.GetBool("showedRateUs") : false;
        showedTutorial = ObscuredPrefs.HasKey("showedTutorial") ? ObscuredPrefs.GetBool("showedTutorial") : false;

        // 29 is the 4 stat entries plus the 25 turret entries. Resizing TurretLevels means
        // changing this bound and the list layout together.
        for (int i = 0; i < 29; i++)
        {
            bool hasKey = ObscuredPrefs.HasKey("UpgradeItemsList" + i);
            // A stat level with no saved key defaults to 1.
            if (i == 0)
                PLAYER_HP_LEVEL = (ObscuredInt)(hasKey ? ObscuredPrefs.GetInt("UpgradeItemsList" + i) : 1);
            else if (i == 1)
                PLAYER_MANA_RECOVERY_LEVEL = (ObscuredInt)(hasKey ? ObscuredPrefs.GetInt("UpgradeItemsList" + i) : 1);
            else if (i == 2)
                PLAYER_MANA_START_LEVEL = (ObscuredInt)(hasKey ? ObscuredPrefs.GetInt("UpgradeItemsList" + i) : 1);
            else if (i == 3)
                PLAYER_MANA_MAX_LEVEL = (ObscuredInt)(hasKey ? ObscuredPrefs.GetInt("UpgradeItemsList" + i) : 1);
            else
            {
                var index = returnTurretLevelsIndex(i);
                // With no saved key, only the first turret (position 4) starts at level 1; every
                // other turret starts at 0.
                TurretLevels[index] = (ObscuredInt)(hasKey ?
                    ObscuredPrefs.GetInt("UpgradeItemsList" + i) : (index == 0 ? 1 : 0));
            }
        }
    }
    /// <summary>
    /// Writes currency, stage indexes, NOADS and every list entry under the same keys
    /// LoadPlayerData reads.
    /// </summary>
    public void SavePlayerAllData()
    {
        ObscuredPrefs.SetInt("GOLD", GOLD);
        ObscuredPrefs.SetInt("DIAMOND", DIAMOND);
        ObscuredPrefs.SetInt("MyBestStage", MyBestStage);
        ObscuredPrefs.SetInt("CurrentStageLevelIndex", CurrentStageLevelIndex);

        ObscuredPrefs.SetBool("NOADS", NOADS);
        // Only the list entries are written here; the separate stat fields and TurretLevels are
        // not saved by this loop.
        for (int i = 0; i < UpgradeItemsList.Count; i++)
        {
            ObscuredPrefs.SetInt("UpgradeItemsList" + i, UpgradeItemsList[i]);
        }
    }

    public void SetRateUs()
    {
        Instance.showedRateUs = true;
        ObscuredPrefs.SetBool("showedRateUs", true);
    }
    /// <summary>
    /// Saves currency plus the one list entry at index, for callers that have just changed a single
    /// upgrade. The index must fall within the list's 29 entries.
    /// </summary>
    public void OnPurchaseSave(int index)
    {
        SaveMoney();
        ObscuredPrefs.SetInt("UpgradeItemsList" + index, UpgradeItemsList[index]);
    }
    /// <summary>
    /// Writes only the flag; the caller must set NOADS first.
    /// </summary>
    public void OnPurcahseNoAds()
    {
        ObscuredPrefs.SetBool("NOADS", NOADS);
    }
    public void SaveMoney()
    {
        ObscuredPrefs.SetInt("GOLD", GOLD);
        ObscuredPrefs.SetInt("DIAMOND", DIAMOND);
    }
    /// <summary>
    /// Saves stage progress and currency after a clear and leaves the upgrade keys untouched.
    /// </summary>
    public void OnClearSave()
    {
        ObscuredPrefs.SetInt("MyBestStage", MyBestStage);
        ObscuredPrefs.SetInt("CurrentStageLevelIndex", CurrentStageLevelIndex);
        SaveMoney();
    }
    /// <summary>
    /// Unity calls this when the application quits, giving one last full save.
    /// </summary>
    public void OnApplicationQuit()
    {
        SavePlayerAllData();
    }







    /// <summary>
    /// Linear in level: level 5 gives 0.5.
    /// </summary>
    public float returnManaRecovery(int lev)
    {
        return lev * 0.1f;
    }

    /// <summary>
    /// Damage uses a formula per tower type. CLOSE types at level 4 give 12, laser types at level 5
    /// give 1.5, and chain lightning at level 5 gives 1 + 2 = 3. Buff, suicide and wall types give
    /// 0, and unlisted types use the level itself.
    /// </summary>
    public float returnDamage(MIXED_TOWER_TYPE type, int level)
    {
        float val = 0;

        if (type == MIXED_TOWER_TYPE.CLOSE_3X3)
        {
            val = 3 * level;
        }
        else if (type == MIXED_TOWER_TYPE.CLOSE_1X10)
        {
            val = 3 * level;
        }
        else if (type == MIXED_TOWER_TYPE.CLOSE_10X1)
        {
            val = 3 * level;
        }
        else if (type == MIXED_TOWER_TYPE.LINE_LASERDOT || type == MIXED_TOWER_TYPE.PLUS_DOTLASER)
        {
            val = 1f + level * 0.1f;
        }
        else if (type == MIXED_TOWER_TYPE.TRIANGLE_LASERDOT)
        {
            val = 1f + level * 0.1f;
        }
        else if (type == MIXED_TOWER_TYPE.GUIDE_NORMAL)
        {
            val = level;
        }
        else if (type == MIXED_TOWER_TYPE.LINE_CHAINLIGHTNING)
        {
            // returnInvide does whole-number division, so chain damage rises by one every two
            // levels.
            val = 1f + returnInvide(level, 2);
        }
        else if (type == MIXED_TOWER_TYPE.BUFF_ATTACKSPD ||
            type == MIXED_TOWER_TYPE.BUFF_DAMAGE ||
            type == MIXED_TOWER_TYPE.GUIDE_SUICIDE ||
            type == MIXED_TOWER_TYPE.LINE_SUICIDE ||
            type == MIXED_TOWER_TYPE.WALL_1x1)
        {
            val = 0;
        }
        else
        {
            val = level;
        }

        return val;
    }


    /// <summary>
    /// Returns the seconds between attacks, so a smaller value means faster attacks. For example,
    /// LINE_NORMAL at level 20 gives 0.50 − 0.10 = 0.40, and unlisted types use a fixed 3 seconds.
    /// </summary>
    public float returnAttackSpeed(MIXED_TOWER_TYPE type, int level)
    {
        float val = 0;

        if (type == MIXED_TOWER_TYPE.LINE_CHAINLIGHTNING ||
            type == MIXED_TOWER_TYPE.LINE_SPLASH)
        {
            val = 1f - level * 0.01f;
        }
        else if (type == MIXED_TOWER_TYPE.LINE_NORMAL ||
            type == MIXED_TOWER_TYPE.GUIDE_NORMAL ||
            type == MIXED_TOWER_TYPE.BACK_TOWER)
        {
            val = 0.50f - level * 0.005f;
        }
        else if (type == MIXED_TOWER_TYPE.LINE_LASERDOT ||
            type == MIXED_TOWER_TYPE.PLUS_DOTLASER)
        {
            val = 0.02f;
        }
        else if (type == MIXED_TOWER_TYPE.TRIANGLE_LASERDOT)
        {
            val = 0.3f;
        }
        else if (type == MIXED_TOWER_TYPE.CLOSE_3X3 ||
            type == MIXED_TOWER_TYPE.CLOSE_1X10 ||
            type == MIXED_TOWER_TYPE.CLOSE_10X1)
        {
            val = 1f - level * 0.01f;
        }
        else if (type == MIXED_TOWER_TYPE.LINE_ICE ||
            type == MIXED_TOWER_TYPE.TRIANGLE_NUCKBACK ||
            type == MIXED_TOWER_TYPE.TRIANGLE_ICE)
        {
            val = 2f - level * 0.01f;
        }
        else if (type == MIXED_TOWER_TYPE.SPRINKLER_SPLASH)
        {
            val = 4.0f;
        }
        else
        {
            val = 3.0f;
        }

        // Sets a floor of 0.125 seconds, eight attacks per second. LINE_NORMAL reaches it at level
        // 75; level 80 would give 0.10 and is raised to 0.125.
        if (val <= 1f / 8f)
        {
            val = 1f / 8f;
        }


        return val;
    }
    /// <summary>
    /// A direct array lookup; the index must lie within ManaUseData, which is set in the inspector.
    /// </summary>
    public int returnManaUse(int index)
    {
        return ManaUseData[index];
    }
    /// <summary>
    /// Walls last 50 + level (53 at level 3); every other type lasts 10 + level.
    /// </summary>
    public float returnLifeTime(MIXED_TOWER_TYPE type, int level)
    {
        if (type == MIXED_TOWER_TYPE.WALL_1x1)
            return 50 + level;
        else
        {
            return 10 + level;
        }
    }
    /// <summary>
    /// Splash grows 0.2 per level from 1.8 and is capped at 4: level 11 gives exactly 4.0, and
    /// level 12 would give 4.2 and is capped. Chain lightning adds one every five levels to 2, so
    /// level 12 gives 4. Ice gives 2.0 at level 1 and knockback gives 1.0 at level 1. Every other
    /// type returns 0.
    /// </summary>
    public float returnSkillValue(MIXED_TOWER_TYPE type, int level)
    {
        float val = 0;
        if (type == MIXED_TOWER_TYPE.LINE_SPLASH
            || type == MIXED_TOWER_TYPE.SPRINKLER_SPLASH)
        {
            val = 1.8f + level * 0.2f;
            if (val > 4)
                val = 4f;
        }
        else if (type == MIXED_TOWER_TYPE.LINE_CHAINLIGHTNING)
        {
            val = 2f + returnInvide(level, 5);
        }
        else if (type == MIXED_TOWER_TYPE.LINE_ICE || type == MIXED_TOWER_TYPE.TRIANGLE_ICE)
        {
            val = 1.9f + level * 0.1f;
        }
        else if (type == MIXED_TOWER_TYPE.TRIANGLE_NUCKBACK)
        {
            val = 0.9f + level * 0.1f;
        }
        else
        {
            val = 0;
        }
        return val;
    }

    /// <summary>
    /// Counts how many times invideCount fits into lev by repeated subtraction, so 7 and 2 give 3.
    /// For a positive divisor this equals integer division, and a negative lev gives 0. The count
    /// is returned as a float.
    /// </summary>
    private float returnInvide(int lev, int invideCount)
    {
        int temp = lev;
        int results = 0;
        while (temp >= invideCount)
        {
            temp -= invideCount;
            results += 1;
        }
        return results;
    }


    /// <summary>
    /// The same repeated-subtraction quotient as returnInvide, but static and returning int: level
    /// 10 with invideLev 3 gives 3.
    /// </summary>
    public static int returnInvideIndex(int level, int invideLev)
    {
        int temp = level;
        int results = 0;
        while (temp >= invideLev)
        {
            temp -= invideLev;
            results += 1;
        }
        return results;
    }
    /// <summary>
    /// Escape, which Unity also reports for the Android back button, opens the quit popup unless
    /// CanQuit is false.
    /// </summary>
    void Update()
    {
        if (!CanQuit)
            return;

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SetQuitPopup();
        }
    }
    /// <summary>
    /// Stores the time scale and sets it to zero to pause the game. Everything is saved before the
    /// popup appears, so progress is kept whichever choice the player makes.
    /// </summary>
    public void SetQuitPopup()
    {
        savedTime = Time.timeScale;
        Time.timeScale = 0;
        Instance.SavePlayerAllData();
        MNPopup popup = new MNPopup("Quit To:War?", "Are you Handsome?");
        // "YES" and dismissing the popup both resume through OnQuitCancle; "NO" quits.
        popup.AddAction("YES", OnQuitCancle);
        popup.AddAction("NO", OnQuit);
        popup.AddDismissListener(OnQuitCancle);
        popup.Show();
    }
    void OnQuit()
    {
        Application.Quit();
    }
    void OnQuitCancle()
    {

        // Restores the value stored in SetQuitPopup.
        Time.timeScale = savedTime;


    }
    public void SetShowedTutorial()
    {
        showedTutorial = true;
        ObscuredPrefs.SetBool("showedTutorial", true);
    }
    /// <summary>
    /// Starts a store purchase. The index is stored for the callback and the loading panel, the
    /// panel is shown, and the billing client is reconnected if it is not connected. A one-shot
    /// finish handler is added before the product id is requested. The reward comes later and only
    /// after PostReceipt accepts the receipt.
    /// </summary>
    public void PurchaseInapplItems(int index)
    {
        savedPurchaseIndex = index;
        SoundManager.Instance.OnButtonClicked();
        SetPurchaseLoading(true);

        if(!UM_InAppPurchaseManager.Client.IsConnected) {
            UM_InAppPurchaseManager.Client.OnServiceConnected+= OnBillingConnectFinishedAction;
			UM_InAppPurchaseManager.Client.Connect();
        }

        // 게스트 로그인시 랜덤한 uuid 값을 반환
        uuid = "0000";
        if (UUIDLoader.hasUUID())
        {
            uuid = UUIDLoader.tryGetUUID();
        }

        // OnPurchaseFlowFinishedAction removes this handler, so repeated purchases do not pile up
        // subscriptions.
        UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction;
        UM_InAppPurchaseManager.Client.Purchase(returnPurchaseStringName(index));
    }
    /// <summary>
    /// Maps purchase indexes 0–10 to store product ids; any other index returns an empty id.
    /// SuccessPurchasePakage picks its reward by the same indexes.
    /// </summary>
    private string returnPurchaseStringName(int index){
        string productId = string.Empty;
        switch (index)
        {
            case 0:
                productId = ("noads");
                break;
            case 1:
                productId = ("dia_1");
                break;
            case 2:
                productId = ("dia_2");
                break;
            case 3:
                productId = ("dia_3");
                break;
            case 4:
                productId = ("dia_4");
                break;
            case 5:
                productId = ("tower_buffspd");
                break;
            case 6:
                productId = ("tower_buffdmg");
                break;
            case 7:
                productId = ("tower_suicide");
                break;
            case 8:
                productId = ("pakage_normal");
                break;
            case 9:
                productId = ("pakage_special");
                break;
            case 10:
                productId = ("pakage_user");
                break;
        }
        return productId;
    }
    /// <summary>
    /// Reports whether the current stage was cleared before and marks it in the same call. The
    /// first call for a stage returns false and writes the "clearboss" key; every later call
    /// returns true. Only the key's presence is checked, not its stored value.
    /// </summary>
    public bool HasClear()
    {
        //*그 스테이지가 클리어되었는지
        int Index_of_stage = CurrentStageLevelIndex;
        bool val = false;
        if (ObscuredPrefs.HasKey("clearboss" + Index_of_stage))
        {
            val = true;
        }
        else
        {
            ObscuredPrefs.SetBool("clearboss" + Index_of_stage, true);
            val = false;
        }


        return val;
    }

    /// <summary>
    /// Removes itself first so the next purchase can add a fresh handler. On success it starts the
    /// receipt check; on failure it hides the loading panel and grants nothing.
    /// </summary>
    void OnPurchaseFlowFinishedAction(UM_PurchaseResult result) {
		UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFlowFinishedAction;

		if(result.isSuccess) {
			Debug.Log("Start Check Billing~!~!~!~!~!");
			StartCoroutine(PostReceipt(result));
		}
		else {
			Debug.Log("Purchase Failed\t\t\t\tTTTTTTTTT");
            SetPurchaseLoading(false);
		}
	}
    /// <summary>
    /// Index 0 uses the loading panel of the TitleManager object found by name; every other index
    /// uses UIManager's panel.
    /// </summary>
    void SetPurchaseLoading(bool tru)
    {
        if (savedPurchaseIndex == 0){
            TitleManager titleManager = GameObject.Find("TitleManager").GetComponent<TitleManager>();
            titleManager.loadingPanel.SetPurchaseLoading(tru);
        }
        else
        {
            UIManager.Instance.loadingPanel.SetPurchaseLoading(tru);
        }
    }
    /// <summary>
    /// Unsubscribes after the first result, so each subscription handles a single connection
    /// attempt.
    /// </summary>
    void OnBillingConnectFinishedAction(UM_BillingConnectionResult result) {
		UM_InAppPurchaseManager.Client.OnServiceConnected-= OnBillingConnectFinishedAction;
		Debug.Log(result.isSuccess ? "Connected" : "Failed to connect");
	}
    /// <summary>
    /// Grants again the products the store reports as owned. On Android it reads ownership from the
    /// billing client and finishes in this call; on other platforms it asks the store to restore
    /// and finishes in OnRestoreFinished. Both paths map the four products to the same list
    /// positions.
    /// </summary>
    public void RestorePurchase()
    {
        SetRestoreLoadingPanel(true);

        if (GameManager.isAndroid)
        {
            Debug.Log("Called RestorePurchase In Android");
            bool replaceSku_1 = UM_InAppPurchaseManager.Client.IsProductPurchased("noads");
            bool replaceSku_2 = UM_InAppPurchaseManager.Client.IsProductPurchased("tower_buffspd");
            bool replaceSku_3 = UM_InAppPurchaseManager.Client.IsProductPurchased("tower_buffdmg");
            bool replaceSku_4 = UM_InAppPurchaseManager.Client.IsProductPurchased("tower_suicide");

            if (replaceSku_1)
            {
                Debug.Log("Restore NoAds");
                NOADS = true;
                ObscuredPrefs.SetBool("NOADS", true);
                if (isInTitleScene)
                {
                    TitleManager titleManager = GameObject.Find("TitleManager").GetComponent<TitleManager>();
                    titleManager.NoADSButton.gameObject.SetActive(false);
                }
            }
            // List positions 23, 22 and 6 pair with inventory items 19, 18 and 2, each four lower,
            // the same offset the turret entries have in the list. The inventory is refreshed only
            // outside the title scene.
            if (replaceSku_2)
            {
                UpgradeItemsList[23] = 1;
                ObscuredPrefs.SetInt("UpgradeItemsList" + 23, UpgradeItemsList[23]);
                if (!isInTitleScene)
                    InventoryManager.Instance.itemList[19].Init();
            }
            if (replaceSku_3)
            {
                UpgradeItemsList[22] = 1;
                ObscuredPrefs.SetInt("UpgradeItemsList" + 22, UpgradeItemsList[22]);
                if (!isInTitleScene)
                    InventoryManager.Instance.itemList[18].Init();
            }
            if (replaceSku_4)
            {
                UpgradeItemsList[6] = 1;
                ObscuredPrefs.SetInt("UpgradeItemsList" + 6, UpgradeItemsList[6]);
                if (!isInTitleScene)
                    InventoryManager.Instance.itemList[2].Init();
            }
            // Closes the in-game purchase panel; this is skipped in the title scene, where the
            // UIManager path is not used.
            if (!isInTitleScene)
            {
                UIManager.Instance.SetInappPanel(false);
            }

            SetRestoreLoadingPanel(false);
        }
        else
        {
			UM_InAppPurchaseManager.Client.OnRestoreFinished += OnRestoreFinished;
			UM_InAppPurchaseManager.Client.RestorePurchases();
        }
    }
    /// <summary>
    /// Chooses the title or in-game restore panel from the cached scene flag.
    /// </summary>
    void SetRestoreLoadingPanel(bool tru)
    {
        if (isInTitleScene)
        {
            TitleManager titleManager = GameObject.Find("TitleManager").GetComponent<TitleManager>();
            titleManager.loadingPanel.SetRestoreLoading(tru);
        }
        else
        {
            UIManager.Instance.loadingPanel.SetRestoreLoading(tru);
        }
    }
    /// <summary>
    /// On success it applies the same grants as the Android branch of RestorePurchase and plays a
    /// coin sound; on failure it only logs. The loading panel is hidden in both cases.
    /// </summary>
    void OnRestoreFinished(UM_BaseResult result)
    {
        if (result.IsSucceeded)
        {
            Debug.Log("Restore Fnished Successfully\t\t\t*******");
            SoundManager.Instance.OnCoinRinging();

            bool replaceSku_1 = UM_InAppPurchaseManager.Client.IsProductPurchased("noads");
            bool replaceSku_2 = UM_InAppPurchaseManager.Client.IsProductPurchased("tower_buffspd");
            bool replaceSku_3 = UM_InAppPurchaseManager.Client.IsProductPurchased("tower_buffdmg");
            bool replaceSku_4 = UM_InAppPurchaseManager.Client.IsProductPurchased("tower_suicide");

            if (replaceSku_1)
            {
                Debug.Log("Restore NoAds");
                NOADS = true;
                ObscuredPrefs.SetBool("NOADS", true);
                if (isInTitleScene)
                {
                    TitleManager titleManager = GameObject.Find("TitleManager").GetComponent<TitleManager>();
                    titleManager.NoADSButton.gameObject.SetActive(false);
                }
            }
            if (replaceSku_2)
            {
                UpgradeItemsList[23] = 1;
                ObscuredPrefs.SetInt("UpgradeItemsList" + 23, UpgradeItemsList[23]);
                if (!isInTitleScene)
                    InventoryManager.Instance.itemList[19].Init();
            }
            if (replaceSku_3)
            {
                UpgradeItemsList[22] = 1;
                ObscuredPrefs.SetInt("UpgradeItemsList" + 22, UpgradeItemsList[22]);
                if (!isInTitleScene)
                    InventoryManager.Instance.itemList[18].Init();
            }
            if (replaceSku_4)
            {
                UpgradeItemsList[6] = 1;
                ObscuredPrefs.SetInt("UpgradeItemsList" + 6, UpgradeItemsList[6]);
                if (!isInTitleScene)
                    InventoryManager.Instance.itemList[2].Init();
            }
            if (!isInTitleScene)
            {
                UIManager.Instance.SetInappPanel(false);
            }
        }
        else
        {
            Debug.Log("Restore Fnished with error\t\t\t********");
        }

        SetRestoreLoadingPanel(false);
    }

    /// <summary>
    /// Checks a Google Play purchase with the receipt server before any reward is given. The
    /// package name, product id and token are packed into a JSON string and posted as a form
    /// together with os, game id and uuid.
    /// </summary>
    IEnumerator PostReceipt(UM_PurchaseResult result)
    {
        Debug.Log("영수증 검증 시작");
        string os = "android";

        // 구글 영수증 결제 정보로 payload 생성
        StringBuilder sb = new StringBuilder();
        sb.Append("{\"packageName\":\"");
        sb.Append(result.Google_PurchaseInfo.PackageName);
        sb.Append("\",\"productId\":\"");
        sb.Append(result.Google_PurchaseInfo.SKU);
        sb.Append("\",\"token\":\"");
        sb.Append(result.Google_PurchaseInfo.Token);
        sb.Append("\"}");
        string payload = sb.ToString();

        WWWForm data = new WWWForm();
        data.AddField("os", os);
        data.AddField("gameId", gameID);
        data.AddField("uuid", uuid);
        data.AddField("payload", payload);

        string url = Url;
        
        // Debug builds post to DevUrl instead of Url.
        if (Debug.isDebugBuild) url = DevUrl;

        WWW www = new WWW(url, data);
        float timer = 0;
        // Polls once per frame and gives up after about 10 seconds of summed Time.deltaTime. On
        // timeout the panel is hidden and nothing is granted.
        while (!www.isDone)
        {
            if (timer > 10.0f)
            {
                Debug.Log("시간 초과");
                SetPurchaseLoading(false);
                www.Dispose();
                yield break;
            }
            timer += Time.deltaTime;
            yield return null;
        }
        // The request has already finished by this point; this yield only suspends the coroutine
        // once more.
        yield return www;

        // result가 비탐색으로 실패했다고 나옴
        if (!string.IsNullOrEmpty(www.error) || www.text == null || !www.text.Equals("true"))
        {
            // A transport error, a missing body, or any body other than exactly "true" counts as a
            // rejected receipt: the panel is hidden and nothing is granted.
            Debug.Log("영수증 비일치");
            SetPurchaseLoading(false);
            www.Dispose();
            yield break;
        }
        Debug.Log("영수증 일치");

        // The reward is applied only here, using the index stored when the purchase began.
        SetPurchaseLoading(false);
        SuccessPurchasePakage(savedPurchaseIndex);
        www.Dispose();
    }

    /// <summary>
    /// Applies the reward for a verified purchase index, saves each changed value at once, updates
    /// the UI and reports the product to the tracker. Diamond packs add 10, 22, 35 or 50. Packages
    /// add 5 levels to chosen turret entries, or 10 levels to each of the four player stats.
    /// </summary>
    public void SuccessPurchasePakage(int index)
    {
        Debug.Log("purcahse SUCCESS\t" + returnPurchaseStringName(index));

        switch (index)
        {
            case 0:
                // NO ADS
                {
                    Instance.NOADS = true;
                    ObscuredPrefs.SetBool("NOADS", true);
                    // GameObject.Find must locate a TitleManager object, so this case needs that
                    // object in the loaded scene.
                    TitleManager titleManager = GameObject.Find("TitleManager").GetComponent<TitleManager>();
                    titleManager.NoADSButton.gameObject.SetActive(false);
                    if (tracker != null)
                    {
                        tracker.triggerInAppPurchase("noads");
                    }
                }
                break;
            case 1:
                // 다이아
                {
                    // For example, a player holding 3 diamonds has 13 after this pack.
                    DIAMOND += 10;
                    ObscuredPrefs.SetInt("DIAMOND", DIAMOND);
                    InventoryManager.Instance.SetInappDiaText();
                    if (tracker != null)
                    {
                        tracker.triggerInAppPurchase("dia_1");
                    }
                }
                break;
            case 2:
                // 다이아
                {
                    DIAMOND += 22;
                    ObscuredPrefs.SetInt("DIAMOND", DIAMOND);
                    InventoryManager.Instance.SetInappDiaText();
                    if (tracker != null)
                    {
                        tracker.triggerInAppPurchase("dia_2");
                    }
                }
                break;
            case 3:
                // 다이아
                {
                    DIAMOND += 35;
                    ObscuredPrefs.SetInt("DIAMOND", DIAMOND);
                    InventoryManager.Instance.SetInappDiaText();
                    if (tracker != null)
                    {
                        tracker.triggerInAppPurchase("dia_3");
                    }
                }
                break;
            case 4:
                // 다이아
                {
                    DIAMOND += 50;
                    ObscuredPrefs.SetInt("DIAMOND", DIAMOND);
                    InventoryManager.Instance.SetInappDiaText();
                    if (tracker != null)
                    {
                        tracker.triggerInAppPurchase("dia_4");
                    }
                }
                break;
            case 5:
                // UPGRADE
                {
                    //tower_damage
                    UpgradeItemsList[22] = 1;
                    // The entry is set to 1 rather than incremented, so buying again leaves it at
                    // 1.
                    ObscuredPrefs.SetInt("UpgradeItemsList" + 22, UpgradeItemsList[22]);
                    UIManager.Instance.SetTitleTogglePanel(1);
                    if (tracker != null)
                    {
                        tracker.triggerInAppPurchase("tower_buffdmg");
                    }
                }
                break;
            case 6:
                // UPGRADE
                {
                    //Tower_Spd
                    UpgradeItemsList[23] = 1;
                    ObscuredPrefs.SetInt("UpgradeItemsList" + 23, UpgradeItemsList[23]);
                    UIManager.Instance.SetTitleTogglePanel(1);
                    if (tracker != null)
                    {
                        tracker.triggerInAppPurchase("tower_buffspd");
                    }
                }
                break;
            case 7:
                // UPGRADE
                {
                    // Tower_Suicide
                    UpgradeItemsList[6] = 1;
                    ObscuredPrefs.SetInt("UpgradeItemsList" + 6, UpgradeItemsList[6]);
                    UIManager.Instance.SetTitleTogglePanel(0);
                    if (tracker != null)
                    {
                        tracker.triggerInAppPurchase("tower_suicide");
                    }
                }
                break;
            case 8:
                // Normal Package
                {
                    // Adds five levels to each listed turret position, so a turret at level 0
                    // becomes level 5.
                    UpgradeItemsList[4] += 5;
                    UpgradeItemsList[5] += 5;
                    UpgradeItemsList[7] += 5;
                    UpgradeItemsList[8] += 5;
                    UpgradeItemsList[9] += 5;
                    UpgradeItemsList[10] += 5;
                    UpgradeItemsList[11] += 5;
                    UpgradeItemsList[12] += 5;
                    UpgradeItemsList[13] += 5;
                    UpgradeItemsList[18] += 5;

                    ObscuredPrefs.SetInt("UpgradeItemsList" + 4, UpgradeItemsList[4]);
                    ObscuredPrefs.SetInt("UpgradeItemsList" + 5, UpgradeItemsList[5]);
                    ObscuredPrefs.SetInt("UpgradeItemsList" + 6, UpgradeItemsList[6]);
                    ObscuredPrefs.SetInt("UpgradeItemsList" + 7, UpgradeItemsList[7]);
                    ObscuredPrefs.SetInt("UpgradeItemsList" + 8, UpgradeItemsList[8]);
                    ObscuredPrefs.SetInt("UpgradeItemsList" + 9, UpgradeItemsList[9]);
                    ObscuredPrefs.SetInt("UpgradeItemsList" + 10, UpgradeItemsList[10]);
                    ObscuredPrefs.SetInt("UpgradeItemsList" + 11, UpgradeItemsList[11]);
                    ObscuredPrefs.SetInt("UpgradeItemsList" + 12, UpgradeItemsList[12]);
                    ObscuredPrefs.SetInt("UpgradeItemsList" + 13, UpgradeItemsList[13]);
                    ObscuredPrefs.SetInt("UpgradeItemsList" + 18, UpgradeItemsList[18]);

                    UIManager.Instance.SetTitleTogglePanel(0);
                    if (tracker != null)
                    {
                        tracker.triggerInAppPurchase("pakage_normal");
                    }
                }
                break;
            case 9:
                // Special Package
                {
                    // Adds five levels to a second group of turret positions and saves each one
                    // under its own key.
                    UpgradeItemsList[15] += 5;
                    UpgradeItemsList[16] += 5;
                    UpgradeItemsList[17] += 5;
                    UpgradeItemsList[19] += 5;
                    UpgradeItemsList[20] += 5;
                    UpgradeItemsList[21] += 5;
                    ObscuredPrefs.SetInt("UpgradeItemsList" + 15, UpgradeItemsList[15]);
                    ObscuredPrefs.SetInt("UpgradeItemsList" + 16, UpgradeItemsList[16]);
                    ObscuredPrefs.SetInt("UpgradeItemsList" + 17, UpgradeItemsList[17]);
                    ObscuredPrefs.SetInt("UpgradeItemsList" + 19, UpgradeItemsList[19]);
                    ObscuredPrefs.SetInt("UpgradeItemsList" + 20, UpgradeItemsList[20]);
                    ObscuredPrefs.SetInt("UpgradeItemsList" + 21, UpgradeItemsList[21]);
                    UIManager.Instance.SetTitleTogglePanel(1);
                    if (tracker != null)
                    {
                        tracker.triggerInAppPurchase("pakage_special");
                    }
                }
                break;
            case 10:
                // UserOder Package
                {
                    // Raises each of the four player stats by ten, so HP level 1 becomes 11.
                    UpgradeItemsList[0] += 10;
                    UpgradeItemsList[1] += 10;
                    UpgradeItemsList[2] += 10;
                    UpgradeItemsList[3] += 10;
                    ObscuredPrefs.SetInt("UpgradeItemsList" + 0, UpgradeItemsList[0]);
                    ObscuredPrefs.SetInt("UpgradeItemsList" + 1, UpgradeItemsList[1]);
                    ObscuredPrefs.SetInt("UpgradeItemsList" + 2, UpgradeItemsList[2]);
                    ObscuredPrefs.SetInt("UpgradeItemsList" + 3, UpgradeItemsList[3]);
                    UIManager.Instance.SetTitleTogglePanel(2);
                    if (tracker != null)
                    {
                        tracker.triggerInAppPurchase("pakage_user");
                    }
                }
                break;
        }
        // Index 0 needs no further UI. Diamond packs refresh the diamond text and close the panel.
        // Every other index, unknown ones included, resets the inventory and package texts.
        if (index == 0) { }
        else if (index == 1 || index == 2 || index == 3 || index == 4)
        {
            UIManager.Instance.SetTitleDiamondText();
            UIManager.Instance.SetInappPanel(false);
        }
        else
        {
            InventoryManager.Instance.ResetOnPurchase();
            InventoryManager.Instance.SetAllPakageTexts();
            UIManager.Instance.SetInappPanel(false);
        }

        // Writes the pending prefs to disk now, so the grant does not wait for quit.
        ObscuredPrefs.Save();
        SoundManager.Instance.OnCoinRinging();
    }
}
