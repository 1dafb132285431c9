using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using OBDEZA;

public class WeakenGemEA_V2 : NewEnemyAttribute
{
    /// <summary>
    /// Settings and per-fight state are stored in these parameter wrappers and read and written
    /// only through the matching private properties below; the values set by the constructor are
    /// the spawn rules, while the used-strike and change flags, the bomb snapshot and the death
    /// count change during play.
    /// </summary>
    private MIntParam _e_numWhenStart = new MIntParam(0);
    private MIntParam _e_numPerRound = new MIntParam(0);
    private MIntParam _e_maxNumOfBomb = new MIntParam(0);
    private MIntParam _e_activateTime = new MIntParam(0);
    private MBoolParam _e_withPreEmptiveStrike = new MBoolParam(false);
    private MBoolParam _e_usedPreEmptiveStrike = new MBoolParam(false);
    private MBoolParam _e_removeIfDie = new MBoolParam(false);
    private MBoolParam _e_removeIfGameOver = new MBoolParam(false);
    private MBoolParam _e_hadChange = new MBoolParam(false);
    /// <summary>
    /// Snapshot of how many tracked statuses were still on a gem when the finger went down; the
    /// attack handler compares against it to learn how many were cleared during the move.
    /// </summary>
    private MIntParam _e_NumOfBombBefore = new MIntParam(0);
    private MFloatParam _e_weakenPercentPerGem = new MFloatParam();
    private MIntParam _e_removeAfterDieTime = new MIntParam(0);
    private MIntParam _e_nOfDieTime = new MIntParam(0);
    private MIntParam _e_changePreRound = new MIntParam(0);

    private int _numWhenStart { get { return _e_numWhenStart.Value; } set { _e_numWhenStart.Value = value; } }
    private int _numPerRound { get { return _e_numPerRound.Value; } set { _e_numPerRound.Value = value; } }
    private int _maxNumOfBomb { get { return _e_maxNumOfBomb.Value; } set { _e_maxNumOfBomb.Value = value; } }
    private int _activateTime { get { return _e_activateTime.Value; } set { _e_activateTime.Value = value; } }
    private bool _withPreEmptiveStrike { get { return _e_withPreEmptiveStrike.Value; } set { _e_withPreEmptiveStrike.Value = value; } }
    private bool _usedPreEmptiveStrike { get { return _e_usedPreEmptiveStrike.Value; } set { _e_usedPreEmptiveStrike.Value = value; } }
    private bool _removeIfDie { get { return _e_removeIfDie.Value; } set { _e_removeIfDie.Value = value; } }
    private bool _removeIfGameOver { get { return _e_removeIfGameOver.Value; } set { _e_removeIfGameOver.Value = value; } }
    private bool _hadChange { get { return _e_hadChange.Value; } set { _e_hadChange.Value = value; } }
    private int _NumOfBombBefore { get { return _e_NumOfBombBefore.Value; } set { _e_NumOfBombBefore.Value = value; } }
    private float _weakenPercentPerGem { get { return _e_weakenPercentPerGem.Value; } set { _e_weakenPercentPerGem.Value = value; } }
    private int _removeAfterDieTime { get { return _e_removeAfterDieTime.Value; } set { _e_removeAfterDieTime.Value = value; } }
    private int _nOfDieTime { get { return _e_nOfDieTime.Value; } set { _e_nOfDieTime.Value = value; } }
    private int _changePreRound { get { return _e_changePreRound.Value; } set { _e_changePreRound.Value = value; } }

    /// <summary>
    /// Every status this attribute has put on a gem, shared with the template status through its
    /// counter field; Save writes it, Load rebuilds it, and RemoveAllBomb walks it.
    /// </summary>
    private List<GemStatus> allGemStatus = new List<GemStatus>();
    /// <summary>
    /// Template status; every bomb is a clone of it, and its runtime type is what GetNumGemWithBomb
    /// and Load match gems against.
    /// </summary>
    private readonly GemStatus _gemStatus;
    /// <summary>
    /// Left null when no element list is given, which lets IsGemMatch accept a gem of any element.
    /// </summary>
    private MIntArray _element;
    private readonly SkillCondition _skillCondition;
    private IconIndex _iconIndex;

