/*
 * Builds, activates, saves and restores party skills that are tied to particular team monsters.
 * Activate stores the id, monster count, TeamSkill and card list, records the _team values of the
 * monsters those cards resolve to, takes _at_num from the TeamSkill, and only then runs the
 * subclass hook _Activate. Save and Load walk PlayerData.partySkills and write or read one flat
 * int array of a count and length-prefixed records; Load hands each record to every skill whose
 * id, TeamSkill data and recorded team values match. SkillInit turns a numeric id into a
 * configured instance, and the static lookups scan PlayerData.partySkills.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Subclasses must implement _Activate. They may override _Save and _Load to take part in saving,
/// _GetNewTeamIfActivate to propose a replacement team, and DeActivate or _SecondActivate, whose
/// base versions do nothing. Construction alone sets none of id, _teamSkill or _cardIDs; those
/// arrive only when Activate is called on the built instance.
/// </summary>
public abstract class PartySkill : SkillInstance
{
    /// <summary>
    /// Backing store for id. Reads and writes go through the Value property of an OBDEZA.MIntParam
    /// rather than a plain int field. The wrapper is created together with the object, so the
    /// property never dereferences a null.
    /// </summary>
    private OBDEZA.MIntParam _eid = new OBDEZA.MIntParam();
    /// <summary>
    /// Assigned by Activate, not by SkillInit, so a freshly built skill carries whatever the
    /// wrapper starts with until Activate runs. Save writes it first in each record,
    /// IsThisPartySkill compares it first when loading, and GetSkillByID and GetSkillsByID scan on
    /// it. Several entries in PlayerData.partySkills may share one id.
    /// </summary>
    public int id { get { return _eid.Value; } set { _eid.Value = value; } }

    /// <summary>
    /// Assigned in Activate and may be null there. Save reads its type and intTypeValue for every
    /// skill whose _Save returns data. IsThisPartySkill reads them as soon as the id matches. So
    /// any skill that saves state must have been activated with a non-null TeamSkill, or Save
    /// throws on it.
    /// </summary>
    public TeamSkill _teamSkill;

    /// <summary>
    /// Holds the very list passed to Activate, not a copy, because List is a reference type.
    /// Changes the caller later makes to that list are seen by DisplayPlayerFaceHint and
    /// UnDisplayPlayerFaceHint, which resolve it against the current team on every call.
    /// </summary>
    protected List<int> _cardIDs;
    /// <summary>
    /// The _team values of the monsters that GetValidPlayerMonster found for _cardIDs during
    /// Activate, in the order that call returned them. Unlike the face-hint methods, this record is
    /// never refreshed. Save writes it, and IsThisPartySkill requires ArrayLib.Match to accept it
    /// against the saved copy, so a record reloads only into a skill resolved to the same team
    /// values.
    /// </summary>
    int[] oriValidMonsterIndex;
    private OBDEZA.MIntParam _e_numActivatedMonsters = new OBDEZA.MIntParam();
    /// <summary>
    /// Stores the num argument of Activate through an OBDEZA.MIntParam, the same way id is stored.
    /// This class only writes it; reading it is left to subclasses.
    /// </summary>
    protected int _numActivatedMonsters { get { return _e_numActivatedMonsters.Value; } set { _e_numActivatedMonsters.Value = value; } }
    private OBDEZA.MFloatParam _e_at_num = new OBDEZA.MFloatParam();
    /// <summary>
    /// Filled from TeamSkill.GetAtNum in Activate when a TeamSkill is given, or set directly
    /// through SetAtNum. Like the other wrapped fields, it is held in an OBDEZA wrapper and not in
    /// a bare float.
    /// </summary>
    protected float _at_num { get { return _e_at_num.Value; } set { _e_at_num.Value = value; } }
    protected bool _limitedTimeSkill;
    /// <summary>
    /// Subclass hook that Activate calls last. By then id, _numActivatedMonsters, _teamSkill,
    /// _cardIDs and oriValidMonsterIndex are set, and so is _at_num when a TeamSkill exists, so an
    /// override can rely on all of them.
    /// </summary>
    protected abstract void _Activate();
    /// <summary>
    /// Binds a constructed skill to a party. The order of the steps matters: the team-value record
    /// needs _cardIDs stored first, and _Activate needs every field already in place.
    /// </summary>
    public void Activate(int num, List<int> cardIDs, int id, TeamSkill teamSkill)
    {
        _numActivatedMonsters = num;
        this.id = id;

        _teamSkill = teamSkill;
        _cardIDs = cardIDs;
        // The monster lookup runs once here for the length and again inside the loop for every
        // element. Each call walks _cardIDs and Labyrinth.LevelPlayerMonster in the same fixed
        // order, so the i-th element agrees across calls as long as the team does not change in
        // between. A null or empty card list gives a zero-length record, and Save later writes 0
        // for its length.
        oriValidMonsterIndex = new int[GetValidPlayerMonster(_cardIDs).Length];
        for (int i = 0; i < oriValidMonsterIndex.Length; i++)
        {
            // Only the _team value is kept, not the monster reference. Example: if the lookup
            // returns monsters whose _team values are 0 and 3, the record becomes {0, 3}, and Save
            // writes it as 2, 0, 3.
            oriValidMonsterIndex[i] = GetValidPlayerMonster(_cardIDs)[i]._team;
        }

        // Without a TeamSkill, _at_num keeps what it held before, which can be a value passed in
        // earlier through SetAtNum.
        if (_teamSkill != null)
            _at_num = teamSkill.GetAtNum();
        // Runs after the team-value record is taken, so an override that changes _cardIDs or the
        // team does not alter oriValidMonsterIndex and cannot break the later save-and-load match.
        _Activate();
    }

    /// <summary>
    /// The base version has no effect, so callers can invoke it on any skill without checking
    /// whether its type overrides it.
    /// </summary>
    public virtual void DeActivate() { }


    /// <summary>
    /// Public despite the underscore prefix. The base version does nothing, and no method in this
    /// class calls it.
    /// </summary>
    public virtual void _SecondActivate() { }

    /// <summary>
    /// Writes the state of PlayerData.partySkills into saveArray from saveArrayCounter onward,
    /// leaving the counter just past the last value written. Example: one skill with id 5, type 2,
    /// intTypeValue {3,4}, team record {0,2} and payload {7} writes 1,5,2,2,3,4,2,0,2,1,7, which is
    /// eleven ints. saveArray must have room for everything; writing past its end throws
    /// IndexOutOfRangeException partway through, with the counter already advanced.
    /// </summary>
    public static void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // This first pass only gathers payloads. Nothing is written yet, because the number of
        // skills that save must come first in the array, before any record.
        int[][] skillSaveData = new int[PlayerData.partySkills.Length][];
        int validSkillCounter = 0;
        for (int i = 0; i < skillSaveData.Length; i++)
        {
            skillSaveData[i] = PlayerData.partySkills[i]._Save();
            // A null payload, which the base _Save returns, means the skill gets no record at all,
            // not even its id. An empty non-null array still counts and produces a full record
            // with a zero payload length.
            if (skillSaveData[i] != null)
                validSkillCounter++;
        }

        // Load reads this number first and loops that many times, so it must equal the number of
        // records written after it.
        saveArray[saveArrayCounter++] = validSkillCounter;

        for (int i = 0; i < skillSaveData.Length; i++)
        {
            // Skipped skills leave no gap, so record positions in saveArray do not line up with
            // indices in PlayerData.partySkills. This is why Load matches records by their content
            // and not by their position.
            if (skillSaveData[i] == null) continue;
            saveArray[saveArrayCounter++] = PlayerData.partySkills[i].id; // 1) id

            // 2) conditionId (TeamSkill)
            // 3) TeamSkill.intTypeValue[]
            // 4) monsterIndex
            saveArray[saveArrayCounter++] = (int)PlayerData.partySkills[i]._teamSkill.type;
            // Each array is written as its length followed by its values, which is how Load knows
            // how many ints to read back for it.
            saveArray[saveArrayCounter++] = PlayerData.partySkills[i]._teamSkill.intTypeValue.Length;
            for (int j = 0; j < PlayerData.partySkills[i]._teamSkill.intTypeValue.Length; j++)
            {
                saveArray[saveArrayCounter++] = PlayerData.partySkills[i]._teamSkill.intTypeValue[j];
            }
            // The team-value record gets its own length prefix. A skill activated with no matching
            // monsters writes 0 here and nothing after it.
            saveArray[saveArrayCounter++] = PlayerData.partySkills[i].oriValidMonsterIndex.Length;
            for (int j = 0; j < PlayerData.partySkills[i].oriValidMonsterIndex.Length; j++)
            {
                saveArray[saveArrayCounter++] = PlayerData.partySkills[i].oriValidMonsterIndex[j];
            }
            // The subclass payload comes last in the record, so _Load receives exactly the ints
            // its own _Save produced, in the same order.
            saveArray[saveArrayCounter++] = skillSaveData[i].Length;
            for (int j = 0; j < skillSaveData[i].Length; j++)
            {
                saveArray[saveArrayCounter++] = skillSaveData[i][j];
            }
        }
    }

    /// <summary>
    /// Reads records in the exact order Save wrote them, advancing saveArrayCounter past each value
    /// and leaving it after the last record so a caller can keep reading what follows. It creates
    /// no skills: PlayerData.partySkills must already hold activated skills for the records to land
    /// anywhere.
    /// </summary>
    public static void Load(int[] saveArray, ref int saveArrayCounter)
    {
        // A zero count reads nothing further and leaves every skill untouched.
        int count = saveArray[saveArrayCounter++];
        for (int i = 0; i < count; i++)
        {
            int id = saveArray[saveArrayCounter++];
            // The TeamSkill type as Save cast it to int; IsThisPartySkill applies the same cast
            // before comparing.
            int conditionId = saveArray[saveArrayCounter++];
            // Every array is allocated at its stored length and then filled. A wrong length would
            // shift every later read, both in this record and in all records after it.
            int[] typeValues = new int[saveArray[saveArrayCounter++]];
            for (int j = 0; j < typeValues.Length; j++)
            {
                typeValues[j] = saveArray[saveArrayCounter++];
            }
            int[] monsterIndex = new int[saveArray[saveArrayCounter++]];
            for (int j = 0; j < monsterIndex.Length; j++)
            {
                monsterIndex[j] = saveArray[saveArrayCounter++];
            }
            // The subclass payload. Its length prefix lets Load step over it without knowing which
            // subclass wrote it.
            int[] fields = new int[saveArray[saveArrayCounter++]];
            for (int j = 0; j < fields.Length; j++)
            {
                fields[j] = saveArray[saveArrayCounter++];
            }
            // Every skill that matches receives the same fields array object, so an override that
            // modifies it changes what later matching skills see. If no skill matches, the record
            // is still fully consumed and then dropped, which keeps the counter aligned for the
            // next record.
            for (int j = 0; j < PlayerData.partySkills.Length; j++)
            {
                if (PlayerData.partySkills[j].IsThisPartySkill(id, conditionId, typeValues, monsterIndex))
                    PlayerData.partySkills[j]._Load(fields);
            }
        }
    }

    /// <summary>
    /// Decides whether a saved record belongs to this skill by comparing, in order, the id, the
    /// TeamSkill type, the TeamSkill intTypeValue and the activation team values. The id test comes
    /// first and returns early, so _teamSkill is only read on skills whose id already matches.
    /// </summary>
    private bool IsThisPartySkill(int inSkillId, int inConditionId, int[] inTypeVal, int[] inMonsterIndex)
    {
        if (inSkillId != id) return false;
        if (inConditionId != (int)_teamSkill.type) return false;
        if (!ArrayLib.Match(inTypeVal, _teamSkill.intTypeValue)) return false;
        // Because the team-value record takes part in matching, two skills with the same id and
        // TeamSkill but activated over different team slots each get back only their own record.
        if (!ArrayLib.Match(oriValidMonsterIndex, inMonsterIndex)) return false;
        return true;
    }

    /// <summary>
    /// The default keeps a skill out of saving. An override that returns any array, even an empty
    /// one, makes Save write a record for it.
    /// </summary>
    protected virtual int[] _Save()
    {
        return null;
    }

    /// <summary>
    /// Receives the payload that this skill's _Save wrote. The base version ignores it, in line
    /// with the null that the base _Save returns.
    /// </summary>
    protected virtual void _Load(int[] saveArray)
    {

    }

    /// <summary>
    /// Builds a new, configured instance for a party-skill id, a fresh object on each call. Ids 366
    /// to 368 and 555 have no case label, so like 0 they fall to the default. Several different ids
    /// build identical configurations, so the id later passed to Activate is what tells them apart
    /// in Save, Load and the lookups.
    /// </summary>
    public static PartySkill SkillInit(int id)
    {
        switch (id)
        {
            // The default label shares this case, so any id not listed below, including negative
            // ids and ids above the highest label, returns an EmptyPartySkill. Case 457 returns
            // the same type explicitly.
            case 0: default: return new EmptyPartySkill();
            // Ids 1 to 4 use four AddID...TeamSkill types that share one five-number argument
            // shape; only the type and the numbers differ.
            case 1: return new AddIDRecoverTeamSkill(1, 1.3f, 1.4f, 1.5f, 1);
            case 2: return new AddIDAttackTeamSkill(1, 1.3f, 1.4f, 1.5f, 1);
            case 3: return new AddIDHPTeamSkill(1, 1.3f, 1.4f, 1.5f, 1);
            case 4: return new AddIDCriticalHitTeamSkill(0, 0.15f, 0.2f, 0.25f, 0);
            // Ids 5, 6, 12 and 32 all build AddAttackToNonLeader and differ only in the single
            // number passed to it.
            case 5: return new AddAttackToNonLeader(5);
            case 6: return new AddAttackToNonLeader(10);
            // Value is read from the FloatBaseOnNumCombo while this case runs. That result, not
            // the FloatBaseOnNumCombo object, is what SO_IncreaseAbility receives. Case 305 does
            // the same, while case 470 passes the object itself.
            case 7: return new GenericPartySkill_V4(null, new SO_IncreaseAbility(PlayerMonsterGetType.LEADER_AND_HELPER, null, new FloatBaseOnNumCombo(true, true, new float[] { 1, 1, 1, 1, 1, 1, 1, 1, 2 }).Value, 1, 1));
            case 8: return new IncreaseChanceOfDropElementPS(3, 4);
            case 9: return new IgnoreAttackPS(0, 0.05f, 0.1f, 0.15f, 0.2f);
            // Ids 10 and 16 build the identical configuration AddAttackToAllTeamSkill(2); only the
            // id given to Activate distinguishes them.
            case 10: return new AddAttackToAllTeamSkill(2);
            // Ids 11 and 14 share IncreaseAttackWhenLowHPPS with different five-value sets. In id
            // 14 the last two values are equal, both 2.
            case 11: return new IncreaseAttackWhenLowHPPS(1, 2, 2.5f, 3, 3.5f);
            case 12: return new AddAttackToNonLeader(15);
            case 13: return new AddIDAttackCriticalHPPS(3, 2, true);
            case 14: return new IncreaseAttackWhenLowHPPS(1, 1.5f, 1.75f, 2, 2);
            // Ids 15, 17 and 195 differ only in the single float passed to IncreaseLv2GemEffectPS,
            // which is 0.05, 0.1 and 0.15.
            case 15: return new IncreaseLv2GemEffectPS(0.05f);
            case 16: return new AddAttackToAllTeamSkill(2);
            case 17: return new IncreaseLv2GemEffectPS(0.1f);
            case 18: return new AddAttackToAllTeamSkill(1.5f);
            case 19: return new IncreaseChanceOfDropElementPS(4, 4);
            case 20: return new ReduceCDRoundToNonLeaderPS(1);
            case 21: return new ChangeToLeaderElementPS(false);
            // Ids 22 to 24 pass one number five times, unlike ids 1 to 4, where the five values
            // differ.
            case 22: return new AddIDAttackTeamSkill(1.5f, 1.5f, 1.5f, 1.5f, 1.5f);
            case 23: return new AddIDAttackTeamSkill(2, 2, 2, 2, 2);
            case 24: return new AddIDAttackTeamSkill(1.3f, 1.3f, 1.3f, 1.3f, 1.3f);
            // Ids 25, 28 and 29 share CanSurviveWhenHPOverTS with one float each. Id 284 calls a
            // three-argument overload of the same type.
            case 25: return new CanSurviveWhenHPOverTS(0.7f);
            case 26: return new RecoverAttackTS(1);
            case 27: return new RecoverAttackTS(1, true);
            case 28: return new CanSurviveWhenHPOverTS(0.5f);
            case 29: return new CanSurviveWhenHPOverTS(1);
            case 30: return new DuckResetCDPS();
            case 31: return new leadersElement100();
            case 32: return new AddAttackToNonLeader(8);
            case 33: return new AddAttackToRace(new int[] { 1 }, new int[] { 8 });
            // Every ChangeASID_TS call in this switch passes two int arrays of equal length, from
            // one entry each up to ten each in case 441. Some calls add a trailing bool, and case
            // 526 also adds a condition object.
            case 34: return new ChangeASID_TS(new int[] { 46 }, new int[] { 1 });
            case 35: return new ChangeASID_TS(new int[] { 253, 254, 255, 256, 257 }, new int[] { 379, 380, 381, 382, 383 });
            case 36: return new ChangeASID_TS(new int[] { 374 }, new int[] { 387 });
            case 37: return new AddAttackToMultiAttackAS_TS(2.5f);
            case 38: return new ReducePlayerDamage_TS(0.1f);
            case 39: return new ReducePlayerDamage_TS(0.05f);
            case 40: return new ChangeASID_TS(new int[] { 413, 414, 415, 416, 417 }, new int[] { 401, 402, 403, 404, 405 });
            case 41: return new ChangeOdinElement2PS();
            case 42: return new ChangeOdinElement3PS();
            case 43: return new ChangeElementForMonsterID();
            // Ids 44 to 48 vary the first three numbers of AddExtraCombo_TS. Ids 45 to 47 share
            // 99999999 as the first argument and step the second through 50, 60 and 70. Id 478
            // repeats id 48 with 70 in place of 50.
            case 44: return new AddExtraCombo_TS(10, 100, -1, true);
            case 45: return new AddExtraCombo_TS(99999999, 50, -1, true);
            case 46: return new AddExtraCombo_TS(99999999, 60, -1, true);
            case 47: return new AddExtraCombo_TS(99999999, 70, -1, true);
            case 48: return new AddExtraCombo_TS(10, 100, 50, true);
            case 49: return new AddComboRateIfBelowCombo_TS(10, 0.25f);
            case 50: return new RemoveHeartGemMustDropGem_TS(3, 1);
            case 51: return new RemoveHeartGemMustDropGem_TS(3, 2);
            case 52: return new RemoveOppositeGemMustDropGem_TS(3, 1);
            case 53: return new AugmentComboEffectPS(0.25f);
            case 54: return new IgnoreAllEnemyDefeceForAll_TS();
            case 55: return new IgnoreAllEnemyDefece_TS();
            case 56: return new ExtraFullAttackBasedOnEnemyHP_TS(1);
            // Ids 57 and 236 to 239 build CopyAttack_TS with 0 to 4 in turn.
            case 57: return new CopyAttack_TS(0);
            // Ids 58 and 152 use the same type and the same two arrays and differ only in the two
            // trailing floats, 0.1/0.5 versus 0.25/1.
            case 58: return new Element1AlsoActAsElement2BaseOnNum_TS(new int[] { 6 }, new int[] { 1, 2, 3, 4, 5 }, 0.1f, 0.5f);
            // Ids 59 to 66 pair a one-element source array with a one-element target array and a
            // third argument of 1 or 0.5. Later ids repeat some of these shapes; for example, 361
            // to 363 build exactly what 97 to 99 build.
            case 59: return new Element1AlsoActAsElement2_TS(new int[] { 6 }, new int[] { 4 }, 1f);
            case 60: return new Element1AlsoActAsElement2_TS(new int[] { 6 }, new int[] { 5 }, 1f);
            case 61: return new Element1AlsoActAsElement2_TS(new int[] { 6 }, new int[] { 4 }, 0.5f);
            case 62: return new Element1AlsoActAsElement2_TS(new int[] { 6 }, new int[] { 5 }, 0.5f);
            case 63: return new Element1AlsoActAsElement2_TS(new int[] { 4 }, new int[] { 5 }, 1f);
            case 64: return new Element1AlsoActAsElement2_TS(new int[] { 4 }, new int[] { 5 }, 0.5f);
            case 65: return new Element1AlsoActAsElement2_TS(new int[] { 5 }, new int[] { 4 }, 1f);
            case 66: return new Element1AlsoActAsElement2_TS(new int[] { 5 }, new int[] { 4 }, 0.5f);
            // Ids 67 to 71 pass one-element arrays holding 1 to 5, all with 1.5. Ids 87 and 88
            // pass all five values in one array, with 5 and 6.
            case 67: return new AddElementAttackToAllTeamSkill(new int[] { 1 }, 1.5f);
            case 68: return new AddElementAttackToAllTeamSkill(new int[] { 2 }, 1.5f);
            case 69: return new AddElementAttackToAllTeamSkill(new int[] { 3 }, 1.5f);
            case 70: return new AddElementAttackToAllTeamSkill(new int[] { 4 }, 1.5f);
            case 71: return new AddElementAttackToAllTeamSkill(new int[] { 5 }, 1.5f);
            case 72: return new ReduceCD_TS(7);
            case 73: return new AddMonsterIDAttackTeamSkill(2, 2, 2, 2, 2);
            // Every ChangePassiveSkill_TS call in this switch passes two arrays of equal length.
            // Some target arrays repeat one value, as in case 243, so several source values can
            // share one target.
            case 74: return new ChangePassiveSkill_TS(new int[] { 516, 518, 521, 517 }, new int[] { 559, 560, 561, 562 });
            // Ids 75, 429, 527 and 587 build the same SELF-targeted SO_ImmediateExtraAttack. They
            // differ only in the fourth argument (0.1 or 0.5) and the seventh (-1, 5, 4, 3). Id 80
            // and id 492 change further arguments.
            case 75: return new GenericPartySkill_V4(new SkillOutcome[] { new SO_ImmediateExtraAttack(PlayerMonsterGetType.SELF, null, 1, 0.1f, 0, 99999, -1, -1, -1, 0) }, true, 0);
            case 76: return new AddDamageWhenKill(2, 0.05f, 2.5f, new int[] { 4, 5 });
            case 77: return new ChangePassiveSkill_TS(new int[] { 574 }, new int[] { 577 });
            case 78: return new ChangeASID_TS(new int[] { 340 }, new int[] { 779 });
            case 79: return new ChangePassiveSkill_TS(new int[] { 100, 106, 112, 118, 124 }, new int[] { 603, 604, 605, 606, 607 });
            case 80: return new GenericPartySkill_V4(new SkillOutcome[] { new SO_ImmediateExtraAttack(PlayerMonsterGetType.SELF, null, 1, 0.1f, 1.5f, 1, -1, -1, -1, 0) }, true, 0);
            case 81: return new ChangePassiveSkill_TS(new int[] { 575 }, new int[] { 578 });
            case 82: return new ChangePassiveSkill_TS(new int[] { 576 }, new int[] { 579 });
            case 83: return new ReduceCD_TS(4);
            case 84: return new AddIDAbilityTeamSkill(1.3f, 1.3f, 1.3f);
            case 85: return new AddAttackToAllTeamSkill(5);
            case 86: return new ReduceCD_TS(2);
            case 87: return new AddElementAttackToAllTeamSkill(new int[] { 1, 2, 3, 4, 5 }, 5);
            case 88: return new AddElementAttackToAllTeamSkill(new int[] { 1, 2, 3, 4, 5 }, 6);
            // Ids 21 and 89 differ only in the bool passed to ChangeToLeaderElementPS; id 434
            // repeats id 21 exactly.
            case 89: return new ChangeToLeaderElementPS(true);
            case 90: return new ChangePassiveSkill_TS(new int[] { 647 }, new int[] { 648 });
            case 91: return new ChangePassiveSkill_TS(new int[] { 647 }, new int[] { 649 });
            case 92: return new ChangePassiveSkill_TS(new int[] { 647 }, new int[] { 650 });
            case 93: return new ActivatePassiveSkill_TS(1);
            case 94: return new ChangePassiveSkill_TS(new int[] { 654 }, new int[] { 655 });
            case 95: return new ChangePassiveSkill_TS(new int[] { 654 }, new int[] { 656 });
            case 96: return new ChangePassiveSkill_TS(new int[] { 654 }, new int[] { 657 });
            case 97: return new Element1AlsoActAsElement2_TS(new int[] { 6 }, new int[] { 1 }, 0.5f);
            case 98: return new Element1AlsoActAsElement2_TS(new int[] { 6 }, new int[] { 2 }, 0.5f);
            case 99: return new Element1AlsoActAsElement2_TS(new int[] { 6 }, new int[] { 3 }, 0.5f);
            case 100: return new ChangePassiveSkill_TS(new int[] { 150 }, new int[] { 669 });
            case 101: return new ChangeASID_TS(new int[] { 188, 189, 1842 }, new int[] { 886, 887, 1843 });
            // Ids 102 to 104 wrap two SC_ActualErasedElement checks in SC_Multi, with the extra
            // true flag on the first check. The element array given to SO_IncreaseAbility repeats
            // that first check's number.
            case 102: return new GenericPartySkill_V4(new SC_Multi(new SkillCondition[] { new SC_ActualErasedElement(2, true), new SC_ActualErasedElement(5) }), new SO_IncreaseAbility(PlayerMonsterGetType.BASE_ON_ELEMENT, new int[] { 2 }, 1.5f), false, 1);
            case 103: return new GenericPartySkill_V4(new SC_Multi(new SkillCondition[] { new SC_ActualErasedElement(4, true), new SC_ActualErasedElement(2) }), new SO_IncreaseAbility(PlayerMonsterGetType.BASE_ON_ELEMENT, new int[] { 4 }, 1.5f), false, 1);
            case 104: return new GenericPartySkill_V4(new SC_Multi(new SkillCondition[] { new SC_ActualErasedElement(1, true), new SC_ActualErasedElement(3) }), new SO_IncreaseAbility(PlayerMonsterGetType.BASE_ON_ELEMENT, new int[] { 1 }, 1.5f), false, 1);
            case 105: return new GenericPartySkill_V4(null, new SO_IncreaseAbilityV2(PlayerMonsterGetType.WHOLE_TEAM, null, new FloatBaseOnNumErasedColumn(new float[] { 1, 1, 1.1f, 1.2f, 1.3f, 1.4f, 1.5f }, null, true, false, 4)));
            case 106: return new ChangePassiveSkill_TS(new int[] { 673, 674, 675, 676, 677 }, new int[] { 691, 692, 693, 694, 695 });
            case 107: return new GenericPartySkill_V4(new SkillOutcome[] { new SO_Parry(1, -1, -1, true, 1) }, true, 0);
            case 108: return new ChangeElementForMonsterID();
            case 109: return new RecoverAttackTS(2, true);
            case 110: return new ChangePassiveSkill_TS(new int[] { 574 }, new int[] { 727 });
            case 111: return new ChangePassiveSkill_TS(new int[] { 575 }, new int[] { 728 });
            case 112: return new ChangePassiveSkill_TS(new int[] { 576 }, new int[] { 729 });
            case 113: return new ChangePassiveSkill_TS(new int[] { 574 }, new int[] { 730 });
            case 114: return new ChangePassiveSkill_TS(new int[] { 575 }, new int[] { 731 });
            case 115: return new ChangePassiveSkill_TS(new int[] { 576 }, new int[] { 732 });
            case 116: return new ChangePassiveSkill_TS(new int[] { 574 }, new int[] { 752 });
            case 117: return new ChangePassiveSkill_TS(new int[] { 575 }, new int[] { 753 });
            case 118: return new ChangePassiveSkill_TS(new int[] { 576 }, new int[] { 754 });
            case 119: return new ChangePassiveSkill_TS(new int[] { 574 }, new int[] { 755 });
            case 120: return new ChangePassiveSkill_TS(new int[] { 575 }, new int[] { 756 });
            case 121: return new ChangePassiveSkill_TS(new int[] { 576 }, new int[] { 757 });
            case 122: return new AddIDAbilityTeamSkill(1.2f, 1.2f, 1.2f);
            // Ids 123 to 127 put the varying number first and 0 second. Ids 151, 358 and 539 put 0
            // first instead, and 358 and 539 build identical skills.
            case 123: return new ChangeElementTS(1, 0);
            case 124: return new ChangeElementTS(2, 0);
            case 125: return new ChangeElementTS(3, 0);
            case 126: return new ChangeElementTS(4, 0);
            case 127: return new ChangeElementTS(5, 0);
            case 128: return new ChangeTo1stMonsterElementTS(true, true);
            case 129: return new UseActiveSkillToIncreaseAbilityTS(1.5f);
            case 130: return new ChangePassiveSkill_TS(new int[] { 758 }, new int[] { 759 });
            case 131: return new ChangePassiveSkill_TS(new int[] { 758 }, new int[] { 786 });
            case 132: return new ChangePassiveSkill_TS(new int[] { 758 }, new int[] { 787 });
            case 133: return new PaladinKingTeamTS(0.5f);
            // In ids 134 to 138, the array lists the values 1 to 5 other than the second argument.
            // Each array together with its companion number therefore covers 1 to 5 exactly once.
            case 134: return new MustDropGemTS(new int[] { 2, 3, 4, 5 }, 1);
            case 135: return new MustDropGemTS(new int[] { 1, 3, 4, 5 }, 2);
            case 136: return new MustDropGemTS(new int[] { 1, 2, 4, 5 }, 3);
            case 137: return new MustDropGemTS(new int[] { 1, 2, 3, 5 }, 4);
            case 138: return new MustDropGemTS(new int[] { 1, 2, 3, 4 }, 5);
            // Ids 139 to 141 and 142 to 144 step the first three bools through (true,false),
            // (false,true) and (true,true), once with IncreaseAbilityTS and once with
            // AddIDAbilityTeamSkill. Ids 146 to 148, and again 190 to 192, repeat the
            // AddIDAbilityTeamSkill set without the GetPlayersObj argument.
            case 139: return new IncreaseAbilityTS(true, false, false, new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM));
            case 140: return new IncreaseAbilityTS(false, true, false, new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM));
            case 141: return new IncreaseAbilityTS(true, true, false, new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM));
            case 142: return new AddIDAbilityTeamSkill(true, false, false, new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM));
            case 143: return new AddIDAbilityTeamSkill(false, true, false, new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM));
            case 144: return new AddIDAbilityTeamSkill(true, true, false, new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM));

            // ReduceCD_TS appears with one int (72, 83, 86), with an int, a bool and optional
            // target arguments (145, 149, 409, 488, 564), and with a FloatBase... object first
            // (540, 598, 618). Ids 149 and 193 are identical, as are the pairs 72/314, 83/313 and
            // 86/312.
            case 145: return new ReduceCD_TS(0, true, new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM));
            case 146: return new AddIDAbilityTeamSkill(true, false, false);
            case 147: return new AddIDAbilityTeamSkill(false, true, false);
            case 148: return new AddIDAbilityTeamSkill(true, true, false);
            case 149: return new ReduceCD_TS(0, true);
            case 150: return new ReduceCDMax_TS();
            case 151: return new ChangeElementTS(0, 1);
            case 152: return new Element1AlsoActAsElement2BaseOnNum_TS(new int[] { 6 }, new int[] { 1, 2, 3, 4, 5 }, 0.25f, 1);
            // Ids 153 to 189 come in blocks of five, with the first argument running 1 to 5.
            // Between blocks only the fourth bool and the fifth number change (-1, 0, 0, 1, 1, 2,
            // 3). Ids 168 and 184 break the run with IncreaseAbilityTS.
            case 153: return new MustDropGemTS(1, false, true, false, -1, 0.5f, 9999);
            case 154: return new MustDropGemTS(2, false, true, false, -1, 0.5f, 9999);
            case 155: return new MustDropGemTS(3, false, true, false, -1, 0.5f, 9999);
            case 156: return new MustDropGemTS(4, false, true, false, -1, 0.5f, 9999);
            case 157: return new MustDropGemTS(5, false, true, false, -1, 0.5f, 9999);
            case 158: return new MustDropGemTS(1, false, true, false, 0, 0.5f, 9999);
            case 159: return new MustDropGemTS(2, false, true, false, 0, 0.5f, 9999);
            case 160: return new MustDropGemTS(3, false, true, false, 0, 0.5f, 9999);
            case 161: return new MustDropGemTS(4, false, true, false, 0, 0.5f, 9999);
            case 162: return new MustDropGemTS(5, false, true, false, 0, 0.5f, 9999);
            case 163: return new MustDropGemTS(1, false, true, true, 0, 0.5f, 9999);
            case 164: return new MustDropGemTS(2, false, true, true, 0, 0.5f, 9999);
            case 165: return new MustDropGemTS(3, false, true, true, 0, 0.5f, 9999);
            case 166: return new MustDropGemTS(4, false, true, true, 0, 0.5f, 9999);
            case 167: return new MustDropGemTS(5, false, true, true, 0, 0.5f, 9999);
            case 168: return new IncreaseAbilityTS(1, new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM));
            case 169: return new MustDropGemTS(1, false, true, false, 1, 0.5f, 9999);
            case 170: return new MustDropGemTS(2, false, true, false, 1, 0.5f, 9999);
            case 171: return new MustDropGemTS(3, false, true, false, 1, 0.5f, 9999);
            case 172: return new MustDropGemTS(4, false, true, false, 1, 0.5f, 9999);
            case 173: return new MustDropGemTS(5, false, true, false, 1, 0.5f, 9999);
            case 174: return new MustDropGemTS(1, false, true, true, 1, 0.5f, 9999);
            case 175: return new MustDropGemTS(2, false, true, true, 1, 0.5f, 9999);
            case 176: return new MustDropGemTS(3, false, true, true, 1, 0.5f, 9999);
            case 177: return new MustDropGemTS(4, false, true, true, 1, 0.5f, 9999);
            case 178: return new MustDropGemTS(5, false, true, true, 1, 0.5f, 9999);
            case 179: return new MustDropGemTS(1, false, true, true, 2, 0.5f, 9999);
            case 180: return new MustDropGemTS(2, false, true, true, 2, 0.5f, 9999);
            case 181: return new MustDropGemTS(3, false, true, true, 2, 0.5f, 9999);
            case 182: return new MustDropGemTS(4, false, true, true, 2, 0.5f, 9999);
            case 183: return new MustDropGemTS(5, false, true, true, 2, 0.5f, 9999);
            case 184: return new IncreaseAbilityTS(2, new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM));
            case 185: return new MustDropGemTS(1, false, true, true, 3, 0.5f, 9999);
            case 186: return new MustDropGemTS(2, false, true, true, 3, 0.5f, 9999);
            case 187: return new MustDropGemTS(3, false, true, true, 3, 0.5f, 9999);
            case 188: return new MustDropGemTS(4, false, true, true, 3, 0.5f, 9999);
            case 189: return new MustDropGemTS(5, false, true, true, 3, 0.5f, 9999);
            case 190: return new AddIDAbilityTeamSkill(true, false, false);
            case 191: return new AddIDAbilityTeamSkill(false, true, false);
            case 192: return new AddIDAbilityTeamSkill(true, true, false);
            case 193: return new ReduceCD_TS(0, true);
            // Here ReduceTotalCD names the type built with new, because a name after new is looked
            // up only among types. The protected ReduceTotalCD method at the end of this class is
            // a different member. Ids 194, 198, 199, 221, 222, 242, 417 and 595 vary its int and
            // bools.
            case 194: return new ReduceTotalCD(1, false);
            case 195: return new IncreaseLv2GemEffectPS(0.15f);
            case 196: return new ChangePassiveSkill_TS(new int[] { 603, 604, 605, 606, 607 }, new int[] { 821, 822, 823, 824, 825 });
            case 197: return new ChangePassiveSkill_TS(new int[] { 603, 604, 605, 606, 607 }, new int[] { 826, 827, 828, 829, 830 });
            case 198: return new ReduceTotalCD(2, true, true);
            case 199: return new ReduceTotalCD(1, false, false, 1);
            // Ids 200 to 211 give each of 1, 2 and 3 four strengths in the order 2.25, 3, 5, 6.
            // Ids 223 to 234 do the same with 4, 4.5, 8, 9.
            case 200: return new AddElementAttackToAllTeamSkill(new int[] { 1 }, 2.25f);
            case 201: return new AddElementAttackToAllTeamSkill(new int[] { 1 }, 3);
            case 202: return new AddElementAttackToAllTeamSkill(new int[] { 1 }, 5);
            case 203: return new AddElementAttackToAllTeamSkill(new int[] { 1 }, 6);
            case 204: return new AddElementAttackToAllTeamSkill(new int[] { 2 }, 2.25f);
            case 205: return new AddElementAttackToAllTeamSkill(new int[] { 2 }, 3);
            case 206: return new AddElementAttackToAllTeamSkill(new int[] { 2 }, 5);
            case 207: return new AddElementAttackToAllTeamSkill(new int[] { 2 }, 6);
            case 208: return new AddElementAttackToAllTeamSkill(new int[] { 3 }, 2.25f);
            case 209: return new AddElementAttackToAllTeamSkill(new int[] { 3 }, 3);
            case 210: return new AddElementAttackToAllTeamSkill(new int[] { 3 }, 5);
            case 211: return new AddElementAttackToAllTeamSkill(new int[] { 3 }, 6);
            // Ids 212 to 217 cover every ordered pair of distinct values from 1 to 3, each in
            // one-element arrays and with no third argument.
            case 212: return new Element1AlsoActAsElement2_TS(new int[] { 1 }, new int[] { 2 });
            case 213: return new Element1AlsoActAsElement2_TS(new int[] { 1 }, new int[] { 3 });
            case 214: return new Element1AlsoActAsElement2_TS(new int[] { 2 }, new int[] { 1 });
            case 215: return new Element1AlsoActAsElement2_TS(new int[] { 2 }, new int[] { 3 });
            case 216: return new Element1AlsoActAsElement2_TS(new int[] { 3 }, new int[] { 1 });
            case 217: return new Element1AlsoActAsElement2_TS(new int[] { 3 }, new int[] { 2 });
            case 218: return new ChangePassiveSkill_TS(new int[] { 574 }, new int[] { 878 });
            case 219: return new ChangePassiveSkill_TS(new int[] { 575 }, new int[] { 879 });
            case 220: return new ChangePassiveSkill_TS(new int[] { 576 }, new int[] { 880 });
            case 221: return new ReduceTotalCD(4, false, false);
            case 222: return new ReduceTotalCD(4, true, true);

            case 223: return new AddElementAttackToAllTeamSkill(new int[] { 1 }, 4);
            case 224: return new AddElementAttackToAllTeamSkill(new int[] { 1 }, 4.5f);
            case 225: return new AddElementAttackToAllTeamSkill(new int[] { 1 }, 8);
            case 226: return new AddElementAttackToAllTeamSkill(new int[] { 1 }, 9);
            case 227: return new AddElementAttackToAllTeamSkill(new int[] { 2 }, 4);
            case 228: return new AddElementAttackToAllTeamSkill(new int[] { 2 }, 4.5f);
            case 229: return new AddElementAttackToAllTeamSkill(new int[] { 2 }, 8);
            case 230: return new AddElementAttackToAllTeamSkill(new int[] { 2 }, 9);
            case 231: return new AddElementAttackToAllTeamSkill(new int[] { 3 }, 4);
            case 232: return new AddElementAttackToAllTeamSkill(new int[] { 3 }, 4.5f);
            case 233: return new AddElementAttackToAllTeamSkill(new int[] { 3 }, 8);
            case 234: return new AddElementAttackToAllTeamSkill(new int[] { 3 }, 9);

            case 235: return new AddIDAbilityTeamSkill(1, 1, 1.3f);
            // Continues case 57's CopyAttack_TS series with 1 to 4.
            case 236: return new CopyAttack_TS(1);
            case 237: return new CopyAttack_TS(2);
            case 238: return new CopyAttack_TS(3);
            case 239: return new CopyAttack_TS(4);
            case 240: return new AddIDAbilityTeamSkill(1, 4, 1);
            case 241: return new AddIDAbilityTeamSkill(1, 1, 1.2f);
            case 242: return new ReduceTotalCD(3, false, false);
            case 243: return new ChangePassiveSkill_TS(new int[] { 709, 884 }, new int[] { 885, 885 });
            case 244: return new ChangePassiveSkill_TS(new int[] { 889, 890, 891, 892 }, new int[] { 886, 886, 886, 886 });
            case 245: return new ChangePassiveSkill_TS(new int[] { 889, 890, 891, 892, 895 }, new int[] { 894, 894, 894, 894, 894 });
            case 246: return new ChangePassiveSkill_TS(new int[] { 889, 890, 891, 892 }, new int[] { 888, 888, 888, 888 });
            case 247: return new ChangePassiveSkill_TS(new int[] { 709, 884 }, new int[] { 939, 939 });
            case 248: return new ChangePassiveSkill_TS(new int[] { 709, 884 }, new int[] { 940, 940 });
            case 249: return new ChangePassiveSkill_TS(new int[] { 709, 884 }, new int[] { 941, 941 });
            case 250: return new ChangePassiveSkill_TS(new int[] { 709, 884 }, new int[] { 942, 942 });
            case 251: return new ChangePassiveSkill_TS(new int[] { 709, 884 }, new int[] { 943, 943 });
            case 252: return new ChangePassiveSkill_TS(new int[] { 709, 884 }, new int[] { 944, 944 });
            case 253: return new ChangePassiveSkill_TS(new int[] { 709, 884 }, new int[] { 945, 945 });
            case 254: return new Element1AlsoActAsElement2_TS(new int[] { 6 }, new int[] { 1, 2, 3, 4, 5 });
            case 255: return new AugmentComboEffectPS(0.25f);
            case 256: return new AddAttackToAllTeamSkill(3);
            case 257: return new AddElementAttackToAllTeamSkill(new[] { 4 }, 1.5f);
            // In ids 258 to 262, the third argument equals the 1-based position of the single 1 in
            // the second array; for example, {3,1,3,3,3,2} goes with 2 in id 259. Ids 263 to 267
            // repeat the arrays and put an SC_AteNumColor object in place of the last number.
            case 258: return new GenericPartySkill(new SO_EndRoundChangeGemElement(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 1, 3, 3, 3, 3, 2 }, 1, 3));
            case 259: return new GenericPartySkill(new SO_EndRoundChangeGemElement(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 3, 1, 3, 3, 3, 2 }, 2, 3));
            case 260: return new GenericPartySkill(new SO_EndRoundChangeGemElement(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 3, 3, 1, 3, 3, 2 }, 3, 3));
            case 261: return new GenericPartySkill(new SO_EndRoundChangeGemElement(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 3, 3, 3, 1, 3, 2 }, 4, 3));
            case 262: return new GenericPartySkill(new SO_EndRoundChangeGemElement(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 3, 3, 3, 3, 1, 2 }, 5, 3));
            case 263: return new GenericPartySkill(new SO_EndRoundChangeGemElement(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 1, 3, 3, 3, 3, 2 }, 1, new SC_AteNumColor(10, false, true, false)));
            case 264: return new GenericPartySkill(new SO_EndRoundChangeGemElement(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 3, 1, 3, 3, 3, 2 }, 2, new SC_AteNumColor(10, false, true, false)));
            case 265: return new GenericPartySkill(new SO_EndRoundChangeGemElement(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 3, 3, 1, 3, 3, 2 }, 3, new SC_AteNumColor(10, false, true, false)));
            case 266: return new GenericPartySkill(new SO_EndRoundChangeGemElement(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 3, 3, 3, 1, 3, 2 }, 4, new SC_AteNumColor(10, false, true, false)));
            case 267: return new GenericPartySkill(new SO_EndRoundChangeGemElement(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 3, 3, 3, 3, 1, 2 }, 5, new SC_AteNumColor(10, false, true, false)));
            // Ids 268 to 272 keep the first array and the SC_AteGemElemnt number equal, running 1
            // to 5. The four-entry int array and the four-entry float array have the same length.
            case 268: return new AddElementAttackByGem(new int[] { 1 }, new int[] { 5, 6, 7, 8 }, new float[] { 1.05f, 1.10f, 1.15f, 1.20f }, new SC_AteGemElemnt(10, 1));
            case 269: return new AddElementAttackByGem(new int[] { 2 }, new int[] { 5, 6, 7, 8 }, new float[] { 1.05f, 1.10f, 1.15f, 1.20f }, new SC_AteGemElemnt(10, 2));
            case 270: return new AddElementAttackByGem(new int[] { 3 }, new int[] { 5, 6, 7, 8 }, new float[] { 1.05f, 1.10f, 1.15f, 1.20f }, new SC_AteGemElemnt(10, 3));
            case 271: return new AddElementAttackByGem(new int[] { 4 }, new int[] { 5, 6, 7, 8 }, new float[] { 1.05f, 1.10f, 1.15f, 1.20f }, new SC_AteGemElemnt(10, 4));
            case 272: return new AddElementAttackByGem(new int[] { 5 }, new int[] { 5, 6, 7, 8 }, new float[] { 1.05f, 1.10f, 1.15f, 1.20f }, new SC_AteGemElemnt(10, 5));
            // Ids 273 to 277 map each of 1 to 5 onto 6 with 2 as the third argument. Ids 301, 369,
            // 384, 389 and 476 use the same shape with 1 instead.
            case 273: return new Element1AlsoActAsElement2_TS(new int[] { 1 }, new int[] { 6 }, 2);
            case 274: return new Element1AlsoActAsElement2_TS(new int[] { 2 }, new int[] { 6 }, 2);
            case 275: return new Element1AlsoActAsElement2_TS(new int[] { 3 }, new int[] { 6 }, 2);
            case 276: return new Element1AlsoActAsElement2_TS(new int[] { 4 }, new int[] { 6 }, 2);
            case 277: return new Element1AlsoActAsElement2_TS(new int[] { 5 }, new int[] { 6 }, 2);
            // Ids 278 to 282 hold the first array at {1} while the SC_AteGemElemnt number runs 1
            // to 5, using the float set {2, 2.15, 2.3, 2.45}.
            case 278: return new AddElementAttackByGem(new int[] { 1 }, new int[] { 3, 4, 5, 6 }, new float[] { 2, 2.15f, 2.3f, 2.45f }, new SC_AteGemElemnt(10, 1));
            case 279: return new AddElementAttackByGem(new int[] { 1 }, new int[] { 3, 4, 5, 6 }, new float[] { 2, 2.15f, 2.3f, 2.45f }, new SC_AteGemElemnt(10, 2));
            case 280: return new AddElementAttackByGem(new int[] { 1 }, new int[] { 3, 4, 5, 6 }, new float[] { 2, 2.15f, 2.3f, 2.45f }, new SC_AteGemElemnt(10, 3));
            case 281: return new AddElementAttackByGem(new int[] { 1 }, new int[] { 3, 4, 5, 6 }, new float[] { 2, 2.15f, 2.3f, 2.45f }, new SC_AteGemElemnt(10, 4));
            case 282: return new AddElementAttackByGem(new int[] { 1 }, new int[] { 3, 4, 5, 6 }, new float[] { 2, 2.15f, 2.3f, 2.45f }, new SC_AteGemElemnt(10, 5));

            // FloatBaseOnRace gets three scalars here. Case 316 uses the overload that takes a
            // race array and a seven-entry float array.
            case 283: return new ReduceDamagePS(-1, -1, new FloatBaseOnRace(0.05f, 8, 0.35f));
            case 284: return new CanSurviveWhenHPOverTS(0, 1, true);
            case 285: return new ReduceDamageByAttackPS(9000, 0.1f, 1000, 0.1f, 0.4f);

            // Ids 286 to 290 and 293 to 297 build the same five pairs and differ only in the last
            // SO_EndRoundChangeGemElement argument, 2 versus 3. In each pair, the last
            // SC_NumGemAteCombo number equals the third SO_EndRoundChangeGemElement argument.
            case 286: return new GenericPartySkill(new SC_NumGemAteCombo(5, true, 1), new SO_EndRoundChangeGemElement(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 1, 3, 3, 3, 3, 2 }, 1, 2));
            case 287: return new GenericPartySkill(new SC_NumGemAteCombo(5, true, 2), new SO_EndRoundChangeGemElement(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 3, 1, 3, 3, 3, 2 }, 2, 2));
            case 288: return new GenericPartySkill(new SC_NumGemAteCombo(5, true, 3), new SO_EndRoundChangeGemElement(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 3, 3, 1, 3, 3, 2 }, 3, 2));
            case 289: return new GenericPartySkill(new SC_NumGemAteCombo(5, true, 4), new SO_EndRoundChangeGemElement(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 3, 3, 3, 1, 3, 2 }, 4, 2));
            case 290: return new GenericPartySkill(new SC_NumGemAteCombo(5, true, 5), new SO_EndRoundChangeGemElement(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 3, 3, 3, 3, 1, 2 }, 5, 2));

            // Ids 291, 310, 311 and 386 pass a race array and three floats to SO_IncreaseAbility;
            // in each, only one of the three floats differs from 1.
            case 291: return new GenericPartySkill(new SO_IncreaseAbility(PlayerMonsterGetType.BASE_ON_RACE, new int[] { 8 }, 1, 1, 1.3f));
            case 292: return new AddIDAbilityTeamSkillLocal(1.3f, 1, 1);
            case 293: return new GenericPartySkill(new SC_NumGemAteCombo(5, true, 1), new SO_EndRoundChangeGemElement(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 1, 3, 3, 3, 3, 2 }, 1, 3));
            case 294: return new GenericPartySkill(new SC_NumGemAteCombo(5, true, 2), new SO_EndRoundChangeGemElement(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 3, 1, 3, 3, 3, 2 }, 2, 3));
            case 295: return new GenericPartySkill(new SC_NumGemAteCombo(5, true, 3), new SO_EndRoundChangeGemElement(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 3, 3, 1, 3, 3, 2 }, 3, 3));
            case 296: return new GenericPartySkill(new SC_NumGemAteCombo(5, true, 4), new SO_EndRoundChangeGemElement(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 3, 3, 3, 1, 3, 2 }, 4, 3));
            case 297: return new GenericPartySkill(new SC_NumGemAteCombo(5, true, 5), new SO_EndRoundChangeGemElement(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 3, 3, 3, 3, 1, 2 }, 5, 3));
            case 298: return new ChangePassiveSkill_TS(new int[] { 1001 }, new int[] { 1006 });
            case 299: return new ChangePassiveSkill_TS(new int[] { 1002 }, new int[] { 1007 });
            case 300: return new ChangePassiveSkill_TS(new int[] { 1003 }, new int[] { 1008 });
            case 301: return new Element1AlsoActAsElement2_TS(new int[] { 3 }, new int[] { 6 }, 1);
            case 302: return new ChangeASID_TS(new int[] { 1403 }, new int[] { 1038 });
            case 303: return new IncreaseChanceOfDrop2ElementPS(new int[]{1,2,3,4,5,6,1,2,3,4,5,6,1,2,3,4,5,6,1,2,3,4,5,6,1,2,3,4,5,6,1,2,3,4,5,6,1,2,3,4,5,6,4,6,4,6,4,6,4,6});
            case 304: return new AddIDAbilityTeamSkillLocal(1.2f, 1.2f, 1.2f, new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM));
            case 305: return new GenericPartySkill_V4(null, new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, new FloatBaseOnNumCombo(true, true, new float[] { 1, 1, 1, 1, 2, 2.5f, 3 }).Value, 1, 1));
            case 306: return new MustDropGemTS(2, false, true, false, 1, 1.1f, 9999);
            case 307: return new GenericPartySkill(new SO_FullAttackGEmAmountDown(2, 4));
            case 308: return new ActiveSkillIf2x2ComboPS(2);
            case 309: return new ChangePassiveSkill_TS(new int[] { 603, 604, 605, 606, 607 }, new int[] { 826, 827, 828, 829, 830 });
            case 310: return new GenericPartySkill(new SO_IncreaseAbility(PlayerMonsterGetType.BASE_ON_RACE, new int[] { 5 }, 1, 1.5f, 1));
            case 311: return new GenericPartySkill(new SO_IncreaseAbility(PlayerMonsterGetType.BASE_ON_RACE, new int[] { 3 }, 1, 1, 1.5f));
            case 312: return new ReduceCD_TS(2);
            case 313: return new ReduceCD_TS(4);
            case 314: return new ReduceCD_TS(7);
            case 315: return new GenericPartySkill(new SO_AlterMoveGemTime(25, SO_AlterMoveGemTime.NonRepeatIndex.CanRepeat, 3, 0, true));
            case 316:
                // The configuration this id yields depends on Game.runtimeData.isCoopMode at the
                // moment SkillInit runs. A skill built before the mode changes keeps whichever
                // branch was taken then. Both branches return, so control never falls through to
                // case 317.
                if (Game.runtimeData.isCoopMode)
                {
                    return new ReduceDamagePS(-1, -1, new FloatBaseOnRace(new[] { 8 }, new[] { 0f, 0f, 0.08f, 0.16f, 0.24f, 0.32f, 0.4f }));
                }
                else
                {
                    return new ReduceDamageByRaceMenberAndComboPS(0.6f, new FloatBaseOnRace(new[] { 8 }, new[] { 0f, 0f, 0.02f, 0.04f, 0.06f, 0.08f, 0.1f }), true);
                }
            // new[] { 8 } is an array containing the value 8, the race to match, not an array of
            // eight zeros.
            case 317: return new ExtraAttack(-1, 0.3f, new GetPlayersObj(PlayerMonsterGetType.BASE_ON_RACE, new[] { 8 }));
            case 318: return new AddElementAttackToAllTeamSkill(new int[] { 4 }, 9);
            case 319: return new AddElementAttackToAllTeamSkill(new int[] { 5 }, 9);
            case 320: return new MustDropGemTS(1, false, true, false, 1, 1.1f, 9999);
            case 321: return new MustDropGemTS(3, false, true, false, 1, 1.1f, 9999);
            case 322: return new MustDropGemTS(4, false, true, false, 1, 1.1f, 9999);
            case 323: return new MustDropGemTS(5, false, true, false, 1, 1.1f, 9999);
            case 324: return new GenericPartySkill(new SO_FullAttackGEmAmountDown(1, 4));
            case 325: return new GenericPartySkill(new SO_FullAttackGEmAmountDown(3, 4));
            case 326: return new GenericPartySkill(new SO_FullAttackGEmAmountDown(4, 4));
            case 327: return new GenericPartySkill(new SO_FullAttackGEmAmountDown(5, 4));
            case 328: return new ActiveSkillIf2x2ComboPS(0);
            // In ids 329 to 333, the single array value and the third argument are the same
            // number, running 1 to 5, with 2 and true held constant.
            case 329: return new GenericPartySkill(new SO_EndRoundChangeNearGemElement(2, new[] { 1 }, 1, true));
            case 330: return new GenericPartySkill(new SO_EndRoundChangeNearGemElement(2, new[] { 2 }, 2, true));
            case 331: return new GenericPartySkill(new SO_EndRoundChangeNearGemElement(2, new[] { 3 }, 3, true));
            case 332: return new GenericPartySkill(new SO_EndRoundChangeNearGemElement(2, new[] { 4 }, 4, true));
            case 333: return new GenericPartySkill(new SO_EndRoundChangeNearGemElement(2, new[] { 5 }, 5, true));
            // Ids 334 to 343 alternate the one-element array between 1 and 5 while the float steps
            // through 7, 8, 10, 11 and 12. Ids 515 and 516 rebuild the 10 pair, since an int
            // argument of 10 converts to the same float.
            case 334: return new AddElementAttackToAllTeamSkill(new[] { 1 }, 7f);
            case 335: return new AddElementAttackToAllTeamSkill(new[] { 5 }, 7f);
            case 336: return new AddElementAttackToAllTeamSkill(new[] { 1 }, 8f);
            case 337: return new AddElementAttackToAllTeamSkill(new[] { 5 }, 8f);
            case 338: return new AddElementAttackToAllTeamSkill(new[] { 1 }, 10f);
            case 339: return new AddElementAttackToAllTeamSkill(new[] { 5 }, 10f);
            case 340: return new AddElementAttackToAllTeamSkill(new[] { 1 }, 11f);
            case 341: return new AddElementAttackToAllTeamSkill(new[] { 5 }, 11f);

            case 342: return new AddElementAttackToAllTeamSkill(new[] { 1 }, 12f);
            case 343: return new AddElementAttackToAllTeamSkill(new[] { 5 }, 12f);
            // Ids 344 to 350 share one SC_NumComboAte configuration and raise only the
            // SO_IncreaseAbility float, from 2.2 to 2.8 in steps of 0.1.
            case 344: return new GenericPartySkill_V4(new SC_NumComboAte(4, true, true, false, true, false, true), new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, 2.2f));
            case 345: return new GenericPartySkill_V4(new SC_NumComboAte(4, true, true, false, true, false, true), new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, 2.3f));
            case 346: return new GenericPartySkill_V4(new SC_NumComboAte(4, true, true, false, true, false, true), new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, 2.4f));
            case 347: return new GenericPartySkill_V4(new SC_NumComboAte(4, true, true, false, true, false, true), new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, 2.5f));
            case 348: return new GenericPartySkill_V4(new SC_NumComboAte(4, true, true, false, true, false, true), new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, 2.6f));
            case 349: return new GenericPartySkill_V4(new SC_NumComboAte(4, true, true, false, true, false, true), new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, 2.7f));
            case 350: return new GenericPartySkill_V4(new SC_NumComboAte(4, true, true, false, true, false, true), new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, 2.8f));

            // In ids 351 to 354, each target array holds the source value plus 4, for example 1045
            // with 1049. Ids 355 to 357 map one source onto three different targets.
            case 351: return new ChangePassiveSkill_TS(new[] { 1045 }, new[] { 1049 });
            case 352: return new ChangePassiveSkill_TS(new[] { 1046 }, new[] { 1050 });
            case 353: return new ChangePassiveSkill_TS(new[] { 1047 }, new[] { 1051 });
            case 354: return new ChangePassiveSkill_TS(new[] { 1048 }, new[] { 1052 });

            case 355: return new ChangePassiveSkill_TS(new[] { 1064 }, new[] { 1067 });
            case 356: return new ChangePassiveSkill_TS(new[] { 1064 }, new[] { 1068 });
            case 357: return new ChangePassiveSkill_TS(new[] { 1064 }, new[] { 1069 });

            case 358: return new ChangeElementTS(0, 2);
            // The ByMonsterID variant takes two equal-length arrays. Its targets are the same
            // three values that ids 355 to 357 use one at a time.
            case 359: return new ChangePassiveSkillByMonsterID_TS(new[] { 785, 787, 789 }, new[] { 1067, 1068, 1069 });
            // The element is read from the first entry of Labyrinth.LevelPlayerMonster while
            // SkillInit runs, and 1 is used when the list is null or empty. Because of the &&
            // order, Count and the indexer are reached only for a non-null list. The value is
            // fixed into the skill here, so a later change of the first monster does not update
            // it.
            case 360: return new GenericPartySkill_V4(new SC_ActualErasedElement(new[] { 1, 2, 3 }), new SO_IncreaseAbility(PlayerMonsterGetType.BASE_ON_ELEMENT, new[] { Labyrinth.LevelPlayerMonster != null && Labyrinth.LevelPlayerMonster.Count > 0 ? Labyrinth.LevelPlayerMonster[0].mData.mElement : 1 }, 1.5f), false, 1);
            case 361: return new Element1AlsoActAsElement2_TS(new int[] { 6 }, new int[] { 1 }, 0.5f);
            case 362: return new Element1AlsoActAsElement2_TS(new int[] { 6 }, new int[] { 2 }, 0.5f);
            case 363: return new Element1AlsoActAsElement2_TS(new int[] { 6 }, new int[] { 3 }, 0.5f);
            // Uses the same SC_ActualErasedElement condition as id 360, but gives a fixed
            // LEADER_AND_HELPER target and 1.6 instead of an element read at build time.
            case 364: return new GenericPartySkill_V4(new SC_ActualErasedElement(new[] { 1, 2, 3 }), new SO_IncreaseAbility(PlayerMonsterGetType.LEADER_AND_HELPER, null, 1.6f), false, 1);
            case 365: return new AddIDAbilityTeamSkill(1, 1, 1.8f);
            case 369: return new Element1AlsoActAsElement2_TS(new int[] { 1 }, new int[] { 6 }, 1);
            case 370: return new Element1AlsoActAsElement2_TS(new int[] { 4, 5 }, new int[] { 2 }, 0.5f);
            case 371: return new ChangePassiveSkill_TS(new[] { 1100 }, new[] { 1105 });
            case 372: return new GenericPartySkill(new[] { new SC_NumGemAteCombo(5, true) }, new[] { new SO_EndRoundChangeGemElement(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 2, 2, 1, 2, 2, 2 }, 3, 2) });
            // Ids 373 and 374 differ only in the first argument, 1 versus 5. Ids 500 and 501
            // repeat them with 10 in place of the last 5.
            case 373: return new MustDropGemTS(1, false, false, true, 4, 1.1f, 5);
            case 374: return new MustDropGemTS(5, false, false, true, 4, 1.1f, 5);
            // Ids 375 to 379 and 572 to 576 pass 1 to 5 as the second argument; the two blocks
            // differ only in the sixth argument, 1 versus 2.
            case 375: return new EraseColumnAmendDropGem_TS(null, 1, 5, true, false, 1, 5);
            case 376: return new EraseColumnAmendDropGem_TS(null, 2, 5, true, false, 1, 5);
            case 377: return new EraseColumnAmendDropGem_TS(null, 3, 5, true, false, 1, 5);
            case 378: return new EraseColumnAmendDropGem_TS(null, 4, 5, true, false, 1, 5);
            case 379: return new EraseColumnAmendDropGem_TS(null, 5, 5, true, false, 1, 5);
            case 380: return new AddMoveGemTime_TS(2);
            case 381: return new ChangeLeaderPassiveSkill_TS(new[] { 1130 }, new[] { 1138 });
            case 382: return new IncreaseAttackFixedRecoverBasedOnRace_TS(4, 1, 400);
            case 383: return new ChangeLeaderPassiveSkill_TS(new[] { 1144 }, new[] { 1145 });

            case 384: return new Element1AlsoActAsElement2_TS(new int[] { 2 }, new int[] { 6 }, 1);
            case 385: return new AddExtraComboBaseOnElement_TS(1, 9999999, 100, -1, true);
            case 386: return new GenericPartySkill(new SO_IncreaseAbility(PlayerMonsterGetType.BASE_ON_RACE, new[] { 8 }, 1, 1, 1.5f));
            case 387: return new AddIDAbilityTeamSkillLocal(1.5f, 1, 1.5f, new GetPlayersObj(PlayerMonsterGetType.BASE_ON_RACE, new[] { 8 }));
            case 388: return new ChangeLeaderPassiveSkill_TS(new[] { 1150 }, new[] { 1154 });
            case 389: return new Element1AlsoActAsElement2_TS(new int[] { 5 }, new int[] { 6 }, 1);
            case 390: return new Element1AlsoActAsElement2_TS(new int[] { 1, 4 }, new int[] { 1, 4 }, 1);
            case 391: return new ChangeLeaderPassiveSkill_TS(new[] { 1160 }, new[] { 1168 });
            case 392: return new AddIDAbilityTeamSkillLocal(1.2f, 1.2f, 1.2f, new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM));
            // Every GenericPartySkill_V2 call in this switch passes a condition array and an
            // outcome array of the same length, followed by a trailing int of 3 or 4.
            case 393: return new GenericPartySkill_V2(new[] { new SC_NumGemAte(1, true, true, 2, false, 0, false, false, false, false, int.MaxValue, false) }, new[] { new SO_AmendGemElementLinear(2, 0, 0, 14, 4, false) }, 3);
            case 394: return new CanSurviveWhenHPOver_TS(1, false, new SC_NumGemAtePerCombo(1, new[] { 2 }, true, true), 1);
            // The three FloatBaseOnNumElement arguments are built from identical tables, but they
            // are three separate instances, one per argument, and share no state.
            case 395: return new AddIDAbilityTeamSkillLocal_V2(new FloatBaseOnNumElement(new[] { 1f, 1f, 1.1f, 1.2f, 1.3f, 1.4f }), new FloatBaseOnNumElement(new[] { 1f, 1f, 1.1f, 1.2f, 1.3f, 1.4f }), new FloatBaseOnNumElement(new[] { 1f, 1f, 1.1f, 1.2f, 1.3f, 1.4f }), new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM));
            case 396: return new ChangePassiveSkill_TS(new[] { 603, 604, 605, 606, 607 }, new[] { 1100, 1101, 1102, 1103, 1104 });
            case 397: return new AddIDAbilityTeamSkillLocal(1, 1.2f, 1.2f, new GetPlayersObj(PlayerMonsterGetType.BASE_ON_ELEMENT, new[] { 1 }));
            case 398: return new AddIDAbilityTeamSkillLocal(1, 1.2f, 1.2f, new GetPlayersObj(PlayerMonsterGetType.BASE_ON_ELEMENT, new[] { 2 }));
            case 399: return new AddIDAbilityTeamSkillLocal(1, 1.2f, 1.2f, new GetPlayersObj(PlayerMonsterGetType.BASE_ON_ELEMENT, new[] { 3 }));
            case 400: return new AddIDAbilityTeamSkillLocal(1, 1.2f, 1.2f, new GetPlayersObj(PlayerMonsterGetType.BASE_ON_ELEMENT, new[] { 4 }));
            case 401: return new AddIDAbilityTeamSkillLocal(1, 1.2f, 1.2f, new GetPlayersObj(PlayerMonsterGetType.BASE_ON_ELEMENT, new[] { 5 }));
            // Ids 402 to 406 use one number, 1 to 5, in both SC_NumComboElementAte arrays and as
            // the first argument of both SO_AmendGemElementLinear outcomes. Each exclusion array
            // lists the other five values of 1 to 6.
            case 402: return new GenericPartySkill_V2(new[] { new SC_NumComboElementAte(1, true, false, false, true, false, new[] { 1 }), new SC_NumComboElementAte(2, true, true, false, true, false, new[] { 1 }) }, new[] { new SO_AmendGemElementLinear(1, 0, 0, 15, 4, true, new[] { 2, 3, 4, 5, 6 }), new SO_AmendGemElementLinear(1, 0, 0, 16, 4, true, new[] { 2, 3, 4, 5, 6 }) }, 3);
            case 403: return new GenericPartySkill_V2(new[] { new SC_NumComboElementAte(1, true, false, false, true, false, new[] { 2 }), new SC_NumComboElementAte(2, true, true, false, true, false, new[] { 2 }) }, new[] { new SO_AmendGemElementLinear(2, 0, 0, 15, 4, true, new[] { 1, 3, 4, 5, 6 }), new SO_AmendGemElementLinear(2, 0, 0, 16, 4, true, new[] { 1, 3, 4, 5, 6 }) }, 3);
            case 404: return new GenericPartySkill_V2(new[] { new SC_NumComboElementAte(1, true, false, false, true, false, new[] { 3 }), new SC_NumComboElementAte(2, true, true, false, true, false, new[] { 3 }) }, new[] { new SO_AmendGemElementLinear(3, 0, 0, 15, 4, true, new[] { 1, 2, 4, 5, 6 }), new SO_AmendGemElementLinear(3, 0, 0, 16, 4, true, new[] { 1, 2, 4, 5, 6 }) }, 3);
            case 405: return new GenericPartySkill_V2(new[] { new SC_NumComboElementAte(1, true, false, false, true, false, new[] { 4 }), new SC_NumComboElementAte(2, true, true, false, true, false, new[] { 4 }) }, new[] { new SO_AmendGemElementLinear(4, 0, 0, 15, 4, true, new[] { 1, 2, 3, 5, 6 }), new SO_AmendGemElementLinear(4, 0, 0, 16, 4, true, new[] { 1, 2, 3, 5, 6 }) }, 3);
            case 406: return new GenericPartySkill_V2(new[] { new SC_NumComboElementAte(1, true, false, false, true, false, new[] { 5 }), new SC_NumComboElementAte(2, true, true, false, true, false, new[] { 5 }) }, new[] { new SO_AmendGemElementLinear(5, 0, 0, 15, 4, true, new[] { 1, 2, 3, 4, 6 }), new SO_AmendGemElementLinear(5, 0, 0, 16, 4, true, new[] { 1, 2, 3, 4, 6 }) }, 3);
            case 407: return new ReduceTotalCD_TS_V2(1, false, false, 0, 2);
            case 408: return new ChangeToLeaderElementTS_V2(new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM, null, null, GetPlayersOption.ExcludeLeaderHelper));
            case 409: return new ReduceCD_TS(10, false, new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM), false, false, 10);
            case 410: return new ChangeLeaderPassiveSkill_TS(new[] { 1176 }, new[] { 1175 });
            case 411: return new ChangeLeaderPassiveSkill_TS(new[] { 1179 }, new[] { 1180 });
            case 412: return new GenericPartySkill_V2(new[] { new SC_NumGemAte(1, false, true, 3, false, 0, false, false, false, false, int.MaxValue, false), new SC_NumGemAte(1, false, true, 3, false, 0, false, false, false, false, int.MaxValue, false) }, new[] { new SO_AmendGemElementLinear(3, 0, 0, 19, 4, false), new SO_AmendGemElementLinear(6, 0, 0, 20, 4, false) }, 3);
            case 413: return new ChangeLeaderPassiveSkill_TS(new[] { 1192 }, new[] { 1193 });
            case 414: return new ChangeLeaderPassiveSkill_TS(new[] { 1196 }, new[] { 1197 });
            case 415: return new AddMoveGemTime_TSMandatory(1);
            case 416: return new GenericPartySkill_V2(new[] {new SC_NumComboAte(4, true)}, new[] { new SO_AmendGemElementLinear(4, 0, 0, 23, 4, false) }, 3);
            case 417: return new ReduceTotalCD(1, false, true);
            case 418: return new Element1AlsoActAsElement2_TS(new int[] { 4, 5 }, new int[] { 2 }, 1);
            case 419: return new Element1AlsoActAsElement2_TS(new int[] { 1, 4 }, new int[] { 1, 4 }, 1);
            case 420: return new AddIDAbilityTeamSkillLocalBasedOnNumOfMember(1,0,1,0,1,0,null,new []{1,1,1,1.5f,1.8f,2});
            // ReduceTotalCDSpecificId appears with a List<int> of ids plus a number (421, 423,
            // 473, 489, 490, 626) and with a PlayerMonsterGetType plus an int array (518, 571).
            // Case 445 uses the separate ReduceTotalCDSpecificIdOneTimeForEachId type.
            case 421: return new ReduceTotalCDSpecificId(new List<int>(){1476,1488},2);
            case 422: return new AddMoveGemTime_TSMandatory(1.5f);
            case 423: return new ReduceTotalCDSpecificId(new List<int>(){ 1484 }, 2);
            case 424: return new EraseRowUsePartySkill(null,null,new SkillOutcome[]{new SO_ChangeDropGem(3,false,5,true,0)},6);
            case 425: return new AddIDAbilityTeamSkill(1.5f, 1.5f, 1.5f);
            case 426: return new AddIDAbilityTeamSkillLocal(1, 1.5f, 1.5f, new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM));
            case 427: return new AddIDAbilityTeamSkillLocal(1.2f, 1.2f, 1.2f, new GetPlayersObj(PlayerMonsterGetType.BASE_ON_ELEMENT, new[] { 1, 2, 3 }));
            case 428: return new ChangeASID_TS(new[] { 1804 }, new[] { 1805 },true);
            case 429: 
                return new GenericPartySkill_V4(new SkillOutcome[] { new SO_ImmediateExtraAttack(PlayerMonsterGetType.SELF, null, 1, 0.5f, 0, 99999, 5, -1, -1, 0) }, true, 0);
            case 430: return new ReduceCD_LeaderAndHelper_TS(5);
            case 431:
                return new GenericPartySkill_V4(new SkillOutcome[] { new SO_DropGemHeal(5, 0.05f) }, false, 0);
            case 432:
                return new AddMoveGemTime_TSMandatoryBasedOnRace(3);
            case 433:
                return new ChangeLeaderPassiveSkill_TS(new []{1241},new []{1254});
            case 434:
                return new ChangeToLeaderElementPS(false);
            case 435:
              return new AddRecoverAllTeamSkill(1.5f);
            case 436:
              return new ChangeLeaderPassiveSkill_TS(new[] { 1257 }, new[] { 1246 }, true);
            case 437:
              return new AddIDAbilityTeamSkill(1.3f,1,1);
            case 438:
              return new AddIDAbilityTeamSkillLocal(1.5f,1.5f,1.5f,new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM));
            case 439:
              // The same seventeen ids appear, in the same order, in the list built for case 445.
              return new AttackUpAfterActivatedActiveSkillForMonsterIdsTS(new int[] {1571, 1572, 1573, 1574, 1575, 1576, 1577, 1578, 1579, 1580, 1581, 1582, 1583, 1584, 1585, 1590,1591 },1.5f);
            case 440:
                return new AddIDAbilityTeamSkillLocal(1.3f,1.3f,1.3f, new GetPlayersObj(PlayerMonsterGetType.BASE_ON_CARD_STAR, new[] {8}));
            case 441:
                return new ChangeASID_TS(new []{ 733, 777, 776, 1695, 1697, 872, 925, 875, 1176, 1399 }, new []{1890, 1891, 1893, 1895, 1896, 1897, 1899, 1902, 1905, 2103}, true);
            case 442:
                // Ids 442 and 589 differ only in the first number, 50000 versus 100000.
                return new AddExtraFullAttack_V2TS(50000, true, true);
            case 443:
                return new ChangeASID_TS(new[] { 1860 }, new[] { 1869 }, true);
            case 444:
                return new ChangeSpecificIdsToElementTS(new []{1578},1);
            case 445:
                return new ReduceTotalCDSpecificIdOneTimeForEachId(new List<int>() { 1571, 1572, 1573, 1574, 1575, 1576, 1577, 1578, 1579, 1580, 1581, 1582, 1583, 1584, 1585, 1590, 1591 },2);
            case 446:
                // Three SC_NumGemAte thresholds of 10, 20 and 30 line up with three
                // BASE_ON_ELEMENT outcomes. Their factors multiply out to 1.2, then 1.2 × 1.16667
                // ≈ 1.4, then 1.4 × 1.1428571 ≈ 1.6.
                return new GenericPartySkill_V2(
              new[]
              {
                new SC_NumGemAte(10, true, true, new [] {4,5,6},true), new SC_NumGemAte(20, true, true, new [] {4,5,6},true),
                new SC_NumGemAte(30, true, true, new [] {4,5,6},true)
              },
              new[]
              {
                new SO_IncreaseAbility(PlayerMonsterGetType.BASE_ON_ELEMENT, new[] {4}, 1.2f), new SO_IncreaseAbility(PlayerMonsterGetType.BASE_ON_ELEMENT, new[] {4}, 1.16667f), new SO_IncreaseAbility(PlayerMonsterGetType.BASE_ON_ELEMENT, new[] {4}, 1.1428571f)
              }, 4);
            case 447: return new ReduceAllElementDamageTS(0.75f);
            case 448:
              return new ChangeLeaderPassiveSkill_TS(new[] { 1241 }, new[] { 1281 });
            case 449: return new Element1AlsoActAsElement2_TS(new int[] { 6 }, new int[] { 1, 2, 3, 4, 5 });
            case 450:
              return new GenericPartySkill_V3(new SO_AugmentElementDamageForRaceWhenAttackedByEnemy(new[]{3},1.5f));
            // A one-element condition array holding null keeps the condition array the same length
            // as the single outcome.
            case 451: return new GenericPartySkill_V2(new SkillCondition[] { null },new []{
              new SO_RetributeOnePercentageDamage(0.1f),
            },4);
            case 452:
              // The three conditions test three different ids, but all three outcomes are
              // identical and select the left-most monster among all three ids.
              return new GenericPartySkill_V2(
                    new[]
                    {
                new SC_TeamHasMonsterId(new int[]{ 1597 }, 1, false,true), new SC_TeamHasMonsterId(new int[]{ 1598 }, 1, false,true), new SC_TeamHasMonsterId(new int[]{ 1599 }, 1, false,true)
                    },
                    new[]
                    {
                new SO_AmendPMIBaseValue(new GetPlayersObj(PlayerMonsterGetType.LEFT_MOST_SPECIFIC_MONSTER_IDS,new [] { 1597,1598, 1599}),300,0,0), new SO_AmendPMIBaseValue(new GetPlayersObj(PlayerMonsterGetType.LEFT_MOST_SPECIFIC_MONSTER_IDS, new [] { 1597,1598, 1599}),300,0,0),new SO_AmendPMIBaseValue(new GetPlayersObj(PlayerMonsterGetType.LEFT_MOST_SPECIFIC_MONSTER_IDS,new [] { 1597,1598, 1599}),300,0,0)
                    }, 4);
            case 453:
              return new GenericPartySkill_V2(new[] { new SC_HaveAdditionalEffect(1,true)},
                    new[]
                    {
                        new SO_ReducePlayerDamageTake(0.4f)
                    }, 4);
            case 454:
              // Seven null conditions, one for each of the seven outcomes: one
              // SO_AddMustDropNumPerGemAte and six SO_ChangeDropGemV3, whose last argument runs 1
              // to 6.
              return new GenericPartySkill_V2(
                    new SkillCondition[7],
                    new SkillOutcome[]
                    {
                        new SO_AddMustDropNumPerGemAte(1,2,3,true,10,true,true,new []{2,6},true,0,false,false,false,true),
                        new SO_ChangeDropGemV3(2,4,0,1), new SO_ChangeDropGemV3(2,4,0,2), new SO_ChangeDropGemV3(2,4,0,3), new SO_ChangeDropGemV3(6,4,0,4), new SO_ChangeDropGemV3(6,4,0,5), new SO_ChangeDropGemV3(6,4,0,6), 
                    }, 4);
            case 455:
              return new ChangeLeaderPassiveSkill_TS(new[] { 1307 }, new[] { 1292 });

            case 456: 
              return new ChangeASID_TS(new []{ 1932 }, new []{ 1933 }, true);
            case 457:
              return new EmptyPartySkill();
            case 458:
              return new RecoverToAttackTS(PlayerMonsterGetType.WHOLE_TEAM, null,2,false);
            case 459:
              // MechSyncSkill receives its own case number, 459, as its last argument. Cases 508,
              // 528 to 531, 552, 583, 649 and 650 also pass their own case number into one of
              // their arguments.
              return new MechSyncSkill(2,0.01f, 459);
            case 460:
              return new ExtraAttack(2,1,new GetPlayersObj(PlayerMonsterGetType.HIGHEST_ATTACK_OF_RACE_EXCEPT_ID, new[]{8, 1639}), new IntNumOfMonsterWithId(new[] { 1639 }));
            case 461:
              return new ChangePassiveSkill_TS(new[] { 1324 }, new[] { 1325 });
            case 462:
              // The two top-level conditions split 4 from the other five values. Each outcome
              // carries its own inner SC_NumGemAteCombo with the same split. Id 469 repeats this
              // layout with 5 in place of 4.
              return new GenericPartySkill(
                    new[]
                    {
                        new SC_NumGemAteCombo(5,true,4), new SC_NumGemAteCombo(5, true, new[]{1,2,3,5,6})
                    },
                    new[]
                    {
                        new SO_EndRoundChangeGemElement(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 3, 3, 3, 1, 3, 2 }, 4, new SC_NumGemAteCombo(5, true, 4, false, 0,6,2),true),
                        new SO_EndRoundChangeGemElement(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 3, 3, 3, 1, 3, 2 }, 4, new SC_NumGemAteCombo(5, true, new[]{1,2,3,5,6}, false,0,3,1))
                    });
            case 463: 
              // Three null condition slots for three outcomes. The third outcome takes its own
              // SC_AnyEnemyIsDying as an argument instead of using its condition slot.
              return new GenericPartySkill_V2(new SkillCondition[3],new SkillOutcome[]{
                new SO_AddMoveGemTime(1),
                new SO_ChangeGemDuringMoveGem(new[]{6},4,true,999,-1,9999999,false,true),
                new SO_AddBlood(9999,false,0,3,new SC_AnyEnemyIsDying()), 
              },4);
            case 464:
              return new ChangePassiveSkill_TS(new[] { 1326 }, new[] { 1327 });
            case 465:
              return new ChangePassiveSkill_TS(new[] { 1328 }, new[] { 1329 });
            // Five condition slots line up with five outcomes, and the first and last slots are
            // null. Each SC_Multi combines two SC_NumGemAte checks, at 10/20 and at 20/30, and the
            // second check of each pair carries extra flags.
            case 466: return new GenericPartySkill(
              new SkillCondition[]
              {
                null, new SC_Multi(new []{new SC_NumGemAte(10, false, true), new SC_NumGemAte(20, false, true,-1,false,0,false,false,true)}), new SC_Multi(new []{new SC_NumGemAte(20, false, true), new SC_NumGemAte(30, false, true,-1,false,0,false,false,true)}), new SC_NumGemAte(30, false, true),null
              },
              new SkillOutcome[]
              {
                new SO_ReduceCD(3,PlayerMonsterGetType.BASE_ON_ELEMENT_AND_RACE, new[]{5,4},false,null,false,false,SkillActiviateTime.None),
                new SO_ActiveSkill(new AreaDamageAndHealSkill_V2(5,500000,0.01f,true,false,true,true),2),
                new SO_ActiveSkill(new AreaDamageAndHealSkill_V2(5,1000000,0.01f,true,false,true,true),2),
                new SO_ActiveSkill(new AreaDamageAndHealSkill_V2(5,1500000,0.01f,true,false,true,true),2),
                new SO_AddBlood(0.5f,false, 0,4), 
              });
            case 467:
              // SkillCondition[1] holds a single null, matching the single outcome.
              return new GenericPartySkill(new SkillCondition[1],new []{
                new SO_ChangeGemDuringMoveGem(new []{1,2,3,4,5,6},4,true,5,-1,999999,false,true),
              });
            case 468:
              return new ChangeLeaderPassiveSkill_TS(new[] { 1317 }, new[] { 1332 });
            case 469:
              return new GenericPartySkill(
                    new[]
                    {
                        new SC_NumGemAteCombo(5,true,5), new SC_NumGemAteCombo(5, true, new[]{1,2,3,4,6})
                    },
                    new[]
                    {
                        new SO_EndRoundChangeGemElement(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 3, 3, 3, 3, 1, 2 }, 5, new SC_NumGemAteCombo(5, true, 5, false, 0,6,2),true),
                        new SO_EndRoundChangeGemElement(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 3, 3, 3, 3, 1, 2 }, 5, new SC_NumGemAteCombo(5, true, new[]{1,2,3,4,6}, false,0,3,1))
                    });
            case 470:
              // The FloatBaseOnNumCombo object itself is passed, with a nine-entry table, unlike
              // case 7, where only its Value is passed.
              return new GenericPartySkill(new SkillCondition[1],new []{
                new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null,new FloatBaseOnNumCombo(true, true, new float[] { 1, 1.15f, 1.3f, 1.45f, 1.6f, 1.75f, 1.9f, 2.05f, 2.2f }, 1, 1, false, false))
              });
            case 471: return new AddMoveGemTime_TS(new FloatBaseOnNumElement(0.5f, 3, 0.5f, null));
            case 472:
              // Three SC_TeamHasMonsterIdOnlyOnceInLeaderOrHelper checks share one id list and
              // differ in the second number (3, 4, 2). The third outcome builds a fourth such
              // check, with 2, as its own argument.
              return new GenericPartySkill(
                    new[]
                    {
                        new SC_TeamHasMonsterIdOnlyOnceInLeaderOrHelper(new[]{ 1637, 1639, 1641, 1643, 1645, 1647, 1649, 1651}, 3),
                        new SC_TeamHasMonsterIdOnlyOnceInLeaderOrHelper(new[]{ 1637, 1639, 1641, 1643, 1645, 1647, 1649, 1651}, 4),
                        new SC_TeamHasMonsterIdOnlyOnceInLeaderOrHelper(new[]{ 1637, 1639, 1641, 1643, 1645, 1647, 1649, 1651}, 2)
                    },
                    new SkillOutcome[]
                    {
                        new SO_IncreaseAbility(PlayerMonsterGetType.BASE_ON_RACE, new[]{8,4,2}, 1.5f, 1.5f, 1.5f),
                        new SO_PassiveSkill(new AddAttack_moveGemTimeMandatory(1,2)),
                        new SO_ModifyAbility_V2(new GetPlayersObj(PlayerMonsterGetType.LEFT_MOST_SPECIFIC_MONSTER_ID_OF_COUNT,new []{1639,2}), new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM),1,0,0,new SC_TeamHasMonsterIdOnlyOnceInLeaderOrHelper(new[]{ 1637, 1639, 1641, 1643, 1645, 1647, 1649, 1651}, 2))
                    });
            case 473: return new ReduceTotalCDSpecificId(new List<int>(){ 479, 476, 477, 478 }, 7);
            case 474:
              return new IncreaseAttackFixedRecoverBasedOnRace_TS(new[]{4,2}, 1, 400);
            case 475:
              return new ChangeLeaderPassiveSkill_TS(new[] { 1348 }, new[] { 1349 });
            case 476: return new Element1AlsoActAsElement2_TS(new int[] { 1 }, new int[] { 6 }, 1);
            case 477: return new Element1AlsoActAsElement2_TS(new int[] { 4, 5 }, new int[] { 2 }, 0.5f);
            case 478: return new AddExtraCombo_TS(10, 100, 70, true);
            // Ids 479 to 483 share one five-step SC_NumOfElementTypeAte ladder, 1 to 5 with the
            // last step marked isLast. They differ only in the middle SO_AddMustDropNum argument,
            // which equals the id minus 478; for example, 481 passes 3.
            case 479: return new GenericPartySkill(new [] {
              new SC_NumOfElementTypeAte(new[] { 1,2,3,4,5}, 1, useActualErased:true, increaseDropChancePointAgain:true, isCheckWithMaxErased:true), 
              new SC_NumOfElementTypeAte(new[] { 1,2,3,4,5}, 2, useActualErased:true, increaseDropChancePointAgain:true, isCheckWithMaxErased:true), 
              new SC_NumOfElementTypeAte(new[] { 1,2,3,4,5}, 3, useActualErased:true, increaseDropChancePointAgain:true, isCheckWithMaxErased:true), 
              new SC_NumOfElementTypeAte(new[] { 1,2,3,4,5}, 4, useActualErased:true, increaseDropChancePointAgain:true, isCheckWithMaxErased:true), 
              new SC_NumOfElementTypeAte(new[] { 1,2,3,4,5}, 5, isLast:true, useActualErased:true, increaseDropChancePointAgain:true, isCheckWithMaxErased:true)
            },new [] {
              new SO_AddMustDropNum(3,1,5),
              new SO_AddMustDropNum(3,1,5),
              new SO_AddMustDropNum(3,1,5),
              new SO_AddMustDropNum(3,1,5),
              new SO_AddMustDropNum(3,1,5),
            });
            case 480: return new GenericPartySkill(new [] {
              new SC_NumOfElementTypeAte(new[] { 1,2,3,4,5}, 1, useActualErased:true, increaseDropChancePointAgain:true, isCheckWithMaxErased:true), 
              new SC_NumOfElementTypeAte(new[] { 1,2,3,4,5}, 2, useActualErased:true, increaseDropChancePointAgain:true, isCheckWithMaxErased:true), 
              new SC_NumOfElementTypeAte(new[] { 1,2,3,4,5}, 3, useActualErased:true, increaseDropChancePointAgain:true, isCheckWithMaxErased:true), 
              new SC_NumOfElementTypeAte(new[] { 1,2,3,4,5}, 4, useActualErased:true, increaseDropChancePointAgain:true, isCheckWithMaxErased:true), 
              new SC_NumOfElementTypeAte(new[] { 1,2,3,4,5}, 5, isLast:true, useActualErased:true, increaseDropChancePointAgain:true, isCheckWithMaxErased:true)
            },new [] {
              new SO_AddMustDropNum(3,2,5),
              new SO_AddMustDropNum(3,2,5),
              new SO_AddMustDropNum(3,2,5),
              new SO_AddMustDropNum(3,2,5),
              new SO_AddMustDropNum(3,2,5),
            });
            case 481: return new GenericPartySkill(new [] {
              new SC_NumOfElementTypeAte(new[] { 1,2,3,4,5}, 1, useActualErased:true, increaseDropChancePointAgain:true, isCheckWithMaxErased:true), 
              new SC_NumOfElementTypeAte(new[] { 1,2,3,4,5}, 2, useActualErased:true, increaseDropChancePointAgain:true, isCheckWithMaxErased:true), 
              new SC_NumOfElementTypeAte(new[] { 1,2,3,4,5}, 3, useActualErased:true, increaseDropChancePointAgain:true, isCheckWithMaxErased:true), 
              new SC_NumOfElementTypeAte(new[] { 1,2,3,4,5}, 4, useActualErased:true, increaseDropChancePointAgain:true, isCheckWithMaxErased:true), 
              new SC_NumOfElementTypeAte(new[] { 1,2,3,4,5}, 5, isLast:true, useActualErased:true, increaseDropChancePointAgain:true, isCheckWithMaxErased:true)
            },new [] {
              new SO_AddMustDropNum(3,3,5),
              new SO_AddMustDropNum(3,3,5),
              new SO_AddMustDropNum(3,3,5),
              new SO_AddMustDropNum(3,3,5),
              new SO_AddMustDropNum(3,3,5),
            });
            case 482: return new GenericPartySkill(new [] {
              new SC_NumOfElementTypeAte(new[] { 1,2,3,4,5}, 1, useActualErased:true, increaseDropChancePointAgain:true, isCheckWithMaxErased:true), 
              new SC_NumOfElementTypeAte(new[] { 1,2,3,4,5}, 2, useActualErased:true, increaseDropChancePointAgain:true, isCheckWithMaxErased:true), 
              new SC_NumOfElementTypeAte(new[] { 1,2,3,4,5}, 3, useActualErased:true, increaseDropChancePointAgain:true, isCheckWithMaxErased:true), 
              new SC_NumOfElementTypeAte(new[] { 1,2,3,4,5}, 4, useActualErased:true, increaseDropChancePointAgain:true, isCheckWithMaxErased:true), 
              new SC_NumOfElementTypeAte(new[] { 1,2,3,4,5}, 5, isLast:true, useActualErased:true, increaseDropChancePointAgain:true, isCheckWithMaxErased:true)
            },new [] {
              new SO_AddMustDropNum(3,4,5),
              new SO_AddMustDropNum(3,4,5),
              new SO_AddMustDropNum(3,4,5),
              new SO_AddMustDropNum(3,4,5),
              new SO_AddMustDropNum(3,4,5),
            });
            case 483: return new GenericPartySkill(new [] {
              new SC_NumOfElementTypeAte(new[] { 1,2,3,4,5}, 1, useActualErased:true, increaseDropChancePointAgain:true, isCheckWithMaxErased:true), 
              new SC_NumOfElementTypeAte(new[] { 1,2,3,4,5}, 2, useActualErased:true, increaseDropChancePointAgain:true, isCheckWithMaxErased:true), 
              new SC_NumOfElementTypeAte(new[] { 1,2,3,4,5}, 3, useActualErased:true, increaseDropChancePointAgain:true, isCheckWithMaxErased:true), 
              new SC_NumOfElementTypeAte(new[] { 1,2,3,4,5}, 4, useActualErased:true, increaseDropChancePointAgain:true, isCheckWithMaxErased:true), 
              new SC_NumOfElementTypeAte(new[] { 1,2,3,4,5}, 5, isLast:true, useActualErased:true, increaseDropChancePointAgain:true, isCheckWithMaxErased:true)
            },new [] {
              new SO_AddMustDropNum(3,5,5),
              new SO_AddMustDropNum(3,5,5),
              new SO_AddMustDropNum(3,5,5),
              new SO_AddMustDropNum(3,5,5),
              new SO_AddMustDropNum(3,5,5),
            });
            case 484:
              // The third condition and the first outcome build two separate
              // FloatBaseOnGemAtePosition instances from identical arguments, and the nine
              // positions also go to SO_CreateSpecialGemBgPostitionSummerHouAtPositions. All three
              // position lists must be changed together, or they stop agreeing.
              return new GenericPartySkill(
                    new SkillCondition[]{
                        null, null, 
                        new SC_FloatBaseOnGemAtePositionValueEqualOrGreaterThan(new FloatBaseOnGemAtePosition(new[]{3, 4, 5, 9, 10, 11, 15, 16, 17},true,true,true,true, new float[] {1,1,1,1,1,1,1,1,1,1.5f},1,1,2),1.5f)
                    },
                    new SkillOutcome[]{
                        new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, new FloatBaseOnGemAtePosition(new[]{3, 4, 5, 9, 10, 11, 15, 16, 17},true,true,true,true,
                          new float[] {1,1,1,1,1,1,1,1,1,1.5f},1,1,2)),
                        new SO_CreateSpecialGemBgPostitionSummerHouAtPositions(new[]{3, 4, 5, 9, 10, 11, 15, 16, 17}),
                        new SO_AmendGemElementLinear(-1,0,0,36,4,false),
                    });
            case 485:
              return new AddMoveGemTime_TSMandatory(1);
            case 486:
              // new int[0] passes an empty array, not null. The four SC_ActualErasedElement checks
              // cover 2, 3, 5 and 6.
              return new GenericPartySkill_V4(null,new SO_EraseGemAfterDropGemStop(PlayerMonsterGetType.WHOLE_TEAM,new int[0],new []{ 4,1},1.5f,1.5f,1,new []
              {
                new SC_ActualErasedElement(2), 
                new SC_ActualErasedElement(3), 
                new SC_ActualErasedElement(5), 
                new SC_ActualErasedElement(6),  
              },false,false,0,false,true,5));
            case 487:
              return new AddIDAbilityTeamSkillLocal(1,1,1.2f,new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM));
            case 488:
              return new ReduceCD_TS(3, false, new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM),false);
            case 489: return new ReduceTotalCDSpecificId(new List<int>(){ 1287, 1672 }, 2,false,false,3);
            case 490: return new ReduceTotalCDSpecificId(new List<int>() { 1684 }, 2);
            case 491: return new GenericPartySkill(new [] { new SC_NumGemAte(1,false,true,2) },new[]
            {
              new SO_EndRoundChangeGemElement(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 1, 2, 2, 3, 3, 2 }, 2, 0,false,1,true,-1,1)  
            });
            case 492: return new GenericPartySkill_V4(new SkillOutcome[] { new SO_ImmediateExtraAttack(PlayerMonsterGetType.WHOLE_TEAM, null, 1, 0.1f, 0, 99999, 2, 1, 6, 0.8f) }, false, 0);
            case 493: return new Element1AlsoActAsElement2_TS(new []{2,3,4,5},new []{1},0.35f);
            case 494: return new ChangeTo1stMonsterElementTS(true,false,false,new []{1666});
            case 495: return new ChangeTo1stMonsterElementTS(true,false,false,new []{1668});
            case 496: 
              return new GenericPartySkill(new SO_IncreaseDamageToEnemy(SO_IncreaseDamageToEnemy.Type.baseOnRace,new []{3,8},2,PlayerMonsterGetType.SPECIFIC_MONSTER_IDS,new []{ 1701,1702,1703,1704,1705,1706,1707,1708}));
            case 497: return new GenericPartySkill(new SO_IncreaseAbility(PlayerMonsterGetType.LEADER_AND_HELPER, null, 9));
            case 498: return new GenericPartySkill(new SO_IncreaseAbility(PlayerMonsterGetType.LEADER_AND_HELPER, null, 10));
            case 499: return new GenericPartySkill(new SO_ChangeDropGemV4(-3, 1,5,-1,false,true,5));
            case 500:
              return new MustDropGemTS(1, false, false, true, 4, 1.1f, 10);
            case 501:
              return new MustDropGemTS(5, false, false, true, 4, 1.1f, 10);
            case 502:
              return new GenericPartySkill(new[]
              {
                new SO_EndRoundChangeNearGemElement(3,new []{3},3,true),
                new SO_EndRoundChangeNearGemElement(2,new []{3},3,true,true,5),
              });
            case 503:
              // MultiTeamSkill bundles one GenericPartySkill with no condition and six conditional
              // ones, one per column index 0 to 5. In each conditional one, the SC_VertLineGemAte
              // column equals the first SO_IncreaseAbility array value. The number 3 recurs as the
              // last SC_VertLineGemAte argument, the second array value and the
              // SO_EndRoundChangeNearGemElement element. Id 512 has the same layout with 2.
              return new MultiTeamSkill(new PartySkill[]
              {
                new GenericPartySkill(new SkillOutcome[]
                {
                  new SO_AlterMoveGemTime(1,SO_AlterMoveGemTime.NonRepeatIndex.CanRepeat,3),
                  new SO_EndRoundChangeNearGemElement(2,new []{3},3,false),
                }),
                new GenericPartySkill(new SC_VertLineGemAte(0, 5,false,true,3), new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM_AND_ELEMENT, new []{0,3},2.5f)),
                new GenericPartySkill(new SC_VertLineGemAte(1, 5,false,true,3), new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM_AND_ELEMENT, new []{1,3},2.5f)),
                new GenericPartySkill(new SC_VertLineGemAte(2, 5,false,true,3), new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM_AND_ELEMENT, new []{2,3},2.5f)),
                new GenericPartySkill(new SC_VertLineGemAte(3, 5,false,true,3), new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM_AND_ELEMENT, new []{3,3},2.5f)),
                new GenericPartySkill(new SC_VertLineGemAte(4, 5,false,true,3), new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM_AND_ELEMENT, new []{4,3},2.5f)),
                new GenericPartySkill(new SC_VertLineGemAte(5, 5,false,true,3), new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM_AND_ELEMENT, new []{5,3},2.5f)),
              });
            case 504:
              return new GenericPartySkill(new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null,
                    new FloatBaseOnNumCombo(true, true, new float[] { 1, 1, 1, 1, 2.4f, 2.6f,2.8f,3})));
            case 505:
              return new AddIDAbilityTeamSkillLocal(1.3f,1.3f,1.3f,new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM));
            case 506:
              // A MultiTeamSkill holding a single member skill.
              return new MultiTeamSkill(new PartySkill[]
              {
                new GenericPartySkill(new SC_HaveAdditionalEffect(1), new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_IDS, new []{ 1703},2)),
              });
            case 507: 
              return new GenericPartySkill(new SO_AddExtraCombo(null, 1,10,100));
            case 508:
              return new GenericPartySkill(
                new SO_EraseGemForOutcome(999, new PowerGemStatus3(), 2, 1,
                    new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, 1.8f, 1.8f), null, 508));
            case 509: return new MultiTeamSkill(new PartySkill[]
            {
              new GenericPartySkill(new SC_HaveAdditionalEffect(2,true,true),
                    new SO_AlterMoveGemTime(20, SO_AlterMoveGemTime.NonRepeatIndex.CanRepeat, 3)),
              new AddMoveGemTime_TSMandatory(20,new SC_HaveAdditionalEffect(3)),
            });
            case 510:
              return new ReduceDamageByRaceMenberAndComboPS(0.55f, new FloatBaseOnRace(new[] { 8 }, new[] { 0f, 0f, 0.03f, 0.06f, 0.09f, 0.12f, 0.15f }), true);
            case 511: return new GenericPartySkill(new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_IDS, new []{1624,1191,1192,1193,1194,1195},2));
            case 512: 
              return new MultiTeamSkill(new PartySkill[]
              {
                new GenericPartySkill(new SkillOutcome[]
                {
                  new SO_AlterMoveGemTime(1,SO_AlterMoveGemTime.NonRepeatIndex.CanRepeat,3),
                  new SO_EndRoundChangeNearGemElement(2,new []{2},2,false),
                }),
                new GenericPartySkill(new SC_VertLineGemAte(0, 5,false,true,2), new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM_AND_ELEMENT, new[] { 0, 2 },  2.5f)),
                new GenericPartySkill(new SC_VertLineGemAte(1, 5,false,true,2), new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM_AND_ELEMENT, new[] { 1, 2 },  2.5f)),
                new GenericPartySkill(new SC_VertLineGemAte(2, 5,false,true,2), new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM_AND_ELEMENT, new[] { 2, 2 },  2.5f)),
                new GenericPartySkill(new SC_VertLineGemAte(3, 5,false,true,2), new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM_AND_ELEMENT, new[] { 3, 2 },  2.5f)),
                new GenericPartySkill(new SC_VertLineGemAte(4, 5,false,true,2), new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM_AND_ELEMENT, new[] { 4, 2 },  2.5f)),
                new GenericPartySkill(new SC_VertLineGemAte(5, 5,false,true,2), new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM_AND_ELEMENT, new[] { 5, 2 },  2.5f)),
              });
            case 513:
              return new MultiTeamSkill(new PartySkill[]
              {
                new GenericPartySkill(new SC_HaveAdditionalEffect(1), new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_IDS, new []{ 1703},1)),
                new GenericPartySkill(new SO_AmendGemElementLinear(3,0,0,39,7))
              });
            case 514:
              return new AddMoveGemTime_TSMandatory(2);
            case 515: return new AddElementAttackToAllTeamSkill(new []{1},10);
            case 516: return new AddElementAttackToAllTeamSkill(new[] { 5 }, 10);
            case 517: 
              return new MultiTeamSkill(new PartySkill[]
              {
                new GenericPartySkill(new SC_HaveAdditionalEffect(1), new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_IDS, new []{ 1703},2)),
                new GenericPartySkill(new SO_AmendGemElementLinear(3,0,0,40,7))
              });
            case 518:
              return new ReduceTotalCDSpecificId(PlayerMonsterGetType.BASE_ON_RACE_WITH_MIN_CD,new []{10,8});
            case 519:
              // Named arguments let the call skip the optional parameters that lie between the two
              // arrays and comboCond.
              return new GenericPartySkill(new SkillOutcome[]
              {
                new SO_EndRoundChangeGemElement(new int[] { 1 }, new int[] { 1}, comboCond:null,forShowEffect:true,useSpecialEffect:-3),
                new SO_Element1AlsoActAsElement2(1,2,0.5f),
                new SO_Element1AlsoActAsElement2(1,3,0.5f),
                new SO_Element1AlsoActAsElement2(1,4,0.5f),
                new SO_Element1AlsoActAsElement2(1,5,0.5f),
              });
            case 520: return new GenericPartySkill(new[] { new SC_NumGemAte(1, false, true) }, new[] { new SO_ActiveSkill(new AreaDamageAndHealSkill_V2(3, new FloatReturnHPBarValue(15), damageSameValue: true), 2) });
            case 521:
              // so_cg is kept in a local because one instance is used twice: as an outcome, and,
              // through the delegate bound to its GetGemEaten method, as the count source for
              // SO_ExtraAttackV2. Building a second instance for either place would disconnect the
              // two.
              var so_cg = new SO_CreateSpecialGemBgPostitionSummerHouAtPositions(1, 6);
              return new GenericPartySkill_V3(new SkillOutcome[]
              {
                    so_cg,
                  new SO_ExtraAttackV2(6,2,true,new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_IDS,new []{1719}),true,new IntBaseOnDelegate(so_cg.GetGemEaten),0.4f),
                  new SO_Element1AlsoActAsElement2(new[]{6},new []{2}),

              });
            case 522:
              return new MultiTeamSkill(new PartySkill[]
              {
                new Element1AlsoActAsElement2_TS(new[]{6},new []{2}),
                new GenericPartySkill(new SkillOutcome[]
                {
                  new SO_AmendDropGem_V2(new []{2},2,false,-1,10,-1),
                  new SO_ExtraAttackV2(6,2,true,new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_IDS,new []{1719}),true,new IntFloatInterfaceWrapper(new FloatBaseOnNumRaceGemEaten(null,new[]{4},true,true,null,0,1,6)),0.5f)}),
              });
            case 523:
              return new MultiTeamSkill(new PartySkill[]
              {
                new Element1AlsoActAsElement2_TS(new[]{6},new[]{4},0.5f),
                new GenericPartySkill(new SC_NumGemAte(30,true,true),new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null,2.5f)),
                new GenericPartySkill(new SO_AlterMoveGemTime(2,SO_AlterMoveGemTime.NonRepeatIndex.CanRepeat,3)),
              });
            case 524:
              return new ChangeTo1stMonsterElementTS(false,true,false,new []{1745});
            case 525:
              return new GenericPartySkill(new SO_IncreaseAbility(PlayerMonsterGetType.BASE_ON_RACE,new []{10},1.6f,1.6f,1.6f));
            case 526:
              return new ChangeASID_TS(new []{2078},new []{2079},false,new SC_TeamElementAmount(3,false));
            case 527:
              return new GenericPartySkill_V4(new SkillOutcome[] { new SO_ImmediateExtraAttack(PlayerMonsterGetType.SELF, null, 1, 0.1f, 0, 99999, 4, -1, -1, 0) }, true, 0);
            case 528:
              // The outcomes are built first in a local and handed to DragonCraftBtnAS_PS with a
              // float, the case number, a position filter of { 0 } and the resource path string
              // that ids 528 to 531 share.
              var so_528 = new SkillOutcome[] { new SO_ActiveSkill(new GenericPlayerStatusAS(new[] { 603 }, IconIndex.ICON203, null, new SkillOutcome[] { new SO_IncreaseAbility(PlayerMonsterGetType.SELF, null, 1.5f), new SO_PlayerDamageTakenRate(0.0f,    false, null, 0, 0, false, 0, 1) }, 1, 2213,null ), 5) };
              return new DragonCraftBtnAS_PS(so_528, 0.8f, 528,
                PlayerMonsterGetType.BASE_ON_POSITION,    new[] { 0 },  "HunterFeverButton/DragonCraftBtnAddon_Hunter", new DragonCraftBtnAS_PS.CasterEffect());
            case 529:
              var so_529 = new SkillOutcome[] { new SO_ActiveSkill(new GenericPlayerStatusAS(new[] { 601 }, IconIndex.ICON026, null, new[] { new SO_IgnoreEnemeyDefence(PlayerMonsterGetType.SELF)}, 1, 2214,null ), 5) };
              return new DragonCraftBtnAS_PS(so_529, 0.5f, 529,
                PlayerMonsterGetType.BASE_ON_POSITION,    new[] { 0 },  "HunterFeverButton/DragonCraftBtnAddon_Hunter", new DragonCraftBtnAS_PS.CasterEffect());
            case 530:
              // Ids 530 and 531 pass null instead of the { 0 } position array that 528 and 529
              // use.
              var so_530 = new SkillOutcome[] { new SO_RemoveEA(new EnemyAttribute[] { new HideEnemy_EA() }) };
              return new DragonCraftBtnAS_PS(so_530, 0.3f, 530,
                PlayerMonsterGetType.BASE_ON_POSITION,    null,  "HunterFeverButton/DragonCraftBtnAddon_Hunter", new DragonCraftBtnAS_PS.CasterEffect());
            case 531:
              var so_531 = new SkillOutcome[] { new SO_RemoveEA(new EnemyAttribute[] { new DarkSpaceEA() }), new SO_UnHideGem() };
              return new DragonCraftBtnAS_PS(so_531, 0.5f, 531,
                PlayerMonsterGetType.BASE_ON_POSITION,    null,  "HunterFeverButton/DragonCraftBtnAddon_Hunter", new DragonCraftBtnAS_PS.CasterEffect());
            case 532:
              return new BlockEnemeyAttributePS(EnemyAttributeType.poison);
            case 533:
              // GenericPartySkill receives null where other cases pass a condition.
              return new GenericPartySkill(null, new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_IDS, new [] { 1767 },new FloatBaseOnNumStatusGemAte(GemStatusType.ELECTRIC_GEM_STATUS,true,true,new float[] { 1,2,3,4,5,6},1,1,2)));
            case 534:
              return new MultiTeamSkill(new PartySkill[]
              {
                new Element1AlsoActAsElement2_TS(new[] { 5 }, new[] { 1, 2, 3, 4, 5 }, 0.5f),
                new GenericPartySkill(new SO_AlterMoveGemTime(1,SO_AlterMoveGemTime.NonRepeatIndex.CanRepeat,3)),
              });
            case 535:
              return new MultiTeamSkill(new PartySkill[]
              {
                new Element1AlsoActAsElement2_TS(new[]{3},new []{ 1, 2,3, 4, 5 },0.5f),
                new GenericPartySkill(new SO_AlterMoveGemTime(1,SO_AlterMoveGemTime.NonRepeatIndex.CanRepeat,3)),
              });
            case 536:
              // Ids 536 and 537 use identical conditions and swap which of 3 and 5 is paired with
              // 41 and which with 42.
              return new GenericPartySkill(new[] { new SC_NumGemAte(1, false, true, new[]{3,5},false), new SC_NumGemAte(1, false, true, new[] { 3, 5 }, false) },
                new[]
                {
              new SO_AmendGemElementLinear(3,0,0,41,4,false),new SO_AmendGemElementLinear(5,0,0,42,4,false),
            });
            case 537:
              return new GenericPartySkill(new[] { new SC_NumGemAte(1, false, true, new[] { 3, 5 }, false), new SC_NumGemAte(1, false, true, new[] { 3, 5 }, false) },
                new[]
                {
              new SO_AmendGemElementLinear(5,0,0,41,4,false),new SO_AmendGemElementLinear(3,0,0,42,4,false)
            });
            case 538:
              return new Element1AlsoActAsElement2_TS(new[] { 5, 3 }, new[] {6 }, 0.25f);
            case 539:return new ChangeElementTS(0,2);
            case 540:return new ReduceCD_TS(new FloatBaseOnRaceAndElement(new[]{8},new[] { 1, 2, 3, 4, 5 },new float[]{0,1,2,3,4,5},float.MinValue,PlayerMonsterGetType.SPECIFIC_MONSTER_IDS,new []{ 1754 }),false,new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_IDS,new []{ 1754 }));
            // Ids 541 to 543 place the 2 in a different one of the three ability arguments, always
            // with the same two-entry GetPlayersObj filter.
            case 541:return new AddIDAbilityTeamSkillLocal(1,1,2,new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_IDS_WITH_AMOUNT_FROM_LEFT,new []{1771,2}));
            case 542:return new AddIDAbilityTeamSkillLocal(2,1,1,new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_IDS_WITH_AMOUNT_FROM_LEFT,new []{1771,2}));
            case 543:return new AddIDAbilityTeamSkillLocal(1,2,1,new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_IDS_WITH_AMOUNT_FROM_LEFT,new []{1771,2}));
            case 544:
              return new Element1AlsoActAsElement2_TS(new[] { -2 }, new[] { -2 }, 0.5f);
            case 545:
              return new AddIDAbilityTeamSkillLocal(1.5f,1.5f,1.5f,new GetPlayersObj(PlayerMonsterGetType.LEFT_MOST_SPECIFIC_MONSTER_IDS,new []{1768,1770}));
            case 546:
              return new ChangeLeaderPassiveSkill_TS(new[] { 1430 }, new[] { 1437 });
            case 547:
              return new ChangeLeaderPassiveSkill_TS(new []{1431},new []{1438});
            case 548:
              // Ids 548, 549 and 550 build identical skills.
              return new AddIDAbilityTeamSkillLocal(1.5f,1.5f,1.5f);
            case 549:
              return new AddIDAbilityTeamSkillLocal(1.5f,1.5f,1.5f);
            case 550:
              return new AddIDAbilityTeamSkillLocal(1.5f,1.5f,1.5f);
            case 551:
              return new ChangeTo1stMonsterElementTS(false,true);
            case 552:
              return new SuckBloodEachTurnBaseOnEnemy_TS(10,9999,552,-1,0);
            case 553:
              return new IncreaseAttackFixedRecoverBasedOnRace_TS(new[] { 4 }, 1, 450);
            case 554:
              return new ChangeLeaderPassiveSkill_TS(new []{1446},new []{1447});
            case 556:
              return new ChangeLeaderPassiveSkill_TS(new []{1444},new []{1466});
            case 557:
              return new GenericPartySkill(new SO_IncreaseDamageToEnemy(SO_IncreaseDamageToEnemy.Type.baseOnRace, GetAllRaceInIntArray(new[]{1}), 1.5f, PlayerMonsterGetType.SPECIFIC_MONSTER_IDS, new[] { 1795 }));
            case 558:return new GenericPartySkill(new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, 2));
            case 559:return new GenericPartySkill(new[] { new SO_Element1AlsoActAsElement2(new[] { 1, 2, 3, 4, 5 },  new[] { 1, 2, 3, 4, 5 })});
            case 560:return new GenericPartySkill(new[] { new SO_IncreaseMechSyncPercent(PlayerMonsterGetType.BASE_ON_RACE, new []{10},20)});
            case 561:return new AddMoveGemTime_TS(1);
            case 562:return new AddIDAbilityTeamSkillLocal(1,1,2);
            case 563:
              return new GenericPartySkill(
                    new[]
                    {
                        null,null,new SC_NumComboAte(4,true)
                    },
                    new SkillOutcome[]
                    {
                        new SO_Element1AlsoActAsElement2(new[] { 1 }, new[] { 4 }, 1),
                        new SO_Element1AlsoActAsElement2(new[] { 4 }, new[] { 1 }, 1),
                        new SO_PlayerDamageTakenRate(0.65f,true),
                    });
            case 564: return new ReduceCD_TS(2, false, new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM));
            case 565:
              return new ChangeLeaderPassiveSkill_TS(new []{1482},new []{1483});
            case 566:
              return new GenericPartySkill(new[]
              {
                new SO_Element1AlsoActAsElement2(new[] { 4, 5 }, new[] { 3,6},0.5f),
              });
            case 567:
              // new int[]{} passes an empty source array. The third outcome's table steps from 1
              // down to 0.5 over six entries.
              return new GenericPartySkill(
                    new SkillCondition[3],
                    new SkillOutcome[]
                    {
                        new SO_ChangeGemDuringMoveGem(new[]{1,2,3,4,5,6},-1,true,5,5,99999,false,true),
                        new SO_Element1AlsoActAsElement2_V2(new int[]{}, new[] { 1 }, 0.5f,nonChangeCount:1),
                        new SO_PlayerDamageTakenRate(new FloatBaseOnNumRaceGemEaten(new[]{1,2,3,4,5,6},new[] { 5 },true,true,new float[]{1,0.9f,0.8f,0.7f,0.6f,0.5f},1,1,2.0f),true),
                    });
            case 568:
              return new GenericPartySkill(
                    new SkillCondition[3],
                    new SkillOutcome[]
                    {
                        new SO_ChangeGemDuringMoveGem(new[]{1,2,3,4,5,6},-1,true,6,5,99999,false,true),
                        new SO_ChangeDropGem_V16_0(new[]{5},null,1,2,15,2,5,true,true),
                        new SO_AddBlood(0,true,new FloatBaseOnNumElementGemErase(new[]{2},true,true),8),
                    });
            case 569:
              return new GenericPartySkill(
                    new SkillCondition[5],
                    new SkillOutcome[]
                    {
                        new SO_ChangeGemDuringMoveGem(new[]{1,2,3,4,5,6},-1,true,5,5,99999,false,true),
                        new SO_Element1AlsoActAsElement2_V2(new[]{4}, new[] { 5 }, 0.5f),
                        new SO_Element1AlsoActAsElement2_V2(new[]{5}, new[] { 4 }, 0.5f),
                        new SO_AmendDropGem_V16_0(new[]{0,1,2}, amountAdded:5, effectApplyLevel:0, dropOldGem:false,newGemFirstDroppedIndex:new FloatBaseOnNumElementTypeEaten(new[]{1,2,3},true,false,levelPerEating:new float[]{0,1,2,3})),
                        new SO_AmendDropGem_V16_0(new[]{3,4,5}, amountAdded:4, effectApplyLevel:0, dropOldGem:false,newGemFirstDroppedIndex:new FloatBaseOnNumElementTypeEaten(new[]{1,2,3},true,false,levelPerEating:new float[]{0,1,2,3})),
                    });
            case 570:
              return new ReduceCDMax_TS_V2();
            case 571:
              return new ReduceTotalCDSpecificId(PlayerMonsterGetType.SPECIFIC_MONSTER_IDS_WITH_AMOUNT_FROM_LEFT, new[] { 1857, 1 });
            case 572: return new EraseColumnAmendDropGem_TS(null,1,5,true,false,2,5);
            case 573: return new EraseColumnAmendDropGem_TS(null,2,5,true,false,2,5);
            case 574: return new EraseColumnAmendDropGem_TS(null,3,5,true,false,2,5);
            case 575: return new EraseColumnAmendDropGem_TS(null,4,5,true,false,2,5);
            case 576: return new EraseColumnAmendDropGem_TS(null,5,5,true,false,2,5);
            case 577:
              return new GenericPartySkill_V4(null, new SO_IncreaseAbilityV2(PlayerMonsterGetType.WHOLE_TEAM, null,
                    new FloatBaseOnNumErasedColumn(new[] { 1, 1, 1.5f}, null, true, false, 4)));
            case 578: return new GenericPartySkill(new SkillCondition[2], new SkillOutcome[]
            {
              new SO_preventFixPoseFireBossSkillDamage(),
              new SO_PreventMucusSkillInstantStop()
            });
            case 579: return new AddIDAbilityTeamSkillLocal(1,1,1.2f,new GetPlayersObj(PlayerMonsterGetType.BASE_ON_ELEMENT, new[]{3}));
            case 580: return new AddIDAbilityTeamSkillLocal(1.3f,1.3f,1);
            case 581: return new GenericPartySkill_V3(new SkillCondition[1], new[]
            {
              new SO_ActiveSkill(new FreezeEnemyAndChangeElement(1,-1,freezeTurn:45),7,new SC_PlayerMonsterReachAttack(8000000,PlayerMonsterGetType.BASE_ON_RACE,new[]{8}),new GetPlayersObj(PlayerMonsterGetType.BASE_ON_POSITION,new int[1]))
            });
            case 582: return new GenericPartySkill(
                    new SkillCondition[]
                    {
                        null,null,null,new SC_NumOfElementTypeAte(new[] { 1, 2, 3, 4, 5,6 }, 5,isLast:true, useActualErased:true, increaseDropChancePointAgain:true, isCheckWithMaxErased:true)
                    },new SkillOutcome[]
                    {
                        new SO_AlterMoveGemTime(15,SO_AlterMoveGemTime.NonRepeatIndex.CanRepeat,-20,0,true),
                        new SO_ChangeGemDuringMoveGem(new[]{1,2,3,4,5,6},-1,true,-1,-1,999999,false,true), 
                        new SO_Element1AlsoActAsElement2(new int[]{1,2,3,4,5,6}, new[] { 1 }, 1),
                        new SO_PlayerDamageTakenRate(0.13f),
                    });
            // FloatBaseOnConsoleConfig receives the value 0.75, a label string and the case number
            // 583.
            case 583: return new GenericPartySkill(new SkillCondition[1], new[]{new SO_PlayerDamageTakenRate(new FloatBaseOnConsoleConfig(0.75f,"TS - 583, Damage 25%off",583,0,1))});
            // The named arguments baseAtk and monstIds bind by name, so their order in this call
            // does not matter.
            case 584: return new MultiTeamSkill(new PartySkill[]{
          new Element1AlsoActAsElement2_TS(new int[]{2},new int[]{1,2,3,4,5,6}), 
          new IncreaseBaseAbility_TS(baseAtk: 2500, monstIds: new int[]{  1882,1883,1884,1885,1886,1887,1888,1889 })
        });
            case 585: return new GenericPartySkill(new SkillCondition[1], new[]{new SO_Element1AlsoActAsElement2(new[]{4,6},new[]{4,6},0.5f)});
            case 586: return new GenericPartySkill(new SkillCondition[1], new[]{new SO_PassiveSkill(
            new ModifyAbility_V2(new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM),new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM), 0, 1,0, null, PassiveSkill2.GroupId.ModifyAbility_V2))});
            case 587:
              return new GenericPartySkill_V4(new SkillOutcome[] { new SO_ImmediateExtraAttack(PlayerMonsterGetType.SELF, null, 1, 0.1f, 0, 99999, 3, -1, -1, 0) }, true, 0);
            case 588:
              return new GenericPartySkill_V2(new SkillCondition[]
              {
                null,
              },new[]
              {
                new SO_AmendPMIBaseValue(new GetPlayersObj(PlayerMonsterGetType.BASE_ON_RACE, new[]{8}),500,0,0),
              },4);
            case 589:
              return new AddExtraFullAttack_V2TS(100000, true, true);
            case 590:
              return new ChangeASID_TS(new int[]{2409}, new int[]{2410}, true);
            case 591:
              // Ids 591 to 594 map every value from 1 to 6 onto a single target, which is 2, 3, 4
              // and 5 in turn.
              return new Element1AlsoActAsElement2_TS(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 2 });
            case 592:
              return new Element1AlsoActAsElement2_TS(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 3 });
            case 593:
              return new Element1AlsoActAsElement2_TS(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 4 });
            case 594:
              return new Element1AlsoActAsElement2_TS(new int[] { 1, 2, 3, 4, 5, 6 }, new int[] { 5 });
            case 595:
              return new ReduceTotalCD(2, false, false);
            case 596:
              return new GenericPartySkill(null, new SO_ChangeRaceGem(new[]{3,5,4,2,1},2,3,new FloatBaseOnPlayerMonsterCount(new []{0f,0,2,4,6,8,10},new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_IDS, new []{1922,1924,1926,1928,1930,1932,1934,1936}))));
            case 597:
              return new AddIDAbilityTeamSkillLocal(1.3f,1.3f,1.3f,new GetPlayersObj(PlayerMonsterGetType.BASE_ON_RACE,new[]{2}));
            case 598:
              // Ids 598 and 618 share the FloatBaseOnGetPlayerObjectAmount shape but use different
              // id lists, tables and target filters.
              return new ReduceCD_TS(new FloatBaseOnGetPlayerObjectAmount(new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_IDS, new []{1922,1924,1926,1928,1930,1932,1934,1936}),new []{0f,0,1,2,3,4,5},1,1,10), targetObj: new GetPlayersObj(PlayerMonsterGetType.BASE_ON_RACE, new[]{2}));
            case 599:
              return new GenericPartySkill(
                new[]
                {
                  new SC_HPHigherThanPercentage_BeforeMoveGem(1,true),
                },
                new []
                {
                  new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_IDS_WITH_AMOUNT_FROM_LEFT, new []{1937,1}, 3),
                });
            case 600:
              // Ids 600 to 604 replace five consecutive values one at a time with five consecutive
              // targets, and 605 adds one more pair. All six pass true.
              return new ChangeASID_TS(new int[]{253}, new int[]{2413}, true);
            case 601:
              return new ChangeASID_TS(new int[]{254}, new int[]{2414}, true);
            case 602:
              return new ChangeASID_TS(new int[]{255}, new int[]{2415}, true);
            case 603:
              return new ChangeASID_TS(new int[]{256}, new int[]{2416}, true);
            case 604:
              return new ChangeASID_TS(new int[]{257}, new int[]{2417}, true);
            case 605:
              return new ChangeASID_TS(new int[]{1716}, new int[]{2418}, true);
            case 606:
              return new AddIDAbilityTeamSkillLocal(1.5f,1.5f,1.5f,new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_IDS,new []{ 408, 409, 410, 411, 412, 1298 }));
            case 607:
              // Ids 607 and 608 differ only in the three factors, 5 versus 10.
              return new AddIDAbilityTeamSkillLocal(5,5,5,new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_IDS,new[]{ 451,452,453,454,455 }));
            case 608:
              return new AddIDAbilityTeamSkillLocal(10, 10, 10, new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_IDS, new[] { 451, 452, 453, 454, 455 }));
            case 609:
              return new GenericPartySkill(new SkillCondition[1],new []
              {
                new SO_ChangeGemDuringMoveGem(new[]{1,2,3,4,5,6},-1,true,6,2,99999,false,true)
              });
            case 610:
              return new GenericPartySkill_V3(
                    new SkillCondition[]
                    {
                        null,
                        null
                    },
                    new SkillOutcome[]
                    {
                        new SO_AmendDropGem_V16_3(new []{2},0,true),
                        new SO_RecoverWhenAttacked(0.6f,9999999,new []{2},false)
                    });
            case 611:
              return new GenericPartySkill(new SkillCondition[1],new []
              {
                new SO_AmendGemElementLinear(2,0,0,46,7,true)
              });
            case 612:
              return new GenericPartySkill(new SkillCondition[1], new []
              {
                new SO_IncreaseDamageToEnemy(SO_IncreaseDamageToEnemy.Type.baseOnRace,new []{4},2,PlayerMonsterGetType.SPECIFIC_MONSTER_IDS,new [] {1956,1957,1959,1961})
              });
            case 613:
              return new GenericPartySkill(new [] {new SC_NumGemAtePerCombo(1,new []{6},true,false,true,1)},new []
              {
                new SO_ActiveSkill(new ChangeElementWithPatternAS(6,77),6)
              });
            case 614:
              // Five SC_NumPlayerGetType conditions with counts 1 to 5 over one id list line up
              // with five different outcomes. Id 629 reuses the list with counts 2, 3, 4 and 1 and
              // four outcomes.
              return new GenericPartySkill(
                    new[]
                    {
                        new SC_NumPlayerGetType(1,PlayerMonsterGetType.SPECIFIC_MONSTER_IDs_NOT_DUPLICATE,new []{1955,1956,1957,1958,1959,1960,1961,1962,1967,1968,1969,1971}, useActualErased:true),
                        new SC_NumPlayerGetType(2,PlayerMonsterGetType.SPECIFIC_MONSTER_IDs_NOT_DUPLICATE,new []{1955,1956,1957,1958,1959,1960,1961,1962,1967,1968,1969,1971}, useActualErased:true),
                        new SC_NumPlayerGetType(3,PlayerMonsterGetType.SPECIFIC_MONSTER_IDs_NOT_DUPLICATE,new []{1955,1956,1957,1958,1959,1960,1961,1962,1967,1968,1969,1971}, useActualErased:true),
                        new SC_NumPlayerGetType(4,PlayerMonsterGetType.SPECIFIC_MONSTER_IDs_NOT_DUPLICATE,new []{1955,1956,1957,1958,1959,1960,1961,1962,1967,1968,1969,1971}, useActualErased:true),
                        new SC_NumPlayerGetType(5,PlayerMonsterGetType.SPECIFIC_MONSTER_IDs_NOT_DUPLICATE,new []{1955,1956,1957,1958,1959,1960,1961,1962,1967,1968,1969,1971}, useActualErased:true),
                    },
                    new SkillOutcome[]
                    {
                        new SO_AddMoveGemTime(1.5f),
                        new SO_AmendPMIBaseValue(new GetPlayersObj(PlayerMonsterGetType.LEADER_AND_HELPER),0,0,2),
                        new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, 1.5f),
                        new SO_ChangePuzzleGemLv(new []{1,6}, 5, 2),
                        new SO_ReduceTotalCD(new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM), 3),
                    });
            case 615: 
              return new ChangeLeaderPassiveSkill_TS(new[] { 1517 }, new[] { 1531 });
            case 616:
              return new AddIDAbilityTeamSkillLocal(1.5f,1.5f,1.5f,new GetPlayersObj(PlayerMonsterGetType.LEFT_MOST_SPECIFIC_MONSTER_IDS,new []{ 1958,1963 }));
            case 617:
              return new AddIDAbilityTeamSkillLocal(1.1f,1.1f,1.1f,new GetPlayersObj(PlayerMonsterGetType.BASE_ON_RACE,new []{ 1 }));
            case 618:
              return new ReduceCD_TS(new FloatBaseOnGetPlayerObjectAmount(new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_IDS, new []{1955,1956,1957,1958,1959,1960,1961,1962,1967,1968,1969,1971}),new[] { 0f, 0,2,4,6,8,10},1,1,10), targetObj: new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_IDS,new []{ 1971 }));
            case 619:
              return new ChangeLeaderPassiveSkill_TS(new[] { 1533 }, new[] { 1534 });
            case 620: return new GenericPartySkill(new SkillCondition[1], new[] { new SO_IncreaseElementDropChance(4,0.25f,174) });
            case 621: return new AddIDAbilityTeamSkillLocal(1.5f, 1.5f, 1.5f, new GetPlayersObj(PlayerMonsterGetType.LEFT_MOST_SPECIFIC_MONSTER_IDS, new [] {1981,1081,1082,1083,1084,1085,1086,1087,1088,1089,1090}));
            case 622:
              return new GenericPartySkill(
                    new SkillCondition[]
                    {
                        null,null,
                    },
                    new SkillOutcome[]
                    {
                        new SO_ChangeDropGem_V16_0(null,oriDropGem:new []{1,2,3,4,5},addNum:1,specialEffect:1, minGemCheck: 5),
                        new SO_Element1AlsoActAsElement2(5, 6, 1),
                    });
            case 623:
              return new GenericPartySkill(new SkillCondition[1], new[] { new SO_TurnFixPoseFireBossSkillDamageToHeal()});
            case 624:
              return new MultiTeamSkill(
                    new PartySkill[]
                    {
                        new AddMoveGemTime_TSMandatory(new FloatBaseOnGetPlayerObjectAmount(new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_IDS, new []{1811,1812,1813,1814,1815}),new []{0,0.5f,1,1.5f,2,2.5f,3},1,1,10),null),
                        new GenericPartySkill(new SkillCondition[1], new[] { new SO_ActiveSkill(new ChangeElementWithPatternAS(0,78, true, null, 8),6) }),
                    });
            case 625:
              return new AddIDAbilityTeamSkillLocal(1.8f,1.8f,1.8f,new GetPlayersObj(PlayerMonsterGetType.BASE_ON_RACE, new []{8}));
            case 626:
              return new ReduceTotalCDSpecificId(new List<int>(){1983},2);
            case 627:
              return new GenericPartySkill(new SkillCondition[1], new []{new SO_IgnoreAllFireSkillDamage()});
            case 628:
              return new GenericPartySkill(new SkillCondition[1], new []{new SO_AddBlood(0,true,new FloatBaseOnNumElementGemErase(new []{2},true,true,
                true,true, starValue:0.02f,comboValue: 0.5f),8), 
              });
            case 629:
              return new MultiTeamSkill(new PartySkill[]{
              new AddMoveGemTime_TS(1.5f),
              new GenericPartySkill(
                    new[]
                    {
                        new SC_NumPlayerGetType(2,PlayerMonsterGetType.SPECIFIC_MONSTER_IDS,new []{1955,1956,1957,1958,1959,1960,1961,1962,1967,1968,1969,1971}, useActualErased:true),
                        new SC_NumPlayerGetType(3,PlayerMonsterGetType.SPECIFIC_MONSTER_IDS,new []{1955,1956,1957,1958,1959,1960,1961,1962,1967,1968,1969,1971}, useActualErased:true),
                        new SC_NumPlayerGetType(4,PlayerMonsterGetType.SPECIFIC_MONSTER_IDS,new []{1955,1956,1957,1958,1959,1960,1961,1962,1967,1968,1969,1971}, useActualErased:true),
                        new SC_NumPlayerGetType(1,PlayerMonsterGetType.SPECIFIC_MONSTER_IDS,new []{1955,1956,1957,1958,1959,1960,1961,1962,1967,1968,1969,1971}, useActualErased:true)
                    },
                    new SkillOutcome[]
                    {
                        new SO_AmendPMIBaseValue(new GetPlayersObj(PlayerMonsterGetType.LEADER_AND_HELPER),0,0,2.5f),
                        new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, 1.5f),
                        new SO_ChangePuzzleGemLv(new []{1,6}, 5, 2),
                        new SO_ReduceTotalCD(new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_IDS, new[]{1955,1956,1957,1958,1959,1960,1961,1962,1967,1968,1969,1971}), 3),
                    })});
            case 630: 
              return new MultiTeamSkill(new PartySkill[]{
                new AddMoveGemTime_TSMandatory(2),
              new GenericPartySkill(
                    new SkillCondition[]
                    {
                        null,null,null,
                    },
                    new SkillOutcome[]
                    {
                        new SO_AmendPMIBaseValue(new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM),0,0,1.3f),
                        new SO_Element1AlsoActAsElement2(4,1,0.15f),
                        new SO_Element1AlsoActAsElement2(1,4,0.15f),
                    })});
            case 631: return new GenericPartySkill_V3(new SkillCondition[1], new []{new SO_ReducePlayerDamageTake(0.4f,new []{new SC_HPHigherThanPercentage(1,true)})});
            case 632: 
              // Ids 632 to 636 pass 1 to 5 as the first SO_IncreaseElementDropChance argument and
              // are otherwise identical. Id 620 uses 4 without the second outcome.
              return new GenericPartySkill(
                    new SkillCondition[2],
                    new SkillOutcome[] {new SO_IncreaseElementDropChance(1,0.25f,174), new SO_IncreaseLv2GemEffect(0.3f)});
            case 633: 
              return new GenericPartySkill(
                    new SkillCondition[2],
                    new SkillOutcome[] {new SO_IncreaseElementDropChance(2,0.25f,174), new SO_IncreaseLv2GemEffect(0.3f)});
            case 634: 
              return new GenericPartySkill(
                    new SkillCondition[2],
                    new SkillOutcome[] {new SO_IncreaseElementDropChance(3,0.25f,174), new SO_IncreaseLv2GemEffect(0.3f)});
            case 635: 
              return new GenericPartySkill(
                    new SkillCondition[2],
                    new SkillOutcome[] {new SO_IncreaseElementDropChance(4,0.25f,174), new SO_IncreaseLv2GemEffect(0.3f)});
            case 636:
              return new GenericPartySkill(
                    new SkillCondition[2],
                    new SkillOutcome[] {new SO_IncreaseElementDropChance(5,0.25f,174), new SO_IncreaseLv2GemEffect(0.3f)});
            case 637:
              // Ids 637 to 641 use the same number three times: in the condition, in the element
              // array and as the next argument.
              return new GenericPartySkill(new SC_ActualErasedElement(1, true), new SO_ActiveSkill(new NewChangePuzzleElement_SpecificPosAS(PuzzleGemIndexGetType.BASE_ON_ELEMENT_LV2,new []{1},1,true,5),14));
            case 638:
              return new GenericPartySkill(new SC_ActualErasedElement(2, true), new SO_ActiveSkill(new NewChangePuzzleElement_SpecificPosAS(PuzzleGemIndexGetType.BASE_ON_ELEMENT_LV2,new []{2},2,true,5),14));
            case 639:
              return new GenericPartySkill(new SC_ActualErasedElement(3, true), new SO_ActiveSkill(new NewChangePuzzleElement_SpecificPosAS(PuzzleGemIndexGetType.BASE_ON_ELEMENT_LV2,new []{3},3,true,5),14));
            case 640:
              return new GenericPartySkill(new SC_ActualErasedElement(4, true), new SO_ActiveSkill(new NewChangePuzzleElement_SpecificPosAS(PuzzleGemIndexGetType.BASE_ON_ELEMENT_LV2,new []{4},4,true,5),14));
            case 641:
              return new GenericPartySkill(new SC_ActualErasedElement(5, true), new SO_ActiveSkill(new NewChangePuzzleElement_SpecificPosAS(PuzzleGemIndexGetType.BASE_ON_ELEMENT_LV2,new []{5},5,true,5),14));
            case 642:
              return new GenericPartySkill(new SC_PlayerDamageOverValue(SC_PlayerDamageOverValue.ValueType.ENEMY_HP,new []{2.5f}),
              new SO_ActiveSkill(new GenericPlayerStatusAS(new[] { 2554 }, IconIndex.ICON027, null, new[] { new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, 2) }, 1, 2554,null ), 17, null, new GetPlayersObj(PlayerMonsterGetType.LEADER_AND_HELPER)));
            case 643:
              return new GenericPartySkill(null,
              new SO_EraseGemForOutcome_V2(new GetPuzzleGemIndex(PuzzleGemIndexGetType.SURROUND_ELEMENT_WITHOUT_ELEMENT, new []{1},false), 2, null, null,null, null));
            case 644:
              return new GenericPartySkill(null,new SO_IncreaseMechSyncValueDuringCombo(1,1,false,false,new []{2,3,5}));
            case 645:
              return new GenericPartySkill(null, new SO_IncreaseMechSyncPercent(PlayerMonsterGetType.LEFT_MOST_SPECIFIC_MONSTER_IDS, new []{2019,2022,2024},30));
            case 646:
              return new AddIDAbilityTeamSkillLocal(1.5f,1,1,new GetPlayersObj(PlayerMonsterGetType.LEFT_MOST_SPECIFIC_MONSTER_IDS,new []{2019,2022,2024}));
            case 647: return new ChangeTo1stMonsterElementTS(true, activeSkillAttribute: true, monsterIds: new[] { 1309, 1310, 1562 });
            case 648:
              return new AddIDAbilityTeamSkillLocal(1,1,2,new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_IDS,new []{1562}));
            case 649:
              // atOnce and effectId are named but sit in their own positions, so the positional
              // arguments after them still bind by position. The object initializer sets the three
              // CasterEffect fields after its constructor runs.
              return new DragonCraftBtnAS_PS(new []{
                new SO_ActiveSkill(new GenericPlayerStatusAS(new[] { 2551 }, IconIndex.ICON027, null, new SkillOutcome[] { new SO_IncreaseAbility(PlayerMonsterGetType.SELF, null, 3,3), new SO_AddAbsoluteNumOfCombo(10) }, 1, 2551,null ), 5)}, 
              atOnce: 1, 
              effectId: 649,
              PlayerMonsterGetType.BASE_ON_POSITION, new[] { 0 }, "ApexSkillEffect/DragonCraftBtnAddon_Apex",
              new DragonCraftBtnAS_PS.CasterEffect()
              {
                casterEffectPath     = "ApexSkillEffect/ApexCharacterEffect",
                offset               = new UnityEngine.Vector3(0,0,0.2f),
                                useParticle          = true,
              },
              modelId: 1719);
            case 650: return new DragonCraftBtnAS_PS(new SkillOutcome[]
              {
              new SO_RemoveEA(new EnemyAttribute[]{new DarkSpaceEA()}),
              new SO_ActiveSkill(new ChangePuzzleLvActiveSkill(new[] { 1, 2, 3, 4, 5, 6 }), 5),
              new SO_ActiveSkill(new ChangeRaceGemAS(new []{1,2,3,4,5,6}, 5), 5),
              new SO_ActiveSkill(new GenericPlayerStatusAS(new[] { 2552 }, IconIndex.ICON028, null, new SkillOutcome[]{new SO_preventFixPoseFireBossSkillDamage(),new SO_PreventMucusSkillInstantStop() }, 1, 2552,null ), 5),
              },
              atOnce: 1f, 
              effectId: 650,
              PlayerMonsterGetType.BASE_ON_POSITION, new[] { 0 }, "ApexSkillEffect/DragonCraftBtnAddon_Apex",
              new DragonCraftBtnAS_PS.CasterEffect()
              {
                casterEffectPath     = "ApexSkillEffect/ApexCharacterEffect",
                offset               = new UnityEngine.Vector3(0,0,0.2f),
                                useParticle          = true,
              },
              modelId: 1720);
            case 651:
              return new GenericPartySkill(new SkillCondition[2], new SkillOutcome[]
              {
                new SO_ReduceCD(3,PlayerMonsterGetType.BASE_ON_RACE, new[]{10},false,null,false,false,SkillActiviateTime.None),
                new SO_Element1AlsoActAsElement2(1,6,0.5f),
              });
        }
    }

    /// <summary>
    /// A linear scan that returns the first skill with a matching id, or null when none matches.
    /// Each entry's id is read, so PlayerData.partySkills must not be null and must hold no null
    /// entries.
    /// </summary>
    public static PartySkill GetSkillByID(int id_in)
    {
        for (int i = 0; i < PlayerData.partySkills.Length; i++)
        {
            if (PlayerData.partySkills[i].id == id_in) return PlayerData.partySkills[i];
        }
        return null;
    }

    /// <summary>
    /// Collects every skill with the id, in array order, replacing the result with ArrayLib.Add one
    /// match at a time. When nothing matches, it returns the zero-length array it started with.
    /// </summary>
    public static PartySkill[] GetSkillsByID(int id_in)
    {
        PartySkill[] res = new PartySkill[0];
        for (int i = 0; i < PlayerData.partySkills.Length; i++)
        {
            if (PlayerData.partySkills[i].id == id_in)
            {
                res = ArrayLib.Add(res, PlayerData.partySkills[i]);
            }
        }
        return res;
    }


    /// <summary>
    /// Builds an array holding every entry of PlayerData.partySkills in the same order, appending
    /// one entry at a time through ArrayLib.Add.
    /// </summary>
    public static PartySkill[] GetAllPlayerPartySkills()
    {
        PartySkill[] res = new PartySkill[0];
        for (int i = 0; i < PlayerData.partySkills.Length; i++)
        {
            res = ArrayLib.Add(res, PlayerData.partySkills[i]);
        }
        return res;
    }

    /// <summary>
    /// Resolves card ids and monster ids against Labyrinth.LevelPlayerMonster. It returns first the
    /// card-id matches, in cardIDs order, then the monster-id matches, in team order. The optional
    /// flags drop the leader and the helper.
    /// </summary>
    protected PlayerMonsterInstance[] GetValidPlayerMonster(List<int> cardIDs, bool excludeLeader=false, bool excludeHelper=false, List<int> monsterIDs=null)
    {
        // When both lists are null or empty, it returns an empty array before Labyrinth is
        // touched.
        if ((cardIDs == null || cardIDs.Count == 0) && (monsterIDs == null || monsterIDs.Count == 0)) return new PlayerMonsterInstance[0];
        // Capacity is fixed at six. A seventh match throws IndexOutOfRangeException, and a monster
        // matched by both a card id and a monster id takes two slots.
        PlayerMonsterInstance[] res = new PlayerMonsterInstance[6];
        int counter = 0;
        // Records the card ids already handled, so a repeated card id is looked up only once.
        List<int> monstIDs = new List<int>();


        if (cardIDs != null)
        {
            for (int i = 0; i < cardIDs.Count; i++)
            {
                if (monstIDs.Contains(cardIDs[i])) continue;  // avoid check 2x from cardIDs
                monstIDs.Add(cardIDs[i]);
                // Only the first team monster with this card id is taken. Example: cardIDs {10,
                // 10, 12} against team card ids [12, 10, 10, 7] gives team monsters 1 then 0,
                // because the second 10 is skipped and each search stops at its first hit.
                for (int j = 0; j < Labyrinth.LevelPlayerMonster.Count; j++)
                {
                    if (cardIDs[i] == Labyrinth.LevelPlayerMonster[j].mData.mData.cardId)
                    {
                        // An excluded monster ends the search without being added. If the first
                        // holder of the card id is the leader or helper, no later team monster
                        // with the same card id is taken in its place.
                        if (excludeLeader && Labyrinth.LevelPlayerMonster[j] == Labyrinth.playerLeader) break;
                        if (excludeHelper && Labyrinth.LevelPlayerMonster[j] == Labyrinth.playerHelper) break;
                        res[counter++] = Labyrinth.LevelPlayerMonster[j];
                        break;
                    }
                }
            }
        }
        if (monsterIDs != null)
        {
            // The outer loop runs over the team and the inner loop over the ids, so each team
            // monster is added at most once here, even when monsterIDs repeats an id.
            for (int j = 0; j < Labyrinth.LevelPlayerMonster.Count; j++)
            {
                for (int i = 0; i < monsterIDs.Count; i++)
                {
                    if (monsterIDs[i] == Labyrinth.LevelPlayerMonster[j].mData.mData.monsterId)
                    {
                        // Here break ends only the id scan for this team monster; the team loop
                        // goes on to the next monster.
                        if (excludeLeader && Labyrinth.LevelPlayerMonster[j] == Labyrinth.playerLeader) break;
                        if (excludeHelper && Labyrinth.LevelPlayerMonster[j] == Labyrinth.playerHelper) break;
                        res[counter++] = Labyrinth.LevelPlayerMonster[j];
                        break;
                    }
                }
            }
        }
        // Copies the filled prefix into an array of exactly counter elements, so callers never see
        // the trailing nulls of the six-slot buffer.
        PlayerMonsterInstance[] res2 = new PlayerMonsterInstance[counter];
        for (int i = 0; i < counter; i++)
        {
            res2[i] = res[i];
        }
        return res2;
    }

    /// <summary>
    /// Shows a hint on each monster currently resolved from _cardIDs, using the overload that takes
    /// one PlayerMonsterInstance. The lookup runs fresh on each call and does not use the
    /// activation record.
    /// </summary>
    protected void DisplayPlayerFaceHint()
    {
        PlayerMonsterInstance[] valid = GetValidPlayerMonster(_cardIDs);
        for (int i = 0; i < valid.Length; i++)
        {
            DisplayPlayerFaceHint(valid[i]);
        }
    }

    /// <summary>
    /// Like DisplayPlayerFaceHint, this resolves _cardIDs again at call time, so the two calls
    /// cover the same monsters only if the team has not changed between them.
    /// </summary>
    protected void UnDisplayPlayerFaceHint()
    {
        PlayerMonsterInstance[] valid = GetValidPlayerMonster(_cardIDs);
        for (int i = 0; i < valid.Length; i++)
        {
            UnDisplayPlayerFaceHint(valid[i]);
        }
    }


    /// <summary>
    /// Asks the subclass for a replacement team and accepts it only when both the input and the
    /// proposal hold exactly six cards. Otherwise the original array comes back unchanged: a null
    /// input, an input of five cards, or a null or short proposal all return cards as given, and a
    /// wrong-sized input never reaches the hook.
    /// </summary>
    public Card[] GetNewTeamIfActivate(Card[] cards, int[] cardIDs)
    {
        if (cards != null && cards.Length == 6)
        {
            Card[] new_cards = _GetNewTeamIfActivate(cards, cardIDs);
            if (new_cards != null && new_cards.Length == 6)
            {
                cards = null;
                cards = new_cards;
            }
        }
        return cards;
    }

    /// <summary>
    /// By default it proposes the same array, which GetNewTeamIfActivate then returns.
    /// </summary>
    protected virtual Card[] _GetNewTeamIfActivate(Card[] cards, int[] cardIDs)
    {
        return cards;
    }

    /// <summary>
    /// Replaces the value Activate took from TeamSkill.GetAtNum. A value set before Activate is
    /// lost if Activate then runs with a TeamSkill, because that overwrites _at_num.
    /// </summary>
    public void SetAtNum(float value)
    {
        _at_num = value;
    }

    /// <summary>
    /// Does something only for a non-null monster and a positive round count; a round of 0 or less
    /// leaves the monster unchanged. The total reduction runs first, and ReduceCD(0, false) follows
    /// on the same monster, in that order.
    /// </summary>
    protected void ReduceTotalCD(PlayerMonsterInstance playerMonsterInstance, int round)
    {
        if (playerMonsterInstance != null)
        {
            if (round > 0)
            {
                playerMonsterInstance.ReduceTotalCD(round);
                playerMonsterInstance.ReduceCD(0, false);
            }
        }
    }
}
