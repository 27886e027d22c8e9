// Stand-in for the Facebook SDK (a sign-in and analytics service, not rebuilt): Init marks it started
// and calls back; app events are printed.
using System;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class AppEventName
    {
        public const string ViewedContent = "fb_mobile_content_view";
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            Console.WriteLine("Facebook SDK started");
            onInitComplete();
        }

        public static void ActivateApp() => Console.WriteLine("Facebook app activated");
        public static void LogAppEvent(string logEvent) => Console.WriteLine("Facebook event: " + logEvent);
        internal static void Reset() => IsInitialized = false;
    }
}
