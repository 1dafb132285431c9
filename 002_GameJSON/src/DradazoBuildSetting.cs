/*
 * Holds the build configuration as a Unity ScriptableObject: feature flags, the regional build
 * option, server and build mode, version numbers, fonts, icons, imported language data and a queue
 * of automated builds. The queue lives in autoBuildList and in a flat string, autoBuildHash.
 * BuildHash writes the string from the list and HashToList rebuilds the list from the string, so
 * each must run after the side it reads has changed. GetData and GetNewiBuildData pick a BuildData
 * from importedlanguage by the current option. UpdateBuildSetting forces third-party flags per
 * option. The static name methods choose a display name and bundle identifier, with event-app
 * flags checked before newBuildOption.
 */
using UnityEngine;
using System.Collections.Generic;

public class DradazoBuildSetting : ScriptableObject
{
	public bool isGCM;
	public bool isMyCard;
	public bool isLine;
	public bool isInmobi;
	public bool isMetaps;
	public bool isStorm8;
	public bool NoBtnHighLight;
	
	public bool isDeleteMonsterIcon;
	public bool enableAppsFlyer = true;
	public bool isBgPatcher;
	public bool enableLobi = true;
	public bool enableFlurry = true;
	/// <summary>
	/// Semicolon-separated symbol names, ending in a trailing semicolon.
	/// </summary>
	public string defineSymbolList = "RESTORE_GAMEPLAY;TUTORIAL;BTN_HIGHLIGHT;";
	public bool enableDebugConsole; 
	public bool NameSpaceDevMode;
	public bool isGoogleAnalyticsServices;
	public bool isPlayerDebug;
	public bool isUsingWidgetPlugin;
	public bool isUsingVPONSDK;
	public bool isSkillTesting;
	public bool isUsingExtDll;
	public bool enableDebugger;
	public bool enableEveryPlay;
	public bool enablePVE;
	public bool enableAdMob;
	public bool enableOmniata;
	public bool isACGApp;
	public bool removeUITexture;
	public bool enableProfiler;
	public bool NewSkillLogic;
	public bool isUploadToTestLater;
	public string testlaterKey;
	public string testlaterDescription;
	

	/// <summary>
	/// Both default to 2, the same value as TutorialVersion.TUT_VER_2.
	/// </summary>
	public int editorTutorialVersion = 2;
	public int applicationTutorialVersion = 2;

	public string fileDescription = string.Empty;
	/// <summary>
	/// autoBuildList is the working queue, and autoBuildHash is its string form that HashToList
	/// parses back. The two are kept in step only by calling BuildHash or HashToList.
	/// </summary>
	public List<AutoBuild> autoBuildList = new List<AutoBuild>();
	public string autoBuildHash = string.Empty;
	public bool autoRemoveMonsterIcon = true;
	public bool removeGamePlayTexture = true;
	


	
	//TGS-related
	public bool isTGS2015App;
	public TGS2015AppOption tgsAppOption;
	
	public bool isTGS2016App;
	public TGS2016AppOption tgs2016AppOption;
	
	public bool isACG2016App;
	public ACG2016Option acg2016AppOption;
	
	public bool isTGS2017App;
	public TGS2017Option tgs2017AppOption;
	
	public bool isTGS2018App;
	public TGS2018Option tgs2018AppOption;
	
	public bool isSplitBinary;
	
	public ACGBuildOption acgBuildOption;
	
	public BuildOption buildOption;
	
	/// <summary>
	/// Private and not marked for serialization, so it is read and written only through
	/// newBuildOption.
	/// </summary>
	TheNewiBuildOption _newBuildOption;
	
	public BuildMode buildMode;
	
	public BuildServer buildServer;
	
	public TCPlatform tcPlatform;
	
	public string keyPass;
	
	public string keyAliasPass;
	
	public string strAppName;
	
	public string strNameSpace;
	
	public double dBundleVersion;
	
	public int iGoogleBundleVersion;
	
