/*
 * Grows attack and recover multipliers with the number of gem-eating rounds since the skill was
 * last reset or used. _round stores a snapshot of RestoreGameplay.eatGemRound, and every method
 * derives the elapsed count as the current value minus that snapshot. Activate applies the clamped
 * rates through AddPlayerStatus and takes a new snapshot, restarting the build-up; Save and Load
 * keep only the snapshot.
 */
using OBDEZA;
using UnityEngine;

public class IncreaseAbilityBaseOnEatGemRound : IncreaseAbilityAS
{
	MIntParam _e_round = new MIntParam ();

	MFloatParam _e_maxAttackRate = new MFloatParam ();
	MFloatParam _e_maxRecoverRate = new MFloatParam ();
	MFloatParam _e_attackRateMultiplier = new MFloatParam ();
	MFloatParam _e_recoverRateMultiplier = new MFloatParam ();

	int _round { get { return _e_round.Value; } set { _e_round.Value = value; } }

	float _maxAttackRate { get { return _e_maxAttackRate.Value; } set { _e_maxAttackRate.Value = value; } }
	float _maxRecoverRate { get { return _e_maxRecoverRate.Value; } set { _e_maxRecoverRate.Value = value; } }
	float _attackRateMultiplier { get { return _e_attackRateMultiplier.Value; } set { _e_attackRateMultiplier.Value = value; } }
	float _recoverRateMultiplier { get { return _e_recoverRateMultiplier.Value; } set { _e_recoverRateMultiplier.Value = value; } }

	public IncreaseAbilityBaseOnEatGemRound (int id, int numOfTurn, int[] grouping, IconIndex iconIndex, GetPlayersObj getPlayersObj, float maxAttackRate = 1f, float maxRecoverRate = 1f, float attackRateMultiplier = 1f, float recoverRateMultiplier = 1f) : base(id, numOfTurn, grouping, iconIndex, getPlayersObj)
	{
		_maxAttackRate = maxAttackRate;
		_maxRecoverRate = maxRecoverRate;
		_attackRateMultiplier = attackRateMultiplier;
		_recoverRateMultiplier = recoverRateMultiplier;

		InitFaceHintEvent ();

		SetRuntimeInfoType (SkillInstance.RuntimeInfoType.ACCUMULATED_MULTIPLIER);
	}

	/// <summary>
	/// Restarts the count from the current gem-eating round.
	/// </summary>
	public override void ResetSkill ()
	{
		_round = RestoreGameplay.eatGemRound;

		DisplayPlayerFaceHint ();
	}

	public override string [] GetOverrideDescNum ()
	{
		// Clamps as floor 1 then cap, so a maximum below 1 shows as that maximum, while Activate
		// and GetRuntimeInfo cap first and show 1.
		int gemUsedRound = RestoreGameplay.eatGemRound - _round;
        float attackRate = Mathf.Max(1f, gemUsedRound * _attackRateMultiplier);
		float recoverRate = Mathf.Max (1f, gemUsedRound * _recoverRateMultiplier);
		attackRate = Mathf.Min (attackRate, _maxAttackRate);
		recoverRate = Mathf.Min (recoverRate, _maxRecoverRate);

		if (_maxAttackRate > 1f)
		{
			if (_maxRecoverRate > 1f)
			{
				return new string [] {"@num1", attackRate.ToString (), "@num2", recoverRate.ToString ()};
			}
			else
			{
				return new string [] {"@num", attackRate.ToString ()};
			}
		}
		else
		{
			if (_maxRecoverRate > 1f)
			{
				return new string [] {"@num", recoverRate.ToString ()};
			}
			else
			{
				// Null, not an empty array, when neither maximum exceeds 1.
				return null;
			}
		}
	}

	public override bool CheckCanUse ()
	{
		// Usable only when a raw product is strictly above 1; with step 0.5, two rounds give 1.0
		// and stay unusable, three give 1.5.
		int gemUsedRound = RestoreGameplay.eatGemRound - _round;
		return gemUsedRound * _attackRateMultiplier > 1f || gemUsedRound * _recoverRateMultiplier > 1f;
	}

	public override void Activate (PlayerMonsterInstance playerMonster)
	{
		int gemUsedRound = RestoreGameplay.eatGemRound - _round;
		// E.g. snapshot 4, current 10 and step 0.5 give 6 × 0.5 = 3, capped to a maximum of 2.5.
		float attackRate = Mathf.Min (gemUsedRound * _attackRateMultiplier, _maxAttackRate);
		float recoverRate = Mathf.Min (gemUsedRound * _recoverRateMultiplier, _maxRecoverRate);
		attackRate = Mathf.Max (1f, attackRate);
		recoverRate = Mathf.Max (1f, recoverRate);
		AddPlayerStatus (attackRate, recoverRate);

		// The new snapshot means the next use needs fresh rounds.
		_round = RestoreGameplay.eatGemRound;

		DisplayPlayerFaceHint ();
	}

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

		int gemUsedRound = RestoreGameplay.eatGemRound - _round;

		// The hint shows only once both products reach their maxima, when waiting longer would no
		// longer raise either rate.
		if (gemUsedRound * _attackRateMultiplier >= _maxAttackRate && gemUsedRound * _recoverRateMultiplier >= _maxRecoverRate)
		{
			SkillInstance.DisplayPlayerFaceHint (_defaultPlayerMonsterInstance);
		}
		else
		{
			SkillInstance.UnDisplayPlayerFaceHint (_defaultPlayerMonsterInstance);
		}
	}

	/// <summary>
	/// Returns "attack , recover", one of them, or an empty string, depending on which maxima
	/// exceed 1.
	/// </summary>
	public override string GetRuntimeInfo ()
	{
		string resultString = string.Empty;
		int gemUsedRound = RestoreGameplay.eatGemRound - _round;
		float attackRate = Mathf.Min (gemUsedRound * _attackRateMultiplier, _maxAttackRate);
		float recoverRate = Mathf.Min (gemUsedRound * _recoverRateMultiplier, _maxRecoverRate);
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
