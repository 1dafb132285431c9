/*
 * Runs a self-contained offline mode: a lazily created singleton holds twelve floor ids split into
 * day groups of three sessions, checks per-floor entry codes, scores a finished run and stores
 * session flags and best records through IMPlayerPrefManager. Init must run first, because it
 * fills the static lookup tables that GetModdedString reads and builds floorGpList from floorIds.
 * After a run, GetFloorClearData writes the sub-scores to Game.runtimeData.floorScoreInfo, and
 * UpdateFloorScoreRecord then reads that and stores the record under selectedPartyModeFloorId.
 * Session numbers 1–3 come from a floor's position in floorIds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Linq;

public class OfflineModeManager : MonoBehaviour {

	/// <summary>
	/// Divisor GetModUid applies to a uid to pick a modDictionary row; with 16, a non-negative uid
	/// selects rows 0–15, so uid 35 gives row 3.
	/// </summary>
	public static int modTarget = 16;

	private const string NAME_TGS_FLOOR_RECORD = "TGS_2019_FLOOR_SCORE_RECORD_";
	private const string NAME_TGS_FLOOR_COMPLETE = "TGS_2019_FLOOR_COMPLETE_";

	/// <summary>
	/// Total-score thresholds, checked from the highest down and shared by GetFloorClearData,
	/// GetScoreRank and GetScoreRankGrade; a total of 24000 lands on S and 23999 lands on A.
	/// </summary>
	private const int SCORE_C_100_TO_50_SS = 28000;
	private const int SCORE_C_74_TO_55_S = 24000;
	private const int SCORE_C_54_TO_40_A = 18000;
	private const int SCORE_C_39_TO_25_B = 12000;
	private const int SCORE_C_24_TO_10_C = 6000;

	/// <summary>
	/// Filled on the first GetInstance call; methods below read floorIds and the day settings
	/// through GetInstance() rather than this.
	/// </summary>
	private static OfflineModeManager _instance;

	/// <summary>
	/// Floor of the current run; it keys the score record, the completion count and the
	/// SetFloorCompleteSession lookup.
	/// </summary>
	public int selectedPartyModeFloorId;
	public Floor selectedOfflineModeFloor;
	public bool passwordEntered;
	public bool isOfflineMode;

	public List<Helper> helpers = new List<Helper>();

	/// <summary>
	/// Built by Init: one FloorInfo per day, with groupIds running from 1 to totalEventDays.
	/// </summary>
	public List<FloorInfo> floorGpList =  new List<FloorInfo>();

	/// <summary>
	/// Ordered by day, then session: positions 0–2 are day 1, 3–5 are day 2, and so on; session
	/// numbers and the matching sessionPw entry come from a floor's position here.
	/// </summary>
	public int[] floorIds = { 
		5136,5137,5138,
		5139,5140,5141,
		5142,5143,5144,
		5145,5146,5147
	};

	/// <summary>
	/// Init uses these two to slice floorIds, so their product must not exceed floorIds.Length.
	/// </summary>
	public int totalEventDays = 4;
	public int eachDaySessions = 3;

	/// <summary>
	/// Parallel to floorIds: the entry at a floor's position is the code CheckSessionPWCorrect
	/// expects, so both arrays must keep the same order and length.
	/// </summary>
	public string[] sessionPw = {
		"KPVJK","GCRR8","RNKD9",
		"8464G","DS4KQ","U2SAV",
		"UZQTF","FBKJS","ZVZQ8",
		"G93VG","RNCDK","UFUZY"
	};

	public string day1Session1Pw = "KPVJK";
	public string day1Session2Pw = "GCRR8";
	public string day1Session3Pw = "RNKD9";

	public string day2Session1Pw = "8464G";
	public string day2Session2Pw = "DS4KQ";
	public string day2Session3Pw = "U2SAV";

	public string day3Session1Pw = "UZQTF";
	public string day3Session2Pw = "FBKJS";
	public string day3Session3Pw = "ZVZQ8";

	public string day4Session1Pw = "G93VG";
	public string day4Session2Pw = "RNCDK";
	public string day4Session3Pw = "UFUZY";

	/// <summary>
	/// Static tables filled by Init; GetModdedString depends on them, so it needs Init to have run.
	/// </summary>
	public static Dictionary<int,string> modDictionary =  new  Dictionary<int,string>();

	public static Dictionary<string,string> defaultStringDictionary =  new  Dictionary<string,string>();

	/// <summary>
	/// Creates a GameObject carrying a new OfflineModeManager on first use and returns that same
	/// component on every later call.
	/// </summary>
	public static OfflineModeManager GetInstance()
	{
		if(_instance == null)
		{
			GameObject container = new GameObject("[OfflineModeManager]");
			_instance = container.AddComponent<OfflineModeManager>();
		}
		return _instance;
	}

	// Initialize
	public void Init()
	{
		// Cleared first because Dictionary.Add throws on an existing key; this lets Init be called
		// again.
		modDictionary.Clear ();
		defaultStringDictionary.Clear ();

		modDictionary.Add (0, "SFQZYE3R7PKNGJM5");
		modDictionary.Add (1, "QMR8ZB6PSF3V7J5Y");
		modDictionary.Add (2, "RPCVG7ZA69F8Y4LK");
		modDictionary.Add (3, "H32KXZJYGPE7V5QT");
		modDictionary.Add (4, "L65U72RAKSMTNJXC");
		modDictionary.Add (5, "WAFSLY2GED8V9BK6");
		modDictionary.Add (6, "TCP8HQYM6VRKZ52G");
		modDictionary.Add (7, "46DKPYLCATV8UR9Z");
		modDictionary.Add (8, "9ZCPKE4XDRJBFW6Q");
		modDictionary.Add (9, "B2RKGNPTF8WZ5AQX");
		modDictionary.Add (10, "Q5HKYEJGVFAC8U9R");
		modDictionary.Add (11, "C3AWBQUY6X5VNR7M");
		modDictionary.Add (12, "HDKALZUR4MQX9BJ7");
		modDictionary.Add (13, "R6HX4DA2S735GWYT");
		modDictionary.Add (14, "C79PMX84V625NQDS");
		modDictionary.Add (15, "RE7P4QCUYJVAKWND");
		modDictionary.Add (16, "5DVE6XTGRLW2HYM9");

		// Keys are the uppercase hex digits that CalculateMD5Hash produces; GetModdedString uses
		// only a key's position in Keys, not the mapped value.
		defaultStringDictionary.Add ("0", "0");
		defaultStringDictionary.Add ("1", "1");
		defaultStringDictionary.Add ("2", "2");
		defaultStringDictionary.Add ("3", "3");
		defaultStringDictionary.Add ("4", "4");
		defaultStringDictionary.Add ("5", "5");
		defaultStringDictionary.Add ("6", "6");
		defaultStringDictionary.Add ("7", "7");
		defaultStringDictionary.Add ("8", "8");
		defaultStringDictionary.Add ("9", "9");
		defaultStringDictionary.Add ("A", "10");
		defaultStringDictionary.Add ("B", "11");
		defaultStringDictionary.Add ("C", "12");
		defaultStringDictionary.Add ("D", "13");
		defaultStringDictionary.Add ("E", "14");
		defaultStringDictionary.Add ("F", "15");

		// Slices floorIds into consecutive groups: with 4 days of 3 sessions, group 1 gets
		// 5136–5138 and group 4 gets 5145–5147. floorGpList isn't cleared, so a repeat call
		// appends four more groups.
		int floorGp = 1;
		int idIndex = 0;

		for (int day = 0; day < totalEventDays; day++) {
			FloorInfo floor = new FloorInfo ();
			floor.groupId = floorGp;

			for (int i = 0; i < eachDaySessions; i++) {
				floor.floorIds.Add (floorIds [idIndex]);
				idIndex++;
			}

			floorGpList.Add (floor);
			floorGp++;
		}

		// Sets the flag on the singleton, which may not be the instance Init was called on.
		GetInstance ().isOfflineMode = true;
	}

	/// <summary>
	/// One day's group: a groupId plus that day's floor ids in session order.
	/// </summary>
	public class FloorInfo {
		public int groupId;
		public List<int> floorIds =  new List<int>();
	}

	// Get current session floor info
	public FloorInfo GetFloorInfoGroup(int selectedGpId = 0)
	{
		// Falls back to an empty FloorInfo when no group matches or Init hasn't run; for a
		// non-zero id, the foreach keeps the last matching group.
		FloorInfo currentFloor = new FloorInfo ();

		if (selectedGpId != 0) {
			foreach (FloorInfo info in floorGpList) {
				if (info.groupId == selectedGpId) {
					currentFloor = info;
				}
			}
		} else {
			// Get current floor gp by using Datetime
			switch (DateTime.Now.Day) {
			// With id zero, the group comes from the local day of the month: days 25–28 map to
			// groups 1–4, and every other day maps to group 1.
			case 25:
				foreach (FloorInfo info in floorGpList) {
					if (info.groupId == 1) {
						currentFloor = info;
					}
				}
				break;
			case 26:
				foreach (FloorInfo info in floorGpList) {
					if (info.groupId == 2) {
						currentFloor = info;
					}
				}
				break;
			case 27:
				foreach (FloorInfo info in floorGpList) {
					if (info.groupId == 3) {
						currentFloor = info;
					}
				}
				break;
			case 28:
				foreach (FloorInfo info in floorGpList) {
					if (info.groupId == 4) {
						currentFloor = info;
					}
				}
				break;
			default:
				foreach (FloorInfo info in floorGpList) {
					if (info.groupId == 1) {
						currentFloor = info;
					}
				}
				break;
			}
		}

		return currentFloor;
	}

	/// <summary>
	/// Tries Resources paths in order until one loads: json/offlineMode/&lt;filename&gt;, then
	/// json/&lt;dataSet up to its first '/'&gt;/&lt;filename&gt;, then json/&lt;filename&gt;;
	/// returns null after a log line when none of them load.
	/// </summary>
	public static string LoadTextFromFile ( string filename, string filenameSecondPriority = null)
	{
		TextAsset file_data = null;
		if (file_data == null && ACG_TmpData.additionalDataPath != string.Empty)
		{
			file_data = Resources.Load ("json/offlineMode/" + filename) as TextAsset;
		}

		if (file_data == null)
		{
			file_data = Resources.Load( "json/offlineMode/" + filename) as TextAsset;
		}
		
		if (file_data == null)
		{
			// A dataSet of "abc/def" loads json/abc/<filename>; a dataSet without '/' is used
			// whole.
			file_data = Resources.Load ("json/" + ACG_Config.dataSet.Split ('/') [0] + "/" + filename) as TextAsset;
		}

		if (file_data == null)
		{
			file_data = Resources.Load ("json/" + filename) as TextAsset;
		}
		if (file_data == null)
		{
			Debug.Log ("cannot load file");
		}
		return file_data == null ? null : file_data.text;
	}

	/// <summary>
	/// Replaces the last '|'-separated field of each line with "99": "a|b|3" becomes "a|b|99", and
	/// a line without '|' becomes "99". Multi-line text is split on '\n', handled line by line,
	/// then rejoined, so "x|1\n" comes back as "x|99\n99".
	/// </summary>
	public static string ChangeLastValueTo99(string text)
	{
		if (text.Contains ("\n")) 
		{
			string[] lines = text.Split ('\n');
			ChangeLastValueTo99 (lines);

			return string.Join ("\n", lines);
		}

		string[] arr = text.Split ('|');
		arr [arr.Length - 1] = "99";

		return string.Join ("|", arr);
	}

	/// <summary>
	/// Rewrites the array in place, passing each element through the string overload.
	/// </summary>
	public static void ChangeLastValueTo99(string[] values)
	{
		for (int i = 0; i < values.Length; i++) {
			values [i] = ChangeLastValueTo99 (values [i]);
		}
	}

	// Set current floor complete session
	public void SetFloorCompleteSession() {

		// Turns the floor's position into a session number 1–3 within its day: position 3 becomes
		// 4, and 4 % 3 = 1; position 2 becomes 3, which maps to 3. A floor not in floorIds gives
		// -1 + 1 = 0, which also maps to 3.
		int currentIndex = Array.IndexOf (GetInstance ().floorIds, GetInstance ().selectedPartyModeFloorId);
		currentIndex++;

		if (currentIndex % 3 == 0) {
			currentIndex = 3;
		} else {
			currentIndex = currentIndex % 3;
		}

		// The key holds only the session number, not the day, so completing session 1 on any day
		// sets the same flag that IsSessionCompleted(1) reads.
		IMPlayerPrefManager.SetBool ("OFFLINE_MODE_COMPLETE_SESSION_" + currentIndex, true);
		MPlayerPrefManager.Save ();
	}

	// Check session is completed
	public bool IsSessionCompleted(int sessionId) {

		bool isCompleted = false;

		// Defaults to false when the flag was never saved.
		isCompleted = IMPlayerPrefManager.GetBool ("OFFLINE_MODE_COMPLETE_SESSION_" + sessionId,false);

		return isCompleted;
	}

	// Get current session by floor id
	public int GetSessionFromFloorId(int floorId) {

		// Position % eachDaySessions gives 0–2 before the increment, so the result is 1–3;
		// position 7 gives 7 % 3 = 1, then session 2.
		int currentIndex =  Array.IndexOf (GetInstance ().floorIds, floorId) % GetInstance ().eachDaySessions;
		currentIndex++;

		if (currentIndex % 3 == 0) {
			currentIndex = 3;
		} else {
			currentIndex = currentIndex % 3;
		}

		return currentIndex;
	}

	public GameJSON.FloorClear GetFloorClearData()
	{
		// The returned clear data is all zero, false or empty; the score this method computes goes
		// to Game.runtimeData.floorScoreInfo instead.
		GameJSON.FloorClear result = new GameJSON.FloorClear ();
		result.data = new GameJSON.FloorClear.Data ();
		result.data.friendpoint = 0;
		result.data.expGain = 0;
		result.data.coinGain = 0;
		result.data.stageClear = false;
		result.data.levelUp = false;
		result.data.diamonds = 0;
		result.data.levelUpCardIds = new int[0];
		result.data.loots = new GameJSON.LootItem[0];
		result.data.breakRecord = false;
		result.data.ultimateEvolved = false;
		result.data.ultimateEvolvedCardId = 0;
		result.data.ultimateEvolveMonsterId = 0;
		result.data.guildExpBonus = 0;
		result.data.guildCoinBonus = 0;
		result.data.firstExtraClear = false;
		result.data.isMission = false;
		result.data.firstExtraClearMonsterId = 0;
		result.data.refinedCardId = 0;

		// round count ---close to 20 is better
		int round = RestoreGameplay.eatGemRound;
		int POINT_TARGET_ROUND = 20;
		int roundDowngradePoint = 500;
		int iniRoundScore = 5000;
		// Both branches reduce to 5000 - 500 * (round - 20), so fewer rounds score more: 14 rounds
		// give 8000, and 30 give 0, which is clamped to 1000. The round, time and damage parts are
		// each clamped to 1000–10000.
		int gemStageRoundDiff = round - POINT_TARGET_ROUND;
		int roundFinalScore = 0;

		if (gemStageRoundDiff < 0) {
			roundFinalScore = System.Convert.ToInt32(iniRoundScore + roundDowngradePoint * Math.Abs (gemStageRoundDiff));
		} else if (gemStageRoundDiff > 0) {
			roundFinalScore = System.Convert.ToInt32(iniRoundScore - roundDowngradePoint * Math.Abs (gemStageRoundDiff));
		} else {
			roundFinalScore = iniRoundScore;
		}
		roundFinalScore = System.Convert.ToInt32(Math.Min (10000, Math.Max (1000, roundFinalScore)));

		// time spend ---- 300 is better
		int TARGET_TIME = 300;
		// Same shape at 20 points per second around 300: 250 s gives 6000, and 500 s gives -1000,
		// which is clamped to 1000. Convert.ToInt32 rounds the float difference to the nearest
		// integer, with ties going to even.
		float timeDiff = Game.runtimeData.gameplayTime - TARGET_TIME;
		int timeFinalScore = 0;

		if (timeDiff < 0) {
			timeFinalScore = 5000 + 20 * System.Convert.ToInt32 (Math.Abs (timeDiff));
		} else if (timeDiff > 0) {
			timeFinalScore = 5000 - 20 * System.Convert.ToInt32(Math.Abs (timeDiff));
		} else {
			timeFinalScore = 5000;
		}
		timeFinalScore = System.Convert.ToInt32(Math.Min (10000, Math.Max (1000, timeFinalScore)));

		// damage/atk score  ---- 100000000 is better
		int damageFinalScore = 0;
		float maxAttack = Game.runtimeData.maxAttack;
		int damageDiff = 0;
		// The bands meet at their edges: 1e8 gives 5000, 5e7 gives 4000 and 1e7 gives 3000. Above
		// 1e8, each 200000 adds a point, capped at +5000 (1.5e8 gives 5250). Below 1e7 the score
		// drops to 778 at zero, which the clamp lifts to 1000. The divisions are integer
		// divisions.
		if (maxAttack > 100000000f) {
			damageFinalScore = 5000 + (int)Math.Min (5000f, (maxAttack - 100000000f) / 200000f);
		} else if (maxAttack == 100000000f) {
			damageFinalScore = 5000;
		} else if (maxAttack >= 50000000f) {
			damageDiff = Convert.ToInt32 (maxAttack - 100000000f);
			damageFinalScore = 5000 - Math.Abs (damageDiff) / 50000;
		} else if (maxAttack >= 10000000f) {
			damageDiff = Convert.ToInt32 (maxAttack - 50000000f);
			damageFinalScore = 4000 - Math.Abs (damageDiff) / 40000;
		} else {
			damageDiff = Convert.ToInt32 (maxAttack - 10000000f);
			damageFinalScore = 3000 - Math.Abs (damageDiff) / 4500;
		}

		damageFinalScore = System.Convert.ToInt32(Math.Min (10000, Math.Max (1000, damageFinalScore)));


		// combo  ---- 20 is better
		int comboFinalScore = 0;
		int comboOnePointFactor = 100;
		int comboDiff = 0;
		// These bands also meet: 20 or more gives 5000, 15 gives 4500, 12 gives 3600, 10 gives
		// 3000 and 6 gives 1000. Only the 1000 floor is applied, since the top is already 5000, so
		// totals run from 4000 to 35000.
		if (Game.runtimeData.maxCombo >= 20) {
			comboFinalScore = 5000;
		} else if (Game.runtimeData.maxCombo >= 15) {
			comboDiff = Game.runtimeData.maxCombo - 20;
			comboFinalScore = 5000 - comboOnePointFactor * Math.Abs (comboDiff);
		} else if (Game.runtimeData.maxCombo >= 10) {
			comboDiff = Game.runtimeData.maxCombo - 15;
			comboFinalScore = 4500 - comboOnePointFactor * 3 * Math.Abs (comboDiff);
		} else {
			comboDiff = Game.runtimeData.maxCombo - 10;
			comboFinalScore = 3000 - comboOnePointFactor * 5 * Math.Abs (comboDiff);
		}
		comboFinalScore = Math.Max (1000, comboFinalScore);

		int totalScore = roundFinalScore + timeFinalScore + damageFinalScore + comboFinalScore;

		string grade = "C";
		int scoreGrade = 0;

		// With 5000 in each of the four parts, the total is 20000, which is grade A (5). These
		// thresholds match GetScoreRank and GetScoreRankGrade, so change all three together.
		if (totalScore >= SCORE_C_100_TO_50_SS) {
			grade = "SS";
			scoreGrade = 7;
		} else if (totalScore >= SCORE_C_74_TO_55_S) {
			grade = "S";
			scoreGrade = 6;
		} else if (totalScore >= SCORE_C_54_TO_40_A) {
			grade = "A";
			scoreGrade = 5;
		} else if (totalScore >= SCORE_C_39_TO_25_B) {
			grade = "B";
			scoreGrade = 4;
		} else if (totalScore >= SCORE_C_24_TO_10_C) {
			grade = "C";
			scoreGrade = 3;
		} else {
			grade = "D";
			scoreGrade = 2;
		}
		// Replaced on each call; UpdateFloorScoreRecord reads totalScore from here, so this method
		// must run first.
		Game.runtimeData.floorScoreInfo = new GameJSON.FloorScoreSystem ();
		Game.runtimeData.floorScoreInfo.scoreGrade = scoreGrade;
		Game.runtimeData.floorScoreInfo.roundScore = roundFinalScore;
		Game.runtimeData.floorScoreInfo.timeScore = timeFinalScore;
		Game.runtimeData.floorScoreInfo.damageScore = damageFinalScore;
		Game.runtimeData.floorScoreInfo.comboScore = comboFinalScore;
		Game.runtimeData.floorScoreInfo.totalScore = roundFinalScore + timeFinalScore + damageFinalScore + comboFinalScore;

		return result;
	}

	/// <summary>
	/// String form of the same threshold ladder; a total below 6000 gives D.
	/// </summary>
	public string GetScoreRank(int totalScore)
	{
		string grade = string.Empty;
		if (totalScore >= SCORE_C_100_TO_50_SS) {
			grade = "SS";
		} else if (totalScore >= SCORE_C_74_TO_55_S) {
			grade = "S";
		} else if (totalScore >= SCORE_C_54_TO_40_A) {
			grade = "A";
		} else if (totalScore >= SCORE_C_39_TO_25_B) {
			grade = "B";
		} else if (totalScore >= SCORE_C_24_TO_10_C) {
			grade = "C";
		} else {
			grade = "D";
		}

		return grade;
	}

	/// <summary>
	/// Numeric rank from 2 (D) to 7 (SS), matching the scoreGrade set in GetFloorClearData.
	/// </summary>
	public int GetScoreRankGrade(int totalScore)
	{
		int scoreGrade = 0;
		if (totalScore >= SCORE_C_100_TO_50_SS) {
			scoreGrade = 7;
		} else if (totalScore >= SCORE_C_74_TO_55_S) {
			scoreGrade = 6;
		} else if (totalScore >= SCORE_C_54_TO_40_A) {
			scoreGrade = 5;
		} else if (totalScore >= SCORE_C_39_TO_25_B) {
			scoreGrade = 4;
		} else if (totalScore >= SCORE_C_24_TO_10_C) {
			scoreGrade = 3;
		} else {
			scoreGrade = 2;
		}
		return scoreGrade;
	}

	public void EnableFloorGpEnterCondition( int sessionGpId )
	{
		// Flag read back by IsFloorGroupSessionEnable, which defaults to false.
		IMPlayerPrefManager.SetBool ("MH_OFFLINE_FLOOR_GP_SESSION_"+sessionGpId, true);
		MPlayerPrefManager.Save ();
	}

	public bool IsFloorGroupSessionEnable( int sessionGpId)
	{
		bool isEnable = IMPlayerPrefManager.GetBool ("MH_OFFLINE_FLOOR_GP_SESSION_"+sessionGpId, false);
		return isEnable;
	}

	public bool CheckSessionPWCorrect(int floorId, string pw = "")
	{
		bool isCorrect = true;

		// check session password
		int sessionIndex = Array.IndexOf (GetInstance().floorIds, floorId);

		int compareValues = string.Compare(sessionPw [sessionIndex], pw);
		if (compareValues == 0) {
			isCorrect = true;
		} else {
			isCorrect = false;
		}

		return isCorrect;
	}

	public bool CheckLuckyDrawPWCorrect(int floorId, string pw = "")
	{
		bool isCorrect = false;

		int session = GetSessionFromFloorId (floorId);
		int drawId = 1;
		string prefix;

		switch (session) {
		case 1:
			prefix = "AM";
			break;
		case 2:
			prefix = "NN";
			break;
		case 3:
			prefix = "PM";
			break;
		default:
			prefix = "AM";
			break;
		}

		// The expected code is the MD5 of the uid, a fixed text and drawId as 32 uppercase hex
		// digits. Each digit is swapped through the modDictionary row for uid % modTarget, and the
		// first 4 characters are compared with pw; this relies on Init having filled the tables.
		string inputPW = Game.runtimeData.user.uid + "ZentatixTGS2019" + drawId;
		string pw1 = CalculateMD5Hash(inputPW);

		pw1 = OfflineModeManager.GetModdedString (pw1,OfflineModeManager.GetModUid(Game.runtimeData.user.uid));
		pw1 =  pw1.Substring (0, 4);

		int compareValues = string.Compare(pw1, pw);
		if (compareValues == 0) {
			isCorrect = true;
		} else {
			isCorrect = false;
		}

		return isCorrect;
	}


	/// <summary>
	/// ASCII encoding turns non-ASCII characters into '?' before hashing; "X2" writes two uppercase
	/// hex digits per byte, 32 in all.
	/// </summary>
	public static string CalculateMD5Hash(string input)
	{
		// step 1, calculate MD5 hash from input
		MD5 md5 = System.Security.Cryptography.MD5.Create();
		byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
		byte[] hash = md5.ComputeHash(inputBytes);

		// step 2, convert byte array to hex string
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < hash.Length; i++)
		{
			sb.Append(hash[i].ToString("X2"));
		}
		return sb.ToString();
	}

	public void UpdateFloorScoreRecord()
	{
		string result = string.Empty;
		// The record is comma-separated: total score, rounds, gameplay time and max attack per
		// boss-wave round; only the first field is parsed back below.
		result += Game.runtimeData.floorScoreInfo.totalScore + ","+RestoreGameplay.eatGemRound+","+Game.runtimeData.gameplayTime+","+Game.runtimeData.maxAttackPerRoundDuringBossWave;

		if (!string.IsNullOrEmpty (IMPlayerPrefManager.GetString (NAME_TGS_FLOOR_RECORD + selectedPartyModeFloorId.ToString (), string.Empty))) {
			string storedRecord = IMPlayerPrefManager.GetString (NAME_TGS_FLOOR_RECORD + selectedPartyModeFloorId.ToString (), string.Empty);
			string[] recordFields = MParser.ParseToStringArray (ref storedRecord, ',');

			int indexCounter = 0;
			int lastScore = MParser.ArrayItemParseToInt (ref recordFields, indexCounter++);

			// The new record replaces the stored one only when strictly higher, so a tie keeps the
			// older record.
			if (lastScore < Game.runtimeData.floorScoreInfo.totalScore) {
				IMPlayerPrefManager.SetString (NAME_TGS_FLOOR_RECORD + selectedPartyModeFloorId.ToString (), result);
			}
		} else {
			IMPlayerPrefManager.SetString (NAME_TGS_FLOOR_RECORD + selectedPartyModeFloorId.ToString (), result);
		}

		// Per-floor completion count: 1 on the first clear, otherwise the stored value + 1. It is
		// written on every call, whatever the score.
		int count = 1;

		if (IMPlayerPrefManager.GetInt (NAME_TGS_FLOOR_COMPLETE + selectedPartyModeFloorId.ToString (), 0) > 0) {
			count = IMPlayerPrefManager.GetInt (NAME_TGS_FLOOR_COMPLETE + selectedPartyModeFloorId.ToString (), 0) + 1;
		} 

		IMPlayerPrefManager.SetInt (NAME_TGS_FLOOR_COMPLETE + selectedPartyModeFloorId.ToString (), count);

		MPlayerPrefManager.Save ();

	}

	public string GetFloorScoreRecord(int floorId = 0)
	{
		string record = string.Empty;

		// Keyed by selectedPartyModeFloorId; empty when that floor has no record.
		record = IMPlayerPrefManager.GetString (NAME_TGS_FLOOR_RECORD + selectedPartyModeFloorId.ToString (), string.Empty);

		return record;

	}

	public int GetSessionFromFloor(int floorId = 0)
	{
		// Position + 1, replaced by 3 when divisible by totalEventDays: position 0 gives 1,
		// position 3 gives 4, which becomes 3, and position 4 gives 5.
		int result = Array.IndexOf (GetInstance().floorIds, floorId);
		result++;

		if (result % GetInstance().totalEventDays == 0) {
			result = 3;
		} 

		return result;
	}

	public static int GetModUid(int inputUid)
	{
		int returnValue = inputUid;
		// C#'s % keeps the dividend's sign, so only a non-negative uid lands on a row from 0 to
		// modTarget - 1.
		return returnValue % modTarget;
	}

	/// <summary>
	/// Maps each char to the modPW char at that char's index among defaultStringDictionary's keys;
	/// chars that aren't keys, such as lowercase hex, use index 0. The output has the input's
	/// length. modPosition must be a modDictionary key, otherwise modPW stays empty.
	/// </summary>
	public static string GetModdedString(string input,int modPosition)
	{
		string output = string.Empty;
		string modPW = string.Empty;
		if (modDictionary.ContainsKey (modPosition)) {
			modPW = modDictionary [modPosition];
		}

		string moddedString = string.Empty;

		foreach (char c in input) {

			var c2 = c;
			
			string c1Key = Convert.ToString(c2);
			int c1Position = 0;
			if (defaultStringDictionary.ContainsKey (c1Key)) {
				// Keys.ToList() builds a new list for each char; only the position is used.
				c1Position = defaultStringDictionary.Keys.ToList ().IndexOf (c1Key);
			}

			char moddedChar = modPW[c1Position];
			moddedString += Convert.ToString (moddedChar);
		}

		output = moddedString;

		return output;
	}
}
