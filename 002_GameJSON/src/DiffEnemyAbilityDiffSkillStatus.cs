/*
 * Holds the skill's effect while it is active: on activation it picks one enemy, compares that
 * enemy's attack against a list of thresholds and activates the matching SkillOutcome for the
 * owning player monster. The chosen index, _skillIndex, is the shared state, with -1 meaning
 * nothing chosen; it drives outcome activation, deactivation, the face hint and
 * GetCurrentMultiplier. DeActivate resets it so the next Activate chooses again. Saving writes
 * only the monster, index, icon and id, and loading looks the skill up by id to restore the rest.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiffEnemyAbilityDiffSkillStatus : PlayerStatus
{
    private OBDEZA.MIntParam _e_skillIndex = new OBDEZA.MIntParam();
    int _skillIndex
	{
		get{ return _e_skillIndex.Value; }
		set{ _e_skillIndex.Value = value; }
	}
    private OBDEZA.MIntParam _e_abilityType = new OBDEZA.MIntParam();
    int _abilityType
	{
		get{ return _e_abilityType.Value; }
		set{ _e_abilityType.Value = value; }
	}
    OBDEZA.MFloatParam[] _e_abilitiesValue;
    float[] _abilitiesValue
	{
        set{ ArrayLib.ToMHMFloatParamArray(value, ref _e_abilitiesValue); } 
        get{ return ArrayLib.ToFloatArray(_e_abilitiesValue); }
    }
    SkillOutcome[] _skillOutcomes;
    private OBDEZA.MIntParam _e_showMultiplier = new OBDEZA.MIntParam();
    bool _showMultiplier
    {
        get{ return _e_showMultiplier.Value != 0; }
        set{ _e_showMultiplier.Value = value ? 1 : 0; }
    }
    OBDEZA.MFloatParam[] _e_multipliers;
    float[] _multipliers
	{
        set{ ArrayLib.ToMHMFloatParamArray(value, ref _e_multipliers); } 
        get{ return ArrayLib.ToFloatArray(_e_multipliers); }
    }
    IconIndex _iconIndex;
    public DiffEnemyAbilityDiffSkillStatus(
        PlayerMonsterInstance playerMonsterInstance, OBDEZA.MIntArray groupingIn, IconIndex iconIndexin,
        int abilityType, float[] abilitiesValue, SkillOutcome[] skillOutcomes, int id, bool showMultiplier, float[] multipliers)
    {
        _playerMonsterInstance = playerMonsterInstance;
        // Grouping is kept on the base as a plain int array; _skillIndex starts at -1 so the first
        // Activate chooses a target and an outcome.
        grouping = groupingIn.ToIntArray();
        iconIndex = iconIndexin;
        _abilityType = abilityType;
        _abilitiesValue = abilitiesValue;
        _skillOutcomes = skillOutcomes;
        this.id = id;
        this._showMultiplier = showMultiplier;
        this._multipliers = multipliers;
        _skillIndex = -1;
    }
    /// <summary>
    /// Reads the four values that Save writes after its type code, in the same order; the saved
    /// _skillIndex lets a restored status reapply its outcome without choosing a new enemy.
    /// </summary>
    public DiffEnemyAbilityDiffSkillStatus(int[] saveArray, ref int saveArrayCounter)
    {
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        _skillIndex = saveArray[saveArrayCounter++];
        this.iconIndex = (IconIndex)saveArray[saveArrayCounter++];
        id = saveArray[saveArrayCounter++];
		// Thresholds, outcomes and multipliers are not saved, so they come from the skill
		// definition with this id, whether that is a DiffEnemyAbilityDiffSkillAS itself or one
		// part of a MultiActiveSkill.
		ActiveSkill activeSkill = ActiveSkill.SkillInit(id);
		DiffEnemyAbilityDiffSkillAS tmpDiffEnemyAbilityDiffSkillAS = null;
		if(activeSkill.HaveType<MultiActiveSkill>())
		{
			MultiActiveSkill multiActiveSkill = activeSkill.GetSkillAs<MultiActiveSkill>();
			if(multiActiveSkill.HaveType<DiffEnemyAbilityDiffSkillAS>())
			{
				tmpDiffEnemyAbilityDiffSkillAS = multiActiveSkill.GetSkillAs<DiffEnemyAbilityDiffSkillAS>();
			}
		}
		else if(activeSkill.HaveType<DiffEnemyAbilityDiffSkillAS>())
		{
			tmpDiffEnemyAbilityDiffSkillAS = activeSkill.GetSkillAs<DiffEnemyAbilityDiffSkillAS>();
		}
        if(tmpDiffEnemyAbilityDiffSkillAS != null)
        {
            _abilityType = tmpDiffEnemyAbilityDiffSkillAS.GetAbilityType;
            _abilitiesValue = tmpDiffEnemyAbilityDiffSkillAS.GetAbilitiesValue;
            _skillOutcomes = tmpDiffEnemyAbilityDiffSkillAS.GetSkillOutcomes;
            _showMultiplier = tmpDiffEnemyAbilityDiffSkillAS.GetShowMultiplier;
            _multipliers = tmpDiffEnemyAbilityDiffSkillAS.GetMultipliers;
        }
        else
        {
            // If no matching definition is found, the saved choice is dropped, because there are
            // no outcomes to index.
            _skillIndex = -1;
        }
    }

    public EnemyInstance GetSingleEnemyInstance()
    {
        // if target is an actual enemy, return that one enemy
        EnemyInstance enemyInstance = Labyrinth.currentSelectedTarget;
        if(enemyInstance == null)
        {
            // if no target selected, use Math.Max on abilityType to determine a single enemy:
            // 1. find enemy(s) with the lowest readyRound (at most 999), i.e. the next to act
            // 1.1. if more than 1, among enemies found in step 1, find enemy with highest abilityType
            List<EnemyInstance> enemyInstanceList = new List<EnemyInstance>();
            // Every _abilityType value falls into the same branch, which compares mAttack.
            switch(_abilityType)
            {
                case 0:
                default:
                    // Enemies with a ready round of 999 or more are never selected; if every enemy
                    // is like that, or the battle zone is empty, the list stays empty and null is
                    // returned.
                    int minReadyRound = 999;
                    for(int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
                    {
                        if(Labyrinth.BattleZoneEnemy[i].mData.mReadyRound < minReadyRound)
                        {
                            minReadyRound = Labyrinth.BattleZoneEnemy[i].mData.mReadyRound;
                        }
                    }
                    for(int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
                    {
                        if(Labyrinth.BattleZoneEnemy[i].mData.mReadyRound == minReadyRound)
                        {
                            enemyInstanceList.Add(Labyrinth.BattleZoneEnemy[i]);
                        }
                    }
                    float maxAbilityTypeValue = 0;
                    for(int i = 0; i < enemyInstanceList.Count; i++)
                    {
                        if(enemyInstanceList[i].mData.mAttack >= maxAbilityTypeValue)
                        {
                            maxAbilityTypeValue = enemyInstanceList[i].mData.mAttack;
                        }
                    }
                    // Removes in place and advances i only when nothing was removed, so no element
                    // is skipped; for example, ready rounds {1, 1, 3} with attacks {500, 800, 900}
                    // leave only the second enemy.
                    for(int i = 0; i <= enemyInstanceList.Count-1; )
                    {
                        if(enemyInstanceList[i].mData.mAttack != maxAbilityTypeValue)
                        {
                            enemyInstanceList.RemoveAt(i);
                        }
                        else
                        {
                            i++;
                        }
                    }
                    break;
            }
            if(enemyInstanceList.Count > 0)
            {
                // Enemies that tie on both ready round and attack are split by a random pick among
                // those left.
                return enemyInstanceList[RandLib.Range(0, enemyInstanceList.Count, 4)];
            }
        }
        return enemyInstance;
    }
    public override void Activate()
    {
        // only trigger if it hasn't been triggered already.
        // this prevents permanent 0.5x status and enemy respawns from reactivating multiple times.
        if(_skillIndex == -1)
        {
            EnemyInstance enemyInstance = GetSingleEnemyInstance();
            if(enemyInstance != null)
            {
                switch(_abilityType)
                {
                    case 0:
                    default:
                        // Scans from the last threshold downward and keeps the first one the
                        // attack reaches, which selects the highest threshold reached when the
                        // thresholds ascend; with thresholds {0, 1000, 5000} and attack 3000,
                        // index 1 is chosen. An attack below every threshold leaves -1, and no
                        // outcome runs.
                        for(int i = _abilitiesValue.Length-1; i >= 0; i--)
                        {
                            if(enemyInstance.mData.mAttack >= _abilitiesValue[i])
                            {
                                _skillIndex = i;
                                break;
                            }
                        }
                        break;
                }
            }
        }
        if(_skillIndex != -1)
        {
            // Runs on every Activate once an index is set, including straight after loading, and
            // reuses the index chosen earlier.
            _skillOutcomes[_skillIndex].Activate(null, _playerMonsterInstance, false);
        }
    }
    public override void DeActivate()
    {
        if(_skillIndex != -1)
        {
            _skillOutcomes[_skillIndex].DeActivate();
            // Clearing the index makes the next Activate pick a target again, and TryDisplayHint
            // then removes the face hint.
            _skillIndex = -1;

            TryDisplayHint();
        }
    }
    public float GetCurrentMultiplier()
    {
        if(_skillIndex != -1)
        {
            // Multipliers share the outcome index, so index 1 returns _multipliers[1]; with no
            // choice made the multiplier is 1.
            return _multipliers[_skillIndex];
        }
        return 1f;
    }
    public void TryDisplayHint()
    {
        if(_skillIndex != -1)
        {
            SkillInstance.DisplayPlayerFaceHint(_playerMonsterInstance, null);
        }
        else
        {
            SkillInstance.UnDisplayPlayerFaceHint(_playerMonsterInstance, null);
        }
    }
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = 89; // Defined in RestoreExecute.cs
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
        saveArray[saveArrayCounter++] = _skillIndex;
        saveArray[saveArrayCounter++] = (int)iconIndex;
        saveArray[saveArrayCounter++] = id;
    }
}
