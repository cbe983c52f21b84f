/*
 * Detail panel for one inventory item. Init binds the item, draws the turret art, activates the
 * grid that matches the item's mixed type, subscribes to OnResetInfoPanel and fills in the values.
 * A purchase made through the panel goes to the item, whose event redraws the panel through
 * ResetValues. OnDisable drops the subscription, so a closed panel stops reacting and the next
 * Init binds a new item.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class TitleInformationPanel : MonoBehaviour
{
    // 버튼 조작 설정 
    public Button upgradeButton;
    public Text CostText;
    public Text GoldText;

    [Header("infos")]
    public Text NameText;
    public Text ManaUseText;
    public Text LifeTimeText;

    public Text DamageTextCurrent;
    public Text DamageTextNext;

    public RectTransform SkillCoulmn;
    public Text SkillDamageTextCurrent;
    public Text SkillDamageTextNext;
    
    //참조 변수들 
    private InventoryTurretItem currentItem;

    public Image turretBodyImage;
    public Image turretHeadImage;

    public Transform[] itemGrids;

    public Button UpgradeButtonReal;
    public Image CoinImage;

    // 판넬 비활성화 될 떄 참조 끊음 (다른 아이템들 정보에 레이 겨요 )
    void OnDisable()
    {
        if(currentItem != null)
        {
            // The handler is removed before the reference is cleared, so a closed panel no longer
            // redraws after purchases of this item.
            currentItem.OnResetInfoPanel -= OnValueChanged;
            currentItem = null;
        }

    }
    // 타이틀 패널 Init 
    public void Init(InventoryTurretItem item)
    {
        // 현재 아이템 등록 
        currentItem = item;
        // 0. 타입에 맞게 그리드 해금 사항으로 변경 
        MIXED_TOWER_TYPE myType = currentItem.mixedTowerType; 

        // 1. 타워일시 총 이미지 체크 
        if(currentItem.myItemType == InventoryItemType.TURRET)
        {
            InventoryManager.Instance.SetBodyAndTurret(ref turretBodyImage,ref turretHeadImage,myType);
        }

        // 2. 해당 슬롯 해금 아이템 on
        SetMyGrid((int)myType);

        // 3. 버튼 연계 
        currentItem.OnResetInfoPanel += OnValueChanged;

        // 4. 초기화 : 
        OnValueChanged(); 

        // 4.1 골드 CHEACK 
        SetGoldText();
    }
    void SetGoldText()
    {
        GoldText.text = string.Format("{0}",DataManager.GOLD.ToString("N0"));
    }
    void DoCostTextAnimation()
    {
        // The gold text is refreshed here because a purchase has just changed the gold.
        SetGoldText();
        CostText.transform.DOKill();
        CostText.transform.localScale = Vector2.one * 2f;
        CostText.transform.DOScale(Vector2.one,0.5f).SetEase(Ease.OutSine);
    }

    /// <summary>
    /// index is the mixed-type value. If it matches no grid, all grids are turned off. The activity
    /// check skips SetActive calls that would change nothing.
    /// </summary>
    public void SetMyGrid(int index)
    {
        //해당 슬롯을 제외한 나머지는 끄고 해당 슬롯을 켬 
        for(int i = 0; i < itemGrids.Length; i++)
        {
            if(i == index)
            {
                if(!itemGrids[index].gameObject.activeInHierarchy)
                {
                    itemGrids[index].gameObject.SetActive(true);
                }
            }
            else
            {
                if(itemGrids[i].gameObject.activeInHierarchy)
                {
                    itemGrids[i].gameObject.SetActive(false);
                }
            }
        }
    }
    // 버튼 기능 
    
    public void PurchaseIt()
    {
        // The item raises OnResetInfoPanel during its purchase, so the values are redrawn before
        // the cost text pulses.
        currentItem.PurchaseIt();
        DoCostTextAnimation();
    }

    // 판넬이 켜지거나 값이 바뀔 시 현재 값을 보여주는 이벤트 함수 

    private void OnValueChanged()
    {
        ResetValues();
    }
    public void ResetValues()
    {
        // 이름 독립 텍스트 
        NameText.text = string.Format("{0}",currentItem.myName);
        ManaUseText.text = string.Format("{0}",currentItem.myStats.ManaUse);
        LifeTimeText.text = string.Format("{0} SECOND",currentItem.myStats.LifeTime);

        //구매 버튼 수치 넣기 
        bool justOne = currentItem.justOneUpgradeTower && currentItem.currentLevel > 0;
        // A one-time tower that is already bought has its button disabled and shows MAX; the early
        // return below leaves the other texts as they were.
        UpgradeButtonReal.enabled = !justOne;

        if (justOne)
        {   //구매후 수치 
            CostText.text = "MAX";
            DamageTextCurrent.text = "MAX";
            DamageTextNext.text = "MAX";
            SkillCoulmn.gameObject.SetActive(false);
            return;
        }

        CostText.text = string.Format("{0}", currentItem.Cost.ToString("N0"));
            
        // Turrets are checked against gold and other items against diamonds.
        bool hasMoney = currentItem.myItemType == InventoryItemType.TURRET? DataManager.GOLD >= currentItem.Cost : DataManager.DIAMOND >= currentItem.Cost;
        CostText.color = hasMoney ? InventoryManager.Instance.HasMoney : InventoryManager.Instance.NoMoney;
                    
        //데미지 수치 넣기 
        // 현재
        DamageTextCurrent.text = string.Format("{0}", currentItem.myStats.Damage);

        int itemIndex = currentItem.upgradeItemIndex;
        MIXED_TOWER_TYPE myType = currentItem.mixedTowerType;
        // The preview is one level past the saved value: at level 3, the next texts show
        // returnDamage and returnSkillValue for level 4.
        int currentLevel = (int)DataManager.Instance.UpgradeItemsList[itemIndex] + 1;
        // 다음
        DamageTextNext.text = string.Format("{0}", DataManager.Instance.returnDamage(myType, currentLevel));

        // The skill row appears only when the current skill damage is nonzero.
        bool hasSkillValue = currentItem.myStats.SkillDamage != 0f ? true: false;
        SkillCoulmn.gameObject.SetActive(hasSkillValue);
        // 스킬 데미지 수치 넣기 
        if (hasSkillValue)
        {
            SkillDamageTextCurrent.text = string.Format("{0}", currentItem.myStats.SkillDamage);
            SkillDamageTextNext.text = string.Format("{0}", DataManager.Instance.returnSkillValue(myType, currentLevel));
            
        }
        return;
    }
}
