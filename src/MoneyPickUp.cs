using UnityEngine;

/// <summary>
/// The dollar sign an enemy drops. The player's touch adds one to the round's money.
/// </summary>
public class MoneyPickUp : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D triggerCollider)
    {
        if (triggerCollider.CompareTag("Player"))
        {
            PlayerStats.Instance.moneyThisRound++;
            UIManager.Instance.txtMoneyEarned.text = "$ " + PlayerStats.Instance.moneyThisRound;
            ParticleManager.Instance.CallPickUpParticle(transform.position);
            SoundManager.Instance.CallPlayerMoneySound().start();
            // Hidden, not destroyed, so PowerUpManager can drop it again.
            gameObject.SetActive(false);
        }
    }
}
