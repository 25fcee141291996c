using UnityEngine;

/// <summary>
/// Health, speed and pool slot of one enemy. A kill frees the slot, drops money, scores and counts
/// toward the wave.
/// </summary>
public class EnemyStats : MonoBehaviour
{
    public bool isActivated;
    public int enemyHealth;
    public float enemySpeed;

    // Update is called once per frame
    void Update()
    {
        // Heads straight for the player at enemySpeed units per second.
        transform.position = Vector3.MoveTowards(transform.position, EnemyManager.Instance.player.transform.position, enemySpeed * Time.deltaTime);
    }

    public void DealDamage(int damage)
    {
        // Already dead: a second hit in the same step counts no second kill.
        if (enemyHealth <= 0)
        {
            return;
        }

        enemyHealth -= damage;
        SoundManager.Instance.CallEnemyHurt().start();

        if (enemyHealth <= 0)
        {
            Die();
        }
    }

    private void Die()
    {
        Vector2 location = transform.position;
        // From the wave limit on only the boss spawns, so this kill is the boss's.
        bool isBoss = EnemyManager.Instance.waveCounter >= EnemyManager.Instance.waveLimit;

        isActivated = false;
        gameObject.SetActive(false);
        ParticleManager.Instance.CallExplosion(location);
        PowerUpManager.Instance.CallMoney(location);
        SoundManager.Instance.CallEnemyDie().start();

        PlayerStats.Instance.score++;
        UIManager.Instance.txtScore.text = PlayerStats.Instance.score.ToString();
        // Same time on screen as the combo counter starts with.
        UIManager.Instance.killCombo++;
        UIManager.Instance.comboTimer = 1.5f;

        EnemyManager.Instance.spawnKills++;
        EnemyManager.Instance.CheckNextWave();

        if (isBoss)
        {
            UIManager.Instance.TurnOnWinnerPanel();
        }
    }
}
