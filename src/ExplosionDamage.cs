using UnityEngine;
using System.Collections;

/// <summary>
/// Pooled explosion: every enable lasts 0.2 seconds, then the object is switched off for reuse.
/// </summary>
public class ExplosionDamage : MonoBehaviour {


    //initialising what happens when the object is enabled
    private void OnEnable()
    {
        //starts a timed execution
        StartCoroutine(WaitToDie());
    }

    //if the object enters a certain known object with a trigger collider it triggers its own WaitToDie() couroutine
    private void OnTriggerEnter2D(Collider2D triggerCollider)
    {
        //determining whether the other object is the enemy
        if (triggerCollider.CompareTag("Enemy"))
        {

            EnemyStats enemyStats = triggerCollider.GetComponentInParent<EnemyStats>();
            // Enemies take a flat 100 and the player 1. Each hit starts another WaitToDie, but the
            // one from OnEnable still ends the explosion 0.2 s after it appeared.
            enemyStats.DealDamage(100);
            StartCoroutine(WaitToDie());
            CamShake.Instance.shakeDuration = 0.05f;
        }

        //if the explosion collides with the player it deals a hit to their health
        if (triggerCollider.CompareTag("Player"))
        {

            PlayerStats playerStats = triggerCollider.GetComponentInParent<PlayerStats>();
            playerStats.DealDamage(1);
            StartCoroutine(WaitToDie());
            CamShake.Instance.shakeDuration = 0.05f;
        }
    }

    //wait before destroying explosion objects
    private IEnumerator WaitToDie()
    {
        //defining the wait period
        yield return new WaitForSeconds(0.2f);
        //turn off the gameobject. we dont destroy the gameobject since it is more effective to preproduce multiple gameobjects and be able to turn them on and off. This method deals better with system performance issues
        gameObject.SetActive(false);
    }


}
