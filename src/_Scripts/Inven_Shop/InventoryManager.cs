/*
 * Runs the inventory and shop screen by passing reset, purchase-refresh and cost-refresh calls to
 * the four fixed upgrade items, the itemList array and the deck slots. It also switches which
 * in-app box is shown. While an equip item is being dragged, Update moves a cursor image to follow
 * the pointer each frame, and otherwise hides it. The diamond-to-gold exchange saves both balances
 * to ObscuredPrefs, then refreshes the title texts, the shop diamond text and the item costs.
 * Other scripts reach it through the static Instance, which is only set once Awake has run.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

using DG.Tweening;

public class InventoryManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so if another InventoryManager wakes later it replaces this reference.
	/// </summary>
	public static InventoryManager Instance;

	public RectTransform GridTransform;

	public Camera UICamera;


	/// <summary>
	/// Both sprite arrays are indexed by the integer value of MIXED_TOWER_TYPE in SetBodyAndTurret,
	/// so their order must follow the enum and their length must cover every value passed in.
	/// </summary>
	public Sprite[] turretBodySprites;
	public Sprite[] turretHeadSprites;

	public Sprite[] LockOrUpgrade;


	[Header("DropBox")]
	public InventoryTurretItem hpItem;
	public InventoryTurretItem MANA_RECOVERY_Item;
	public InventoryTurretItem MANA_START_Item;
	public InventoryTurretItem MANA_MAX_Item;

	public InventoryTurretItem[] itemList;


	public DeckSlot[] deckList;

	public static Vector2 currentHandlePosition;

	/// <summary>
	/// Static, so it is shared by every scene; doResetAll clears it.
	/// </summary>
	public static bool isDragging;

	public Sprite UnlockSprite;

	public Color HasMoney;
	public Color NoMoney;

	public Color RightPurchaseButtonOff;



	/// <summary>
	/// Written by SelectInappButton with the index of the box it last opened.
	/// </summary>
	public int CurrentSelectedInappBoxIndex;
	
	public Sprite[] inappButtonBackgroundImages;

	public UIPanels[] InappBoxes;

	public InappButton[] InappButtons;

	public InappColumn[] CheckRepeatButtons;

	public Text[] InapplevelTexts;

	public Text InappDiaText;


	public Image inven_cursorTurretBody;
	public Image inven_cursorTurretHead;

	public RectTransform CursorObject;

	void Awake(){

		Instance = this;
	}


	/// <summary>
	/// Asks each column to run its CheckRepeat. This runs after a purchase refresh and after a shop
	/// tab switch.
	/// </summary>
	void CheckRepeatAll(){

		for(int i =0; i < CheckRepeatButtons.Length; i++){

			CheckRepeatButtons[i].CheckRepeat();
		}
	}
	/// <summary>
	/// Clears the drag flag, then calls Init on the four fixed items, on every entry of itemList
	/// and on every deck slot, in that order.
	/// </summary>
	public void doResetAll(){

		isDragging = false;

		hpItem.Init();
		MANA_RECOVERY_Item.Init();
		MANA_START_Item.Init();
		MANA_MAX_Item.Init();
		
		
		for(int i=0; i < itemList.Length; i++){
			
			itemList[i].Init();
			
		}
		
		
		for(int i=0; i < deckList.Length; i++){
			
			deckList[i].Init();
			
		}


	}

	/// <summary>
	/// Only equipped deck slots re-read their values with ReceiveValues. Unequipped slots are left
	/// as they are.
	/// </summary>
	public void ResetOnPurchase(){
		

		hpItem.ResetOnPurchase();
		MANA_RECOVERY_Item.ResetOnPurchase();
		MANA_START_Item.ResetOnPurchase();
		MANA_MAX_Item.ResetOnPurchase();
		
		
		for(int i=0; i < itemList.Length; i++){
			
			itemList[i].ResetOnPurchase();
			
		}
		
		
		for(int i=0; i < deckList.Length; i++){
			
			if(deckList[i].isEquiped){
				deckList[i].ReceiveValues();
			}
			
		}

		CheckRepeatAll();
	}

	public void ChangeDiamondsToGold(){
		
		// The check uses >=, so a balance exactly equal to GoldGiveDiaCost is accepted and drops
		// to zero.
		if(DataManager.DIAMOND >= Enums.GoldGiveDiaCost){

			DataManager.DIAMOND = DataManager.DIAMOND - Enums.GoldGiveDiaCost;
			DataManager.GOLD = DataManager.GOLD + Enums.GoldGive;

			// Both balances are saved before the UI refresh, so the stored values match what the
			// title texts then show.
			ObscuredPrefs.SetInt("GOLD",DataManager.GOLD);
			ObscuredPrefs.SetInt("DIAMOND",DataManager.DIAMOND);

			UIManager.Instance.SetTitleDiamondText();
			UIManager.Instance.SetTitleGoldText();
			Instance.SetInappDiaText();

			SoundManager.Instance.OnCoinRinging();
			// Runs GetCost(false) again on every item, because the gold balance has just changed.
			ResetAllCosts();

		}else{
			
			Debug.Log("You have no diamods XD");
			
			SoundManager.Instance.OnDenided();

			
			return;
			
		}
		
		
		
	}

	void Update(){

		if(EquipDragHandler.currentEquipItemDragged != null){

			// Runs every frame while a drag is active, so the cursor follows the pointer with no
			// separate drag callback.
			SetTitleCursorPosition(Input.mousePosition, EquipDragHandler.currentEquipItemDragged.item.mixedTowerType);


		}else{

			SetOffTitleCursorImage();
		}
	}

	/// <summary>
	/// Picks the body and head sprites by the tower type's integer value. SetNativeSize then
	/// resizes each Image to its new sprite's pixel size.
	/// </summary>
	public void SetBodyAndTurret(ref Image body, ref Image turret, MIXED_TOWER_TYPE type){

		int index = (int)type;

		body.sprite = turretBodySprites[index];
		turret.sprite = turretHeadSprites[index];

		body.SetNativeSize();
		turret.SetNativeSize();

	}

	public void ResetAllCosts(){


		hpItem.GetCost(false);
		MANA_RECOVERY_Item.GetCost(false);
		MANA_START_Item.GetCost(false);
		MANA_MAX_Item.GetCost(false);

		for(int i=0; i < itemList.Length; i++){

			itemList[i].GetCost(false);

		}

	}

	public void ResetDragBox(){

		for(int i = 0 ; i < deckList.Length; i++){

			deckList[i].isSelected = false;
		}
	}


	/// <summary>
	/// Only changes the cursor's sprites. Update positions and shows the cursor but never calls
	/// this, so the sprites must be set when the drag begins.
	/// </summary>
	public void SetTitleCursorImage(MIXED_TOWER_TYPE type){

		Instance.SetBodyAndTurret(ref inven_cursorTurretBody,ref inven_cursorTurretHead,type);


		
	}

	public void SetInappDiaText(){
		
		// "N0" gives digit grouping and no decimals, for example 12345 becomes "12,345" in a
		// culture that uses commas.
		InappDiaText.text = string.Format("{0}",DataManager.DIAMOND.ToString("N0"));
		
	}

	public void SetTitleCursorPosition(Vector2 pos,MIXED_TOWER_TYPE type){

		// The cursor is only activated when it is inactive, so calling this every frame does not
		// trigger SetActive again and again.
		if(CursorObject.gameObject.activeInHierarchy == false){

			CursorObject.gameObject.SetActive(true);
		}

		// The viewport point runs from 0 to 1 on each axis and is scaled to canvas units. For
		// example, (0.5, 0.25) on a 720x1280 canvas gives (360, 320). This matches the pointer
		// when the cursor's anchor sits at the canvas's lower-left corner.
		Vector2 vec = UICamera.ScreenToViewportPoint(pos);

		Vector2 p1 = new Vector2(vec.x*UIManager.canvasWidth, vec.y* UIManager.canvasHeight);

		CursorObject.anchoredPosition = p1;


	}

	public void SetOffTitleCursorImage(){

		if(CursorObject.gameObject.activeInHierarchy != false){
			
			CursorObject.gameObject.SetActive(false);
		}

	}
		

	/// <summary>
	/// Walks every button. The chosen one is marked selected, and its box is activated, set to
	/// scale 1.1 at y -100, then tweened back to scale 1 over 0.3 seconds. All other boxes are
	/// deactivated. InappBoxes needs at least as many entries as InappButtons.
	/// </summary>
	public void SelectInappButton(int index){

		SoundManager.Instance.OnButtonClicked ();

		for(int i = 0; i < InappButtons.Length; i++){

			if(i == index){

				InappButtons[index].isSelected = true;

				InappBoxes[index].DoActive (false);

				InappBoxes[index].gameObject.transform.localScale = Vector2.one * 1.1f;

				// Keeps the box's current x and only moves its y to -100.
				InappBoxes[index].gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(InappBoxes[index].gameObject.GetComponent<RectTransform>().anchoredPosition.x, -100f);

				InappBoxes[index].gameObject.transform.DOScale(Vector2.one,0.3f);

				CurrentSelectedInappBoxIndex = index;

				// Box index 2 shows the diamond balance, so its text is refreshed each time that
				// box opens.
				if(index == 2){

					SetInappDiaText();
				}

			}else{

				InappButtons[i].isSelected = false;

				InappBoxes[i].DoDeactive ();
				
			}

			// Runs for every button, selected or not, so each one redraws its selection image
			// after its flag changes.
			InappButtons[i].DochangeMySelectImage ();
		}
		CheckRepeatAll ();
	
	}


	public void PurchaseGoods(int index){

		DataManager.Instance.PurchaseInapplItems(index);
	}


	public void SetUserUpgradeTexts(){

	}

	public void SetNormalPakageTexts(){

	}


	/// <summary>
	/// Builds a level label for each package index from DataManager.UpgradeItemsList. Indices 6, 22
	/// and 23 are one-step items: they show "LV.MAX" once their stored level is above 0, and
	/// otherwise "LV.0 -&gt; LV.MAX". Indices 4, 5, 7-13 and 15-21 add 5 levels and indices 0-3 add
	/// 10. For example, level 3 at index 0 shows "LV.3 -&gt; LV.13", with the target part inside a
	/// rich-text color tag. Index 14, and any index above 23, gets no text here.
	/// </summary>
	public void SetAllPakageTexts(){

		for(int i = 0; i < InapplevelTexts.Length; i++){

			if(i == 6){


				bool isMax = ((int)DataManager.Instance.UpgradeItemsList[6] > 0);

				InapplevelTexts[6].text = (isMax) ? "LV.MAX" : string.Format("LV.0 <color=#00D91EFF>-> LV.MAX</color>",DataManager.Instance.UpgradeItemsList[6]);

			}else if(i == 22){
				
				bool isMax = ((int)DataManager.Instance.UpgradeItemsList[22] > 0);

				InapplevelTexts[22].text = (isMax) ? "LV.MAX": string.Format("LV.0 <color=#00D91EFF>-> LV.MAX</color>",DataManager.Instance.UpgradeItemsList[22]);
				
			}else if(i == 23){
				
				bool isMax = ((int)DataManager.Instance.UpgradeItemsList[23] > 0);

				InapplevelTexts[23].text = (isMax) ? "LV.MAX": string.Format("LV.0 <color=#00D91EFF>-> LV.MAX</color>",DataManager.Instance.UpgradeItemsList[23]);
				
			} else if(i == 15 || i == 16 || i == 17 || i == 19 || i == 20 || i == 21) {


				InapplevelTexts[i].text = string.Format("LV.{0} <color=#00D91EFF>-> LV.{1}</color>",(int)DataManager.Instance.UpgradeItemsList[i],(int)DataManager.Instance.UpgradeItemsList[i] + 5);

			}else if(i == 4 || i == 5 || i == 7 || i == 8 ||i == 9 || i == 10 || i == 11 || i == 12 || i == 13 || i == 18){

				InapplevelTexts[i].text = string.Format("LV.{0} <color=#00D91EFF>-> LV.{1}</color>",(int)DataManager.Instance.UpgradeItemsList[i],(int)DataManager.Instance.UpgradeItemsList[i] + 5);

			}else if(i == 0 || i == 1 || i == 2 || i == 3) {

				InapplevelTexts[i].text = string.Format("LV.{0} <color=#00D91EFF>-> LV.{1}</color>",(int)DataManager.Instance.UpgradeItemsList[i],(int)DataManager.Instance.UpgradeItemsList[i] + 10);

			}
		}
	}


	
}