	public int iHashVersion;
	
	public int iAppRevision;
	
	public int iAppVersionCode;
	
	public Font THFont;
	
	public Font AndroidFont;
	
	public Texture2D applicationIcon;
	
	public Texture2D[] androidIcons;
	
	public Texture2D[] iOSIcons;
	
	public DradazoBuildImportedLanguage importedlanguage;	
	
	public Boot_Prefab_Library bootloader;
	
	//android
	public TextAsset androidManifrestMain;
	

	
	public TextAsset plistTemplate;

	public AutoBuild autoBuild;

	public tk2dSpriteCollectionData monsterIconCollectionData;
	
	public double GoogleTranslationVersion;

	public string GoogleTranslationLoginAc = string.Empty;
	public string AdMobFileList = string.Empty;
	public string EveryplayPackage = string.Empty;
	public string AppsFlyPackage = string.Empty;
	public string ProfilingPackage = string.Empty;
	public string LobiPackage = string.Empty;
	/// <summary>
	/// Cache that isDevBuild overwrites on every read; nothing else reads it.
	/// </summary>
	bool _isDevBuild = false;

    /// <summary>
    /// One queued build: the regional option plus a development flag and two wait flags, in the
    /// same four fields BuildHash encodes.
    /// </summary>
    public class    AutoBuild
    {
        
        public BuildOption buildOption;
        public bool isDevelopment = false;
        public bool waitForUpdate = true;
        public bool waitForBuild = true;
        
        /// <summary>
        /// The autoBuild argument goes into waitForBuild. waitForUpdate keeps its default of true
        /// unless it is set afterwards, as HashToList does.
        /// </summary>
        public AutoBuild(BuildOption buildOption, bool isDevelopment, bool autoBuild)
        {
            this.buildOption = buildOption;
            this.isDevelopment = isDevelopment;
            this.waitForBuild = autoBuild;
        }
        
        /// <summary>
        /// Writes into the passed setting and returns that same instance. Server and mode are
        /// always development, whatever isDevelopment is; isDevelopment drives only
        /// enableDebugConsole. isMyCard and isLine are always cleared.
        /// </summary>
        public DradazoBuildSetting GetSetting(DradazoBuildSetting setting)
        {
            //copy member of the buildsetting to DradazoBuildSetting
            
            setting.buildOption = this.buildOption;
            setting.buildServer = DradazoBuildSetting.BuildServer.DEVELOPMENT_SERVER;
            setting.enableDebugConsole = this.isDevelopment;
            setting.buildMode = DradazoBuildSetting.BuildMode.DEVELOPMENT_BUILD;
            
            setting.isMyCard = false;
            setting.isLine = false;     
            
            
            return setting;
        }
        
    }
	
	
    /// <summary>
    /// Ignores its argument and always returns null; the AutoBuild version is the one that fills in
    /// a setting.
    /// </summary>
    public DradazoBuildSetting GetSetting(DradazoBuildSetting buildSetting)
    {
        return null;
    }


    public TheNewiBuildOption newBuildOption{
		get{
			return this._newBuildOption;
		}
		set{
			this._newBuildOption = value;
		}
	}


	/// <summary>
	/// Each entry becomes "option|development|waitForUpdate|waitForBuild", with the enum's integer
	/// and 0 or 1 for each flag, and entries are joined by commas. For example, ZH_EXTERNAL (3)
	/// with development on, waitForUpdate on and waitForBuild off gives "3|1|1|0". Adding
	/// ZH_OFFICIAL with only the wait flags on gives "3|1|1|0,0|0|1|1". An empty list stores an
	/// empty string.
	/// </summary>
	public void BuildHash ()
	{
		string hash = string.Empty;
		List<string> list = new List<string> ();
		foreach (var item in autoBuildList) {
			list.Add (string.Format ("{0}|{1}|{2}|{3}", (int)item.buildOption, item.isDevelopment ? 1 : 0, item.waitForUpdate ? 1 : 0, item.waitForBuild ? 1 : 0));
		}
		if (list.Count > 0) {
			hash = string.Join (",", list.ToArray ());
		} else {
			hash = string.Empty;
		}
		this.autoBuildHash = hash;
	}


