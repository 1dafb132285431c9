/*
 * Static UI and lookup helpers for a Unity game. SetBattleWarFloor and SetArenaDanFloor turn a
 * Floor's three limitation groups into parallel string arrays: index 0 holds a header line and
 * later indices hold one row per limitation. Each array is handed to Common.SetNormalText, and
 * both methods then set floor.staminaSP to 0. The progress helpers read completedFloorIds,
 * floorStars and userStars from Game.runtimeData. The remaining methods map reward types to menu
 * icons, format dates, rewrite web URLs into app URLs, build the tutorial mask mesh and set quad
 * UVs from pixel coordinates.
 */
using UnityEngine;
using System.Linq;
using System;

public static partial class Common
{
	/// <summary>
	/// Each array is one slot longer than its limitation group so that index 0 can carry the header
	/// line. title_TC, time_TC and creater_TC may be null and are then skipped. finish_TC is
	/// written without a null check, so it must be non-null.
	/// </summary>
	public static void SetBattleWarFloor(GuildWarBattleInfo battle, TextContent title_TC, TextContent creater_TC, TextContent time_TC, TextContent finish_TC)
	{
		Floor floor = battle.GetFloor ();
		string[] title = new string[floor.limitationGroupA.Count  + 1];
		string[] time = new string[floor.limitationGroupC.Count + 1];
		string[] creater = new string[floor.limitationGroupB.Count + 1];

		title[0] = Common.ColorText (floor.name, 255, 255, 255);

		string finishText = String.Empty;
		// A positive user progress selects the two-number label, which shows both the battle
		// progress and the user's progress. Otherwise only the battle progress is shown.
		if (battle.GetUserProgress () > 0) {
			finishText = Locale.t ("LABEL_775_1", "@num1", battle.GetProgress (), "@num2", battle.GetUserProgress ());
		} else {
			finishText = Locale.t ("LABEL_775", "@num1", battle.GetProgress ());
		}
		finish_TC.Text = finishText;
		creater[0] = Locale.t ("LABEL_644_1", "@num", battle.GetStaminaCost ());
		// The remaining time is clamped at 0, so a battle past its end shows 00:00. Seconds are
		// dropped. For example, 3725 s gives 3725/3600 = 1 → "01" hours and 3725%3600/60 = 2 →
		// "02" minutes. The {0:00} format pads to at least two digits, so 100 or more hours still
		// prints in full.
		int deltaTime = Mathf.Max (0, battle.GetEndTimestamp () - Common.getTimeStamp ());
		time [0] = Locale.t ("LABEL_774", "@time", Locale.t ("LABEL_774_1", "@num1", string.Format("{0:00}", (deltaTime / 3600)), "@num2", string.Format("{0:00}", (deltaTime % 3600 / 60) )));

		// Rows follow the enumeration order of the limitation collection, because ElementAt(i)
		// walks it from the start each time.
		if (floor.limitationGroupA.Count > 0) {
			for (int i = 0; i < floor.limitationGroupA.Count ; i++)
			{
				title[i + 1] = Common.ColorText (floor.limitationGroupA.ElementAt (i).Value.description, 255, 200, 0);
			}
		}
		if (floor.limitationGroupB.Count > 0) {
			for (int i = 0; i < floor.limitationGroupB.Count ; i++)
			{
				creater[i + 1] = floor.getGroupBDescriptionAtIndex(i);
			}
		}
		if (floor.limitationGroupC.Count > 0) {
			for (int i = 0; i < floor.limitationGroupC.Count ; i++)
			{
				time [i + 1] = Common.ColorText (floor.limitationGroupC.ElementAt (i).Value.description, 255, 200, 0);
			}
		}
		if(title_TC != null)
		Common.SetNormalText (title_TC, title);
		if(time_TC != null)
		Common.SetNormalText (time_TC, time);
		if(creater_TC != null)
		Common.SetNormalText (creater_TC, creater);

		// Runs after the text is set, so any caller that reads staminaSP after this call sees 0.
		floor.staminaSP = 0;
	}

