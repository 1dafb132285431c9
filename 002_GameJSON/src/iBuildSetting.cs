/*
 * Build configuration asset for per-language builds. iBuildSetting holds the active language, the
 * server and the feature flags, and GetData picks that language's BuildData from importedLanguage.
 * Queued AutoBuild entries live in autoBuildList: BuildHash flattens the list into the
 * autoBuildHash string, and HashToList rebuilds the list from it. AutoBuild.GetSetting writes one
 * queued entry onto a setting asset.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class iBuildImportedLanguage
{
	public BuildData EN;
	public BuildData ZH;
	public BuildData CN;
	public BuildData KO;
	public BuildData DE;
	public BuildData JA;
	public BuildData TH;
	public BuildData IN;
	public BuildData S8;
	/// <summary>
	/// No BuildLanguage member maps to CN_TC, so GetData never returns this slot.
	/// </summary>
	public BuildData CN_TC;
}

public class AutoBuild
{
	public iBuildSetting.BuildLanguage lang;

	public bool isDevelopment;

	/// <summary>
	/// Defaults to true and the constructor does not set it, so HashToList assigns it afterwards.
	/// </summary>
	public bool waitForUpdate = true;

	public bool waitForBuild = true;

	public AutoBuild(iBuildSetting.BuildLanguage lang, bool isDevelopment, bool autoBuild)
	{
		this.lang = lang;
		this.isDevelopment = isDevelopment;
		this.waitForBuild = autoBuild;
	}

	/// <summary>
	/// Writes into the instance passed in and returns that same instance. It sets the language, the
	/// production server, tutorial and restore on, debug console and development build from
	/// isDevelopment, and four service flags off; every other field keeps its value.
	/// </summary>
	public iBuildSetting GetSetting(iBuildSetting setting)
	{
		setting.buildLanguage = this.lang;
		setting.buildServer = iBuildSetting.BuildServer.PRODUCTION;
		setting.isTutorial = true;
		setting.isRestore = true;
		setting.isDebugConsole = this.isDevelopment;
		setting.isDevelopmentBuild = this.isDevelopment;
		setting.isGCM = false;
		setting.isMyCard = false;
		setting.isMobage = false;
		setting.isLine = false;

		return setting;
	}
}

public class iBuildSetting : ScriptableObject
{
	public enum BuildLanguage
	{
		/// <summary>
		/// Numbering starts at 1, so EN through S8 are stored as 1 to 9 in autoBuildHash, and the
		/// default value 0 is not a member.
		/// </summary>
		LANG_EN = 1,
		LANG_ZH,
		LANG_CN,
		LANG_KO,
		LANG_DE,
		LANG_JA,
		LANG_TH,
		LANG_IN,
		LANG_S8
	}
	
	public enum BuildServer
	{
		DEVELOPMENT = 1,
		PRODUCTION
	}
	
	public List<AutoBuild> autoBuildList = new List<AutoBuild>();

	public AutoBuild autoBuild;

	public string autoBuildHash = string.Empty;

	public iBuildSetting.BuildLanguage buildLanguage = iBuildSetting.BuildLanguage.LANG_EN;
	
	public iBuildSetting.BuildServer buildServer = iBuildSetting.BuildServer.DEVELOPMENT;
	
	public Boot_Prefab_Library bootloader;

	public TextAsset androidManifrestMain;

	public TextAsset plistTemplate;
	
	public int applicationRevision;
	
	public double applicationVersion;
	
	public int applicationVersionCode;

	public int applicationHashVersion;

	public int applicationTutorialVersion;

	public Texture2D applicationIcon;

	public iBuildImportedLanguage importedLanguage;

	public string fileDescription = string.Empty;
	
	public bool isDevelopmentBuild;
	
	public bool isDebugConsole;
	
	public bool isTutorial;
	
	public bool isRestore;
	
	public bool isGCM;
	
	public bool isMyCard;
	
	public bool isNextPhase;
	
	public bool isMetaps;
	
	public bool isInmobi;
	
	public bool isMobage;
	
	public bool isStorm8;
	
	public bool isLine;
	
	public bool isBgPatcher;
	
	public bool isBtnHighLight;
	
	public string keyPass;
	
	public string keyAliasPass;
	
	public Font THFont;
	
	public Font AndroidFont;
	
	public string translationUrl;
	
	public TextAsset translationFile;
	
	public string[] openUrlTitle;
	
	public string[] openUrlLink;

	public Texture2D[] androidIcons;
	
	public Texture2D[] iOSIcons;

	public void BuildHash()
	{
		string hash = string.Empty;
		List<string> buildHashes = new List<string>();

		foreach (AutoBuild autoBuild in this.autoBuildList)
		{
			// Each entry becomes lang|dev|update|build with each flag written as 1 or 0; for
			// example, LANG_KO with development on, wait for update on and wait for build off
			// gives 4|1|1|0.
			buildHashes.Add((int)autoBuild.lang + "|" + (autoBuild.isDevelopment ? 1 : 0) + "|" + (autoBuild.waitForUpdate ? 1 : 0) + "|" + (autoBuild.waitForBuild ? 1 : 0));
		}

		if (buildHashes.Count > 0)
		{
			hash = string.Join(",", buildHashes.ToArray());
		}
		else
		{
			hash = string.Empty;
		}

		this.autoBuildHash = hash;
	}

	public void HashToList()
	{
		this.autoBuildList = new List<AutoBuild>();

		// An empty hash leaves an empty list. A non-numeric language, or an entry with fewer than
		// four fields, makes int.Parse or the array indexing throw.
		if (this.autoBuildHash != string.Empty)
		{
			string[] buildHashes = this.autoBuildHash.Split(',');

			for (int i = 0; i < buildHashes.Length; i++)
			{
				string[] split = buildHashes[i].Split('|');

				// The constructor's third argument is waitForBuild, taken from field 3, so field 2
				// is applied on the next line. A number outside the enum is cast without any
				// check.
				AutoBuild autoBuild = new AutoBuild((iBuildSetting.BuildLanguage)int.Parse(split[0]), split[1] == "1" ? true : false, split[3] == "1" ? true : false);
				autoBuild.waitForUpdate = split[2] == "1" ? true : false;

				this.autoBuildList.Add(autoBuild);
			}
		}
	}

	public BuildData GetData()
	{
		switch (this.buildLanguage)
		{
			case BuildLanguage.LANG_EN : return this.importedLanguage.EN;
			case BuildLanguage.LANG_ZH : return this.importedLanguage.ZH;
			case BuildLanguage.LANG_CN : return this.importedLanguage.CN;
			case BuildLanguage.LANG_KO : return this.importedLanguage.KO;
			case BuildLanguage.LANG_DE : return this.importedLanguage.DE;
			case BuildLanguage.LANG_JA : return this.importedLanguage.JA;
			case BuildLanguage.LANG_TH : return this.importedLanguage.TH;
			case BuildLanguage.LANG_IN : return this.importedLanguage.IN;
			case BuildLanguage.LANG_S8 : return this.importedLanguage.S8;
			// Values with no case, such as 0, fall back to the English data.
			default : return this.importedLanguage.EN;
		}
	}
}