	/// <summary>
	/// Replaces the list, discarding any unsaved entries. Field 3 goes to the constructor's
	/// waitForBuild, and field 2 is assigned afterwards to waitForUpdate. Any text other than "1"
	/// reads as false. A non-numeric first field makes int.Parse throw, and an entry with fewer
	/// than four fields throws an index exception.
	/// </summary>
	public void HashToList ()
	{
		this.autoBuildList = new List<AutoBuild> ();
		// Needed because splitting an empty string yields one empty entry, which int.Parse would
		// reject.
		if (this.autoBuildHash != string.Empty) {
			string[] entries = this.autoBuildHash.Split (new char[]{ ',' });
			for (int i = 0; i < entries.Length; i++) {
				string[] fields = entries [i].Split (new char[]{ '|' });
				AutoBuild autoBuild = new AutoBuild ((BuildOption)int.Parse (fields [0]), fields [1]=="1"?true:false, fields [3]=="1"?true:false);
				autoBuild.waitForUpdate = fields [2]=="1"?true:false;
				this.autoBuildList.Add (autoBuild);
			}
		}
	}


	/// <summary>
	/// Every BuildOption value has its own case, so the ZH default is reached only by values
	/// outside the enum, such as an integer cast in HashToList. EN_EXTERNAL maps to the S8 field.
	/// </summary>
	public BuildData GetData ()
	{
		switch (this.buildOption) {
		case  BuildOption.ZH_OFFICIAL:
			return this.importedlanguage.ZH;
		case BuildOption.CN_OFFICIAL:
			return this.importedlanguage.CN;
		case BuildOption.EN_EXTERNAL:
			return this.importedlanguage.S8;
		case BuildOption.EN_OFFICIAL:
			return this.importedlanguage.EN;
		case BuildOption.KO_OFFICIAL:
			return this.importedlanguage.KO;
		case BuildOption.TH_SNSPLUS:
			return this.importedlanguage.TH;
		case BuildOption.CN_TENCENT:
			return this.importedlanguage.CN_TC;
		case BuildOption.ZH_EXTERNAL:
			return this.importedlanguage.ZH_EXTERNAL;
		default:
			return this.importedlanguage.ZH;
		}

	}
	
	
	/// <summary>
	/// ZH_SCREEN_CAP has no case of its own and falls to the default, so it shares ZH data.
	/// </summary>
	public BuildData GetNewiBuildData ()
	{
		switch (this.newBuildOption) {
		case TheNewiBuildOption.ZH_OFFICIAL:
			return this.importedlanguage.ZH;
		case TheNewiBuildOption.EN_OFFICIAL:
			return this.importedlanguage.EN;
		case TheNewiBuildOption.ZH_EXTERNAL:
			return this.importedlanguage.ZH_EXTERNAL;
		default:
			return this.importedlanguage.ZH;
		}
	}


	/// <summary>
	/// Recomputed from buildMode on every read: true only for DEVELOPMENT_BUILD, false for
	/// PRODUCTION_BUILD.
	/// </summary>
	public bool isDevBuild {
		get {
			if (this.buildMode == BuildMode.DEVELOPMENT_BUILD) {
				_isDevBuild = true;
			} else {
				_isDevBuild = false;
			}
			return _isDevBuild;
		}
	}
	
