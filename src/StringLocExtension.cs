/*
 * Looks up a localized string by key through LanguageManager. When no value is found, it falls
 * back to the key itself and logs a warning naming the loaded culture.
 */
using UnityEngine;
using SmartLocalization;

public static class StringLocExtension
    {
    public static string L(this string key)
    {
        string value = LanguageManager.Instance.GetTextValue(key);
        if (value == null)
        {
            value = key;
            Debug.LogWarning("Localization Warning:\nKey '"
                                                     + key + "' not found for language "
                                                     + LanguageManager.Instance.CurrentlyLoadedCulture.languageCode
                                                     + " (" + LanguageManager.Instance.CurrentlyLoadedCulture.nativeName + ")");
        }
        return value;
    }
}
