/*
 * Builds up a multiplier over rounds: before each round ends, if the player moved and the skill
 * condition holds, a counter rises by one and the game is saved. Activating turns the counter into
 * attack and recover rates, adds the status through AddPlayerStatus and resets the counter to
 * zero. The same rate formula feeds the description, the runtime info and the face hint, and the
 * counter alone is what Save and Load keep.
 */
using UnityEngine;
using OBDEZA;

public class IncreaseAbilityBaseOnAccumedSCValidCount : IncreaseAbilityAS 
{
	SkillCondition _skillCondition;

	MIntParam _e_round = new MIntParam ();

	MFloatParam _e_maxAttackRate = new MFloatParam ();
	MFloatParam _e_minAttackRate = new MFloatParam ();
	MFloatParam _e_maxRecoverRate = new MFloatParam ();
	MFloatParam _e_attackRateMultiplier = new MFloatParam ();
	MFloatParam _e_recoverRateMultiplier = new MFloatParam ();

	int _round { get { return _e_round.Value; } set { _e_round.Value = value; } }

	float _maxAttackRate { get { return _e_maxAttackRate.Value; } set { _e_maxAttackRate.Value = value; } }
	float _minAttackRate { get { return _e_minAttackRate.Value; } set { _e_minAttackRate.Value = value; } }
	float _maxRecoverRate { get { return _e_maxRecoverRate.Value; } set { _e_maxRecoverRate.Value = value; } }
	float _attackRateMultiplier { get { return _e_attackRateMultiplier.Value; } set { _e_attackRateMultiplier.Value = value; } }
	float _recoverRateMultiplier { get { return _e_recoverRateMultiplier.Value; } set { _e_recoverRateMultiplier.Value = value; } }

	public IncreaseAbilityBaseOnAccumedSCValidCount (SkillCondition skillCondition, int id, int numOfTurn, int[] grouping, IconIndex iconIndex, GetPlayersObj getPlayersObj, float minAttackRate = 1f, float maxAttackRate = 1f, float maxRecoverRate = 1f, float attackRateMultiplier = 1f, float recoverRateMultiplier = 1f) : base(id, numOfTurn, grouping, iconIndex, getPlayersObj)
	{
		_skillCondition = skillCondition;

		_minAttackRate = minAttackRate;
		_maxAttackRate = maxAttackRate;
		_maxRecoverRate = maxRecoverRate;
		_attackRateMultiplier = attackRateMultiplier;
		_recoverRateMultiplier = recoverRateMultiplier;

		InitFaceHintEvent ();

		// The condition is activated once here, and the round hooks stay subscribed until a merge
		// or integration starts.
		_skillCondition.Activate (_defaultPlayerMonsterInstance);

		SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;
		SkillInstance.monsterStartMergeOrIntegrationEvent += MonsterStartMergeOrIntegrationFunc;

		SetRuntimeInfoType (SkillInstance.RuntimeInfoType.ACCUMULATED_MULTIPLIER);
	}

	/// <summary>
	/// Unsubscribes both handlers, so the counter stops rising once a merge or integration begins.
	/// </summary>
	void MonsterStartMergeOrIntegrationFunc ()
	{
		SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;
		SkillInstance.monsterStartMergeOrIntegrationEvent -= MonsterStartMergeOrIntegrationFunc;
	}

	public void BeforeEndWholeRoundFunc ()
	{
		if (_skillCondition == null)
		{
			return;
		}

		if (Puzzle.protectedData.haveMoved && _skillCondition.IsValid ())
		{
			_round++;
			RestoreGameplay.SaveGame (false);
		}
	}

	public override void ResetSkill ()
	{
		DisplayPlayerFaceHint ();
	}

	public override string [] GetOverrideDescNum ()
	{
		string resultString = string.Empty;
		int round = _round;
		// Same formula as GetRuntimeInfo with both rates floored at 1; the string lists only rates
		// whose maximum exceeds 1 and is empty when neither does.
		float attackRate = Mathf.Min (_minAttackRate + round * _attackRateMultiplier, _maxAttackRate);
		float recoverRate = Mathf.Min (round * _recoverRateMultiplier, _maxRecoverRate);
		attackRate = Mathf.Max (1f, attackRate);
		recoverRate = Mathf.Max (1f, recoverRate);
		if (_maxAttackRate > 1f)
		{
			if (_maxRecoverRate > 1f)
			{
				resultString = attackRate.ToString () + " , " + recoverRate.ToString ();
			}
			else
			{
				resultString = attackRate.ToString ();
			}
		}
		else if (_maxRecoverRate > 1f)
		{
			resultString = recoverRate.ToString ();
		}


		return new string [] {  "@num", resultString  };
	}

	/// <summary>
	/// Always usable, even at round 0, where Activate still applies at least the minimum attack
	/// rate.
	/// </summary>
	public override bool CheckCanUse ()
	{
		return true;
	}

	public override void Activate (PlayerMonsterInstance playerMonster)
	{
		int round = _round;
		// Attack starts at the minimum and grows per round up to the maximum; e.g. min 1, step
		// 0.5, max 3 gives 2.0 after two rounds and 3 from four rounds on.
		float attackRate = Mathf.Min (_minAttackRate + round * _attackRateMultiplier, _maxAttackRate);
		float recoverRate = Mathf.Min (round * _recoverRateMultiplier, _maxRecoverRate);
		// Unlike the display paths, attack is floored at the minimum rather than 1; recover has no
		// base, so with step 0.5 it stays 1 until round 3 gives 1.5.
		attackRate = Mathf.Max (_minAttackRate, attackRate);
		recoverRate = Mathf.Max (1f, recoverRate);
		AddPlayerStatus (attackRate, recoverRate);

		_round = 0;

		DisplayPlayerFaceHint ();
	}

	/// <summary>
	/// Only the counter is saved, and Load reads exactly this one value back.
	/// </summary>
	public override void Save (int [] saveArray, ref int saveArrayCounter)
	{
		saveArray [saveArrayCounter++] = _round;
	}

	public override void Load (int [] saveArray, ref int saveArrayCounter)
	{
		_round = saveArray [saveArrayCounter++];
	}

	protected override void _DisplayPlayerFaceHint ()
	{
		if (_defaultPlayerMonsterInstance == null)
		{
			return;
		}

		int round = _round;
		// The hint compares the bare round × step against each maximum, without adding the minimum
		// attack rate.
		if (round * _attackRateMultiplier >= _maxAttackRate && round * _recoverRateMultiplier >= _maxRecoverRate)
		{
			SkillInstance.DisplayPlayerFaceHint (_defaultPlayerMonsterInstance);
		}
		else
		{
			SkillInstance.UnDisplayPlayerFaceHint (_defaultPlayerMonsterInstance);
		}
	}

	public override string GetRuntimeInfo ()
	{
		string resultString = string.Empty;
		int round = _round;
		float attackRate = Mathf.Min (_minAttackRate + round * _attackRateMultiplier, _maxAttackRate);
		float recoverRate = Mathf.Min (round * _recoverRateMultiplier, _maxRecoverRate);
		attackRate = Mathf.Max (1f, attackRate);
		recoverRate = Mathf.Max (1f, recoverRate);
		if (_maxAttackRate > 1f)
		{
			if (_maxRecoverRate > 1f)
			{
				resultString = attackRate.ToString () + " , " + recoverRate.ToString ();
			}
			else
			{
				resultString = attackRate.ToString ();
			}
		}
		else if (_maxRecoverRate > 1f)
		{
			resultString = recoverRate.ToString ();
		}

		return resultString;
	}
}
