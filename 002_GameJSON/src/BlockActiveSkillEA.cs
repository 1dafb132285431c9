/*
 * Enemy attributes that stop chosen player monsters from using active skills while active. Each
 * matching monster gets SetFalse, a chain visual spawned after a short delay, and optionally its
 * own clone of a SkillOutcome. UnLock frees some or all monsters, and _DeActivate and
 * ForceDeActivate free every one. The stacked chain visual counts down one chain per whole round
 * in which Puzzle.protectedData.haveMoved is set. Save writes a type tag and ten values, and Load
 * takes them without that tag, rebuilds the block and replays deactivation. HunterXHunterPS is a
 * party skill whose outcomes fire on a craft press and end with the round.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// Version that picks monsters by a single race or element, with an optional player-type filter and
/// an optional condition checked at activation.
/// </summary>
public class BlockActiveSkillEA : NewEnemyAttribute
{
    /// <summary>
    /// Prefabs are loaded from Resources for each instance when it is constructed: the single chain
    /// group, the stacked group, and a single link that is placed inside the stacked group.
    /// </summary>
    GameObject chainEffect_GO = Resources.Load("ChainGroup") as GameObject;
    GameObject chainEffect2_GO = Resources.Load("ChainBigGroup") as GameObject;
    GameObject chainObject_GO = Resources.Load("Chain") as GameObject;
    /// <summary>
    /// Spawned visuals, appended by DelayEffect; UnLock sets an entry to null instead of removing
    /// it, so indexes stay stable and HaveChainActive skips the gaps.
    /// </summary>
    public List<ChainEffect> chainEffect = new List<ChainEffect>();
    public List<ChainEffect2> chainEffect2 = new List<ChainEffect2>();
    /// <summary>
    /// Set when activation did not apply the block (HaveBlockedThisType(lockActiveSkill) true or
    /// RestoreGameplay.useNewEnemy false); Load then does not rebuild the block.
    /// </summary>
    bool hadBlock = false;
    bool unLockAll = false;
    /// <summary>
    /// Number of monsters this attribute currently holds blocked; the restore loops in UnLock,
    /// _DeActivate and ForceDeActivate run only while it is above zero.
    /// </summary>
    int addCount = 0;
    int _race;
    int _element;
    int[] _elementArr;
    /// <summary>
    /// Chain links per stacked visual and the rounds left for ChainUnblock; it is decremented,
    /// saved and restored, so it holds what remains rather than the start value.
    /// </summary>
    int _chainCount;
    bool _useOtherEffect;
    SkillOutcome _skillOutcome;
    SkillCondition _skillConditionToBlock;
    SkillOutcome[] _skillOutcomeForMonster;
    /// <summary>
    /// Both arrays are indexed by position in Labyrinth.LevelPlayerMonster and sized for six slots.
    /// _unlockedIndex marks slots freed by UnLock and is saved; _chainedIndex marks slots that
    /// count in addCount so each is subtracted once.
    /// </summary>
    bool[] _unlockedIndex = new bool[6];
    bool[] _chainedIndex = new bool[6];
    PlayerMonsterGetType _type;
    int[] _args;
    /// <summary>
    /// Null means no player-type filter; otherwise only monsters found in this array can be
    /// blocked.
    /// </summary>
    PlayerMonsterInstance[] availableInstance;
    public BlockActiveSkillEA(int race = 0,
        int element = 0,
        bool useOtherEffect = false,
        int chainCount = 0,
        SkillOutcome skillOutcome = null,
        SkillCondition skillConditionToBlock = null,
        PlayerMonsterGetType type = PlayerMonsterGetType.NONE, int[] args = null)
    {
        // This tag is what GetEnemeyWithSpecificAttribute matches on and what Save writes first.
        enemyAttributeType = EnemyAttributeType.blockPlayerActiveSKill;

        _race = race;
        _element = element;
        _useOtherEffect = useOtherEffect;
        _chainCount = chainCount;
        _skillOutcome = skillOutcome;
        _skillConditionToBlock = skillConditionToBlock;
        _type = type;
        _args = args;

        availableInstance = null;
    }

    /// <summary>
    /// Returns false once unLockAll has been set by UnLock or restored by Load.
    /// </summary>
    public override bool CanFreezeSkill()
	{
		return !unLockAll;
	}

	/// <summary>
	/// Passes the chosen monsters, or null for all of them, straight to UnLock.
	/// </summary>
	public override void FreezeSkillActivate(PlayerMonsterInstance[] specificMonsters = null)
	{
		UnLock(specificMonsters);
	}

    /// <summary>
    /// Collects this attribute for a caller searching by type: it writes itself and its owning
    /// enemy's index in Labyrinth.BattleZoneEnemy at counter and advances counter, so the caller's
    /// arrays need room for one more entry.
    /// </summary>
    public override void GetEnemeyWithSpecificAttribute(EnemyAttributeType enemeyAttributeType, ref EnemyAttribute[] enemyAttribute, ref int[] enemyInstanceIndex, ref int counter)
    {
        if (enemeyAttributeType != EnemyAttributeType.blockPlayerActiveSKill)
            return;

        enemyAttribute[counter] = this;
        enemyInstanceIndex[counter] = Labyrinth.BattleZoneEnemy.IndexOf(_enemyInstance);

        counter++;
    }

    /// <summary>
    /// True while any spawned chain visual is still referenced; entries nulled by UnLock no longer
    /// count.
    /// </summary>
    public bool HaveChainActive()
    {
        for (int i = 0; i < chainEffect.Count; i++)
        {
            if (chainEffect[i] != null)
                return true;
        }

        for (int i = 0; i < chainEffect2.Count; i++)
        {
            if (chainEffect2[i] != null)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Applies the block. ChainUnblock is subscribed first, so it runs at round end even when no
    /// monster is blocked. The outcome array is sized before the loop writes into it. The condition
    /// is evaluated once here and not rechecked while the block lasts.
    /// </summary>
    protected override void _Activate()
    {
        _enemyInstance.DisplayBossIcon(IconIndex.ICON030);
        SkillInstance.endWholeRoundEvent += ChainUnblock;
        if(_args != null && _type != PlayerMonsterGetType.NONE)
        {
            // The filter is built only when both a type and arguments are given.
            availableInstance = SkillInstance.GetPlayerMonstersByType(_type, _args, null, GetPlayersOption.None);
        }
        if(_skillOutcome != null)
        {
            _skillOutcomeForMonster = new SkillOutcome[Labyrinth.LevelPlayerMonster.Count];
        }
        bool available = true;
        if (_skillConditionToBlock != null)
        {
            // Activate(0) is called before IsValid so the condition is evaluated now; if it is
            // false no monster is blocked, yet hadBlock stays false.
            _skillConditionToBlock.Activate(0);
            available = _skillConditionToBlock.IsValid();
        }
        // Skipped when HaveBlockedThisType(lockActiveSkill) is true or RestoreGameplay.useNewEnemy
        // is false; hadBlock then records that nothing was applied.
        if (!HaveBlockedThisType(EnemyAttributeType.lockActiveSkill) && RestoreGameplay.useNewEnemy)
        {
            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                // A null filter admits every monster.
                if(availableInstance == null ||(availableInstance != null && Array.IndexOf(availableInstance, Labyrinth.LevelPlayerMonster[i]) != -1))
                {
                    // Race and element both zero match every monster; otherwise a monster matches
                    // on element or on race. With _race 3 and _element 2, a monster of element 2
                    // and race 1 matches, one of element 1 and race 3 matches, and one of element
                    // 1 and race 1 does not.
                    if (_race == 0 && _element == 0 || (Labyrinth.LevelPlayerMonster[i].mData.mElement == _element || Labyrinth.LevelPlayerMonster[i].mData.race == _race))
                    {
                        if (available)
                        {
                            addCount++; 
                            // The visual appears 0.15 seconds later through the shared
                            // CoroutineControl, while skill use is blocked at once on the next
                            // line.
                            CoroutineControl.instance.StartCoroutine(DelayEffect(i));
                            // Blocks skill use with this attribute as the argument; the
                            // SetTrue(this) calls in UnLock and the deactivation paths pair with
                            // it.
                            Labyrinth.LevelPlayerMonster[i].playerCanUseSkill.SetFalse(this);
                            _chainedIndex[i] = true;
                            if(_skillOutcome != null)
                            {
                                if(_skillOutcomeForMonster[i] == null)
                                {
                                    // Each monster has its own clone, activated on that monster
                                    // and deactivated for that monster alone in UnLock; an
                                    // existing clone in the slot is reused.
                                    _skillOutcomeForMonster[i] = _skillOutcome.Clone();
                                }
                                _skillOutcomeForMonster[i].Activate(null, Labyrinth.LevelPlayerMonster[i]);
                            } 
                        }
                    }
                }
            }
        }
        else
        {
            hadBlock = true;
        }
    }

    /// <summary>
    /// Spawns the chain visual for slot i after 0.15 seconds, reading
    /// Labyrinth.LevelPlayerMonster[i] at that moment. noAni, which Load passes as
    /// RestoreGameplay.isMergingMonster, calls DelayEnabledRenderer on the new visual.
    /// </summary>
    IEnumerator DelayEffect (int i, bool noAni = false)
    {
        yield return new WaitForSeconds(0.15f);

        if (!_useOtherEffect)
        {
            // Single group: spawned at the monster and turned 180 degrees about Y, then
            // initialised with a wide flag when widthPortion is above 1. It is offset 15 units
            // along its own z axis and parented to the monster so it follows it. Setting
            // transform.parent keeps the world position reached by the offset.
            GameObject go = MonoBehaviour.Instantiate(chainEffect_GO, Labyrinth.LevelPlayerMonster[i].myT.position, Quaternion.Euler(0f, 180f, 0f)) as GameObject;
            chainEffect.Add(go.GetComponent<ChainEffect>());
            chainEffect[chainEffect.Count - 1].Init(
                Labyrinth.LevelPlayerMonster[i].mData.widthPortion > 1 ? true : false,
                Labyrinth.LevelPlayerMonster[i]);
            go.transform.Translate(0f, 0f, 15f);
            go.transform.parent = Labyrinth.LevelPlayerMonster[i].myT;
            if (noAni)
            {
                chainEffect[chainEffect.Count - 1].DelayEnabledRenderer();
            }
        }
        else
        {
            GameObject go = MonoBehaviour.Instantiate(chainEffect2_GO, Labyrinth.LevelPlayerMonster[i].myT.position, Quaternion.Euler(0f, 180f, 0f)) as GameObject;
            chainEffect2.Add(go.GetComponent<ChainEffect2>());
            // Stacked group: one link per remaining chain, each 0.1 further back on world z, so
            // _chainCount 3 gives links at offsets 0, -0.1 and -0.2; with _chainCount 0 no links
            // are added.
            for (int j = 0; j < _chainCount; j++)
            {
                GameObject chainEffectGO = MonoBehaviour.Instantiate(chainObject_GO, Labyrinth.LevelPlayerMonster[i].myT.position - new Vector3(0f, 0f, 0.1f * j), Quaternion.Euler(0f, 180f, 0f)) as GameObject;
                chainEffectGO.transform.parent = go.transform;
                chainEffect2[chainEffect2.Count - 1].SetEffectGroup(chainEffectGO.transform,
                    Labyrinth.LevelPlayerMonster[i].mData.widthPortion == 1 ? false : true, Labyrinth.LevelPlayerMonster[i]);
            }
            // LockEffect runs after every link is registered through SetEffectGroup; the group is
            // then offset 8 units along its own z axis and parented to the monster.
            chainEffect2[chainEffect2.Count - 1].LockEffect();
            go.transform.Translate(0f, 0f, 8f);
            go.transform.parent = Labyrinth.LevelPlayerMonster[i].myT;
            if (noAni)
            {
                chainEffect2[chainEffect2.Count - 1].DelayEnabledRenderer();
            }
        }
    }

    /// <summary>
    /// Normal end of the block. It returns early, leaving the block in place, while the owning
    /// enemy has an evolution and no merge is under way. Otherwise it releases every slot and ends
    /// each outcome clone. It hides the single chain visuals after 0.5 seconds and unsubscribes
    /// ChainUnblock, leaving stacked visuals untouched.
    /// </summary>
    protected override void _DeActivate()
    {
        if (_enemyInstance.mData.haveEvolution && !RestoreGameplay.isMergingMonster)
            return;

        if (addCount > 0)
        {
            for(int i =0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                // Every slot is released, not only those marked in _chainedIndex.
                Labyrinth.LevelPlayerMonster[i].playerCanUseSkill.SetTrue(this);
                if(_skillOutcome != null && _skillOutcomeForMonster[i] != null)
                {
                    _skillOutcomeForMonster[i].DeActivate();
                }
            }
            addCount = 0;
        }

        for (int i = 0; i < chainEffect.Count; i++)
        {
            if (chainEffect[i] != null)
            {
                CoroutineControl.instance.StartCoroutine(SetChainActive(chainEffect[i]));
            }
        }
        SkillInstance.endWholeRoundEvent -= ChainUnblock;
    }

    /// <summary>
    /// Round-end countdown for the stacked visual, counted only in rounds where the player moved.
    /// Each counted call lowers _chainCount by one and passes the new value to every remaining
    /// ChainEffect2, unlocking their effect at zero. Starting at 2, the first counted round leaves
    /// 1 and the second reaches 0 and unlocks. Nothing happens once _chainCount is 0 or no stacked
    /// visual exists.
    /// </summary>
    void ChainUnblock()
    {
        if (!Puzzle.protectedData.haveMoved)
            return;

        if (_chainCount > 0 && chainEffect2.Count > 0)
        {
            _chainCount--;
            for (int i = 0; i < chainEffect2.Count; i++)
            {
                if (chainEffect2[i] != null)
                {
                    chainEffect2[i].UnLockChain(_chainCount);
                    if (_chainCount <= 0)
                    {
                        chainEffect2[i].UnLockEffect();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides a single chain visual after 0.5 seconds; the null checks cover a visual destroyed
    /// during the wait, which Unity's overloaded equality reports as null.
    /// </summary>
    IEnumerator SetChainActive(ChainEffect chain)
    {
        yield return new WaitForSeconds(0.5f);
        if(chain != null && chain.gameObject != null)
            chain.gameObject.SetActive(false);
    }

    /// <summary>
    /// Ends the block whatever the owner's evolution state, unlike _DeActivate. It unsubscribes
    /// first, releases every slot and ends outcome clones. Both kinds of chain visual are unlocked
    /// in place instead of hidden. isDeActivated is set so Save records it and Load calls this
    /// again.
    /// </summary>
    public override void ForceDeActivate()
    {
        SkillInstance.endWholeRoundEvent -= ChainUnblock;
        if (addCount > 0)
        {
            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                Labyrinth.LevelPlayerMonster[i].playerCanUseSkill.SetTrue(this);
                if (_skillOutcome != null && _skillOutcomeForMonster[i] != null)
                {
                    _skillOutcomeForMonster[i].DeActivate();
                }
            }
            addCount = 0;
        }
        for (int i = 0; i < chainEffect.Count; i++)
        {
            if (chainEffect[i] != null)
            {
                chainEffect[i].UnLockEffect();
            }
        }
        for (int i = 0; i < chainEffect2.Count; i++)
        {
            if (chainEffect2[i] != null)
            {
                chainEffect2[i].UnLockEffect();
            }
        }

        isDeActivated = true;
    }

    IEnumerator DelayEndEffect(int i)
    {
        yield return new WaitForSeconds(0.15f);
        chainEffect[i].UnLockEffect();
    }

    /// <summary>
    /// Writes eleven ints: the type tag, hadBlock, isDeActivated, unLockAll, the remaining
    /// _chainCount, and a 0 or 1 for each entry of _unlockedIndex. saveArrayCounter ends just past
    /// the last value, so the caller's array needs that room.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = (int)EnemyAttributeType.blockPlayerActiveSKill;
        saveArray[saveArrayCounter++] = hadBlock ? 1 : 0;
        saveArray[saveArrayCounter++] = isDeActivated ? 1 : 0;
        saveArray[saveArrayCounter++] = unLockAll ? 1 : 0;
        saveArray[saveArrayCounter++] = _chainCount;
        for(int i = 0; i < _unlockedIndex.Length; i++)
        {
            saveArray[saveArrayCounter++] = _unlockedIndex[i] ? 1 : 0;
        }
    }

    /// <summary>
    /// Frees the given monsters, or all when the argument is null. unLockAll is set when the
    /// argument is null or has as many entries as there are player monsters, comparing counts only.
    /// </summary>
    public void UnLock(PlayerMonsterInstance[] specificMonsters = null)
    {
        if (specificMonsters == null || specificMonsters.Length == Labyrinth.LevelPlayerMonster.Count)
            unLockAll = true;
        // Nothing is freed while no monster is blocked, but unLockAll is still set above.
        if (addCount > 0)
        {
            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                if (Labyrinth.LevelPlayerMonster[i] != null)
                {
                    if (specificMonsters == null || specificMonsters.Contains(Labyrinth.LevelPlayerMonster[i]))
                    {
                        // Recorded even for monsters this attribute never chained, so Load will
                        // not chain them later.
                        _unlockedIndex[i] = true;
                        Labyrinth.LevelPlayerMonster[i].playerCanUseSkill.SetTrue(this);
                        // Only chained slots lower addCount, so unlocking the same monster twice
                        // subtracts once.
                        if (_chainedIndex[i])
                        {
                            _chainedIndex[i] = false;
                            addCount--;
                        }
                        if (_skillOutcome != null && _skillOutcomeForMonster[i] != null)
                        {
                            _skillOutcomeForMonster[i].DeActivate();
                        }
                        if (!_useOtherEffect)
                        {
                            for (int j = 0; j < chainEffect.Count; j++)
                            {
                                // The visual is matched by the monster it was made for; its slot
                                // is set to null rather than removed so other indexes stay valid.
                                if (chainEffect[j] != null && chainEffect[j].PlayerMonsterInstance == Labyrinth.LevelPlayerMonster[i])
                                {
                                    chainEffect[j].UnLockEffect();
                                    chainEffect[j] = null;
                                }
                            }
                        }
                        else
                        {
                            for (int j = 0; j < chainEffect2.Count; j++)
                            {
                                if (chainEffect2[j] != null && chainEffect2[j].PlayermonsterInstance == Labyrinth.LevelPlayerMonster[i])
                                {
                                    chainEffect2[j].UnLockEffect();
                                    chainEffect2[j] = null;
                                }
                            }
                        }
                    }
                }
            }    
        }
        // Freeing everyone forces the count to zero, so the restore loops in the deactivation
        // paths are skipped afterwards.
        if (unLockAll && addCount > 0)
        {
            addCount = 0;
        }
    }

    /// <summary>
    /// Reads the saved values without the leading type tag: index 0 hadBlock, 1 isDeActivated, 2
    /// unLockAll, 3 _chainCount, 4 to 9 the six unlocked flags. A null array leaves the state
    /// unchanged.
    /// </summary>
    public override void Load(int[] saveArray)
    {
        if (saveArray == null)
            return;

        hadBlock = saveArray[0] == 1 ? true : false;
        unLockAll = saveArray[2] == 1 ? true : false;
        _chainCount = saveArray[3];
        for(int i =0; i < _unlockedIndex.Length; i++)
        {
            _unlockedIndex[i] = saveArray[i + 4] == 1 ? true : false;
        }
        // The condition is evaluated again rather than restored from the save.
        bool available = true;
        if (_skillConditionToBlock != null)
        {
            _skillConditionToBlock.Activate(0);
            available = _skillConditionToBlock.IsValid();
        }
        if (!hadBlock && !unLockAll && available)
        {
            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                // Skips slots freed before saving and monsters whose skill use is already blocked;
                // the lockActiveSkill result comes from the saved hadBlock instead of a new check.
                if (!_unlockedIndex[i] && Labyrinth.LevelPlayerMonster[i].playerCanUseSkill.isTrue)
                {
                    if (_race == 0 && _element == 0 || (Labyrinth.LevelPlayerMonster[i].mData.mElement == _element || Labyrinth.LevelPlayerMonster[i].mData.race == _race))
                    {
                        CoroutineControl.instance.StartCoroutine(DelayEffect(i, RestoreGameplay.isMergingMonster));
                        _chainedIndex[i] = true;
                        Labyrinth.LevelPlayerMonster[i].playerCanUseSkill.SetFalse(this);
                        addCount++;
                        if (_skillOutcome != null)
                        {
                            if (_skillOutcomeForMonster[i] == null)
                            {
                                _skillOutcomeForMonster[i] = _skillOutcome.Clone();
                            }
                            _skillOutcomeForMonster[i].Activate(null, Labyrinth.LevelPlayerMonster[i]);
                        }
                    }
                }
            }
        }
        // Applied last, so when the saved state was deactivated the block is first rebuilt and
        // then fully ended.
        if (saveArray[1] == 1)
        {
            ForceDeActivate();
        }
    }
}

/// <summary>
/// Same block, but monsters are picked only by element from an array, with no type filter and no
/// activation condition.
/// </summary>
public class BlockActiveSkillEA_v2 : NewEnemyAttribute
{
    GameObject chainEffect_GO = Resources.Load("ChainGroup") as GameObject;
    GameObject chainEffect2_GO = Resources.Load("ChainBigGroup") as GameObject;
    GameObject chainObject_GO = Resources.Load("Chain") as GameObject;
    public List<ChainEffect> chainEffect = new List<ChainEffect>();
    public List<ChainEffect2> chainEffect2 = new List<ChainEffect2>();
    bool hadBlock = false;
    bool unLockAll = false;
    int addCount = 0;
    int _race;
    /// <summary>
    /// Elements to block; a monster matches if its element equals any entry.
    /// </summary>
    int[] _elementArr;
    int _chainCount;
    bool _useOtherEffect;
    SkillOutcome _skillOutcome;
    SkillOutcome[] _skillOutcomeForMonster;
    bool[] _unlockedIndex = new bool[6];
    bool[] _chainedIndex = new bool[6];
    public BlockActiveSkillEA_v2(int race = 0,
        int[] element = null,
        bool useOtherEffect = false,
        int chainCount = 0,
        SkillOutcome skillOutcome = null)
    {
        enemyAttributeType = EnemyAttributeType.blockPlayerActiveSKill;

        _race = race;
        _elementArr = element;
        _useOtherEffect = useOtherEffect;
        _chainCount = chainCount;
        _skillOutcome = skillOutcome;
    }

    public override bool CanFreezeSkill()
    {
        return !unLockAll;
    }

    public override void FreezeSkillActivate(PlayerMonsterInstance[] specificMonsters = null)
    {
        UnLock(specificMonsters);
    }

    public override void GetEnemeyWithSpecificAttribute(EnemyAttributeType enemeyAttributeType, ref EnemyAttribute[] enemyAttribute, ref int[] enemyInstanceIndex, ref int counter)
    {
        if (enemeyAttributeType != EnemyAttributeType.blockPlayerActiveSKill)
            return;

        enemyAttribute[counter] = this;
        enemyInstanceIndex[counter] = Labyrinth.BattleZoneEnemy.IndexOf(_enemyInstance);

        counter++;
    }

    public bool HaveChainActive()
    {
        for (int i = 0; i < chainEffect.Count; i++)
        {
            if (chainEffect[i] != null)
                return true;
        }

        for (int i = 0; i < chainEffect2.Count; i++)
        {
            if (chainEffect2[i] != null)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Same sequence as the first version minus the filter and condition. It subscribes the
    /// countdown, sizes the outcome array, then blocks each monster whose element is listed.
    /// hadBlock is set instead when the lockActiveSkill check or the new-enemy mode rules the block
    /// out.
    /// </summary>
    protected override void _Activate()
    {
        _enemyInstance.DisplayBossIcon(IconIndex.ICON030);
        SkillInstance.endWholeRoundEvent += ChainUnblock;
        if (_skillOutcome != null)
        {
            _skillOutcomeForMonster = new SkillOutcome[Labyrinth.LevelPlayerMonster.Count];
        }
        if (!HaveBlockedThisType(EnemyAttributeType.lockActiveSkill) && RestoreGameplay.useNewEnemy)
        {
            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                // Each monster's element is compared with every entry; with entries 1 and 4,
                // monsters of element 1 or 4 are blocked.
                for (int j = 0; j < _elementArr.Length; j++)
                {
                    if (Labyrinth.LevelPlayerMonster[i].mData.mElement == _elementArr[j])
                    {
                        addCount++;
                        CoroutineControl.instance.StartCoroutine(DelayEffect(i));
                        Labyrinth.LevelPlayerMonster[i].playerCanUseSkill.SetFalse(this);
                        _chainedIndex[i] = true;
                        if (_skillOutcome != null)
                        {
                            if (_skillOutcomeForMonster[i] == null)
                            {
                                _skillOutcomeForMonster[i] = _skillOutcome.Clone();
                            }
                            _skillOutcomeForMonster[i].Activate(null, Labyrinth.LevelPlayerMonster[i]);
                        }
                    }
                }
            }
        }
        else
        {
            hadBlock = true;
        }
    }

    IEnumerator DelayEffect(int i, bool noAni = false)
    {
        yield return new WaitForSeconds(0.15f);

        if (!_useOtherEffect)
        {
            GameObject go = MonoBehaviour.Instantiate(chainEffect_GO, Labyrinth.LevelPlayerMonster[i].myT.position, Quaternion.Euler(0f, 180f, 0f)) as GameObject;
            chainEffect.Add(go.GetComponent<ChainEffect>());
            chainEffect[chainEffect.Count - 1].Init(
                Labyrinth.LevelPlayerMonster[i].mData.widthPortion > 1 ? true : false,
                Labyrinth.LevelPlayerMonster[i]);
            go.transform.Translate(0f, 0f, 15f);
            go.transform.parent = Labyrinth.LevelPlayerMonster[i].myT;
            if (noAni)
            {
                chainEffect[chainEffect.Count - 1].DelayEnabledRenderer();
            }
        }
        else
        {
            GameObject go = MonoBehaviour.Instantiate(chainEffect2_GO, Labyrinth.LevelPlayerMonster[i].myT.position, Quaternion.Euler(0f, 180f, 0f)) as GameObject;
            chainEffect2.Add(go.GetComponent<ChainEffect2>());
            for (int j = 0; j < _chainCount; j++)
            {
                GameObject chainEffectGO = MonoBehaviour.Instantiate(chainObject_GO, Labyrinth.LevelPlayerMonster[i].myT.position - new Vector3(0f, 0f, 0.1f * j), Quaternion.Euler(0f, 180f, 0f)) as GameObject;
                chainEffectGO.transform.parent = go.transform;
                chainEffect2[chainEffect2.Count - 1].SetEffectGroup(chainEffectGO.transform,
                    Labyrinth.LevelPlayerMonster[i].mData.widthPortion == 1 ? false : true, Labyrinth.LevelPlayerMonster[i]);
            }
            chainEffect2[chainEffect2.Count - 1].LockEffect();
            go.transform.Translate(0f, 0f, 8f);
            go.transform.parent = Labyrinth.LevelPlayerMonster[i].myT;
            if (noAni)
            {
                chainEffect2[chainEffect2.Count - 1].DelayEnabledRenderer();
            }
        }
    }

    /// <summary>
    /// Same early return for an evolving owner, same release of every slot, and same delayed hiding
    /// of single visuals as the first version.
    /// </summary>
    protected override void _DeActivate()
    {
        if (_enemyInstance.mData.haveEvolution && !RestoreGameplay.isMergingMonster)
            return;

        if (addCount > 0)
        {
            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                Labyrinth.LevelPlayerMonster[i].playerCanUseSkill.SetTrue(this);
                if (_skillOutcome != null && _skillOutcomeForMonster[i] != null)
                {
                    _skillOutcomeForMonster[i].DeActivate();
                }
            }
            addCount = 0;
        }

        for (int i = 0; i < chainEffect.Count; i++)
        {
            if (chainEffect[i] != null)
            {
                CoroutineControl.instance.StartCoroutine(SetChainActive(chainEffect[i]));
            }
        }
        SkillInstance.endWholeRoundEvent -= ChainUnblock;
    }

    void ChainUnblock()
    {
        if (!Puzzle.protectedData.haveMoved)
            return;

        if (_chainCount > 0 && chainEffect2.Count > 0)
        {
            _chainCount--;
            for (int i = 0; i < chainEffect2.Count; i++)
            {
                // Null slots left by UnLock are skipped.
                if (chainEffect2[i] == null)
                    continue;
                chainEffect2[i].UnLockChain(_chainCount);
                if (_chainCount <= 0)
                {
                    chainEffect2[i].UnLockEffect();
                }
            }
        }
    }

    IEnumerator SetChainActive(ChainEffect chain)
    {
        yield return new WaitForSeconds(0.5f);
        // A null check here covers a visual destroyed during the wait before gameObject is
        // touched.
        if (chain != null)
            chain.gameObject.SetActive(false);
    }

    public override void ForceDeActivate()
    {
        SkillInstance.endWholeRoundEvent -= ChainUnblock;
        if (addCount > 0)
        {
            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                Labyrinth.LevelPlayerMonster[i].playerCanUseSkill.SetTrue(this);
                if (_skillOutcome != null && _skillOutcomeForMonster[i] != null)
                {
                    _skillOutcomeForMonster[i].DeActivate();
                }
            }
            addCount = 0;
        }
        for (int i = 0; i < chainEffect.Count; i++)
        {
            if (chainEffect[i] != null)
            {
                chainEffect[i].UnLockEffect();
            }
        }
        for (int i = 0; i < chainEffect2.Count; i++)
        {
            if (chainEffect2[i] != null)
            {
                chainEffect2[i].UnLockEffect();
            }
        }

        isDeActivated = true;
    }

    IEnumerator DelayEndEffect(int i)
    {
        yield return new WaitForSeconds(0.15f);
        chainEffect[i].UnLockEffect();
    }

    /// <summary>
    /// Same layout as the first version, so both versions load with the same indexes.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = (int)EnemyAttributeType.blockPlayerActiveSKill;
        saveArray[saveArrayCounter++] = hadBlock ? 1 : 0;
        saveArray[saveArrayCounter++] = isDeActivated ? 1 : 0;
        saveArray[saveArrayCounter++] = unLockAll ? 1 : 0;
        saveArray[saveArrayCounter++] = _chainCount;
        for (int i = 0; i < _unlockedIndex.Length; i++)
        {
            saveArray[saveArrayCounter++] = _unlockedIndex[i] ? 1 : 0;
        }
    }

    /// <summary>
    /// Frees the given monsters or all of them, with the same counting rules as the first version.
    /// </summary>
    public void UnLock(PlayerMonsterInstance[] specificMonsters = null)
    {
        if (specificMonsters == null || specificMonsters.Length == Labyrinth.LevelPlayerMonster.Count)
            unLockAll = true;
        if (addCount > 0)
        {
            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                if (Labyrinth.LevelPlayerMonster[i] != null)
                {
                    if (specificMonsters == null || specificMonsters.Contains(Labyrinth.LevelPlayerMonster[i]))
                    {
                        _unlockedIndex[i] = true;
                        Labyrinth.LevelPlayerMonster[i].playerCanUseSkill.SetTrue(this);
                        if (_chainedIndex[i])
                        {
                            _chainedIndex[i] = false;
                            addCount--;
                        }
                        if (_skillOutcome != null && _skillOutcomeForMonster[i] != null)
                        {
                            _skillOutcomeForMonster[i].DeActivate();
                        }

                        // Both single and stacked chain effects are searched here.
                        for (int j = 0; j < chainEffect.Count; j++)
                        {
                            if (chainEffect[j] != null && chainEffect[j].PlayerMonsterInstance == Labyrinth.LevelPlayerMonster[i])
                            {
                                chainEffect[j].UnLockEffect();
                                chainEffect[j] = null;
                            }
                        }
                        for (int j = 0; j < chainEffect2.Count; j++)
                        {
                            if (chainEffect2[j] != null && chainEffect2[j].PlayermonsterInstance == Labyrinth.LevelPlayerMonster[i])
                            {
                                chainEffect2[j].UnLockEffect();
                                chainEffect2[j] = null;
                            }
                        }
                    }
                }
            }
        }
        if (unLockAll && addCount > 0)
        {
            addCount = 0;
        }
    }

    /// <summary>
    /// Reads the same layout as the first version's Load; with no condition to recheck, the block
    /// is rebuilt whenever neither hadBlock nor unLockAll was saved.
    /// </summary>
    public override void Load(int[] saveArray)
    {
        if (saveArray == null)
            return;

        hadBlock = saveArray[0] == 1 ? true : false;
        unLockAll = saveArray[2] == 1 ? true : false;
        _chainCount = saveArray[3];
        for (int i = 0; i < _unlockedIndex.Length; i++)
        {
            _unlockedIndex[i] = saveArray[i + 4] == 1 ? true : false;
        }
        if (!hadBlock && !unLockAll)
        {
            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                for (int j = 0; j < _elementArr.Length; j++)
                {
                    // A slot is chained only if it was not freed before saving, its skill use is
                    // not already blocked, and its element is listed.
                    if (!_unlockedIndex[i] && Labyrinth.LevelPlayerMonster[i].playerCanUseSkill.isTrue && Labyrinth.LevelPlayerMonster[i].mData.mElement == _elementArr[j])
                    {
                        CoroutineControl.instance.StartCoroutine(DelayEffect(i, RestoreGameplay.isMergingMonster));
                        _chainedIndex[i] = true;
                        Labyrinth.LevelPlayerMonster[i].playerCanUseSkill.SetFalse(this);
                        addCount++;
                        if (_skillOutcome != null)
                        {
                            if (_skillOutcomeForMonster[i] == null)
                            {
                                _skillOutcomeForMonster[i] = _skillOutcome.Clone();
                            }
                            _skillOutcomeForMonster[i].Activate(null, Labyrinth.LevelPlayerMonster[i]);
                        }
                    }
                }
            }
        }
        // A saved deactivation is replayed after the block is rebuilt.
        if (saveArray[1] == 1)
        {
            ForceDeActivate();
        }
    }
}

/// <summary>
/// Party skill tied to the floor-attribute mini game: it registers a craft-point cost with it,
/// activates its outcomes when craft is pressed and ends them when the whole round ends.
/// </summary>
public class HunterXHunterPS : PartySkill
{
    public SkillOutcome[] _skillOutcome;

    public float _needCraftPoint;
    public int _id;
    PlayerMonsterInstance _caster;
    GameObject _prefab;
    PlayerMonsterGetType _type;
    int[] _args;
    /// <summary>
    /// needCraftPoint goes to SetSkillNeedCraft as the cost; type and args, when type is set,
    /// choose the caster.
    /// </summary>
    public HunterXHunterPS(SkillOutcome[] skillOutcome, float needCraftPoint, int id, PlayerMonsterGetType type = PlayerMonsterGetType.NONE, int[] args = null)
    {
        _prefab = Resources.Load("HunterFeverButton/HunterSkillEffect") as GameObject;
        _skillOutcome = skillOutcome;

        _needCraftPoint = needCraftPoint;
        _id = id;
        _type = type;
        _args = args;
    }

    /// <summary>
    /// Usable when at least one outcome reports it can be used; this method is the callback handed
    /// to SetSkillNeedCraft.
    /// </summary>
    bool CheckCanUse()
    {
        for (int i = 0; i < _skillOutcome.Length; i++)
        {
            if (_skillOutcome[i].CheckCanUse())
            {
                return true;
            }
        }
        return false;
    }

    protected override void _Activate()
    {
        if(_type != PlayerMonsterGetType.NONE)
        {
            // The caster is the first monster returned for the type; with NONE it stays null and
            // outcomes are activated with a null caster.
            _caster = SkillInstance.GetPlayerMonstersByType(_type, _args, null, GetPlayersOption.None)[0];
        }
        
        SkillInstance.afterMiniGameFloorAttributeInitEvent += AfterMiniGameFloorAttributeInitFunc;
        SkillInstance.afterPressCraftEvent += ActualActivate;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        // If the mini game already exists the cost is registered now and the init hook is dropped;
        // otherwise AfterMiniGameFloorAttributeInitFunc registers it once the mini game is
        // initialised.
        if (MiniGame_FloorAttribute.instance != null)
        {
            MiniGame_FloorAttribute.instance.SetSkillNeedCraft(_needCraftPoint, id, CheckCanUse);
            SkillInstance.afterMiniGameFloorAttributeInitEvent -= AfterMiniGameFloorAttributeInitFunc;
        }
    }

    void AfterMiniGameFloorAttributeInitFunc()
    {
        if (MiniGame_FloorAttribute.instance != null)
        {
            MiniGame_FloorAttribute.instance.SetSkillNeedCraft(_needCraftPoint, id, CheckCanUse);
        }
    }

    /// <summary>
    /// Unsubscribes all three handlers; removing a handler that is not subscribed leaves a C# event
    /// unchanged, so this works whichever branch _Activate took.
    /// </summary>
    public override void DeActivate()
    {
        SkillInstance.afterMiniGameFloorAttributeInitEvent -= AfterMiniGameFloorAttributeInitFunc;
        SkillInstance.afterPressCraftEvent -= ActualActivate;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
    }

    /// <summary>
    /// Runs on each craft press: activates every non-null outcome for the caster, then saves the
    /// game with SaveGame(false).
    /// </summary>
    void ActualActivate()
    {
        if (_skillOutcome != null && _skillOutcome.Length > 0)
        {
            for (int i = 0; i < _skillOutcome.Length; i++)
            {
                if(_skillOutcome[i] != null)
                {
                    _skillOutcome[i].Activate(null, _caster);
                }
            }
        }
        RestoreGameplay.SaveGame(false);
    }

    /// <summary>
    /// At the end of every whole round, deactivates every non-null outcome, so an effect from a
    /// craft press lasts until that round ends.
    /// </summary>
    void EndWholeRoundFunc()
    {
        if (_skillOutcome != null && _skillOutcome.Length > 0)
        {
            for (int i = 0; i < _skillOutcome.Length; i++)
            {
                if (_skillOutcome[i] != null)
                {
                    _skillOutcome[i].DeActivate();
                }
            }
        }
    }
}
