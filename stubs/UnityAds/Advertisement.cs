// Stand-in for Unity Ads (UnityEngine.Advertisements; no ad network here): supported, ready once initialised, and
// every ad "shown" is watched to the end: it answers ShowResult.Finished on a later frame.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static bool initialized;

        public static bool isSupported
        {
            get { return true; }
        }

        public static void Initialize(string appId, bool testMode)
        {
            initialized = true;
        }

        public static bool IsReady()
        {
            return initialized;
        }

        public static void Show()
        {
            Show(null, null);
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            Debug.Log("Advertisement: ad shown, " + ShowResult.Finished);
            EngineLoop.Post(() =>
            {
                if (options != null && options.resultCallback != null)
                    options.resultCallback(ShowResult.Finished);
            });
        }
    }
}