	/// <summary>
	/// Changes the passed setting in place, and only the flags named in the matching case. Every
	/// other flag keeps its current value. For example, isGCM is cleared only for ZH_OFFICIAL and
	/// CN_TENCENT, and isUsingVPONSDK only for ZH_OFFICIAL.
	/// </summary>
	static public void UpdateBuildSetting (DradazoBuildSetting getSetting)
	{

		switch (getSetting.buildOption) {			
		case BuildOption.ZH_OFFICIAL:
			// ZH_OFFICIAL leaves isLine and isGoogleAnalyticsServices untouched, unlike the other
			// options.
			getSetting.isGCM = false;
			getSetting.isInmobi = false;
			getSetting.isMetaps = false;
			getSetting.isMyCard = false;
			getSetting.isStorm8 = false;
			getSetting.NoBtnHighLight = false;
			getSetting.isPlayerDebug = false;
			getSetting.isUsingVPONSDK = false;
			break;
		case BuildOption.EN_OFFICIAL:
			getSetting.isInmobi = false;
			getSetting.isLine = false;
			getSetting.isMetaps = false;
			getSetting.isMyCard = false;
			getSetting.isStorm8 = false;
			getSetting.NoBtnHighLight = false;
			getSetting.isGoogleAnalyticsServices = false;
			getSetting.isPlayerDebug = false;
			break;
		case BuildOption.CN_OFFICIAL:
			getSetting.isInmobi = false;
			getSetting.isLine = false;
			getSetting.isMetaps = false;
			getSetting.isMyCard = false;
			getSetting.isStorm8 = false;
			getSetting.NoBtnHighLight = false;
			getSetting.isGoogleAnalyticsServices = false;
			getSetting.isPlayerDebug = false;
			break;
		case BuildOption.KO_OFFICIAL:
			// KO_OFFICIAL is the only option that turns isInmobi and isMetaps on.
			getSetting.isInmobi = true;
			getSetting.isLine = false;
			getSetting.isMetaps = true;
			getSetting.isMyCard = false;
			getSetting.isStorm8 = false;
			getSetting.NoBtnHighLight = false;
			getSetting.isGoogleAnalyticsServices = false;
			getSetting.isPlayerDebug = false;
			break;
		case BuildOption.TH_SNSPLUS:
			getSetting.isInmobi = false;
			getSetting.isLine = false;
			getSetting.isMetaps = false;
			getSetting.isMyCard = false;
			getSetting.isStorm8 = false;
			getSetting.NoBtnHighLight = false;
			getSetting.isGoogleAnalyticsServices = false;
			getSetting.isPlayerDebug = false;
			break;
		case BuildOption.ZH_EXTERNAL:
			getSetting.isInmobi = false;
			getSetting.isLine = false;
			getSetting.isMetaps = false;
			// ZH_EXTERNAL is the only option that turns isMyCard on.
			getSetting.isMyCard = true;
			getSetting.isStorm8 = false;
			getSetting.NoBtnHighLight = false;
			getSetting.isGoogleAnalyticsServices = false;
			getSetting.isPlayerDebug = false;
			break;
		case BuildOption.EN_EXTERNAL:
			getSetting.isInmobi = false;
			getSetting.isLine = false;
			getSetting.isMetaps = false;
			getSetting.isMyCard = false;
			// EN_EXTERNAL turns on both isStorm8 and NoBtnHighLight. CN_TENCENT turns on
			// NoBtnHighLight alone.
			getSetting.isStorm8 = true;
			getSetting.NoBtnHighLight = true;
			getSetting.isGoogleAnalyticsServices = false;
			getSetting.isPlayerDebug = false;
			break;
		case BuildOption.CN_TENCENT:
			getSetting.isGCM = false;
			getSetting.isInmobi = false;
			getSetting.isLine = false;
			getSetting.isMetaps = false;
			getSetting.isMyCard = false;
			getSetting.isStorm8 = false;
			getSetting.NoBtnHighLight = true;
			getSetting.isGoogleAnalyticsServices = false;
			getSetting.isPlayerDebug = false;
			break;

		default:
			break;
		}
	}

