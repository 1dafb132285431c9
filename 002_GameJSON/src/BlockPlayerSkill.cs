/*
 * Locks a chosen set of player monsters out of their active skills while this enemy attribute is
 * active. It draws a chain effect on each locked monster and can apply a cloned SkillOutcome to
 * each one. Targets come from a GetPlayersObj provider, from a random subset of the level's
 * monsters, or, after a load, from saved positions in Labyrinth.LevelPlayerMonster. ActualActivate
 * is where locking happens, and _DeActivate and AllUnblock undo it through the same owner token.
 * _lockedMonsterIndex ties locking, partial unblocking and Save together, and unlocked records a
 * full release so that Load does not lock again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BlockPlayerSkill : NewEnemyAttribute
{
    private readonly GetPlayersObj _getPlayersObj;
    private readonly int _round;

    private PlayerMonsterInstance[] availablePlayers;
    private ChainEffect2[] chainEffect2;
    private bool isActivated;
    private int unlocked;
    /// <summary>
    /// Zero means no limit; otherwise this is how many monsters ActualActivate picks at random from
    /// the pool.
    /// </summary>
    private readonly int _randomMonsterCount;

    private bool _isRestored;
    /// <summary>
    /// Positions in Labyrinth.LevelPlayerMonster of the monsters currently chained. Load fills it
    /// before a restore, ActualActivate adds to it, AllUnblock trims it and Save writes it.
    /// </summary>
    private List<int> _lockedMonsterIndex = new List<int>(); 

    private SkillOutcome _skillOutcome;
    private SkillOutcome[] _skillOutcomes;


    public BlockPlayerSkill(GetPlayersObj getPlayersObj = null, int round = 2, SkillOutcome skillOutcome = null)
    {
        enemyAttributeType = EnemyAttributeType.blockPlayerActiveSKill;
        _getPlayersObj = getPlayersObj;
        _round = round;
        _skillOutcome = skillOutcome;
    }

    public BlockPlayerSkill(int minMonsterCount, int maxMonsterCount, int round = 2, SkillOutcome skillOutcome = null)
    {
        enemyAttributeType = EnemyAttributeType.blockPlayerActiveSKill;
        if(minMonsterCount == maxMonsterCount)
            _randomMonsterCount = minMonsterCount;
        else
        {
            _randomMonsterCount = RandLib.Range(minMonsterCount, maxMonsterCount + 1);
        }
        _round = round;
        _skillOutcome = skillOutcome;
    }
    
    protected override void _Activate()
    {
        _enemyInstance.DisplayBossIcon(IconIndex.ICON030);
        // Locking happens here only in the new enemy flow; otherwise it waits for Load, which
        // calls ActualActivate directly.
        if (RestoreGameplay.useNewEnemy)
        {
            ActualActivate();
        }
    }

    private void ActualActivate()
    {
        // Stops the chains being built twice when both _Activate and Load reach this method.
        if (isActivated)
            return;
        // When lockActiveSkill attributes are blocked, nothing is locked and the block is marked
        // released, so Save and Load keep it off.
        if (EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.lockActiveSkill) && RestoreGameplay.useNewEnemy)
        {
            unlocked = 1;
            return;
        }
        if (_isRestored)
        {
            availablePlayers = new PlayerMonsterInstance[_lockedMonsterIndex.Count];
            var allMonsters = Labyrinth.LevelPlayerMonster.ToArray();
            for (var i = 0; i < _lockedMonsterIndex.Count; i++)
            {
                availablePlayers[i] = allMonsters[_lockedMonsterIndex[i]];
            }
            // Cleared because the loop below re-adds every restored index; without this, each
            // index would be listed twice.
            _lockedMonsterIndex.Clear();
        }
        else
        {
            if (_getPlayersObj != null)
            {
                availablePlayers = _getPlayersObj.Value;
            }
            else
            {
                availablePlayers = Labyrinth.LevelPlayerMonster.ToArray();
            }
            // The pool is narrowed only when it is larger than the count. For example, count 2
            // with 5 monsters picks 2, and count 2 with 2 monsters keeps both.
            if (_randomMonsterCount > 0 && availablePlayers.Length > _randomMonsterCount)
            {
                availablePlayers = RandLib.RandArray<PlayerMonsterInstance>(availablePlayers, _randomMonsterCount);
            }
        }
        
        chainEffect2 = new ChainEffect2[availablePlayers.Length];
        for (var i = 0; i < availablePlayers.Length; i++)
        {
            // this is the owner token; the SetTrue(this) calls in _DeActivate and AllUnblock
            // release the same hold.
            availablePlayers[i].playerCanUseSkill.SetFalse(this);

            // The group sits 8 units toward negative z from the monster, and each of the six links
            // below sits another 0.1 further, so the links stack in front of one another.
            var chain = UnityEngine.Object.Instantiate(Resources.Load("ChainBigGroup"), availablePlayers[i].myT.position + new Vector3(0, 0, -8), Quaternion.Euler(0, 180, 0)) as GameObject;
            chainEffect2[i] = chain.GetComponent<ChainEffect2>();
            for (int j = 0; j < 6; j++)
            {
                var chainObject = UnityEngine.Object.Instantiate(Resources.Load("Chain"), availablePlayers[i].myT.position + new Vector3(0, 0, -8) - new Vector3(0, 0, 0.1f * j), Quaternion.Euler(0, 180, 0)) as GameObject;
                chainObject.transform.parent = chain.transform;
                chainEffect2[i].SetEffectGroup(chainObject.transform, availablePlayers[i].mData.widthPortion != 1, availablePlayers[i]);
            }
            chainEffect2[i].LockEffect();
            // Parenting to the monster makes the chain follow it from here on.
            chain.transform.parent = availablePlayers[i].myT;
            _lockedMonsterIndex.Add(availablePlayers[i].arrayIndex);
        }

        isActivated = true;
        
        // Each monster gets its own clone, so _skillOutcomes[i] lines up with availablePlayers[i]
        // and AllUnblock can undo them one at a time.
        if (_skillOutcome != null && availablePlayers.Length > 0)
        {
            _skillOutcomes = new SkillOutcome[availablePlayers.Length];
            for (var i = 0; i < _skillOutcomes.Length; i++)
            {
                _skillOutcomes[i] = _skillOutcome.Clone();
                _skillOutcomes[i].Activate(null, availablePlayers[i], false);
            }
        }
    }

    protected override void _DeActivate()
    {
        if (!isActivated)
            return;
        
        isActivated = false;
        for (var i = 0; i < availablePlayers.Length; i++)
        {
            availablePlayers[i].playerCanUseSkill.SetTrue(this);
            for (int j = 0; j < 6; j++)
            {
                if(chainEffect2[i] != null)
                    chainEffect2[i].UnLockChain(j);
            }
            if(chainEffect2[i] != null)
                chainEffect2[i].UnLockEffect();
        }

        if (_skillOutcomes != null && _skillOutcomes.Length > 0)
        {
            for (var i = 0; i < _skillOutcomes.Length; i++)
            {
                if (_skillOutcomes[i] != null)
                    _skillOutcomes[i].DeActivate();
            }
        }
    }

    public bool HaveChainActive()
    {
        return isActivated && availablePlayers != null && availablePlayers.Length != 0;
    }

    public void AllUnblock(PlayerMonsterInstance[] specificMonsters = null)
    {
        if (isActivated)
        {
            // A partial unblock leaves isActivated true, so the other monsters stay chained and
            // _DeActivate can still release them.
            if(specificMonsters == null)
                isActivated = false;
            for (var i = 0; i < availablePlayers.Length; i++)
            {
                if (specificMonsters == null || specificMonsters.Contains(availablePlayers[i]))
                {
                    availablePlayers[i].playerCanUseSkill.SetTrue(this);
                    for (int j = 0; j < 6; j++)
                    {
                        if(chainEffect2[i] != null)
                            if (specificMonsters == null || chainEffect2[i].PlayermonsterInstance == availablePlayers[i])
                                chainEffect2[i].UnLockChain(j);
                    }
                    if (chainEffect2[i] != null)
                        if (specificMonsters == null || chainEffect2[i].PlayermonsterInstance == availablePlayers[i])
                            chainEffect2[i].UnLockEffect();
                    // Removing the index keeps Save from recording this monster, so Load will not
                    // chain it again.
                    _lockedMonsterIndex.Remove(availablePlayers[i].arrayIndex);
                    if (_skillOutcomes != null && _skillOutcomes.Length > 0)
                    {
                        if(_skillOutcomes[i] != null)
                            _skillOutcomes[i].DeActivate();
                    }
                }
            }
        }

        // Only a full release sets unlocked, which makes Load skip ActualActivate.
        if (specificMonsters == null)
            unlocked = 1;
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Block layout is a length word (2 + n), then unlocked, then n, then n positions. For
        // example, monsters 1 and 3 still chained give 4, 0, 2, 1, 3.
        saveArray[saveArrayCounter++] = 2 + _lockedMonsterIndex.Count;
        saveArray[saveArrayCounter++] = unlocked;
        saveArray[saveArrayCounter++] = _lockedMonsterIndex.Count;
        for (var i = 0; i < _lockedMonsterIndex.Count; i++)
        {
            if (RestoreGameplay.isMergingMonster)
            {
                // While monsters merge, each saved position is mapped through that slot's current
                // arrayIndex.
                saveArray[saveArrayCounter++] = Labyrinth.LevelPlayerMonster[_lockedMonsterIndex[i]].arrayIndex;
            }
            else
            {
                saveArray[saveArrayCounter++] = _lockedMonsterIndex[i];
            }
        }
    }

    public override void Load(int[] saveArray)
    {
        // With no saved data, this is a fresh start, so locking happens at once.
        if (saveArray == null)
        {
            ActualActivate();
            return;
        }
        // Read from index 0, so the array passed here starts at unlocked, after the length word
        // that Save writes.
        unlocked = saveArray[0];
        _isRestored = true;
        var counter = 2;
        // A released block (unlocked not 0) restores nothing and stays off.
        if (unlocked == 0)
        {
            if (saveArray[1] > 0)
            {
                for (int i = 0; i < saveArray[1]; i++)
                {
                    _lockedMonsterIndex.Add(saveArray[counter++]);
                }
            }

            ActualActivate();
        }
    }
}
