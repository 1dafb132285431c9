/*
 * Runs a multi-phase status on one player monster, where each phase has its own skill outcome and
 * the status switches outcomes as phases advance. Phases normally advance at each end of round,
 * following a cumulative turn schedule built by CalculateTurnForCheckPhase. A phase flagged in
 * _checkAllDieToNextPhase advances only once every battle-zone enemy is down to 1 HP or less. With
 * _getHitToNextPhase set, a direct enemy hit also pushes the status one phase forward. An optional
 * SkillCondition is checked before each whole-round end and forces the status off once it fails,
 * and progress round-trips through Save and the int[] constructor.
 */
using UnityEngine;

public class NPhaseASStatus : PlayerStatus
{
    protected IconIndex       _iconIndex;

    protected SkillOutcome[]  _phaseSkillOutcomeList;
    protected OBDEZA.MIntArray    _phaseTurnList;
    private   OBDEZA.MBoolArray   _phaseDisplayHintList;
    private   OBDEZA.MBoolArray   _checkAllDieToNextPhase;
    private   OBDEZA.MIntArray    _turnForCheckPhase;

    private   SkillCondition  _skillConditionToRemoveStatus;

    /// <summary>
    /// Each mutable counter is held in an OBDEZA param field, and the int and bool properties below
    /// only read and write that field's Value.
    /// </summary>
    private   OBDEZA.MIntParam _e_currentPhase = new OBDEZA.MIntParam();
    private   int          _currentPhase   { get => _e_currentPhase.Value; set => _e_currentPhase.Value = value; }

    private   OBDEZA.MIntParam _e_turnGone     = new OBDEZA.MIntParam();
    private   int          _turnGone       { get => _e_turnGone  .Value; set => _e_turnGone  .Value = value; }

    /// <summary>
    /// Starts as true and is recomputed only on all-die phases at end of round; Activate reads it
    /// while restoring.
    /// </summary>
    private   OBDEZA.MBoolParam _e_isAllDie    = new OBDEZA.MBoolParam(true);
    private   bool          _isAllDie      { get => _e_isAllDie  .Value; set => _e_isAllDie  .Value = value; }

    private   OBDEZA.MBoolParam _e_getHitToNextPhase  = new OBDEZA.MBoolParam(true);
    private   bool           _getHitToNextPhase    { get => _e_getHitToNextPhase  .Value; set => _e_getHitToNextPhase  .Value = value; }

    /// <summary>
    /// Builds a fresh status at phase 0 with no turns counted. The turn thresholds are derived from
    /// phaseTurnList here, so that list must not be null.
    /// </summary>
    public NPhaseASStatus(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, int id, int[] grouping, IconIndex iconIndex, SkillOutcome[] phaseSkillOutcomeList, OBDEZA.MIntArray phaseTurnList, OBDEZA.MBoolArray phaseDisplayHintList, OBDEZA.MBoolArray checkAllDieToNextPhase, SkillCondition skillConditionToRemoveStatus = null, bool getHitToNextPhase = false)
    {
        _playerMonsterInstance       = playerMonsterInstance;
        turnLeft                     = numOfTurn;
        base.id                      = id;
        base.grouping                = grouping;
        _iconIndex                   = iconIndex;
        _phaseSkillOutcomeList       = phaseSkillOutcomeList;
        _phaseTurnList               = phaseTurnList;
        _phaseDisplayHintList        = phaseDisplayHintList;
        _checkAllDieToNextPhase      = checkAllDieToNextPhase;
        _currentPhase                = 0;
        _turnGone                    = 0;
        CalculateTurnForCheckPhase();
        _skillConditionToRemoveStatus= skillConditionToRemoveStatus;
        _getHitToNextPhase           = getHitToNextPhase;
    }

