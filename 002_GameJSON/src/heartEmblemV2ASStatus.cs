/*
 * Multiplies every monster's recover multiplier by a stored factor while active and divides it
 * back out on deactivation. The status ends itself by setting turnLeft to -1 in one of two ways.
 * Without a deactivate condition, it ends at a round in which no element-6 gem was matched: the
 * flag comes from eat events in solo play and from a controller query after attack sync in co-op.
 * With a condition, it ends when the condition is valid at round start. An optional skill outcome
 * is activated and deactivated alongside it.
 */
using UnityEngine;

public class heartEmblemV2ASStatus : PlayerStatus
{
	private float _maxMultiplier;

	private bool haveEatenHeart;

	private SkillOutcome _skillOutcome;

	private readonly SkillCondition _deActivateCondition;

	public heartEmblemV2ASStatus(float maxMultiplier, int id, SkillOutcome skillOutcome, PlayerMonsterInstance playerMonserInstance, SkillCondition deActivateCondition)
	{
		this.id = id;
		_maxMultiplier = maxMultiplier;
		_skillOutcome = skillOutcome;
		_playerMonsterInstance = playerMonserInstance;
		_deActivateCondition = deActivateCondition;
	}

	public heartEmblemV2ASStatus(int[] saveArray, ref int saveArrayCounter)
	{
		id = saveArray[saveArrayCounter++];
		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		// The multiplier is stored as a truncated percent, so 1.255 saves as 125 and reloads as
		// 1.25.
		_maxMultiplier = (float)saveArray[saveArrayCounter++] / 100f;
		// The outcome and condition are not saved; they are taken from the skill rebuilt from id,
		// using the first heartEmblemV2AS among a multi-skill's members. If none is found, both
		// stay null and Activate takes the heart-tracking branch.
		ActiveSkill activeSkill = ActiveSkill.SkillInit(id);
		heartEmblemV2AS heartEmblemV2AS = null;
		if (activeSkill is MultiActiveSkill)
		{
			MultiActiveSkill multiActiveSkill = (MultiActiveSkill)activeSkill;
			for (int i = 0; i < multiActiveSkill._activeSkillArray.Length; i++)
			{
				if (multiActiveSkill._activeSkillArray[i] is global::heartEmblemV2AS)
				{
					heartEmblemV2AS = (heartEmblemV2AS)multiActiveSkill._activeSkillArray[i];
					break;
				}
			}
		}
		else if (activeSkill is global::heartEmblemV2AS)
		{
			heartEmblemV2AS = (heartEmblemV2AS)activeSkill;
		}
		if (heartEmblemV2AS != null)
		{
			_skillOutcome = heartEmblemV2AS._skillOutcome;
			_deActivateCondition = heartEmblemV2AS._deActivateCondition;
		}
	}

	public override void Activate()
	{
		iconIndex = IconIndex.ICON116;
		// A large count, so that the handlers below end the status by setting turnLeft to -1.
		turnLeft = 999999;
		grouping = (new int[1] { 30 });
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			// Multiplying here and dividing by the same factor in DeActivate keeps other changes
			// to the multiplier made in between.
			Labyrinth.LevelPlayerMonster[i].mData.mRecoverMultiplier *= _maxMultiplier;
		}
		if (_deActivateCondition == null)
		{
			SkillInstance.eatComboEvent += EatComboFunc;
			if (Game.runtimeData.isCoopMode)
			{
				// In co-op, the heart check runs after attack sync instead of at round start.
				SkillInstance.performPlayerAttackAfterSync1Event += CoopModeSyncFunc;
			}
			else
			{
				SkillInstance.startProcessPlayerRoundEvent += StartProcessPlayerRoundFunc;
			}
		}
		else
		{
			SkillInstance.startProcessPlayerRoundEvent += StartProcessPlayerRoundFunc2;
			_deActivateCondition.Activate(_playerMonsterInstance);
		}
		if (_skillOutcome != null)
		{
			_skillOutcome.Activate(null, _playerMonsterInstance, false);
		}
	}

	public override void DeActivate()
	{
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			Labyrinth.LevelPlayerMonster[i].mData.mRecoverMultiplier /= _maxMultiplier;
		}
		// All handlers are removed whichever branch added them; removing a delegate that was never
		// added changes nothing.
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.startProcessPlayerRoundEvent -= StartProcessPlayerRoundFunc;
		SkillInstance.startProcessPlayerRoundEvent -= StartProcessPlayerRoundFunc2;
		if (_skillOutcome != null)
		{
			_skillOutcome.DeActivate();
		}
		if (Game.runtimeData.isCoopMode)
		{
			SkillInstance.performPlayerAttackAfterSync1Event -= CoopModeSyncFunc;
		}
		if (_deActivateCondition != null)
		{
			_deActivateCondition.DeActivate();
		}
	}

	private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		if (element == 6)
		{
			// StartProcessPlayerRoundFunc reads and clears this flag.
			haveEatenHeart = true;
		}
	}

	private void CoopModeSyncFunc()
	{
		if (Game.runtimeData.isCoopMode)
		{
			// In co-op, the flag comes from the controller's element-6 check rather than from eat
			// events, and then the same round check runs.
			haveEatenHeart = CoopModeController.instance.OnePlayerGemAmountMatch(6, 1, false, false, true, false);
			StartProcessPlayerRoundFunc();
		}
	}

	private void StartProcessPlayerRoundFunc()
	{
		if (!haveEatenHeart)
		{
			turnLeft = -1;
		}
		// The flag is cleared every round, so each round needs its own element-6 match.
		haveEatenHeart = false;
	}

	private void StartProcessPlayerRoundFunc2()
	{
		if (_deActivateCondition != null && _deActivateCondition.IsValid())
		{
			turnLeft = -1;
		}
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		// The layout is 46, id, owner index, then the multiplier percent, matching the load
		// constructor's read order after the 46.
		saveArray[saveArrayCounter++] = 46;
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = (int)(_maxMultiplier * 100f);
	}
}
