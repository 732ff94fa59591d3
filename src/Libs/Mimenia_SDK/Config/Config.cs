/*
 * Static build settings: platform name, bundle identifier and version, plus AppLink, which appends
 * the identifier to a fixed store page address.
 */
namespace Mimenia.SDK.Config
{
    public static class BundleManager
    {
        public static string platform = "android";

        public static string AppLink()
        {
            return "https://play.google.com/store/apps/details?id=" + CurrentBundle.identifier;
        }
    }

    public static class CurrentBundle
    {
        public static string identifier = "com.mimenia.farm";
        public static string version = "1.0";
    }
}

// Namespaces that src names in using directives only.
namespace Mimenia.SDK.Orders
{
}

namespace Mimenia.SDK.Rewards
{
}

namespace Mimenia.SDK.Timer
{
}

namespace Mimenia.SDK.Players
{
}
