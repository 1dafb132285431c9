/*
 * Holds fixed external-storage locations for a monster data text file, a nested record pairing a
 * Unity object with two import size strings, and a static helper that reduces a compression name
 * to a short label.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using Application = UnityEngine.Application;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using Path = System.IO.Path;

public class DataLoader
{
	/// <summary>
	/// Directory part; fileName repeats it as its own prefix rather than being built from it.
	/// </summary>
	static string path = "mnt/sdcard/TosDrawCardChance";
	static string fileName = "mnt/sdcard/TosDrawCardChance/MonsterData.txt";


	public static void CreatePathAndWrite()
	{
	}


	public static void WriteListinTextFile2(Card[] monsterList)
	{
	}

	/// <summary>
	/// Both size fields start as empty strings, not null.
	/// </summary>
	public class TextureObject
	{
		public Object textureObject;
		public string objectImportSize = string.Empty;
		public string importSizeinBit = string.Empty;
	}

	public static void CreatePathAndWriteTextureDetail()
	{

	}

	public static void WriteTextureListinTextFile2(List<TextureObject> textureObjectList)
	{

	}

	public static string GetCorrectedCompressionSettings(Object tmpObject)
	{
		string compressionType = string.Empty;


		compressionType = "RGBA4"; // default value
		// Branches are tried in order and the first substring match wins; with the default
		// "RGBA4", the "RGB4" test fails because those letters are not adjacent there, so the next
		// branch keeps "RGBA4".
		if (compressionType.Contains("RGB4"))
		{
			compressionType = "RGB4";
		}
		else if (compressionType.Contains("RGBA4"))
		{
			compressionType = "RGBA4";
		}
		else if (compressionType.Contains("ETC"))
		{
			compressionType = "ETC";
		}
		else if (compressionType.Contains("RGB2"))
		{
			compressionType = "RGB2";
		}
		else if (compressionType.Contains("RGBA2"))
		{
			compressionType = "RGBA2";
		}
		else if (compressionType.Contains("A8"))
		{
			compressionType = "Alpha8";
		}
		else if (compressionType.Contains("RGBA32"))
		{
			compressionType = "RGBA32";
		}
		else if (compressionType.Contains("Alpha"))
		{
			compressionType = "Alpha8";
		}
		else if (compressionType.Contains("RGBA16"))
		{
			compressionType = "RGBA16";
		}

		return compressionType;
	}
}
