/*
 * A serializable bundle of one tower's default mana cost, damage and timing values.
 */
using System;

[Serializable]
public struct TowerDefaultStats
{
    public int ManaUse;
    public float Damage;
    public float SkillDamage;
    public float LifeTime;
    public float AttackSpeed;
}
