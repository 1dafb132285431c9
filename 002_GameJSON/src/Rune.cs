/*
 * Holds one rune's definition, read from a GameJSON.FeverItem record, and turns its ids into
 * display text through Locale keys built from those ids. The constructor copies each field, puts
 * six FeverSkillObjects in score order and parses the essence-slot string; later reads of name,
 * race, element, precondition and skill text are all derived from that state. FeverSkillObject
 * looks up its skill category in Game.database tables when first read, and Fever ORs those
 * categories into one combined flag. Ingredient looks up monster data by id with fallbacks when
 * the id is absent. Loot is built either from a type and id or from a GameJSON.LootItem whose type
 * string picks the Loot.Type.
 */
using UnityEngine;
using System.Collections.Generic;

public class Fever
{
	/// <summary>
	/// Created along with the object so the constructor can write into it directly; the race,
	/// element, level, series, star and monster-id limits live here, and raceType, elementId,
	/// requiredLevel and precondition read them back.
	/// </summary>
	public Limitation limitations = new Limitation();

	public enum CraftType : int
	{
		CRAFT_NORMAL = 0,
		CRAFT_ESSENCE = 1,

	}

	/// <summary>
	/// Keep these numbers stable: chargingTypeName and chargingTypeShortName build Locale keys from
	/// the int value, so COMBO reads RUNE_CHARGE_TYPE_2.
	/// </summary>
	public enum ChargingType : int
	{
		NONE = 0,
		ELEMENT_All = 1,
		COMBO = 2,
		DEFTIME = 3,
		ATKTIME = 4,
		ELEMENT_WATER = 5,
		ELEMENT_FIRE = 6,
		ELEMENT_GRASS = 7,
		ELEMENT_Light = 8,
		ELEMENT_Dark = 9,
		ELEMENT_HEART = 10,
	}

	/// <summary>
	/// The int values are part of Locale keys (RuneTypeName, modeDescription,
	/// modeDescriptionShort), so SLICE reads RUNE_MODE_6 and renumbering a member changes which
	/// text is shown.
	/// </summary>
	public enum RuneType : int
	{
		NONE = 0,
		CRUSH = 1,
		CHAIN = 2,
		SPIN = 3,
		CRUSH2 = 4,
		ver10 = 5,
		SLICE = 6,
		SPEED = 7,
		CRASHFEVER = 8,
		TAPSAMEBUBBLE = 9,
	};

	public enum Genus : int
	{
		Basic = 0,
		EssenceContainer = 1,

	}
	/// <summary>
	/// _SetEmbedRuneSlots accepts parsed numbers 0 to 3 and casts them straight to these members,
	/// so the values must stay contiguous from zero.
	/// </summary>
	public enum SlotType : int
	{
		NO_SLOT = 0,
		STAR1_SLOT = 1,
		STAR2_SLOT = 2,
		STAR3_SLOT = 3,

	}

	public enum BonusType : int
	{
		NONE = 0,
		COOLDOWN = 1,
		SKILLEXP = 2,
		GOLD = 3,
		EXP = 4,
	}

	public BonusType[] bonusType;
	public int expType;

	public Fever()
	{
	}

