/*
 * In Awake, turns on Game Center's default banner that appears when an achievement is completed.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

public class Startup : MonoBehaviour
{
	void Awake()
	{
		GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
	}
}
