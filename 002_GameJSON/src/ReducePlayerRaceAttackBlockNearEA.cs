/*
 * Chains the player monsters next to each monster of one race (or next to every monster when the
 * race is 0), blocking their active skills. It also cuts the aim power of that race's monsters on
 * each player attack. Blocks are taken through each monster's playerCanUseSkill with this
 * attribute as owner, and chain visuals are spawned with a short delay. UnLock and
 * FreezeSkillActivate free some or all monsters, and ChainUnblock counts down multi-chain effects
 * at the end of each round in which the player moved. Deactivation restores skill use and removes
 * the chains. Save and Load keep the block flags, chain count and per-slot unlock flags, and Load
 * rebuilds the blocks when needed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ReducePlayerRaceAttackBlockNearEA : NewEnemyAttribute
{
    private readonly int _race;
    private readonly float _percent;

    private bool hadBlock;
    private bool unLockAll;
    private int addCount;

    /// <summary>
    /// Number of chain links per multi-chain effect; ChainUnblock removes one each qualifying
    /// round, and Save and Load keep it.
    /// </summary>
    private int _chainCount;

    private bool _useOtherEffect;

    private GameObject chainEffect_GO = Resources.Load("ChainGroup") as GameObject;
    private GameObject chainEffect2_GO = Resources.Load("ChainBigGroup") as GameObject;
    private GameObject chainObject_GO = Resources.Load("Chain") as GameObject;

    public List<ChainEffect> chainEffect = new List<ChainEffect>();
    public List<ChainEffect2> chainEffect2 = new List<ChainEffect2>();
    /// <summary>
    /// Per team slot, true once that slot was freed. Six entries match the six flags Save writes,
    /// so DetectBlock and UnLock need team slots below six.
    /// </summary>
    private bool[] _unlockedIndex;

    public ReducePlayerRaceAttackBlockNearEA(int race, float percent)
    {
        _race = race;
        _percent = percent;

        _unlockedIndex = new bool[6];
    }

    /// <summary>
    /// Reports that this attribute can still be frozen while at least one monster stays chained.
    /// </summary>
    public override bool CanFreezeSkill()
    {
        return unLockAll == false;
    }

    public override void FreezeSkillActivate(PlayerMonsterInstance[] specificMonsters = null)
    {
        UnLock(specificMonsters);
    }

    /// <summary>
    /// Answers a lookup for blockPlayerActiveSKill attributes by appending this attribute and its
    /// battle-zone index at the shared counter; the caller must size both arrays.
    /// </summary>
    public override void GetEnemeyWithSpecificAttribute(EnemyAttributeType enemeyAttributeType, ref EnemyAttribute[] enemyAttribute, ref int[] enemyInstanceIndex, ref int counter)
    {
        if (enemeyAttributeType != EnemyAttributeType.blockPlayerActiveSKill)
        { return; }

        enemyAttribute[counter] = this;
        enemyInstanceIndex[counter] = Labyrinth.BattleZoneEnemy.IndexOf(_enemyInstance);
        counter++;
    }

    protected override void _Activate()
    {
        IconIndex[] iconList = new IconIndex[2];
        iconList[1] = IconIndex.ICON030;

        // The race picks the first icon; a race with no case leaves that slot at the enum's
        // default value.
        switch (_race)
        {
            case 1:
                iconList[0] = IconIndex.ICON269;
                break;
            case 2:
                iconList[0] = IconIndex.ICON271;
                break;
            case 4:
                iconList[0] = IconIndex.ICON272;
                break;
            case 5:
                iconList[0] = IconIndex.ICON270;
                break;
            case 8:
                iconList[0] = IconIndex.ICON274;
                break;
            case 3:
                iconList[0] = IconIndex.ICON273;
                break;
        }
        _enemyInstance.DisplayBossIcon(iconList);

        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        SkillInstance.endWholeRoundEvent += ChainUnblock;

        // When another attribute already blocks with lockActiveSkill, or when useNewEnemy is off,
        // no chains are placed and only hadBlock is set.
        if (!HaveBlockedThisType(EnemyAttributeType.lockActiveSkill) && RestoreGameplay.useNewEnemy)
        {
            DetectBlock();
        }
        else
        {
            hadBlock = true;
        }
    }

    protected override void _DeActivate()
    {
        // An enemy with an evolution keeps its chains and hooks through deactivation unless
        // monsters are being merged.
        if (_enemyInstance.mData.haveEvolution && RestoreGameplay.isMergingMonster == false)
        { return; }


        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;

        // addCount above zero means blocks from DetectBlock are still in force, so skill use is
        // restored for the whole team.
        if (addCount > 0)
        {
            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                Labyrinth.LevelPlayerMonster[i].playerCanUseSkill.SetTrue(this);
            }

            addCount = 0;
        }

        for (int i = 0; i < chainEffect.Count; i++)
        {
            if (chainEffect[i] != null)
            {
                // Chains are hidden after 0.5 seconds, not destroyed.
                CoroutineControl.instance.StartCoroutine(SetChainActive(chainEffect[i]));
            }
        }

        SkillInstance.endWholeRoundEvent -= ChainUnblock;
    }

    private void PerformPlayerAttackFunc()
    {
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            // The 0.1 floor stops the reduction once aim power is small. Example: with a percent
            // of 0.2, aim power 100 becomes 80, then 64 on the next attack.
            if (Labyrinth.LevelPlayerMonster[i].mData.race == _race && Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
            {
                Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= (1.0f - _percent);
                Labyrinth.LevelPlayerMonster[i].JumpDigital();
            }
        }
    }

    public bool HaveChainActive()
    {
        // Entries that UnLock freed are set to null, so only non-null entries count as active.
        for (int i = 0; i < chainEffect.Count; i++)
        {
            if (chainEffect[i] != null)
            { return true; }

        }

        for (int i = 0; i < chainEffect2.Count; i++)
        {
            if (chainEffect2[i] != null)
            { return true; }
        }

        return false;
    }

    private IEnumerator DelayEffect(int i, bool noAni = false)
    {
        // The effect spawns 0.15 seconds after the block is set, so playerCanUseSkill changes
        // before the visual appears.
        yield return new WaitForSeconds(0.15f);

        if (_useOtherEffect == false)
        {
            GameObject chainEffectGo = GameObject.Instantiate(chainEffect_GO, Labyrinth.LevelPlayerMonster[i].myT.position, Quaternion.Euler(0, 180, 0));
            chainEffect.Add(chainEffectGo.GetComponent<ChainEffect>());
            // Monsters wider than one slot get the wide version of the chain.
            chainEffect[chainEffect.Count - 1].Init(Labyrinth.LevelPlayerMonster[i].mData.widthPortion > 1 ? true : false, Labyrinth.LevelPlayerMonster[i]);
            chainEffectGo.transform.Translate(0, 0, 15);
            chainEffectGo.transform.parent = Labyrinth.LevelPlayerMonster[i].myT;

            if (noAni)
            {
                chainEffect[chainEffect.Count - 1].DelayEnabledRenderer();
            }
        }
        else
        {
            GameObject chainEffectGo = (GameObject)GameObject.Instantiate(chainEffect2_GO, Labyrinth.LevelPlayerMonster[i].myT.position, Quaternion.Euler(0, 180, 0));
            chainEffect2.Add(chainEffectGo.GetComponent<ChainEffect2>());

            // The multi-chain effect gets _chainCount links, each 0.1 further back on Z, so each
            // round's ChainUnblock can remove one.
            for (int j = 0; j < _chainCount; j++)
            {
                GameObject chainGo = (GameObject)GameObject.Instantiate(chainObject_GO, Labyrinth.LevelPlayerMonster[i].myT.position - new Vector3(0, 0, j * 0.1f), Quaternion.Euler(0, 180, 0));
                chainGo.transform.parent = chainEffectGo.transform;

                chainEffect2[chainEffect2.Count - 1].SetEffectGroup(chainGo.transform, Labyrinth.LevelPlayerMonster[i].mData.widthPortion == 1 ? false : true, Labyrinth.LevelPlayerMonster[i]);
            }

            chainEffect2[chainEffect2.Count - 1].LockEffect();
            chainEffectGo.transform.Translate(0, 0, 8);
            chainEffectGo.transform.parent = Labyrinth.LevelPlayerMonster[i].myT;

            if (noAni)
            {
                chainEffect2[chainEffect2.Count - 1].DelayEnabledRenderer();
            }
        }
    }

    private void ChainUnblock()
    {
        if (Puzzle.protectedData.haveMoved == false)
        { return; }

        // Example: with _chainCount 3, three qualifying rounds unlock links 2, 1 and 0, and the
        // last one also ends the whole effect.
        if (_chainCount > 0 && chainEffect2.Count > 0)
        {
            _chainCount--;

            for (int i = 0; i < chainEffect2.Count; i++)
            {
                chainEffect2[i].UnLockChain(_chainCount);

                if (_chainCount <= 0)//動畫有延遲，要等動畫播完再remove
                {
                    chainEffect2[i].UnLockEffect();
                }
            }
        }
    }

    private IEnumerator SetChainActive(ChainEffect chain)
    {
        yield return new WaitForSeconds(0.5f);
        chain.gameObject.SetActive(false);
    }

    /// <summary>
    /// Unlike _DeActivate, this runs with no evolution check and plays each chain's unlock effect
    /// instead of hiding it. It also sets isDeActivated, which Save records.
    /// </summary>
    public override void ForceDeActivate()
    {
        SkillInstance.endWholeRoundEvent -= ChainUnblock;
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;

        if (addCount > 0)
        {
            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                Labyrinth.LevelPlayerMonster[i].playerCanUseSkill.SetTrue(this);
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

    private IEnumerator DelayEndEffect(int i)
    {
        yield return new WaitForSeconds(0.15f);

        chainEffect[i].UnLockEffect();
    }

    public void UnLock(PlayerMonsterInstance[] specificMonsters = null)
    {
        // Passing no list, or a list as long as the team, counts as freeing everyone, which makes
        // CanFreezeSkill false from then on.
        if (specificMonsters == null || specificMonsters.Length == Labyrinth.LevelPlayerMonster.Count)
        {
            unLockAll = true;
        }

        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i] != null)
            {
                if (specificMonsters == null || specificMonsters.Contains(Labyrinth.LevelPlayerMonster[i]))
                {
                    // Marking the slot stops later DetectBlock calls, such as those after a Load,
                    // from chaining it again.
                    _unlockedIndex[i] = true;
                    Labyrinth.LevelPlayerMonster[i].playerCanUseSkill.SetTrue(this);

                    for (int j = 0; j < chainEffect.Count; j++)
                    {
                        if (chainEffect[j] != null && chainEffect[j].PlayerMonsterInstance == Labyrinth.LevelPlayerMonster[i])
                        {
                            chainEffect[j].UnLockEffect();
                            // The slot is nulled rather than removed, so indices held by other
                            // loops stay valid.
                            chainEffect[j] = null;
                        }
                    }
                }
            }
        }

        // Clearing addCount stops deactivation from restoring skill use a second time for the
        // whole team.
        if (addCount > 0)
        {
            addCount = 0;
        }
    }

    public void DetectBlock()
    {
        addCount++;

        for (int i = 0, preIndex, nextIndex, iCount = Labyrinth.LevelPlayerMonster.Count; i < iCount; i++)
        {
            // Only the neighbours are chained. Example: a matching monster in slot 2 locks slots 1
            // and 3, but slot 2 itself stays free unless a matching neighbour locks it.
            if (_race == 0 || Labyrinth.LevelPlayerMonster[i].mData.race == _race)
            {
                preIndex = i - 1;
                nextIndex = i + 1;

                // Checking isTrue first keeps one slot from being locked or given a chain twice
                // when it sits between two matching monsters.
                if (preIndex > -1 && _unlockedIndex[preIndex] == false && Labyrinth.LevelPlayerMonster[preIndex].playerCanUseSkill.isTrue)
                {
                    CoroutineControl.instance.StartCoroutine(DelayEffect(preIndex));
                    Labyrinth.LevelPlayerMonster[preIndex].playerCanUseSkill.SetFalse(this);
                }

                if (nextIndex < Labyrinth.LevelPlayerMonster.Count && _unlockedIndex[nextIndex] == false && Labyrinth.LevelPlayerMonster[nextIndex].playerCanUseSkill.isTrue)
                {
                    CoroutineControl.instance.StartCoroutine(DelayEffect(nextIndex));
                    Labyrinth.LevelPlayerMonster[nextIndex].playerCanUseSkill.SetFalse(this);
                }
            }
        }
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Length 10 covers four flags or counts plus six slot flags.
        saveArray[saveArrayCounter++] = 10;//infoLength

        saveArray[saveArrayCounter++] = hadBlock == true ? 1 : 0;
        saveArray[saveArrayCounter++] = isDeActivated == true ? 1 : 0;
        saveArray[saveArrayCounter++] = unLockAll == true ? 1 : 0;
        saveArray[saveArrayCounter++] = _chainCount;

        for (int i = 0; i < 6; i++)
        {
            saveArray[saveArrayCounter++] = _unlockedIndex[i] == true ? 1 : 0;
        }
    }

    public override void Load(int[] saveArray)
    {
        if (saveArray == null)
        { return; }

        // Load reads from index 0, so hadBlock is at 0, isDeActivated at 1, unLockAll at 2,
        // _chainCount at 3 and the slot flags at 4 to 9.
        hadBlock = saveArray[0] == 1 ? true : false;
        unLockAll = saveArray[2] == 1 ? true : false;
        _chainCount = saveArray[3];

        for (int i = 0; i < 6; i++)
        {
            _unlockedIndex[i] = saveArray[i + 4] == 1 ? true : false;
        }

        // The slot flags are restored before DetectBlock, so slots that were freed stay free when
        // the blocks are rebuilt.
        if (hadBlock == false && unLockAll == false)
        {
            DetectBlock();
        }

        // Deactivation is replayed last, so any blocks rebuilt above are released again.
        if (saveArray[1] == 1)
        {
            ForceDeActivate();
        }
    }
}
