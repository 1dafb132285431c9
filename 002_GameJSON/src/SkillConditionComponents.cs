/*
 * Skill conditions that a skill polls through IsValid, each reading shared static game state
 * (Labyrinth's team and enemies, Puzzle's gem board, RestoreGameplay flags) rather than receiving
 * inputs. Stateless conditions answer from the current board or team on every call. Stateful ones
 * reset their counters in _Activate, hook handlers onto static SkillInstance or enemy events, and
 * unhook them in _DeActivate so handlers don't accumulate across activations. Some keep a cached
 * result through Save/Load, which write and read consecutive slots of a shared int array and
 * advance the counter, so each class must read exactly as many slots, in the same order, as it
 * writes. SkillConditionDuringComboRound forwards the eat-combo event to update callbacks that the
 * base class registers.
 */
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Answers with the value fixed at construction; activation has nothing to set up or tear down.
/// </summary>
public class SC_Const : SkillCondition
{
    private readonly bool _retrunVal;

    public SC_Const(bool returnVal)
    {
        _retrunVal = returnVal;
    }

    #region implemented abstract members of SkillCondition

    protected override void _Activate()
    {
    }

    protected override void _DeActivate()
    {
    }

    public override bool IsValid()
    {
        return _retrunVal;
    }

    #endregion
}

/// <summary>
/// Becomes true once a damage pass ends with any battle-zone enemy at zero or less HP, and stays
/// true until a whole round ends in which the player moved or an enemy round was reduced.
/// </summary>
public class SC_AnyEnemyIsDying : SkillCondition
{
    private bool isValid;

    public override bool IsValid()
    {
        return isValid;
    }

    protected override void _Activate()
    {
        isValid = false;
        SkillInstance.finishDamageEnemyEvent += finishDamageEnemyEventFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
    }

    /// <summary>
    /// Only ever sets the flag, never clears it, so a death seen in an earlier damage pass stays
    /// counted even if later passes find no dying enemy; delayTime is left untouched.
    /// </summary>
    private void finishDamageEnemyEventFunc(ref float delayTime)
    {
        for (var a = 0; a < Labyrinth.BattleZoneEnemy.Count; ++a)
        {
            if (Labyrinth.BattleZoneEnemy[a].mData.mCurrentHP <= 0)
            {
                isValid = true;
                return;
            }
        }
    }

    /// <summary>
    /// The flag survives round ends where neither the player moved nor an enemy round was reduced,
    /// so it carries into the next round in that case.
    /// </summary>
    private void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound)
            isValid = false;
    }

    /// <summary>
    /// Clearing here as well as in _Activate means a reactivated condition never starts from a
    /// stale true.
    /// </summary>
    protected override void _DeActivate()
    {
        isValid = false;
        SkillInstance.finishDamageEnemyEvent -= finishDamageEnemyEventFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
    }
}

/// <summary>
/// Counts enemy deaths during the puzzle round; with isGreater false the count must equal num
/// exactly, otherwise it must be at least num. Example: num 2 with 3 kills passes only when
/// isGreater is true.
/// </summary>
public class SC_NumOfEnemyKilledThisRound : SkillCondition
{
    private readonly int _num;

    private readonly bool _isGreater;
    private int _numOfEnemyKilledThisRound;

    public SC_NumOfEnemyKilledThisRound(int num, bool isGreater = false)
    {
        _num = num;
        _isGreater = isGreater;
    }

    protected override void _Activate()
    {
        _numOfEnemyKilledThisRound = 0;
        // Enemies can appear after activation, so die handlers are re-attached on every enemy
        // appearance, and once right away for the enemies already present.
        SkillInstance.activateSkillAfterEnemyAppearEvent += InitEnemyDieFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;

        InitEnemyDieFunc();
    }

