// Stand-in for the Unity engine (not rebuilt): device services — Handheld vibration and the iOS review prompt.
namespace UnityEngine
{
    public static class Handheld
    {
        public static int VibrateCount { get; internal set; }
        public static void Vibrate() { VibrateCount++; }
    }
}

namespace UnityEngine.iOS
{
    public static class Device
    {
        public static bool RequestStoreReview() => true;
    }
}
