/*
 * Serializable record pairing a tower type and mixed type with its current stats.
 */
using UnityEngine;
using System;

[Serializable]
public class PlayerDeckStats
{
    public MIXED_TOWER_TYPE MixedTowerType;
    public TowerType towerType;
    public TowerDefaultStats currentStats;
}