    private void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound)
        {
            _numOfEnemyKilledThisRound = 0;
            InitEnemyDieFunc();
        }
    }

    /// <summary>
    /// Deaths reported while Puzzle.duringPuzzleRound is false are ignored.
    /// </summary>
    private void DieFunc(EnemyInstance enemyInstance)
    {
        if (Puzzle.duringPuzzleRound)
            _numOfEnemyKilledThisRound++;
    }

    /// <summary>
    /// Removing before adding keeps exactly one subscription per enemy, so calling this repeatedly
    /// (on activation, on each appearance, at round end) never counts one death twice.
    /// </summary>
    private void InitEnemyDieFunc()
    {
        for (var a = 0; a < Labyrinth.BattleZoneEnemy.Count; ++a)
        {
            Labyrinth.BattleZoneEnemy[a].dieEvent -= DieFunc;
            Labyrinth.BattleZoneEnemy[a].dieEvent += DieFunc;
        }
    }

    /// <summary>
    /// Detaches only from enemies currently in the battle zone, walking the same list
    /// InitEnemyDieFunc uses.
    /// </summary>
    protected override void _DeActivate()
    {
        _numOfEnemyKilledThisRound = 0;
        for (var a = 0; a < Labyrinth.BattleZoneEnemy.Count; ++a)
        {
            Labyrinth.BattleZoneEnemy[a].dieEvent -= DieFunc;
        }

        SkillInstance.activateSkillAfterEnemyAppearEvent -= InitEnemyDieFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
    }

    public override bool IsValid()
    {
        return _isGreater
            ? _numOfEnemyKilledThisRound >= _num
            : _numOfEnemyKilledThisRound == _num;
    }
}

/// <summary>
/// True when every listed id appears among the team's mData.id values; reverse negates it, so it
/// passes when at least one listed id is missing. An empty id array gives true, or false when
/// reversed.
/// </summary>
public class SC_TeamHasAllMonsterId : SkillCondition
{
    private int[] _monsterIds;
    private bool _reverse;

    public SC_TeamHasAllMonsterId(int[] monsterIds, bool reverse = false)
    {
        _monsterIds = monsterIds;
        _reverse = reverse;
    }

    protected override void _Activate()
    {
    }

    protected override void _DeActivate()
    {
    }

    public override bool IsValid()
    {
        if (_reverse)
            return !_monsterIds.All(i => Labyrinth.LevelPlayerMonster.Select(m => m.mData.id).Contains(i));
        return _monsterIds.All(i => Labyrinth.LevelPlayerMonster.Select(m => m.mData.id).Contains(i));
    }
}

/// <summary>
/// Counts team members whose id is listed, like SC_TeamHasMonsterId, except that while active, if
/// leader and helper share an id and this condition belongs to the helper, the required number
/// becomes 999999: then the &gt;= and == checks fail and the &lt; and != checks pass.
/// </summary>
public class SC_TeamHasMonsterIdOnlyOnceInLeaderOrHelper : SkillCondition
{
    private int[] _monsterIds;
    private int _orgRequireNum;
    private int _requireNum;
    private bool _reversed;
    private bool _isAboveValid;

    public SC_TeamHasMonsterIdOnlyOnceInLeaderOrHelper(int[] monsterIds, int requireNum, bool reversed = false, bool isAboveValid = true)
    {
        // The configured number is kept apart so _DeActivate can undo the override made in
        // _Activate.
        _orgRequireNum = requireNum;
        _monsterIds = monsterIds;
        _requireNum = requireNum;
        _reversed = reversed;
        _isAboveValid = isAboveValid;
    }

    protected override void _Activate()
    {
        if (Labyrinth.playerLeader != null && Labyrinth.playerHelper != null && Labyrinth.playerLeader.mData.id == Labyrinth.playerHelper.mData.id && this.playerMonsterInstance == Labyrinth.playerHelper)
        {
            _requireNum = 999999;
        }
    }

    protected override void _DeActivate()
    {
        _requireNum = _orgRequireNum;
    }

    /// <summary>
    /// Null team slots are skipped; the four outcomes follow the same table as
    /// SC_TeamHasMonsterId.IsValid.
    /// </summary>
    public override bool IsValid()
    {
        if (_isAboveValid)
        {
            return _reversed
                ? Labyrinth.LevelPlayerMonster.Count(m => m != null && _monsterIds.Contains(m.mData.id)) < _requireNum
                : Labyrinth.LevelPlayerMonster.Count(m => m != null && _monsterIds.Contains(m.mData.id)) >= _requireNum;
        }

        return _reversed
            ? Labyrinth.LevelPlayerMonster.Count(m => m != null && _monsterIds.Contains(m.mData.id)) != _requireNum
            : Labyrinth.LevelPlayerMonster.Count(m => m != null && _monsterIds.Contains(m.mData.id)) == _requireNum;
    }
}