    public WeakenGemEA_V2(IconIndex iconIndex, float weakenPercentPerGem, int numWhenStart, int numPerRound, int maxNumOfBomb = 30, int activateTime = 0, bool withPreEmptiveStrike = false, bool removeIfDie = false, int[] element = null, SkillCondition skillCondition = null, int removeAfterDieTime = 0, int changePreRound = 30)
    {
        // The template's counter is pointed at allGemStatus before it is cloned for any bomb.
        WeakenGemStatus weakenGemStatus = new WeakenGemStatus();
        weakenGemStatus._statusCounter = allGemStatus;
        _gemStatus = weakenGemStatus;
        _iconIndex = iconIndex;
        _weakenPercentPerGem = weakenPercentPerGem;
        _numWhenStart = numWhenStart;
        _numPerRound = numPerRound;
        _maxNumOfBomb = maxNumOfBomb;
        _activateTime = activateTime;
        _withPreEmptiveStrike = withPreEmptiveStrike;
        _removeIfDie = removeIfDie;
        if(element != null) _element = new MIntArray(element);
        _skillCondition = skillCondition;
        _removeAfterDieTime = removeAfterDieTime;
        _nOfDieTime = 0;
        _changePreRound = changePreRound;
    }

    protected override void _Activate()
    {
        _enemyInstance.DisplayBossIcon(_iconIndex);
        // With no death threshold, tracking restarts on every activation; with a positive one it
        // restarts only until the enemy has died once, so bombs from earlier lives stay tracked
        // and can be removed together later.
        if (_removeAfterDieTime == 0) allGemStatus.Clear();
        else
        {
            if (_removeAfterDieTime > 0 && _nOfDieTime == 0) allGemStatus.Clear();
        }
        // These three handlers are attached in every mode; they track bombs across a player move
        // and strip the status from gems that change.
        SkillInstance.fingerDownEvent += FingerDownFunc;
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        SkillInstance.changePuzzleGemEvent += ChangePuzzleGemFunc;
    
        // The activation mode picks the trigger: 2 on damage to the player, 3 at the end of a
        // whole round, 4 on this enemy's death, 5 on any enemy's separate attack, and 6 only on
        // this enemy's separate attack.
        switch (_activateTime)
        {
            case 2:
                SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
                break;
            case 3:
                SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
                break;
            case 4:
                _enemyInstance.dieEvent += DieFunc;
                break;
            case 5:
            {
                if (_skillCondition != null)
                {
                    // An enemy-HP condition needs this enemy set before it is activated.
                    if (_skillCondition is SC_Enemy_HP)
                    {
                        ((SC_Enemy_HP)_skillCondition).SetEnemyInstance(_enemyInstance);
                    }
                    _skillCondition.Activate(_enemyInstance);
                    SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
                }
            }
                break;
            case 6:
            {
                if (_skillCondition != null)
                {
                    if (_skillCondition is SC_Enemy_HP)
                    {
                        ((SC_Enemy_HP)_skillCondition).SetEnemyInstance(_enemyInstance);
                    }
                    _skillCondition.Activate(_enemyInstance);
                    SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc2;
                }
            }
                break;
        }
        // Modes 0 and 1 attach a trigger only when bombs are spawned per round; mode 2 attaches
        // its damage trigger above whatever this count is.
        if (_numPerRound != 0)
        {
            switch (_activateTime)
            {
                case 0:
                    SkillInstance.performEnemyAttackEvent += PerformEnemyAttackFunc;
                    break;
                case 1:
                    SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
                    break;
            }
        }
        // Each death of this enemy is counted so _DeActivate can tell when the threshold has been
        // passed.
        if (_removeAfterDieTime > 0)
        {
            _enemyInstance.dieEvent += DieFunc2;
        }
        if (RestoreGameplay.useNewEnemy)
        {
            // Starting bombs respect the cap: the counter goes up on every pass even when
            // CreateBomb finds no free gem, so with a cap of 30, 28 present and five to place,
            // only two passes try to spawn.
            var currentNumGem = GetNumGemWithBomb();
            if (currentNumGem >= _maxNumOfBomb) return;
            for (int i = 0; i < _numWhenStart; i++)
            {
                if (currentNumGem < _maxNumOfBomb) CreateBomb(createAtStart: true);
                currentNumGem++;
            }
            _hadChange = true;
        }
        else
        {
            // On the other restore path no starting bombs are placed, and a pending pre-emptive
            // strike is marked as already used.
            if (_withPreEmptiveStrike)
            {
                _usedPreEmptiveStrike = true;
            }
        }
    }