	/// <summary>
	/// Copies one FeverItem record field by field. The body writes into limitations, feverSkills
	/// and essenceSlotTypes instead of replacing them, which works because field initializers have
	/// already created those objects before it runs.
	/// </summary>
	public Fever(GameJSON.FeverItem feverData)
	{
		feverId = feverData.id;
		star = feverData.rare;
		maxLevel = feverData.maxLevel;
		limitations.elementType = feverData.attributeType;
		limitations.levelType = feverData.levelLimit;
		limitations.raceType = (Monster.RacialType)feverData.raceType;
		limitations.seriesType = feverData.seriesLimit;
		limitations.starType = feverData.starLimit;
		runeType = (RuneType)feverData.feverType;
		runeSubType = feverData.feverSubType;
		chargingType = (ChargingType)feverData.chargeType;

		// Order matters: indexes 0 to 2 get score requirements 2000, 4500 and 7000, and indexes 3
		// to 5 get 99999, the same value skillScoreRequirement returns for an out-of-range index.
		// With specialCraftType 3, JSON skills 4 to 6 take the scored slots and skills 1 to 3 move
		// to the 99999 slots; any other value keeps skills 1 to 6 in order.
		if (feverData.specialCraftType != 3)
		{
			feverSkills[0] = new FeverSkillObject(feverData.skillType1, feverData.skillValue1, 2000);
			feverSkills[1] = new FeverSkillObject(feverData.skillType2, feverData.skillValue2, 4500);
			feverSkills[2] = new FeverSkillObject(feverData.skillType3, feverData.skillValue3, 7000);
			feverSkills[3] = new FeverSkillObject(feverData.skillType4, feverData.skillValue4, 99999);
			feverSkills[4] = new FeverSkillObject(feverData.skillType5, feverData.skillValue5, 99999);
			feverSkills[5] = new FeverSkillObject(feverData.skillType6, feverData.skillValue6, 99999);
		}
		else
		{
			feverSkills[0] = new FeverSkillObject(feverData.skillType4, feverData.skillValue4, 2000);
			feverSkills[1] = new FeverSkillObject(feverData.skillType5, feverData.skillValue5, 4500);
			feverSkills[2] = new FeverSkillObject(feverData.skillType6, feverData.skillValue6, 7000);
			feverSkills[3] = new FeverSkillObject(feverData.skillType1, feverData.skillValue1, 99999);
			feverSkills[4] = new FeverSkillObject(feverData.skillType2, feverData.skillValue2, 99999);
			feverSkills[5] = new FeverSkillObject(feverData.skillType3, feverData.skillValue3, 99999);
		}

		size = feverData.size;
		width = feverData.width;
		height = feverData.height;
		displaySize = feverData.displaySize;
		shadowOffsetX = feverData.shadowOffsetX;
		shadowOffsetY = feverData.shadowOffsetY;
		shadowType = feverData.shadowType;
		genus = (Genus)feverData.genus;
		// A slot string that does not split into exactly three parts is logged and leaves
		// essenceSlotTypes empty, which makes isEmbedRune false.
		_SetEmbedRuneSlots(feverData.runeEssenceslots);
		limitations.monsterIds = feverData.monsterLimit;
		specialCraftType = feverData.specialCraftType;
		extraAttackUpOnEquippedMonster = feverData.extraAttackUpOnEquippedMonster;
		extraRecoverUpOnEquippedMonster = feverData.extraRecoverUpOnEquippedMonster;
		extraHpUpOnEquippedMonster = feverData.extraHpUpOnEquippedMonster;
	}

	/// <summary>
	/// Starts at 1 while the other wrapped ints here start at 0, so a Fever made with the
	/// parameterless constructor reports feverId 1.
	/// </summary>
	private OBDEZA.MIntParam _feverId = new OBDEZA.MIntParam(1);
	public int feverId
	{
		get { return _feverId.Value; }
		set { _feverId.Value = value; }
	}
	private OBDEZA.MIntParam _specialCraftType = new OBDEZA.MIntParam(0);
	public int specialCraftType
	{
		get { return _specialCraftType.Value; }
		set { _specialCraftType.Value = value; }
	}

	private OBDEZA.MIntParam _extraAttackUpOnEquippedMonster = new OBDEZA.MIntParam(0);
	public int extraAttackUpOnEquippedMonster
	{
		get { return _extraAttackUpOnEquippedMonster.Value; }
		set { _extraAttackUpOnEquippedMonster.Value = value; }
	}

	private OBDEZA.MIntParam _extraRecoverUpOnEquippedMonster = new OBDEZA.MIntParam(0);
	public int extraRecoverUpOnEquippedMonster
	{
		get { return _extraRecoverUpOnEquippedMonster.Value; }
		set { _extraRecoverUpOnEquippedMonster.Value = value; }
	}

