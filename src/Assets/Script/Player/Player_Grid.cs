/*
 * A board cell that records its integer grid coordinates, taken from its rounded local position at
 * Start, and whether a tower occupies it.
 */
using UnityEngine;

public class Player_Grid : MonoBehaviour
{
    public bool isBlackGrid;
    public int gridXPos;
    public int gridYPos;
    SpriteRenderer myRender;

    public bool IsSelecting;

    public bool isEquibed;

    private void Start()
    {
        Vector2 pos = transform.localPosition;
        // Rounds to the nearest cell, so a local position of (2.4, 3.6) becomes (2, 4).
        Init(Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y));
    }

    void OnEnable()
    {
        if (myRender == null)
        {
            myRender = GetComponent<SpriteRenderer>();
        }
    }

    public void Init(int x, int y)
    {
        gridXPos = x;
        gridYPos = y;
    }

    public void EquipTower(TowerType type)
    {
        isEquibed = true;
    }

    public void SetNoneEquipTower()
    {
        isEquibed = false;
    }
}
