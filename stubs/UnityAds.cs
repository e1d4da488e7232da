// Stand-in for Unity Ads (UnityEngine.Advertisements): every placement is ready and a video
// plays and finishes at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId)
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions options = null)
        {
            Engine.Log("Unity Ads: " + placementId + " played");
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
