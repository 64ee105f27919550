/*
 * Asks iOS to show its App Store review prompt.
 */
namespace Railways
{
    public static class iOSReviewRequest
    {
        public static void Request()
        {
            UnityEngine.iOS.Device.RequestStoreReview();
        }
    }
}
