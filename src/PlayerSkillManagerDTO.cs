/*
 * Holds the owned skills, one flag per skill choice, as saved in PlayerSkillManager.json.
 */
using System;
using UnityEngine;

/// <summary>
/// The owned skills as saved in PlayerSkillManager.json. A missing file owns none.
/// </summary>
[Serializable]
public class PlayerSkillManagerDTO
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

    public static PlayerSkillManagerDTO Load()
    {
        string data = DataController.LoadGameData("PlayerSkillManager.json");

        // An empty or missing file gives all ten flags false. JSON that lacks a flag leaves that
        // flag false as well.
        return String.IsNullOrEmpty(data) ? new PlayerSkillManagerDTO() : JsonUtility.FromJson<PlayerSkillManagerDTO>(data);
    }
}
