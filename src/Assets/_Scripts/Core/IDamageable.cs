/// <summary>
/// Anything that can be given a float amount of damage.
/// </summary>
public interface IDamageable
{
    void TakeDamage(float damage);
}
