using UnityEngine;

/// <summary>
/// Particle hits on the Player cost 1 health and a 0.3 s shake. Owning skill seven blocks them
/// completely.
/// </summary>
public class EnemyParticleBullet : MonoBehaviour //created an enemy bullet pricle script to attach to the particles for enemy shooters
{
    private void OnParticleCollision(GameObject other) // hit the player
    {     

        if (other.CompareTag("Player"))
        {
            if(PlayerSkillManager.Instance.isSkillChoiceSeven) // if they have skill 7 they are inmune for these attacks
            {
            //inmune
            }
            else
            {
                PlayerStats.Instance.DealDamage(1);
                CamShake.Instance.shakeDuration = 0.3f;
            }
            
        }
    }

}
