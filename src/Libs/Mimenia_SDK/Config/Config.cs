namespace Mimenia.SDK.Config
{
    /// <summary>Build info: the platform and the store link.</summary>
    public static class BundleManager
    {
        public static string platform = "android";

        /// <summary>The app's store page.</summary>
        public static string AppLink()
        {
            return "https://play.google.com/store/apps/details?id=" + CurrentBundle.identifier;
        }
    }

    /// <summary>The running app bundle.</summary>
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
