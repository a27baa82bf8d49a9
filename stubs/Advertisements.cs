// Stand-in for Unity Ads (UnityEngine.Advertisements), whose service can't be had here: initialised
// once Initialize is called, a placement is ready once initialised, and an ad shown writes its
// placement and is reported watched to its end.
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
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode) => isInitialized = true;

        public static bool IsReady(string placementId) => isInitialized;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Unity Ads: " + placementId + " shown");
            showOptions.resultCallback(ShowResult.Finished);
        }
    }
}
