using UnityEngine;

/// <summary>
/// One of the three power-ups offered after a checkpoint. Taking one raises its stat by a step and
/// starts the next wave.
/// </summary>
public class PowerUpPickUp : MonoBehaviour
{
    public enum PowerUpType { Bullet, Sheild, Speed }

    public PowerUpType powerUpType;

    private void OnTriggerEnter2D(Collider2D triggerCollider)
    {
        if (triggerCollider.CompareTag("Player"))
        {
            PlayerStats stats = PlayerStats.Instance;
            switch (powerUpType)
            {
                case PowerUpType.Bullet:
                    stats.playerDamageModifier++;
                    break;
                case PowerUpType.Sheild:
                    stats.playerMaxHealth++;
                    stats.playerHealth++;
                    break;
                case PowerUpType.Speed:
                    stats.playerSpeed++;
                    break;
            }
            stats.ApplyStats();
            SoundManager.Instance.CallPlayerUpgradeSound().start();
            EnemyManager.Instance.hasPickedUpPowerUp = true;

            // All three go, so none is left over for the next wave.
            Destroy(PowerUpManager.Instance.powerSlot1);
            Destroy(PowerUpManager.Instance.powerSlot2);
            Destroy(PowerUpManager.Instance.powerSlot3);
        }
    }
}
