/*
 * Runs one skill outcome during the early turns of a player status and switches to a second
 * outcome once the remaining turn count falls to the phase-2 threshold, optionally gated by a
 * skill condition checked on the last turn. The first constructor takes explicit values; the
 * second rebuilds the status from a saved int array, fetching the outcomes and condition again
 * from the skill with the saved id. Activate starts the condition and the current phase, and each
 * end of round runs ActualActivate again. Save writes the fields in the order the array
 * constructor reads them.
 */
using UnityEngine;

public class TwoPhaseASStatus_V2 : PlayerStatus
{
    protected int _phase1Turn;
    /// <summary>
    /// Threshold on turnLeft: phase 1 runs while turnLeft is above it and phase 2 at or below it,
    /// so with 5 turns and a threshold of 2, phase 1 covers turns 5, 4 and 3 and phase 2 covers
    /// turns 2 and 1.
    /// </summary>
    protected int _phase2Turn;

    protected IconIndex _iconIndex;
    protected SkillOutcome _phase1SkillOutcome;
    protected SkillOutcome _phase2SkillOutcome;
    bool _phase1DisplayHint;
    bool _phase2DisplayHint;

    SkillCondition _skillCondition;

    /// <summary>
    /// Holds the result of the condition check made when turnLeft reaches 1; it stays true until
    /// then and is saved so that a restore can replay the outcome.
    /// </summary>
    bool isSkillConditionValid = true;

	public TwoPhaseASStatus_V2(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, int id, int[] grouping, IconIndex iconIndex, SkillCondition skillCondition, SkillOutcome phase1SkillOutcome, SkillOutcome phase2SkillOutcome, int phase1Turn, int phase2Turn, bool phase1DisplayHint, bool phase2DisplayHint)
    {
		_playerMonsterInstance = playerMonsterInstance;
        turnLeft = numOfTurn;
        this.id = id;
        this.grouping = grouping;
        _iconIndex = iconIndex;
        _skillCondition = skillCondition;
        _phase1SkillOutcome = phase1SkillOutcome;
        _phase2SkillOutcome = phase2SkillOutcome;
        _phase1Turn = phase1Turn;
        _phase2Turn = phase2Turn;
        _phase1DisplayHint = phase1DisplayHint;
        _phase2DisplayHint = phase2DisplayHint;
	}

    /// <summary>
    /// The StatusType entry that Save writes first is not read here, so the counter must already
    /// point at the monster index.
    /// </summary>
    public TwoPhaseASStatus_V2(int[] saveArray, ref int saveArrayCounter)
	{
		if (saveArray != null)
		{
            _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
			turnLeft = saveArray[saveArrayCounter++];
			id = saveArray[saveArrayCounter++];

			int groupingCount = saveArray[saveArrayCounter++];
			grouping = new int[groupingCount];
			for (int i = 0; i < groupingCount; i++) { grouping[i] = saveArray[saveArrayCounter++]; }

			_phase1DisplayHint = (saveArray[saveArrayCounter++] == 1);
			_phase2DisplayHint = (saveArray[saveArrayCounter++] == 1);
			isSkillConditionValid = (saveArray[saveArrayCounter++] == 1);

			// The outcomes, condition and phase thresholds are not saved but rebuilt from the
			// skill definition for id; if that skill is not a TwoPhaseAS_V2 they stay null.
			ActiveSkill monsterSkill = ActiveSkill.SkillInit(id);
			TwoPhaseAS_V2 new2_AS = monsterSkill.GetSkillAs<TwoPhaseAS_V2>();
			if (new2_AS != null)
			{
				_iconIndex = new2_AS._iconIndex;
				_skillCondition = new2_AS._skillCondition;
				_phase1SkillOutcome = new2_AS._phase1SkillOutcome;
				_phase2SkillOutcome = new2_AS._phase2SkillOutcome;
				_phase1Turn = new2_AS._phase1Turn;
				_phase2Turn = new2_AS._phase2Turn;

				if (id == 825)
				{
					// The attack values follow only for id 825, stored as truncated ints; a count
					// of 0 leaves the phase-1 outcome without attack values.
					int numAttacks = saveArray[saveArrayCounter++];
					if (numAttacks > 0)
					{
						float[] attack = new float[numAttacks];
						for (int i = 0; i < numAttacks; i++) { attack[i] = saveArray[saveArrayCounter++]; }
						((SO_ReadMonsterAttackThisTurn)_phase1SkillOutcome).SetMonsterAttack(attack);
					}
				}
			}
		}
	}

