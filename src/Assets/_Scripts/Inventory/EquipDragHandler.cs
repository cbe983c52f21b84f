using UnityEngine;
using UnityEngine.EventSystems;


/// <summary>
/// Drags an inventory item onto a deck slot. The statics hold the one active drag target, shared by
/// every handler.
/// </summary>
public class EquipDragHandler : MonoBehaviour,IBeginDragHandler,IDragHandler,IEndDragHandler
{
    // 디버깅 위해 변수 호출 
    public int myIndex; 
    public static EquipDragHandler currentEquipItemDragged; // static 됫으니 불러옴
    public static DeckSlot SelectedDeckSlot;
    public static bool EquipCursorIsOn = false;
    
    private DeckSlot beforeDeck;
    public InventoryTurretItem item;
    private Camera cam;
    private void FindNullReference()
    {
        if (cam == null)
        {
            cam = InventoryManager.Instance.UICamera;
        }
        if(item == null)
        {
            // The item is looked up on a parent, so this handler must sit under an
            // InventoryTurretItem.
            item = transform.GetComponentInParent<InventoryTurretItem>();
        }
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        // 0. null인지 체크한 후 
        FindNullReference();

        // 1. 0레벨은 착용할 수 없으니 패스 
        if(item.currentLevel == 0 || item.isEquiped)
        {
            return;
        }
        currentEquipItemDragged = this; // EquipDragHandler 참조 

        // 2. 타이틀바 초기화 설정 및 커서 세팅 
        InventoryManager.Instance.SetTitleCursorImage(item.mixedTowerType);
    }
    public void OnDrag(PointerEventData eventData)
    {
        // 0. 타워/ 가 착용한 템이면 패스 
        if(item.currentLevel == 0 || item.isEquiped)
        {
            return;
        }

        // 2. 드래그가 된 상태일때 덱슬롯들과 레이 캐스팅 체크하여 슬롯이 있는지 확인 
        
        LayerMask layerMask = (1 << LayerMask.NameToLayer("UIDropBox"));
        // Only colliders on the "UIDropBox" layer count. A zero direction tests just the point
        // under the cursor.
        RaycastHit2D hit = Physics2D.Raycast(cam.ScreenToWorldPoint(Input.mousePosition),Vector2.zero,100f,layerMask);
        // 2_1 . 예외처리 
        if(hit.collider == null) 
        {
            InventoryManager.Instance.ResetDragBox();
            // Leaving every slot clears the target, so a drop there equips nothing.
            SelectedDeckSlot = null;
            return;
        }
        // 3. 레이 캐스팅 켜진 슬롯 오브젝트 
        DeckSlot selectedSlot = hit.collider.GetComponent<DeckSlot>();
       
        //마우스 커서가 칸에 가리킬떄 처리 
        if(SelectedDeckSlot != null)
        {
            // Moving onto another slot moves the highlight from the old slot to the new one.
            if(hit.collider.gameObject != SelectedDeckSlot.gameObject)
            {
                //3_1  기존 슬롯 false 처리 
                beforeDeck = SelectedDeckSlot; 
                SelectedDeckSlot = selectedSlot;
                
                beforeDeck.isSelected = false;
                SelectedDeckSlot.isSelected = true;
            }
            else
            {
                //3_2 현재 슬롯 ToggleOn
                SelectedDeckSlot.isSelected = true;
            }
        }
        else
        {
            SelectedDeckSlot = selectedSlot;
        }
        

        if (SelectedDeckSlot != null)
        {
            // Drawn last so the enlarged slot renders above its siblings.
            SelectedDeckSlot.transform.SetAsLastSibling();
        }
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        // 0. 0 레벨이면 패스 
        if(item.currentLevel == 0 || item.isEquiped)
        {
            return;
        }

        // 1.  null체크 후 세팅 
        currentEquipItemDragged = null;
        
        // 2. 만약 레이캐스팅에 걸려있는게 있으면 장착 실행 
        // 2_1. 만약 없으면 장착 무시 
        if(SelectedDeckSlot != null)
        {
            // EquipTower reads SelectedDeckSlot itself, so the static is cleared only after this
            // call.
            SelectedDeckSlot.EquipTower(item);
            SelectedDeckSlot = null;
        }
        // 3. 기존 슬롯 오브젝트 이자 현재 오브젝트 비우기 
        beforeDeck = null;

        //커서 이미지 초기화 
        InventoryManager.Instance.SetOffTitleCursorImage();
        // 드래그 박스 제거 
        InventoryManager.Instance.ResetDragBox();
    }
}
