/// <summary>
/// Holds integer texture identifiers as constants, grouped into nested classes. Each group has its
/// own block of 65536 values: MiniGameBar starts at 0, MS at 65536, MultiPlaylIcon at 131072 and
/// Slicing at 196608. Dividing a value by 65536 gives its block number, and the remainder gives its
/// index within the group.
/// </summary>
public static class Tex {
	/// <summary>
	/// This is block zero, so the values are 0 to 17 with no offset. The Down and Up series run in
	/// parallel, so each UpN equals DownN plus 9; chargeMiniGameButtonUp3 is 2 + 9 = 11.
	/// </summary>
	public class MiniGameBar {
		public const int chargeMiniGameButtonDown = 0;
		public const int chargeMiniGameButtonDown2 = 1;
		public const int chargeMiniGameButtonDown3 = 2;
		public const int chargeMiniGameButtonDown4 = 3;
		public const int chargeMiniGameButtonDown5 = 4;
		public const int chargeMiniGameButtonDown6 = 5;
		public const int chargeMiniGameButtonDown7 = 6;
		public const int chargeMiniGameButtonDown8 = 7;
		public const int chargeMiniGameButtonDown9 = 8;
		public const int chargeMiniGameButtonUp = 9;
		public const int chargeMiniGameButtonUp2 = 10;
		public const int chargeMiniGameButtonUp3 = 11;
		public const int chargeMiniGameButtonUp4 = 12;
		public const int chargeMiniGameButtonUp5 = 13;
		public const int chargeMiniGameButtonUp6 = 14;
		public const int chargeMiniGameButtonUp7 = 15;
		public const int chargeMiniGameButtonUp8 = 16;
		public const int chargeMiniGameButtonUp9 = 17;
	}
	/// <summary>
	/// Values rise by one per line from 65536, so enemy1 is 65536 + 3 = 65539. Inserting a name
	/// mid-list shifts every later value.
	/// </summary>
	public class MS {
		public const int bullet = 65536;
		public const int crack1 = 65537;
		public const int crack2 = 65538;
		public const int enemy1 = 65539;
		public const int enemy2 = 65540;
		public const int enemy3 = 65541;
		public const int enemy4 = 65542;
		public const int enemy5 = 65543;
		public const int player1 = 65544;
		public const int player2 = 65545;
		public const int player3 = 65546;
		public const int strongEnemy1 = 65547;
		public const int strongEnemy2 = 65548;
		public const int strongEnemy3 = 65549;
		public const int strongEnemy4 = 65550;
		public const int strongEnemy5 = 65551;
		public const int triangle1 = 65552;
		public const int triangle2 = 65553;
	}
	/// <summary>
	/// Values start at 131072 and rise in alphabetical order of the names, so score is 131072 + 31
	/// = 131103.
	/// </summary>
	public class MultiPlaylIcon {
		public const int attackBonus = 131072;
		public const int barBorder = 131073;
		public const int chargeButtonBarBase = 131074;
		/// <summary>
		/// The unsuffixed entry counts as the first of nine consecutive values, so the Nth is
		/// 131074 + N; chargeMiniGameButtonLight9 is 131083.
		/// </summary>
		public const int chargeMiniGameButtonLight = 131075;
		public const int chargeMiniGameButtonLight2 = 131076;
		public const int chargeMiniGameButtonLight3 = 131077;
		public const int chargeMiniGameButtonLight4 = 131078;
		public const int chargeMiniGameButtonLight5 = 131079;
		public const int chargeMiniGameButtonLight6 = 131080;
		public const int chargeMiniGameButtonLight7 = 131081;
		public const int chargeMiniGameButtonLight8 = 131082;
		public const int chargeMiniGameButtonLight9 = 131083;
		public const int damage = 131084;
		public const int dead = 131085;
		public const int dialogBackground = 131086;
		public const int flag = 131087;
		public const int gear01 = 131088;
		public const int gear02 = 131089;
		public const int gearLight = 131090;
		public const int hpBarBorder = 131091;
		public const int hpBarInner = 131092;
		public const int lotteryBack = 131093;
		public const int lotteryFront = 131094;
		public const int multiPlayerFront = 131095;
		public const int number0 = 131096;
		public const int number1 = 131097;
		public const int number2 = 131098;
		public const int panel = 131099;
		public const int panelBase = 131100;
		public const int processLogo = 131101;
		public const int progressBarBorder = 131102;
		public const int score = 131103;
		/// <summary>
		/// skill10 to skill17 sort between skill1 and skill2, so skillN is not skill0 + N. For
		/// example, skill2 is 131114, ten above skill0.
		/// </summary>
		public const int skill0 = 131104;
		public const int skill1 = 131105;
		public const int skill10 = 131106;
		public const int skill11 = 131107;
		public const int skill12 = 131108;
		public const int skill13 = 131109;
		public const int skill14 = 131110;
		public const int skill15 = 131111;
		public const int skill16 = 131112;
		public const int skill17 = 131113;
		public const int skill2 = 131114;
		public const int skill3 = 131115;
		public const int skill4 = 131116;
		public const int skill5 = 131117;
		public const int skill6 = 131118;
		public const int skill7 = 131119;
		public const int skill8 = 131120;
		public const int skill9 = 131121;
		public const int skillTriggered = 131122;
		public const int smallButton = 131123;
		/// <summary>
		/// T0 to T9 are consecutive, so T7 is 131124 + 7 = 131131.
		/// </summary>
		public const int T0 = 131124;
		public const int T1 = 131125;
		public const int T2 = 131126;
		public const int T3 = 131127;
		public const int T4 = 131128;
		public const int T5 = 131129;
		public const int T6 = 131130;
		public const int T7 = 131131;
		public const int T8 = 131132;
		public const int T9 = 131133;
		public const int textBackground = 131134;
		public const int win = 131135;
	}
	/// <summary>
	/// These names are not alphabetical, but values still rise by one per line, so sword_effect is
	/// 196608 + 8.
	/// </summary>
	public class Slicing {
		public const int craw2 = 196608;
		public const int cutting_line = 196609;
		public const int zentatix_face = 196610;
		public const int slime01 = 196611;
		public const int slime02 = 196612;
		public const int slime03 = 196613;
		public const int slime04 = 196614;
		public const int slime05 = 196615;
		public const int sword_effect = 196616;
	}
}
