/*
 * Fires pooled boss missiles in a pattern chosen by the boss's shoot type and spawns mini mobs
 * near the boss. Init has to run first, because Shoot and RandomSpawn use the boss and transform
 * that only Init stores.
 */
using UnityEngine;
using EZ_Pooling;

public class BossShooter : MonoBehaviour
{
    private Enemy myBoss;
    private Transform myTransform;

    //THREE 발사 각도 간격
    private float threeSpread = 15f;

    public void Init(Enemy boss)
    {
        myBoss = boss;

        if (myTransform == null)
        {
            myTransform = GetComponent<Transform>();
        }
    }

    public void Shoot()
    {
        switch (myBoss.bossShootType)
        {
            case EnemyBossShootType.NORMAL:
                ShootMissiles(1, 180, 0);
                break;
            case EnemyBossShootType.THREE:
                // The fan is centred on 180, straight down. With a count of 3 the angles are 165,
                // 180 and 195.
                ShootMissiles(Enums.THREE_SHOOTCOUNT, 180 - threeSpread * (Enums.THREE_SHOOTCOUNT - 1) / 2f, threeSpread);
                break;
            case EnemyBossShootType.SPRINKLER:
                ShootMissiles(Enums.SPRINGKLER_SHOOTCOUNT, 0, 360f / Enums.SPRINGKLER_SHOOTCOUNT);
                break;
            case EnemyBossShootType.PLUS:
                ShootMissiles(Enums.PLUS_SHOOTCOUNT, 0, 360f / Enums.PLUS_SHOOTCOUNT);
                break;
        }
    }

    //z 0 이 위쪽, 180 이 아래쪽
    private void ShootMissiles(int count, float startZ, float stepZ)
    {
        for (int i = 0; i < count; i++)
        {
            EZ_PoolManager.Spawn(StageManager.Instance.bossMissile.transform, myTransform.position, Quaternion.Euler(0, 0, startZ + stepZ * i));
        }
    }

    public void RandomSpawn()
    {
        // Random.Range with ints excludes the maximum, so x is a column from 0 to GridXMax - 1.
        // For a boss of level 3, the mini mobs get level 30 and 60 HP.
        int x = Random.Range(0, StageManager.Instance.GridXMax);
        float y = Mathf.Max(myBoss.myTransform.position.y, Enums.BossSpawnMinYPosition);

        int level = myBoss.myLevel * 10;
        int hp = level * 2;

        StageManager.Instance.SpawnBossMiniMobs(new Vector2(x, y), hp, level);
    }
}
