/*
 * Lets the player cycle through Global's nation list, showing the selected code, its flag and the
 * avatar's nation, and starts the map scene. The selection index lives in
 * Global.Storage.PlayNation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SelectNation : MonoBehaviour
{
	public Text title;
	public Text country;
	public Image FlagImage;

	public HumanPlayer PlayerAvatar;

	void Start()
	{
		SetNation();
	}
	
	void SetNation()
	{
		// PlayNation indexes Global.NationCodes, and ChangeNation keeps it within range.
		string nation = Global.NationCodes[Global.Storage.PlayNation];
		country.text = nation;
		
		string flagName = "Flag_" + nation;
		// Reloading is skipped when the override already shows this flag, otherwise sprites under
		// Resources/Flags are searched for one named Flag_ plus the code, and with no match the
		// previous flag stays.
		if (FlagImage.overrideSprite == null || FlagImage.overrideSprite.name != flagName) {
			Sprite[] allSprites = Resources.LoadAll<Sprite>("Flags");
			Sprite useSprite = null;
			foreach (Sprite oneSprite in allSprites) {
				if (oneSprite.name == flagName) {
					useSprite = oneSprite;
					break;
				}
			}
			if (useSprite != null) {
				FlagImage.overrideSprite = useSprite;
			}
		}

		PlayerAvatar.SetNation(nation);
	}
	
	public void ChangeNation(int offset)
	{
		// Wraps around, so -1 from index 0 gives the last nation and one past the end gives 0.
		Global.Storage.PlayNation += offset;
		if (Global.Storage.PlayNation < 0)
			Global.Storage.PlayNation = Global.NationCodes.Length - 1;
		else if (Global.Storage.PlayNation >= Global.NationCodes.Length)
			Global.Storage.PlayNation = 0;
		
		SetNation();
	}
	
	public void StartGame()
	{
		WaitSpinner.Start("LoadingMap", "Loading".L());
		// The Map scene loads asynchronously after the spinner is shown.
		SceneManager.LoadSceneAsync("Map");
	}
}
