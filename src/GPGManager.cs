using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

/// <summary>
/// Persists across scenes as a single instance and keeps the local save file and the Play Games
/// saved game named FILENAME in step with each other.
/// </summary>
public class GPGManager : MonoBehaviour
{
    //Our Singleton Instance
    public static GPGManager Instance { get; set; }
    //For when our player loses progress, stores object info and
    public GameObject panelSavedGame;
    public GameObject btnRestoreData;
    public GameObject btnStartAgain;
    public GameObject txtLoading;
    /// <summary>
    /// Set by the restore button and never cleared here, so once true any later LoadingData passes
    /// its wait at once.
    /// </summary>
    public bool loadData;

    //Get our app name to use as a file name
    private string FILENAME;

    //Our Awake code
    void Awake()
    {
        //Check if our Instance is null
        if (Instance == null)
        {
            //Set our Instance to this one
            Instance = this;
            //Don't destroy it when we switch scenes
            DontDestroyOnLoad(transform.gameObject);
        }
        //If Instance is not null
        else
        {
            //We can destroy it, I realize we only need Awake Code for autologin
            Destroy(gameObject);
        }
        //Set name of our Save file
        FILENAME = Application.identifier + ".json";
    }
    void Start()
    {
        // The SavedGame calls below need saved games enabled in this configuration.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();

        // Initialize the Google Play Games platform
        PlayGamesPlatform.InitializeInstance(config);
        // Activate Google Play Games
        PlayGamesPlatform.Activate();
        //Login
        StartCoroutine(LogIn());
    }

    void OnEnable()
    {
    }

    /// <summary>
    /// Each of these lifecycle hooks starts a cloud save, and SaveData does nothing while the user
    /// is not signed in. OnApplicationPause fires on both pause and resume, so it saves twice per
    /// cycle.
    /// </summary>
    void OnDisable()
    {
        SaveData();
    }

    void OnApplicationPause()
    {
        SaveData();
    }

    void OnApplicationQuit()
    {
        SaveData();
    }

    void OnDestroy()
    {
        SaveData();
    }
    //Login Code
    IEnumerator LogIn()
    {
        yield return new WaitForSeconds(1f);
        //Authenticate
        Social.localUser.Authenticate((bool success) =>
        {
            //Check if success
            if (success && (!PlayerPrefs.HasKey("IsFirstTime")))
            {
                // Runs only on the first successful sign-in on this device; later sign-ins never
                // pull the cloud save on their own.
                Instance.LoadData();
                // Set only after a successful sign-in, so a failed or cancelled sign-in tries the
                // restore again on the next launch.
                PlayerPrefs.SetInt("IsFirstTime", 1);
            }
        });
    }

