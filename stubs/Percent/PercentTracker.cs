// Stands in for the Percent SDK's event tracker: prints what it was asked.
using UnityEngine;

namespace Percent.Event
{
    public class PercentTracker : MonoBehaviour
    {
        public void triggerInAppPurchase(string productId)
        {
            Debug.Log("PercentTracker: in-app purchase " + productId);
        }
    }
}
