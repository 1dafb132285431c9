/*
 * Renders a user profile card from a single '#'-delimited string. A caller assigns passedObject
 * and then calls Setup. Setup runs DisplayInfoSetup to split that string into a TitleObject, then
 * fills the text fields, the background sprite and a helper-card icon from it. Setup also wires
 * the edit button to the title-change view and the account-create button to a toggle that swaps
 * which group of stats is visible. CombineSymReplace is shared with the code that builds the
 * string, so a '#' inside a name survives the split.
 */
using UnityEngine;

public class PersonalProfile : MonoBehaviour {
	/// <summary>
	/// Token written in place of every '#' in the display name when the profile string is built.
	/// DisplayInfoSetup turns it back into '#' after splitting, so a name like 'A#B' still occupies
	/// only field 0.
	/// </summary>
	public static string CombineSymReplace = "d1d7c10k16";
	
	public GameObject container_GO;
	
	public tk2dSprite background;
	
	public Transform cardIconContainer_T;
	
	private CardIcon cardIcon;
	
	public TextContent title_TC;
	public TextContent userName_TC;
	public TextContent titleNum_TC;
	public TextContent level_TC;
	public TextContent loginNum_TC;
	public TextContent collected_TC;
	public TextContent allMax_TC;
	public TextContent levelAndSkillMax_TC;
	public TextContent diamondDrawCard_TC;
	public TextContent sealProgress_TC;
	public TextContent titleGold_TC;
	public TextContent titleSilver_TC;
	public TextContent titleCropper_TC;
	
	public Transform objectParent_T;
	
	public Button editBtn;
	
	public Button accountCreateBtn;
	
	//画面表示切り替え用
	public tk2dSprite level_Sprite;
	public tk2dSprite login_Sprite;
	public tk2dSprite accountCreate_Sprite;
	public TextContent accountCreate_TC;
	public tk2dSprite title_G_Sprite;
	public tk2dSprite title_S_Sprite;
	public tk2dSprite title_C_Sprite;
	
	/// <summary>
	/// Profile string read by Setup; it must be assigned before Setup is called and must not be
	/// null, because DisplayInfoSetup splits it directly.
	/// </summary>
	public string passedObject = string.Empty;
	
	public tk2dSpriteCollectionData cData;
	
	/// <summary>
	/// Parsed profile fields, filled in split-string order by DisplayInfoSetup; personalBackground
	/// starts at 1 rather than 0.
	/// </summary>
	public class TitleObject
	{
		public string	displayName								= string.Empty;
		public int		subName									= 0;
		public int		subNameCount							= 0;
		public int		level									= 0;
		public int		loginCount								= 0;
		public int		galleryCount							= 0;
		public int		allMaxCount								= 0;
		public int		monsterDualMax							= 0;
		public int		luckyDrawCount							= 0;
		public int		mainStoryProgress						= 0;
		public int		completeExtraStory						= 0;
		public int		monsterId								= 0;
		public int		title_G_Count							= 0;
		public int		title_C_Count							= 0;
		public int		title_S_Count							= 0;
		public int		userCreateTime							= 0;
		public int		personalBackground						= 1;
	}
	
	
	public void Setup(bool isForDialog = false) {
		container_GO.transform.localScale = Vector3.one * Common.CHAT_SCALE;
		TitleObject displayInfo = DisplayInfoSetup(passedObject);
		
		if (displayInfo != null) {
			GameObject	iconContainer_GO	= new GameObject();
			
			// D2 pads to two digits, so background 3 selects sprite profileBg_03 and 12 selects
			// profileBg_12.
			background.SetSprite(string.Format("profileBg_{0}", displayInfo.personalBackground.ToString("D2")));
			// The card icon is built from the local user's helper card in runtime data, not from
			// the parsed monsterId field.
			int monsterId = Game.runtimeData.user.helperCard.monsterId;
			Card card = new Card(monsterId,1,1,0,0,Game.runtimeData.user.helperCard.skinId,0,false,Game.runtimeData.user.helperCard.skinId2);
			cardIcon = CardIcon.Create(null, cardIconContainer_T);
			cardIcon.Init(card, -1, false);
			cardIcon.CleanEvents();
			cardIcon.gameObject.transform.localScale = Vector3.one;
			
			// A subtitle id of zero or less leaves the title empty; otherwise id 5 looks up
			// SUB_TITLE_NAME_5.
			title_TC.Text = (displayInfo.subName <= 0 ? string.Empty : Locale.t("SUB_TITLE_NAME_" + displayInfo.subName));
			userName_TC.Text = displayInfo.displayName;
			level_TC.Text = displayInfo.level.ToString();
			loginNum_TC.Text = Locale.t("LABEL_986", "@num", displayInfo.loginCount);
			collected_TC.Text = Locale.t("LABEL_974", "@num", displayInfo.galleryCount);
			allMax_TC.Text = Locale.t("LABEL_974", "@num", displayInfo.allMaxCount);
			levelAndSkillMax_TC.Text = Locale.t("LABEL_974", "@num", displayInfo.monsterDualMax);
			diamondDrawCard_TC.Text = Locale.t("LABEL_169", "@num", displayInfo.luckyDrawCount);
			int progress = displayInfo.mainStoryProgress;
			string progressText = progress.ToString();
			
			// In dialog mode the content block moves to y -285, and the edit button, which would
			// switch to the title-change view, is hidden.
			if(isForDialog){
				objectParent_T.localPosition = new Vector3(0, -285, 0);
				editBtn.gameObject.SetActive(false);
			}
			
			titleGold_TC.Text =displayInfo.title_G_Count.ToString();
			titleSilver_TC.Text =displayInfo.title_S_Count.ToString();
			titleCropper_TC.Text =displayInfo.title_C_Count.ToString();
			// Creation time is converted by Watchdog.GetDateTime, then shifted by the user's
			// timeZone hours before being formatted as day, abbreviated month and year.
			System.DateTime time = Watchdog.GetDateTime(displayInfo.userCreateTime);
			time = time.AddHours(Game.runtimeData.user.timeZone);
			string createtime = Common.GetDateTimeString_Day(time) + " " + time.ToString("MMM ") + time.ToString("yyyy ");
			accountCreate_TC.Text = createtime;
			
			sealProgress_TC.Text = Locale.t("LABEL_975", "@num", progressText);
			
			this.editBtn.onTap	= delegate {
				ViewController.SwitchView(ViewIndex.PREFERENCES_TITLE_CHANGE, null, null);
			};
			//ログインと初回起動日の表示切替
			this.accountCreateBtn.onTap	= delegate {
				// Each tap inverts every element below. The login-count and title-count group and
				// the creation-date group swap visibility only if the prefab starts them in
				// opposite states.
				loginNum_TC.SetActive(!loginNum_TC.IsActive());
				login_Sprite.gameObject.SetActive(!login_Sprite.gameObject.activeSelf);
				titleGold_TC.SetActive(!titleGold_TC.IsActive());
				titleCropper_TC.SetActive(!titleCropper_TC.IsActive());
				titleSilver_TC.SetActive(!titleSilver_TC.IsActive());
				title_G_Sprite.gameObject.SetActive(!title_G_Sprite.gameObject.activeSelf);
				title_S_Sprite.gameObject.SetActive(!title_S_Sprite.gameObject.activeSelf);
				title_C_Sprite.gameObject.SetActive(!title_C_Sprite.gameObject.activeSelf);
				accountCreate_TC.SetActive(!accountCreate_TC.IsActive());
				accountCreate_Sprite.gameObject.SetActive(!accountCreate_Sprite.gameObject.activeSelf);
			};
		}
	}
	