public class SC_TeamHasMonsterId : SkillCondition
{
    private int[] _monsterIds;
    private int _requireNum;
    private bool _reversed;
    private bool _isAboveValid;

    public SC_TeamHasMonsterId(int[] monsterIds, int requireNum, bool reversed = false, bool isAboveValid = true)
    {
        _monsterIds = monsterIds;
        _requireNum = requireNum;
        _reversed = reversed;
        _isAboveValid = isAboveValid;
    }

    protected override void _Activate()
    {
    }

    protected override void _DeActivate()
    {
    }

    /// <summary>
    /// Four modes over the count of non-null members with a listed id. Example with requireNum 2
    /// and 3 matching members: default (at least) true, reversed (fewer than) false, exact
    /// (isAboveValid false) false, exact reversed (not equal) true.
    /// </summary>
    public override bool IsValid()
    {
        if (_isAboveValid)
        {
            return _reversed
                ? Labyrinth.LevelPlayerMonster.Count(m => m != null && _monsterIds.Contains(m.mData.id)) < _requireNum
                : Labyrinth.LevelPlayerMonster.Count(m => m != null && _monsterIds.Contains(m.mData.id)) >= _requireNum;
        }

        return _reversed
            ? Labyrinth.LevelPlayerMonster.Count(m => m != null && _monsterIds.Contains(m.mData.id)) != _requireNum
            : Labyrinth.LevelPlayerMonster.Count(m => m != null && _monsterIds.Contains(m.mData.id)) == _requireNum;
    }
}

/// <summary>
/// Treats the first team slot as leader and the last as helper, checking each against its own list;
/// both must match. It compares mData.mData.monsterId, not the mData.id the other team conditions
/// use.
/// </summary>
public class SC_TeamHasSpecificLeaderAndHelper : SkillCondition
{
    private int[] _leaderMonsterIds;
    private int[] _helperMonsterIds;

    public SC_TeamHasSpecificLeaderAndHelper(int[] leaderMonsterIds, int[] helperMonsterIds)
    {
        _leaderMonsterIds = leaderMonsterIds;
        _helperMonsterIds = helperMonsterIds;
    }

    protected override void _Activate()
    {
    }

    protected override void _DeActivate()
    {
    }

    public override bool IsValid()
    {
        bool hasLeader = Array.IndexOf(_leaderMonsterIds, Labyrinth.LevelPlayerMonster[0].mData.mData.monsterId) != -1;
        bool hasHelper = Array.IndexOf(_helperMonsterIds,
            Labyrinth.LevelPlayerMonster[Labyrinth.LevelPlayerMonster.Count - 1].mData.mData.monsterId) != -1;
        return hasLeader && hasHelper;
    }
}

/// <summary>
/// Passes only if every slot is non-null and its id is listed; one null slot makes it false, while
/// an empty team gives true.
/// </summary>
public class SC_WholeTeamIsMonsterId : SkillCondition
{
    private int[] _monsterIds;


    public SC_WholeTeamIsMonsterId(int[] monsterIds)
    {
        _monsterIds = monsterIds;
    }

    protected override void _Activate()
    {
    }

    protected override void _DeActivate()
    {
    }

    public override bool IsValid()
    {
        return Labyrinth.LevelPlayerMonster.All(m => m != null && _monsterIds.Contains(m.mData.id));
    }
}

/// <summary>
/// Decides once and caches: the first IsValid call checks, in order, the global status counter, the
/// player monster status count, each member's single status, status entries bound to a team member,
/// then on/off skills that are on. The first hit gives !reversed; no hit gives reversed.
/// </summary>
public class SC_PlayerHasStatusOrOnOffSkills : SkillCondition
{
    private bool _reversed;

    private bool _valid;
    private bool _valided;

    public SC_PlayerHasStatusOrOnOffSkills(bool reversed = false)
    {
        _reversed = reversed;
    }

    protected override void _Activate()
    {
    }

    protected override void _DeActivate()
    {
    }

