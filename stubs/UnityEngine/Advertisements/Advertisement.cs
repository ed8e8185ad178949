// Stand-in for the Unity Ads SDK: Show logs the placement and answers Finished; with ADS=off no
// ad is ready and Show answers Failed.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool Off => string.Equals(Environment.GetEnvironmentVariable("ADS"), "off", StringComparison.OrdinalIgnoreCase);

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode = false) => isInitialized = !string.IsNullOrEmpty(gameId);

        public static bool IsReady(string placementId) => isInitialized && !Off;

        public static void Show(string placementId, ShowOptions showOptions = null)
        {
            bool ready = IsReady(placementId);
            if (ready) Debug.Log("ad " + placementId);
            showOptions?.resultCallback?.Invoke(ready ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}
