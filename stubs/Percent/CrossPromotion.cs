// Stands in for the Percent SDK's cross promotion: prints that it was asked.
using UnityEngine;

namespace Percent
{
    public static class CrossPromotion
    {
        public static void showAds()
        {
            Debug.Log("CrossPromotion: asked to show ads");
        }
    }
}