    public override bool IsValid()
    {
        // Once decided, the answer stays fixed; nothing in this class clears _valided except Load.
        if (_valided)
            return _valid;


        {
            if (Labyrinth.statusCounter > 0)
            {
                _valid = !_reversed;
                _valided = true;
                // Saving right after caching lets a restored game take this answer through Load
                // instead of re-checking state that may have changed.
                RestoreGameplay.SaveGame(false);
                return !_reversed;
            }
        }

        {
            if (Labyrinth.playerMonsterStatusCount > 0)
            {
                _valid = !_reversed;
                _valided = true;
                RestoreGameplay.SaveGame(false);
                return !_reversed;
            }
        }

        for (int a = 0; a < Labyrinth.LevelPlayerMonster.Count; ++a)
        {
            if (Labyrinth.LevelPlayerMonster[a] != null && Labyrinth.LevelPlayerMonster[a].singlePlayerStatus != null)
            {
                _valid = !_reversed;
                _valided = true;
                RestoreGameplay.SaveGame(false);
                return !_reversed;
            }
        }

        // Status entries are matched to team members by reference, over the first statusCounter
        // entries of Labyrinth.status.
        var levelPlayerMonsters = Labyrinth.LevelPlayerMonster.ToArray();
        for (int a = 0; a < levelPlayerMonsters.Length; ++a)
        {
            for (int b = 0; b < Labyrinth.statusCounter; ++b)
            {
                if (Labyrinth.status[b]._playerMonsterInstance == levelPlayerMonsters[a])
                {
                    _valid = !_reversed;
                    _valided = true;
                    RestoreGameplay.SaveGame(false);
                    return !_reversed;
                }
            }
        }

        // Any non-empty result from the ON_OFF_SKILL_IS_ON query counts as a hit; a null Value
        // counts as none.
        var onOffSkillPmis = new GetPlayersObj(PlayerMonsterGetType.ON_OFF_SKILL_IS_ON, null, null, GetPlayersOption.None);

        if (onOffSkillPmis.Value != null && onOffSkillPmis.Value.Length > 0)
        {
            _valid = !_reversed;
            _valided = true;
            RestoreGameplay.SaveGame(false);
            return !_reversed;
        }

        _valid = _reversed;
        _valided = true;
        RestoreGameplay.SaveGame(false);
        return _reversed;
    }

    /// <summary>
    /// Writes two slots, _valid then _valided; Load reads them back in that order.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = _valid ? 1 : 0;
        saveArray[saveArrayCounter++] = _valided ? 1 : 0;
    }

    public override void Load(int[] saveArray, ref int saveArrayCounter)
    {
        _valid = saveArray[saveArrayCounter++] == 1 ? true : false;
        _valided = saveArray[saveArrayCounter++] == 1 ? true : false;
    }
}

/// <summary>
/// True if any non-null gem among the first Puzzle.numOfPuzzleGem board slots carries a
/// RockGemStatus.
/// </summary>
public class SC_HasRockGemStatus : SkillCondition
{
    #region implemented abstract members of SkillCondition

    protected override void _Activate()
    {
    }

    protected override void _DeActivate()
    {
    }

    public override bool IsValid()
    {
        for (var a = 0; a < Puzzle.numOfPuzzleGem; ++a)
        {
            if (Puzzle.protectedInstance.puzzleGems[a] != null)
            {
                if (Puzzle.protectedInstance.puzzleGems[a].HaveStatus<RockGemStatus>())
                {
                    return true;
                }
            }
        }

        return false;
    }

    #endregion
}

/// <summary>
/// Scans the board for a gem with the status picked by the enum; with isReverse it passes only when
/// no gem has it. An enum value not handled in the switch never matches, so it yields the "none
/// found" answer.
/// </summary>
public class SC_GemHasStatus : SkillCondition
{
    private GemStatusType _targetStatus;

    private bool _isReverse;

    #region implemented abstract members of SkillCondition

    public SC_GemHasStatus(GemStatusType targetStatus, bool isReverse = false)
    {
        _targetStatus = targetStatus;
        _isReverse = isReverse;
    }

    protected override void _Activate()
    {
    }

    protected override void _DeActivate()
    {
    }

