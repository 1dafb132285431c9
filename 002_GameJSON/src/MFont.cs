/*
 * Maps '#' and the digits 0–9 to integer codes and wraps that map in a font object that can
 * produce a Unity material through TexManager.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class MFont
{
					public Dictionary<char,int> keys;
					
		private MFont(Dictionary<char, int> keys)
		{
			this.keys = keys;
		}

		public static MFont GetFont(int index)
		{

			// Each digit's code is 21 above '#' plus its value, so '0' is 131072+52 and '9' is
			// 131072+61.
			Dictionary<char, int> keys = new Dictionary<char, int>(); 		keys.Add('#', 131072+31);		keys.Add('0', 131072+31+21);		keys.Add('1', 131072+31+21+1);		keys.Add('2', 131072+31+21+2);		keys.Add('3', 131072+31+21+3);		keys.Add('4', 131072+31+21+4);		keys.Add('5', 131072+31+21+5);		keys.Add('6', 131072+31+21+6);		keys.Add('7', 131072+31+21+7);		keys.Add('8', 131072+31+21+8);		keys.Add('9', 131072+31+21+9);			return new MFont(keys);
		}

		public Material GetMat(Shader shader = null)
		{
			// Wraps TexManager's result in Unity's Material copy constructor, so each call returns
			// a separate Material instance.
			return new Material(TexManager.GetMaterial(131124, this, shader));
		}
}