    //Google Play Leaderboard
    public void btnLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }
    
    public void btnRestoreDataClicked()
    {
        // Releases the per-frame wait in LoadingData.
        loadData = true;
    }

    public void btnStartAgainClicked()
    {
        panelSavedGame.SetActive(false);
        // Ends the LoadingData wait so the cloud save is never read, but it also stops every other
        // coroutine on this component, LogIn included if it is still pending.
        StopAllCoroutines();
    }

    //Report score
    public void OnAddHighScoreToLeaderBorad(int playerHighScore)
    {
        Social.ReportScore(playerHighScore, "YOUR_HIGH_SCORE_LEADERBOARD_ID", (bool success) =>
        {
            // handle success or failure
        });
    }

    public void OnAddBestTimeToLeaderBorad(float playerEndlessModeBestTime)
    {
        // Convert.ToInt64 rounds to nearest with ties to even: 12.5 reports 12 and 13.5 reports
        // 14.
        Social.ReportScore(Convert.ToInt64(playerEndlessModeBestTime), "YOUR_BEST_TIME_LEADERBOARD_ID", (bool success) =>
        {
            // handle success or failure
        });
    }

    //Log Out
    public void OnLogOut()
    {
        ((PlayGamesPlatform)Social.Active).SignOut();
    }

    //Saving Data
    public void SaveData()
    {
        //First Check if we are signed in 
        if (Social.localUser.authenticated)
        {
            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithManualConflictResolution(FILENAME, DataSource.ReadCacheOrNetwork,
            true, ResolveConflict, OnSaved);
        }
    }
    private void OnSaved(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        // The commit runs only once the open has succeeded; a failed open drops this save without
        // a message.
        if (status == SavedGameRequestStatus.Success)
        {
            SaveGame(game);
        }
    }

    /// <summary>
    /// PlayerStats, PlayerSkillManager and IdleManager instances must all exist here, or building
    /// the DTO throws.
    /// </summary>
    private void SaveGame(ISavedGameMetadata game)
    {
        //Retrieves our Data and stores them into our Save DTO
        CloudDataDTO Save = CloudDataDTO.Load();
        Save.playerMoney = PlayerStats.Instance.playerMoney;
        Save.moneyThisRound = PlayerStats.Instance.moneyThisRound;
        Save.playerHighScore = PlayerStats.Instance.playerHighScore;
        Save.playerSavedCheckPoint = PlayerStats.Instance.playerSavedCheckPoint;
        Save.playerPurchasedCheckPoints = PlayerStats.Instance.playerPurchasedCheckPoints;
        Save.playerMaxHealth = PlayerStats.Instance.playerMaxHealth;
        Save.playerDamageModifier = PlayerStats.Instance.playerDamageModifier;
        Save.playerSpeed = PlayerStats.Instance.playerSpeed;
        Save.playerFireRate = PlayerStats.Instance.playerFireRate;
        Save.playerLevel = PlayerStats.Instance.playerLevel;
        Save.endlessMode = PlayerStats.Instance.endlessMode;
        Save.isSkillChoiceOne = PlayerSkillManager.Instance.isSkillChoiceOne;
        Save.isSkillChoiceTwo = PlayerSkillManager.Instance.isSkillChoiceTwo;
        Save.isSkillChoiceThree = PlayerSkillManager.Instance.isSkillChoiceThree;
        Save.isSkillChoiceFour = PlayerSkillManager.Instance.isSkillChoiceFour;
        Save.isSkillChoiceFive = PlayerSkillManager.Instance.isSkillChoiceFive;
        Save.isSkillChoiceSix = PlayerSkillManager.Instance.isSkillChoiceSix;
        Save.isSkillChoiceSeven = PlayerSkillManager.Instance.isSkillChoiceSeven;
        Save.isSkillChoiceEight = PlayerSkillManager.Instance.isSkillChoiceEight;
        Save.isSkillChoiceNine = PlayerSkillManager.Instance.isSkillChoiceNine;
        Save.isSkillChoiceTen = PlayerSkillManager.Instance.isSkillChoiceTen;
        Save.resetDate = IdleManager.Instance.resetDate;

        // The DTO is written to the local file first, and the bytes committed are read back from
        // that file, so the cloud gets exactly what was stored locally.
        DataController.SaveGameData(DataController.SaveToString(Save), FILENAME);
        //Check to see if it does have a save and its In that save
        string SaveData = DataController.LoadGameData(FILENAME);
        //Turns our String into byte[]
        byte[] savedGame = System.Text.Encoding.ASCII.GetBytes(SaveData);
        // No metadata fields are set on this update; only the data bytes change.
        SavedGameMetadataUpdate updatedMetadata;
        SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
        updatedMetadata = builder.Build();
        //commits our data to our save file named FILENAME
        ((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(game, updatedMetadata, savedGame, OnSavedGameDataWritten);
    }
    //Loading our data
    public void LoadData()
    {
        // Does nothing while not signed in, so no prompt appears.
        if (Social.localUser.authenticated)
        {
            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithManualConflictResolution(FILENAME, DataSource.ReadCacheOrNetwork,
            true, ResolveConflict, OnLoad);
        }
    }

    private void OnLoad(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            StartCoroutine(LoadingData(status, game));
        }
    }

    /// <summary>
    /// The prompt only shows in scenes 0 and 1; anywhere else the opened save is dropped and
    /// nothing is read.
    /// </summary>
    IEnumerator LoadingData(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        var currentScene = SceneManager.GetActiveScene();

        if (currentScene.buildIndex == 0 || currentScene.buildIndex == 1)
        {
            if (status == SavedGameRequestStatus.Success)
            {
                panelSavedGame.SetActive(true);

                // Polls once per frame until the player chooses restore; choosing start again
                // stops this coroutine instead.
                while (loadData == false)
                {
                    yield return null;
                }

                btnRestoreData.SetActive(false);
                btnStartAgain.SetActive(false);
                txtLoading.SetActive(true);

                LoadGame(game);
            }
        }
        yield return null;
    }

    private void LoadGame(ISavedGameMetadata game)
    {
        //Read our Data, OnLoadedData = our method to Load the binary data.
        ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(game, OnLoadedData);
    }

    /// <summary>
    /// Only the three local files are rewritten here. The live manager fields keep their values
    /// until each manager reloads its file; IdleManager reads its file in OnEnable and also writes
    /// its own resetDate to the same file on pause, disable, quit and destroy.
    /// </summary>
    private void OnLoadedData(SavedGameRequestStatus status, byte[] savedData)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            string loadedString;
            //Check if we have a save file
            if (savedData.Length == 0)
            {
                loadedString = string.Empty;
            }
            else //we have a save file
            {
                //our loadedString = the converted byte[]
                loadedString = System.Text.Encoding.ASCII.GetString(savedData);
            }
            //our converted data. Load our string into our DTO
            CloudDataDTO Save = CloudDataDTO.Load(loadedString);
            //Save the loaded values into the local save files.
            DataController.SaveGameData(DataController.SaveToString(new PlayerStatsDTO
            {
                playerMoney = Save.playerMoney,
                moneyThisRound = Save.moneyThisRound,
                playerHighScore = Save.playerHighScore,
                playerSavedCheckPoint = Save.playerSavedCheckPoint,
                playerPurchasedCheckPoints = Save.playerPurchasedCheckPoints,
                playerMaxHealth = Save.playerMaxHealth,
                playerDamageModifier = Save.playerDamageModifier,
                playerSpeed = Save.playerSpeed,
                playerFireRate = Save.playerFireRate,
                playerLevel = Save.playerLevel,
                endlessMode = Save.endlessMode

            }), "PlayerStats.json");

            // These file names must match the ones each manager reads and writes, for example
            // "IdleManager.json" in IdleManager.SaveState.
            DataController.SaveGameData(DataController.SaveToString(new PlayerSkillManagerDTO
            {
                isSkillChoiceOne = Save.isSkillChoiceOne,
                isSkillChoiceTwo = Save.isSkillChoiceTwo,
                isSkillChoiceThree = Save.isSkillChoiceThree,
                isSkillChoiceFour = Save.isSkillChoiceFour,
                isSkillChoiceFive = Save.isSkillChoiceFive,
                isSkillChoiceSix = Save.isSkillChoiceSix,
                isSkillChoiceSeven = Save.isSkillChoiceSeven,
                isSkillChoiceEight = Save.isSkillChoiceEight,
                isSkillChoiceNine = Save.isSkillChoiceNine,
                isSkillChoiceTen = Save.isSkillChoiceTen
            }), "PlayerSkillManager.json");

            DataController.SaveGameData(DataController.SaveToString(new IdleManagerDTO
            {
                resetDate = Save.resetDate
            }), "IdleManager.json");
            
            // Hidden only on success; if the read fails the panel stays up with the loading text
            // showing.
            panelSavedGame.SetActive(false);
        }
    }

    //used in case you have multiple devices.
    void ResolveConflict(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData)
    {
    }
    //called after we finish writing our saved Data
    private void OnSavedGameDataWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
    }
}
