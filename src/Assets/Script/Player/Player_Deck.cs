/*
 * A deck card in the UI that the player drags onto the board to place a tower. InitOnStart loads
 * this slot's inventory entry and stats. Update decides each frame whether the card is usable,
 * from current mana and the single-buff-tower limits, and tints it to match. The drag handlers
 * raycast the pointer onto grid cells to preview placement. A drop on a free cell spends mana,
 * marks the cell and asks TowerSpawnManager to spawn the tower.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using EZ_Pooling;
using DG.Tweening;

public class Player_Deck : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public InventoryItemType myDeckType;

    /// <summary>
    /// Shared by all cards. Non-null only while a usable card is being dragged. OnDrag and
    /// OnEndDrag return early when it is null.
    /// </summary>
    public static Player_Deck itemBeingDragged;

    public static bool CursorisRunning = false;

    Transform myTransform;

    public MIXED_TOWER_TYPE mixedTowerType;
    TowerType myTowerType;

    Image SkillChangeBG;
    [HideInInspector]
    public bool HasEquiped;

    /// <summary>
    /// currentGrid is the free cell that would receive the drop. beforeGrid is the last occupied
    /// cell highlighted, so its highlight can be cleared.
    /// </summary>
    Player_Grid currentGrid;
    Player_Grid beforeGrid;

    /// <summary>
    /// Unequipped slots get 99999, which mana never covers, so they never become usable.
    /// </summary>
    public int ManaUse = 3;

    public int MyIndex;
    public bool canUse;
    public Image myRender;
    public Image manaBackGround;
    public Text myManaText;
    public Image manatextIcon;

    public Image PlayerDeckTurretHead;
    public Image PlayerDeckTurretBody;
    public PlayerDeckStats towerDatas;
    public Color defaultColor;
    public Color canuseColor;

    private Vector3 punchScaleSize = Vector3.one * 0.4f;
    /// <summary>
    /// Makes the punch animation play once when the card becomes affordable. It is re-armed only
    /// after a successful placement, not when mana drops again.
    /// </summary>
    private bool didCanUseAnimation;

    void Awake()
    {
        if (itemBeingDragged != null)
        {
            itemBeingDragged = null;
        }
    }

    private void FindNullReference()
    {
        if (myTransform == null)
        {
            myTransform = transform;
        }
    }

    void Update()
    {
        if (!GameManager.GameStarted) return;

        if (HasEquiped)
        {
            // For example, mana 5 and cost 3 leaves 2, so the card is usable. Mana 2 leaves -1, so
            // it is not.
            if (StageManager.Instance.CURRENT_MANA - ManaUse >= 0)
            {
                canUse = true;

                if (!didCanUseAnimation)
                {
                    myTransform.DOPunchScale(punchScaleSize, 0.5f, 6, 1);
                    this.myTransform.SetAsLastSibling();
                    didCanUseAnimation = true;
                }
            }
            else
            {
                canUse = false;
            }

            
            // 만약 버프타워이면
            if (myTowerType == TowerType.BUFF_ATTACKSPD)
            {
                if (canUse)
                {
                    // 캔 유즈를 변경
                    canUse = !GameManager.SpeedTowerEnable;
                }
            }
            else if (myTowerType == TowerType.BUFF_DAMAGE)
            {
                // 현재 활성화 된 타워 있는지 검색 -> GameManager
                if (canUse)
                {
                    canUse = !GameManager.DamageTowerEnable;
                }
            }

            // Applied after the buff check, so a buff card shows as unusable while its kind is
            // already on the board, even if it is affordable.
            myRender.color = (canUse) ? (canuseColor) : (defaultColor);
            myManaText.color = (canUse) ? (Color.white) : (Color.red);
        }       
    }

    /// <summary>
    /// Must run before Update and the drag handlers, since it also fills myTransform.
    /// </summary>
    public void InitOnStart()
    {
        FindNullReference();

        var mydata = InventoryManager.Instance.deckList[MyIndex];
        towerDatas = DataManager.Instance.PlayerDeckStats[MyIndex];

        HasEquiped = mydata.isEquiped;

        this.ManaUse = (HasEquiped) ? (towerDatas.currentStats.ManaUse) : 99999;

        this.manatextIcon.enabled = HasEquiped;

        this.myTransform.localScale = Vector3.one;

        this.PlayerDeckTurretHead.enabled = HasEquiped;
        this.PlayerDeckTurretBody.enabled = HasEquiped;
        this.manaBackGround.enabled = HasEquiped;

        if (HasEquiped)
        {
            this.mixedTowerType = mydata.currentMixedTower;
            this.myTowerType = mydata.currentEquipTower;
            InventoryManager.Instance.SetBodyAndTurret(ref PlayerDeckTurretBody, ref PlayerDeckTurretHead, this.mixedTowerType);
        }
        else
        {
            this.myRender.color = Color.clear;
        }

        this.myManaText.text = (HasEquiped) ? string.Format("{0}", ManaUse) : string.Empty;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Only a usable card starts a drag. Otherwise itemBeingDragged stays null and the other
        // handlers do nothing.
        if (this.canUse && this.HasEquiped && GameManager.GameStarted)
        {
            itemBeingDragged = this;
            UIManager.Instance.SetCursorImage(this.mixedTowerType);
        }         
    }    

    public void OnDrag(PointerEventData eventData)
    {
        if (itemBeingDragged == null)
        {
            return;
        }

        if (this.canUse && this.HasEquiped && GameManager.GameStarted)
        {
            // The mask holds only the "Grid" layer bit. A zero-direction raycast acts as a point
            // test at the pointer's world position.
            LayerMask mask = 1 << LayerMask.NameToLayer("Grid");
            RaycastHit2D Hit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 100, mask);
            if (Hit2D.collider != null)
            {
                Player_Grid _grid = Hit2D.collider.GetComponent<Player_Grid>();

                // A cell is already selected. Moving to a different free cell moves the selection
                // and attack-range preview. Moving onto an occupied cell clears the selection.
                if (currentGrid != null)
                {
                    if (!_grid.isEquibed)
                    {
                        if (Hit2D.collider.gameObject != currentGrid.gameObject)
                        {
                            ResetGridSettings();
                            currentGrid = _grid;
                            currentGrid.IsSelecting = true;

                            StageManager.Instance.SetAttackRange(currentGrid.gridXPos, currentGrid.gridYPos, this.mixedTowerType);
                        }

                        if (beforeGrid != null)
                        {
                            beforeGrid.IsSelecting = false;
                        }

                        StageManager.Instance.SetGridOnSelected(currentGrid.gridXPos, currentGrid.gridYPos, currentGrid.isEquibed);
                    }
                    else
                    {
                        if (beforeGrid != null)
                        {
                            beforeGrid.IsSelecting = false;
                        }

                        this.ResetGridSettings();
                        currentGrid = null;
                    }
                }
                else
                {
                    // Nothing is selected yet. A free cell becomes the selection. An occupied cell
                    // is only highlighted and remembered as beforeGrid.
                    if (!_grid.isEquibed)
                    {
                        currentGrid = _grid;
                        currentGrid.IsSelecting = true;

                        StageManager.Instance.SetAttackRange(currentGrid.gridXPos, currentGrid.gridYPos, this.mixedTowerType);
                        StageManager.Instance.SetGridOnSelected(currentGrid.gridXPos, currentGrid.gridYPos, currentGrid.isEquibed);

                        if (beforeGrid != null)
                        {
                            beforeGrid.IsSelecting = false;
                        }
                    }
                    else
                    {
                        if (beforeGrid != null)
                        {
                            beforeGrid.IsSelecting = false;
                        }

                        _grid.IsSelecting = true;
                        StageManager.Instance.SetGridOnSelected(_grid.gridXPos, _grid.gridYPos, _grid.isEquibed);

                        beforeGrid = _grid;
                    }

                }
            }
            else
            {
                StageManager.Instance.SetOffGrid();

                this.ResetGridSettings();
                currentGrid = null;
            }
        }       
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (itemBeingDragged == null)
        {
            return;
        }

        // canUse is checked again on drop, since mana or the buff flags may have changed during
        // the drag.
        if (currentGrid != null && this.canUse && this.HasEquiped && GameManager.GameStarted)
        {
            if (!currentGrid.isEquibed)
            {
                StageManager.Instance.CURRENT_MANA -= this.ManaUse;
                UIManager.Instance.DurationEnergyText(this.ManaUse);
                currentGrid.EquipTower(myTowerType);
                UIManager.Instance.SetIngameTutoObject(0, false);

                Vector2 pos = new Vector2(currentGrid.gridXPos, currentGrid.gridYPos);
                TowerSpawnManager.Instance.SpawnTower(currentGrid, mixedTowerType, pos, this.towerDatas);
                didCanUseAnimation = false;
            }
        }

        // The cleanup runs on every drop, placed or not, so no highlight or cursor is left behind.
        StageManager.Instance.SetOffGrid();
        beforeGrid = null;
        itemBeingDragged = null;
        UIManager.Instance.SetOffIngameCursorPos();

        this.ResetGridSettings();
    }

    void ResetGridSettings()
    {
        StageManager.Instance.ResetGrid();
        StageManager.Instance.SetOffAttackRangeGrid();
    }
}