    /// <summary>
    /// Rebuilds a status from a save array, reading fields in the same order Save writes them,
    /// starting at the monster index slot (Save's leading 97 is not read here). A null array leaves
    /// every field at its default.
    /// </summary>
    public NPhaseASStatus(int[] saveArray, ref int saveArrayCounter)
    {
        if ( saveArray != null )
        {
            _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];

            turnLeft            = saveArray[saveArrayCounter++];
            id                  = saveArray[saveArrayCounter++];
            int groupingCount   = saveArray[saveArrayCounter++];
            grouping            = new int[groupingCount];
            for(int i=0; i<groupingCount; i++)
            {
                grouping[i]     = saveArray[saveArrayCounter++];
            }

            _isAllDie               = (saveArray[saveArrayCounter++]==1);
            _turnGone               = saveArray[saveArrayCounter++];
            _currentPhase           = saveArray[saveArrayCounter++];
            _getHitToNextPhase      = (saveArray[saveArrayCounter++]==1);


            // Per-phase data is not saved, so it comes from the skill that id resolves to: the
            // skill itself if it is an NPhaseAS, or else the first NPhaseAS inside a
            // MultiActiveSkill. If neither matches, the lists stay null and no thresholds are
            // computed.
            ActiveSkill activeSkill = ActiveSkill.SkillInit(id);

            NPhaseAS phaseActiveSkill = null;

            if(activeSkill is NPhaseAS)
            {
                phaseActiveSkill = (NPhaseAS)ActiveSkill.SkillInit(id);
            }

            if(activeSkill is MultiActiveSkill)
            {
                MultiActiveSkill multiActiveSkill = (MultiActiveSkill)activeSkill;

                ActiveSkill[] activeSkillArray = multiActiveSkill._activeSkillArray;

                foreach(ActiveSkill subActiveSkill in activeSkillArray)
                {
                    phaseActiveSkill = subActiveSkill as NPhaseAS;

                    if(phaseActiveSkill!=null)
                    {
                        break;
                    }
                }
            }

            if(phaseActiveSkill!=null)
            {
                _iconIndex                   = phaseActiveSkill._iconIndex;
                _phaseSkillOutcomeList       = phaseActiveSkill._phaseSkillOutcomeList;
                _phaseTurnList               = phaseActiveSkill._phaseTurnList;
                _phaseDisplayHintList        = phaseActiveSkill._phaseDisplayHintList;
                _checkAllDieToNextPhase      = phaseActiveSkill._checkAllDieToNextPhase;
                _skillConditionToRemoveStatus= phaseActiveSkill._skillConditionToRemoveStatus;

                CalculateTurnForCheckPhase();
            }
        }
    }

    /// <summary>
    /// Stays true until BeforeEndWholeRoundFunc sets forceEndStatus because the remove condition
    /// failed.
    /// </summary>
    public bool IsStatusOn
    {
        get
        {
            return !forceEndStatus;
        }
    }

    /// <summary>
    /// Returns null rather than throwing when the list is missing, the phase index has run past its
    /// end, or the slot is empty.
    /// </summary>
    public SkillOutcome currentPhaseSkillOutcome()
    {
        if(
            _phaseSkillOutcomeList!=null
            &&
            _phaseSkillOutcomeList.Length > _currentPhase
            &&
            _phaseSkillOutcomeList[_currentPhase] != null
        )
        {
            return _phaseSkillOutcomeList[_currentPhase];
        }

        return null;
    }

    /// <summary>
    /// Turns per-phase lengths into running totals, so _turnForCheckPhase[i] is the _turnGone value
    /// at which phase i ends. Example: phaseTurnList {2, 3, 1} gives {2, 5, 6}.
    /// </summary>
    public void CalculateTurnForCheckPhase()
    {
        int[] a = new int[ _phaseTurnList.Length ];

        for (int i=0; i<a.Length; i++)
        {
            if( i > 0 )
            {
                a[i] += a[i-1];
            }

            a[i] += _phaseTurnList[i];
        }

        _turnForCheckPhase = new OBDEZA.MIntArray(a);
    }

    public override void Activate()
    {
        iconIndex                       = _iconIndex;

        ActivateSkillConditionToRemoveStatus();

        // During a restore, an all-die phase whose remaining turns fit within that phase's length
        // resumes only if the saved _isAllDie is true. Otherwise the status is deactivated instead
        // of restarting the outcome.
        if(
            RestoreGameplay.isRestoring
            &&
            _checkAllDieToNextPhase!=null
            &&
            _checkAllDieToNextPhase.Length>_currentPhase
            &&
            _checkAllDieToNextPhase[_currentPhase]
            &&
            turnLeft<=_phaseTurnList[_currentPhase]
        )
        {
            if( _isAllDie )
            {
                ActualActivate();
            }
            else
            {
                DeActivate();
            }
        }
        else
        {
            ActualActivate();
        }

        // The damage hook is subscribed only when hits advance phases, and DeActivate removes it
        // under the same flag.
        if(_getHitToNextPhase)
        {
            SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageEvent;
        }
    }

    /// <summary>
    /// Advances exactly one phase, clamped to the last phase, when an enemy lands a direct,
    /// non-test hit with negative damage. Example: with 3 outcomes at phase 2, Min(3, 2) is 2, so
    /// nothing changes. _turnGone is not touched, so hit-driven phase changes do not shift the turn
    /// schedule.
    /// </summary>
    private void AlterToPlayerDamageEvent  (ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
    {
        if(
              enemyInstance != null
              &&
              !isTesting
              &&
              damage < 0.0f
              &&
              directAttack
        )
        {
            int nextPhase             = Mathf.Min( _currentPhase+1 , _phaseSkillOutcomeList.Length-1 );

            if(nextPhase != _currentPhase)
            {
                EndPreviousSkillOutcome();
                _currentPhase         = nextPhase;
                ActualActivate();
            }
        }
    }

    /// <summary>
    /// Undoes Activate: it stops the remove condition, unsubscribes the round-end check, and ends
    /// the current outcome and hint. Removing a handler that was never added is a no-op for C#
    /// events, so the unsubscribe also works without a condition.
    /// </summary>
    public override void DeActivate()
    {
        if(_skillConditionToRemoveStatus!=null)
        {
            _skillConditionToRemoveStatus.DeActivate();
        }

        SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;

        EndPreviousSkillOutcome();

        if(_getHitToNextPhase)
        {
            SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageEvent;
        }
    }

    public void ActivateSkillConditionToRemoveStatus()
    {
        if(_skillConditionToRemoveStatus!=null)
        {
            _skillConditionToRemoveStatus.Activate(_playerMonsterInstance);

            // The round-end check is subscribed only when there is a condition to evaluate.
            SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;
        }
    }

    private void BeforeEndWholeRoundFunc()
    {
        if(_skillConditionToRemoveStatus!=null)
        {
            // The value is reassigned every round, so forceEndStatus follows the condition's
            // latest result.
            forceEndStatus = ! _skillConditionToRemoveStatus.IsValid();
        }
    }

    /// <summary>
    /// On an all-die phase, the phase advances only when no battle-zone enemy has more than 1 HP;
    /// otherwise turnLeft is set to 0 and the phase is kept. Every other phase goes through
    /// ProcessNextPhase at each end of round.
    /// </summary>
    protected override void _InsideFuncCalledEachEndRound()
    {
        if(
            _checkAllDieToNextPhase!=null
            &&
            _checkAllDieToNextPhase.Length>_currentPhase
            &&
            _checkAllDieToNextPhase[_currentPhase]
        )
        {
            _isAllDie = true;

            foreach(EnemyInstance enemyInstance in Labyrinth.BattleZoneEnemy)
            {
                if( enemyInstance.mData.mCurrentHP > 1)
                {
                    _isAllDie = false;
                    break;
                }
            }

            if(_isAllDie)
            {
                ProcessNextPhase();
            }
            else
            {
                turnLeft                     = 0;
            }
        }
        else
        {
            ProcessNextPhase();
        }
    }

    /// <summary>
    /// Order matters here: the old outcome must be ended while _currentPhase still points at it,
    /// before ChangePhase moves the index. If ChangePhase keeps the same phase, that outcome is
    /// ended and then started again.
    /// </summary>
    protected void ProcessNextPhase()
    {
        EndPreviousSkillOutcome();
        ChangePhase();
        ActualActivate();
    }

    protected void ActualActivate()
    {
        // The GetIsActivated check keeps an outcome that is already running from being activated a
        // second time.
        if(
            _phaseSkillOutcomeList != null
            &&
            _phaseSkillOutcomeList.Length > _currentPhase
            &&
            _phaseSkillOutcomeList[_currentPhase] != null
            &&
            !_phaseSkillOutcomeList[_currentPhase].GetIsActivated()
        )
        {
            _phaseSkillOutcomeList[_currentPhase].Activate(null, _playerMonsterInstance, false);

            // The face hint is shown only when an outcome was just started and its phase is
            // flagged for a hint.
            if(
                _phaseDisplayHintList!=null
                &&
                _phaseDisplayHintList.Length>_currentPhase
                &&
                _phaseDisplayHintList[_currentPhase]
            )
            {
                SkillInstance.DisplayPlayerFaceHint(_playerMonsterInstance, this);
            }
        }
    }

    /// <summary>
    /// Ends the current outcome only if it is running, but hides the hint whenever the phase is
    /// flagged for one.
    /// </summary>
    protected void EndPreviousSkillOutcome()
    {
        if(
            _phaseSkillOutcomeList!=null
            &&
            _phaseSkillOutcomeList.Length > _currentPhase
            &&
            _phaseSkillOutcomeList[_currentPhase] != null
            &&
            _phaseSkillOutcomeList[_currentPhase].GetIsActivated()
        )
        {
            _phaseSkillOutcomeList[_currentPhase].DeActivate();
        }

        if(
            _phaseDisplayHintList!=null
            &&
            _phaseDisplayHintList.Length>_currentPhase
            &&
            _phaseDisplayHintList[_currentPhase]
        )
        {
            SkillInstance.UnDisplayPlayerFaceHint(_playerMonsterInstance, this);
        }
    }

    /// <summary>
    /// Counts one turn and moves on once the running total for the current phase is reached. With
    /// thresholds {2, 5, 6}, _turnGone 1 stays in phase 0, 2 moves to phase 1, and 5 moves to phase
    /// 2. At most one phase is crossed per call.
    /// </summary>
    protected void ChangePhase()
    {
        _turnGone ++;

        if( _turnGone >=  _turnForCheckPhase[_currentPhase] )
        {
            _currentPhase ++;
        }
    }

    /// <summary>
    /// Writes the marker 97, then the same fields the int[] constructor reads, in the same order,
    /// so any change here must be mirrored there. Phase lists and the condition are not written,
    /// because the constructor rebuilds them from id.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = 97;
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;

        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = id;
        saveArray[saveArrayCounter++] = grouping.Length;
        for(int i=0; i<grouping.Length; i++)
        {
            saveArray[saveArrayCounter++] = grouping[i];
        }

        saveArray[saveArrayCounter++] = _isAllDie ? 1 : 0;
        saveArray[saveArrayCounter++] = _turnGone;
        saveArray[saveArrayCounter++] = _currentPhase;
        saveArray[saveArrayCounter++] = _getHitToNextPhase ? 1 : 0;
    }
}
