/*
 * Keeps a daily reset stamp, reading it from IdleManager.json when enabled and writing it back
 * whenever the object is disabled, paused, quit or destroyed. At wake it asks a web time service
 * for the current time and records how far that clock is from the device's. If more than 24 hours
 * have passed since the stamp, or no stamp exists, it restamps, resets player stats and skills,
 * and reloads the first scene.
 */
using System;
using System.Collections;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IdleManager : MonoBehaviour
{
    public static IdleManager Instance { get; set; }
    public string resetDate;
    // The time service's clock less this device's, once the service has answered.
    private TimeSpan serverClockOffset;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        // The coroutine runs until the web request and then waits, so resetDate, which is read in
        // OnEnable after Awake, is loaded before it is compared.
        GetServerTime();
    }

    private void OnEnable()
    {
        IdleManagerDTO IdleData = IdleManagerDTO.Load();

        resetDate = IdleData.resetDate;
    }

    private void OnDisable()
    {
        SaveState();
    }

    private void OnApplicationPause()
    {
        SaveState();
    }

    private void OnApplicationQuit()
    {
        SaveState();
    }

    private void OnDestroy()
    {
        SaveState();
    }

    private void SaveState()
    {
        DataController.SaveGameData(DataController.SaveToString(new IdleManagerDTO
        {
            resetDate = resetDate
        }), "IdleManager.json");
    }

    public void ResetState()
    {
        // Stamped on the time service's clock, which the next reset is checked against.
        resetDate = (DateTime.Now + serverClockOffset).ToString();
    }

    public void GetServerTime()
    {
        StartCoroutine(ServerTime());
    }

    IEnumerator ServerTime()
    {
        using WWW www = new WWW("https://time.example/WebServices/TimeService.asmx/DateTimeNow");

        yield return www;
        if (String.IsNullOrEmpty(www.error))
        {
            XmlDocument XMLResult = new XmlDocument();
            XMLResult.XmlResolver = null;
            XMLResult.LoadXml(www.text);

            DateTime serverDateTime = new DateTime();

            if (DateTime.TryParse(XMLResult.InnerText, out serverDateTime))
            {
                serverClockOffset = serverDateTime - DateTime.Now;
            }

            DateTime oldDateTime = new DateTime();

            DateTime.TryParse(resetDate, out oldDateTime);

            // 24 * 60 is 1440 minutes. A stamp that cannot be parsed leaves oldDateTime at
            // DateTime.MinValue, so the gap is far more than a day and a reset follows.
            if ((serverDateTime - oldDateTime).TotalMinutes > (24 * 60) || String.IsNullOrEmpty(resetDate))
            {
                Instance.ResetState();
                PlayerStats.Instance.ResetState();
                PlayerSkillManager.Instance.ResetState();
                SceneManager.LoadScene(0);
            }
        }
    }
}
