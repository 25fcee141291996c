using UnityEngine;

/// <summary>
/// The player's money, score, checkpoint and stats, kept in PlayerStats.json, and the player's
/// health and death.
/// </summary>
public class PlayerStats : MonoBehaviour
{
    public int playerMoney;
    public int moneyThisRound;
    public int score;
    public int playerHighScore;
    public int playerSavedCheckPoint;
    public int playerPurchasedCheckPoints;
    public int playerLevel;
    public bool endlessMode;

    #region Stats

    public int playerMaxHealth;
    public int playerDamageModifier;
    public float playerSpeed;
    public float playerFireRate;

    // The starting stats of the saved checkpoint. These are what PlayerStats.json keeps.
    public int initialPlayerMaxHealth;
    public int initialPlayerDamageModifier;
    public float initialPlayerSpeed;
    public float initialPlayerFireRate;

    #endregion

    public int playerHealth;
    private bool isDead;

    public static PlayerStats Instance { get; set; }
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// The loaded stats drive the player from the start, at full health.
    /// </summary>
    void Start()
    {
        playerHealth = playerMaxHealth;
        ApplyStats();
        UIManager.Instance.txtMoneyEarned.text = "$ " + moneyThisRound;
        UIManager.Instance.txtScore.text = score.ToString();
    }

    /// <summary>
    /// Hands the stats to the player's movement and gun and shows the health.
    /// </summary>
    public void ApplyStats()
    {
        GetComponent<PlayerController>().speed = playerSpeed;
        PlayerBulletEmitter emitter = GetComponent<PlayerBulletEmitter>();
        emitter.fireRate = playerFireRate;
        emitter.bulletDamage = playerDamageModifier;
        UIManager.Instance.txtPlayerHealth.text = playerHealth.ToString();
    }

    public void DealDamage(int damage)
    {
        // The player dies once, so the game-over flow opens once.
        if (isDead)
        {
            return;
        }

        playerHealth -= damage;
        UIManager.Instance.txtPlayerHealth.text = playerHealth.ToString();
        SoundManager.Instance.CallPlayerHurtSound().start();

        if (playerHealth <= 0)
        {
            isDead = true;
            gameObject.SetActive(false);
            SoundManager.Instance.CallPlayerDieSound().start();

            if (IAPManager.Instance.removeAdsIsPurchased == false)
            {
                // While ads are on, the player is offered to double the money by an ad and the
                // half-price remove-ads promo. Both lead to the game-over panel.
                UIManager.Instance.TurnOnDoubleYourMoneyPanel();
                UIManager.Instance.TurnOnPromoPanel();
            }
            else
            {
                UIManager.Instance.TurnOnGameOverPanel();
            }
        }
    }

    #region SaveAndReset

    void OnEnable()
    {
        LoadState(PlayerStatsDTO.Load());
    }
    void OnDisable()
    {
        SaveState();
    }
    void OnApplicationPause()
    {
        SaveState();
    }
    void OnApplicationQuit()
    {
        SaveState();
    }
    void OnDestroy()
    {
        SaveState();
    }

    /// <summary>
    /// The stats start from the checkpoint's and the score from the score at that checkpoint.
    /// </summary>
    private void LoadState(PlayerStatsDTO load)
    {
        this.playerMoney = load.playerMoney;
        this.moneyThisRound = load.moneyThisRound;
        this.playerHighScore = load.playerHighScore;
        this.score = load.playerHighScore;
        this.playerSavedCheckPoint = load.playerSavedCheckPoint;
        this.playerPurchasedCheckPoints = load.playerPurchasedCheckPoints;
        this.playerMaxHealth = this.initialPlayerMaxHealth = load.playerMaxHealth;
        this.playerDamageModifier = this.initialPlayerDamageModifier = load.playerDamageModifier;
        this.playerSpeed = this.initialPlayerSpeed = load.playerSpeed;
        this.playerFireRate = this.initialPlayerFireRate = load.playerFireRate;
        this.playerLevel = load.playerLevel;
        this.endlessMode = load.endlessMode;
    }

    private void SaveState()
    {
        PlayerStatsDTO dto = new PlayerStatsDTO
        {
            playerMoney = this.playerMoney,
            moneyThisRound = this.moneyThisRound,
            playerHighScore = this.playerHighScore,
            playerSavedCheckPoint = this.playerSavedCheckPoint,
            playerPurchasedCheckPoints = this.playerPurchasedCheckPoints,
            playerMaxHealth = this.initialPlayerMaxHealth,
            playerDamageModifier = this.initialPlayerDamageModifier,
            playerSpeed = this.initialPlayerSpeed,
            playerFireRate = this.initialPlayerFireRate,
            playerLevel = this.playerLevel,
            endlessMode = this.endlessMode
        };

        DataController.SaveGameData(DataController.SaveToString(dto), "PlayerStats.json");
    }

    /// <summary>
    /// Every saved value goes back to a new game's.
    /// </summary>
    public void ResetState()
    {
        LoadState(new PlayerStatsDTO());
    }
    #endregion
}