	private OBDEZA.MIntParam _extraHpUpOnEquippedMonster = new OBDEZA.MIntParam(0);
	public int extraHpUpOnEquippedMonster
	{
		get { return _extraHpUpOnEquippedMonster.Value; }
		set { _extraHpUpOnEquippedMonster.Value = value; }
	}

	[HideInInspector]
	private string _feverIdName = string.Empty;	// 외부 호출시 사용함.
	/// <summary>
	/// Built on the first read and kept; once a non-empty label is stored, later changes to feverId
	/// do not update it, unlike name below.
	/// </summary>
	public string feverIdName
	{
		get
		{
			if (_feverIdName == string.Empty)
			{
				_feverIdName = Locale.t("LABEL_47", "@num", feverId);
			}
			return _feverIdName;
		}
	}

	/// <summary>
	/// Looked up on every read, so it follows feverId; feverId 12 reads key FEVER_12.
	/// </summary>
	public string name { get { return Locale.t("FEVER_" + feverId); } }

	private OBDEZA.MIntParam _star = new OBDEZA.MIntParam(0);
	public int star
	{
		get { return _star.Value; }
		set { _star.Value = value; }
	}

	private OBDEZA.MIntParam _maxLevel = new OBDEZA.MIntParam(0);
	public int maxLevel
	{
		get { return _maxLevel.Value; }
		set { _maxLevel.Value = value; }
	}

	private OBDEZA.MIntParam _charingmaxLevel = new OBDEZA.MIntParam(0);
	public int charingmaxLevel
	{
		get { return _charingmaxLevel.Value; }
		set { _charingmaxLevel.Value = value; }
	}

	public FeverSkillObject[] feverSkills = new FeverSkillObject[]
	{
		new FeverSkillObject(0, string.Empty,99999),
		new FeverSkillObject(0, string.Empty,99999),
		new FeverSkillObject(0, string.Empty,99999),
		new FeverSkillObject(0, string.Empty,99999),
		new FeverSkillObject(0, string.Empty,99999),
		new FeverSkillObject(0, string.Empty,99999)
	};

	public Monster.RacialType raceType
	{
		get { return limitations.raceType; }
	}
	/// <summary>
	/// Only the ten listed races get a label; any other RacialType, including one added later to
	/// that enum, shows "??".
	/// </summary>
	public string typeName
	{
		get
		{
			var ret = "??";
			switch (raceType)
			{
				case Monster.RacialType.HUMAN: ret = Locale.t("LABEL_92"); break;
				case Monster.RacialType.MONSTER: ret = Locale.t("LABEL_93"); break;
				case Monster.RacialType.FAIRY: ret = Locale.t("LABEL_94"); break;
				case Monster.RacialType.DRAGON: ret = Locale.t("LABEL_95"); break;
				case Monster.RacialType.GOD: ret = Locale.t("LABEL_96"); break;
				case Monster.RacialType.EVOLVE: ret = Locale.t("LABEL_97"); break;
				case Monster.RacialType.UPGRADE: ret = Locale.t("LABEL_98"); break;
				case Monster.RacialType.DEVIL: ret = Locale.t("LABEL_162"); break;
				case Monster.RacialType.BONUS: ret = Locale.t("LABEL_179"); break;
				case Monster.RacialType.MECH: ret = Locale.t("LABEL_1413"); break;
			}
			return ret;
		}
	}

	public int elementId
	{
		get { return limitations.elementType; }
	}
	/// <summary>
	/// Maps the raw elementType number: 1 gives WATER and 2 gives FIRE, the reverse of their
	/// listing order here, and 0 or any number above 5 gives NONE.
	/// </summary>
	public Element.ID element
	{
		get
		{
			var ret = Element.ID.NONE;
			switch (elementId)
			{
				case 2: ret = Element.ID.FIRE; break;
				case 1: ret = Element.ID.WATER; break;
				case 3: ret = Element.ID.GRASS; break;
				case 4: ret = Element.ID.LIGHT; break;
				case 5: ret = Element.ID.DARK; break;
			}
			return ret;
		}
	}