	/// <summary>
	/// Returns three star flags, all false by default. They are filled only when floorId appears in
	/// runtimeData.floorStars. If floorStars is null, or no user entry matches, all three stay
	/// false. When several userStars entries share the floor ID, the last one wins because each
	/// match overwrites the flags.
	/// </summary>
	public static bool[] GetFloorStarByFloorID(int floorId){
		bool[] isHaveStar = {false,false,false};
		if (Game.runtimeData.floorStars != null) {
			foreach (GameJSON.FloorStars star in Game.runtimeData.floorStars) {
				if (floorId == star.floorId) {
					foreach (GameJSON.UserStars temp in Game.runtimeData.user.userStars) {
						if (temp.floorId  == star.floorId ) {
							isHaveStar[0] = temp.haveStar1;
							isHaveStar[1] = temp.haveStar2;
							isHaveStar[2] = temp.haveStar3;
						}
					}
				}
			}
		}
		return isHaveStar;
	}

	/// <summary>
	/// Each check tests a fixed pair: first ID completed and second ID not completed. The checks
	/// are independent ifs, not else-ifs, so the last matching pair in code order decides the
	/// result, and -1 means no pair matched. For example, if 519 and 307 are completed but 1711 and
	/// 510 are not, 519 is set first and then overwritten, so the result is 307.
	/// </summary>
	public static int GetCrucialCompleteFloorForSeal8(){
		int floorId = -1;
		if (Game.runtimeData.completedFloorIds.Contains (2673) && !Game.runtimeData.completedFloorIds.Contains (99999)) {
			floorId = 2673;
		}
		if (Game.runtimeData.completedFloorIds.Contains (1818) && !Game.runtimeData.completedFloorIds.Contains (2647)) {
			floorId = 1818;
		}
		if (Game.runtimeData.completedFloorIds.Contains (1817) && !Game.runtimeData.completedFloorIds.Contains (1818)) {
			floorId = 1817;
		}

		if (Game.runtimeData.completedFloorIds.Contains (1808) && !Game.runtimeData.completedFloorIds.Contains (1809)) {
			floorId = 1808;
		}
		if (Game.runtimeData.completedFloorIds.Contains (1737) && !Game.runtimeData.completedFloorIds.Contains (1738)) {
			floorId = 1737;
		}
		if (Game.runtimeData.completedFloorIds.Contains (1728) && !Game.runtimeData.completedFloorIds.Contains (1729)) {
			floorId = 1728;
		}
		if (Game.runtimeData.completedFloorIds.Contains (1719) && !Game.runtimeData.completedFloorIds.Contains (1720)) {
			floorId = 1719;
		}
		if (Game.runtimeData.completedFloorIds.Contains (519) && !Game.runtimeData.completedFloorIds.Contains (1711)) {
			floorId = 519;
		}
		if (Game.runtimeData.completedFloorIds.Contains (307) && !Game.runtimeData.completedFloorIds.Contains (510)) {
			floorId = 307;
		}
		return floorId;
	}

	/// <summary>
	/// The else-if chain tests the highest level first, so the first completed ID found decides the
	/// level, and 1 is returned when none match. For example, if 88 and 28 are completed but no
	/// higher ID is, the result is 4.
	/// </summary>
	public static int GetSealProgress(){
		int seal = 1;
		if (Game.runtimeData.completedFloorIds.Contains (2673)) {
			seal = 10;
		} else if (Game.runtimeData.completedFloorIds.Contains (1818)) {
			seal = 9;
		} else if (Game.runtimeData.completedFloorIds.Contains (519)) {
			seal = 8;
		} else if (Game.runtimeData.completedFloorIds.Contains (307)) {
			seal = 7;
		} else if (Game.runtimeData.completedFloorIds.Contains (148)) {
			seal = 6;
		} else if (Game.runtimeData.completedFloorIds.Contains (118)) {
			seal = 5;
		} else if (Game.runtimeData.completedFloorIds.Contains (88)) {
			seal = 4;
		} else if (Game.runtimeData.completedFloorIds.Contains (58)) {
			seal = 3;
		} else if (Game.runtimeData.completedFloorIds.Contains (28)) {
			seal = 2;
		}
		return seal;
	}

