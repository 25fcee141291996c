using System;
using UnityEngine;

/// <summary>
/// The player's progress as saved in PlayerStats.json. The values a field starts with are a new
/// game's, which a missing file gives.
/// </summary>
[Serializable]
public class PlayerStatsDTO
{
    public int playerMoney;
    public int moneyThisRound;
    public int playerHighScore;
    public int playerSavedCheckPoint;
    public int playerPurchasedCheckPoints;
    public int playerMaxHealth = 10;
    public int playerDamageModifier = 1;
    public float playerSpeed = 5f;
    public float playerFireRate = 0.5f;
    public int playerLevel;
    public bool endlessMode;

    public static PlayerStatsDTO Load()
    {
        string data = DataController.LoadGameData("PlayerStats.json");

        return String.IsNullOrEmpty(data) ? new PlayerStatsDTO() : JsonUtility.FromJson<PlayerStatsDTO>(data);
    }
}
