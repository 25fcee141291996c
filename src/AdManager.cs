/*
 * Shows Unity Ads placements and tracks their progress in the shared GameStateManager state. Start
 * initializes the ads SDK with a game id chosen per platform. ShowAd marks the game AdPending,
 * stores the placement and starts WaitForAd, which polls until the placement is ready and then
 * shows it. Each show result, and each give-up during the wait, goes through AdCallbackhandler,
 * which moves the state to AdPlayed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; a later instance leaves it unchanged.
    /// </summary>
    public static AdManager Instance { get; set; }

    private string iosGameId = "YOUR_IOS_GAME_ID";
    private string androidGameId = "YOUR_ANDROID_GAME_ID";

    /// <summary>
    /// The placement from the latest ShowAd call, read by WaitForAd while it polls and when it
    /// shows the ad.
    /// </summary>
    private string placementId = string.Empty;

    private void Awake()
    {
        // Singleton setup
        if (Instance == null)
        {
            Instance = this;
            // Keeps the manager alive across scene loads, so Instance stays valid after the first
            // scene.
            DontDestroyOnLoad(this.gameObject);
        }
    }

    private void Start()
    {
        if(Advertisement.isSupported)
        {
            string gameId = string.Empty;

            // Only iOS and Android pick a game id; on any other platform the initial value is
            // passed on unchanged.
            if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                gameId = iosGameId;
            } else if(Application.platform == RuntimePlatform.Android)
            {
                gameId = androidGameId;
            }

            Advertisement.Initialize(gameId);
        }
    }

    public void ShowAd(string zone = "")
    {
        // Set game state to Ad Pending
        GameStateManager.Instance.gameState = GameStates.AdPending;
        placementId = zone;
        StartCoroutine(WaitForAd());
    }

    private void AdCallbackhandler(ShowResult result)
    {
        // Failed, Skipped and Finished all set the same state, so the outcome itself is not kept.
        switch (result)
        {
            case ShowResult.Failed:
                GameStateManager.Instance.gameState = GameStates.AdPlayed;
                break;
            case ShowResult.Skipped:
                GameStateManager.Instance.gameState = GameStates.AdPlayed;
                break;
            case ShowResult.Finished:
                GameStateManager.Instance.gameState = GameStates.AdPlayed;
                break;
        }
    }

    private IEnumerator WaitForAd()
    {
        // Realtime wait keeps polling even when Time.timeScale is zero. An ad that is unsupported,
        // or still not ready after 10 seconds, ends as a failed one, so the state leaves AdPending.
        float waited = 0f;
        while (!Advertisement.IsReady(placementId))
        {
            if (!Advertisement.isSupported || waited >= 10f)
            {
                AdCallbackhandler(ShowResult.Failed);
                yield break;
            }
            yield return new WaitForSecondsRealtime(0.5f);
            waited += 0.5f;
        }

        ShowOptions options = new ShowOptions();
        // The SDK calls this when the ad ends, and that ends the AdPending state set by ShowAd.
        options.resultCallback = AdCallbackhandler;

        Advertisement.Show(placementId, options);
    }
}
