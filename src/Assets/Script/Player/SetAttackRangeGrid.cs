/*
 * Shows which grid cells a tower type placed at a cell would reach, using the pooled markers.
 * SetOn rebuilds a reached-cell table, either by tracing missile rays or by an offset rule per
 * cell, then moves one marker onto each reached cell. SetOff hides every marker.
 */
using UnityEngine;

public class SetAttackRangeGrid : MonoBehaviour
{
    //칸마다 하나씩
    public SpriteRenderer[] markers;

    /// <summary>
    /// The cells the current tower reaches, indexed [column, row]. SetOn rebuilds it each time, and
    /// MarkRay writes into it.
    /// </summary>
    private bool[,] reached;

    public void SetOn(int x, int y, MIXED_TOWER_TYPE type)
    {
        int xMax = StageManager.Instance.GridXMax;
        int yMax = StageManager.Instance.GridYMax;
        TowerType towerType = TowerSpawnManager.Instance.towerObjects[(int)type].myTowerType;

        reached = new bool[xMax, yMax];

        // Shooting towers mark the cells their missiles cross. Every other type tests each cell's
        // offset from the tower.
        switch (towerType)
        {
            case TowerType.LINE:
                MarkRay(x, y, 0);
                break;
            case TowerType.THREE:
                MarkRay(x, y, -10);
                MarkRay(x, y, 0);
                MarkRay(x, y, 10);
                break;
            case TowerType.SPRINKLER:
                for (int i = 0; i < 12; i++) MarkRay(x, y, 30 * i);
                break;
            case TowerType.PLUS:
                for (int i = 0; i < 4; i++) MarkRay(x, y, 90 * i);
                break;
            case TowerType.BACK:
                MarkRay(x, y, 180);
                break;
            default:
                for (int i = 0; i < xMax; i++)
                {
                    for (int j = 0; j < yMax; j++)
                    {
                        reached[i, j] = Reaches(towerType, i - x, j - y);
                    }
                }
                break;
        }

        // Reached cells take markers in column order. Cells beyond the marker count stay unshown,
        // and spare markers are hidden below.
        int n = 0;
        for (int i = 0; i < xMax; i++)
        {
            for (int j = 0; j < yMax; j++)
            {
                if (reached[i, j] && n < markers.Length)
                {
                    markers[n].transform.position = new Vector2(i, j);
                    markers[n].enabled = true;
                    n++;
                }
            }
        }

        for (int i = n; i < markers.Length; i++)
        {
            markers[i].enabled = false;
        }
    }

    public void SetOff()
    {
        for (int i = 0; i < markers.Length; i++)
        {
            markers[i].enabled = false;
        }
    }

    //미사일이 지나가는 칸 (z도 회전한 위쪽 방향)
    private void MarkRay(int x, int y, float z)
    {
        Vector2 dir = Quaternion.Euler(0, 0, z) * Vector3.up;

        // Sampling every quarter cell from t = 1.1 leaves out the tower's own cell and catches the
        // cells a slanted ray clips; 12 reaches past any cell of a 9 x 5 grid. For z = 30 the
        // direction is (-0.5, 0.87), so from (4, 0) the first sample lands on (3, 1).
        for (float t = 1.1f; t < 12f; t += 0.25f)
        {
            int cx = Mathf.RoundToInt(x + dir.x * t);
            int cy = Mathf.RoundToInt(y + dir.y * t);

            if (cx >= 0 && cx < reached.GetLength(0) && cy >= 0 && cy < reached.GetLength(1))
            {
                reached[cx, cy] = true;
            }
        }
    }

    //근접, 유도, 버프, 벽
    private bool Reaches(TowerType type, int dx, int dy)
    {
        // Offsets count from the tower. CLOSE_3X3 covers the three columns around it in the two
        // rows above (6 cells), the buff towers a 5 x 5 square without their own cell (24 cells),
        // and WALL only its own cell. Any other type reaches nothing.
        bool self = dx == 0 && dy == 0;

        switch (type)
        {
            case TowerType.GUIDE:
                return !self;
            case TowerType.CLOSE_3X3:
                return Mathf.Abs(dx) <= 1 && (dy == 1 || dy == 2);
            case TowerType.CLOSE_1X10:
                return dx == 0 && !self;
            case TowerType.CLOSE_10X1:
                return dy == 0 && !self;
            case TowerType.BUFF_ATTACKSPD:
            case TowerType.BUFF_DAMAGE:
                return Mathf.Abs(dx) <= 2 && Mathf.Abs(dy) <= 2 && !self;
            case TowerType.WALL:
                return self;
        }

        return false;
    }
}
