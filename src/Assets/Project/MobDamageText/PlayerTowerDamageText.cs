/*
 * Shows damage text by reusing the inherited coin-image spawn at a position.
 */
using UnityEngine;

public class PlayerTowerDamageText : MobCoinimage
{
    public void SpawnDamageText(Vector2 spawnPos)
    {
        SpawnMobCoinImage(spawnPos);
    }
}
