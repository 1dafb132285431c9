/*
 * Builds and runs the leader's fever skills for a labyrinth run from FeverSkillObject data.
 * GetFeverSkill picks the object for a 1-based gear from Labyrinth.runeTeam[0].feverSkills.
 * ValuesArray then parses its comma-separated skillValue into the shared static values array, and
 * FeverSkillInit maps skillType to a concrete skill built from those numbers. Depending on type,
 * the resulting skill registers a player status, runs an active skill or calls a skill outcome
 * directly, each with the first level player monster. Because values is static and replaced on
 * every parse, ValuesArray must run just before FeverSkillInit or EffectPosition reads it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

//一開始FeverSkillObject找出它會的技能（數值調適：根據數量找出第幾技能是一些特別的數字）
//依據FeverSkillObject去给等級（同時向下設定）//FeverSkillInit

//用來找出有設定哪些技能-開始時
//variable : used when start FeverSkill : store the special value passed from FeverSkillObject
public abstract class FeverSkill : SkillInstance
{
    /// <summary>
    /// Slot indices for EffectPosition's lists. End is not an effect; it is the slot count, 4.
    /// </summary>
    public enum FeverEffectType
    {
        ChargeCombo, ChargePlayer, ChargeHPBar, End
    }

    /// <summary>
    /// This skill's own copy of the parsed numbers, exposed through referenceValues after the
    /// static array has moved on.
    /// </summary>
    private int[] _values;
    /// <summary>
    /// Scratch array shared by every fever skill; it holds only the numbers of the last object
    /// parsed.
    /// </summary>
    public static int[] values { get; private set; }
    public int[] referenceValues { get { return _values; } }
    public FeverSkillObject feverSkillObject { get; private set; }

    public abstract void Activate();

    public virtual void ResetSkill()
    {
    }

    public virtual void Save(int[] saveArray, ref int saveArrayCounter)
    {
    }

    public virtual void Load(int[] saveArray, ref int saveArrayCounter)
    {
    }

    /// <summary>
    /// Counts how many of the bits 1, 2, 4, 8, 16, 32 and 64 are set in actualFeverSkillType and
    /// ignores higher bits. Example: 5 has bits 1 and 4 set, giving 2.
    /// </summary>
    public int numSeperatedType
    {
        get
        {
            int count = 0;
            int type = (int)feverSkillObject.actualFeverSkillType;
            if ((type & 1) != 0) count++;
            if ((type & 2) != 0) count++;
            if ((type & 16) != 0) count++;
            if ((type & 8) != 0) count++;
            if ((type & 64) != 0) count++;
            if ((type & 4) != 0) count++;
            if ((type & 32) != 0) count++;
            return count;
        }
    }

    public IconIndex iconIndex { get { return IconIndex.NONE; } }

    /// <summary>
    /// Keeps the current static array. ValuesArray allocates a new array on each call, so later
    /// parses do not change the one kept here.
    /// </summary>
    public void SetReferenceValues(FeverSkillObject feverSkillObject)
    {
        _values = values;
        this.feverSkillObject = feverSkillObject;
    }

    /// <summary>
    /// The number of same fever gem types, capped by the leader's star. Example: 5 types and a
    /// 3-star leader give 3.
    /// </summary>
    public static int GetNumFeverSkill()
    {
        int numFeverSkill = Labyrinth.sameFeverGemType;
        if (numFeverSkill > Labyrinth.runeTeam[0].star)
            numFeverSkill = Labyrinth.runeTeam[0].star;

        return numFeverSkill;
    }

    /// <summary>
    /// Builds one list per FeverEffectType slot for the object's skill type; the index parameter is
    /// not read. Types not listed in the switch return null, and slots the switch does not touch
    /// stay null.
    /// </summary>
    public static List<int>[] EffectPosition(FeverSkillObject feverSkillObject, int index)
    {
        List<int>[] optionalArgs = new List<int>[(int)FeverEffectType.End];

        // Refreshes the static values, which cases 4 and 5 read.
        ValuesArray(feverSkillObject);

        switch (feverSkillObject.skillType)
        {
            // These types put every level player monster's position into the ChargePlayer slot.
            case 1: case 3: case 17: case 20:
                optionalArgs[1] = new List<int>();
                foreach (var v in Labyrinth.LevelPlayerMonster)
                {
                    // IndexOf gives the first position of v in LevelPlayerMonster.
                    optionalArgs[1].Add(Labyrinth.LevelPlayerMonster.IndexOf(v));
                }
                break;
            case 4: case 5:
                optionalArgs[1] = new List<int>();
                foreach (var v in Labyrinth.LevelPlayerMonster)
                {
                    // A monster qualifies if its element equals values[1] or its race equals
                    // values[3]. Both checks run for type 4 and for type 5.
                    if (v.mData.mElement == values[1] || v.mData.race == values[3])
                    {
                        optionalArgs[1].Add(Labyrinth.LevelPlayerMonster.IndexOf(v));
                    }
                }
                break;
            case 11:
                // Type 11 only marks the HP bar slot, with no positions.
                optionalArgs[(int)FeverEffectType.ChargeHPBar] = new List<int>();
                break;
            default:
                return null;
        }

        return optionalArgs;
    }

    public class FeverEffect
    {
        public FeverEffectType feverEffectType { get; private set; }
        public int[] optionalArgs { get; private set; }

        public FeverEffect(FeverEffectType feverEffectType, int[] optionalArgs)
        {
            this.feverEffectType = feverEffectType;
            this.optionalArgs = optionalArgs;
        }

        /// <summary>
        /// Equal when the effect types match and ArrayLib.Match accepts both argument arrays. The
        /// direct cast expects obj to be a FeverEffect: any other type throws on the cast, and null
        /// throws when its members are read.
        /// </summary>
        public override bool Equals(object obj)
        {
            FeverEffect feverEffect = (FeverEffect)obj;

            if (feverEffectType == feverEffect.feverEffectType && ArrayLib.Match<int>(optionalArgs, feverEffect.optionalArgs))
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// gear is 1-based, so gear 1 reads feverSkills[0].
    /// </summary>
    public static FeverEffect[] GetFeverEffectType(int gear)
    {
        FeverSkillObject feverSkillObject = Labyrinth.runeTeam[0].feverSkills[gear - 1];
        List<int>[] optionalArgs = EffectPosition(feverSkillObject, gear);
        if (optionalArgs == null)
        {
            // Types without effect slots give an empty array rather than null.
            return new FeverEffect[0];
        }

        FeverEffect[] feverEffect = new FeverEffect[optionalArgs.Length];

        int counter = 0;
        // Packs the non-null slots to the front in slot order. Example: type 11 gives one
        // ChargeHPBar effect with an empty argument array.
        for (int i = 0; i < optionalArgs.Length; i++)
        {
            if (optionalArgs[i] != null)
            {
                feverEffect[counter++] = new FeverEffect((FeverEffectType)i, optionalArgs[i].ToArray());
            }
        }

        // Entries from counter onward were never filled; cutting there returns only the packed
        // effects.
        return ArrayLib.RemoveRange<FeverEffect>(feverEffect, counter, -1);
    }

    /// <summary>
    /// Returns null for a gear beyond sameFeverGemType. Otherwise it returns a skill whose
    /// referenceValues hold the numbers it was built from.
    /// </summary>
    public static FeverSkill GetFeverSkill(int gear)
    {
        // The array is indexed before the gear check, so gear must be a valid 1-based index even
        // when the result would be null.
        FeverSkillObject feverSkillObject = Labyrinth.runeTeam[0].feverSkills[gear - 1];

        if (gear > Labyrinth.sameFeverGemType)
        {
            return null;
        }

        // Must come before FeverSkillInit, which reads the static values, and before
        // SetReferenceValues, which keeps them.
        ValuesArray(feverSkillObject);
        FeverSkill feverSkill = null;
        // FeverSkillInit falls back to EmptyFeverSkill, so SetReferenceValues always receives an
        // object.
        feverSkill = FeverSkillInit(feverSkillObject.skillType, gear);
        feverSkill.SetReferenceValues(feverSkillObject);

        return feverSkill;
    }

    public static void ValuesArray(FeverSkillObject feverSkillObject)
    {
        string[] split = new string[0];

        split = feverSkillObject.skillValue.Split(',');

        // One extra slot keeps field numbers 1-based. values[0] is never written and stays 0, and
        // comma field k lands in values[k]. Example: "2,0,3,0,50" gives {0,2,0,3,0,50}, so
        // values[5] is 50.
        values = new int[split.Length + 1];

        for (int i = 0; i < values.Length; i++)
        {
            if (i != 0)
                values[i] = MParser.ParseToInt(ref split[i - 1], 0);
        }
    }

    /// <summary>
    /// Maps a skill type to its concrete skill using the static values. Percentages turn into
    /// multipliers as values[5] / 100f + 1, so 30 gives 1.3. Types not in the switch return
    /// EmptyFeverSkill.
    /// </summary>
    public static FeverSkill FeverSkillInit(int type, int index)
    {
        switch (type)
        {
            // A single condition and outcome select the single-item constructor, which wraps each
            // into a one-element array.
            case 1:
                //attack +, all element
                return new GenericPlayerStatusFS(index: index, skillCondition: null,
                    skillOutCome: new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, values[5] / 100f + 1, 1, 1, null, -1),
                    numOfTurn: 0, id: 1);
            // SO_Multi bundles the defence increase with a recovery increase so that both run
            // under one status.
            case 2:
                //defence +, all element
                return new GenericPlayerStatusFS(index: index, skillCondition: null,
                    skillOutCome: new SO_Multi(
                        skillOutcomes: new SkillOutcome[]
                        {
                            new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, 1, values[5] / 100f + 1, 1, null,-1),
                            new SO_RecoverUp(values[5] / 100f + 1, null)
                        }),
                    numOfTurn: 0, id: 2);
            case 3:
                //whole player +, all element
                return new GenericPlayerStatusFS(index: index, skillCondition: null,
                    skillOutCome: new SO_Multi(
                        skillOutcomes: new SkillOutcome[]
                        {
                            new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, values[5] / 100f + 1, values[5] / 100f + 1, 1, null, -1),
                            new SO_RecoverUp(values[5] / 100f + 1, null)
                        }),
                    numOfTurn: 0, id: 3);
            case 4:
                //element attack +
                return new GenericPlayerStatusFS(index: index, skillCondition: null,
                    skillOutCome: new SO_IncreaseAbility(PlayerMonsterGetType.BASE_ON_ELEMENT, new int[] { values[1] }, values[5] / 100f + 1, 1, 1, null, -1),
                    numOfTurn: 0, id: 4);
            case 5:
                //race attack +
                return new GenericPlayerStatusFS(index: index, skillCondition: null,
                    skillOutCome: new SO_IncreaseAbility(PlayerMonsterGetType.BASE_ON_RACE, new int[] { values[3] }, values[5] / 100f + 1, 1, 1, null, -1),
                    numOfTurn: 0, id: 5);
            case 6:
                //race whole +
                return new GenericPlayerStatusFS(index: index, skillCondition: null,
                    skillOutCome: new SO_Multi(
                        skillOutcomes: new SkillOutcome[]
                        {
                            new SO_IncreaseAbility(PlayerMonsterGetType.BASE_ON_RACE, new int[] {values[3]}, 1, values[5] / 100f + 1, 1, null, -1),
                            new SO_RecoverUp(values[5] / 100f + 1, new GetPlayersObj(PlayerMonsterGetType.BASE_ON_RACE, new int[] {values[3]}, null, GetPlayersOption.None))
                        }),
                    numOfTurn: 0, id: 6);
            case 7:
                //return attack +
                return new GenericPlayerStatusFS(index: index, skillCondition: null, skillOutCome: new SO_ReturnAttack(values[5]), numOfTurn: 0, id: 7);
            // Types 8, 14, 15, 22 and 37 also build an EmptyFeverSkill, whose Activate does
            // nothing.
            case 8:
                //time +
                return new EmptyFeverSkill();
            // Each activation runs the wrapped active skill once, without registering a status.
            case 9:
                //fe of element attack
                return new CallActiveSkillFS(new SingleEnemyAbsoluteDamageSkill((float)values[5], false, false, values[1]));
            case 10:
                //fe of all attack
                return new CallActiveSkillFS(new SingleEnemyAbsoluteDamageSkill((float)values[5], true, true));
            case 11:
                //fe of hp attack
                return new CallActiveSkillFS(new AllEnemyAbsoluteDamageSkill(values[5], true, true));
            case 12:
                //heal by highest attack
                return new CallActiveSkillFS(new AddBlood(values[5] / 100f, false, true, true, true));
            case 13:
                //fe heal
                return new CallActiveSkillFS(new AddBlood(9999, false, true, true, true));
            case 14:
                //charge enemy combo
                return new EmptyFeverSkill();
            case 15:
                //decrease enemy combo
                return new EmptyFeverSkill();
            case 16:
                //combo break +
                return new GenericPlayerStatusFS(index: index, skillCondition: null,
                    skillOutCome: new SO_ModifyEnemeyAttributeRate(EnemyAttributeType.blockDamageUntilAttack, values[5] / 100f, PlayerMonsterGetType.NONE, null),
                    numOfTurn: 0, id: 16);
            case 17:
                //combo break by allE
                return new GenericPlayerStatusFS(index: index, skillCondition: null,
                    skillOutCome: new SO_ModifyEnemeyAttributeRate(EnemyAttributeType.blockDamageUntilAttack, 1, PlayerMonsterGetType.NONE, null),
                    numOfTurn: 0, id: 17);
            case 18:
                //5 combo attack +
                return new GenericPlayerStatusFS(index: index, skillCondition: null,
                    skillOutCome: new SO_ModifyEnemeyAttributeRate(EnemyAttributeType.eatSomeElementGemCanAttack_5, values[5] / 100f, PlayerMonsterGetType.NONE, null),
                    numOfTurn: 0, id: 18);
            case 19:
                //5 combo all
                return new GenericPlayerStatusFS(index: index, skillCondition: null,
                    skillOutCome: new SO_ModifyEnemeyAttributeRate(EnemyAttributeType.eatSomeElementGemCanAttack_5, 1, PlayerMonsterGetType.NONE, null),
                    numOfTurn: 0, id: 19);
            case 20:
                //4+ combo attack +
                return new GenericPlayerStatusFS(index: index, skillCondition: null,
                    skillOutCome: new SO_ModifyEnemeyAttributeRate(EnemyAttributeType.fixedShape, values[5] / 100f, PlayerMonsterGetType.NONE, null),
                    numOfTurn: 0, id: 20);
            case 21:
                //4+ combo all
                return new GenericPlayerStatusFS(index: index, skillCondition: null,
                    skillOutCome: new SO_ModifyEnemeyAttributeRate(EnemyAttributeType.fixedShape, 1, PlayerMonsterGetType.NONE, null),
                    numOfTurn: 0, id: 21);
            case 22:
                return new EmptyFeverSkill();
            // The factor is 1 - values[5] / 100f, so 20 gives 0.8.
            case 23:
                //fever mode player defence decreasement (-)
                return new GenericPlayerStatusFS(index: index, skillCondition: null,
                    skillOutCome: new SO_ReducePlayerDefence(1 - values[5] / 100f, true),
                    numOfTurn: 1, id: 23);
            case 24:
                //ignore all element
                return new GenericPlayerStatusFS(index: index, skillCondition: null,
                    skillOutCome: new SO_IgroneElement(),
                    numOfTurn: 1, id: 24);
            // Two outcomes use the array constructor, with one null condition per outcome so the
            // two arrays line up.
            case 25:
                //ignore all element and attack +
                return new GenericPlayerStatusFS(index: index, skillCondition: new SkillCondition[] { null, null },
                    skillOutCome: new SkillOutcome[]
                    {
                        new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, values[5] / 100f + 1, 1, 1, null,-1),
                        new SO_IgroneElement()
                    },
                    numOfTurn: 1, id: 25);
            case 26:
                //element attack to element attack +
                return new GenericPlayerStatusFS(index: index,
                    skillCondition: null,
                    skillOutCome: new SO_IncreaseElementAttackForElement(values[1], new int[] { values[2] }, values[5] / 100f + 1),
                    numOfTurn: 1, id: 26
                );
            case 27:
                //rebound
                return new GenericPlayerStatusFS(index: index,
                    skillCondition: null,
                    skillOutCome: new SO_RecoverHpByDamage(null,
                        null, values[5] / 100f, 0.5f,
                        false, false),
                    numOfTurn: 1, id: 27);
            case 28:
                //rebound + defence
                return new GenericPlayerStatusFS(index: index, skillCondition: new SkillCondition[] { null, null },
                    skillOutCome: new SkillOutcome[]{
                        new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, 1, values[5] / 100f + 1, 1, null, -1),
                        new SO_RecoverHpByDamage(null,
                        null, values[6] / 100f, 0.5f,
                        false, false)},
                    numOfTurn: 0, id: 28);
            case 29:
                //all gem cool down time +
                return new GenericPlayerStatusFS(index: index, skillCondition: null,
                    skillOutCome: new SO_ChargeSkillCD(values[5], values[6],
                    null,
                    new int[] { values[3] }, index),
                    numOfTurn: 1, id: 29);
		    // Builds the same outcome as case 29 and uses status id 29, but passes values[1] in
		    // the element position and leaves the race position null.
		    case 30:
                //all gem cool down time +
                return new GenericPlayerStatusFS(index: index, skillCondition: null,
                    skillOutCome: new SO_ChargeSkillCD(values[5], values[6],
                    new int[] { values[1] },
                    null, index),
                    numOfTurn: 1, id: 29);
            // Outcome-only types call the outcome directly without a status. Case 31 passes -1
            // where case 39 passes values[1].
            case 31:
                //delay enemy attack one turn
                return new CallSkillOutcomeOnlyActiveFS(new SO_DelayEnemyAttackRound(-1, values[5]));
            case 32:
                //no defence player survive when skill active
                return new GenericPlayerStatusFS(index: index, skillCondition: null,
                    skillOutCome: new SO_CanSurviveWhenHPOver(0.000001f, false, true),
                    numOfTurn: 0, id: 32);
            case 33:
                //can parry when skill active
                return new GenericPlayerStatusFS(index: index, skillCondition: null,
                    skillOutCome: new SO_Parry(1, values[1]),
                    numOfTurn: 0, id: 33);
            case 34:
                //force combo attack
                return new GenericPlayerStatusFS(index: index, skillCondition: null,
                    skillOutCome: new SO_ForceFullAttack(true),
                    numOfTurn: 0, id: 34);
            case 35:
                //change element to x(1 element)
                return new CallActiveSkillFS(new ChangePuzzleElementActiveSkill(
                    new int[] { values[1]}, values[2]));
            // The factor is (100 - values[5]) / 100f, so 25 gives 0.75.
            case 36:
                //decrease enemy defence on skill activation
                return new GenericPlayerStatusFS(
                    index: index, skillCondition: null,
                    skillOutCome: new SO_ReduceEnemeyDefence((100 - values[5]) / 100f, false),
                    numOfTurn: 0, id: 36);
            case 37:
                //enemy defence -
                return new EmptyFeverSkill();
            case 38:
                //gem lv +x
                return new CallActiveSkillFS(new ChangePuzzleLvActiveSkill(values[1], 0));
            case 39:
                //dealy enemy attack x rounds
                return new CallSkillOutcomeOnlyActiveFS(new SO_DelayEnemyAttackRound(values[1], values[5]));
            case 40:
                //gem random change x times
                return new CallActiveSkillFS(new ChangeRandomColumnElement(values[1], values[5], false));
            case 41:
                //drain hp less or equal to x %
                return new CallActiveSkillFS(new AddBloodAbsolute(values[5]));
            case 42:
                //turn most element gem to x
                return new CallActiveSkillFS(new ChangeMostElementGemSkill(values[1]));
            case 43:
                //remove freeze
                return new CallActiveSkillFS(new RemoveFreezeSkill());
            case 44:
                //immediate extra attack of element
                return new GenericPlayerStatusFS(
                    index: index, skillCondition: null,
                    skillOutCome: new SO_ImmediateExtraAttack(PlayerMonsterGetType.BASE_ON_ELEMENT, new int[] { values[1] }, 1, values[5] / 100f, 0f, 99999, values[2]),
                    numOfTurn: 1, id: 44);
            case 45:
                //immediate extra attack of race
                return new GenericPlayerStatusFS(
                    index: index, skillCondition: null,
                    skillOutCome: new SO_ImmediateExtraAttack(PlayerMonsterGetType.BASE_ON_RACE, new int[] { values[3] }, 1, values[5] / 100f, 0f, 99999, values[1]),
                    numOfTurn: 1, id: 45);
            case 46:
                //use own hp to damage
                return new CallActiveSkillFS(new UseHPToDamageSkill(0, values[5] / 100f, 2, false, true, 1));
            case 47:
                //use hp to full
                return new GenericPlayerStatusFS(
                    index: index, skillCondition: null,
                    skillOutCome: new SO_RecoverHpByDamage(null,
                        null, values[5] / 100f, 1000000000f,
                        false, false),
                    numOfTurn: 1, id: 47);
            default:
                return new EmptyFeverSkill();
        }
    }
}
public class EmptyFeverSkill : FeverSkill
{
    public override void Activate() { }
}

/// <summary>
/// Turn count and status id that GenericPlayerStatusFS hands to the status it registers.
/// </summary>
public abstract class PlayerStatusFeverSkill : FeverSkill
{
    protected int _numOfTurn, _id;
}

/// <summary>
/// Registers a fever status built from parallel condition and outcome arrays.
/// </summary>
public class GenericPlayerStatusFS : PlayerStatusFeverSkill
{
    public IconIndex _iconIndex;
    public SkillCondition[] _skillCondition;
    public SkillOutcome[] _skillOutcome;
    public SkillCondition _skillConditionToRemoveStatus;
    /// <summary>
    /// The 1-based gear, passed through to the status.
    /// </summary>
    public int index;

    public GenericPlayerStatusFS(int index, SkillCondition skillCondition, SkillOutcome skillOutCome, int numOfTurn, int id)
    {
        this.index = index;
        Init(new SkillCondition[] { skillCondition }, new SkillOutcome[] { skillOutCome }, numOfTurn, id);
    }

    public GenericPlayerStatusFS(int index, SkillCondition[] skillCondition, SkillOutcome[] skillOutCome, int numOfTurn, int id, SkillCondition skillConditionToRemoveStatus = null)
	{
		this.index = index;
        Init(skillCondition, skillOutCome, numOfTurn, id, skillConditionToRemoveStatus);
	}

	/// <summary>
	/// A null condition array is replaced by an all-null array of the outcomes' length, so every
	/// outcome has a matching condition slot.
	/// </summary>
	private void Init(SkillCondition[] skillCondition, SkillOutcome[] skillOutCome, int numOfTurn, int id, SkillCondition skillConditionToRemoveStatus = null)
	{
		_numOfTurn = numOfTurn;
		_id = id;
		_skillCondition = skillCondition;

		if (_skillCondition == null)
			_skillCondition = new SkillCondition[skillOutCome.Length];

		_skillOutcome = skillOutCome;
		_skillConditionToRemoveStatus = skillConditionToRemoveStatus;
	}

	/// <summary>
	/// Each call registers a new status with icon NONE, owned by LevelPlayerMonster[0], so the team
	/// list must not be empty.
	/// </summary>
	public override void Activate()
    {
        lab.AddStatusFever(new NewPlayerStatus(new int[1], IconIndex.NONE, _skillCondition, _skillOutcome,
            _numOfTurn, _id, Labyrinth.LevelPlayerMonster[0], _skillConditionToRemoveStatus, true, index), true);
    }
}

/// <summary>
/// Runs the same prebuilt active skill object on every activation, for the first level player
/// monster.
/// </summary>
public class CallActiveSkillFS : FeverSkill
{
    private ActiveSkill _activeSkill;

    public CallActiveSkillFS(ActiveSkill activeSkill)
    {
        _activeSkill = activeSkill;
    }

    public override void Activate()
    {
        _activeSkill.Activate(Labyrinth.LevelPlayerMonster[0]);
    }
}

public class CallSkillOutcomeOnlyActiveFS : FeverSkill
{
    private SkillOutcome _skillOutcome;

    public CallSkillOutcomeOnlyActiveFS(SkillOutcome skillOutcome)
    {
        _skillOutcome = skillOutcome;
    }

    /// <summary>
    /// Passes null as the first argument and false as the third, with the first level player
    /// monster between them.
    /// </summary>
    public override void Activate()
    {
        _skillOutcome.Activate(null, Labyrinth.LevelPlayerMonster[0], false);
    }
}
