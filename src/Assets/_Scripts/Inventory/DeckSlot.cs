/*
 * Holds one equipped tower item in the inventory deck. EquipDragHandler marks a slot as selected
 * while a drag hovers over it and calls EquipTower when the drag is dropped. Equipping copies the
 * item's types and shows its head and body sprites. It also writes the item's stats into
 * DataManager.PlayerDeckStats at myIndex and subscribes to the item's upgrade event, so a later
 * upgrade rewrites those stats. Pressing the slot unequips the item and drops that subscription.
 * Update tints the slot while it is equipped and eases it toward a larger scale while it is
 * selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class DeckSlot : MonoBehaviour , IPointerDownHandler
{
    /// <summary>
    /// When true, only items of type TURRET may be equipped here; the other item types are
    /// rejected.
    /// </summary>
    public bool isTurretEquip; //보조타워슬롯인지 체크
    /// <summary>
    /// Used as the index into DataManager.PlayerDeckStats and saved as the item's
    /// CurrentEquibSlotValue, so it must be within the range of PlayerDeckStats.
    /// </summary>
    public int myIndex; // 덱 슬롯 위치 값

    // 덱 슬롯 배경 이미지 
    private Image myImage;

    // 머리와 총설정 위한 변수 설정 
    private Transform myTransform;
    public RectTransform myRectPos;
    public MIXED_TOWER_TYPE currentMixedTower; // 현재 지정된 총 타입 
    public TowerType currentEquipTower; // 현재 장착된 타워 타입 
    public BulletType currentEquipMissle; // 현재 장착된 미사일 타입 

    /// <summary>
    /// Set only between ChangeGunType and SetUnEquip; ReceiveValues and SetUnEquip both dereference
    /// it.
    /// </summary>
    private InventoryTurretItem currentItem; // 현재 장착된 타워의 아이템 변수 (인스펙터에서 확인 위함 )

    public bool isEquiped; // 지정되었는지 확인 
    /// <summary>
    /// Written by EquipDragHandler.OnDrag while a dragged item hovers over this slot; Update reads
    /// it to pick the target scale.
    /// </summary>
    public bool isSelected; //선택되었는지 확인 - 커서가 올라가 있는지 확인
    private Color defaultColor = Color.white;
    private Color canUseColor = new Color(0.5f,0.5f,1f,0.78f);

    private Vector2 biggerSize = Vector2.one * 1.3f;

    // 머리 몸체 설정 
    public Image DragSlotTurretHead;
    public Image DragSlotTurretBody;

    private Transform headTp;
    private Transform bodyTp;
    /// <summary>
    /// The head and body transforms are cached from the inspector-assigned images, so both images
    /// must be set before Awake runs.
    /// </summary>
    void Awake()
    {
        isEquiped = false;
        if (myTransform == null)
        {
            myTransform = GetComponent<Transform>();
        }
        if (myRectPos == null)
        {
            myRectPos = GetComponent<RectTransform>();
        }
        if(myImage == null)
        {
            myImage = GetComponent<Image>();
        }
        if(headTp == null)
        {
            headTp = DragSlotTurretHead.GetComponent<Transform>();
        }
        if(bodyTp == null)
        {
            bodyTp = DragSlotTurretBody.GetComponent<Transform>();
        }
    }
    /// <summary>
    /// Hides the turret art for a slot that starts empty; a slot already filled by SetInstanceEquip
    /// keeps its sprites.
    /// </summary>
    public void Init()
    {
        if (!isEquiped)
        {
            DragSlotTurretHead.enabled = false;
            DragSlotTurretBody.enabled = false;
        }
    }
    //마우스 누를시 제거 
    public void OnPointerDown(PointerEventData data)
    {
        // An empty slot ignores the press, because SetUnEquip needs an item to release.
        if (currentItem == null)
            return;
        SetUnEquip();
    }
    private void SetUnEquip()
    {
        // Unsubscribing before currentItem is cleared stops later upgrades of this item from
        // overwriting this slot's deck stats.
        currentItem.OnEquipUpgradeEvent -= ReceiveValues;
        isEquiped = false;
        // SetEquip(false) also saves the unequipped flag for this item in ObscuredPrefs.
        currentItem.SetEquip(false);
        currentItem = null;
        SoundManager.Instance.OnEquiped();
        if (DragSlotTurretHead != null)
        {
            DragSlotTurretHead.enabled = false;
        }
        if (DragSlotTurretBody != null)
        {
            DragSlotTurretBody.enabled = false;
        }
        Debug.Log("UN EQUIPED");
    }
    
    /// <summary>
    /// Called while saved data loads. If the slot is already filled, the call does nothing.
    /// </summary>
    public void SetInstanceEquip(InventoryTurretItem item) // 데이터 에서 아이템 장착시 (초기화시)
    {
        if (isTurretEquip && item.myItemType != InventoryItemType.TURRET)
            return;
        if (isEquiped == false )
        {
            // 타워슬롯 동적 미장착 방지 코드 
            item.CurrentEquibSlotValue = this.myIndex;
            item.SetEquip(true);
            ChangeGunType(item);
        }
    }
    
    public void EquipTower(InventoryTurretItem item) // 인벤토리애서 아이템 장착고 조작할떄 
    {
        // An item that is already equipped in any slot cannot be dropped into a second one.
        if (item.isEquiped == true)
            return;
        if (isTurretEquip && item.myItemType != InventoryItemType.TURRET)
            return;
        // An occupied slot releases its current item first, so the new item replaces it.
        if(isEquiped)
        {
            SetUnEquip();
        }
        UIManager.Instance.SetTitleTutoObject(false);
        // This method is reached through EquipDragHandler.SelectedDeckSlot.EquipTower, so that
        // slot is this one. After the release above its flag is false, and the equip proceeds.
        if(EquipDragHandler.SelectedDeckSlot.isEquiped == false)
        {
            //타워슬롯 동적 제거 방지 코드 

            item.CurrentEquibSlotValue = EquipDragHandler.SelectedDeckSlot.myIndex;
            item.SetEquip(true);
            ChangeGunType(item);
            SoundManager.Instance.OnEquiped();
        }
            
    }
    public void ChangeGunType(InventoryTurretItem item)
    {
        currentItem = item;
        currentMixedTower = item.mixedTowerType;
        currentEquipTower = item.myTowerType;
        currentEquipMissle = item.myMissileType;
        
        // 머리 설정 
        if (item.myItemType == InventoryItemType.TURRET)
        {
            // ReceiveValues runs before the subscription below, so the deck stats are filled right
            // away and not only on the next upgrade.
            ReceiveValues();
            DragSlotTurretHead.enabled = true;
            DragSlotTurretBody.enabled = true;
            InventoryManager.Instance.SetBodyAndTurret(ref DragSlotTurretBody, ref DragSlotTurretHead, currentMixedTower);
        }
        else
        {
            Debug.Log("WHAT THE FUCKING THIS ITEM TYPE");
        }
        // Each equip adds one handler; SetUnEquip removes it again.
        currentItem.OnEquipUpgradeEvent += ReceiveValues;

        
        isEquiped = true;
    }
    public void ReceiveValues()
    {
        // Copies the item's current type and five stat values into this slot's deck entry. Nothing
        // reads these values back into the slot.
        DataManager.Instance.PlayerDeckStats[myIndex].MixedTowerType = currentItem.mixedTowerType;
        DataManager.Instance.PlayerDeckStats[myIndex].towerType = currentEquipTower;
        DataManager.Instance.PlayerDeckStats[myIndex].currentStats.ManaUse =        currentItem.myStats.ManaUse; 
        DataManager.Instance.PlayerDeckStats[myIndex].currentStats.Damage =         currentItem.myStats.Damage; 
        DataManager.Instance.PlayerDeckStats[myIndex].currentStats.SkillDamage =    currentItem.myStats.SkillDamage; 
        DataManager.Instance.PlayerDeckStats[myIndex].currentStats.LifeTime =       currentItem.myStats.LifeTime; 
        DataManager.Instance.PlayerDeckStats[myIndex].currentStats.AttackSpeed =    currentItem.myStats.AttackSpeed; 
    }

    // UPDATE
    void Update()
    {
        // 조준 
        myImage.color = isEquiped? canUseColor : defaultColor;

        // 슬롯 조준 
        myTransform.localScale = Vector2.Lerp(myTransform.localScale,isSelected?biggerSize:Vector2.one,Time.deltaTime * 22f);
        // Each frame closes a fraction of the gap equal to deltaTime × 22. At 60 fps that is about
        // 0.37, so growing from 1 toward 1.3 reaches about 1.11 after the first frame. The head
        // and body scale together with the slot.
        headTp.localScale = Vector2.Lerp(headTp.localScale,isSelected?biggerSize:Vector2.one,Time.deltaTime * 22f);
        bodyTp.localScale = Vector2.Lerp(bodyTp.localScale,isSelected?biggerSize:Vector2.one,Time.deltaTime * 22f);
    }
}
