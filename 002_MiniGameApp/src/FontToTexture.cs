/*
 * Draws a string into a texture by copying glyph pixels from a bitmap font image, tinted and
 * blended over what the texture already holds. WriteToTexture first looks up each character's
 * glyph and the kerning between neighbours. It then measures the drawn width and the ink height
 * and centres that box in the target rectangle. Finally it copies each glyph pixel by pixel and
 * calls Apply to upload the changes.
 */
using UnityEngine;
using System.Collections.Generic;
using BmFont;

public class FontToTexture
{
	public static void WriteToTexture (Texture2D output, Rect rect, string s, FontFile file, Texture2D font, Color tint)
	{
		FontChar[] chars = GetFontChars(file, s);

		int[] kernings = GetKernings(file, s);

		// Example: glyph A advances 10, the kerning A-B is -1, and the last glyph B is 8 wide,
		// giving a length of 17. The last glyph counts its width, not its advance.
		int length = 0;
		int height = 0;
		int maxY = int.MinValue;
		int minY = int.MaxValue;
	
		for (int i = 0; i < chars.Length; i++)
		{
			if (i < chars.Length - 1)
			{
				length += chars[i].XAdvance;
				length += kernings[i];
			}
			else
			{
				length += chars[i].Width;
			}

			// Spaces add to the width but not to the ink height.
			if (chars[i].ID != ' ')
			{
				if (chars[i].YOffset < minY)
				{
					minY = chars[i].YOffset;
				}

				if (chars[i].YOffset + chars[i].Height > maxY)
				{
					maxY = chars[i].YOffset + chars[i].Height;
				}
			}
		}

		height = maxY - minY;

		// Integer centring: a rect width of 100 and a length of 17 give an offset of 41.
		int xStart = (int)rect.xMin + ((int)rect.width - length) / 2;	// centered on rect
		int yStart = (int)rect.yMin + ((int)rect.height - height) / 2;	// centered on rect

		for (int i = 0; i < chars.Length; i++)
		{
			if (chars[i].ID != ' ') // ' ' blank space_id
			{
				int x1, y1, x2, y2;

				x1 = chars[i].X;
				// Glyph rows are counted from the top of the font image while GetPixel counts from
				// the bottom, so the row is flipped.
				y1 = font.height - (chars[i].Y + chars[i].Height);

				x2 = xStart + chars[i].XOffset;
				// Abs keeps the line height positive when the font size is stored as a negative
				// number.
				y2 = yStart + Mathf.Abs(file.Info.Size) - chars[i].YOffset - chars[i].Height;

				for (int x = 0; x < chars[i].Width; x++)
				{
					for (int y = 0; y < chars[i].Height; y++)
					{
						Color background = output.GetPixel(x + x2, y + y2);
						Color current = font.GetPixel(x + x1, y + y1);
					
						float a = current.a;
	
						
						if (a == 0f)
						{
							continue;
						}
						else if (a < 1f)
						{
							// Blends the tint over the background, using the glyph alpha as
							// coverage and weighting the background by its own alpha. The new
							// Color gets alpha 1.
							float r = (current.a * tint.r + (1f - current.a) * background.r * background.a) / (current.a + background.a * (1f - current.a));
							float g = (current.a * tint.g + (1f - current.a) * background.g * background.a) / (current.a + background.a * (1f - current.a));
							float b = (current.a * tint.b + (1f - current.a) * background.b * background.a) / (current.a + background.a * (1f - current.a));
						
							output.SetPixel(x + x2, y + y2, new Color(r, g, b));
						}
						else
						{
							output.SetPixel(x + x2, y + y2, tint);
						}
					}
				}
			
				output.Apply();
			}

			// The pen moves by the advance for every character, spaces included, plus the kerning
			// to the next character.
			xStart += chars[i].XAdvance;

			if (i < chars.Length - 1)
			{
				xStart += kernings[i];
			}
		}
	}
	
	private static int[] GetKernings (FontFile file, string s)
	{
		// One slot per neighbouring pair. An empty string gives an empty array, and pairs with no
		// kerning entry stay 0.
		int[] kernings = new int[Mathf.Max(0, s.Length - 1)];
		List<FontKerning> fontKernings = file.Kernings;

		for(int i = 0; i < s.Length - 1; i++)
		{
			for (int j = 0; j < fontKernings.Count; j++)
			{
				if (fontKernings[j].First == s[i] && fontKernings[j].Second == s[i + 1])
				{
					// There is no break, so when several entries match, the last one wins.
					kernings[i] = fontKernings[j].Amount;
				}
			}
		}

		return kernings;
	}

	private static FontChar[] GetFontChars (FontFile file, string s)
	{
		FontChar[] chars = new FontChar[s.Length];
		List<FontChar> fontChars = file.Chars;

		for (int i = 0; i < chars.Length; i++)
		{
			for (int j = 0; j < fontChars.Count; j++)
			{
				if (s[i] == fontChars[j].ID)
				{
					// Likewise, the last glyph with a matching ID is the one kept.
					chars[i] = fontChars[j];
				}
			}
		}

		return chars;
	}
}