    protected override void _DeActivate()
    {
        // Every handler this class may have attached is detached, whichever mode was active.
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
        SkillInstance.performEnemyAttackEvent -= PerformEnemyAttackFunc;
        SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
        SkillInstance.gameOverEvent -= RemoveAllBomb;
        SkillInstance.endWholeRoundEvent -= PerformEnemyAttackFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;
        SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc2;
        SkillInstance.fingerDownEvent -= FingerDownFunc;
        SkillInstance.changePuzzleGemEvent -= ChangePuzzleGemFunc;

        // With no death threshold, bombs are cleared only when removal on death is set; with a
        // threshold of 1, _nOfDieTime must reach 2, so bombs survive the first death and go after
        // the second.
        if (_removeAfterDieTime == 0 && _removeIfDie)
        {
            RemoveAllBomb();
        }
        else
        {
            if (_removeAfterDieTime > 0 && _nOfDieTime >= _removeAfterDieTime + 1)
            {
                RemoveAllBomb();
            }
        }
    }

    void ChangePuzzleGemFunc(PuzzleGem gem, int type)
    {
        gem.RemoveStatus<WeakenGemStatus>();
    }

    void FingerDownFunc(int a, int b)
    {
        List<GemStatus> FreezeGemStatus_List = new List<GemStatus>();
        // Statuses already safely removed are dropped first so that only bombs still on a gem are
        // counted.
        allGemStatus.RemoveAll(status => status != null && ((status is WeakenGemStatus) && ((WeakenGemStatus)status).AlreadySafeRemoved));
        foreach (GemStatus status in allGemStatus)
        {
            if (status != null && status.gem != null)
            {
                FreezeGemStatus_List.Add(status);
            }
        }
        _NumOfBombBefore = FreezeGemStatus_List.Count;
    }

    /// <summary>
    /// Runs after the player's move: bombs that lost their gem during the move weaken every player
    /// monster's attack, while bombs safely removed are taken out of the snapshot so they don't
    /// count as cleared.
    /// </summary>
    void PerformPlayerAttackFunc()
    {
        int numOfBeRemove = 0;
        List<GemStatus> FreezeGemStatus_List = new List<GemStatus>();
        foreach (GemStatus status in allGemStatus)
        {
            if (status != null && status is WeakenGemStatus && ((WeakenGemStatus)status).AlreadySafeRemoved)
            {
                // A safe removal during the move lowers the snapshot, so it is neither in the
                // count before nor in the remaining list.
                _NumOfBombBefore--;
            }
            else
            {
                if (status != null && status.gem != null)
                {
                    FreezeGemStatus_List.Add(status);
                }
            }
        }

        allGemStatus.RemoveAll(status => status != null && ((status is WeakenGemStatus) && ((WeakenGemStatus)status).AlreadySafeRemoved));
        // Example: snapshot 5, one safe removal, two statuses whose gem went null and two still on
        // gems gives 4 - 2 = 2 bombs cleared.
        numOfBeRemove = _NumOfBombBefore - FreezeGemStatus_List.Count;

        if (numOfBeRemove > 0)
        {
            // Each cleared bomb takes off its share of damage: two bombs at 0.2 give a scale of
            // 0.6, and five or more at 0.2 reach 0 and are clamped there.
            float damageScale = 1f - numOfBeRemove * _weakenPercentPerGem;
            if (damageScale < 0f) damageScale = 0f;
            foreach (PlayerMonsterInstance playerMonsterInstance in Labyrinth.LevelPlayerMonster)
            {
                playerMonsterInstance.mData.mAimPower *= damageScale;
                playerMonsterInstance.JumpDigital();
            }
        }
        // Set on every player attack, even when no bomb was cleared.
        Labyrinth.delayPlayerAttack = true;
    }

    void SeparateEnemyAttackFunc(EnemyInstance enemyInstance, ref bool canAttack, ref float additionalSeparateTime,
        ref float overrideDamage, ref float additionalTimeBeforeAttack)
    {
        // Reacts to a separate attack from any enemy and ignores all the ref arguments.
        PerformEnemyAttackFunc();
    }