	/// <summary>
	/// With a trailing space, "d " is read as a custom format: the day of the month without a
	/// leading zero, followed by a space. A lone "d" would instead be the standard short-date
	/// pattern. The space is then removed, so the 5th gives "5".
	/// </summary>
	public static string GetDateTimeString_Day(DateTime dt)
	{
		string str = String.Empty;
		str = dt.ToString("d ");
		str = str.Replace (" ", "");
		return str;
	}
	public static string GetDateTimeString_Month(DateTime dt)
	{
		// Returns the month number without padding, so March gives "3".
		return dt.Month.ToString();
	}

	public static string GetDateTimeString_Year(DateTime dt)
	{
		string str = String.Empty;
		// Returns the four-digit year, with any spaces stripped.
		str = String.Format ("{0:yyyy}",dt);
		str = str.Replace (" ", "");
		return str;
	}

	public static bool isUrlConainScheme(string inputUrl)
	{
		// True when the URL contains the configured deep-link scheme followed by "://?". A null
		// inputUrl throws.
		return inputUrl.Contains (Core.Config.deepLinkURLScheme + "://?");
	}


	/// <summary>
	/// Several reward types share one icon, for example all card-like rewards map to REWARD_CARDS.
	/// Any type not listed falls through to NONE.
	/// </summary>
	public static MenuIcon.IconType GetIconFromReardType(Reward reward){
		switch (reward.rewardType) {
		case TOS.RewardType.CARD:
		case TOS.RewardType.NEWBIE_CARD:
		case TOS.RewardType.CARD_UNCOLLECTED:
			return MenuIcon.IconType.REWARD_CARDS;
		case TOS.RewardType.COIN:
			return MenuIcon.IconType.REWARD_COIN;
		case TOS.RewardType.DIAMOND:
			return MenuIcon.IconType.REWARD_DIAMOND;
		case TOS.RewardType.FRIENDPOINT:
			return MenuIcon.IconType.REWARD_FRIEND_POINT;
		case TOS.RewardType.RECOVERY:
		case TOS.RewardType.STAMINA_WITH_CERTAIN_AMOUNT:
			return MenuIcon.IconType.REWARD_STAMINA;
		case TOS.RewardType.LUCKYDRAW:	 
			return MenuIcon.IconType.REWARD_CARDS;
		case TOS.RewardType.SPECIFIC_MONSTER:	 
			return MenuIcon.IconType.REWARD_CARDS;
		case TOS.RewardType.RUNE_CUSTOM:	 
			return MenuIcon.IconType.REWARD_RUNE;
		case TOS.RewardType.FRIEND_SLOT:	 
			return MenuIcon.IconType.REWARD_EXTEND_FRIEND_SLOT;
		case TOS.RewardType.INVENTORY:	 
			return MenuIcon.IconType.REWARD_EXTEND_BOX;	
		case TOS.RewardType.SOUL:	 
			return MenuIcon.IconType.REWARD_SOUL;	
		case TOS.RewardType.FRIEND_GIFT:	 
			return MenuIcon.IconType.REWARD_FRIEND_GIFT;	
		case TOS.RewardType.ACCUMULATE_LUCKYDRAW:	 
			return MenuIcon.IconType.REWARD_ACCUMULATE_CARDS;
		case TOS.RewardType.MULTIPLAY_STAMINA:	 
			return MenuIcon.IconType.REWARD_ENERGY;
		case TOS.RewardType.DRAGON_CRAFT:
			return MenuIcon.IconType.REWARD_RUNE;
		case TOS.RewardType.GUILD_KEY:
			return MenuIcon.IconType.GUILD_BLACK_KEY;
		case TOS.RewardType.RUNE_INVENTORY:
			return MenuIcon.IconType.EXTEND_RUNE_BOX;
		case TOS.RewardType.RUNE_ESSENCE:
			return MenuIcon.IconType.ESSENCE_MIX;
		case TOS.RewardType.WALLPAPER:
			return MenuIcon.IconType.PROFILE_SKIN;
		case TOS.RewardType.EMOJI:
			return MenuIcon.IconType.EMOJI_SETTING;
		case TOS.RewardType.CHOOSE_ONE_LUCKYDRAW:	 
			return MenuIcon.IconType.REWARD_CARDS;
		case TOS.RewardType.ARENA_POINT:	 
			return MenuIcon.IconType.ARENA_COIN;	
		case TOS.RewardType.ARENA_STAMINA:	 
			return MenuIcon.IconType.ARENA_CRYSTAL;	
		case TOS.RewardType.LUCKY_DRAW_TOKEN:	 
			return MenuIcon.IconType.REWARD_TOKEN;	
		case TOS.RewardType.EXP_BONUS_TIME:
		case TOS.RewardType.GOLD_BONUS_TIME:
			return MenuIcon.IconType.LUCKYDRAW_TOKEN;
		case TOS.RewardType.ITEM_SCROLL:
			return MenuIcon.IconType.REWARD_SCROLL_ICON;
		case TOS.RewardType.ARENA_RETRY_TICKET:
			return MenuIcon.IconType.REWARD_RETRYTICKET;
		default:
			return MenuIcon.IconType.NONE;
		}
	}

