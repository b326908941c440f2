// Stand-in for Unity's Game Center platform (UnityEngine.SocialPlatforms.GameCenter): there is
// no Game Center here, so the banner setting is only kept.
namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
        // Whether Game Center's own banner shows when an achievement is completed.
        public static bool DefaultAchievementCompletionBanner { get; private set; }

        public static void ShowDefaultAchievementCompletionBanner(bool value)
        {
            DefaultAchievementCompletionBanner = value;
        }
    }
}