    void SeparateEnemyAttackFunc2(EnemyInstance enemyInstance, ref bool canAttack, ref float additionalSeparateTime,
        ref float overrideDamage, ref float additionalTimeBeforeAttack)
    {
        // Same as above, but only for this attribute's own enemy.
        if (_enemyInstance == enemyInstance)
            PerformEnemyAttackFunc();
    }

    void EndWholeRoundFunc()
    {
        // Nothing happens on a round in which the puzzle was not moved; the reset flag is what
        // Load uses to tell if the spawn for this round had finished.
        if (Puzzle.protectedData.haveMoved)
        {
            _hadChange = false;
            if (_enemyInstance.mData.mCurrentHP > 1f)
            {
                // The block added here is lifted at the end of PerformEnemyAttackFunc, since mode
                // 3 removes it there.
                SkillInstance.AddBlock(this);
                PerformEnemyAttackFunc();
            }
        }
    }

    void DieFunc(EnemyInstance ei)
    {
        if (ei == _enemyInstance)
        {
            PerformEnemyAttackFunc();
            // Spawns once on death and then detaches itself.
            _enemyInstance.dieEvent -= DieFunc;
        }
    }

    void DieFunc2(EnemyInstance ei)
    {
        if (ei == _enemyInstance)
        {
            _nOfDieTime++;
            // Detaches after one count, so each activation counts at most one death.
            _enemyInstance.dieEvent -= DieFunc2;
        }
    }

    /// <summary>
    /// Lets Load redo the end-of-round spawn in mode 3 after the board has been restored.
    /// </summary>
    IEnumerator DelayEndWholeRoundFunc(float time = 0.8f)
    {
        yield return new WaitForSeconds(time);
        PerformEnemyAttackFunc();
    }


    /// <summary>
    /// Central spawn routine used by every trigger; mode 2 places a fixed index pattern, the other
    /// modes place up to _numPerRound random bombs under the cap.
    /// </summary>
    void PerformEnemyAttackFunc()
    {
        if (_activateTime == 2)
        {
            // Indices are relative to the last 30 gems, as CreateBomb maps them; half the time the
            // whole pattern moves by one index, and neither the cap nor _numPerRound applies here.
            int[] greenLineCoords = { 0, 2, 4, 7, 8, 9, 12, 13, 15, 16, 19, 20, 21, 24, 26, 28 };
            if (RandLib.Range(0f, 1f) < 0.5f)
            {
                for (int i = 0; i < greenLineCoords.Length; i++)
                {
                    greenLineCoords[i] += 1;
                }
            }
            for (int i = 0; i < greenLineCoords.Length; i++)
            {
                CreateBomb(createAtStart: false, index: greenLineCoords[i]);
            }
        }
        else
        {


        int currentNumGem = GetNumGemWithBomb();
        if (currentNumGem < _maxNumOfBomb)
        {
            // Spawning makes the enemy attack wait at least 0.6 seconds.
            if (Labyrinth.waitToPerformEnemyAttackTime < 0.6f) Labyrinth.waitToPerformEnemyAttackTime = 0.6f;
            for (int i = 0; i < _numPerRound; i++)
            {
                // The counter rises even when no bomb could be placed, so the cap is judged by
                // attempts: with a cap of 30 and 29 bombs, only the first pass spawns.
                if (currentNumGem < _maxNumOfBomb) CreateBomb();
                currentNumGem++;
            }
            // The change flag is set only when the cap had not been reached at the start.
            _hadChange = true;
        }
        }
        // Mode 3 releases the block taken in EndWholeRoundFunc, and mode 4 saves the game right
        // after its death spawn.
        if (_activateTime == 3) SkillInstance.RemoveBlock(this);
        if (_activateTime == 4) RestoreGameplay.SaveGame();
    }

    private bool IsGemMatch(PuzzleGem gem)
    {
        bool haveMatch = false;
        // Any element matches when no element list was given.
        if (_element == null || _element.IndexOf(gem.element) != -1) haveMatch = true;
        return haveMatch;
    }