	/// <summary>
	/// Order of checks: TGS2015 first, then TGS2016, then ACG2016, and only then newBuildOption.
	/// isTGS2017App, isTGS2018App and isACGApp are not consulted. An event option without a case
	/// returns the main name.
	/// </summary>
	static public string applicationDisplayName (DradazoBuildSetting currentSetting)
	{
		// With both TGS flags set, this test fails and the 2016 branch is used.
		if (currentSetting.isTGS2015App && !currentSetting.isTGS2016App) {
			switch (currentSetting.tgsAppOption) {
			case TGS2015AppOption.TGS2015_APP1:
				return "達人表演賽"; 
			case TGS2015AppOption.TGS2015_APP2:
				return "關主挑戰賽";
			case TGS2015AppOption.TGS2015_APP3:
				return "女將明星及嘎敏關卡";
			case TGS2015AppOption.TGS2015_APP4:
				return "明星抽卡";
			case TGS2015AppOption.TGS2015_APP5:
				return "冠軍爭霸戰";
			case TGS2015AppOption.TGS2015_APP6:
				return "人品爆發";
			case TGS2015AppOption.TGS2015_APP7:
				return "格鬥選拔賽";
			default:
				return "神魔之塔";
			}
		} else if (currentSetting.isTGS2016App){
			switch (currentSetting.tgs2016AppOption) {
			case TGS2016AppOption.TGS2016_APP1:
				return "格鬥選拔賽";
			case TGS2016AppOption.TGS2016_APP2:
				return "達人表演及挑戰賽";
			case TGS2016AppOption.TGS2016_APP3:
				return "冠軍爭霸戰";
			case TGS2016AppOption.TGS2016_APP4:
				return "MS 合作關卡";
			case TGS2016AppOption.TGS2016_APP5:
				return "神魔女將比賽";
			case TGS2016AppOption.TGS2016_APP6:
				return "神魔Combo大比拼";
			default:
				return "神魔之塔";
			}
		}	else if (currentSetting.isACG2016App){
			switch (currentSetting.acg2016AppOption) {
			case ACG2016Option.ACG2016_APP1:
				return "神魔格鬥選拔賽";
			case ACG2016Option.ACG2016_APP2:
				return "神魔爭霸戰 四強賽";
			case ACG2016Option.ACG2016_APP3:
				return "神魔冠軍爭霸戰";
			case ACG2016Option.ACG2016_APP4:
				return "神魔女將挑戰賽";
			case ACG2016Option.ACG2016_APP5:
				return "神魔達人表演 + 挑戰賽";
			case ACG2016Option.ACG2016_DrawCard_Machine_Richman:
				return "大富翁抽卡機";
			default:
				return "神魔之塔";
			}
		} else {
			// ZH_SCREEN_CAP shares the Chinese name. All four enum values are covered, so "error"
			// comes only from values outside the enum.
			if(currentSetting.newBuildOption == TheNewiBuildOption.ZH_OFFICIAL || 
			   currentSetting.newBuildOption == TheNewiBuildOption.ZH_EXTERNAL||
			   currentSetting.newBuildOption == TheNewiBuildOption.ZH_SCREEN_CAP){
				return "神魔之塔";
				
			}else if(currentSetting.newBuildOption == TheNewiBuildOption.EN_OFFICIAL){
				return "TOS";
			}else{
				return "error";
			}	
		}
	}
	
