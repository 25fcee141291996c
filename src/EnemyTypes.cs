/// <summary>
/// The kinds of enemy EnemyManager spawns, one pool each.
/// </summary>
public enum EnemyTypes
{
    Standard,
    FastEnemy,
    ShootingEnemy,
    BulletBoy,
    FireBoy
}