    private void CreateBomb(int randSequence = 1, bool createAtStart = false, int index = -1)
    {
        // No bomb is placed once the player has no HP left.
        if (PlayerData.mCurrentHP <= 0f) return;
        int numOfDownCell = 0;
        PuzzleGem[] elementDownCells = new PuzzleGem[30];
        int randSelect = -1;
        if (index == -1)
        {
            // Scans only the last 30 gems, from the end backward, and keeps those with no appended
            // icon that can be erased and whose element matches.
            for (int i = Puzzle.numOfPuzzleGem - 1, j = 0, iend = 30; j < iend; j++, i--)
            {
                if (!Puzzle.protectedInstance.puzzleGems[i].HaveAppendIcon() && Puzzle.protectedInstance.puzzleGems[i].cannotBeErased.isFalse && IsGemMatch(Puzzle.protectedInstance.puzzleGems[i]))
                    elementDownCells[numOfDownCell++] = Puzzle.protectedInstance.puzzleGems[i];
            }
            if (numOfDownCell == 0) return;
            // The random pick draws from the given random sequence, which defaults to 1.
            randSelect = RandLib.Range(0, numOfDownCell, randSequence);
        }
        else
        {
            // An explicit index skips the element test and maps index 0 to the first of the last
            // 30 gems, so valid indices run from 0 to 29.
            var indexedGem = Puzzle.protectedInstance.puzzleGems[index + Puzzle.numOfPuzzleGem - 30];
            if (!indexedGem.HaveAppendIcon() && indexedGem.cannotBeErased.isFalse)
            {
                elementDownCells[0] = indexedGem;
                randSelect = 0;
            }
        }

        // Either no candidate was found, or the gem at the given index already had an icon or
        // could not be erased.
        if (randSelect == -1)
        {
            return;
        }

        // The clone is made before any round change to the template below.
        GemStatus newGemStatus = _gemStatus.MyClone();
        if (_activateTime == 1)
        {
            // In mode 1 a pending pre-emptive strike adds the status unchanged; otherwise freeze
            // and rock templates have their round raised by one around AddStatus unless this is a
            // starting bomb, and are then restored.
            if (_withPreEmptiveStrike && !_usedPreEmptiveStrike)
            {
                elementDownCells[randSelect].AddStatus(newGemStatus);
            }
            else
            {
                if (_gemStatus is FreezeGemStatus)
                {
                    int nRound = ((FreezeGemStatus)_gemStatus).GetRound();
                    if (createAtStart) elementDownCells[randSelect].AddStatus(newGemStatus);
                    else
                    {
                        ((FreezeGemStatus)_gemStatus).SetRound(nRound + 1);
                        elementDownCells[randSelect].AddStatus(newGemStatus);
                        ((FreezeGemStatus)_gemStatus).SetRound(nRound);
                    }
                }
                else if (_gemStatus is RockGemStatus)
                {
                    int nRound = ((RockGemStatus)_gemStatus).GetRound();
                    if (createAtStart) elementDownCells[randSelect].AddStatus(newGemStatus);
                    else
                    {
                        ((RockGemStatus)_gemStatus).SetRound(nRound + 1);
                        elementDownCells[randSelect].AddStatus(newGemStatus);
                        ((RockGemStatus)_gemStatus).SetRound(nRound);
                    }
                }
                else
                {
                    elementDownCells[randSelect].AddStatus(newGemStatus);
                }
            }
        }
        else
        {
            elementDownCells[randSelect].AddStatus(newGemStatus);
        }
        // Tracked here whatever branch was taken above.
        allGemStatus.Add(newGemStatus);

        // The particle goes at the gem's first icon, one unit back on z, and is destroyed after
        // one second.
        GameObject.Destroy(GameObject.Instantiate(
            AssetBank.changeElementParticleGO, elementDownCells[randSelect].GetAppendIconT(0).position - new Vector3(0f, 0f, 1f),
            Quaternion.identity), 1f);
    }

    /// <summary>
    /// Counts statuses of the template's exact type among the last 30 gems, looking only at gems
    /// that show an appended icon; a gem holding two such statuses counts twice.
    /// </summary>
    private int GetNumGemWithBomb()
    {
        int currentNumGem = 0;
        for (int i = Puzzle.numOfPuzzleGem - 1, j = 0, iend = 30; j < iend; j++, i--)
        {
            if (Puzzle.protectedInstance.puzzleGems[i].HaveAppendIcon())
            {
                for (int k = 0; k < Puzzle.protectedInstance.puzzleGems[i].gemStatus.Count; k++)
                {
                    if (Puzzle.protectedInstance.puzzleGems[i].gemStatus[k].GetType() == _gemStatus.GetType())
                    {
                        currentNumGem++;
                    }
                }
            }
        }
        return currentNumGem;
    }

