/*
 * Converts a sprite's pixel rectangle inside its texture into 0-1 UV coordinates by dividing by
 * the texture size.
 */
using UnityEngine;
using UnityEngine.UI;
public static class ButtonHelper
{
	public static Rect TexUV(Sprite sprite)
	{
		Rect rect = sprite.textureRect;
		return new Rect(rect.xMin / sprite.texture.width, rect.yMin / sprite.texture.height, sprite.textureRect.width / sprite.texture.width, sprite.textureRect.height / sprite.texture.height);
	}
}
