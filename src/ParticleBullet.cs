using UnityEngine;

/// <summary>
/// Each particle hit deals a flat 10, regardless of the player's damage modifier or skills, plus a
/// 0.3 s shake.
/// </summary>
public class ParticleBullet : MonoBehaviour //create a particle bullet script to detect collisions for player bullets after the bullet turns  into a particle
{
    private void OnParticleCollision(GameObject other)//on collision of an enemy.
    {
                
        if (other.CompareTag("Enemy"))
        {
            EnemyStats enemyStats = other.gameObject.GetComponentInParent<EnemyStats>();
            enemyStats.DealDamage(10); //have to deal with two gamoeobjects in parents.
            CamShake.Instance.shakeDuration = 0.3f;
        }
    }

}