    private void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element,
        bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
    {
        // Only real damage to the player from this attribute's own enemy triggers a spawn; test
        // damage runs are ignored, and damage itself is left unchanged.
        if (_enemyInstance == enemyInstance && !isTesting)
        {
            if (_activateTime == 2)
            {
                // In mode 2 the spawn only happens if this enemy is in the pre-emptive strike
                // list.
                if (!Labyrinth.instance.preEmptiveStrikeEnemy.Contains(_enemyInstance)) return;
            }
            PerformEnemyAttackFunc();
            if (_withPreEmptiveStrike)
            {
                _usedPreEmptiveStrike = true;
            }
        }
    }

    public void RemoveAllBomb()
    {
        // Iterates a copy so the tracked list can change while statuses are removed from their
        // gems.
        var tAllGem = allGemStatus.ToArray();
        for (int i = 0; i < tAllGem.Length; i++)
        {
            if (tAllGem[i] != null && tAllGem[i].gem != null)
            {
                tAllGem[i].gem.RemoveStatus(tAllGem[i]);
            }
        }
    }

    /// <summary>
    /// Writes a reserved size slot, then the board position of each live bomb, then the change
    /// flag, then the death count.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // The slot is saved now and filled at the end, once the number of positions is known.
        int tReturnValue = saveArrayCounter++;
        int saveCount = 0;
        for (int i = 0; i < allGemStatus.Count; i++)
        {
            if (allGemStatus[i] != null && allGemStatus[i].isDeactive == false)
            {
                // Deactivated and safely removed statuses are not saved.
                if (!(allGemStatus[i] is WeakenGemStatus) || ((WeakenGemStatus)allGemStatus[i]).AlreadySafeRemoved == false)
                {
                    // Positions are shifted down by 18 on boards with more than six vertical
                    // lines; for example, bombs at 30 and 40 on such a board with the flag set and
                    // no deaths give 4, 12, 22, 1, 0.
                    saveArray[saveArrayCounter++] = Puzzle.vertLineCount > 6 ? allGemStatus[i].gem.pos - 18 : allGemStatus[i].gem.pos;
                    saveCount++;
                }
            }
        }
        // Counts the positions plus the two trailing values, which is the layout Load reads:
        // positions first, then flag and death count last.
        saveArray[tReturnValue] = saveCount + 2;
        saveArray[saveArrayCounter++] = _hadChange ? 1 : 0;
        saveArray[saveArrayCounter++] = _nOfDieTime;
    }

    public override void Load(int[] saveArray)
    {
        if (saveArray == null) return;
        // Tracking is rebuilt from the saved positions, re-attaching statuses the board already
        // holds instead of creating new ones.
        allGemStatus.Clear();
        for (int i = 0; i < saveArray.Length - 2; i++)
        {
            // Positions saved with more than 6 vertical lines were shifted down by 18.
            int tIndex = Puzzle.vertLineCount > 6 ? saveArray[i] + 18 : saveArray[i];
            // Positions past the end of the gem array are skipped.
            if (tIndex < Puzzle.protectedInstance.puzzleGems.Length)
            {
                for (int j = 0; j < Puzzle.protectedInstance.puzzleGems[tIndex].gemStatus.Count; j++)
                {
                    // Each status on that gem with the template's type is taken back and its
                    // counter pointed at this list again, so every such status on one gem is
                    // tracked.
                    if (Puzzle.protectedInstance.puzzleGems[tIndex].gemStatus[j].GetType() == _gemStatus.GetType())
                    {
                        WeakenGemStatus WeakenGemStatus = ((WeakenGemStatus)Puzzle.protectedInstance.puzzleGems[tIndex].gemStatus[j]);
                        WeakenGemStatus._statusCounter = allGemStatus;
                        allGemStatus.Add(Puzzle.protectedInstance.puzzleGems[tIndex].gemStatus[j]);
                    }
                }
            }
        }

        _hadChange = saveArray[saveArray.Length - 2] == 1;

        // In mode 3 a flag of false means the end-of-round spawn had not completed, so it is run
        // again after 1.5 seconds.
        if (_activateTime == 3 && !_hadChange)
        {
            CoroutineControl.instance.StartCoroutine(DelayEndWholeRoundFunc(1.5f));
        }

        _nOfDieTime = saveArray[saveArray.Length - 1];
    }
}