	public int groupId;
	/// <summary>
	/// The FeverItem constructor never sets groupId, so it stays 0 and reads "??" unless other code
	/// assigns 1 to 7.
	/// </summary>
	public string groupIdName
	{
		get
		{
			switch (groupId)
			{
				case 1: return Locale.t("RUNE_GROUP_1");
				case 2: return Locale.t("RUNE_GROUP_2");
				case 3: return Locale.t("RUNE_GROUP_3");
				case 4: return Locale.t("RUNE_GROUP_4");
				case 5: return Locale.t("RUNE_GROUP_5");
				case 6: return Locale.t("RUNE_GROUP_6");
				case 7: return Locale.t("RUNE_GROUP_7");
				default: return "??";
			}
		}
	}

	private int _shadowOffsetX;
	public int shadowOffsetX
	{
		get { return _shadowOffsetX; }
		set { _shadowOffsetX = value; }
	}

	private int _shadowOffsetY;
	public int shadowOffsetY
	{
		get { return _shadowOffsetY; }
		set { _shadowOffsetY = value; }
	}

	private int _shadowType;
	public int shadowType
	{
		get { return _shadowType; }
		set { _shadowType = value; }
	}

	private int _size;
	public int size
	{
		get { return _size; }
		set { _size = value; }
	}

	private int _width;
	public int width
	{
		get { return _width; }
		set { _width = value; }
	}

	private int _height;
	public int height
	{
		get { return _height; }
		set { _height = value; }
	}

	private int _displaySize;
	public int displaySize
	{
		get { return _displaySize; }
		set { _displaySize = value; }
	}

	public string RuneTypeName()
	{
		return Locale.t("RUNE_MODE_" + (int)runeType);
	}

	public string modeDescription { get { return Locale.t("RUNE_MODE_DESC_" + (int)runeType); } }
	public string modeDescriptionShort { get { return Locale.t("RUNE_MODE_DESC_SHORT_" + (int)runeType); } }


	public RuneType runeType;
	public int runeSubType;

	private int requiredLevel { get { return limitations.levelType; } }

	/// <summary>
	/// Builds the equip-condition text in two stages: first an element and race clause, then level
	/// and series clauses appended to it.
	/// </summary>
	public string precondition
	{
		get
		{
			string ret = string.Empty;

			// Four cases: element only, race only, both, or neither. The neither case adds the
			// generic RUNE_PRECONDITION_0 text only when there is also no level and no series
			// limit; otherwise it leaves ret empty so the clauses below start the sentence.
			if (element > 0 && raceType <= 0)
			{
				ret = Locale.t("RUNE_PRECONDITION_1", "@element", Locale.t("RUNE_ELEMENT_" + (int)element));
			}
			else if (element <= 0 && raceType > 0)
			{
				ret = Locale.t("RUNE_PRECONDITION_2", "@race", Common.Race2Name(raceType, true));
			}
			else if (element > 0 && raceType > 0)
			{
				ret = Locale.t("RUNE_PRECONDITION_3", "@element", Locale.t("RUNE_ELEMENT_" + (int)element), "@race", Common.Race2Name(raceType, true));
			}
			else if (element <= 0 && raceType <= 0 && requiredLevel <= 0 && limitations.seriesType <= 0)
			{
				ret = Locale.t("RUNE_PRECONDITION_0");
			}

			// The plain key is used when nothing came before and the _1 variant when appending.
			// For example, no element or race with requiredLevel 30 uses RUNE_PRECONDITION_4; a
			// fire limit with level 30 gets RUNE_PRECONDITION_4_1 appended.
			if (requiredLevel > 0)
			{
				if (string.IsNullOrEmpty(ret))
				{
					ret += Locale.t("RUNE_PRECONDITION_4", "@level", requiredLevel);
				}
				else
				{
					ret += Locale.t("RUNE_PRECONDITION_4_1", "@level", requiredLevel);
				}
			}
			if (limitations.seriesType > 0)
			{
				if (string.IsNullOrEmpty(ret))
				{
					ret += Locale.t("RUNE_PRECONDITION_5", "@series", Locale.t("SERIES_" + limitations.seriesType));
				}
				else
				{
					ret += Locale.t("RUNE_PRECONDITION_5_1", "@series", Locale.t("SERIES_" + limitations.seriesType));
				}
			}

			return ret;
		}
	}

