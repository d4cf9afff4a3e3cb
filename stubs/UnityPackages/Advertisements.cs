/*
 * Stand-in for the ad service (not the service itself): it initialises, is ready once initialised,
 * and every ad it shows plays to its end.
 */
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

        public static void Initialize(string gameId) => isInitialized = true;

        public static bool IsReady(string placementId) => isInitialized;

        public static void Show(string placementId, ShowOptions options = null)
        {
            Debug.Log("Ad played to its end: " + placementId);
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