    public override void Activate()
    {
        if (_skillCondition != null) { _skillCondition.Activate(_playerMonsterInstance); }

        iconIndex = _iconIndex;

        // When a save is restored in phase 2 with a condition present, the saved validity decides
        // the result without evaluating the condition again, so a failed check deactivates the
        // status instead of resuming it.
        if (RestoreGameplay.isRestoring && _skillCondition != null && turnLeft <= _phase2Turn)
        {
            if (isSkillConditionValid)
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
	}

	/// <summary>
	/// Stops both outcomes and the condition whatever the current phase, and removes the face hint
	/// for each phase that shows one.
	/// </summary>
	public override void DeActivate()
    {
        if (_phase1SkillOutcome != null)
        {
            _phase1SkillOutcome.DeActivate();
            if (_phase1DisplayHint) { SkillInstance.UnDisplayPlayerFaceHint(_playerMonsterInstance, null); }
        }
        if (_phase2SkillOutcome != null)
        {
            _phase2SkillOutcome.DeActivate();
            if (_phase2DisplayHint) { SkillInstance.UnDisplayPlayerFaceHint(_playerMonsterInstance, null); }
        }
        if (_skillCondition != null) { _skillCondition.DeActivate(); }
	}

    protected override void _InsideFuncCalledEachEndRound()
    {
        if (_skillCondition != null)
        {
            // The condition is evaluated once, on the last turn, and then stopped; before that the
            // flag is still true, so the phases advance normally.
            if (turnLeft == 1)
            {
                isSkillConditionValid = _skillCondition.IsValid();
                _skillCondition.DeActivate();
            }

            if (isSkillConditionValid)
            {
                ActualActivate();
            }
            else
            {
                // A failed check sets turnLeft to 0, so ActualActivate will do nothing from then
                // on.
                turnLeft = 0;
            }
        }
        else
        {
            ActualActivate();
        }
	}

    protected void ActualActivate()
    {
        // The GetIsActivated checks keep an outcome from being activated twice across rounds, but
        // the face hint is displayed again on every call.
        if (turnLeft > 0)
        {
            if (turnLeft > _phase2Turn)
            {
                if (_phase1SkillOutcome != null)
                {
                    if (!_phase1SkillOutcome.GetIsActivated()) { _phase1SkillOutcome.Activate(null, _playerMonsterInstance, false); }
                    if (_phase1DisplayHint)
                    {
                        SkillInstance.DisplayPlayerFaceHint(_playerMonsterInstance, null);
                        Debug.Log("displaying 1...");
                    }
                }
            }
            else
            {
                if (_phase1SkillOutcome != null)
                {
                    // For id 825, the attack values gathered in phase 1 are handed to the phase-2
                    // outcome before phase 1 is deactivated; phase 1 is deactivated again on every
                    // later phase-2 round.
                    if (id == 825)
                    { ((SO_MonsterAbsoluteAttack)_phase2SkillOutcome).SetValues(((SO_ReadMonsterAttackThisTurn)_phase1SkillOutcome).GetMonsterAttack()); }
                    _phase1SkillOutcome.DeActivate();

                    if (_phase1DisplayHint) { SkillInstance.UnDisplayPlayerFaceHint(_playerMonsterInstance, null); }
                }
                if (_phase2SkillOutcome != null)
                {
                    if (!_phase2SkillOutcome.GetIsActivated()) { _phase2SkillOutcome.Activate(null, _playerMonsterInstance, false); }
                    if (_phase2DisplayHint)
                    {
                        SkillInstance.DisplayPlayerFaceHint(_playerMonsterInstance, null);
                        Debug.Log("displaying 2...");
                    }
                }
            }
        }
    }

	/// <summary>
	/// saveArray must have room for the tag, the fields, the grouping and, for id 825, the attack
	/// values.
	/// </summary>
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = (int)StatusType.TwoPhaseASStatus_V2;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;

		saveArray[saveArrayCounter++] = grouping.Length;
		for (int i = 0; i < grouping.Length; i++) { saveArray[saveArrayCounter++] = grouping[i]; }

		saveArray[saveArrayCounter++] = _phase1DisplayHint ? 1 : 0;
		saveArray[saveArrayCounter++] = _phase2DisplayHint ? 1 : 0;
		saveArray[saveArrayCounter++] = isSkillConditionValid ? 1 : 0;

		if (id == 825)
		{
			float[] attack = ((SO_ReadMonsterAttackThisTurn)_phase1SkillOutcome).GetMonsterAttack();
			saveArray[saveArrayCounter++] = (attack == null) ? 0 : attack.Length;
			if (attack != null)
			{ for (int i = 0; i < attack.Length; i++) { saveArray[saveArrayCounter++] = (int)attack[i]; } }
		}
	}
}
