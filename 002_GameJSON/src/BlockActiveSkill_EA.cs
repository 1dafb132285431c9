/*
 * Blocks player monsters' active skills for a number of rounds when this enemy triggers it, and
 * draws a chain on each blocked monster with one link per remaining round. Activate sizes
 * per-player arrays from Labyrinth.LevelPlayerMonster and subscribes the trigger chosen by
 * _activiateTime: entering the zone, every third round, damage from this enemy, or this enemy's
 * first attack. Each trigger ends in BlockPlayerMonsters, which calls Block for each target. Each
 * counted round, PerformEnemyAttackFunc_UnlockPerRound lowers the counters, shortens the chains
 * and calls UnBlock at zero. The static hadLock stops two enemies locking the same monster, while
 * thisEnemyLock records which locks this instance may release; Save and Load carry both by player
 * uniqueID, and Load relies on Activate having allocated the arrays.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BlockActiveSkill_EA : EnemyAttribute
{
    #region 이펙트연출관련
    /// <summary>
    /// The enemy this attribute belongs to; set in Activate and compared with event arguments so
    /// that only this enemy's attacks trigger blocking.
    /// </summary>
    EnemyInstance _enemyInstance;
    /// <summary>
    /// One chain visual per player slot, indexed like Labyrinth.LevelPlayerMonster; a non-null
    /// entry means a chain is currently shown on that monster.
    /// </summary>
    ChainEffect2[] chainEffect;

    #region 체인
    /// <summary>
    /// Loaded when each instance is constructed; DelayEffect instantiates this group prefab once
    /// per blocked monster.
    /// </summary>
    GameObject chainEffect_GO = Resources.Load("ChainBigGroup") as GameObject;    // 체인
    /// <summary>
    /// Single link prefab; DelayEffect adds one per remaining round of the block.
    /// </summary>
    GameObject chainObject_GO = Resources.Load("Chain") as GameObject;    // 체인
    #endregion
    #endregion

    /// <summary>
    /// Counts rounds in which the player moved or reduceEnemyRound was set; the Each3Round trigger
    /// blocks when it is a multiple of perRound.
    /// </summary>
    int bossUseSkillCount;
    /// <summary>
    /// Rounds left on each player slot's block; 0 means this instance holds no block there.
    /// </summary>
    int[] blockedSkillRoundCounter;
    /// <summary>
    /// Gate checked by Block; Activate sets it, and DeActivate sets it again for an evolving enemy.
    /// </summary>
    bool lockSkill = false;
    /// <summary>
    /// Saved and restored so that Load knows whether the entry-time setup already ran.
    /// </summary>
    bool isNotFirstTime = false;
    int miniRound;
    int maxRound;

    /// <summary>
    /// Static, so every instance shares it; Activate replaces it only in a new battle or when the
    /// team size changes, so locks recorded by another enemy of this type are kept.
    /// </summary>
    static bool[] hadLock;
    /// <summary>
    /// The Labyrinth instance that hadLock was created for; a different instance means a new battle
    /// and therefore a fresh array.
    /// </summary>
    static Labyrinth hadLockBattle;
    /// <summary>
    /// Slots locked by this instance; UnBlock releases only these, so one enemy cannot free a lock
    /// that another enemy set.
    /// </summary>
    bool[] thisEnemyLock;





    SkillOutcome _skillOutcome;
    /// <summary>
    /// Per-slot clones of _skillOutcome, created the first time a slot is blocked and reused on
    /// later blocks.
    /// </summary>
    SkillOutcome[] _skillOutcomeForMonster;





    bool _attackedPlayer;
    readonly GetPlayersObj _getPlayersObj;    // 해당 몬스터가 리스트중 이 스킬을 걸게될 목록

    /// <summary>
    /// When true, Block stores 9 rounds and per-round unlocking is skipped, so the lock ends only
    /// through UnBlock on deactivation or through AllUnblock.
    /// </summary>
    public bool _blockForever;                // 끝까지 유지됨

    public GameObject HpBarEffectPrefab;
    public GameObject HpBarEffectInstance;
    public bool _deactivated;

    SkillActiviateTime _activiateTime;
    SkillCondition _skillConditionToUnlock;
    SkillCondition _skillConditionTolock;

    /// <summary>
    /// miniRound and maxRound bound the random lock length passed to RandLib.Range; the two
    /// optional conditions gate unlocking and locking.
    /// </summary>
    public BlockActiveSkill_EA(int miniRound, int maxRound,
                               bool blockForever = false, SkillOutcome skillOutcome = null, GetPlayersObj getPlayersObj = null,
                               SkillActiviateTime activiateTime = SkillActiviateTime.EnterBattleZone,
                               SkillCondition skillConditionToUnlock = null, SkillCondition skillConditionTolock = null)
    {
        this.miniRound = miniRound;
        this.maxRound = maxRound;
        enemyAttributeType = EnemyAttributeType.blockPlayerActiveSKill;


        _skillOutcome = skillOutcome;
        _blockForever = blockForever;
        // With no target source given, the whole team is targeted.
        _getPlayersObj = getPlayersObj == null ? new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM) : getPlayersObj;


        _activiateTime = activiateTime;
        _skillConditionToUnlock = skillConditionToUnlock;
        _skillConditionTolock = skillConditionTolock;
    }








    /// <summary>
    /// Returns the longest remaining block over all slots, or 0 when no chain is shown; for
    /// example, counters {2,0,4} with a chain present give 4.
    /// </summary>
    public int GetMaxChain()
    {
        if (HaveChainActive())
        {
            int max = 0;

            for (int i = 0; i < blockedSkillRoundCounter.Length; i++)
                max = blockedSkillRoundCounter[i] > max ? blockedSkillRoundCounter[i] : max;

            return max;
        }
        else
            return 0;
    }
    /// <summary>
    /// True while at least one slot shows a chain; several triggers use it to avoid placing a new
    /// block while one is in force.
    /// </summary>
    public bool HaveChainActive()
    {
        for (int i = 0; i < chainEffect.Length; i++)
        {
            if (chainEffect[i] != null)
                return true;
        }
        return false;
    }

    public override void Activate(EnemyInstance enemyInstance)
    {
        lockSkill = true;
        _enemyInstance = enemyInstance;
        isNotFirstTime = false;
        _enemyInstance.DisplayBossIcon(IconIndex.ICON030);
        // Deactivation is wired both to this enemy's death and to leaving gameplay.
        _enemyInstance.dieEvent += DeActivate;

        SkillInstance.exitGameplayEvent += DeActivate;
        SkillInstance.alterToEnemyDamageAfterDefenceEvent += CheckDie;

        // The per-slot arrays are rebuilt at team size on every activation, which discards earlier
        // counters; Load refills them afterwards.
        chainEffect = new ChainEffect2[Labyrinth.LevelPlayerMonster.Count];

        blockedSkillRoundCounter = new int[Labyrinth.LevelPlayerMonster.Count];

        if (hadLock == null || hadLock.Length != Labyrinth.LevelPlayerMonster.Count || hadLockBattle != Labyrinth.instance)
            hadLock = new bool[Labyrinth.LevelPlayerMonster.Count];
        hadLockBattle = Labyrinth.instance;
        thisEnemyLock = new bool[Labyrinth.LevelPlayerMonster.Count];



        if (_skillOutcome != null) { _skillOutcomeForMonster = new SkillOutcome[Labyrinth.LevelPlayerMonster.Count]; }


        if (_skillConditionToUnlock != null)
            _skillConditionToUnlock.Activate(enemyInstance);

        if (_skillConditionTolock != null)
            _skillConditionTolock.Activate(enemyInstance);



        //턴시작에 unlock
        SkillInstance.performEnemyAttackEvent += PerformEnemyAttackFunc_UnlockPerRound;
        // The unlock handler is subscribed before this switch in every mode, so counters tick down
        // whatever the trigger. The entry and every-third-round modes block at once only for a new
        // enemy; otherwise the state comes from Load.
        switch (_activiateTime)
        {
            case SkillActiviateTime.EnterBattleZone:
                {
                    if (RestoreGameplay.useNewEnemy)
                        EnterBattleZoneFunc();

                    // Recorded so that a save made from here on tells Load not to repeat the entry
                    // block.
                    isNotFirstTime = true;
                }
                break;
            case SkillActiviateTime.Each3Round:
                perRound = 3;
                if (RestoreGameplay.useNewEnemy)
                    BlockPlayerMonsters();
                // Subscribed after the unlock handler, so a plain multicast delegate runs it after
                // bossUseSkillCount has been incremented for the round; with perRound 3, blocking
                // recurs when the count reaches 3, 6, 9 and so on.
                SkillInstance.performEnemyAttackEvent += PerformEnemyAttackFunc;
                isNotFirstTime = true;
                break;
            case SkillActiviateTime.PlayerGetDamage:
                SkillInstance.alterToPlayerDamageEvent += AlterToPlayerHPDamageFunc;
                isNotFirstTime = true;
                break;
            case SkillActiviateTime.PlayerGetDamage_Until_Once:
                SkillInstance.alterToPlayerDamageEvent += AlterToPlayerHPDamageFunc;
                isNotFirstTime = true;
                break;
            case SkillActiviateTime.PlayerGetDamage_PreEmptiveStrike:
                SkillInstance.alterToPlayerDamageEvent += AlterToPlayerHPDamageFunc;
                isNotFirstTime = true;
                break;
            // This mode leaves isNotFirstTime false and uses three handlers: one notes that this
            // enemy attacked, one blocks on its damage, and one removes all three after the round
            // in which it attacked.
            case SkillActiviateTime.EnemyAttack_FirstOne:
                SkillInstance.separateEnemyAttackEvent += SeparateEnemeyAttakTime;
                SkillInstance.alterToPlayerDamageEvent += AlterToPlayerHPDamageFunc;
                SkillInstance.endWholeRoundEvent += EndWholeRound_EnemyAttack_FirstOne;
                _isEnemyAttacked = false;
                break;



        }

        _deactivated = false;
    }

    /// <summary>
    /// Saved so that Load can drop the first-attack handlers if the attack already happened.
    /// </summary>
    bool _isEnemyAttacked;
    // 이스킬이 쩔때 처음 오는곳
    void SeparateEnemeyAttakTime(EnemyInstance enemyInstance,
        ref bool canAttack, ref float time, ref float overrideDamage, ref float additionalTimeBeforeAttack)
    {
        if (_enemyInstance == enemyInstance)
        {
            // 처음 한게 이 스킬이면 그 턴이 끝난후에 실행됨
            switch (_activiateTime)
            {
                case SkillActiviateTime.EnemyAttack_FirstOne:
                    {
                        _isEnemyAttacked = true;
                    }
                    break;
            }
        }
    }

    void CheckDie(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance,
        bool isTesting = false, int attackType = -1)
    {
    }

    /// <summary>
    /// Runs at the end of each round until this enemy has attacked, then unsubscribes the
    /// first-attack handlers so that no later attack blocks again.
    /// </summary>
    void EndWholeRound_EnemyAttack_FirstOne()
    {
        // 처음 한게 이 스킬이면 그 턴이 끝난후에 실행됨
        switch (_activiateTime)
        {
            case SkillActiviateTime.EnemyAttack_FirstOne:
                {
                    if (_isEnemyAttacked)
                    {
                        SkillInstance.separateEnemyAttackEvent -= SeparateEnemeyAttakTime;
                        SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerHPDamageFunc;
                        SkillInstance.endWholeRoundEvent -= EndWholeRound_EnemyAttack_FirstOne;
                    }
                }
                break;
        }
    }

    void EnterBattleZoneFunc()
    {
        // Only the entry-time mode, or a state with _attackedPlayer set, blocks here; in other
        // modes, the call from Load returns without blocking.
        if (_attackedPlayer == false && _activiateTime != SkillActiviateTime.EnterBattleZone)
        {
            return;
        }

        BlockPlayerMonsters();

        SkillInstance.enterBattleZoneEvent -= EnterBattleZoneFunc;
    }

    /// <summary>
    /// Base deactivation runs first; passing _enemyInstance means the evolution check below applies
    /// on this path.
    /// </summary>
    public override void DeActivate(ref bool skipEnd)
    {
        base.DeActivate(ref skipEnd);
        DeActivate(_enemyInstance);
    }

    public void DeActivate(EnemyInstance enemyInstance = null)
    {
        // An enemy with evolution keeps its locks and handlers: the method re-arms lockSkill and
        // returns before unsubscribing anything.
        if (enemyInstance != null && _enemyInstance.mData.haveEvolution == true)
        {
            lockSkill = true;
            return;
        }
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= CheckDie;
        SkillInstance.exitGameplayEvent -= DeActivate;
        SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerHPDamageFunc;
        SkillInstance.performEnemyAttackEvent -= PerformEnemyAttackFunc;
        SkillInstance.performEnemyAttackEvent -= PerformEnemyAttackFunc_UnlockPerRound;
        SkillInstance.separateEnemyAttackEvent -= SeparateEnemeyAttakTime;
        SkillInstance.endWholeRoundEvent -= EndWholeRound_EnemyAttack_FirstOne;

        // 스킬이 합성을 하면 안 없어져야함
        if (RestoreGameplay.isMergingMonster == false)
        {
            // Normally every slot is unblocked, which also clears this instance's hadLock entries;
            // while monsters are merging, the locks and counters stay and only the chain objects
            // are hidden.
            if (chainEffect != null)
            {
                for (int i = 0; i < chainEffect.Length; i++)
                    UnBlock(i);
            }
        }
        else
        {
            if (chainEffect != null)
            {
                for (int i = 0; i < chainEffect.Length; i++)
                {
                    // Null entries are passed too; SetChainActive skips them after the wait.
                    CoroutineControl.instance.StartCoroutine(SetChainActive(chainEffect[i]));
                }
            }
        }
    }

    IEnumerator SetChainActive(ChainEffect2 chain)
    {
        yield return new WaitForSeconds(0.5f);

        if (chain != null)
        {
            chain.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Divisor for the Each3Round trigger; Activate sets it to 3 for that mode.
    /// </summary>
    int perRound = 3;
    /// <summary>
    /// Unlike DeActivate, this has no evolution or merging exception: every slot is unblocked,
    /// isDeActivated is set for Save, and the boss icon is removed.
    /// </summary>
    public override void ForceDeActivate()
    {
        SkillInstance.performEnemyAttackEvent -= PerformEnemyAttackFunc;
        SkillInstance.performEnemyAttackEvent -= PerformEnemyAttackFunc_UnlockPerRound;
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= CheckDie;
        SkillInstance.exitGameplayEvent -= DeActivate;
        SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerHPDamageFunc;

        if (chainEffect != null)
        {
            for (int i = 0; i < chainEffect.Length; i++)
            {
                UnBlock(i);
            }
        }

        isDeActivated = true;

        if (_enemyInstance != null)
            _enemyInstance.UnDisplayBossIcon();
    }






    void PerformEnemyAttackFunc()
    {
        // Only rounds in which the player moved, or reduceEnemyRound is set, count as rounds for
        // blocking.
        if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound)
        {
            if (EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.lockActiveSkill) == false &&
                bossUseSkillCount % perRound == 0)
            {
                BlockPlayerMonsters();
            }
        }
    }
    /// <summary>
    /// Lowers each slot's counter once per counted round; bossUseSkillCount is still incremented
    /// when lockSkill, _blockForever or the unlock condition skips the unlocking.
    /// </summary>
    void PerformEnemyAttackFunc_UnlockPerRound()
    {
        if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound)
        {
            if (lockSkill == true && !_blockForever)
            {
                if (_skillConditionToUnlock == null || _skillConditionToUnlock.IsValid())
                {
                    for (int i = 0; i < blockedSkillRoundCounter.Length; i++)
                    {
                        if (blockedSkillRoundCounter[i] > 0)
                        {
                            // Example: a counter of 3 becomes 2 and the chain is shortened to 2; a
                            // counter of 1 becomes 0, the chain update is skipped, and the slot is
                            // unblocked.
                            blockedSkillRoundCounter[i]--;

                            if (blockedSkillRoundCounter[i] != 0)
                                chainEffect[i].UnLockChain(blockedSkillRoundCounter[i]);

                            if (blockedSkillRoundCounter[i] <= 0)
                                UnBlock(i);
                        }
                    }
                }
            }
            bossUseSkillCount++;
        }
    }
    /// <summary>
    /// Only negative values from this enemy count, and isTesting calls are ignored because they
    /// only work out amounts; each mode then blocks, unsubscribes this handler, or both.
    /// </summary>
    void AlterToPlayerHPDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack,
                                    int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
    {
        //isTesting은 데미지량을 외부적으로 확인안하고 내부 로직에 의해 결정되는 것 따라서 true일때는 블록 몬스터 선정등의 로직이 들어가면 안됨

        if (damage < 0 && enemyInstance == _enemyInstance && !isTesting)
            switch (_activiateTime)
            {
                case SkillActiviateTime.PlayerGetDamage:
                    {
                        BlockPlayerMonsters();
                    }
                    break;
                // Keeps listening until a block actually happens: while a chain is active, it
                // neither blocks nor unsubscribes.
                case SkillActiviateTime.PlayerGetDamage_Until_Once:
                    {
                        // 체인 효과가 없어지면 블록 하지않음
                        if (HaveChainActive() == false)
                        {
                            BlockPlayerMonsters();

                            //이벤트 제거
                            SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerHPDamageFunc;
                        }
                    }
                    break;
                // These modes get a single chance: the handler is removed after the first hit even
                // if an active chain prevented a block.
                case SkillActiviateTime.PlayerGetDamage_Once:
                case SkillActiviateTime.EnemyAttack_FirstOne:
                    {
                        if (HaveChainActive() == false)
                        {
                            BlockPlayerMonsters();
                        }
                        //이벤트 제거
                        SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerHPDamageFunc;
                    }
                    break;
                // Blocks only if this enemy is among the pre-emptive strikers, and unsubscribes
                // after the first hit either way.
                case SkillActiviateTime.PlayerGetDamage_PreEmptiveStrike:
                    {
                        // 체인 효과가 없어지면 블록 하지않음
                        if (HaveChainActive() == false &&
                             Labyrinth.instance.preEmptiveStrikeEnemy.Contains(enemyInstance))
                        {
                            BlockPlayerMonsters();
                        }
                        //이벤트 제거
                        SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerHPDamageFunc;
                    }
                    break;
            }
    }

    /// <summary>
    /// Both the lockActiveSkill check and the optional lock condition must pass; each target is
    /// then blocked by its arrayIndex, which must index Labyrinth.LevelPlayerMonster.
    /// </summary>
    void BlockPlayerMonsters()
    {
        if (EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.lockActiveSkill) == false)
        {
            if (_skillConditionTolock == null || _skillConditionTolock.IsValid())
            {
                PlayerMonsterInstance[] playerMonsters = _getPlayersObj.Value;

                for (int i = 0; i < playerMonsters.Length; i++)
                    Block(playerMonsters[i].arrayIndex);
            }
        }
    }

    void Block(int index)
    {
        // A slot already locked by any instance, as tracked in the shared hadLock, is skipped, so
        // its counter and chain stay untouched.
        if (hadLock[index] == false && lockSkill == true)
        {
            // Per-round unlocking skips forever locks, so their 9 sets the number of chain links
            // and what GetMaxChain reports.
            blockedSkillRoundCounter[index] = _blockForever ?
                9
                :
                RandLib.Range(miniRound, maxRound, UnityEngine.Random.Range(0, 6));

            DelayEffect(index, blockedSkillRoundCounter[index]);

            hadLock[index] = true;
            thisEnemyLock[index] = true;
            // This instance is passed to SetFalse, and UnBlock passes it to SetTrue for the same
            // slot.
            Labyrinth.LevelPlayerMonster[index].playerCanUseSkill.SetFalse(this);

            if (_skillOutcome != null)
            {
                if (_skillOutcomeForMonster[index] == null) { _skillOutcomeForMonster[index] = _skillOutcome.Clone(); }
                _skillOutcomeForMonster[index].Activate(null, Labyrinth.LevelPlayerMonster[index]);
            }
        }
    }
    /// <summary>
    /// Restores a saved block without the hadLock gate or a new random length, reusing the loaded
    /// counter; noAni delays showing the chain's renderers.
    /// </summary>
    void BlockFromLoad(int index, bool noAni = false)
    {
        DelayEffect(index, blockedSkillRoundCounter[index], noAni);
        Labyrinth.LevelPlayerMonster[index].playerCanUseSkill.SetFalse(this);

        if (_skillOutcome != null)
        {
            if (_skillOutcomeForMonster[index] == null) _skillOutcomeForMonster[index] = _skillOutcome.Clone();

            _skillOutcomeForMonster[index].Activate(null, Labyrinth.LevelPlayerMonster[index]);
        }
    }

    /// <summary>
    /// Clears the counter before UnBlock so that GetMaxChain and Save no longer see it; slots
    /// without a chain are skipped, and with specificMonsters only chains on those monsters are
    /// cleared.
    /// </summary>
    public void AllUnblock(PlayerMonsterInstance[] specificMonsters = null)
    {
        for (int i = 0; i < chainEffect.Length; i++)
        {
            if (chainEffect[i] != null)
            {
                if (null == specificMonsters || specificMonsters.Contains(chainEffect[i].PlayermonsterInstance))
                {
                    blockedSkillRoundCounter[i] = 0;
                    UnBlock(i);
                }
            }
        }
    }

    void UnBlock(int index)
    {
        if (chainEffect[index] != null)
        {
            chainEffect[index].UnLockEffect();
            chainEffect[index] = null;
        }

        // The chain is removed in every case, but the lock is released only for slots this
        // instance locked.
        if (thisEnemyLock[index] == true)
        {
            hadLock[index] = false;
            thisEnemyLock[index] = false;
            Labyrinth.LevelPlayerMonster[index].playerCanUseSkill.SetTrue(this);

            if (_skillOutcome != null && _skillOutcomeForMonster[index] != null)
            {
                _skillOutcomeForMonster[index].DeActivate();
            }
        }
    }

    /// <summary>
    /// Does nothing if the slot already shows a chain, so the link count matches the length at
    /// which it was first created.
    /// </summary>
    void DelayEffect(int i, int round, bool noAni = false)
    {
        if (chainEffect[i] == null)//효과 연출 시작
        {
            #region 체인 연출
            GameObject chainEffectObj = Instantiate(chainEffect_GO, Labyrinth.LevelPlayerMonster[i].myT.position, Quaternion.Euler(0, 180f, 0));
            chainEffect[i] = chainEffectObj.GetComponent<ChainEffect2>();

            // One link per round, each placed 0.1 further back on z; a 3-round block puts links at
            // z, z-0.1 and z-0.2 relative to the monster.
            for (int j = 0; j < round; j++)
            {
                GameObject go = Instantiate(chainObject_GO, Labyrinth.LevelPlayerMonster[i].myT.position -
                                            new Vector3(0, 0, 0.1f * j), Quaternion.Euler(0, 180f, 0));

                go.transform.parent = chainEffectObj.transform;

                chainEffectObj.GetComponent<ChainEffect2>().SetEffectGroup(go.transform,
                                                                        Labyrinth.LevelPlayerMonster[i].mData.widthPortion == 1 ? false : true,
                                                                        Labyrinth.LevelPlayerMonster[i]);
            }
            chainEffect[i].LockEffect();

            // Moved 8 units along its own z axis, which the 180-degree rotation points against
            // world z, then parented to the monster so that it follows it.
            chainEffectObj.transform.Translate(0, 0, 8f);

            chainEffectObj.transform.parent = Labyrinth.LevelPlayerMonster[i].myT;
            if (noAni)
                chainEffect[i].DelayEnabledRenderer();
            #endregion
        }
    }

    /// <summary>
    /// Layout: a count of the values that follow, then miniRound, maxRound, team size, the attacked
    /// flag, four values per player (uniqueID, counter, hadLock, thisEnemyLock), and last
    /// bossUseSkillCount, isNotFirstTime and isDeActivated. With 4 players the count is 4*4+3+4 =
    /// 23.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        if (_deactivated == false)
        {
            saveArray[saveArrayCounter++] = Labyrinth.LevelPlayerMonster.Count * 4 + 3 + 4;
            saveArray[saveArrayCounter++] = miniRound;
            saveArray[saveArrayCounter++] = maxRound;
            saveArray[saveArrayCounter++] = Labyrinth.LevelPlayerMonster.Count; // 플레이어 몬스터의 숫자
            saveArray[saveArrayCounter++] = _isEnemyAttacked == true ? 1 : 0;

            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                saveArray[saveArrayCounter++] = Labyrinth.LevelPlayerMonster[i].uniqueID;
                saveArray[saveArrayCounter++] = blockedSkillRoundCounter == null ? 0 : blockedSkillRoundCounter[i];
                saveArray[saveArrayCounter++] = hadLock == null ? 0 : (hadLock[i] == true ? 1 : 0);
                saveArray[saveArrayCounter++] = thisEnemyLock == null ? 0 : (thisEnemyLock[i] == true ? 1 : 0);
            }
            saveArray[saveArrayCounter++] = bossUseSkillCount;
            saveArray[saveArrayCounter++] = isNotFirstTime == true ? 1 : 0;
            saveArray[saveArrayCounter++] = isDeActivated == true ? 1 : 0;
        }
        else
        {
            // A deactivated attribute writes just a zero count.
            saveArray[saveArrayCounter++] = 0;
        }
    }
    /// <summary>
    /// Reads from miniRound onward, without the leading count, and writes into the arrays that
    /// Activate allocated.
    /// </summary>
    public override void Load(int[] saveArray)
    {
        if (saveArray != null && saveArray.Length > 0)
        {
            int i = 0;
            miniRound = saveArray[i++];
            maxRound = saveArray[i++];

            int saveMonsterCount = saveArray[i++];
            _isEnemyAttacked = saveArray[i++] == 1;
            for (int j = 0; j < saveMonsterCount; j++)
            {
                int uniqueID = saveArray[i++];
                // Players are matched by uniqueID rather than by saved position; a player who
                // can't be found has their three values skipped.
                PlayerMonsterInstance mi = SkillInstance.GetPlayerWithUniqueID(uniqueID);

                if (mi != null)
                {
                    int index = Labyrinth.LevelPlayerMonster.IndexOf(mi);
                    blockedSkillRoundCounter[index] = saveArray[i++];
                    hadLock[index] = saveArray[i++] == 1 ? true : false;
                    thisEnemyLock[index] = saveArray[i++] == 1 ? true : false;
                }
                else
                {
                    i += 3;
                }
            }

            // Each slot with rounds left gets its chain and skill block back; while merging, the
            // chain is shown without animation.
            for (int j = 0; j < blockedSkillRoundCounter.Length; j++)
            {
                if (blockedSkillRoundCounter[j] > 0)
                    BlockFromLoad(j, RestoreGameplay.isMergingMonster);
            }

            // The last three values are read from the end of the array, so they must stay the
            // final three that Save writes.
            bossUseSkillCount = saveArray[saveArray.Length - 3];
            isNotFirstTime = saveArray[saveArray.Length - 2] == 1 ? true : false;
            isDeActivated = saveArray[saveArray.Length - 1] == 1 ? true : false;

            // If the entry-time setup had not run before saving, it is attempted now.
            if (isNotFirstTime == false)
            {
                EnterBattleZoneFunc();
                isNotFirstTime = true;
            }
            // A saved deactivation undoes the blocks that were just restored.
            if (isDeActivated)
                ForceDeActivate();

            // 불러올때 이벤트 다음 로직으로 넘기기
            if (_isEnemyAttacked == true && _activiateTime == SkillActiviateTime.EnemyAttack_FirstOne)
                EndWholeRound_EnemyAttack_FirstOne();
        }
    }
}
