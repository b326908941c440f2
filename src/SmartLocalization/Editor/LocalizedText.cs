/*
 * Keeps a UI Text showing the localized string for localizedKey. Start subscribes to the language
 * manager's change event and fills the text once, and OnDestroy unsubscribes only while a manager
 * instance still exists.
 */
using UnityEngine;
using UnityEngine.UI;


namespace SmartLocalization.Editor
{
	[RequireComponent(typeof(Text))]
    public class LocalizedText : MonoBehaviour 
	{		
		private Text textObject;
		
		public string localizedKey = "INSERT_KEY_HERE";

        // Use this for initialization
        void Start()
		{
			textObject = GetComponent<Text>();

			LanguageManager manager = LanguageManager.Instance;

			manager.OnChangeLanguage += OnChangeLanguage;
			
			OnChangeLanguage(manager);
        }
		
		void OnDestroy()
		{       
			if(LanguageManager.HasInstance)
				LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
		}
			
		void OnChangeLanguage(LanguageManager languageManager)
		{
			textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
		}
    }
}