	public ChargingType chargingType;
	public int chargeValue;

	public string chargingTypeName { get { return Locale.t("RUNE_CHARGE_TYPE_" + (int)chargingType); } }
	public string chargingTypeShortName { get { return Locale.t("RUNE_CHARGE_TYPE_SHORT_" + (int)chargingType); } }

	[HideInInspector]
	private FeverSkillObject.FeverSkillType _feverTotalSkillType = FeverSkillObject.FeverSkillType.NONE;

	public string skillType1Dec
	{
		get
		{
			return skillTypeDec(0);
		}
	}
	public string skillType2Dec
	{
		get
		{
			return skillTypeDec(1);
		}
	}
	public string skillType3Dec
	{
		get
		{
			return skillTypeDec(2);
		}
	}
	public string skillType4Dec
	{
		get
		{
			return skillTypeDec(3);
		}
	}
	public string skillType5Dec
	{
		get
		{
			return skillTypeDec(4);
		}
	}
	public string skillType6Dec
	{
		get
		{
			return skillTypeDec(5);
		}
	}

	/// <summary>
	/// Only the upper bound is checked, so callers must pass a non-negative index; an index of 6 or
	/// more describes skill type 0 with an empty value.
	/// </summary>
	public string skillTypeDec(int index)
	{
		string ret = string.Empty;
		if (index < feverSkills.Length)
		{
			ret = Common.GetRuneSkillDesc(feverSkills[index].skillType, feverSkills[index].skillValue);
		}
		else
		{
			ret = Common.GetRuneSkillDesc(0, string.Empty);
		}
		return ret;
	}

	/// <summary>
	/// Indexes past the six slots report 99999, matching the requirement given to the unscored
	/// slots.
	/// </summary>
	public int skillScoreRequirement(int index)
	{
		if (index < feverSkills.Length)
		{
			return feverSkills[index].skillScoreRequire;
		}
		return 99999;
	}

	/// <summary>
	/// ORs the category flags of all six skills. Example: one ATTACK skill (1) and one SPECIAL
	/// skill (4) give 5.
	/// </summary>
	public FeverSkillObject.FeverSkillType feverTotalSkillType
	{
		get
		{
			// NONE is zero, so the cache only holds once some skill resolved to a real category;
			// if every skill stays NONE the loop runs again on each read.
			if (_feverTotalSkillType == FeverSkillObject.FeverSkillType.NONE)
			{
				foreach (var feverSkillObject in feverSkills)
				{
					_feverTotalSkillType |= feverSkillObject.feverSkillType;
				}
			}
			return _feverTotalSkillType;
		}
	}

	[HideInInspector]
	public List<Fever.SlotType> essenceSlotTypes = new List<Fever.SlotType>();
	/// <summary>
	/// Inserts at index i into a list that starts empty, so the three entries land at 0, 1 and 2 in
	/// string order. A part parsed to 3 becomes STAR3_SLOT, while one parsed to 7 or -1 becomes
	/// NO_SLOT.
	/// </summary>
	private void _SetEmbedRuneSlots(string slots)
	{
		var searchStrings = slots.Split('|');
		int slotValue = 0;
		if (searchStrings.Length == 3)
		{
			for (int i = 0; i < searchStrings.Length; ++i)
			{
				slotValue = MParser.ParseToInt(ref searchStrings[i]);
				if (0 <= slotValue && slotValue <= 3)
					essenceSlotTypes.Insert(i, (Fever.SlotType)slotValue);
				else
				{
					essenceSlotTypes.Insert(i, Fever.SlotType.NO_SLOT);
				}
			}
		}
		else
		{
			Watchdog.LogError("[RuneEssenceGenus:_SetEmbedRuneSlots] Slot Array Length != 3. Length = " + searchStrings.Length.ToString());
		}
	}