	public static void SetArenaDanFloor(Floor floor, TextContent stamina_TC, TextContent waves_TC)
	{
		string[] waves = new string[floor.limitationGroupA.Count + 1];

		int descCount = 0;
		for (int iterator = 0; iterator < floor.limitationGroupC.Count; iterator++) {
			if (floor.limitationGroupC.ElementAt(iterator).Key != Floor.Limitation.Type.ENEMY_ATTACK_BUFF &&
				floor.limitationGroupC.ElementAt (iterator).Key != Floor.Limitation.Type.ENEMY_HP_BUFF &&
				floor.limitationGroupC.ElementAt (iterator).Key != Floor.Limitation.Type.WAVE_COUNT_BUFF &&
				floor.limitationGroupC.ElementAt (iterator).Key != Floor.Limitation.Type.TIME_BUFF &&
				floor.limitationGroupC.ElementAt (iterator).Key != Floor.Limitation.Type.MAX_TIME) {
				descCount++;
			}
		}

		// Both arrays get the longer of group B and group C plus one header row, and any floor
		// bonus messages are appended after that. For example, B=2 and C=3 give 4 rows; with 2
		// bonus messages the length becomes 6, and the messages sit at indices 4 and 5.
		int staminaArrayCount = Math.Max (floor.limitationGroupB.Count + 1, floor.limitationGroupC.Count + 1);
		FloorBonus floorBonusItem = null;
		string[] stamina;
		if (Game.runtimeData.floorBonusList.isFloorContainsBonus (floor)) {
			floorBonusItem = Game.runtimeData.floorBonusList.GetFloorBonusItem(floor.floorId);
			stamina = new string[staminaArrayCount + floorBonusItem.messages.Length];
			waves = new string[staminaArrayCount + floorBonusItem.messages.Length];
		} else {
			stamina = new string[staminaArrayCount];
			waves = new string[staminaArrayCount];
		}

		// The wave header excludes extra waves, so waveCount 7 with extraWaveCount 2 shows 5.
		waves [0] = Common.ColorText (Locale.t ("LABEL_28", "@num", floor.waveCount - floor.extraWaveCount), 129, 255, 103);

		if (floor.limitationGroupA.Count > 0) {
			for (int i = 0; i < floor.limitationGroupA.Count ; i++)
			{
				// All group A descriptions are joined with spaces into the single stamina[0] line
				// rather than taking their own rows.
				stamina[0] = (i == 0 ? "" : stamina[0] + " ") + Common.ColorText (floor.limitationGroupA.ElementAt (i).Value.description, 255, 200, 0);
			}
		}
		if (floor.limitationGroupB.Count > 0) {
			for (int i = 0; i < floor.limitationGroupB.Count ; i++)
			{
				stamina[i + 1] = floor.getGroupBDescriptionAtIndex(i);
				// A blank " " is written so both text boxes keep the same row count and stay
				// aligned line by line.
				waves [i + 1] = " ";
			}
		}
		if (floor.limitationGroupC.Count > 0) {
			for (int i = 0; i < floor.limitationGroupC.Count ; i++)
			{
				// Buff and time limitations in group C get a blank row in the waves column. Every
				// other type shows its description.
				if (floor.limitationGroupC.ElementAt(i).Key == Floor.Limitation.Type.ENEMY_ATTACK_BUFF ||
					floor.limitationGroupC.ElementAt(i).Key == Floor.Limitation.Type.ENEMY_HP_BUFF ||
					floor.limitationGroupC.ElementAt(i).Key == Floor.Limitation.Type.WAVE_COUNT_BUFF ||
					floor.limitationGroupC.ElementAt(i).Key == Floor.Limitation.Type.TIME_BUFF ||
					floor.limitationGroupC.ElementAt(i).Key == Floor.Limitation.Type.MAX_TIME) {
					waves [i + 1] = " ";
				} else {
					waves [i + 1] = Common.ColorText (floor.limitationGroupC.ElementAt (i).Value.description, 255, 200, 0);
				}
				// Where group B left no row, the stamina column repeats the line above, so a
				// shorter B column keeps showing its last line. For example, with B=1 and C=3,
				// stamina[2] and stamina[3] both copy stamina[1]. With B=0, the group A line in
				// stamina[0] is repeated.
				if (String.IsNullOrEmpty (stamina [i + 1])) {
					stamina [i + 1] = stamina [i];
				}
			}
		}
		if (floorBonusItem != null) {
			for (int i = 0; i < floorBonusItem.messages.Length; i++) {
				// Bonus messages go only into the stamina column, below the longer of the B and C
				// rows. The waves column gets blanks there to stay aligned.
				stamina [staminaArrayCount + i] = floorBonusItem.messages [i];
				waves [staminaArrayCount + i] = " ";
			}
		}

		if (waves_TC != null)
			Common.SetNormalText (waves_TC, waves);
		if (stamina_TC != null)
			Common.SetNormalText (stamina_TC, stamina);

		floor.staminaSP = 0;
	}

