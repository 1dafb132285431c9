/*
 * Holds one dialogue line and parses it from a compact string. init removes a "#Scene" background
 * id, '|'-separated effect ids and an '&' branch level. It then splits the main part on '~' into
 * an icon, an optional name, the text and an optional trailing 0 or 1 active-icon index, and the
 * number of pieces selects the layout. An icon part with two ids joined by '^' is used only when
 * the current floor has full-screen AVG on. Text goes through a Locale lookup for LABEL_ keys, and
 * '^' becomes a newline. HasEffect checks the parsed effect ids.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class AVG_Data {

	public enum Direction {
		LEFT, RIGHT, NONE
	}

	public enum Type {
		NORMAL, SYSTEM, OWL, SCROLL, OT_ICON
	}

	public enum Script {
		NOPE = -1, ENTER = 0, START = 1, BOSS = 2, END = 3, CLEAR = 4
	}

	public enum AVGEffect {
		FADE_IN = 1, FADE_OUT = 2 
	}

	public string name = string.Empty;
	public string text = string.Empty;
	/// <summary>
	/// The second icon is filled only on the two-icon path, that is, full-screen AVG with a '^' in
	/// the icon part.
	/// </summary>
	public int iconID;
	public int iconID2;
	public Direction iconLR = Direction.NONE;
	public Direction iconLR2 = Direction.NONE;

	public Script script = Script.NOPE;
	public Type type;
	/// <summary>
	/// The digit right after a single '&amp;' in the input, otherwise 0.
	/// </summary>
	public int branchLevel = 0;
	/// <summary>
	/// Stays -1 unless "#Scene" is followed by an integer.
	/// </summary>
	public int bgID = -1;

	// 0 : avg in ; 1 : avg out
	public int[] effectID;

	/// <summary>
	/// A trailing 0 or 1 piece. It picks which of the two icons supplies the speaker's name.
	/// </summary>
	public int activeIconIndex = 0;

	//Adding for OT AVG
	public const int ICONTYPE_UNKNOWN_CLOSED = -1003;
	/// <summary>
	/// Special negative icon ids. ICONTYPE_NONE means no icon, and init derives type from SYSTEM,
	/// SCROLL and APP.
	/// </summary>
	public const int ICONTYPE_NONE = -1000;
	public const int ICONTYPE_ANONYMOUS = -1002; // anonymous_player, no name
	public const int ICONTYPE_SYSTEM = -1001;
	public const int ICONTYPE_SCROLL = -1004;
	public const int ICONTYPE_APP = -1005;
	public const int ICONTYPE_PLAYER = -1006;
	public const int ICONTYPE_SCRIPT_PLAYER = -1009;
	public const int ICONTYPE_UNKNOWN_DARK = -1011;
	public const int ICONTYPE_UNKNOWN_WHITE = -1012;
	public const int ICONTYPE_PLAYER_NAMED = -1013;

	public AVG_Data() {
	}

	/// <summary>
	/// Builds an entry without parsing. type becomes SYSTEM only for ICONTYPE_SYSTEM, otherwise
	/// NORMAL.
	/// </summary>
	public AVG_Data(string in_name, string in_text, int in_iconID, Direction in_iconLR) {
		name = in_name;
		text = in_text.Replace("^", "\n");
		iconID = in_iconID;
		iconLR = in_iconLR;
		type = iconID == ICONTYPE_SYSTEM ? Type.SYSTEM : Type.NORMAL;
	}

	public AVG_Data(string input, int script) {
		this.script = (Script)script;
		init(input);
	}

	public AVG_Data(string input) {
		init(input);
	}
	/// <summary>
	/// Blanks only the first '&amp;' and the character after it, which removes the branch marker
	/// from a piece. Example: "Hi&amp;2" becomes "Hi  ".
	/// </summary>
	string delWords(string param)
	{
		char [] tempParam = param.ToCharArray ();
		for (int i=0; i<tempParam.Length; i++) {
			if (tempParam[i]=='&') {
				tempParam[i] = ' ';
				tempParam[i+1] = ' ';
				return new string(tempParam);
			}
		}
		return param;
	}
	/// <summary>
	/// Trace: "1001#R~Hello^World|1". The '|' split gives effect ids [1], and '~' gives ["1001#R",
	/// "Hello^World"]. The last piece is not 0 or 1, so two pieces select the icon-and-text case:
	/// iconID is 1001, the side is RIGHT, the name is that Monster's name and the text is
	/// "Hello\nWorld".
	/// </summary>
	private void init(string input) {
		//Scene id extracting

		System.StringSplitOptions splitopt = System.StringSplitOptions.None;
		// Only the piece right after the first "#Scene" is read as the background id. A
		// non-numeric value leaves bgID at -1.
		string [] totalSplit = input.Split (new string [1]{ "#Scene" }, splitopt);
		//Scene id extracting end

		string[] temp = totalSplit[0].Split(new char[1]{'|'});
		// Only the part before the first '|' is split on '~'. The remaining '|' pieces are effect
		// ids.
		string[] temp2 = temp[0].Split(new char[1]{'~'}); 
		int sceneID;
		if (totalSplit.Length > 1 && int.TryParse (totalSplit [1], out sceneID)) {
			bgID = sceneID;
		}
		string[] p = new string[2];
		int n;
		// A last piece of exactly 0 or 1 is an index rather than text, and it raises each expected
		// piece count below by one.
		bool isNotRewrite = int.TryParse(temp2[temp2.Length-1], out n);
		isNotRewrite = isNotRewrite && (n == 0 || n == 1);
		bool hasEffect = temp.Length > 1;
		activeIconIndex = 0;
		for(int ii = 0 ; ii < temp2.Length ; ii++)
		{
			// The UserName placeholder is replaced in every piece before icons, names and text are
			// read.
			temp2[ii] = temp2[ii].Replace("UserName", Game.runtimeData.user.name);
		}
		if (isNotRewrite)
		{
			activeIconIndex = int.Parse(temp2[temp2.Length-1]);
		}
		// With an icon part "A^B", temp2[0] keeps A and p holds both halves for the two-icon path.
		// Anything after a second '^' is dropped.
		if (temp2[0].Contains("^")){
			string[] iconTemp = temp2[0].Split(new char[1]{'^'}); 
			temp2[0] = iconTemp[0]; 
			p[0] = iconTemp[0];
			p[1] = iconTemp[1];
		}
		// The split covers the whole input, so the level is read only when exactly one '&' occurs,
		// and only its first digit counts. "x&12" gives 1.
		string[] _currLevel = input.Split(new char[1]{'&'});
		int currLevel = 0;
		if (_currLevel.Length == 2 && int.TryParse (_currLevel [_currLevel.Length - 1] [0].ToString (), out currLevel)) {
			branchLevel = currLevel;
		} else {
			branchLevel = 0;
		}

		// One piece, not counting the index, is narrator text with no icon and no name.
		if (temp2.Length == (isNotRewrite ? 2 : 1))	{
			temp2[0] = delWords(temp2[0]);
			iconID = ICONTYPE_NONE;
			iconLR = Direction.NONE;
			name = string.Empty;
			text = ModifyText(temp2[0]);
			delWords(temp2[0]);
		} else if (temp2.Length == (isNotRewrite ? 3 : 2)) {
			// The two-icon path needs full-screen AVG on the current floor and a non-empty second
			// icon after '^'.
			if (Game.runtimeData.currentFloor != null && Game.runtimeData.currentFloor.useFullScreenAVG == true && p[1] != null && p[1] != string.Empty) {
				temp2[1] = delWords (temp2 [1]);
				SetIcon (p [0], out iconID, out iconLR);
				SetIcon (p [1], out iconID2, out iconLR2);

				// The active index picks which icon names the speaker. Any index other than 0 or 1
				// leaves the name empty.
				if (activeIconIndex == 0) {
					if (iconID > 0) {
						Monster m = new Monster (iconID);
						name = m.name;
					} else {
						if (iconID == AVG_Data.ICONTYPE_PLAYER || iconID == AVG_Data.ICONTYPE_PLAYER_NAMED) {
							name = Game.runtimeData.user.name;
						} else {
							name = string.Empty;
						}
					}
				} else if (activeIconIndex == 1) {
					if (iconID2 > 0) {
						Monster m = new Monster (iconID2);
						name = m.name;
					} else {
						if (iconID2 == AVG_Data.ICONTYPE_PLAYER || iconID2 == AVG_Data.ICONTYPE_PLAYER_NAMED) {
							name = Game.runtimeData.user.name;
						} else {
							name = string.Empty;
						}
					}
				} else {
					name = string.Empty;
				}
				text = ModifyText (temp2 [1]);
				temp2 [1] = delWords (temp2 [1]);
				if (isNotRewrite && iconID2 >0) {
					activeIconIndex = int.Parse (temp2 [temp2.Length - 1]);
				}
			} else {
				temp2[1] = delWords(temp2[1]);
				SetIcon(temp2[0], out iconID, out iconLR);

				if (iconID > 0) {
					Monster m = new Monster (iconID);
					name = m.name;
				} else {
					if (iconID == AVG_Data.ICONTYPE_PLAYER || iconID == AVG_Data.ICONTYPE_PLAYER_NAMED) {
						name = Game.runtimeData.user.name;
					} else {
						name = string.Empty;
					}
				}
				text = ModifyText (temp2 [1]);
				temp2 [1] = delWords (temp2 [1]);
			}
		} else if (temp2.Length == (isNotRewrite ? 4 : 3)) {

			if (Game.runtimeData.currentFloor != null && Game.runtimeData.currentFloor.useFullScreenAVG == true && p[1] != null && p[1] != string.Empty) {
				temp2[1] = delWords(temp2[1]);
				SetIcon(p[0], out iconID, out iconLR);
				SetIcon(p[1], out iconID2, out iconLR2);

				name = temp2[1];
				text = ModifyText(temp2[2]);

				delWords(temp2[1]);
			} else {
				temp2[1] = delWords(temp2[1]);
				SetIcon(temp2[0], out iconID, out iconLR);
				
				name = temp2[1];
				text = ModifyText(temp2[2]);
				
				delWords(temp2[1]);
			}
		} else {
			// Other piece counts keep the defaults, but type and effects are still set below.
			Watchdog.LogWarning("Invalid Arguments -- Over Length");
		}

		// type
		if(temp2.Length == 1) {
			type = Type.OWL;
		} else if(iconID == ICONTYPE_SYSTEM) {
			type = Type.SYSTEM;
		} else if (iconID == ICONTYPE_SCROLL) {
			type = Type.SCROLL;
		} else if (iconID == ICONTYPE_APP) {
			type = Type.OT_ICON;
		} else {
			type = Type.NORMAL;
		}
		// Every '|' piece after the first must be an integer, because int.Parse throws otherwise.
		if (hasEffect) {
			effectID = new int[temp.Length - 1];
			for (int i = 0; i < effectID.Length; ++i)
				effectID [i] = int.Parse (temp [i + 1]);
		}
	}

	/// <summary>
	/// Reads "id#L" or "id#R". A missing '#' or any other letter after it gives LEFT. Example:
	/// "-1001#R" gives ICONTYPE_SYSTEM on the right.
	/// </summary>
	private void SetIcon(string param, out int in_iconID, out Direction in_iconLR) {
		int sharpIndex = param.IndexOf('#');
		if(sharpIndex != -1) {
			in_iconID = int.Parse(param.Substring(0, sharpIndex));
			if(param[sharpIndex+1].Equals('L')) {
				in_iconLR = Direction.LEFT;
			} else if(param[sharpIndex+1].Equals('R')) {
				in_iconLR = Direction.RIGHT;
			} else {
				in_iconLR = Direction.LEFT;
			}
		} else {
			in_iconID = int.Parse(param);
			in_iconLR = Direction.LEFT;
		}
	}

	/// <summary>
	/// The localized text replaces any LABEL_ string before '^' becomes a newline, so localized
	/// strings can contain '^' as well.
	/// </summary>
	private string ModifyText(string in_text) {
		if (in_text.Contains ("LABEL_")) {
			in_text = Locale.t (in_text);
		} 
		return in_text.Replace ("^", "\n");
	}

	public override string ToString ()
	{
		return name + "\n" + text + "\n" + iconID + "\n" + iconLR;
	}

	/// <summary>
	/// A null or empty array and null or empty elements produce no entries. Each other element is
	/// parsed by init.
	/// </summary>
	public static List<AVG_Data> ParseAVGDataList(string[] inputs) {
		if (inputs != null && inputs.Length > 0) {
			IEnumerable<AVG_Data> avgDatas = 
				from input in inputs
				where !string.IsNullOrEmpty(input) //neglect empty list elements
				select new AVG_Data(input);
			return avgDatas.ToList();
		} 
		return new List<AVG_Data> ();
	}

	/// <summary>
	/// Compares the enum's number (FADE_IN 1, FADE_OUT 2) with the parsed ids. No ids gives false.
	/// </summary>
	public bool HasEffect(AVGEffect effect)
	{
		int index = (int)effect;
		if (effectID != null && effectID.Length > 0) {
			return effectID.Contains (index);
		} else {
			return false;
		}
	}
}