	/// <summary>
	/// As filled by _SetEmbedRuneSlots the list holds either none or three entries, so the Count
	/// check also guards the three index reads; true means at least one slot is not NO_SLOT.
	/// </summary>
	public bool isEmbedRune
	{
		get
		{
			return essenceSlotTypes.Count > 0 && (essenceSlotTypes[0] != Fever.SlotType.NO_SLOT || essenceSlotTypes[1] != Fever.SlotType.NO_SLOT || essenceSlotTypes[2] != Fever.SlotType.NO_SLOT);
		}
	}

	public Genus genus;

	/// <summary>
	/// Integer division groups neighbouring ids. Examples: 3031 gives 1 and 3180 gives 30; 3181
	/// gives 1 and 3240 gives 30; 3241 gives 31 and 7000 gives 568; 7001 gives 7000 and 7008 gives
	/// 7001; any id below 3031 gives 1.
	/// </summary>
	public int runeEquipmentType
	{
		get
		{
			// Special 유저	: (feverId - 3026) / 5				(id 3031 ~ 3180)
			if (3031 <= feverId && feverId <= 3180)
			{
				return (feverId - 3026) / 5;
			}
			// 타이머 코드	: (feverId - 3179) / 2				(id 3181 ~ 3240)
			if (3181 <= feverId && feverId <= 3240)
			{
				return (feverId - 3179) / 2;
			}
			// 조합용		: (feverId - 3024) / 7				(id 3241 ~ 7000)
			if (3241 <= feverId && feverId <= 7000)
			{
				return (feverId - 3024) / 7;
			}
			// 개발자 전용	: (feverId - 7001) / 7 + 7000		(id 7001 ~ )
			if (7001 <= feverId)
			{
				return (feverId - 7001) / 7 + 7000;
			}
			// 그외엔 모두 1
			return 1;
		}
	}

	/// <summary>
	/// A plain holder filled by the Fever constructor; monsterIds starts as an empty array, so a
	/// Fever built without data still has a list to read.
	/// </summary>
	public class Limitation
	{
		public Monster.RacialType raceType;
		public int elementType;
		public int seriesType = 0;
		public int levelType = 0;
		public int starType = 0;
		public int[] monsterIds = new int[0];
	}
}

/// <summary>
/// Type, value and score requirement are set only by the constructor; the two categories are looked
/// up from Game.database on first read.
/// </summary>
[System.Serializable]
public class FeverSkillObject
{
	private int _skillType;
	public int skillType
	{
		get { return _skillType; }
	}

	private string _skillValue = string.Empty;
	public string skillValue
	{
		get { return _skillValue; }
	}

	private int _skillScoreRequire;
	public int skillScoreRequire
	{
		get { return _skillScoreRequire; }
	}

	private FeverSkillType _feverSkillType = FeverSkillType.NONE;
	/// <summary>
	/// TryGetValue sets the out value to its default, NONE, when skillType is missing, so a missing
	/// type stays NONE and is looked up again on the next read.
	/// </summary>
	public FeverSkillType feverSkillType
	{
		get
		{
			if (_feverSkillType == FeverSkillType.NONE)
			{
				_feverSkillType = FeverSkillType.NONE;
				Game.database.feverskillTypes.TryGetValue(skillType, out _feverSkillType);
			}
			return _feverSkillType;
		}
	}

	private ActualFeverSkillType _actualFeverSkillType = ActualFeverSkillType.NONE;
	/// <summary>
	/// Same lazy lookup as feverSkillType, but against actualFeverskillTypes and with its own enum.
	/// </summary>
	public ActualFeverSkillType actualFeverSkillType
	{
		get
		{
			if (_actualFeverSkillType == ActualFeverSkillType.NONE)
			{
				_actualFeverSkillType = ActualFeverSkillType.NONE;
				Game.database.actualFeverskillTypes.TryGetValue(skillType, out _actualFeverSkillType);
			}
			return _actualFeverSkillType;
		}
	}

