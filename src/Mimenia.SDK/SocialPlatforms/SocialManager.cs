// Stand-in for the social platform sign-in service (Facebook): nobody is signed in here.
namespace Mimenia.SDK.SocialPlatforms
{
    public static class SocialManager
    {
        public static string id = string.Empty;
    }
}