    public override bool IsValid()
    {
        for (var a = 0; a < Puzzle.numOfPuzzleGem; ++a)
        {
            var hasIt = false;
            if (Puzzle.protectedInstance.puzzleGems[a] != null)
            {
                switch (_targetStatus)
                {
                    case GemStatusType.DETONATION_GEM_STATUS:
                        hasIt = Puzzle.protectedInstance.puzzleGems[a].HaveStatus<DetonationGemStatus>();
                        break;
                    case GemStatusType.DETONATION_GEM_STATUS_V2:
                        hasIt = Puzzle.protectedInstance.puzzleGems[a].HaveStatus<DetonationGemStatus_V2>();
                        break;
                    case GemStatusType.ELECTRIC_GEM_STATUS:
                        hasIt = Puzzle.protectedInstance.puzzleGems[a].HaveStatus<ElectricGemStatus>();
                        break;
                    case GemStatusType.FREEZE_GEM_STATUS:
                        hasIt = Puzzle.protectedInstance.puzzleGems[a].HaveStatus<FreezeGemStatus>();
                        break;
                    case GemStatusType.HURT_BY_RECOVERY_STATUS:
                        hasIt = Puzzle.protectedInstance.puzzleGems[a].HaveStatus<HurtByRecoveryStatus>();
                        break;
                    case GemStatusType.POWER_GEM_STATUS:
                        hasIt = Puzzle.protectedInstance.puzzleGems[a].HaveStatus<PowerGemStatus>();
                        break;
                    case GemStatusType.POWER_GEM_STATUS_2:
                        hasIt = Puzzle.protectedInstance.puzzleGems[a].HaveStatus<PowerGemStatus2>();
                        break;
                    case GemStatusType.POWER_GEM_STATUS_3:
                        hasIt = Puzzle.protectedInstance.puzzleGems[a].HaveStatus<PowerGemStatus3>();
                        break;
                    case GemStatusType.RACE_GEM_STATUS:
                        hasIt = Puzzle.protectedInstance.puzzleGems[a].HaveStatus<RaceGemStatus>();
                        break;
                    case GemStatusType.ROCK_GEM_STATUS:
                        hasIt = Puzzle.protectedInstance.puzzleGems[a].HaveStatus<RockGemStatus>();
                        break;
                    case GemStatusType.WEAKEN_GEM_STATUS:
                        hasIt = Puzzle.protectedInstance.puzzleGems[a].HaveStatus<WeakenGemStatus>();
                        break;
                }

                // Stops at the first gem that has the status.
                if (hasIt)
                    return _isReverse ? false : true;
            }
        }

        return _isReverse ? true : false;
    }

    #endregion
}

/// <summary>
/// The flag is static, so every instance shares it; within this class only Load sets it.
/// </summary>
public class SC_HasMergedMonster : SkillCondition
{
    public static bool HasMergedMonster = false;

    #region implemented abstract members of SkillCondition

    protected override void _Activate()
    {
    }

    protected override void _DeActivate()
    {
    }

    public override bool IsValid()
    {
        return HasMergedMonster;
    }

    #endregion

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = HasMergedMonster ? 1 : 0;
    }

    /// <summary>
    /// Load can only raise the flag: a saved 0 leaves an existing true in place.
    /// </summary>
    public override void Load(int[] saveArray, ref int saveArrayCounter)
    {
        var value = saveArray[saveArrayCounter++] == 1 ? true : false;
        if (value)
            HasMergedMonster = true;
    }
}

/// <summary>
/// Passes without rolling when any non-null team member's id is in the exceptional list; otherwise
/// it rolls RandLib.Range(0f, 1f, 4) and passes when the roll is at most successChance.
/// </summary>
public class SC_ChanceWithExceptionalMonsterId : SkillCondition
{
    private float _successChance;
    private int[] _exceptionalMonsterId;

    public SC_ChanceWithExceptionalMonsterId(float successChance, int[] exceptionalMonsterId)
    {
        _successChance = successChance;
        _exceptionalMonsterId = exceptionalMonsterId;
    }

    protected override void _Activate()
    {
    }

    protected override void _DeActivate()
    {
    }

    public override bool IsValid()
    {
        if (Labyrinth.LevelPlayerMonster != null && _exceptionalMonsterId != null &&
            Labyrinth.LevelPlayerMonster.Any(m => m != null && _exceptionalMonsterId.Contains(m.mData.id)))
            return true;

        return RandLib.Range(0f, 1f, 4) <= _successChance;
    }
}

/// <summary>
/// Picks one value from weighted buckets at activation and exposes it through GetInt; IsValid is
/// always true, so the skill uses this for its number rather than as a gate.
/// </summary>
public class SC_ChanceGetIntOnly : SkillCondition
{
    private float[] _chances;
    private int[] _values;

    private int _theInt;


