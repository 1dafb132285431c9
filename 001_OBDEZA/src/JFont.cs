/*
 * Precomputes glyph UV quads for a horizontal strip of characters in a texture atlas, with one
 * JFontColor per entry of centerY, so every colour row shares the same glyph columns. widthInPixel
 * lists pixel boundaries between glyphs and needs one more entry than there are glyphs. Init must
 * run before any text component reads jFontColor.
 */
using UnityEngine;

public class JFont : MonoBehaviour {

	[HideInInspector]
	public JFontColor[] jFontColor;

	public Material text_Mat;
	public float textureHeight;
	public float textureWidth;

	public float[] widthInPixel;

	public string templateString = @"0123456789";
	public float stringWidth = 0;
	public float stringHeight = 0;


	public float centerX;
	public float[] centerY;

	public void Init () {
		jFontColor = new JFontColor[centerY.Length];
		for (int n=0; n<jFontColor.Length; n++) {
			jFontColor [n] = new JFontColor ();
			jFontColor [n].letterStartX = new float[widthInPixel.Length];
			jFontColor [n].uvArray = new V2Array[widthInPixel.Length-1];
			// letterStartX begins at the strip's left edge in normalized units and adds each
			// glyph's normalized width. Text components only use differences between entries.
			float x = (centerX - stringWidth/2) / textureWidth;
			for (int m=0; m<widthInPixel.Length-1; m++) {
				jFontColor [n].letterStartX [m] = x;
				jFontColor [n].uvArray [m] = new V2Array ();
				// V is 1 minus the pixel row over the height, so centerY counts down from the top
				// edge. Example: centerY 32, stringHeight 20 and a height of 128 give V values
				// from 0.672 to 0.828.
				jFontColor [n].uvArray [m].x = new Vector2[]{
					new Vector2 (widthInPixel[m] / textureWidth, 1f - (centerY[n] + stringHeight / 2) / textureHeight),
					new Vector2 (widthInPixel[m] / textureWidth, 1f - (centerY[n] - stringHeight / 2) / textureHeight),
					new Vector2 (widthInPixel[m+1] / textureWidth, 1f - (centerY[n] - stringHeight / 2) / textureHeight),
					new Vector2 (widthInPixel[m+1] / textureWidth, 1f - (centerY[n] + stringHeight / 2) / textureHeight)
				};
				x += (widthInPixel [m + 1] - widthInPixel [m]) / textureWidth;
			}
			jFontColor [n].letterStartX [widthInPixel.Length - 1] = x;
		}
	}
}

public class JFontColor {
	public float[] letterStartX;
	public V2Array[] uvArray;
}
