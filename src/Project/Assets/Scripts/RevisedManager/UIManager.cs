/*
 * Drives the game's screen-space UI through three states (title, in-game and result) by switching
 * between entries of the panels array when static GameManager events fire. Awake subscribes the
 * handlers, and Start runs Init and then fires GameManager.OnSceneWasLoaded itself, so the first
 * title screen appears through the same SetUIStats path that a later reset uses. During play, a
 * coroutine polls StageManager every tenth of a second to tween the mana and HP bars, while the
 * drag cursor and the energy-cost overlay are placed from screen coordinates. Many transitions are
 * DOTween animations that are killed before they restart, so repeated calls do not stack. The
 * result screen computes a randomly multiplied reward, passes it to ADManager, and after a
 * rewarded ad drops coin bodies with 2D physics.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;
using SA.Common.Pattern;
/// <summary>
/// This Manager calls all object in scene to synchronize
/// </summary>
public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Static reference assigned in Awake. If a second instance ran Awake, it would overwrite this
    /// reference.
    /// </summary>
    public static UIManager Instance;
    public Camera mainCamera;
    /// <summary>
    /// Static, so it is shared across instances. Set to TITLE, INGAME or ENDING when the matching
    /// panel routine shows its panel.
    /// </summary>
    public static CurrentSceneStats currentSceneStats;
    public LoadingPanel loadingPanel;
    /// <summary>
    /// Filled in Awake by a scene lookup when it is not already assigned. The rest of the class
    /// reaches the inventory through InventoryManager.Instance instead.
    /// </summary>
    InventoryManager InvenManager;

    /// <summary>
    /// SetUIStats treats index 0 as title, 1 as in-game and 2 as result, so at least three entries
    /// are expected. Init deactivates every entry.
    /// </summary>
    public UIPanels[] panels;
    public RectTransform mainCanvas;

    //START : Title
    [Header("Title")]
    public Transform Title_SelectStagePanel;
    public Text Title_GoldText;
    public Text Title_DiamondText;
    public Text Title_TopStageText;
    public Transform Title_LeftArrow;
    public Transform Title_RightArrow;

    public RectTransform Title_BigPanel;
    /// <summary>
    /// SetTitleTogglePanel loops over Title_TogglePanels.Length and indexes this array with the
    /// same i, so it needs at least that many entries.
    /// </summary>
    public RectTransform[] Title_ToggleButtons;
    public ScrollRect Title_ScrollRect;
    public UIPanels[] Title_TogglePanels;
    public RectTransform Title_AllMaskingGrid;
    /// <summary>
    /// The chosen tab's child becomes the ScrollRect content and is reset to the origin, so each
    /// tab needs a matching entry here.
    /// </summary>
    public RectTransform[] Title_AllMaskingGridChilds;
    /// <summary>
    /// SetCastlePreviewPanel uses only entries 0 and 1 and always shows exactly one of them.
    /// </summary>
    public RectTransform[] Title_ToggleEquipOrCastlePanels;
    public RectTransform Title_CastleImage;
    public RectTransform Title_FireImage;

    public RectTransform Title_UpInfoPanelBackGround;
    public RectTransform Title_DownButtonBackGround;
    public Image Title_ToggleBackgroundImage;

    public RectTransform Title_YouGotNoTurret;
    /// <summary>
    /// Indexed by the tab index in SetTitleTogglePanel to tint the tab background, so it needs an
    /// entry for each tab.
    /// </summary>
    public Color[] BackGroundColors;

    public RectTransform Title_RateUsPanel;
    public TutoDrag Title_TutoFinger;

    public UIPanels Title_InappPanel;
    public Image Title_InappBG;
    public Image Title_InappBox;
    public Image Title_InappBlockPanel;
    public RectTransform Title_Inapp_BackButton;
    public RectTransform Title_Inapp_RestoreButton;

    [Header("Title_INFO")]
    public UIPanels Title_UpgradePanel;
    public Image Title_InfoBG;
    public RectTransform Title_InfoBox;
    /// <summary>
    /// Set by DoMoreStrong just before a scene reset, so the next title load opens the in-app
    /// panel. SetInappPanel clears it again.
    /// </summary>
    public bool isMoreStrong;
    //END : Title

    //START : IN_GAME
    [Header("IN_GAME")]
    public RectTransform CursorObject;
    public Image cursorTurretHead;
    public Image cursorTurretBody;
    /// <summary>
    /// Holds the exact enumerator that OnStartGame starts, so OnGameFinished can stop that same
    /// run. It is replaced with a fresh enumerator on each start.
    /// </summary>
    private IEnumerator EnergyGageCoroutine;
    public Image EnergyMinusAmountImage;
    /// <summary>
    /// The three fields below are cached once in Init from the overlay's width.
    /// SetIngameCursorPosition uses them to slide the overlay to the edge of the mana fill.
    /// </summary>
    private RectTransform EnergyRectPos;
    private float EnergyMinusWidthMAX;
    private float halfMinusWidth;
    public Image EnergyFillProgress;
    public Text EnergyFillText;
    public Image HPFillProgress;
    public Text HPFillText;
    public RectTransform Ingame_ColumnBox;
    public Button Ingame_PauseButton;

    public Text Ingame_BOSS_NameText;
    public Image Ingame_BOSS_HPProgressBar;
    public RectTransform Ingame_BOSS_HPProgressObjects;
    public UIPanels Ingame_CreditPanel;
    public RectTransform Ingame_Skilltap;
    public Transform Ingame_SkilltapButton;
    public Transform Ingame_SkilltapArrow;
    public TutoDrag Ingame_TutoObject;

    [Header("INGAME_MINIMAP")]
    public Text RemainEnemyText;
    public Text EnergyDurationText;
    public Text HpDurationText;
    public Text InGame_GoldText;
    public Text InGame_DiamondText;
    public Text InGame_StageText;
    public UIPanels InGame_PausePanel;
    /// <summary>
    /// Each pair is indexed 1 when the matching SoundManager mute flag is true. For particleOnOff,
    /// index 1 means particles are on rather than muted.
    /// </summary>
    public Sprite[] sfxOnOff;
    public Sprite[] bgmOnOff;
    public Sprite[] particleOnOff;
    public Image sfxButton;
    public Image bgmButton;
    public Image ParticleButton;
    public BoxCollider2D successBoxCollider;
    public BoxCollider2D failedBoxCollider;
    /// <summary>
    /// Parallel arrays. Panel_ResultLoaded loops by DropCoinsRig.Length and RewardCallBack by
    /// DropCoins.Length, while both index all three, so their lengths must match.
    /// </summary>
    public RectTransform[] DropCoins;
    public CircleCollider2D[] dropCoinsColliders;
    public Rigidbody2D[] DropCoinsRig;
    /// <summary>
    /// Indexed by dropstoneCount, which is 0, 1 or 2, so three sprites are needed.
    /// </summary>
    public Sprite[] Result_345Images;
    public Button[] result_Buttons;
    //END : IN_GAME

    //START : RESULT PANEL
    [Header("RESULT PANEL")]
    float buttonDefaultPos = -886f;
    float buttonSelectedPos = -846f;
    /// <summary>
    /// Anchored X values for the skill tab. -5 is the rest position that goes with skillTapIsOn
    /// being false, and toggling slides it to -750 and back.
    /// </summary>
    float skilltapOutPos = -750f;
    float skilltapInPos = -5f;

    public Image Result_Background;
    public RectTransform Result_AchiveButton;
    public RectTransform Result_LeaderBoardButton;
    public RectTransform Result_Success_LeftBar;
    public RectTransform Result_Success_RightBar;
    public UIPanels OnSuccessPanel;
    public UIPanels OnFailedPanel;
    public RectTransform Result_SuccessBigBackground;
    public RectTransform Result_FailedBigBackground;
    public RectTransform Result_StoneGroundImage;
    public RectTransform Result_MoreStrongButton;
    public RectTransform Result_SuccessADSButton;
    public RectTransform Result_FailedADSButton;

    public RectTransform Result_PercentBadge;

    public Image Result_Success345Image;
    public Image Result_Failed345Image;

    /// <summary>
    /// Dark grey tint applied to an ad button once it can no longer be pressed.
    /// </summary>
    Color adsButtonOutColor = new Color(0.3f, 0.3f, 0.3f, 1f);

    public Sprite[] coinImages;
    public Image Result_SuccessCoinImage;
    public Text Result_SuccessCoinText;
    public Text Result_SuccessADSCoinText;
    public Text Result_SuccessDiaText;
    public Text Result_SuccessStageText;
    public Image Result_FailedCoinImage;
    public Text Result_FailedCoinText;
    public Text Result_FailedADSCoinText;
    public Text Result_FailedDiaText;
    public Text Result_FailedStageText;
    public Image Result_InappOnFailed;

    /// <summary>
    /// Parallel with stoneRigs. The failure branch indexes both with DropStones.Length.
    /// </summary>
    public RectTransform[] DropStones;
    public Rigidbody2D[] stoneRigs;
    //END : RESULT PANEL

    public static float canvasWidth;
    public static float canvasHeight;
    /// <summary>
    /// When true, the result coin sprite uses coinImages[1] and the "YOU GOT" text shows the
    /// current boss's GoldCost instead of the stage gold. OnStartGame clears it.
    /// </summary>
    public bool SetDiaImage;
    bool skillTapIsOn;

    /// <summary>
    /// Awake runs once per object, so these six handlers are added once. OnDisable removes the same
    /// six.
    /// </summary>
    void Awake()
    {
        Instance = this;

        if (InvenManager == null)
        {
            // The lookup is by the exact scene object name, so renaming that object in the scene
            // breaks it.
            InvenManager = GameObject.Find("InventoryManager").GetComponent<InventoryManager>();
        }
        // Scene load and reset lead to SetUIStats(0), which shows the title. Start and next level
        // lead to SetUIStats(1), which shows the in-game panel.
        GameManager.OnSceneWasLoaded += OnSceneLoaded; //Scene Event
        GameManager.OnStartGame += OnStartGame; //Scene Event
        GameManager.OnGameFinished += OnGameFinished;   //State Event
        GameManager.OnSceneReset += OnSceneReset;   //Scene Event
        GameManager.OnPlayerNextLevel += OnPlayerNextLevel; //Next Stage Event
        GameManager.OnDelayFinishStarted += OnDelayFinishStarted;   //State Event
    }

    void OnDisable()
    {
        GameManager.OnSceneWasLoaded -= OnSceneLoaded; //Scene Event
        GameManager.OnStartGame -= OnStartGame; //Scene Event
        GameManager.OnGameFinished -= OnGameFinished;   //State Event
        GameManager.OnSceneReset -= OnSceneReset;   //Scene Event
        GameManager.OnPlayerNextLevel -= OnPlayerNextLevel; //Next Stage Event
        GameManager.OnDelayFinishStarted -= OnDelayFinishStarted;   //State Event
    }

    /// <summary>
    /// Creates the gauge enumerator up front, so EnergyGageCoroutine is already assigned before any
    /// OnGameFinished call reaches StopCoroutine.
    /// </summary>
    void Init()
    {
        EnergyGageCoroutine = StartCheckGage(); //Gage Coroutine
        for (int i = 0; i < panels.Length; i++) //UIPanel Init
        {
            // Hides every panel so that only the one SetUIStats activates afterwards is visible.
            panels[i].DoDeactive();
        }
        EnergyRectPos = EnergyMinusAmountImage.GetComponent<RectTransform>();   //Rect Position
        EnergyMinusWidthMAX = EnergyRectPos.rect.width;
        // Example: a 200-unit-wide overlay gives halfMinusWidth = 100 - 2.5 = 97.5.
        // SetIngameCursorPosition subtracts this from width × fill to find the overlay's X.
        halfMinusWidth = EnergyMinusWidthMAX * 0.5f - 2.5f;

        // Selects the first title tab. That call also plays the button click sound.
        SetTitleTogglePanel(0); //TitleToggle
    }

    /// <summary>
    /// Sets the flag, then raises OnSceneReset, which leads through SetUIStats(0) to
    /// Panel_TitleLoaded. That method sees the flag and opens the in-app panel.
    /// </summary>
    public void DoMoreStrong()
    {
        isMoreStrong = true;
        ResetScene();
    }

    // Use this for initialization
    void Start()
    {
        Init();
        // Invokes the static delegate directly. OnSceneLoaded is among its subscribers because
        // Awake added it.
        GameManager.OnSceneWasLoaded();
        // Read here and used only by SetIngameCursorPosition, which runs during play, after Start.
        canvasWidth = mainCanvas.sizeDelta.x;
        canvasHeight = mainCanvas.sizeDelta.y;
    }

    /// <summary>
    /// Method registered by GameManager OnSceneWasLoaded
    /// </summary>
    void OnSceneLoaded()
    {
        SetUIStats(0);

        loadingPanel.OnSceneJoined();
    }
    /// <summary>
    /// Method registered by GameManager OnStartGame
    /// </summary>
    void OnStartGame() //Start Play
    {
        // Zeroes the per-stage gold before SetIngameGoldText draws it, so the in-game counter
        // starts at 0.
        DataManager.Instance.GetOnStageGold = 0;
        ADManager.Instance.SpawnBanner();
        // Shows the in-game panel. Its load routine places the camera and the gauge column for the
        // current ad setting.
        SetUIStats(1);
        SetOffDurationText();
        SetIngameGoldText();
        SetIngameDiaText();
        SetStageText();
        SetOffIngameCursorPos();
        // Besides hiding the pause panel, this restores Time.timeScale to 1, closes the credit
        // panel and refreshes the toggle sprites.
        SetPause(false);
        SetYouGotNoTurretImage(false);

        Ingame_PauseButton.enabled = true;
        Instance.SetDiaImage = false;

        ResetSkillTap();

        // A new enumerator is created each start. StartCheckGage re-reads MAX_MANA and MAX_HP when
        // it begins, so per-stage maximums are picked up.
        StageManager.Instance.ChargingMana();
        EnergyGageCoroutine = StartCheckGage();
        StartCoroutine(EnergyGageCoroutine);
    }

    /// <summary>
    /// Returns the skill tab to X = -5 with the arrow unrotated, matching skillTapIsOn = false, so
    /// the next SetIngameSkilltap slides it out.
    /// </summary>
    void ResetSkillTap()
    {
        //SkillTap Reset
        Ingame_SkilltapButton.gameObject.SetActive(true);
        Ingame_Skilltap.anchoredPosition = new Vector2(skilltapInPos, Ingame_Skilltap.anchoredPosition.y);
        Ingame_SkilltapArrow.rotation = Quaternion.Euler(0f, 0f, 0f);
        skillTapIsOn = false;
    }
    /// <summary>
    /// Method registered by GameManager OnDelayFinishStarted
    /// </summary>
    void OnDelayFinishStarted()	//End Play
    {
        // The pause button and skill tab button are switched off for the ending delay, before the
        // result arrives.
        Ingame_PauseButton.enabled = false;
        Ingame_SkilltapButton.gameObject.SetActive(false);
        if (StageManager.isBossStage)
        {
            SetBossProgressUI(false);
        }
    }
    /// <summary>
    /// Method registered by GameManager OnGameFinished
    /// </summary>
    void OnGameFinished() //End Play Result
    {
        // Stops the polling. The bars keep whatever values their last tweens reached.
        StopCoroutine(EnergyGageCoroutine);
    }

    /// <summary>
    /// Method registered by GameManager OnSceneReset
    /// </summary>
    void OnSceneReset() //Scene Reset
    {
        SetUIStats(0);
    }
    /// <summary>
    /// Method registered by GameManager OnPlayerNextLevel
    /// </summary>
    void OnPlayerNextLevel() //Next Stage
    {
        SetUIStats(1);
    }

    /// <summary>
    /// Plays the click sound and raises OnSceneReset, whose handler here shows the title panel.
    /// </summary>
    public void ResetScene()
    {
        SoundManager.Instance.OnButtonClicked();
        GameManager.OnSceneReset();
    }

    /// <summary>
    /// Activates panels[index] and runs its load routine with true. Every other panel that is still
    /// active in the hierarchy gets its routine with false, which animates it out. Example:
    /// SetUIStats(2) during play reaches i = 1 first, starting the in-game panel's one-second exit,
    /// then at i = 2 shows the result. An index with no case activates nothing, but other active
    /// panels still get their false routine.
    /// </summary>
    public void SetUIStats(int index)
    {
        for (int i = 0; i < panels.Length; i++)
        {
            if (i == index)
            {
                switch (index)
                {
                    case 0:
                        panels[0].DoActive();
                        Panel_TitleLoaded(true);
                        break;
                    case 1:
                        panels[1].DoActive();
                        Panel_InGameLoaded(true);
                        break;
                    case 2:
                        panels[2].DoActive();
                        // Moves the in-game panel to the first sibling slot, so it draws beneath
                        // the result panel while it winds down.
                        panels[1].transform.SetAsFirstSibling();  //First  
                        Panel_ResultLoaded(true);
                        break;
                }
            }
            else if (panels[i].gameObject.activeInHierarchy)
            {
                if (i == 0)
                {
                    // The title's false routine only closes the info panel. It does not deactivate
                    // panels[0].
                    Panel_TitleLoaded(false);
                }
                else if (i == 1)
                {
                    Panel_InGameLoaded(false);
                }
                else if (i == 2)//Result
                {
                    Panel_ResultLoaded(false);
                }
            }
        }
    }

    /// <summary>
    /// Always closes the info panel first, which also plays a click sound. On true it opens the
    /// in-app panel if flagged, resets the inventory, hides the banner and refreshes the texts. It
    /// then snaps each element to an off-screen start and tweens it in with staggered delays.
    /// </summary>
    void Panel_TitleLoaded(bool tru)
    {
        SetInfoPanel(false);  //make infoBox false

        if (tru)
        {
            if (isMoreStrong)
            {
                SetInappPanel(true);
            }

            InventoryManager.Instance.doResetAll();
            ADManager.Instance.SetHide();
            currentSceneStats = CurrentSceneStats.TITLE;
            SetYouGotNoTurretImage(false);
            SetTitleStageText();
            SetTitleGoldText();
            SetTitleDiamondText();
            // Setting the start positions before tweening makes the entry always begin from the
            // same place, even when an earlier entry was cut short. The gold text finishes last,
            // at 0.5 s delay + 1 s.
            Title_DownButtonBackGround.anchoredPosition = new Vector2(Title_DownButtonBackGround.anchoredPosition.x, -170f);
            Title_UpInfoPanelBackGround.anchoredPosition = new Vector2(-1500f, Title_UpInfoPanelBackGround.anchoredPosition.y);
            Title_DiamondText.rectTransform.anchoredPosition = new Vector2(120f, Title_DiamondText.rectTransform.anchoredPosition.y);
            Title_GoldText.rectTransform.anchoredPosition = new Vector2(250f, Title_GoldText.rectTransform.anchoredPosition.y);
            Title_DownButtonBackGround.DOAnchorPosY(170f, 0.7f).SetDelay(0.5f).SetEase(Ease.OutSine);
            Title_UpInfoPanelBackGround.DOAnchorPosX(0f, 0.7f).SetDelay(0.3f).SetEase(Ease.OutBack);
            Title_DiamondText.rectTransform.DOAnchorPosX(-20f, 0.7f).SetDelay(0.1f).SetEase(Ease.OutQuad);
            Title_GoldText.rectTransform.DOAnchorPosX(-50f, 1f).SetDelay(0.5f).SetEase(Ease.OutBack);
            // The finger appears only while the tutorial has not been marked as shown.
            SetTitleTutoObject(!(bool)DataManager.Instance.showedTutorial);
            // Counts down toward the rate-us prompt once per title load.
            ShowedRateUsCount();
        }
    }

    /// <summary>
    /// Kills the running pop before resetting the scale to 1.3, so rapid repeated calls restart the
    /// pop instead of fighting it.
    /// </summary>
    public void SetTitleStageText()
    {
        Title_TopStageText.transform.DOKill();
        Title_TopStageText.gameObject.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
        Title_TopStageText.transform.DOScale(Vector3.one, 0.3f);

        // The stored index is zero-based. Example: index 0 shows "STAGE 1" with the left arrow
        // hidden. With MyBestStage 3, the right arrow shows for displayed stages 1 to 3 and hides
        // at 4.
        int levelIndex = (int)DataManager.CurrentStageLevelIndex + 1;
        Title_TopStageText.text = $"STAGE <color=#FFB300FF>{levelIndex}</color>";
        bool leftArrowEnable = levelIndex > 1;
        bool rightArrowEnable = levelIndex <= (int)DataManager.MyBestStage;

        Title_LeftArrow.gameObject.SetActive(leftArrowEnable);
        Title_RightArrow.gameObject.SetActive(rightArrowEnable);
    }

    public void Panel_TitleSelectStage(bool tru)
    {
        Title_SelectStagePanel.gameObject.SetActive(tru);
    }

    /// <summary>
    /// On true, finds the first equipped deck slot for the tutorial, falling back to slot 0 if none
    /// is equipped. Then it positions the gauge column and camera by ad setting: NOADS gives column
    /// Y 0 and camera Y 5, otherwise column Y 160 and camera Y 3.5.
    /// </summary>
    void Panel_InGameLoaded(bool tru)
    {
        if (tru)
        {
            ADManager.Instance.SetShow();
            Panel_TitleLoaded(false);   //Menu Off
            if (!(bool)DataManager.Instance.showedTutorial)
            {
                int index = 0;
                for (int i = 0; i < StageManager.Instance.deckList.Length; i++)
                {
                    if (StageManager.Instance.deckList[i].HasEquiped)
                    {
                        index = i;
                        break;
                    }
                }
                SetIngameTutoObject(index, true);
            }
            currentSceneStats = CurrentSceneStats.INGAME;
            bool noAD = DataManager.Instance.NOADS;
            float gageYPos = (noAD) ? 0 : 160;
            Ingame_ColumnBox.anchoredPosition = new Vector2(0f, gageYPos);
            float yPos = noAD ? 5f : 3.5f;
            mainCamera.transform.position = new Vector3(4f, yPos, -10f);
        }
        else
        {
            // The rotation tween lasts one second and deactivates the panel on completion, so the
            // panel stays visible for that second.
            panels[1].gameObject.transform.DORotate(Vector3.zero, 1f).OnComplete(() =>
            {
                panels[1].DoDeactive();
            });
        }
    }

    /// <summary>
    /// Both result colliders are switched off first. The branch for this result then enables only
    /// its own collider, and leaving the result screen keeps both off.
    /// </summary>
    void Panel_ResultLoaded(bool tru)
    {
        successBoxCollider.enabled = false;
        failedBoxCollider.enabled = false;

        if (tru)
        {
            // Parks each coin as a static body 2000 units up with its collider off, so nothing
            // falls until RewardCallBack makes the coins dynamic.
            for (int i = 0; i < DropCoinsRig.Length; i++)
            {
                dropCoinsColliders[i].enabled = false;
                DropCoinsRig[i].bodyType = RigidbodyType2D.Static;
                DropCoins[i].anchoredPosition = new Vector2(0, 2000);
            }

            ADManager.Instance.SetHide();
            SetResultButtons(false);
            // A zero-length fade snaps alpha to 0, and the next line fades it up to 1 over a
            // second.
            Result_Background.DOFade(0f, 0f);
            Result_Background.DOFade(1f, 1f);
            currentSceneStats = CurrentSceneStats.ENDING;
            var isClear = StageManager.GameClear;
            if (isClear)
            {
                OnSuccessPanel.DoActive();
                OnFailedPanel.DoDeactive();
                successBoxCollider.enabled = true;
            }
            else
            {
                OnFailedPanel.DoActive();
                OnSuccessPanel.DoDeactive();
                failedBoxCollider.enabled = true;
            }
            // Puts the dim background first among its siblings, so it draws behind the result
            // content.
            Result_Background.rectTransform.SetAsFirstSibling();

            // Gold earned this stage is the current gold minus the gold recorded at stage start.
            int gettedGold = (int)DataManager.GOLD - (int)DataManager.Instance.StartGold;
            // The roll is 0–99. A roll of 0–69 gives ×3 with sprite 0, 70–84 gives ×4 with sprite
            // 1, and 85–99 gives ×5 with sprite 2, because the first test already takes everything
            // below 70. Example: 120 gold and a roll of 77 give 480.
            int randomBonus = Random.Range(0, 100);
            int dropstoneCount = 0;
            if (randomBonus < 70)
            {
                gettedGold *= 3;
                dropstoneCount = 0;
            }
            else if (randomBonus > 60 && randomBonus < 85)
            {
                gettedGold *= 4;
                dropstoneCount = 1;
            }
            else
            {
                gettedGold *= 5;
                dropstoneCount = 2;
            }
            // ADManager keeps the multiplied amount, and RewardCallBack later prints it from
            // there.
            ADManager.Instance.getedCoin = gettedGold;
            //SET POSITIONS//
            var OffPositionY = 1600f;
            float DisolvePosY = 0f;

            // Zero gold stays zero after multiplying. The ad text then reads "NO :P" and the ad
            // button is greyed out and disabled.
            bool noMoneyToGet = gettedGold == 0;

            // "N0" adds digit grouping for the current culture, for example 4800 becomes "4,800"
            // in en-US.
            string ads_coin_text = noMoneyToGet ? "NO :P" : $"<color=#FFCE00FF>GET</color>  <size=80>{gettedGold.ToString("N0")}</size>";

            // The same coin and diamond strings feed both the success and failure layouts.
            var success_coin_text = $"YOU GOT {(SetDiaImage ? StageManager.currentBoss.GoldCost.ToString("N0") : DataManager.Instance.GetOnStageGold.ToString("N0"))}";
            var success_dia_text = $"{DataManager.DIAMOND.ToString("N0")}";
            SetResultCoinImage();

            if (isClear)
            {
                if (noMoneyToGet)
                {
                    SetADSButtonsIfNoReturnMoney(true);
                }
                else
                {
                    SetADSButtons(true, false);
                }
                Result_SuccessBigBackground.anchoredPosition = new Vector2(Result_SuccessBigBackground.anchoredPosition.x, OffPositionY);
                Result_SuccessBigBackground.DOAnchorPosY(DisolvePosY, 1f).SetEase(Ease.OutBounce).OnComplete(() =>
                {
                    SetResultButtons(true);
                });
                // The same dropstoneCount that chose the multiplier picks the sprite shown next to
                // the ad button.
                Result_Success345Image.sprite = Result_345Images[dropstoneCount];
                Result_Success345Image.SetNativeSize();

                Result_SuccessCoinText.text = success_coin_text;
                Result_SuccessDiaText.text = success_dia_text;
                Result_SuccessADSCoinText.text = ads_coin_text;
                // Success prints CurrentStageLevelIndex unchanged, while the failure branch below
                // adds one.
                Result_SuccessStageText.text = $"STAGE <color=#01BED9FF>{DataManager.CurrentStageLevelIndex}</color>";
            }
            else
            {
                if (noMoneyToGet)
                {
                    SetADSButtonsIfNoReturnMoney(false);
                }
                else
                {
                    SetADSButtons(false, false);
                }
                Result_Failed345Image.sprite = Result_345Images[dropstoneCount];
                Result_Failed345Image.SetNativeSize();

                Result_FailedCoinText.text = success_coin_text;
                Result_FailedDiaText.text = success_dia_text;
                Result_FailedADSCoinText.text = ads_coin_text;
                Result_FailedStageText.text = $"STAGE <color=#FBB03BFF>{(DataManager.CurrentStageLevelIndex + 1)}</color>";
                // Each stone's Y is 1500 plus a random offset of ±150, and the stone stays
                // kinematic so it hangs still until the panel lands.
                for (int i = 0; i < DropStones.Length; i++)
                {
                    var xPos = Random.Range(-150f, 150f);
                    DropStones[i].anchoredPosition = new Vector2(DropStones[i].anchoredPosition.x, 1500f + xPos);
                    stoneRigs[i].isKinematic = true;
                }
                Result_FailedBigBackground.anchoredPosition = new Vector2(Result_FailedBigBackground.anchoredPosition.x, OffPositionY);
                Result_FailedBigBackground.DOAnchorPosY(DisolvePosY, 1f).SetEase(Ease.OutBounce).OnComplete(() =>
                {
                    // Once the failure panel has bounced into place, the stones turn dynamic and
                    // get a random torque of 50–150, so they fall and spin. Then the buttons
                    // unlock.
                    for (int i = 0; i < stoneRigs.Length; i++)
                    {
                        stoneRigs[i].isKinematic = false;
                        stoneRigs[i].AddTorque(Random.Range(50f, 150f));
                    }
                    SetResultButtons(true);
                });
                Result_StoneGroundImage.anchoredPosition = new Vector2(Result_StoneGroundImage.anchoredPosition.x, -500);
                Result_StoneGroundImage.DOAnchorPosY(0f, 0.3f).SetDelay(0.5f).SetEase(Ease.Linear);
                Result_MoreStrongButton.anchoredPosition = new Vector2(600f, Result_MoreStrongButton.anchoredPosition.y);
                Result_MoreStrongButton.DOAnchorPosX(0f, 0.7f).SetDelay(0.5f).SetEase(Ease.OutSine);
            }

            // Each bar that is active collapses to height 0, then grows to 2136 over 0.7 s. Bars
            // under an inactive panel are skipped.
            var sizeDelta_Off = new Vector2(108, 0f);
            if (Result_Success_LeftBar.gameObject.activeInHierarchy)
            {
                Result_Success_LeftBar.sizeDelta = sizeDelta_Off;
            }
            if (Result_Success_RightBar.gameObject.activeInHierarchy)
            {
                Result_Success_RightBar.sizeDelta = sizeDelta_Off;
            }
            var sizeDelta_On = new Vector2(108, 2136f);
            if (Result_Success_LeftBar.gameObject.activeInHierarchy)
            {
                Result_Success_LeftBar.DOSizeDelta(sizeDelta_On, 0.7f);
            }
            if (Result_Success_RightBar.gameObject.activeInHierarchy)
            {
                Result_Success_RightBar.DOSizeDelta(sizeDelta_On, 0.7f);
            }
            // The in-app image shows only on failure.
            Result_InappOnFailed.enabled = !isClear;

            // Each button starts off-screen and slides in. The leaderboard button and badge start
            // after 0.7 s, the achievement button after 0.9 s.
            Result_AchiveButton.anchoredPosition = new Vector2(-532f, Result_AchiveButton.anchoredPosition.y);
            Result_AchiveButton.DOAnchorPosX(78f, 0.6f).SetDelay(0.9f).SetEase(Ease.OutBack);

            Result_LeaderBoardButton.anchoredPosition = new Vector2(-340f, Result_LeaderBoardButton.anchoredPosition.y);
            Result_LeaderBoardButton.DOAnchorPosX(270f, 0.6f).SetDelay(0.7f).SetEase(Ease.OutBack);

            Result_PercentBadge.anchoredPosition = new Vector2(200f, Result_PercentBadge.anchoredPosition.y);
            Result_PercentBadge.DOAnchorPosX(-200f, 0.6f).SetDelay(0.7f).SetEase(Ease.OutBack);
        }
        else
        {
            // On exit the coins are frozen as kinematic and parked 5000 units up, out of view.
            for (int i = 0; i < DropCoinsRig.Length; i++)
            {
                DropCoinsRig[i].isKinematic = true;
                dropCoinsColliders[i].enabled = false;
                DropCoins[i].anchoredPosition = new Vector2(0f, 5000f);
            }
            SetResultButtons(false);

            // Kills any running entry tweens, so the exit tweens below start from the current
            // state instead of fighting them.
            Result_AchiveButton.DOKill();
            Result_LeaderBoardButton.DOKill();
            Result_PercentBadge.DOKill();
            Result_Success_LeftBar.DOKill();
            Result_Success_RightBar.DOKill();
            Result_Background.DOKill();

            if (Result_StoneGroundImage.gameObject.activeInHierarchy)
            {
                Result_StoneGroundImage.DOKill();
            }
            if (Result_Success_RightBar.gameObject.activeInHierarchy)
            {
                Result_Success_RightBar.DOKill();
            }

            Result_PercentBadge.DOAnchorPosX(200, 0.3f).SetEase(Ease.InBack);
            // Forces alpha to 1 before fading out over a second, so the fade is complete even if
            // the entry fade was interrupted.
            Result_Background.color = new Color(Result_Background.color.r, Result_Background.color.g, Result_Background.color.b, 1);
            Result_Background.DOFade(0f, 1f);

            Result_LeaderBoardButton.DOAnchorPosX(-340f, 0.4f).SetEase(Ease.InBack).SetDelay(0.2f);
            Result_AchiveButton.DOAnchorPosX(-532f, 0.4f).SetEase(Ease.InBack);

            // panels[2] is deactivated in the completion callback of whichever big background is
            // active. If neither is active, panels[2] stays active.
            if (Result_SuccessBigBackground.gameObject.activeInHierarchy)
            {
                Result_SuccessBigBackground.DOKill();
                Result_SuccessBigBackground.DOAnchorPosY(2000f, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
                {
                    panels[2].DoDeactive();
                    OnSuccessPanel.DoDeactive();
                });
            }
            if (Result_FailedBigBackground.gameObject.activeInHierarchy)
            {
                Result_FailedBigBackground.DOKill();
                Result_FailedBigBackground.DOAnchorPosY(2000f, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
                {
                    panels[2].DoDeactive();
                    OnFailedPanel.DoDeactive();
                });
            }
            if (Result_StoneGroundImage.gameObject.activeInHierarchy)
            {
                Result_StoneGroundImage.DOAnchorPosY(-600f, 0.5f).SetEase(Ease.InBack);
            }
            if (Result_MoreStrongButton.gameObject.activeInHierarchy)
            {
                Result_MoreStrongButton.DOAnchorPosX(500f, 0.5f).SetEase(Ease.InBack);
            }
            var sizeDelta_Off = new Vector2(108, 0f);
            if (Result_Success_LeftBar.gameObject.activeInHierarchy)
            {
                Result_Success_LeftBar.DOSizeDelta(sizeDelta_Off, 0.7f);
            }
            if (Result_Success_RightBar.gameObject.activeInHierarchy)
            {
                Result_Success_RightBar.DOSizeDelta(sizeDelta_Off, 0.7f);
            }
        }
    }

    /// <summary>
    /// Toggles the Button components. They stay off while the result panel animates in and turn on
    /// when the big background lands.
    /// </summary>
    void SetResultButtons(bool tru)
    {
        for (int i = 0; i < result_Buttons.Length; i++)
        {
            result_Buttons[i].enabled = tru;
        }
    }

    /// <summary>
    /// Polls StageManager every 0.1 s. Each fill tweens over that same 0.1 s, so the bar moves
    /// smoothly toward current / max, for example 30 / 120 gives 0.25 and the text "30 / 120". A
    /// maximum still at 0 is re-read every tick until StageManager sets it.
    /// </summary>
    IEnumerator StartCheckGage()
    {
        float maxMana = StageManager.Instance.MAX_MANA;
        float maxHP = StageManager.Instance.MAX_HP;
        // One WaitForSeconds is reused for every tick, so the loop does not allocate a new one
        // each time.
        WaitForSeconds WFS_time = new WaitForSeconds(0.1f);
        // Resets the bars' anchored positions at the start of each run, clearing any leftover
        // offset from an earlier shake.
        EnergyFillProgress.rectTransform.anchoredPosition = Vector2.zero;
        HPFillProgress.rectTransform.anchoredPosition = Vector2.zero;
        EnergyMinusAmountImage.rectTransform.anchoredPosition = new Vector2(2, 0);

        while (true)
        {
            if (maxMana == 0)
            {
                maxMana = StageManager.Instance.MAX_MANA;
            }
            if (maxHP == 0)
            {
                maxHP = StageManager.Instance.MAX_HP;
            }
            float lastGageIndex = StageManager.Instance.CURRENT_MANA / maxMana;
            // If a fill ever became NaN, it is reset to 0 so the next tween has a valid starting
            // value.
            if (float.IsNaN(EnergyFillProgress.fillAmount)) EnergyFillProgress.fillAmount = 0f;
            DOTween.To(() => EnergyFillProgress.fillAmount, x => EnergyFillProgress.fillAmount = x, lastGageIndex, 0.1f);
            EnergyFillText.text = $"{StageManager.Instance.CURRENT_MANA.ToString("N0")} / {maxMana}";
            if (float.IsNaN(HPFillProgress.fillAmount)) HPFillProgress.fillAmount = 0f;
            float lastHPGageIndex = StageManager.Instance.CURRENT_HP / maxHP;
            DOTween.To(() => HPFillProgress.fillAmount, x => HPFillProgress.fillAmount = x, lastHPGageIndex, 0.1f);
            HPFillText.text = $"{StageManager.Instance.CURRENT_HP.ToString("N0")} / {maxHP}";
            yield return WFS_time;
        }
    }

    /// <summary>
    /// Shakes the HP bar's position for 1 s with strength 1, vibrato 10 and randomness 90.
    /// </summary>
    public void OnShakeValueChanged()
    {
        HPFillProgress.DOKill();
        HPFillProgress.rectTransform.DOShakePosition(1f, 1f, 10, 90f);
    }

    /// <summary>
    /// Opening fades the background from 0 to 0.9 and slides the box in from X -1200. Closing kills
    /// the open tweens, fades the background out in 0.2 s, slides the box to -1500, then
    /// deactivates the panel and plays a click sound.
    /// </summary>
    public void SetInfoPanel(bool tru)
    {
        if (tru)
        {
            Title_UpgradePanel.DoActive(false);
            var alpha = Title_InfoBG.color;
            Title_InfoBG.color = new Color(alpha.r, alpha.g, alpha.b, 0);
            Title_InfoBG.DOFade(0.9f, 0.5f);
            Title_InfoBox.anchoredPosition = new Vector2(-1200f, Title_InfoBox.anchoredPosition.y);
            Title_InfoBox.DOAnchorPosX(0f, 0.5f).SetEase(Ease.OutCirc);
        }
        else
        {
            Title_InfoBG.DOKill();
            Title_InfoBox.DOKill();
            Title_InfoBG.DOFade(0f, 0.2f);
            Title_InfoBox.DOAnchorPosX(-1500f, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
            {
                Title_UpgradePanel.DoDeactive();
            });
            SoundManager.Instance.OnButtonClicked();
        }
    }

    /// <summary>
    /// Pops the label from scale 2 to 1. It shows "BOSS" on a boss stage, otherwise remaining /
    /// max, such as "7 / 20".
    /// </summary>
    public void SetEnemyText()
    {
        RemainEnemyText.DOKill();
        var t = RemainEnemyText.rectTransform;
        t.localScale = Vector3.one * 2f;
        t.DOScale(Vector3.one, 0.5f);
        RemainEnemyText.text = StageManager.isBossStage ? "BOSS" : $"{StageManager.enemyList.Count} / {StageManager.Instance.maxMobCount}";
    }

    void SetCastlePreviewPanel(bool tru)
    {
        Title_ToggleEquipOrCastlePanels[0].gameObject.SetActive(!tru);
        Title_ToggleEquipOrCastlePanels[1].gameObject.SetActive(tru);
    }

    /// <summary>
    /// Width resets to 677 and the height target is 262 + 10 × lev. Example: lev 20 tweens the
    /// height to 462. From lev 42 the target reaches 682 ≥ 680, so the height is left alone and the
    /// width bounces to 707 and back once.
    /// </summary>
    public void OnTitleCastleUpgrade(int lev)
    {
        Title_CastleImage.DOKill();
        float cast_yVal = 262f;
        float cast_xVal = 677f;
        float increseVal = 10f * lev;
        Title_CastleImage.sizeDelta = new Vector2(cast_xVal, Title_CastleImage.sizeDelta.y);
        Title_CastleImage.localScale = Vector3.one * 1.3f;

        float yMaxLimit = 680f;
        if ((cast_yVal + increseVal) >= (yMaxLimit))
        {
            var v2 = new Vector2(cast_xVal + 30f, Title_CastleImage.sizeDelta.y);
            Title_CastleImage.DOSizeDelta(v2, .2f).SetLoops(2, LoopType.Yoyo);
        }
        else
        {
            var v2 = new Vector2(cast_xVal, cast_yVal + increseVal);
            Title_CastleImage.DOSizeDelta(v2, .5f).SetEase(Ease.OutBack);
        }
        Title_CastleImage.DOScale(Vector3.one, 0.5f);
    }

    /// <summary>
    /// Pops the fire image from 1.5 to 1 over 0.5 s.
    /// </summary>
    public void OnTitleFireUpgrade()
    {
        Title_FireImage.DOKill();
        Title_FireImage.localScale = Vector3.one * 1.5f;
        Title_FireImage.DOScale(Vector3.one, 0.5f).SetEase(Ease.Linear);
    }

    /// <summary>
    /// Any tab except 0 hides the tutorial finger. The chosen tab's button rises to -846 and the
    /// others drop to -886, the scroll content switches to that tab's grid, and tab 2 alone shows
    /// the castle preview. The grid then slides up from -1200 to 50.
    /// </summary>
    public void SetTitleTogglePanel(int index)
    {
        SoundManager.Instance.OnButtonClicked();
        if (index != 0)
            Instance.SetTitleTutoObject(false);
        for (int i = 0; i < Title_TogglePanels.Length; i++)
        {
            if (i == index)
            {
                Title_TogglePanels[index].DoActive();
                Title_ToggleButtons[index].DOAnchorPosY(buttonSelectedPos, 0.3f).SetEase(Ease.Linear);
                Title_ScrollRect.content = Title_AllMaskingGridChilds[index];
            }
            else
            {
                Title_TogglePanels[i].DoDeactive();
                Title_ToggleButtons[i].DOAnchorPosY(buttonDefaultPos, 0.3f).SetEase(Ease.Linear);
            }
        }

        SetCastlePreviewPanel(index == 2 ? true : false);
        Title_ToggleBackgroundImage.DOColor(BackGroundColors[index], 0.2f);

        Title_AllMaskingGrid.DOKill();
        Title_AllMaskingGrid.anchoredPosition = new Vector2(0f, -1200f);
        Title_AllMaskingGrid.DOAnchorPosY(50f, 0.3f).SetEase(Ease.OutSine);
        // Resets the chosen grid to the origin, so each tab opens scrolled to its start.
        Title_AllMaskingGridChilds[index].anchoredPosition = Vector2.zero;
    }

    public void DurationEnergyText(float index)
    {
        OnDuration(EnergyDurationText, index);
    }

    public void DurationHPText(float index)
    {
        OnDuration(HpDurationText, index);
    }

    /// <summary>
    /// Shows a floating "-N" label, for example 12.5 becomes "-12.5". Tweens on both the text and
    /// its RectTransform are killed first, so a new hit restarts from alpha 1 at Y 0. The label
    /// rises 50 units and hides after 0.8 s, before its 1-second fade has finished.
    /// </summary>
    void OnDuration(Text textObj, float index)
    {
        if (!textObj.gameObject.activeInHierarchy)
        {
            textObj.gameObject.SetActive(true);
        }
        textObj.DOKill();
        textObj.rectTransform.DOKill();
        textObj.DOFade(1f, 0f);
        textObj.rectTransform.anchoredPosition = new Vector2(textObj.rectTransform.anchoredPosition.x, 0);
        textObj.text = $"-{index}";
        textObj.rectTransform.DOAnchorPosY(50f, 0.8f).SetEase(Ease.Linear).OnComplete(() =>
        {
            textObj.gameObject.SetActive(false);
        });
        textObj.DOFade(0f, 1f).SetEase(Ease.OutSine);
    }
    /// <summary>
    /// Called at game start so no floating label is left from a previous round.
    /// </summary>
    public void SetOffDurationText()
    {
        EnergyDurationText.DOKill();
        HpDurationText.DOKill();
        EnergyDurationText.gameObject.SetActive(false);
        HpDurationText.gameObject.SetActive(false);
    }

    public void SetTitleGoldText()
    {
        Title_GoldText.text = $"{DataManager.GOLD.ToString("N0")}";
    }

    /// <summary>
    /// Pops the counter from scale 2 to 1. The stage gold is printed without digit grouping, unlike
    /// the title gold text.
    /// </summary>
    public void SetIngameGoldText()
    {
        InGame_GoldText.DOKill();
        InGame_GoldText.transform.localScale = Vector3.one * 2f;
        InGame_GoldText.transform.DOScale(Vector3.one, 0.5f);
        InGame_GoldText.text = $"{DataManager.Instance.GetOnStageGold}";
    }

    public void SetIngameDiaText()
    {
        InGame_DiamondText.text = $"{DataManager.DIAMOND.ToString("N0")}";
    }

    /// <summary>
    /// Animates scale only. The text itself comes from SetIngameDiaText.
    /// </summary>
    public void DOIngameDiaTextAnimation()
    {
        InGame_DiamondText.gameObject.transform.localScale = Vector2.one * 2f;
        InGame_DiamondText.DOKill();
        InGame_DiamondText.gameObject.transform.DOScale(Vector2.one, 1f);
    }

    public void SetTitleDiamondText()
    {
        Title_DiamondText.text = $"{DataManager.DIAMOND.ToString("N0")}";
    }
    /// <summary>
    /// Adds one to the zero-based stage index for display.
    /// </summary>
    void SetStageText()
    {
        InGame_StageText.text = $"STAGE : {DataManager.CurrentStageLevelIndex + 1}";
    }

    /// <summary>
    /// Passes the cursor's two images by ref, so InventoryManager can set the body and turret
    /// sprites for the given tower type.
    /// </summary>
    public void SetCursorImage(MIXED_TOWER_TYPE type)
    {
        InventoryManager.Instance.SetBodyAndTurret(ref cursorTurretBody, ref cursorTurretHead, type);
    }

    /// <summary>
    /// Converts the screen point to a 0–1 viewport fraction and scales it by the canvas size.
    /// Example: a 1080×1920 canvas and viewport (0.5, 0.25) give (540, 480). Camera.main is used
    /// here, not the mainCamera field.
    /// </summary>
    public void SetIngameCursorPosition(Vector2 pos, MIXED_TOWER_TYPE type)
    {
        if (!CursorObject.gameObject.activeInHierarchy)
        {
            CursorObject.gameObject.SetActive(true);
        }
        Vector2 viewportPoint = Camera.main.ScreenToViewportPoint(pos);
        Vector2 proportionalPosition = new Vector2(viewportPoint.x * canvasWidth, viewportPoint.y * canvasHeight);
        CursorObject.anchoredPosition = proportionalPosition;
        if (!EnergyMinusAmountImage.enabled)
        {
            EnergyMinusAmountImage.enabled = true;
        }

        // ManaUse is scaled by 0.01, so a cost of 25 fills a quarter of the overlay. This needs
        // Player_Deck.itemBeingDragged to be set, so it applies only during a drag.
        EnergyMinusAmountImage.fillAmount = Player_Deck.itemBeingDragged.towerDatas.currentStats.ManaUse * 0.01f;

        // Example: width 200 with halfMinusWidth 97.5 and a mana fill of 0.5 gives X = 100 − 97.5
        // = 2.5. Fill 0 gives −97.5 and fill 1 gives 102.5, so the overlay follows the fill edge.
        EnergyRectPos.anchoredPosition = new Vector2(EnergyMinusWidthMAX * EnergyFillProgress.fillAmount - halfMinusWidth, EnergyRectPos.anchoredPosition.y);
    }

    /// <summary>
    /// Hides the drag cursor and the cost overlay, checking first so an already-hidden object is
    /// not toggled again.
    /// </summary>
    public void SetOffIngameCursorPos()
    {
        if (CursorObject.gameObject.activeInHierarchy)
        {
            CursorObject.gameObject.SetActive(false);
        }
        if (EnergyMinusAmountImage.enabled)
        {
            EnergyMinusAmountImage.enabled = false;
        }
    }

    /// <summary>
    /// The boss name is read from StageManager.currentBoss only when showing.
    /// </summary>
    public void SetBossProgressUI(bool tru)
    {
        Ingame_BOSS_HPProgressObjects.gameObject.SetActive(tru);
        if (tru)
        {
            Ingame_BOSS_NameText.text = StageManager.currentBoss.BossName;
        }
    }

    /// <summary>
    /// Fill is the ratio of current to max, for example 250 / 1000 gives 0.25.
    /// </summary>
    public void SetBossHP(float currentHealth, float maxHealth)
    {
        Ingame_BOSS_HPProgressBar.fillAmount = currentHealth / maxHealth;
    }

    /// <summary>
    /// Pausing sets Time.timeScale to 0, which also halts tweens and WaitForSeconds waits that run
    /// on scaled time, including the gauge polling. The three toggle sprites are refreshed so the
    /// panel reflects the current settings.
    /// </summary>
    public void SetPause(bool tru)
    {
        if (tru)
        {
            InGame_PausePanel.DoActive(false);
        }
        else
        {
            InGame_PausePanel.DoDeactive();
        }

        SoundManager.Instance.OnButtonClicked();
        Time.timeScale = (tru) ? 0 : 1;
        SetCreditPanel(false);
        sfxButton.sprite = sfxOnOff[SoundManager.Instance.SFXMute ? 1 : 0];
        bgmButton.sprite = bgmOnOff[SoundManager.Instance.BGMMute ? 1 : 0];
        ParticleButton.sprite = particleOnOff[ParticleManager.Instance.ParticleisOn ? 1 : 0];
    }

    /// <summary>
    /// Toggles the SFX mute first, then updates the sprite from the new state.
    /// </summary>
    public void SetSFX()
    {
        SoundManager.Instance.SetSFXMute();
        SoundManager.Instance.OnButtonClicked();
        sfxButton.sprite = sfxOnOff[SoundManager.Instance.SFXMute ? 1 : 0];
    }

    public void SetBGM()
    {
        SoundManager.Instance.SetBGMMute();
        SoundManager.Instance.OnButtonClicked();
        bgmButton.sprite = bgmOnOff[SoundManager.Instance.BGMMute ? 1 : 0];
        
    }

    public void SetParticle()
    {
        ParticleManager.Instance.SetParticleOnOff();
        SoundManager.Instance.OnButtonClicked();
        ParticleButton.sprite = particleOnOff[ParticleManager.Instance.ParticleisOn ? 1 : 0];
    }

    /// <summary>
    /// The banner is squashed to Y scale 0.1 and springs to 1 over 0.5 s. A second 0.5 s tween to
    /// the same scale acts as a hold before the method calls itself with false to hide it.
    /// </summary>
    public void SetYouGotNoTurretImage(bool tru)
    {
        Title_YouGotNoTurret.gameObject.SetActive(tru);
        if (tru)
        {
            Title_YouGotNoTurret.DOKill();
            Title_YouGotNoTurret.localScale = new Vector3(1f, 0.1f, 1f);
            Title_YouGotNoTurret.DOScaleY(1f, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                Title_YouGotNoTurret.DOScaleY(1f, 0.5f).OnComplete(() =>
                {
                    SetYouGotNoTurretImage(false);
                });
            });
        }
    }

    /// <summary>
    /// Hands the switch to the "Title" scene to the loading panel.
    /// </summary>
    public void ChangeSceneToTitle()
    {
        SoundManager.Instance.OnButtonClicked();
        loadingPanel.SetChangeScene("Title");
    }

    /// <summary>
    /// Plays a click sound whether opening or closing. SetPause therefore produces two click
    /// sounds.
    /// </summary>
    public void SetCreditPanel(bool tru)
    {
        SoundManager.Instance.OnButtonClicked();
        if (tru)
        {
            Ingame_CreditPanel.DoActive(false);
        }
        else
        {
            Ingame_CreditPanel.DoDeactive();
        }
    }

    public void ShowLeaderBoard()
    {
        SoundManager.Instance.OnButtonClicked();
        // Shows the leaderboard identified by Enums.leaderboard.
        UM_GameServiceManager.Instance.ShowLeaderBoardUI(Enums.leaderboard);
    }

    public void ShowAchivement()
    {
        SoundManager.Instance.OnButtonClicked();
        UM_GameServiceManager.Instance.ShowAchievementsUI();
    }

    public void ShowRewardVideo()
    {
        SoundManager.Instance.OnButtonClicked();
        ADManager.Instance.ShowRewardAD();
    }

    /// <summary>
    /// Picks coinImages[1] when SetDiaImage is set, otherwise [0], on the success or failure image
    /// according to StageManager.GameClear.
    /// </summary>
    public void SetResultCoinImage()
    {
        if (StageManager.GameClear)
        {
            Result_SuccessCoinImage.sprite = coinImages[SetDiaImage ? 1 : 0];
            Result_SuccessCoinImage.SetNativeSize();
        }
        else
        {
            Result_FailedCoinImage.sprite = coinImages[SetDiaImage ? 1 : 0];
            Result_FailedCoinImage.SetNativeSize();
        }
    }

    /// <summary>
    /// Makes every coin dynamic with its collider on and reparents it into the active result panel.
    /// Coins are stacked 50 units apart from Y 2000 with ±20 X jitter, so coin 3 starts at 2150 and
    /// they land in turn. SetAsLastSibling draws each coin above the panel's other children.
    /// </summary>
    public void RewardCallBack()
    {
        var isClear = StageManager.GameClear;
        for (int i = 0; i < DropCoins.Length; i++)
        {
            DropCoinsRig[i].bodyType = RigidbodyType2D.Dynamic;
            dropCoinsColliders[i].enabled = true;
            DropCoins[i].SetParent(isClear ? OnSuccessPanel.transform : OnFailedPanel.transform);
            DropCoins[i].anchoredPosition = new Vector2(Random.Range(-20f, 20f), (2000 + 50 * i));
            DropCoins[i].SetAsLastSibling();
        }
        SoundManager.Instance.OnRewardedCoin();

        if (isClear)
        {
            // Greys out and disables the ad button before updating the texts, so the reward cannot
            // be claimed a second time from this screen.
            SetADSButtons(true, true);

            // Kills the running tweens on both texts before resetting their scales, so the new pop
            // and shake start clean.
            Result_SuccessCoinText.rectTransform.DOKill(); //1.
            Result_SuccessADSCoinText.rectTransform.DOKill();//2.

            Result_SuccessADSCoinText.transform.localScale = Vector3.one;
            Result_SuccessCoinText.text = $"WE LOVE YOU! GOT {ADManager.Instance.getedCoin.ToString("N0")}";
            Result_SuccessADSCoinText.text = $"AWESOME :D";
            Result_SuccessCoinText.gameObject.transform.localScale = Vector3.one * 1.5f;

            Result_SuccessCoinText.rectTransform.DOScale(Vector3.one, 0.3f); //1.
            Result_SuccessADSCoinText.rectTransform.DOShakeScale(2f, 1f, 20, 90, true);//2.
        }
        else
        {
            SetADSButtons(false, true);

            Result_FailedCoinText.rectTransform.DOKill();//1.
            Result_FailedADSCoinText.rectTransform.DOKill();//2.

            Result_FailedADSCoinText.transform.localScale = Vector3.one;
            Result_FailedCoinText.text = $"WE LOVE YOU! GOT {ADManager.Instance.getedCoin.ToString("N0")}";
            Result_FailedADSCoinText.text = $"AWESOME :D";
            Result_FailedCoinText.gameObject.transform.localScale = Vector3.one * 1.5f;

            Result_FailedCoinText.rectTransform.DOScale(Vector3.one, 0.3f);//1.
            Result_FailedADSCoinText.rectTransform.DOShakeScale(2f, 1f, 20, 90, true);//2.
        }

    }

    /// <summary>
    /// Used when the earned gold is 0. It greys out and disables the ad button and hides the
    /// multiplier image.
    /// </summary>
    void SetADSButtonsIfNoReturnMoney(bool isSuccess)
    {
        if (isSuccess)
        {
            Result_SuccessADSButton.GetComponent<Image>().color = adsButtonOutColor;
            Result_SuccessADSButton.GetComponent<Button>().enabled = false;
            Result_Success345Image.gameObject.SetActive(false);
            Debug.Log("1");
        }
        else
        {
            Result_FailedADSButton.GetComponent<Image>().color = adsButtonOutColor;
            Result_FailedADSButton.GetComponent<Button>().enabled = false;
            Result_Failed345Image.gameObject.SetActive(false);
            Debug.Log("2");
        }
    }

    /// <summary>
    /// With isShowed false, the ad button is white, enabled, and shows the multiplier image. With
    /// isShowed true, the button is greyed out, disabled, and the image is hidden.
    /// </summary>
    void SetADSButtons(bool isSuccess, bool isShowed)
    {
        if (isSuccess)
        {
            Result_SuccessADSButton.GetComponent<Image>().color = (isShowed) ? adsButtonOutColor : Color.white;
            Result_SuccessADSButton.GetComponent<Button>().enabled = (isShowed) ? false : true;
            Result_Success345Image.gameObject.SetActive((isShowed) ? false : true);
        }
        else
        {
            Result_FailedADSButton.GetComponent<Image>().color = (isShowed) ? adsButtonOutColor : Color.white;
            Result_FailedADSButton.GetComponent<Button>().enabled = (isShowed) ? false : true;
            Result_Failed345Image.gameObject.SetActive((isShowed) ? false : true);
        }
    }

    /// <summary>
    /// While the prompt has not been shown, each title load lowers the count by one, and the first
    /// load that finds it at 0 marks the prompt as shown and opens it. Example: a count of 2 shows
    /// the prompt on the third title load.
    /// </summary>
    void ShowedRateUsCount()
    {
        if (!(bool)DataManager.Instance.showedRateUs)
        {
            if (DataManager.Instance.RateusCount > 0)
            {
                DataManager.Instance.RateusCount--;
            }
            else
            {
                DataManager.Instance.SetRateUs();
                ShowRateUsPanel(true);
            }
        }
    }

    public void ShowRateUsPanel(bool tru)
    {
        Title_RateUsPanel.gameObject.SetActive(true);
    }

    public void OpenStore()
    {
        // Chooses the Android store page when GameManager.isAndroid is set, otherwise the iOS
        // store page.
        string url = GameManager.isAndroid ? "https://play.google.com/store/apps/details?id=com.example.towergame" : "https://itunes.apple.com/app/example-game/id0000000000";
        Application.OpenURL(url);
    }

    /// <summary>
    /// Once the tutorial is marked as shown, this always hides the finger. Otherwise the finger
    /// animates from (-450, 150) to (-400, 650).
    /// </summary>
    public void SetTitleTutoObject(bool tru)
    {
        if ((bool)DataManager.Instance.showedTutorial)
        {
            Title_TutoFinger.gameObject.SetActive(false);
            return;
        }

        if (tru)
        {
            Title_TutoFinger.gameObject.SetActive(true);
            Title_TutoFinger.Init(new Vector2(-450f, 150f), new Vector2(-400f, 650f));
        }
        else
        {
            Title_TutoFinger.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hiding, or finding the tutorial already shown, marks it as shown. The start and end
    /// positions come from StageManager arrays indexed by deck slot, so those arrays need an entry
    /// for every slot.
    /// </summary>
    public void SetIngameTutoObject(int index, bool tru)
    {
        if ((bool)DataManager.Instance.showedTutorial)
        {
            Ingame_TutoObject.gameObject.SetActive(false);
            DataManager.Instance.SetShowedTutorial();
            return;
        }
        if (tru)
        {
            Ingame_TutoObject.gameObject.SetActive(true);
            Ingame_TutoObject.Init(StageManager.Instance.TutorialStartPositions[index], StageManager.Instance.TutorialEndPositions[index]);
        }
        else
        {
            Ingame_TutoObject.gameObject.SetActive(false);
            DataManager.Instance.SetShowedTutorial();
        }
    }

    /// <summary>
    /// Kills the running slide before starting another, so rapid taps do not stack. Sliding out
    /// takes 0.5 s and flips the arrow 180°, while sliding back takes 0.2 s. The flag flips after
    /// the move starts.
    /// </summary>
    public void SetIngameSkilltap()
    {
        SoundManager.Instance.OnTowerSpawned();

        Ingame_Skilltap.DOKill();
        Ingame_SkilltapArrow.DOKill();
        if (!skillTapIsOn)
        {
            Ingame_Skilltap.DOAnchorPosX(skilltapOutPos, 0.5f).SetEase(Ease.OutCirc);
            Ingame_SkilltapArrow.rotation = Quaternion.Euler(0f, 0f, 180f);
        }
        else
        {
            Ingame_Skilltap.DOAnchorPosX(skilltapInPos, 0.2f).SetEase(Ease.OutCirc);
            Ingame_SkilltapArrow.rotation = Quaternion.Euler(0f, 0f, 0f);
        }

        skillTapIsOn = !skillTapIsOn;
    }

    public void SetInappPanel(bool tru)
    {
        // Cleared whether opening or closing, so one DoMoreStrong opens the panel only once.
        if (isMoreStrong)
        {
            isMoreStrong = false;
        }
        SoundManager.Instance.OnButtonClicked();
        if (tru)
        {
            // Selects the first package and refreshes the package texts before the panel becomes
            // visible.
            InventoryManager.Instance.SelectInappButton(0);
            InventoryManager.Instance.SetAllPakageTexts();
            Title_InappPanel.DoActive(false);
            // The block image is off while the panel is open and switched back on at the start of
            // closing, before the exit tweens run.
            Title_InappBlockPanel.enabled = false;

            Title_InappBG.color = new Color(Title_InappBG.color.r, Title_InappBG.color.g, Title_InappBG.color.b, 0);
            Title_InappBG.DOFade(0.8f, 0.5f);

            // The back button slides from -250 to 200 and the restore button from 250 to -200. The
            // box drops from Y 2000 with a bounce.
            Title_Inapp_BackButton.anchoredPosition = new Vector2(-250f, Title_Inapp_BackButton.anchoredPosition.y);
            Title_Inapp_BackButton.DOAnchorPosX(200f, 0.5f).SetEase(Ease.OutBack);
            Title_Inapp_RestoreButton.anchoredPosition = new Vector2(250f, Title_Inapp_RestoreButton.anchoredPosition.y);
            Title_Inapp_RestoreButton.DOAnchorPosX(-200f, 0.5f).SetEase(Ease.OutBack);

            Title_InappBox.rectTransform.anchoredPosition = new Vector2(Title_InappBox.rectTransform.anchoredPosition.x, 2000f);
            Title_InappBox.rectTransform.DOAnchorPosY(0f, 1f).SetEase(Ease.OutBounce);
        }
        else
        {
            Title_Inapp_BackButton.DOKill();
            Title_Inapp_RestoreButton.DOKill();
            Title_Inapp_BackButton.DOAnchorPosX(-250f, 0.3f).SetEase(Ease.InBack);
            Title_Inapp_RestoreButton.DOAnchorPosX(250f, 0.3f).SetEase(Ease.InBack);

            Title_InappBlockPanel.enabled = true;
            Title_InappBG.DOKill();
            Title_InappBG.DOFade(0, 0.4f);
            Title_InappBox.DOKill();
            // The panel is deactivated only after the box has moved back up to 2000.
            Title_InappBox.rectTransform.DOAnchorPosY(2000f, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
            {
                Title_InappPanel.DoDeactive();
            });
        }
    }

    public void DoInGameRestore()
    {
        // Forwards the restore request to DataManager.
        DataManager.Instance.RestorePurchase();
    }

    public void TEST_GETMONEY()
    {
        // Adds one million gold and refreshes only the title gold text.
        DataManager.GOLD += 1000000;
        SetTitleGoldText();
    }
}
