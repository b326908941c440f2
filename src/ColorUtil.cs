/*
 * Parses hex colors like "#RRGGBB" or "RRGGBBAA;" into a Color, with magenta for null input.
 */
using System;
using System.Globalization;
using UnityEngine;

public static class ColorUtil
{
	public static Color FromHex(string hex)
	{
		if (hex == null) {
			return Color.magenta;
		}
		if (hex.StartsWith("#")) {
			hex = hex.Substring(1);
		}
		if (hex.EndsWith(";")) {
			hex = hex.Substring(0, hex.Length - 1);
		}
		
		// These defaults give opaque magenta for any length other than 6 or 8, and a channel whose
		// two characters fail TryParse becomes 0.
		byte r = 0xff, g = 0x00, b = 0xff, a = 0xff;
		if (hex.Length == 6 || hex.Length == 8) {
			byte.TryParse(hex.Substring(0, 2), NumberStyles.HexNumber, null, out r);
			byte.TryParse(hex.Substring(2, 2), NumberStyles.HexNumber, null, out g);
			byte.TryParse(hex.Substring(4, 2), NumberStyles.HexNumber, null, out b);
		}
		if (hex.Length == 8) {
			byte.TryParse(hex.Substring(6, 2), NumberStyles.HexNumber, null, out a);
		}
		return new Color32(r, g, b, a);
	}
}
