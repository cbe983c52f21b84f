/*
 * Spawns player towers from the pool and records each one in a static list. When GameManager
 * raises its delay event, a coroutine despawns the recorded towers from left to right, 0.05
 * seconds apart, and then empties the list. While the game runs, it also records whether the
 * primary button is held.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EZ_Pooling;
using UnityEngine;

public class TowerSpawnManager : MonoBehaviour
{
    public static TowerSpawnManager Instance;
    public PlayerTower[] towerObjects;
    /// <summary>
    /// Because the list is static, every instance shares it and it outlives this component.
    /// </summary>
    public static List<PlayerTower> currentSpawnedTower = new List<PlayerTower>();
    public static bool isTouchingScreen = false;
    public Color gridSelectedColor;

    void Awake()
    {
        Instance = this;
        GameManager.OnDelayFinishDelayStarted += OnDelayFinishDelayStart;
    }

    void OnDisable()
    {
        GameManager.OnDelayFinishDelayStarted -= OnDelayFinishDelayStart;
    }

    void Update()
    {
        if (GameManager.GameStarted)
        {
            isTouchingScreen = Input.GetMouseButton(0);
        }
    }

    private void OnDelayFinishDelayStart()
    {
        StartCoroutine("DespawnAllTurrets");
    }

    IEnumerator DespawnAllTurrets()
    {
        currentSpawnedTower.Sort(SortByXPos);
        // Iterates over a copy, so the list can change while the coroutine waits between towers.
        foreach (PlayerTower tower in currentSpawnedTower.ToArray())
        {
            tower.SetDelayDespawn();
            yield return new WaitForSeconds(0.05f);
        }

        currentSpawnedTower.Clear();
    }

    /// <summary>
    /// Sorts by ascending world x: towers at x 2 and -1 come out as -1, then 2.
    /// </summary>
    int SortByXPos(PlayerTower c1, PlayerTower c2)
    {
        float p1 = c1.myTransform.position.x;
        float p2 = c2.myTransform.position.x;
        if (p1 > p2)
        {
            return 1;
        }
        else if (p1 < p2)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }

    public void SpawnTower(Player_Grid grid, MIXED_TOWER_TYPE towerType, Vector2 SpawnPos, PlayerDeckStats datas)
    {
        // The enum value indexes towerObjects, so that array must follow the enum's order.
        PlayerTower tower = EZ_PoolManager.Spawn(towerObjects[(int)towerType].transform, SpawnPos, Quaternion.identity).GetComponent<PlayerTower>();
        currentSpawnedTower.Add(tower);
        tower.Init(grid, datas);
    }
}