    public SC_ChanceGetIntOnly(float[] chances, int[] values)
    {
        _chances = chances;
        _values = values;
    }

    protected override void _Activate()
    {
        // During a restore the roll is skipped because Load supplies the saved value.
        if (RestoreGameplay.isRestoring) return;
        var minRange = 0f;
        // Buckets are cumulative: bucket a spans from the sum of earlier chances to the sum
        // through a, bounds included, so a roll on a shared bound goes to the earlier bucket.
        // Example: chances {0.5, 0.3, 0.2}, values {1, 2, 3}, roll 0.6 misses [0, 0.5], then hits
        // [0.5, 0.8] and yields 2. If the chances sum below 1 and the roll lands above them,
        // values[0] is kept.
        var maxRange = _chances[0];
        _theInt = _values[0];
        var rand = RandLib.Range(0f, 1f, 4);
        for (int a = 0; a < _chances.Length; ++a)
        {
            if (rand >= minRange && rand <= maxRange)
            {
                _theInt = _values[a];
                break;
            }

            minRange += _chances[a];
            if (a + 1 < _chances.Length)
                maxRange += _chances[a + 1];
            else
                maxRange = 1f;
        }

        // The face hint shows for the largest value and is hidden for middle values; the smallest
        // value leaves the hint as it was.
        if (_theInt == _values.Max())
            DisplayPlayerFaceHint();
        else if (_theInt != _values.Min())
            UnDisplayPlayerFaceHint();

        // Saved at once so a restore reproduces this roll through Load instead of rolling again.
        RestoreGameplay.SaveGame(false);
    }

    protected override void _DeActivate()
    {
        UnDisplayPlayerFaceHint();
    }

    public override int GetInt()
    {
        return _theInt;
    }

    #region implemented abstract members of SkillCondition

    public override bool IsValid()
    {
        return true;
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = _theInt;
    }

    /// <summary>
    /// Repeats the hint logic from _Activate so the display matches the restored value.
    /// </summary>
    public override void Load(int[] saveArray, ref int saveArrayCounter)
    {
        _theInt = saveArray[saveArrayCounter++];
        if (_theInt == _values.Max())
            DisplayPlayerFaceHint();
        else if (_theInt != _values.Min())
            UnDisplayPlayerFaceHint();
    }

    #endregion
}

/// <summary>
/// Base for combo-driven conditions: callbacks that the base class adds through
/// AddToConditionUpdateEvent are called from SkillInstance.eatComboEvent. One shared subscription
/// is made when the first callback arrives and dropped when the last leaves, tracked by
/// conditionAddedCounter.
/// </summary>
public abstract class SkillConditionDuringComboRound : SkillCondition
{
    private int conditionAddedCounter;

    private event VoidDelegate eatcomboEvent;

    #region implemented abstract members of SkillCondition

    sealed protected override void _PreActivate()
    {
        // Sealed so subclasses can't change how the update event is set up.
        haveConditionUpdatedEvent = true;
    }

    /// <summary>
    /// Clears the callbacks, the shared subscription and the counter together, so deactivation
    /// leaves nothing attached whatever the counter held.
    /// </summary>
    sealed protected override void _PreDeActivate()
    {
        eatcomboEvent = null;
        SkillInstance.eatComboEvent -= EatComboFunc;
        conditionAddedCounter = 0;
    }

    protected override void AddToConditionUpdateEvent(VoidDelegate del)
    {
        if (conditionAddedCounter == 0)
            SkillInstance.eatComboEvent += EatComboFunc;

        conditionAddedCounter++;
        eatcomboEvent += del;
    }

    /// <summary>
    /// The shared subscription is dropped only when the counter returns to zero.
    /// </summary>
    protected override void RemoveToConditionUpdateEvent(VoidDelegate del)
    {
        conditionAddedCounter--;
        eatcomboEvent -= del;

        if (conditionAddedCounter == 0)
            SkillInstance.eatComboEvent -= EatComboFunc;
    }

    #endregion

    private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem,
        ref float percent, ref float additonalPercentToMagnitude)
    {
        // The combo details are dropped; registered callbacks only learn that a combo was eaten.
        eatcomboEvent();
    }
}