	/// <summary>
	/// Uses the same order of checks as applicationDisplayName. An unmatched event option falls
	/// back to that event's app1 identifier rather than to the main one.
	/// </summary>
	static public string applicationNameSpace (DradazoBuildSetting currentSetting)
	{
		if (currentSetting.isTGS2015App && !currentSetting.isTGS2016App) {
			switch (currentSetting.tgsAppOption) {
			case TGS2015AppOption.TGS2015_APP1:
				return "com.zentatix.tgs2015.app1";
			case TGS2015AppOption.TGS2015_APP2:
				return "com.zentatix.tgs2015.app2";
			case TGS2015AppOption.TGS2015_APP3:
				return "com.zentatix.tgs2015.app3";
			case TGS2015AppOption.TGS2015_APP4:
				return "com.zentatix.tgs2015.app4";
			case TGS2015AppOption.TGS2015_APP5:
				return "com.zentatix.tgs2015.app5";
			case TGS2015AppOption.TGS2015_APP6:
				return "com.zentatix.tgs2015.app6";
			case TGS2015AppOption.TGS2015_APP7:
				return "com.zentatix.tgs2015.app7";
			default:
				return "com.zentatix.tgs2015.app1";
			}
		} else if (currentSetting.isTGS2016App){
		switch (currentSetting.tgs2016AppOption) {
			case TGS2016AppOption.TGS2016_APP1:
				return "com.zentatix.tgs2016.app1";
			case TGS2016AppOption.TGS2016_APP2:
				return "com.zentatix.tgs2016.app2";
			case TGS2016AppOption.TGS2016_APP3:
				return "com.zentatix.tgs2016.app3";
			case TGS2016AppOption.TGS2016_APP4:
				return "com.zentatix.tgs2016.app4";
			case TGS2016AppOption.TGS2016_APP5:
				return "com.zentatix.tgs2016.app5";
			case TGS2016AppOption.TGS2016_APP6:
				return "com.zentatix.tgs2016.app6";
			default:
				return "com.zentatix.tgs2016.app1";
			}
		} else if (currentSetting.isACG2016App){
			switch (currentSetting.acg2016AppOption) {
			case ACG2016Option.ACG2016_APP1:
				return "com.zentatix.acg2016.app1";
			case ACG2016Option.ACG2016_APP2:
				return "com.zentatix.acg2016.app2";
			case ACG2016Option.ACG2016_APP3:
				return "com.zentatix.acg2016.app3";
			case ACG2016Option.ACG2016_APP4:
				return "com.zentatix.acg2016.app4";
			case ACG2016Option.ACG2016_APP5:
				return "com.zentatix.acg2016.app5";
			case ACG2016Option.ACG2016_DrawCard_Machine_Richman:
				return "com.zentatix.acg2016.drawcardmachine.richman";
			default:
				return "com.zentatix.acg2016.app1";
			}
		} else {
			// ZH_SCREEN_CAP shares the ZH_OFFICIAL identifier, while ZH_EXTERNAL gets its own.
			if(currentSetting.newBuildOption == TheNewiBuildOption.ZH_OFFICIAL || 
			   currentSetting.newBuildOption == TheNewiBuildOption.ZH_SCREEN_CAP){
				return "com.zentatix.tos.zh";
				
			}else if(currentSetting.newBuildOption == TheNewiBuildOption.ZH_EXTERNAL){
				return "com.zentatix.tos.zh.ex";
			}else if(currentSetting.newBuildOption == TheNewiBuildOption.EN_OFFICIAL){
				return "com.zentatix.tos.en";
			}else{
				return "error";
			}	
		}
	}

    public enum BuildMode
    {
        DEVELOPMENT_BUILD,
        PRODUCTION_BUILD

    }
	
	/// <summary>
	/// The implicit values 0 to 7, in declaration order, are what BuildHash writes and HashToList
	/// reads back. Reordering or inserting members changes the meaning of stored autoBuildHash
	/// strings.
	/// </summary>
	public enum BuildOption
	{
		ZH_OFFICIAL,
		EN_OFFICIAL,
		KO_OFFICIAL,
		ZH_EXTERNAL,
		TH_SNSPLUS,
		EN_EXTERNAL,
		CN_OFFICIAL,
		CN_TENCENT
	}
	
	
	public enum TheNewiBuildOption{
		ZH_OFFICIAL,
		EN_OFFICIAL,
		ZH_EXTERNAL,
		ZH_SCREEN_CAP
	}
	
	/// <summary>
	/// Explicit values that match the plain ints stored in editorTutorialVersion and
	/// applicationTutorialVersion.
	/// </summary>
	public enum TutorialVersion{
		TUT_VER_1 = 1,
		TUT_VER_2 = 2
	}
	
