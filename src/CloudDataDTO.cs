using System;
using UnityEngine;

/// <summary>
/// Everything GPGManager keeps in the cloud save: the player's stats, the owned skills and the
/// reset date. Locally it is kept under the app's identifier.
/// </summary>
[Serializable]
public class CloudDataDTO : PlayerStatsDTO
{
    public bool isSkillChoiceOne;
    public bool isSkillChoiceTwo;
    public bool isSkillChoiceThree;
    public bool isSkillChoiceFour;
    public bool isSkillChoiceFive;
    public bool isSkillChoiceSix;
    public bool isSkillChoiceSeven;
    public bool isSkillChoiceEight;
    public bool isSkillChoiceNine;
    public bool isSkillChoiceTen;
    public string resetDate;

    public static new CloudDataDTO Load()
    {
        return Load(DataController.LoadGameData(Application.identifier + ".json"));
    }

    /// <summary>
    /// Parses saved text; empty text gives a new game's values.
    /// </summary>
    public static CloudDataDTO Load(string data)
    {
        return String.IsNullOrEmpty(data) ? new CloudDataDTO() : JsonUtility.FromJson<CloudDataDTO>(data);
    }
}
