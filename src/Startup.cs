using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

public class Startup : MonoBehaviour
{
	public Startup()
	{
	}
	
	void Awake()
	{
		GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
	}
}