	/// <summary>
	/// Returns the constant FOOTER_POS_Y whatever the screen ratio is.
	/// </summary>
	public static float GetFooterPositionYByRatio()
	{
		return FOOTER_POS_Y;
	}

	/// <summary>
	/// Picks the entry in ratiofloatMap nearest to Common.ratio and returns the string at the same
	/// index in ratioStringMap. Because the test is strict &lt;, the first entry wins a tie. When
	/// the map is empty, or every difference is 100 or more, index stays 0. For example, ratio 0.56
	/// with the map [0.5625, 0.75] returns ratioStringMap[0].
	/// </summary>
	public static string RATIO
	{
		get
		{
			var tempValue = 100f;
			var index = 0;

			for (int i = 0; i < Common.ratiofloatMap.Count ; i++)
			{
				var difference = Mathf.Abs(Common.ratio - Common.ratiofloatMap[i]);
				if(difference < tempValue){
					tempValue = difference; 
					index = i;
				}
			}
			return Common.ratioStringMap[index];
		}
	}

	public static string GetAppLink(string url = "")
	{
		if (string.IsNullOrEmpty(url))
		{
			return null;
		}

		string link = url;
		int pos = -1;

		// "facebook.com/groups" must be tested before "facebook.com", because the shorter keyword
		// also matches group URLs and would route them to the page form.
		string keyword = "facebook.com/groups";
		pos = url.IndexOf(keyword);
		if (pos >= 0)
		{
			link = "fb://group" + url.Substring(pos + keyword.Length);
			return link;
		}

		keyword = "facebook.com";
		pos = url.IndexOf(keyword);
		if (pos >= 0)
		{
			link = "fb://page" + url.Substring(pos + keyword.Length);
			Debug.Log(link);
			return link;
		}

		keyword = "twitter.com/";
		pos = url.IndexOf(keyword);
		if (pos >= 0)
		{
			link = "twitter://user?screen_name=" + url.Substring(pos + keyword.Length);
			return link;
		}

		keyword = "youtube.com";
		pos = url.IndexOf(keyword);
		if (pos >= 0)
		{
			// YouTube keeps the path but is rebuilt on a fixed http host rather than an app
			// scheme.
			link = "http://www.youtube.com" + url.Substring(pos + keyword.Length);
			return link;
		}

		keyword = "instagram.com/";
		pos = url.IndexOf(keyword);
		if (pos >= 0)
		{
			link = "instagram://user?username=" + url.Substring(pos + keyword.Length);
			return link;
		}	

		return link;
	}