	public FeverSkillObject(int skillType, string skillValue, int skillScoreRequire)
	{
		_skillType = skillType;
		_skillValue = skillValue;
		_skillScoreRequire = skillScoreRequire;
	}

	/// <summary>
	/// Each combined member sets its own high bit plus the bits of both parts, so ATTACKRECOVER is
	/// 128 + 1 + 2 = 131 and a test against ATTACK or RECOVER also matches it.
	/// </summary>
	public enum ActualFeverSkillType
	{
		NONE = 0,
		ATTACK = 1 << 0,
		RECOVER = 1 << 1,
		DAMAGE = 1 << 2,
		CONTROL = 1 << 3,
		DEFEND = 1 << 4,
		CHANGE = 1 << 5,
		SPECIAL = 1 << 6,
		ATTACKRECOVER = 1 << 7 | 1 << 0 | 1 << 1,
		ATTACKDAMAGE = 1 << 8 | 1 << 0 | 1 << 2,
		ATTACKCONTROL = 1 << 9 | 1 << 0 | 1 << 3,
		ATTACKDEFEND = 1 << 10 | 1 << 0 | 1 << 4,
		ATTACKCHANGE = 1 << 11 | 1 << 0 | 1 << 5,
		ATTACKSPECIAL = 1 << 12 | 1 << 0 | 1 << 6,
	}

	/// <summary>
	/// Single-bit values so feverTotalSkillType can OR them together; UNKNOWN shares NONE's zero,
	/// so a bitwise test against it is always false and callers must compare with == instead.
	/// </summary>
	public enum FeverSkillType
	{
		NONE = 0,
		ATTACK = 1 << 0,
		DEFEND = 1 << 1,
		SPECIAL = 1 << 2,
		CHANGE = 1 << 3,
		// A skill whose kind is not one of the above (the name callers check against).
		UNKNOWN = NONE,
	}
}

/// <summary>
/// A monster id with a count; each property below checks Game.database.monsters first and returns a
/// neutral default instead of throwing when the id is missing.
/// </summary>
public class Ingredient
{
	public int MonsterId;
	public int Quantity;

	public Ingredient(int monsterId, int quantity)
	{
		this.MonsterId = monsterId;
		this.Quantity = quantity;
	}

	public Ingredient() {}

	public static Ingredient CreateDummy(int monsterId=0, int quantity=0)
	{
		return new Ingredient(monsterId, quantity);
	}

	public Element.ID IngredientElement
	{
		get
		{
			if (!Game.database.monsters.ContainsKey(MonsterId))
				return Element.ID.NONE;
			return Game.database.monsters[MonsterId].element;
		}
	}

	public int IngredientStar
	{
		get
		{
			if (!Game.database.monsters.ContainsKey(MonsterId))
				return 0;
			return Game.database.monsters[MonsterId].star;
		}
	}

	public Monster.IngredientType IngredientType
	{
		get
		{
			if (!Game.database.monsters.ContainsKey(MonsterId))
				return Monster.IngredientType.NONE;
			return Game.database.monsters[MonsterId].ingredientType;
		}
	}

	public int IngredientSubTypeId
	{
		get
		{
			if (!Game.database.monsters.ContainsKey(MonsterId))
				return 0;
			return Game.database.monsters[MonsterId].IngredientSubTypeId;
		}
	}

	/// <summary>
	/// Unlike the other properties, a missing id here is logged as an error and answered with
	/// Monster.CreateDummy() rather than null.
	/// </summary>
	public Monster IngredientMonster
	{
		get
		{
			if (!Game.database.monsters.ContainsKey(MonsterId))
			{
				Debug.LogError("Ingredient creating dummy monster");
				return Monster.CreateDummy();
			}
			return Game.database.monsters[MonsterId];
		}
	}

