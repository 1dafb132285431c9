/*
 * Maps numeric monster ids to attack-effect settings, and decides from runtime and config state
 * whether attack effects and cut-ins are suppressed. A single shared instance is created lazily by
 * GetInstance, which fills the id table through Init and then registers the instance with
 * MainController. After that, callers ask GetMonsterEffectProperty for an id and get either the
 * table entry or one shared default object. The disk, update and flag hooks required by IManager
 * do no work here, so nothing is saved, loaded or changed after Init. The two boolean properties
 * read global game state on every access instead of caching it, so they follow setting changes
 * immediately.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Everything besides the singleton plumbing is a fixed in-memory table built in code. Once Init
/// has run, the table and the default entry are never reassigned, so repeated lookups for the same
/// id return the same object.
/// </summary>
public class MonsterEffectPropertyManager : IManager
{
	/// <summary>
	/// Fallback returned by GetMonsterEffectProperty for any id that has no row in the table. It is
	/// created once in Init, so every unknown id shares this one object.
	/// </summary>
	private MonsterEffectProperty _defaultMonsterEffectProperty;
	/// <summary>
	/// Keyed by monster id, with one MonsterEffectProperty per listed id. It stays null until Init
	/// runs, so any lookup before Init would fail with a NullReferenceException instead of falling
	/// back to the default.
	/// </summary>
	private Dictionary<int, MonsterEffectProperty> _monsterEffectProperties;
	//========================================

	public bool IsAttckEffectOff
	{
		// True when either multiplayer is active or the visual effect level is exactly Off.
		// Multiplay wins regardless of the level: isMultiPlay true with level High still gives
		// true. In single play, every level except Off gives false, so attack effects stay on even
		// at levels below High.
		get { return (Game.runtimeData.isMultiPlay || (Game.Config.CurrentVisualEffectLevel == Game.Config.VisualEffectLevel.Off)); }
	}
	
	/// <summary>
	/// Stricter than IsAttckEffectOff: cut-ins need the High level, while attack effects only need
	/// a level other than Off.
	/// </summary>
	public bool IsCutInOff
	{
		// Uses != High instead of == Off, so any level other than High turns cut-ins off. Level
		// Off gives true for both properties. If the config also has a level that is neither Off
		// nor High, that level gives false for IsAttckEffectOff but true here, so attack effects
		// play without cut-ins. In multiplayer both properties are true whatever the level.
		get { return (Game.runtimeData.isMultiPlay || (Game.Config.CurrentVisualEffectLevel != Game.Config.VisualEffectLevel.High)); }
	}
	
	//========================================
	public static MonsterEffectPropertyManager GetInstance()
	{
		// Fast path: once the instance exists, the table is not rebuilt and the instance is not
		// registered a second time.
		if (_instance != null) {
			// Returns the same object until ReleaseInstance clears the field.
			return _instance;
		}
		// The field is assigned before Init runs. If Init throws, for example because the table
		// holds a duplicate key, the field is already set, and later calls take the fast path
		// above with a half-built instance that was never passed to AddLogic.
		_instance = new MonsterEffectPropertyManager ();
		// Init must run before the instance is handed to MainController or to any caller, because
		// GetMonsterEffectProperty reads the dictionary that Init creates.
		_instance.Init ();
		// Registration happens once for each created instance. After ReleaseInstance, the next
		// GetInstance builds a new instance and registers that one too. This method makes no call
		// that removes the earlier instance from MainController.
		MainController.GetInstance ().AddLogic (_instance);
		// On the creating call, the returned instance has already been initialised and registered.
		return _instance;
	}
	
	/// <summary>
	/// Only drops the static reference, so the next GetInstance call builds a fresh instance,
	/// refills the table and registers again. Code that still holds the old instance can keep using
	/// it, because its dictionary is not cleared.
	/// </summary>
	public static void ReleaseInstance()
	{
		// Only the static field is cleared. No other state is touched and MainController is not
		// called here.
		_instance = null;
	}
	
	//class name
	public System.Type ClassType () {
		// GetType returns the runtime type of the object, so for an instance of this class the
		// result is typeof(MonsterEffectPropertyManager).
		return this.GetType();
	}

	/// <summary>
	/// Empty because the table is compiled into Init and nothing in this class changes after that,
	/// so there is nothing to save.
	/// </summary>
	public void SaveAllToDisk()
	{
	}
	
	/// <summary>
	/// Empty. The data always comes from the literals in Init, never from storage, so every Init
	/// produces the same table.
	/// </summary>
	public void LoadAllFromDisk()
	{
	}
	
	/// <summary>
	/// Nothing happens per tick. The properties read live state when they are accessed, and the
	/// table is static data, so the update call has no work to do.
	/// </summary>
	public void MUpdate(float deltaTime)
	{
	}
	
	/// <summary>
	/// Always returns kFlag_None. The method does not branch on any state.
	/// </summary>
	public MainController.Flag GetFlag()
	{
		// The same value is returned whether or not the table has been built.
		return MainController.Flag.kFlag_None;
	}

	/// <summary>
	/// Builds the default entry and the full id table. Each call replaces both fields with new
	/// objects, so calling it twice makes earlier lookups and later lookups return different
	/// instances for the same id.
	/// </summary>
	public void Init()
	{
		// Default settings for unlisted ids: false, MagicBall, HORIZONTAL. Listed ids with exactly
		// these arguments, such as 1546 or 1605, behave the same as an unlisted id, except that
		// the lookup returns their own object instead of this shared one.
		_defaultMonsterEffectProperty = new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL);
		// The collection initializer calls Add once per row, so a key repeated anywhere in the
		// list throws ArgumentException while Init runs, before the instance is registered. Row
		// order has no effect on lookups: keys appear out of sequence (1500 after 1522, 293 after
		// 998, 1135 after 1591), and ids well outside the main range, such as 500816 and 20150401,
		// still fit in int. Each row creates its own object, even when its arguments match another
		// row. Tracing two entries: 163 gives (false, Laser, HORIZONTAL) and 1763 gives (true,
		// EnergyAttack, VERTICAL), while its neighbours 1762 and 1764 use HORIZONTAL.
		_monsterEffectProperties = new Dictionary<int, MonsterEffectProperty>
		{
			{163, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{166, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{169, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{172, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{175, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{739, new MonsterEffectProperty(true, MonsterAttackEffectType.Odin, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{355, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{356, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{357, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{358, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{359, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},

			{360, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{361, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{362, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{363, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{364, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},

			{365, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{366, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{367, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{368, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{369, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{370, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{371, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{372, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{373, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{374, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},

			{375, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{376, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{377, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{378, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{531, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{532, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{533, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{534, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{535, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{536, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{537, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{538, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{539, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{540, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},

			{620, new MonsterEffectProperty(false, MonsterAttackEffectType.BigLaser, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{651, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{652, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{653, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{654, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{655, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{656, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{657, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{658, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{659, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{660, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{703, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{704, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{745, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{749, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{750, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{751, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{754, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{755, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{760, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{761, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{762, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{763, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{764, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{765, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{779, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{782, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{790, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{791, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{792, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{793, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{794, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{795, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{796, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{797, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{798, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{799, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			///八ノ一族
			{816, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{817, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{818, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{819, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{820, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{821, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{822, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{823, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{824, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{825, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{826, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{827, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{830, new MonsterEffectProperty(false, MonsterAttackEffectType.Owl_FlipFlops, MonsterEffectProperty.Direction.HORIZONTAL)},
			{850, new MonsterEffectProperty(true, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{877, new MonsterEffectProperty(false, MonsterAttackEffectType.HeartShoot, MonsterEffectProperty.Direction.HORIZONTAL)},
			{878, new MonsterEffectProperty(false, MonsterAttackEffectType.HeartShoot, MonsterEffectProperty.Direction.HORIZONTAL)},
			{880, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			//OnepieceONLINE
			{891, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{892, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{895, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{896, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{897, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{898, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{899, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{900, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{901, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{902, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{905, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{906, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{909, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{910, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{911, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{912, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{913, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{914, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{918, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{921, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{922, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{925, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},

			{937, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{938, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{955, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{998, new MonsterEffectProperty(true, MonsterAttackEffectType.Lucifer, MonsterEffectProperty.Direction.HORIZONTAL)},
			{293, new MonsterEffectProperty(true, MonsterAttackEffectType.Lucifer, MonsterEffectProperty.Direction.HORIZONTAL)},

			{1041, new MonsterEffectProperty(true, MonsterAttackEffectType.Bagua, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1042, new MonsterEffectProperty(true, MonsterAttackEffectType.Sanskrit, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1043, new MonsterEffectProperty(true, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1044, new MonsterEffectProperty(true, MonsterAttackEffectType.Carrot, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1045, new MonsterEffectProperty(true, MonsterAttackEffectType.Bagua, MonsterEffectProperty.Direction.HORIZONTAL)},

			{1066, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1067, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1068, new MonsterEffectProperty(false, MonsterAttackEffectType.SoundWave, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1069, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1070, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{1079, new MonsterEffectProperty(true, MonsterAttackEffectType.BlackFlame, MonsterEffectProperty.Direction.HORIZONTAL)},

			{1081, new MonsterEffectProperty(false, MonsterAttackEffectType.Waterspount, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1082, new MonsterEffectProperty(false, MonsterAttackEffectType.Waterspount, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1083, new MonsterEffectProperty(false, MonsterAttackEffectType.HotWheel, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1084, new MonsterEffectProperty(false, MonsterAttackEffectType.HotWheel, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1085, new MonsterEffectProperty(false, MonsterAttackEffectType.Punch, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1086, new MonsterEffectProperty(false, MonsterAttackEffectType.Punch, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1087, new MonsterEffectProperty(false, MonsterAttackEffectType.Stick, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1088, new MonsterEffectProperty(false, MonsterAttackEffectType.Stick, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1089, new MonsterEffectProperty(false, MonsterAttackEffectType.NineTrail, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1090, new MonsterEffectProperty(false, MonsterAttackEffectType.NineTrail, MonsterEffectProperty.Direction.HORIZONTAL)},

			{1181, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1182, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1183, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1184, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1185, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{1188, new MonsterEffectProperty(true, MonsterAttackEffectType.IceAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1189, new MonsterEffectProperty(false, MonsterAttackEffectType.WhiteRose, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1190, new MonsterEffectProperty(false, MonsterAttackEffectType.RedRose, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			// 132 双六
			{1201, new MonsterEffectProperty(false, MonsterAttackEffectType.DiceMonster, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1202, new MonsterEffectProperty(false, MonsterAttackEffectType.DiceMonster, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1203, new MonsterEffectProperty(false, MonsterAttackEffectType.DiceMonster, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1204, new MonsterEffectProperty(false, MonsterAttackEffectType.DiceMonster, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1205, new MonsterEffectProperty(false, MonsterAttackEffectType.DiceMonster, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1206, new MonsterEffectProperty(false, MonsterAttackEffectType.DiceMonster, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1207, new MonsterEffectProperty(false, MonsterAttackEffectType.DiceMonster, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1208, new MonsterEffectProperty(false, MonsterAttackEffectType.DiceMonster, MonsterEffectProperty.Direction.HORIZONTAL)},

			// 133
			{1237, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1239, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1241, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1243, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1245, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1247, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1249, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1251, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1255, new MonsterEffectProperty(false, MonsterAttackEffectType.StickDark, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1276, new MonsterEffectProperty(false, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1277, new MonsterEffectProperty(false, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1278, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1279, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1280, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1281, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1290, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1291, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1293, new MonsterEffectProperty(false, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1301, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1302, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1303, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1304, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1305, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1309, new MonsterEffectProperty(true, MonsterAttackEffectType.Odin, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1310, new MonsterEffectProperty(true, MonsterAttackEffectType.Odin, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1316, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1317, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1318, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1319, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1320, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			// 134
			{1404, new MonsterEffectProperty(true, MonsterAttackEffectType.Fan, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1405, new MonsterEffectProperty(true, MonsterAttackEffectType.PunchLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1439, new MonsterEffectProperty(true, MonsterAttackEffectType.PunchMagic, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1440, new MonsterEffectProperty(true, MonsterAttackEffectType.BlackFlameStrong, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1448, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1449, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1450, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1451, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1452, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1453, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1454, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1455, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1456, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1457, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1458, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1459, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1462, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1468, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1469, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1470, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1473, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1474, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1493, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1506, new MonsterEffectProperty(true, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1507, new MonsterEffectProperty(true, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1508, new MonsterEffectProperty(true, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1509, new MonsterEffectProperty(true, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1510, new MonsterEffectProperty(true, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1511, new MonsterEffectProperty(true, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1512, new MonsterEffectProperty(true, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1513, new MonsterEffectProperty(true, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1514, new MonsterEffectProperty(true, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1515, new MonsterEffectProperty(true, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1516, new MonsterEffectProperty(true, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1517, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1518, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1519, new MonsterEffectProperty(true, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1520, new MonsterEffectProperty(true, MonsterAttackEffectType.SoundWave, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1522, new MonsterEffectProperty(true, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},

			{1500, new MonsterEffectProperty(true, MonsterAttackEffectType.HeartShoot, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			// 135
			{1536, new MonsterEffectProperty(false, MonsterAttackEffectType.Bubble, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1537, new MonsterEffectProperty(true, MonsterAttackEffectType.Bubble, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1538, new MonsterEffectProperty(false, MonsterAttackEffectType.Fireball, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1539, new MonsterEffectProperty(true, MonsterAttackEffectType.Fireball, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1540, new MonsterEffectProperty(false, MonsterAttackEffectType.GrassTwirl, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1541, new MonsterEffectProperty(true, MonsterAttackEffectType.GrassTwirl, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1542, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1543, new MonsterEffectProperty(true, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1544, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1545, new MonsterEffectProperty(true, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1546, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1547, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1548, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1549, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1550, new MonsterEffectProperty(false, MonsterAttackEffectType.FlowerLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1551, new MonsterEffectProperty(true, MonsterAttackEffectType.FlowerLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1552, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1553, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1554, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{500816, new MonsterEffectProperty(true, MonsterAttackEffectType.Fireball, MonsterEffectProperty.Direction.HORIZONTAL)},
			{500817, new MonsterEffectProperty(true, MonsterAttackEffectType.Fireball, MonsterEffectProperty.Direction.HORIZONTAL)},
			{500818, new MonsterEffectProperty(true, MonsterAttackEffectType.Cosmic, MonsterEffectProperty.Direction.HORIZONTAL)},
			{500819, new MonsterEffectProperty(true, MonsterAttackEffectType.Cosmic, MonsterEffectProperty.Direction.HORIZONTAL)},
			{500820, new MonsterEffectProperty(true, MonsterAttackEffectType.LightBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{500821, new MonsterEffectProperty(true, MonsterAttackEffectType.FlowerLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{1571, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1572, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1573, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1574, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1575, new MonsterEffectProperty(true, MonsterAttackEffectType.CrawKOF, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1576, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1577, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1578, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1579, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1580, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1581, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{1582, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1583, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1584, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1585, new MonsterEffectProperty(true, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1590, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1591, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{1135, new MonsterEffectProperty(true, MonsterAttackEffectType.Chaos, MonsterEffectProperty.Direction.HORIZONTAL)},
			{500822, new MonsterEffectProperty(true, MonsterAttackEffectType.FlowerLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{500823, new MonsterEffectProperty(true, MonsterAttackEffectType.Cosmic, MonsterEffectProperty.Direction.HORIZONTAL)},
			{500824, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{500825, new MonsterEffectProperty(true, MonsterAttackEffectType.GrassTwirl, MonsterEffectProperty.Direction.HORIZONTAL)},
			{500826, new MonsterEffectProperty(true, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{500827, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{1346, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1347, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1348, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1349, new MonsterEffectProperty(false, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1350, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{1601, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1602, new MonsterEffectProperty(true, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1603, new MonsterEffectProperty(false, MonsterAttackEffectType.Fireball, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1604, new MonsterEffectProperty(true, MonsterAttackEffectType.Fireball, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1605, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1606, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1607, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1608, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1609, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1610, new MonsterEffectProperty(true, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1611, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1612, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1613, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1614, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1615, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1616, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1617, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1618, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1619, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1626, new MonsterEffectProperty(true, MonsterAttackEffectType.AquaBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1638, new MonsterEffectProperty(false, MonsterAttackEffectType.Fireball, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1639, new MonsterEffectProperty(true, MonsterAttackEffectType.Fireball, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1642, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1643, new MonsterEffectProperty(true, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1644, new MonsterEffectProperty(false, MonsterAttackEffectType.Cosmic, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1645, new MonsterEffectProperty(true, MonsterAttackEffectType.Cosmic, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1652, new MonsterEffectProperty(true, MonsterAttackEffectType.Cosmic, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1653, new MonsterEffectProperty(true, MonsterAttackEffectType.Cosmic, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1654, new MonsterEffectProperty(true, MonsterAttackEffectType.Cosmic, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1658, new MonsterEffectProperty(false, MonsterAttackEffectType.HeartShoot, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1659, new MonsterEffectProperty(false, MonsterAttackEffectType.HeartShoot, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1627, new MonsterEffectProperty(false, MonsterAttackEffectType.Bubble, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1366, new MonsterEffectProperty(false, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1367, new MonsterEffectProperty(false, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1368, new MonsterEffectProperty(false, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1369, new MonsterEffectProperty(false, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1370, new MonsterEffectProperty(false, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1671, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1672, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1673, new MonsterEffectProperty(false, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1674, new MonsterEffectProperty(true, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1679, new MonsterEffectProperty(false, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1680, new MonsterEffectProperty(true, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1685, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1686, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1687, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1688, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1689, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			//過去のやつ
			{1693, new MonsterEffectProperty(false, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1666, new MonsterEffectProperty(false, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},

			{1668, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},

			{7014, new MonsterEffectProperty(false, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},

			{1694, new MonsterEffectProperty(false, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1696, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1697, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1698, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{1356, new MonsterEffectProperty(false, MonsterAttackEffectType.AquaBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1357, new MonsterEffectProperty(false, MonsterAttackEffectType.AquaBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1358, new MonsterEffectProperty(false, MonsterAttackEffectType.Fireball, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1359, new MonsterEffectProperty(false, MonsterAttackEffectType.Fireball, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1360, new MonsterEffectProperty(false, MonsterAttackEffectType.GrassTwirl, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1361, new MonsterEffectProperty(false, MonsterAttackEffectType.GrassTwirl, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1362, new MonsterEffectProperty(false, MonsterAttackEffectType.LightBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1363, new MonsterEffectProperty(false, MonsterAttackEffectType.LightBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1364, new MonsterEffectProperty(false, MonsterAttackEffectType.Cosmic, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1365, new MonsterEffectProperty(false, MonsterAttackEffectType.Cosmic, MonsterEffectProperty.Direction.HORIZONTAL)},

			{1371, new MonsterEffectProperty(false, MonsterAttackEffectType.WhiteRose, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1372, new MonsterEffectProperty(false, MonsterAttackEffectType.AquaBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1373, new MonsterEffectProperty(false, MonsterAttackEffectType.RedRose, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1374, new MonsterEffectProperty(false, MonsterAttackEffectType.Fireball, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1701, new MonsterEffectProperty(true, MonsterAttackEffectType.EightGodFlashHit, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1702, new MonsterEffectProperty(true, MonsterAttackEffectType.EightGodFlashHit, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1703, new MonsterEffectProperty(true, MonsterAttackEffectType.EightGodNormalHit, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1704, new MonsterEffectProperty(true, MonsterAttackEffectType.EightGodFlashHit, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1705, new MonsterEffectProperty(true, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1706, new MonsterEffectProperty(true, MonsterAttackEffectType.EightGodNormalHit, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1707, new MonsterEffectProperty(true, MonsterAttackEffectType.EightGodFlashHit, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1708, new MonsterEffectProperty(true, MonsterAttackEffectType.EightGodFlashHit, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1523, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1710, new MonsterEffectProperty(true, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1711, new MonsterEffectProperty(true, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},

			{286, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},

			{674, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{285, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{287, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{288, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{289, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{742, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{290, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{450, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{829, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1716, new MonsterEffectProperty(true, MonsterAttackEffectType.LighingBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{579, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1017, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{580, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},

			{1712, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},

			{1713, new MonsterEffectProperty(false, MonsterAttackEffectType.HeartShoot, MonsterEffectProperty.Direction.HORIZONTAL)},

			{1714, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1375, new MonsterEffectProperty(false, MonsterAttackEffectType.AquaBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1376, new MonsterEffectProperty(false, MonsterAttackEffectType.Fireball, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1377, new MonsterEffectProperty(false, MonsterAttackEffectType.GrassTwirl, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1378, new MonsterEffectProperty(false, MonsterAttackEffectType.LightBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1379, new MonsterEffectProperty(false, MonsterAttackEffectType.Cosmic, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1720, new MonsterEffectProperty(false, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1721, new MonsterEffectProperty(false, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1722, new MonsterEffectProperty(false, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1723, new MonsterEffectProperty(false, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1724, new MonsterEffectProperty(false, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1725, new MonsterEffectProperty(false, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1726, new MonsterEffectProperty(true, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1727, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1728, new MonsterEffectProperty(true, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1729, new MonsterEffectProperty(true, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1730, new MonsterEffectProperty(true, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1731, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1732, new MonsterEffectProperty(true, MonsterAttackEffectType.AquaBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1733, new MonsterEffectProperty(true, MonsterAttackEffectType.Fireball, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1734, new MonsterEffectProperty(true, MonsterAttackEffectType.LightBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1736, new MonsterEffectProperty(true, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1737, new MonsterEffectProperty(true, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1738, new MonsterEffectProperty(true, MonsterAttackEffectType.LightBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1739, new MonsterEffectProperty(true, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1740, new MonsterEffectProperty(true, MonsterAttackEffectType.LightBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1741, new MonsterEffectProperty(true, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1742, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{1743, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1744, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1745, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},

			{1380, new MonsterEffectProperty(false, MonsterAttackEffectType.AquaBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1381, new MonsterEffectProperty(false, MonsterAttackEffectType.AquaBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1382, new MonsterEffectProperty(false, MonsterAttackEffectType.Fireball, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1383, new MonsterEffectProperty(false, MonsterAttackEffectType.Fireball, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1384, new MonsterEffectProperty(false, MonsterAttackEffectType.GrassTwirl, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1385, new MonsterEffectProperty(false, MonsterAttackEffectType.GrassTwirl, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1386, new MonsterEffectProperty(false, MonsterAttackEffectType.LightBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1387, new MonsterEffectProperty(false, MonsterAttackEffectType.LightBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1388, new MonsterEffectProperty(false, MonsterAttackEffectType.Cosmic, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1389, new MonsterEffectProperty(false, MonsterAttackEffectType.Cosmic, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{501041, new MonsterEffectProperty(true, MonsterAttackEffectType.Bagua, MonsterEffectProperty.Direction.HORIZONTAL)},
			{501042, new MonsterEffectProperty(true, MonsterAttackEffectType.Sanskrit, MonsterEffectProperty.Direction.HORIZONTAL)},
			{501043, new MonsterEffectProperty(true, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{501044, new MonsterEffectProperty(true, MonsterAttackEffectType.Carrot, MonsterEffectProperty.Direction.HORIZONTAL)},
			{501045, new MonsterEffectProperty(true, MonsterAttackEffectType.Bagua, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{1753, new MonsterEffectProperty(true, MonsterAttackEffectType.AquaBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1754, new MonsterEffectProperty(true, MonsterAttackEffectType.Fireball, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1755, new MonsterEffectProperty(true, MonsterAttackEffectType.GrassTwirl, MonsterEffectProperty.Direction.HORIZONTAL)},


			{1759, new MonsterEffectProperty(true, MonsterAttackEffectType.EnergyAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1760, new MonsterEffectProperty(true, MonsterAttackEffectType.EnergyAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1761, new MonsterEffectProperty(true, MonsterAttackEffectType.EnergyAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1762, new MonsterEffectProperty(true, MonsterAttackEffectType.EnergyAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1763, new MonsterEffectProperty(true, MonsterAttackEffectType.EnergyAttack, MonsterEffectProperty.Direction.VERTICAL)},
			{1764, new MonsterEffectProperty(true, MonsterAttackEffectType.EnergyAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1765, new MonsterEffectProperty(true, MonsterAttackEffectType.EnergyAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1766, new MonsterEffectProperty(true, MonsterAttackEffectType.EnergyAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1767, new MonsterEffectProperty(true, MonsterAttackEffectType.Electricity, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1768, new MonsterEffectProperty(true, MonsterAttackEffectType.EnergyAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1769, new MonsterEffectProperty(true, MonsterAttackEffectType.EnergyAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1770, new MonsterEffectProperty(true, MonsterAttackEffectType.EnergyAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1771, new MonsterEffectProperty(true, MonsterAttackEffectType.EnergyAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1772, new MonsterEffectProperty(true, MonsterAttackEffectType.EnergyAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1773, new MonsterEffectProperty(true, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1774, new MonsterEffectProperty(true, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1775, new MonsterEffectProperty(true, MonsterAttackEffectType.EnergyAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1776, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{6027, new MonsterEffectProperty(false, MonsterAttackEffectType.WhiteRose, MonsterEffectProperty.Direction.HORIZONTAL)},
			{6028, new MonsterEffectProperty(false, MonsterAttackEffectType.RedRose, MonsterEffectProperty.Direction.HORIZONTAL)},

			{8001, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{8002, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)}, 
			{8003, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{8004, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{8005, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{8006, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{8007, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{8008, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{8009, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{8010, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{8011, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{8012, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{8013, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{8014, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{20150401, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicStone, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{1719, new MonsterEffectProperty(true, MonsterAttackEffectType.Spark, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1786, new MonsterEffectProperty(true, MonsterAttackEffectType.EnergyAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1787, new MonsterEffectProperty(true, MonsterAttackEffectType.EnergyAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1788, new MonsterEffectProperty(true, MonsterAttackEffectType.EnergyAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1789, new MonsterEffectProperty(true, MonsterAttackEffectType.EnergyAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1790, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1791, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1792, new MonsterEffectProperty(true, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1793, new MonsterEffectProperty(true, MonsterAttackEffectType.PurpleFlame, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1794, new MonsterEffectProperty(true, MonsterAttackEffectType.PurpleFlame, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1795, new MonsterEffectProperty(true, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1796, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1797, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1798, new MonsterEffectProperty(true, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1799, new MonsterEffectProperty(true, MonsterAttackEffectType.EnergyAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1801, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1802, new MonsterEffectProperty(true, MonsterAttackEffectType.EnergyAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1803, new MonsterEffectProperty(true, MonsterAttackEffectType.EnergyAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1804, new MonsterEffectProperty(true, MonsterAttackEffectType.EnergyAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1805, new MonsterEffectProperty(true, MonsterAttackEffectType.EnergyAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1806, new MonsterEffectProperty(true, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1807, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1808, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1809, new MonsterEffectProperty(true, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1817, new MonsterEffectProperty(true, MonsterAttackEffectType.EnergyAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			// 宇宙紺フィル
			{1818, new MonsterEffectProperty(true, MonsterAttackEffectType.SpaceVoid, MonsterEffectProperty.Direction.HORIZONTAL)},

			{1821, new MonsterEffectProperty(false, MonsterAttackEffectType.AquaBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1822, new MonsterEffectProperty(false, MonsterAttackEffectType.AquaBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1823, new MonsterEffectProperty(false, MonsterAttackEffectType.Fireball, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1824, new MonsterEffectProperty(false, MonsterAttackEffectType.Fireball, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1825, new MonsterEffectProperty(false, MonsterAttackEffectType.GrassTwirl, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1826, new MonsterEffectProperty(false, MonsterAttackEffectType.GrassTwirl, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1827, new MonsterEffectProperty(false, MonsterAttackEffectType.LightBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1828, new MonsterEffectProperty(false, MonsterAttackEffectType.LightBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1829, new MonsterEffectProperty(false, MonsterAttackEffectType.Cosmic, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1830, new MonsterEffectProperty(false, MonsterAttackEffectType.Cosmic, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1831, new MonsterEffectProperty(false, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1832, new MonsterEffectProperty(false, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1833, new MonsterEffectProperty(false, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1834, new MonsterEffectProperty(false, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1835, new MonsterEffectProperty(false, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},

			{1836, new MonsterEffectProperty(false, MonsterAttackEffectType.LightFall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1837, new MonsterEffectProperty(true, MonsterAttackEffectType.LightFall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1838, new MonsterEffectProperty(false, MonsterAttackEffectType.LightFall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1839, new MonsterEffectProperty(true, MonsterAttackEffectType.LightFall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1840, new MonsterEffectProperty(false, MonsterAttackEffectType.LightFall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1841, new MonsterEffectProperty(true, MonsterAttackEffectType.LightFall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1842, new MonsterEffectProperty(false, MonsterAttackEffectType.LightFall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1843, new MonsterEffectProperty(true, MonsterAttackEffectType.LightFall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1844, new MonsterEffectProperty(false, MonsterAttackEffectType.LightFall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1845, new MonsterEffectProperty(true, MonsterAttackEffectType.LightFall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1846, new MonsterEffectProperty(false, MonsterAttackEffectType.LightFall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1847, new MonsterEffectProperty(true, MonsterAttackEffectType.LightFall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1848, new MonsterEffectProperty(false, MonsterAttackEffectType.LightFall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1849, new MonsterEffectProperty(true, MonsterAttackEffectType.LightFall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1850, new MonsterEffectProperty(false, MonsterAttackEffectType.LightFall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1851, new MonsterEffectProperty(true, MonsterAttackEffectType.LightFall, MonsterEffectProperty.Direction.HORIZONTAL)},

			{1852, new MonsterEffectProperty(true, MonsterAttackEffectType.AquaBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1853, new MonsterEffectProperty(true, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1854, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1855, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1856, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},

			{1858, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1857, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1872, new MonsterEffectProperty(false, MonsterAttackEffectType.HeartShoot, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{1395, new MonsterEffectProperty(false, MonsterAttackEffectType.AquaBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{1396, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1397, new MonsterEffectProperty(false, MonsterAttackEffectType.LightBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1398, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			// 139 小紅天狗様
			{1811, new MonsterEffectProperty(false, MonsterAttackEffectType.AquaBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1812, new MonsterEffectProperty(false, MonsterAttackEffectType.Fireball, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1813, new MonsterEffectProperty(false, MonsterAttackEffectType.GrassTwirl, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1814, new MonsterEffectProperty(false, MonsterAttackEffectType.LightBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1815, new MonsterEffectProperty(false, MonsterAttackEffectType.Cosmic, MonsterEffectProperty.Direction.HORIZONTAL)},

			// 144 イムカメリア
			{1878, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1879, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1880, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			// 145 稲妻の魔
			{1881, new MonsterEffectProperty(true, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1882, new MonsterEffectProperty(true, MonsterAttackEffectType.FluctuationPunch, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1883, new MonsterEffectProperty(true, MonsterAttackEffectType.FluctuationPunch, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1884, new MonsterEffectProperty(true, MonsterAttackEffectType.StarAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1885, new MonsterEffectProperty(true, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1886, new MonsterEffectProperty(true, MonsterAttackEffectType.Bubble, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1887, new MonsterEffectProperty(true, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1888, new MonsterEffectProperty(true, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1889, new MonsterEffectProperty(true, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1890, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1891, new MonsterEffectProperty(true, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1892, new MonsterEffectProperty(true, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1893, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1894, new MonsterEffectProperty(true, MonsterAttackEffectType.FluctuationPunch, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1895, new MonsterEffectProperty(false, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1896, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1897, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1898, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1899, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1900, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1901, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1902, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1903, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1904, new MonsterEffectProperty(false, MonsterAttackEffectType.EightGodNormalHit, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1905, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1906, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1907, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{7017, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1820, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			
			{1908, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1909, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1910, new MonsterEffectProperty(true, MonsterAttackEffectType.HeartShoot, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1911, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1912, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1913, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1914, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1915, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1916, new MonsterEffectProperty(true, MonsterAttackEffectType.AquaBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1917, new MonsterEffectProperty(true, MonsterAttackEffectType.Fireball, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1918, new MonsterEffectProperty(true, MonsterAttackEffectType.GrassTwirl, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1919, new MonsterEffectProperty(true, MonsterAttackEffectType.LightBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1920, new MonsterEffectProperty(true, MonsterAttackEffectType.Cosmic, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1921, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1922, new MonsterEffectProperty(true, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1923, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1924, new MonsterEffectProperty(true, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1925, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1926, new MonsterEffectProperty(true, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1927, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1928, new MonsterEffectProperty(true, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1929, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1930, new MonsterEffectProperty(true, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1931, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1932, new MonsterEffectProperty(true, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1933, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1934, new MonsterEffectProperty(true, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1935, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1936, new MonsterEffectProperty(true, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1937, new MonsterEffectProperty(true, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1938, new MonsterEffectProperty(true, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1939, new MonsterEffectProperty(true, MonsterAttackEffectType.FluctuationPunch, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1940, new MonsterEffectProperty(false, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1941, new MonsterEffectProperty(true, MonsterAttackEffectType.StarAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1942, new MonsterEffectProperty(true, MonsterAttackEffectType.StarAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1943, new MonsterEffectProperty(true, MonsterAttackEffectType.StarAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1944, new MonsterEffectProperty(true, MonsterAttackEffectType.EightGodNormalHit, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1945, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1946, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1947, new MonsterEffectProperty(true, MonsterAttackEffectType.FluctuationPunch, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1948, new MonsterEffectProperty(true, MonsterAttackEffectType.GroundImpact, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1949, new MonsterEffectProperty(true, MonsterAttackEffectType.ElectroWave, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1950, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1951, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1952, new MonsterEffectProperty(false, MonsterAttackEffectType.AquaBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1953, new MonsterEffectProperty(false, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1954, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1782, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1956, new MonsterEffectProperty(true, MonsterAttackEffectType.EightGodNormalHit, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1958, new MonsterEffectProperty(true, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1955, new MonsterEffectProperty(true, MonsterAttackEffectType.AquaBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1960, new MonsterEffectProperty(true, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1959, new MonsterEffectProperty(true, MonsterAttackEffectType.EightGodNormalHit, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1957, new MonsterEffectProperty(true, MonsterAttackEffectType.GrassTwirl, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1961, new MonsterEffectProperty(true, MonsterAttackEffectType.EightGodNormalHit, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1962, new MonsterEffectProperty(true, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1963, new MonsterEffectProperty(true, MonsterAttackEffectType.AquaBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1964, new MonsterEffectProperty(true, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1965, new MonsterEffectProperty(true, MonsterAttackEffectType.Cosmic, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1969, new MonsterEffectProperty(true, MonsterAttackEffectType.FluctuationPunch, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1970, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1971, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1966, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1967, new MonsterEffectProperty(true, MonsterAttackEffectType.EightGodNormalHit, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1968, new MonsterEffectProperty(true, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1972, new MonsterEffectProperty(true, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1973, new MonsterEffectProperty(true, MonsterAttackEffectType.Craw, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1974, new MonsterEffectProperty(true, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1975, new MonsterEffectProperty(true, MonsterAttackEffectType.EightGodNormalHit, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1984, new MonsterEffectProperty(false, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1752, new MonsterEffectProperty(true, MonsterAttackEffectType.LightBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{6167, new MonsterEffectProperty(true, MonsterAttackEffectType.FluctuationPunch, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1783, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1982, new MonsterEffectProperty(true, MonsterAttackEffectType.Punch, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1981, new MonsterEffectProperty(true, MonsterAttackEffectType.Fan, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1983, new MonsterEffectProperty(true, MonsterAttackEffectType.RockBreak, MonsterEffectProperty.Direction.HORIZONTAL)},
			{6238, new MonsterEffectProperty(true, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{6239, new MonsterEffectProperty(true, MonsterAttackEffectType.Fireball, MonsterEffectProperty.Direction.HORIZONTAL)},
			{6240, new MonsterEffectProperty(true, MonsterAttackEffectType.GrassTwirl, MonsterEffectProperty.Direction.HORIZONTAL)},
			{6241, new MonsterEffectProperty(true, MonsterAttackEffectType.LightBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{6242, new MonsterEffectProperty(true, MonsterAttackEffectType.Cosmic, MonsterEffectProperty.Direction.HORIZONTAL)},
			{6243, new MonsterEffectProperty(true, MonsterAttackEffectType.Cosmic, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1986, new MonsterEffectProperty(true, MonsterAttackEffectType.FlowerLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1562, new MonsterEffectProperty(true, MonsterAttackEffectType.AquaBurst, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1784, new MonsterEffectProperty(false, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1987, new MonsterEffectProperty(true, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1988, new MonsterEffectProperty(true, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1989, new MonsterEffectProperty(true, MonsterAttackEffectType.Slash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1991, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1992, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1993, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1994, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			{1995, new MonsterEffectProperty(false, MonsterAttackEffectType.Laser, MonsterEffectProperty.Direction.HORIZONTAL)},
			//歴史は、未来へと生き続く 
			{2001, new MonsterEffectProperty(true, MonsterAttackEffectType.PowAbility, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2002, new MonsterEffectProperty(true, MonsterAttackEffectType.PowAbility, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2003, new MonsterEffectProperty(true, MonsterAttackEffectType.PowAbility, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2004, new MonsterEffectProperty(true, MonsterAttackEffectType.PowAbility, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2005, new MonsterEffectProperty(true, MonsterAttackEffectType.PowAbility, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2006, new MonsterEffectProperty(true, MonsterAttackEffectType.Electricity, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2007, new MonsterEffectProperty(true, MonsterAttackEffectType.Electricity, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2008, new MonsterEffectProperty(true, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2009, new MonsterEffectProperty(true, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2010, new MonsterEffectProperty(true, MonsterAttackEffectType.Electricity, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2011, new MonsterEffectProperty(true, MonsterAttackEffectType.Electricity, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2012, new MonsterEffectProperty(true, MonsterAttackEffectType.Electricity, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2013, new MonsterEffectProperty(true, MonsterAttackEffectType.Electricity, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2014, new MonsterEffectProperty(true, MonsterAttackEffectType.Electricity, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2015, new MonsterEffectProperty(true, MonsterAttackEffectType.Electricity, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2016, new MonsterEffectProperty(true, MonsterAttackEffectType.Electricity, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2017, new MonsterEffectProperty(true, MonsterAttackEffectType.Electricity, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2018, new MonsterEffectProperty(true, MonsterAttackEffectType.EightGodNormalHit, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2019, new MonsterEffectProperty(true, MonsterAttackEffectType.EightGodNormalHit, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2020, new MonsterEffectProperty(true, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2021, new MonsterEffectProperty(true, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2022, new MonsterEffectProperty(true, MonsterAttackEffectType.Fireball, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2023, new MonsterEffectProperty(true, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2024, new MonsterEffectProperty(true, MonsterAttackEffectType.Electricity, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2025, new MonsterEffectProperty(false, MonsterAttackEffectType.SwordSlash, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2026, new MonsterEffectProperty(false, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2027, new MonsterEffectProperty(false, MonsterAttackEffectType.Electricity, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2028, new MonsterEffectProperty(false, MonsterAttackEffectType.FluctuationPunch, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2029, new MonsterEffectProperty(false, MonsterAttackEffectType.Electricity, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2030, new MonsterEffectProperty(false, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2031, new MonsterEffectProperty(false, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2032, new MonsterEffectProperty(false, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			{2033, new MonsterEffectProperty(false, MonsterAttackEffectType.ThunderLight, MonsterEffectProperty.Direction.HORIZONTAL)},
			//二次転職イベント
			{6254, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{6255, new MonsterEffectProperty(true, MonsterAttackEffectType.MagicBall, MonsterEffectProperty.Direction.HORIZONTAL)},
			{6256, new MonsterEffectProperty(true, MonsterAttackEffectType.EnergyAttack, MonsterEffectProperty.Direction.HORIZONTAL)},
			{6257, new MonsterEffectProperty(true, MonsterAttackEffectType.PunchMagic, MonsterEffectProperty.Direction.HORIZONTAL)},
			{6258, new MonsterEffectProperty(true, MonsterAttackEffectType.Cosmic, MonsterEffectProperty.Direction.HORIZONTAL)},
		};
	}

	/// <summary>
	/// Private and empty, and it is not called anywhere in this file.
	/// </summary>
	void Start ()
	{
	}
	//========================================
	public MonsterEffectProperty GetMonsterEffectProperty(int monsterId)
	{
		// A listed id returns its row. With the ContainsKey check first, a missing id never
		// reaches the indexer, which would throw KeyNotFoundException, and falls through to the
		// default instead. For example, 163 returns its Laser entry, while an id such as 1 returns
		// the default MagicBall entry.
		if (_monsterEffectProperties.ContainsKey(monsterId))
			return _monsterEffectProperties[monsterId];
		// Every missing id, including negative ids and zero, gets the same default object. Two ids
		// that both miss the table therefore return the same reference.
		return _defaultMonsterEffectProperty;
	}
	
	/// <summary>
	/// Backing field for the lazy singleton. It is null until the first GetInstance and again after
	/// ReleaseInstance. No lock or other synchronisation surrounds it, so creation relies on
	/// GetInstance being called in sequence.
	/// </summary>
	private static MonsterEffectPropertyManager _instance = null;
	
}