	/// <summary>
	/// Explicit values run from 0 to 15 in declaration order.
	/// </summary>
	public enum ACGBuildOption
	{
		TOS_ACG_NONE = 0x0000,
		TOS_CHALLENGE_ZH = 0x0001,
		TOS_BATTLE_ZH = 0x0002,
		TOS_BATTLE_EN = 0x0003,
		TOS_DRAWCARD_ZH = 0x0004,
		TOS_CONCERT_FIRST_HALF_ZH = 0x0005,
		TOS_CONCERT_FIRST_HALF_EN = 0x0006,
		TOS_CONCERT_HK_A = 0x0007,
		TOS_CONCERT_HK_B = 0x0008,
		TOS_CONCERT_MY_TW_ZH_A = 0x0009,
		TOS_CONCERT_MY_TW_EN_A = 0x000A,
		TOS_CONCERT_MY_TW_ZH_B = 0x000B,
		TOS_CONCERT_MY_TW_EN_B = 0x000C,
		TOS_STAGE_DRAWCARD = 0x000D,
		TOS_UNKNOWN_DRAWCARD = 0x000E,
		TOS_BIGBANG_CHALLENGE = 0x000F
	}
	
	public enum BuildServer
	{
		DEVELOPMENT_SERVER,
		PRODUCTION_SERVER
	}
	
	public enum TCBuildServer
	{
		DEVELOPMENT_SERVER,
		TENCENT_TESTING_SERVER,
		TENCENT_STAGING_SERVER,
		PRODUCTION_SERVER
	}
	
	public enum TCPlatform
	{
		TC_PLATFORM_NULL,
		TC_PLATFORM_QQ_MOBILE_MANAGER,
		TC_PLATFORM_QQ_MOBILE_DOWNLOADER,
		TC_PLATFORM_QQ_HALL
	}
	
	public enum TGS2015Option
	{
		TGS_NONE
	}
	
	/// <summary>
	/// NONE is implicitly 0, and MAX is one past the last app value.
	/// </summary>
	public enum TGS2015AppOption
	{
		TGS2015_NONE,
		TGS2015_APP1	= 0x0001,
		TGS2015_APP2	= 0x0002,
		TGS2015_APP3	= 0x0003,
		TGS2015_APP4	= 0x0004,
		TGS2015_APP5	= 0x0005,
		TGS2015_APP6	= 0x0006,
		TGS2015_APP7	= 0x0007,
		TGS2015_MAX		= 0x0008  // Always put this at the last enum
	}
	
	public enum TGS2016AppOption
	{
		TGS2016_NONE,
		TGS2016_APP1	= 0x0001,
		TGS2016_APP2	= 0x0002,
		TGS2016_APP3	= 0x0003,
		TGS2016_APP4	= 0x0004,
		TGS2016_APP5	= 0x0005,
		TGS2016_APP6	= 0x0006,
		TGS2016_MAX		= 0x0007  // Always put this at the last enum
	}

	public enum ACG2016Option
	{
		ACG2016_NONE,
		ACG2016_APP1	= 0x0001,
		ACG2016_APP2	= 0x0002,
		ACG2016_APP3	= 0x0003,
		ACG2016_APP4	= 0x0004,
		ACG2016_APP5	= 0x0005,
		ACG2016_MAX		= 0x0006,
		/// <summary>
		/// Its value of 7 lies above ACG2016_MAX (6), so a loop bounded by MAX would not reach it.
		/// </summary>
		ACG2016_DrawCard_Machine_Richman	= 0x0007
	}

	public enum TGS2017Option
	{
		TGS2017_NONE,
		TGS2017_APP1	= 0x0001,
		TGS2017_MAX		= 0x0002  // Always put this at the last enum
	}

	public enum TGS2018Option
	{
		TGS2018_NONE,
		TGS2018_APP1	= 0x0001,
		TGS2018_APP2	= 0x0002,
		TGS2018_APP3	= 0x0003,
		TGS2018_MAX		= 0x0004  // Always put this at the last enum
	}
}
