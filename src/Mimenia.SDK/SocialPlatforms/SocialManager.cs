// Stand-in for the social platform sign-in service (Facebook): nobody is signed in here.
namespace Mimenia.SDK.SocialPlatforms
{
    public static class SocialManager
    {
        /// <summary>
        /// The signed-in social user's id; empty when nobody is signed in.
        /// </summary>
        public static string id = string.Empty;
    }
}
