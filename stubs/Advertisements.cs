// Stand-in for the Unity Ads service, which is not rebuilt here: Show records the placement that it
// was asked to show, and shows nothing.
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static readonly List<string> shown = new List<string>();

        public static void Show(string placementId)
        {
            shown.Add(placementId);
        }
    }
}
