/*
 * Builds a player texture from a marked outfit: a skin layer goes on top, marker colours become
 * palette colours, and a head is stamped at marker pixels. Every sprite in the dictionary is then
 * rebuilt on the new texture with the same rects, pivots and pixels per unit.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteCompositor : MonoBehaviour
{
    private static Color[] find = {
        Color.white, new Color(1f, 1f, 0f), Color.red, Color.green, Color.cyan
    };

    public static void CompositePlayer(Dictionary<string, Sprite[]> spriteDict, Texture2D outfit, Color[] colors, int colorSet, Texture2D skin, Texture2D head, string nationID)
    {
        Color[] px = outfit.GetPixels();
        Color[] skinpx = skin.GetPixels();
        Color[] headpx = head.GetPixels();

        for (int i = 0; i < px.Length; i++)
        {
            // The pixel arrays run row by row from the bottom. Skin is read with the outfit's
            // index, so it must be at least as large.
            if (skinpx[i].a > 0f)
            {
                px[i] = skinpx[i];
            }
            else if (px[i] == Color.magenta)
            {
                // Magenta stamps the head upright with its lower-left corner 7 pixels left of the
                // marker; blue stamps it turned, 7 pixels below. Head pixels written ahead of the
                // loop still pass the skin and palette checks when reached.
                CopyHead(headpx, head.width, head.height, px, i % outfit.width - 7, i / outfit.width, outfit.width);
            }
            else if (px[i] == Color.blue)
            {
                CopyHead(headpx, head.width, head.height, px, i % outfit.width, i / outfit.width - 7, outfit.width, true);
            }
            else
            {
                for (int j = 0; j < 5; j++)
                {
                    if (px[i] == find[j])
                    {
                        // The palette holds five colours per set, so set 2 with a pure red pixel
                        // reads colors[12].
                        px[i] = colors[colorSet * 5 + j];
                        break;
                    }
                }
            }
        }

        Texture2D tex = new Texture2D(outfit.width, outfit.height, outfit.format, outfit.mipmapCount > 0);
        tex.name = "Comp_" + Nations.NameFromID(nationID);
        tex.filterMode = outfit.filterMode;
        tex.wrapMode = outfit.wrapMode;

        tex.SetPixels(px);
        tex.Apply();
		
        string[] keys = new string[spriteDict.Count];
        spriteDict.Keys.CopyTo(keys, 0);
        foreach (string key in keys)
        {
            Sprite[] oldSprites = spriteDict[key];
            Sprite[] sprites = new Sprite[oldSprites.Length];
            for (int i = 0; i < oldSprites.Length; i++)
            {
                // Sprite.Create takes a normalized pivot while Sprite.pivot is in pixels, hence
                // the division by rect size.
                sprites[i] = Sprite.Create(tex, oldSprites[i].rect, new Vector2(oldSprites[i].pivot.x / oldSprites[i].rect.width, oldSprites[i].pivot.y / oldSprites[i].rect.height), oldSprites[i].pixelsPerUnit);
                sprites[i].name = tex.name + "_" + key + i;
            }

            spriteDict[key] = sprites;
        }
    }

    private static void CopyHead(Color[] headPix, int headWidth, int headHeight, Color[] pixels, int headX, int headY, int pixWidth, bool rotatedRight=false)
    {
        int j = 0;
        for (int i = 0; i < headHeight; i++)
        {
            for (int k = 0; k < headWidth; k++)
            {
                if (headPix[j].a > 0f)
                {
                    if(rotatedRight){
                        // Head column k goes to row headY + headWidth - k - 1 and head row i to
                        // column headX + i, so with width 16, column 0 lands on the top row.
                        pixels[(headY + headWidth - k - 1) * pixWidth + (headX + i)] = headPix[j];
                    }else{
                        pixels[(headY + i) * pixWidth + (headX + k)] = headPix[j];
                    }
                }
                j++;
            }
        }
    }
}
