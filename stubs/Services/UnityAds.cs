// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements, an ad service, not rebuilt): once
// initialized every placement is ready, unless a test sets NoFill; a show prints the ad and finishes.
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
        static bool initialized;
        internal static bool NoFill;
        public static void Initialize(string gameId, bool testMode) => initialized = true;
        public static bool IsReady(string placementId) => initialized && !NoFill;
        public static void Show(string placementId) => Show(placementId, null);

        public static void Show(string placementId, ShowOptions showOptions)
        {
            bool ready = IsReady(placementId);
            if (ready) Console.WriteLine("ad: Unity Ads " + placementId);
            showOptions?.resultCallback?.Invoke(ready ? ShowResult.Finished : ShowResult.Failed);
        }

        internal static void Reset() => initialized = NoFill = false;
    }
}
