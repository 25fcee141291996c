/*
 * A pooled player bullet that switches off after 100 physics steps or on hitting an enemy, dealing
 * base damage plus the emitter damage read on each enable.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    
    public Vector2 location = Vector2.zero, velocity, timeStopVelocity;
    public int bulletbaseDamage = 1;
    private int DamageModifer;
    private Rigidbody2D rb;
    private Vector2 currentForce;
    public LayerMask obstacleMask;
    public GameObject player;
    private int timer;
    void Awake()
    {
        Rigidbody2D rb = GetComponent<Rigidbody2D>();
        // OnEnable reads from this player, so a Player-tagged object must exist before the bullet
        // is first enabled.
        player = GameObject.FindWithTag("Player");
    }

    void OnEnable()
    {
        
        DamageModifer = player.GetComponent<PlayerBulletEmitter>().bulletDamage;
    }

    void OnDisable()
    {
        // A bullet switched off part-way, on a hit, lives its full count the next time it is fired.
        timer = 0;
    }
    void FixedUpdate()
    {
        // Counts physics steps, so lifetime follows the fixed timestep rather than frame rate.
        timer++;
        
        if (timer == 100)
        {
            gameObject.SetActive(false);
            timer = 0;
        }
    }
    void OnTriggerEnter2D(Collider2D triggerCollider)
    {

        if (triggerCollider.tag == "Enemy")
        {
            EnemyStats enemyStats = triggerCollider.gameObject.GetComponentInParent<EnemyStats>();
            ParticleManager.Instance.CallBulletHit(gameObject.transform.position);
            if(enemyStats != null)
            {

                // Skill six doubles only the modifier: base 1 and modifier 3 give 4 normally, 7
                // with the skill.
                if (PlayerSkillManager.Instance.isSkillChoiceSix == true)
                {
                    enemyStats.DealDamage(bulletbaseDamage + (DamageModifer * 2));
                }
                else
                {
                    enemyStats.DealDamage(bulletbaseDamage + DamageModifer);
                }
            }
            
            // With skill four the bullet stays live after a hit and can strike more enemies until
            // its timer runs out.
            if (PlayerSkillManager.Instance.isSkillChoiceFour == false)
            {
                gameObject.SetActive(false);
            }
            
            
        }
    }
}
