/*
 * Manages one upgradeable shop entry, either a turret or a stat item such as HP or mana. Init
 * reads the item's level from DataManager.UpgradeItemsList at the index given by returnMyIndex,
 * computes turret stats and the cost, fills the texts, and restores the saved equip state, which
 * can place the item into a deck slot. PurchaseIt spends gold, raises the level, refreshes every
 * cost and saves. It then raises OnResetInfoPanel for turrets and OnEquipUpgradeEvent while
 * equipped; TitleInformationPanel and DeckSlot subscribe to these. Equip state is stored as an
 * "isEquiped" flag keyed by the item index and a slot number keyed by the tower-type name.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using DG.Tweening;


public class InventoryTurretItem : MonoBehaviour
{
    
    /// <summary>
    /// Raised after a purchase while the item is equipped; DeckSlot uses it to rewrite its deck
    /// stats.
    /// </summary>
    public event Action OnEquipUpgradeEvent;
    /// <summary>
    /// Raised after a turret purchase so an open info panel redraws its values.
    /// </summary>
    public event Action OnResetInfoPanel;

    public InventoryItemType myItemType;
    public TowerType myTowerType;
    public BulletType myMissileType;
    public MIXED_TOWER_TYPE mixedTowerType;

    [Header("Turrets")]
    public Image turretBody;
    public Image turretHead;
    
    [Header("Column Items")]
    [HideInInspector] public TowerDefaultStats myStats;

    public Image DirectPurchaseButtonBG; // 원클릭 업그레이드 판넬 
    public Image BackGroundBG;
    public Image CoinImage;

    public Text CostText;
    public Text DamageText;
    public Text SkillDamageText;
    public Text LevelText;
    public Text ManaUseText;

    public Text[] SetOffTexts;
    public Image[] SetOffImages;

    public Image EquipImage; // 착용되어있는지
    public Image LockedImage; //해금되어있는지
    public Image LockedOrUpgradeImage; //업글상태 체크
    public Button directUpgradeButton;
    
    [Header("Set My Cost")]
    public string myName;
    public int FirstPurchaseCost; // 투자자가 아닐 시 첫 구매 가격
    public int DefaultUpgradeCost; // 다음 업글 시 가격
    public int InvideCount; //투자 횟수 
    public int InvideAddCost; // 투자비용
    public int MyRealIndex;

    [HideInInspector] public int upgradeItemIndex;
    [HideInInspector] public int towerIndex;
    [HideInInspector] public int currentLevel;
    [HideInInspector] public int Cost; // 가격 
    /// <summary>
    /// Set in Init for the four mixed types that can be bought only once; with a level above zero
    /// they show MAX and cannot be upgraded further.
    /// </summary>
    [HideInInspector] public bool justOneUpgradeTower;

    [Header("about saveData")]
    public bool isEquiped;
    /// <summary>
    /// Index of the deck slot this item sits in; it is saved by SetEquip and read back in
    /// CheckEquipOnStart.
    /// </summary>
    public int CurrentEquibSlotValue;

    private bool isTurretUpgrade;
    private Sprite defaultSprite;


    // ======================================================================
    public void Init()
    {   
        // Only TURRET items get computed stats, turret art and the info-panel event.
        isTurretUpgrade = myItemType == InventoryItemType.TURRET;
        //구매차단 아이템인지 체크 

        justOneUpgradeTower = 
        mixedTowerType == MIXED_TOWER_TYPE.BUFF_ATTACKSPD ||
        mixedTowerType == MIXED_TOWER_TYPE.BUFF_DAMAGE ||
        mixedTowerType == MIXED_TOWER_TYPE.GUIDE_SUICIDE  ||
        mixedTowerType == MIXED_TOWER_TYPE.LINE_SUICIDE;

        towerIndex = (int)mixedTowerType;
        // The index must be known before the level is read and before CheckEquipOnStart builds its
        // prefs key from it.
        MyRealIndex = returnMyIndex();
        upgradeItemIndex = MyRealIndex;

        currentLevel = (int)DataManager.Instance.UpgradeItemsList[upgradeItemIndex];
        //초기화 
        DirectPurchaseButtonBG.color = Color.white;

        if (defaultSprite == null)
            defaultSprite = BackGroundBG.sprite;

        if (isTurretUpgrade)
        {
            // Runs before ResetTexts, which displays myStats.
            ReceiveUserValue();
            InventoryManager.Instance.SetBodyAndTurret(ref turretBody,ref turretHead,mixedTowerType);
        }

        GetCost(false);
        ResetTexts();
        // Can equip this item into deckList at the saved slot through DeckSlot.SetInstanceEquip.
        CheckEquipOnStart();
        
        // 시작시 장착 패스 
        SetEquip(isEquiped);

    }
    // 구매 시점 변경시 호출 
    public void ResetOnPurchase()
    {
        // Rereads the level and redraws the entry after a purchase made outside PurchaseIt.
        currentLevel = (int)DataManager.Instance.UpgradeItemsList[upgradeItemIndex];
        GetCost(false);
        ReceiveUserValue();
        ResetTexts();
    }
    void CheckEquipOnStart()
    {
        // 0. 내 위치값에 isEquiped 값이 있는지 체크 
        if(ObscuredPrefs.HasKey("isEquiped" + MyRealIndex)) 
        {
            // 1. 내 위치값에 isEquiped 값이 있다면 받아옴 
            bool onEquiped = ObscuredPrefs.GetBool("isEquiped" + MyRealIndex);
            // 2.  받아온 값이 true면 착용한 상태이므로 슬롯만 받아오면 됨 -> 참고로 받아온  itemsList[]값은 상단에서 받아옴 (upgradeItemIndex에서)
            if(onEquiped)
            {
                // 3. 어떤 슬롯인지 받아옴 
                CurrentEquibSlotValue = ObscuredPrefs.GetInt(mixedTowerType.ToString());
                // 4. 받아올 슬롯 값이 타워슬롯인지 확인 
                if (myItemType == InventoryItemType.TURRET)
                {
                    // CurrentEquibSlotValue comes from prefs and is used directly as the deckList
                    // index.
                    InventoryManager.Instance.deckList[CurrentEquibSlotValue].SetInstanceEquip(this);
                }
                // 마지막 착용여부 확인 
                this.isEquiped = onEquiped;
            }
        }
        
    }
    void SetUnlock(bool tru)
    {
        // The sprite choice follows levelZero as passed in by ResetTexts.
        BackGroundBG.sprite = tru? InventoryManager.Instance.UnlockSprite : defaultSprite; //해금 구분위해 스프라이트 넣어줌 
        DirectPurchaseButtonBG.sprite = InventoryManager.Instance.inappButtonBackgroundImages[tru? 1 : 0];
    }
    void SetLevelZero()
    {
        GetCost(true);
    }

    /// <summary>
    /// Gold equal to the cost is enough: 500 gold for a cost of 500 leaves 0. A denied purchase
    /// returns before the level or any UI changes.
    /// </summary>
    public void PurchaseIt()
    {
        // 골드 유무 체크 
        if(DataManager.GOLD >= Cost)
        {
            DataManager.GOLD -= Cost; // 코스트만큼 차감
            SoundManager.Instance.OnUpgradeSuccess();
        }
        else
        {
            Debug.Log("NO GOLDS DENIED");
            SoundManager.Instance.OnDenided();
            return;
        }

        //업그레이드 
        DataManager.Instance.UpgradeItemsList[upgradeItemIndex] += 1;
        // The level is incremented in the shared list and read back, so currentLevel matches the
        // value that gets saved.
        currentLevel = (int)DataManager.Instance.UpgradeItemsList[upgradeItemIndex];
        ReceiveUserValue();

        UIManager.Instance.SetTitleGoldText(); // 타이틀 골드 변경 체크
        ResetTexts();                           // 텍스트 전체 초기화 
        // Every entry's cost color depends on the gold that was just spent, so all entries are
        // refreshed.
        InventoryManager.Instance.ResetAllCosts(); //모든 아이템 가격체크 
        DataManager.Instance.OnPurchaseSave(MyRealIndex);
        
        if(isTurretUpgrade)
        {
            //인포패널에 보이는 아이템들의 가격 수치 체크 
            //투자 구매시
            if(OnResetInfoPanel != null)
            {
                OnResetInfoPanel();
                
            }
        }
        
        
        if(isEquiped)
        {
            //장착 상태에서 업그레이드
            if(OnEquipUpgradeEvent != null )
            {
                OnEquipUpgradeEvent();

            }
        }
    }

    /// <summary>
    /// Redraws the entry in one of three states: level zero (locked), a one-time tower already
    /// bought (MAX), or a normal upgradable item.
    /// </summary>
    private void ResetTexts()
    {
        // 잠금해제되어있는지 체크 
        bool levelZero = currentLevel == 0;
        SetUnlock(levelZero);

        // 텍스트 설정 
        LevelText.text = string.Format("LV.{0}",currentLevel);

        // Stat items also refresh the matching title display when their level changes.
        if (myItemType == InventoryItemType.HP)
            UIManager.Instance.OnTitleCastleUpgrade(currentLevel);

        else if (myItemType == InventoryItemType.MANA_RECOVERY)
            UIManager.Instance.OnTitleFireUpgrade();

        else if (myItemType == InventoryItemType.MANA_START)
            UIManager.Instance.OnTitleFireUpgrade();

        else if (myItemType == InventoryItemType.MANA_MAX)
            UIManager.Instance.OnTitleFireUpgrade();

        

        //잠긴 표식 처리 
        if (LockedImage != null)
        {
            LockedImage.enabled = levelZero;
        }

        // SET OFF Text 처리 포함
        SetOffTextAndImages(!levelZero);

        //0 레벨인지 체크 
        if (levelZero)
        {
            // GetCost(true) here only recomputes the cost and plays the pulse animation on the
            // cost text.
            SetLevelZero();
            SetLockOrUpgradeImage(levelZero);
                    
        }
        //최대 업그레이드 체크
        else if(justOneUpgradeTower)
        {
            LevelText.text = "LV.MAX";
            SetDamageText("MAX");
            SetSkillDamageText("MAX");
            CostText.text = "MAX";
            if (LockedOrUpgradeImage != null)
            {
                LockedOrUpgradeImage.enabled = false;
            }
            if(CoinImage != null)
            {
                CoinImage.enabled = false;
            }

            DoCostTextAnimation();
            // Disabling the direct button and recoloring its background block further one-click
            // purchases of a maxed tower.
            directUpgradeButton.enabled = false;
            DirectPurchaseButtonBG.color = InventoryManager.Instance.RightPurchaseButtonOff;
        }
        //기타 아이템 처리 
        else
        {
            if(myItemType == InventoryItemType.HP)
            {
                // HP shows its default plus one per level; for example, level 3 adds 3 to
                // DEFAULT_HP. Start mana and max mana follow the same rule, while mana recovery
                // goes through returnManaRecovery.
                SetDamageText(string.Format("{0}", (Enums.DEFAULT_HP + (int)DataManager.Instance.UpgradeItemsList[Enums.HP_INDEX])));

            }
            else if (myItemType == InventoryItemType.MANA_RECOVERY)
            {
                float temp = Enums.DEFAULT_MANA_RECOVERY + DataManager.Instance.returnManaRecovery((int)DataManager.Instance.UpgradeItemsList[Enums.MANA_RECOVERY_INDEX]);
                SetDamageText(string.Format("{0}", temp));
            }
            else if (myItemType == InventoryItemType.MANA_START)
            {
                float temp = Enums.DEFAULT_START_MANA + (int)DataManager.Instance.UpgradeItemsList[Enums.MANA_START_INDEX];
                SetDamageText(string.Format("{0}", temp));
            }
            else if (myItemType == InventoryItemType.MANA_MAX)
            {
                float temp = Enums.DEFAULT_MANA + (int)DataManager.Instance.UpgradeItemsList[Enums.MANA_MAX_INDEX];
                SetDamageText(string.Format("{0}", temp));
            }
            else
            {
                SetDamageText(string.Format("{0}", myStats.Damage));
                SetSkillDamageText(string.Format("{0}", myStats.SkillDamage));
            }
            // 가격 및 잠금 처리 
            GetCost(true);
            SetLockOrUpgradeImage(levelZero);
        }
        // 공통사항 
        if(ManaUseText != null)
            ManaUseText.text = string.Format("{0}",myStats.ManaUse);
    }

    void SetLockOrUpgradeImage(bool levelZero)
    {
        if (LockedOrUpgradeImage == null)
            return;
        LockedOrUpgradeImage.enabled = true;
        // Index 0 of LockOrUpgrade shows the locked image, and index 1 shows the upgradable image.
        LockedOrUpgradeImage.sprite = levelZero? InventoryManager.Instance.LockOrUpgrade[0] : InventoryManager.Instance.LockOrUpgrade[1];
        LockedOrUpgradeImage.SetNativeSize();
    }

    // 원클릭 업그레이드 패널
    public void DirectUpgrade()
    {
        // An item at level zero opens the info panel instead of buying it directly.
        if(currentLevel == 0)
        {
            SetUpgradePanel(true);
        }
        else
        {
            PurchaseIt();        
        }
    }

    void SetDamageText(string content)
    {
        if (DamageText != null)
        {
            DamageText.text = content;
        }   
        else
            return;
    }
    void SetSkillDamageText(string content)
    {
        if(SkillDamageText != null)
        {
            SkillDamageText.text = content;
        }
        else
            return;
    }
    public void SetUpgradePanel(bool tru)
    {
        SoundManager.Instance.OnButtonClicked();
        UIManager.Instance.SetInfoPanel(tru);
        // The panel is initialized with this item even when tru is false.
        UIManager.Instance.Title_UpgradePanel.GetComponent<TitleInformationPanel>().Init(this);
    }
    public void SetEquip(bool tru)
    {
        this.isEquiped = tru;

        // The flag is saved on every call. The slot number is saved only when equipping, and
        // CheckEquipOnStart reads it only when the flag is true.
        ObscuredPrefs.SetBool("isEquiped" + MyRealIndex, isEquiped);

        if (tru)
        {
            // 1. 이 값을 저장했을때 의미 : 착용했으니 어떤 슬롯에 저장했는지 값을 넣어놓음 
            ObscuredPrefs.SetInt(mixedTowerType.ToString(), CurrentEquibSlotValue); 
        }

        //장착 확인 
        if(EquipImage != null)
        {
            EquipImage.enabled = tru;
        }
    }
    void ReceiveUserValue()
    {
        // 유저의 데이터 값을 받아옴 
        // 타워 슬롯 아이템 업글 시 동적으로 데미지 값 삽입 
        if(isTurretUpgrade)
        {
            // Each stat is derived from the saved level through DataManager's per-type functions;
            // mana use depends only on the tower index.
            int temp = (int)DataManager.Instance.UpgradeItemsList[upgradeItemIndex];
            DataManager.Instance.TowerSavedStats[towerIndex].Damage        =   DataManager.Instance.returnDamage(mixedTowerType,temp);
            DataManager.Instance.TowerSavedStats[towerIndex].AttackSpeed   =   DataManager.Instance.returnAttackSpeed(mixedTowerType,temp);
            DataManager.Instance.TowerSavedStats[towerIndex].SkillDamage   =   DataManager.Instance.returnSkillValue(mixedTowerType,temp);
            DataManager.Instance.TowerSavedStats[towerIndex].LifeTime      =   DataManager.Instance.returnLifeTime(mixedTowerType,temp);
            DataManager.Instance.TowerSavedStats[towerIndex].ManaUse       =   DataManager.Instance.returnManaUse(towerIndex);

            myStats = DataManager.Instance.TowerSavedStats[towerIndex];
        }
    }
    int returnMyIndex()
    {
        switch (myItemType)
        {
            // 샵 아이템 들 
            case InventoryItemType.HP:
                return Enums.HP_INDEX;
            case InventoryItemType.MANA_MAX:
                return Enums.MANA_MAX_INDEX;
            case InventoryItemType.MANA_RECOVERY:
                return Enums.MANA_RECOVERY_INDEX;
            case InventoryItemType.MANA_START:
                return Enums.MANA_START_INDEX;
            // 타워 슬롯 
            default :
            // Any type other than the four stat items is offset by 4 from its mixed-type value; a
            // value of 2, for example, gives index 6.
            return 4 + (int)mixedTowerType;
        }
    }
    
    //코스트 받아오기 부분
    public void GetCost(bool setAnimation)
    {
        if(setAnimation)
        {
            DoCostTextAnimation();
        }

        // 디폴트 값 
        int temp = 0;
        if(isTurretUpgrade)
        {
            // Turrets start from FirstPurchaseCost and other items from DefaultUpgradeCost;
            // GameManager.returnCost combines this base with the level and the investment values.
            temp = FirstPurchaseCost;
        }
        else
        {
            temp = DefaultUpgradeCost;
        }

        Cost = GameManager.returnCost(currentLevel,DefaultUpgradeCost,InvideCount,InvideAddCost,temp);

        if(justOneUpgradeTower && currentLevel >0)
        {   
            CostText.text = "MAX";
        }
        else
        {
            // "N0" adds group separators and no decimals, so 12500 becomes "12,500" under a
            // culture that uses commas.
            CostText.text = string.Format("{0}", Cost.ToString("N0"));
        }

        bool hasMoney = DataManager.GOLD >= Cost; 
        CostText.color = hasMoney? InventoryManager.Instance.HasMoney : InventoryManager.Instance.NoMoney;
        CoinImage.color = hasMoney? InventoryManager.Instance.HasMoney : InventoryManager.Instance.NoMoney;

    }
    void SetOffTextAndImages(bool tru)
    {
        for(int i = 0; i < SetOffTexts.Length; i++)
        {
            SetOffTexts[i].enabled = tru;
        }
        for(int i = 0; i < SetOffImages.Length;i++)
        {
            SetOffImages[i].enabled = tru;
        }
    }
    void DoCostTextAnimation()
    {
        // Killing the running tween first lets a repeated call restart the pulse from 1.5 instead
        // of stacking tweens.
        CostText.transform.DOKill();
        CostText.transform.localScale = Vector3.one * 1.5f;
        CostText.transform.DOScale(Vector3.one,0.2f).SetEase(Ease.OutSine);
    }
}
