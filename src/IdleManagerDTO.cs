using System;
using UnityEngine;

/// <summary>
/// The date of the last reset as saved in IdleManager.json. A missing file has none, so the next
/// answer from the time service resets the game.
/// </summary>
[Serializable]
public class IdleManagerDTO
{
    public string resetDate;

    public static IdleManagerDTO Load()
    {
        string data = DataController.LoadGameData("IdleManager.json");

        return String.IsNullOrEmpty(data) ? new IdleManagerDTO() : JsonUtility.FromJson<IdleManagerDTO>(data);
    }
}
