// Stands in for Unity Ads (UnityEngine.Advertisements): a video plays nothing and finishes at once; the banner
// keeps a shown/hidden state and says when it changes.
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
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Advertisement: " + placementId + " shown (nothing to play)");
            if (showOptions != null && showOptions.resultCallback != null)
            {
                showOptions.resultCallback(ShowResult.Finished);
            }
        }

        public static class Banner
        {
            public static bool isShown;

            public static void Show(string placementId)
            {
                if (!isShown) Debug.Log("Advertisement: " + placementId + " shown");
                isShown = true;
            }

            public static void Hide()
            {
                if (isShown) Debug.Log("Advertisement: banner hidden");
                isShown = false;
            }
        }
    }
}