	public static Transform CreateGameMenuMask(Rect rect, bool isTransparent = false)
	{
        // Any existing mask is destroyed first, because MenuLayer.TutorMask holds only one mask
        // and the new one replaces it.
        if (MenuLayer.TutorMask != null) {
            UnityEngine.Object.Destroy (MenuLayer.TutorMask);
        }
        // The mask covers a 640 by 960 area with a cutout at rect. Rect y values are negated
        // because this mesh's y axis runs downward.
        var _t = CreateMesh.CreateMask (new Float4( 0, 0, 640, -960 ), new Float4( rect.x, -rect.y, rect.x + rect.width, -rect.y - rect.height), 40f, 0.8f).transform;
		if (isTransparent) {
			// Unity requires the colors array to match the mesh's vertex count, so this assumes
			// CreateMesh.tmpMesh is the 12-vertex mask just built.
			CreateMesh.tmpMesh.colors = new Color[12]{new Color(0,0,0,0), new Color(0,0,0,0), new Color(0,0,0,0), new Color(0,0,0,0), new Color(0,0,0,0), new Color(0,0,0,0),new Color(0,0,0,0), new Color(0,0,0,0), new Color(0,0,0,0), new Color(0,0,0,0), new Color(0,0,0,0), new Color(0,0,0,0)};
		}
		_t.position = MenuLayer.dialogLayer_T.position + new Vector3 (0, 0, 200);
		// The MeshCollider gives the mask a hit area matching its mesh shape.
		_t.gameObject.AddComponent<MeshCollider> ();
		_t.gameObject.AddComponent<Button> ();
        _t.gameObject.AddComponent<DestroyMeshOnDisable> ();
        MenuLayer.TutorMask = _t.gameObject;
		// Width is scaled by TUTORIAL_MULTIPLIER_X and local y is shifted by TUTORIAL_BUFFER_Y.
		// This happens after the mask is placed 200 units in front of the dialog layer on z.
		_t.gameObject.transform.localScale = new Vector3 (_t.gameObject.transform.localScale.x * TUTORIAL_MULTIPLIER_X, _t.gameObject.transform.localScale.y, _t.gameObject.transform.localScale.z);
		_t.gameObject.transform.localPosition = new Vector3 (_t.gameObject.transform.localPosition.x, _t.gameObject.transform.localPosition.y + TUTORIAL_BUFFER_Y, _t.gameObject.transform.localPosition.z);
		return _t;
	}

    // UVタプル分けする関数
	public static void UVmapping (GameObject go, float x, float y, float width, float height){
		// Converts a pixel rectangle in the material's main texture into 0–1 UVs. It returns early
		// when there is no texture. The size variable holds the far corner, not a size. For
		// example, on a 512-wide texture, x=128 with width=64 gives u from 0.25 to 0.375. The mesh
		// needs four vertices ordered (min,min), (max,min), (min,max), (max,max). Reading mf.mesh
		// gives this object its own mesh instance.
		MeshFilter mf = go.GetComponent<MeshFilter>(); 
		Renderer rend = go.GetComponent<Renderer>();
        if (rend.sharedMaterial.mainTexture == null) {
            return;
        }
		float w = rend.sharedMaterial.mainTexture.width;//atlas width;
		float h = rend.sharedMaterial.mainTexture.height;//atlas heigth;

		Vector2 uvStart = new Vector2( (x) / w, (y ) / h );
		Vector2 size = new Vector2((x + width)/w, (y + height)/h );
		
		Vector2[] uv = new Vector2[4];
		uv[0] = new Vector2(uvStart.x, uvStart.y);
		uv[1] = new Vector2(size.x, uvStart.y);
		uv[2] = new Vector2(uvStart.x, size.y);
		uv[3] = new Vector2(size.x, size.y);
        try {
            mf.mesh.uv = uv;
        } catch (Exception e) {
            Watchdog.LogError ("*** UVmapping Exception ***\n" + e.ToString () + "\n" + e.StackTrace);
        }
	}

	/// <summary>
	/// Always returns 0.
	/// </summary>
	public static float GetHeaderFooterGapBufferHeight()
	{
		float height = 0;

		return height;
	}
}
