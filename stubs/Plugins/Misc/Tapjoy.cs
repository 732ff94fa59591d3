// Stand-in for the Tapjoy Unity plug-in (ads and analytics): events go nowhere and nothing is recorded.
namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public static void TrackEvent(string category, string name, long value)
        {
        }
    }
}
