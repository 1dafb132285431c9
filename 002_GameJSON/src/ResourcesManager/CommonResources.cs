/*
 * Gives the resource managers two helpers. CreateObject makes a persistent holder object carrying
 * a manager component. The GetPath builders produce the asset paths the managers load. Every
 * builder goes through _Path, so the Resources path and the bundle name differ only by the "/_"
 * prefix. _RGB adds "_RGB" to the name when the flag is set.
 */
using TOS;
using UnityEngine;

public static partial class Common
{
	/// <summary>
	/// The resource managers' holder objects: a game object of that name, kept across scene loads,
	/// with the manager T on it.
	/// </summary>
	public static T CreateObject<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		Object.DontDestroyOnLoad(go);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Where the resource managers find their assets: "&lt;Folder&gt;/&lt;name&gt;" under Resources, or with
	/// isBundle the bundle name that BundleManager.Load stores under, "/_&lt;Folder&gt;/&lt;name&gt;" (as the
	/// monster textures "/_MonsterTextures/&lt;id&gt;n" that BundleManager preloads).
	/// </summary>
	public static partial class GetPath
	{
		static string _Path(string folder, string name, bool isBundle)
		{
			// _Path("SFX", "hit", true) gives "/_SFX/hit", and with false it gives "SFX/hit".
			return (isBundle ? "/_" : "") + folder + "/" + name;
		}

		static string _RGB(string name, bool isRGB)
		{
			// The suffix goes after any other parts of the name, so callers add those parts first.
			return isRGB ? name + "_RGB" : name;
		}

		/// <summary>
		/// A data table: "CSV/&lt;id&gt;" under Resources (as CSV/SystemConfig), "/_CSV/&lt;id&gt;" as a bundle.
		/// </summary>
		public static string CsvScripts(CsvId csvId, bool isBundle = false)
		{
			return _Path("CSV", csvId.ToString(), isBundle);
		}

		/// <summary>
		/// A monster-icon sprite table (MHSpriteControllerConfig, MHSpriteList...): its own name under
		/// Resources, "/_MonsterIcons/&lt;name&gt;" as a bundle.
		/// </summary>
		public static string RalteZaCSV(string csvName, bool isBundle = false)
		{
			// Unlike the other builders, the Resources path is the bare name, with no folder.
			return isBundle ? _Path("MonsterIcons", csvName, true) : csvName;
		}

		public static string MonsterIcons(string atlasName, bool isBundle = false)
		{
			return _Path("MonsterIcons", atlasName, isBundle);
		}

		public static string LongMonsterIcons(string id, bool isRGB, bool isBundle = false)
		{
			// An id of "12" with isRGB gives "LongMonsterIcons/12_RGB".
			return _Path("LongMonsterIcons", _RGB(id, isRGB), isBundle);
		}

		public static string MonsterTexture(int monsterId, bool isBundle = false)
		{
			// Monster 123 gives "MonsterTextures/123n", or "/_MonsterTextures/123n" as a bundle.
			return _Path("MonsterTextures", monsterId + "n", isBundle);
		}

		public static string MonsterSpine(int monsterId, bool isBundle = false)
		{
			return _Path("MonsterSpine", monsterId.ToString(), isBundle);
		}

		public static string CutInTexture(int id, bool isHorizontal, bool isBundle = false)
		{
			// Id 7 drawn horizontally gives "CutInTextures/7_H"; otherwise "_V".
			return _Path("CutInTextures", id + (isHorizontal ? "_H" : "_V"), isBundle);
		}

		public static string SFX(string sfx, bool isBundle = false)
		{
			return _Path("SFX", sfx, isBundle);
		}

		public static string MonsterSFX(string monsterId, bool isBundle = false)
		{
			return _Path("MonsterSFX", monsterId, isBundle);
		}

		public static string BackgroundMusic(BgmId bgmId, bool isBundle = false)
		{
			return _Path("BGM", bgmId.ToString(), isBundle);
		}

		public static string DrawCardMachineTexture(int id, string stageName, bool isRGB, bool isBundle = false)
		{
			// Id 3, stage "Spring" with isRGB gives "DrawCardMachine/3_Spring_RGB".
			return _Path("DrawCardMachine", id + "_" + _RGB(stageName, isRGB), isBundle);
		}

		public static string DrawCardMachineTextureWithFileName(int id, string stageName, string fileName, bool isBundle = false)
		{
			return _Path("DrawCardMachine", id + "_" + stageName + "_" + fileName, isBundle);
		}

		public static string CardBackTexture(int id, bool isBundle = false)
		{
			return _Path("CardBack", id.ToString(), isBundle);
		}

		public static string SceneTexture(string stageName, bool isRGB, bool isBundle = false)
		{
			return _Path("SceneTextures", _RGB(stageName, isRGB), isBundle);
		}

		public static string SceneTexture(string stageName, string fileName, bool isBundle = false)
		{
			// This overload joins the stage name and file name with an underscore and takes no RGB
			// flag.
			return _Path("SceneTextures", stageName + "_" + fileName, isBundle);
		}

		public static string SceneSpecialTexture(string stageName, bool isRGB, bool isBundle = false)
		{
			// "_Special" goes before "_RGB": stage "X" with isRGB gives
			// "SceneTextures/X_Special_RGB".
			return _Path("SceneTextures", _RGB(stageName + "_Special", isRGB), isBundle);
		}

		public static string AVGBGTexture(string fileName, bool isBundle = false)
		{
			return _Path("AVGBG", fileName, isBundle);
		}

		public static string AVGCharTexture(string fileName, bool isBundle = false)
		{
			return _Path("AVGChar", fileName, isBundle);
		}

		public static string MiscBundleTexture(string name, bool isBundle = false)
		{
			return _Path("MiscTextures", name, isBundle);
		}

		public static string UITexture(string textureName, bool isBundle = false)
		{
			return _Path("UITextures", textureName, isBundle);
		}

		public static string RuneTexture(string runeFileName, bool isBundle = false)
		{
			return _Path("Runes", runeFileName, isBundle);
		}

		public static string RuneEssenceTexture(string runeEssenceFileName, bool isBundle = false)
		{
			return _Path("RuneEssences", runeEssenceFileName, isBundle);
		}

		public static string RuneEquipmentTexture(string equipFileName, bool isBundle = false)
		{
			return _Path("RuneEquipments", equipFileName, isBundle);
		}

		public static string RuneMaterialTexture(string equipFileName, bool isBundle = false)
		{
			return _Path("RuneMaterials", equipFileName, isBundle);
		}
	}
}