/// <summary>
/// Counts distinct elements eaten this round. Example with num 3: eating elements 1, 2, 2, 4 gives
/// 3 and passes by default; with isLessThan it passes for 3 or fewer; with isAboveOK false it needs
/// exactly 3 in either mode.
/// </summary>
public class SC_AteNumColor : SkillConditionDuringComboRound
{
    private readonly int _num;
    private readonly bool _countHeart;
    private readonly bool _isAboveOK;
    private readonly bool _isLessThan;

    private int _elementCount;
    /// <summary>
    /// Indexed by element number; only slots 1 to 6 are reset, and element 6 is the one skipped
    /// when countHeart is false.
    /// </summary>
    private bool[] eatenElement = new bool[7];

    public SC_AteNumColor(int num, bool countHeart = true, bool isAboveOK = true, bool isLessThan = false, bool displayHint = false)
    {
        _num = num;
        _countHeart = countHeart;
        _isAboveOK = isAboveOK;
        _isLessThan = isLessThan;
        _displayPlayerFaceHint = displayHint;
    }

    #region implemented abstract members of SkillCondition

    protected override void _Activate()
    {
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        // Hooks its own EatComboFunc straight onto SkillInstance.eatComboEvent, apart from the
        // base class's forwarding.
        SkillInstance.eatComboEvent += EatComboFunc;
        _elementCount = 0;
        for (int a = 1; a < 7; ++a)
        {
            eatenElement[a] = false;
        }

        if (_displayPlayerFaceHint)
            InitFaceHintEvent();
    }

    protected override void _DeActivate()
    {
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.eatComboEvent -= EatComboFunc;

        if (_displayPlayerFaceHint)
            RemoveFaceHintEvent();
    }

    public override bool IsValid()
    {
        if (_isLessThan)
            return _isAboveOK ? _elementCount <= _num : _elementCount == _num;
        return _isAboveOK ? _elementCount >= _num : _elementCount == _num;
    }

    public override int GetInt()
    {
        return _elementCount;
    }

    #endregion

    /// <summary>
    /// Resets at every whole-round end, with no moved or reduced-round check.
    /// </summary>
    private void EndWholeRoundFunc()
    {
        _elementCount = 0;
        for (int a = 1; a < 7; ++a)
        {
            eatenElement[a] = false;
        }
    }

    private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem,
        ref float percent, ref float additonalPercentToMagnitude)
    {
        if (!_countHeart && element == 6)
            return;

        if (!eatenElement[element])
        {
            eatenElement[element] = true;
            _elementCount++;
        }
    }
}

/// <summary>
/// Counts combos eaten this round and passes when the count lies within startRange to endRange
/// inclusive; reversed passes outside it. Example: range 3 to 5 passes for 4 combos and fails for
/// 6. With onlyCountFirstDetect, only combos eaten before eventCalledBeforeNewGemMoveDown first
/// fires in the round count.
/// </summary>
public class SC_NumComboRangeAte : SkillConditionDuringComboRound
{
    private readonly int _startRange;
    private readonly int _endRange;
    private readonly bool _isReverse;
    private readonly bool _onlyCountFirstDetect;
    private int _achievedNum;

    private bool duringFirstDetect;

    public SC_NumComboRangeAte(int startRange, int endRange, bool onlyCountFirstDetect, bool isReverse = false)
    {
        _startRange = startRange;
        _endRange = endRange;
        _onlyCountFirstDetect = onlyCountFirstDetect;
        _isReverse = isReverse;
    }

    #region implemented abstract members of SkillCondition

    protected override void _Activate()
    {
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
        _achievedNum = 0;
        duringFirstDetect = true;
    }

    protected override void _DeActivate()
    {
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
    }

    public override bool IsValid()
    {
        var achieved = false;
        if (_achievedNum >= _startRange && _achievedNum <= _endRange)
            achieved = true;

        if (_isReverse)
            achieved = !achieved;

        return achieved;
    }

    #endregion

    private void EndWholeRoundFunc()
    {
        _achievedNum = 0;

        duringFirstDetect = true;
    }

    private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem,
        ref float percent, ref float additonalPercentToMagnitude)
    {
        if (_onlyCountFirstDetect)
        {
            if (duringFirstDetect)
            {
                _achievedNum++;
            }
        }
        else
        {
            _achievedNum++;
        }
    }

    /// <summary>
    /// Closes the first-detection window until the next round end reopens it.
    /// </summary>
    private void FirstGemMoveDownFunc()
    {
        duringFirstDetect = false;
    }
}
