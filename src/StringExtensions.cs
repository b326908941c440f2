/*
 * Extension that localizes any string key through the language manager.
 */
using SmartLocalization;
using UnityEngine;

public static class StringExtensions
{
	public static string Localize(this string key)
	{
		return LanguageManager.Instance.GetTextValue(key);
	}
}