	// 임시 조합 데이타에서만 쓰이는 스택형 몬스터 종류
	public Card CreateFakeCard()
	{
		// Passes the same arguments as the STACKABLEMONSTER case of Loot(Type, int), with amount
		// fixed at 1.
		return new Card(MonsterId, 1, 1, 0, 0, 0, 0, true);
	}
}

// 드롭 또는 보상으로 오는 것
public class Loot
{
	public Type type;
	public Card card;
	public int itemId;
	public int amount;
	public int index;
	public bool isRare;
	public int dragonId;

	/// <summary>
	/// Only ITEM keeps id as itemId, and only MONSTER and STACKABLEMONSTER turn it into a Card,
	/// differing just in the last Card argument; GEM and every other type discard id and set amount
	/// 0.
	/// </summary>
	public Loot(Type type, int id)
	{
		this.type = type;

		switch (type)
		{
		case Loot.Type.ITEM:
			itemId = id;
			amount = 1;
			break;

		case Loot.Type.MONSTER:
			card = new Card(id, 1, 1, 0, 0, 0, 0, false);
			amount = 1;
			break;

		case Loot.Type.STACKABLEMONSTER:
			card = new Card(id, 1, 1, 0, 0, 0, 0, true);
			amount = 1;
			break;

		case Loot.Type.GEM:
			amount = 0;
			break;

		default:
			amount = 0;
			break;
		}
	}

	/// <summary>
	/// The JSON type string picks the Loot.Type; coin and diamond keep the JSON amount, while every
	/// other known type fixes amount at 1.
	/// </summary>
	public Loot(GameJSON.LootItem json)
	{
		switch (json.type)
		{
		case "money":
			this.type = Loot.Type.COIN;
			amount = json.amount;
			isRare = json.isRare;
			dragonId = 0;
			break;

		case "diamond":
			this.type = Loot.Type.DIAMOND;
			amount = json.amount;
			isRare = json.isRare;
			dragonId = 0;
			break;

		case "stackableMonster":
			this.type = Loot.Type.STACKABLEMONSTER;
			amount = 1;
			isRare = json.isRare;
			itemId = json.itemId;
			card = new Card(json.itemId, 1, 0, 0, 0, 0, 0, true);
			dragonId = 0;
			break;

		case "monster":
			this.type = Loot.Type.MONSTER;
			card = new Card(json.card);
			amount = 1;
			isRare = json.isRare;
			dragonId = 0;
			break;

		case "item":
			this.type = Loot.Type.ITEM;
			itemId = json.itemId;
			amount = 1;
			isRare = json.isRare;
			dragonId = 0;
			break;

		case "soul":
			this.type = Loot.Type.SOUL;
			index = json.index;
			amount = 1;
			isRare = json.isRare;
			dragonId = 0;
			break;

		// The "dragon" string becomes Loot.Type.GEM and is the only case that copies dragonId from
		// the JSON.
		case "dragon":
			this.type = Loot.Type.GEM;
			itemId = json.itemId;
			amount = 1;
			isRare = json.isRare;
			dragonId = json.dragonId;
			break;

		// Unrecognised strings fall here too, giving type NONE and amount 0 while still copying
		// isRare.
		case "none":
		default:
			this.type = Loot.Type.NONE;
			amount = 0;
			isRare = json.isRare;
			break;
		}
	}

	/// <summary>
	/// Members have implicit values counting from 0 (NONE is 0 and STACKABLEMONSTER is 7), so
	/// inserting a member anywhere but the end renumbers every member after it.
	/// </summary>
	public enum Type
	{
		NONE,
		COIN,
		DIAMOND,
		MONSTER,
		ITEM,
		SOUL,
		GEM,
		STACKABLEMONSTER,
		// Loots callers also name: a speed gauge refill, a rune, a rune essence, gold, a monster
		// skin, a guild battle ticket.
		SPEED_GAUGE,
		RUNE,
		RUNE_ESSENCE_GENUS,
		GOLD,
		NORMAL_MONSTER_SKIN,
		GUILD_PVE_BATTLE_TICKET,
	}

	private static Dictionary<string, int> ggd;

}
