// Stand-in for the Unity Ads SDK: no ad network is reached; showing an ad prints its placement
// and reports that it played to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        internal static bool initialized;

        public static bool isSupported => true;

        public static void Initialize(string gameId)
        {
            initialized = true;
            Debug.Log("Ads: initialized, game id '" + gameId + "'");
        }

        /// <summary>Ads are ready once the service is initialized.</summary>
        public static bool IsReady(string placementId) => initialized;

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Ads: playing video ad '" + placementId + "'");
            options.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