	/// <summary>
	/// Splits input on '#' and reads fields by fixed position: 0 name, 1 subtitle id, 2 subtitle
	/// count, 3 level, 4 login count, 5 to 8 gallery, all-max, dual-max and lucky-draw counts, 9
	/// story progress, 10 extra story, 11 monster id, 12 to 14 title_G, title_S and title_C counts,
	/// 15 creation time, 16 background. The order must match setInfoMessage in
	/// PersonalProfile_View.
	/// </summary>
	public TitleObject DisplayInfoSetup(string input) {
		 TitleObject titleObj = new TitleObject();
		
		string[] checkParse = input.Split('#');
		
		titleObj.displayName = MParser.ArrayItemParseToString(ref checkParse, 0, string.Empty);
		// Restores '#' only after splitting; replacing it before the split would let a '#' in the
		// name shift every later field by one.
		titleObj.displayName = titleObj.displayName.Replace(CombineSymReplace, "#");
		titleObj.subName = MParser.ArrayItemParseToInt(ref checkParse, 1);
		titleObj.subNameCount = MParser.ArrayItemParseToInt(ref checkParse, 2);
		titleObj.level = MParser.ArrayItemParseToInt(ref checkParse, 3);
		titleObj.loginCount = MParser.ArrayItemParseToInt(ref checkParse, 4);
		titleObj.galleryCount = MParser.ArrayItemParseToInt(ref checkParse, 5);
		titleObj.allMaxCount = MParser.ArrayItemParseToInt(ref checkParse, 6);
		titleObj.monsterDualMax = MParser.ArrayItemParseToInt(ref checkParse, 7);
		titleObj.luckyDrawCount = MParser.ArrayItemParseToInt(ref checkParse, 8);
		titleObj.mainStoryProgress = MParser.ArrayItemParseToInt(ref checkParse, 9);
		titleObj.completeExtraStory = MParser.ArrayItemParseToInt(ref checkParse, 10);
		titleObj.monsterId = MParser.ArrayItemParseToInt(ref checkParse, 11);
		titleObj.title_G_Count = MParser.ArrayItemParseToInt(ref checkParse, 12);
		titleObj.title_S_Count = MParser.ArrayItemParseToInt(ref checkParse, 13);
		titleObj.title_C_Count = MParser.ArrayItemParseToInt(ref checkParse, 14);
		titleObj.userCreateTime = MParser.ArrayItemParseToInt(ref checkParse, 15);
		// Background alone passes 1 as its extra argument, the same value the field starts with.
		titleObj.personalBackground = MParser.ArrayItemParseToInt(ref checkParse, 16, 1);
		
		return titleObj;
	}

}
