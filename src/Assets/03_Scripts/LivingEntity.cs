/*
 * Base for damageable pooled objects: Init sets full health and marks the object alive, TakeDamage
 * lowers health, and Die despawns it to the pool.
 */
using UnityEngine;

public class LivingEntity : MonoBehaviour, IDamageable
{
    public  bool isAlive;
    #region IDamageable implementation

    public float startingHealth { get; protected set; }

    public float health { get; protected set; }


    public virtual void Init(int lev,  int hp, int MobGoldCost)
    {
        startingHealth = hp;
        health = startingHealth;
        isAlive = true;
    }

    /// <summary>
    /// 실제 데미지값이 적용되는 함수
    /// </summary>
    /// <param name="damage"></param>
    public virtual void TakeDamage(float damage)
    { 

        // The isAlive check stops a second Die call; health may go below zero.
        health -= damage;

        if (health <= 0 && isAlive)
        {
            Die();
        }
    }

   
    /// <summary>
    /// 즉시 파괴
    /// </summary>
    [ContextMenu("Self Destruct")]
    public virtual void Die()
    {
        isAlive = false;
        EZ_Pooling.EZ_PoolManager.Despawn(transform);
    }
    #endregion
}
