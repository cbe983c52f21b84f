/*
 * Press handler for an in-app option. It reports its index to InventoryManager.SelectInappButton,
 * and DochangeMySelectImage shows the selected or deselected sprite from isSelected at the
 * sprite's native size.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CodeStage.AntiCheat.ObscuredTypes;

public class InappButton : MonoBehaviour , IPointerDownHandler
{
    public int index; //어떤 인덱스가 해당하는지                
    public bool isSelected;

    public Image myImage;    
    public Sprite OnSelectSprite;
    public Sprite OnDeSelectSprite;
    void OnEnable()
    {
        myImage = GetComponent<Image>();
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        InventoryManager.Instance.SelectInappButton(index);
    }
    public void DochangeMySelectImage()
    {
        myImage.sprite = isSelected ? OnSelectSprite : OnDeSelectSprite;
        myImage.SetNativeSize();
    }
}
