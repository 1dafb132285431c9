using System.Collections.Generic;

/// <summary>
/// Enemy skill that puts a gem status (detonation, electric ...) on random gems: num gems when
/// the enemy appears, then numPerRound more at the end of every whole round, never more than
/// maxNum marked gems on the board at once. Gems that cannot take the status are skipped.
/// useAsWaveSkill gives the wave-skill icon (HealPlayerEveryTurnEA's direct _DeActivate of a wave skill adds
/// nothing here: the base runs it whenever the handler is on). Nothing settles statusParam (3, 0, 18: no
/// reader) nor the rest: every caller passes element -1, no outcomes or condition, delay, extra value or
/// keepAfterDeath.
/// </summary>
public class BombGemV3EA : NewEnemyAttribute
{
	readonly GemStatus _gemStatus;
	OBDEZA.MIntParam _e_num = new OBDEZA.MIntParam();
	int _num { get { return _e_num.Value; } set { _e_num.Value = value; } }
	OBDEZA.MIntParam _e_numPerRound = new OBDEZA.MIntParam();
	int _numPerRound { get { return _e_numPerRound.Value; } set { _e_numPerRound.Value = value; } }
	OBDEZA.MIntParam _e_maxNum = new OBDEZA.MIntParam();
	int _maxNum { get { return _e_maxNum.Value; } set { _e_maxNum.Value = value; } }
	readonly bool _onlyNormalGem;
	readonly bool _addOnActivate;

	public BombGemV3EA(GemStatus gemStatus, int num, int numPerRound, int maxNum, int statusParam, bool onlyNormalGem, bool addOnActivate,
		int element = -1, SkillOutcome outcomeWhenTouched = null, int delayRound = 0, int extraValue = 0,
		SkillOutcome outcomeWhenNotErased = null, SkillCondition condition = null, bool useCondition = false, int conditionValue = 0,
		bool useAsWaveSkill = false, bool keepAfterDeath = false, int waveSkillIconId = 0)
	{
		_gemStatus = gemStatus;
		_num = num;
		_numPerRound = numPerRound;
		_maxNum = maxNum;
		_onlyNormalGem = onlyNormalGem;
		_addOnActivate = addOnActivate;
		if (useAsWaveSkill && waveSkillIconId != 0)
		{
			WaveSkillIconId = waveSkillIconId;
		}
	}

	protected override void _Activate()
	{
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		if (_addOnActivate && !RestoreGameplay.isRestoring && !RestoreGameplay.isMergingMonster && !RestoreGameplay.isIntegratingOrMergingMonster)
		{
			AddStatus(_num);
		}
	}

	protected override void _DeActivate()
	{
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
	}

	void EndWholeRoundFunc()
	{
		if (_numPerRound > 0)
		{
			AddStatus(_numPerRound);
		}
	}

	int CountMarked()
	{
		int count = 0;
		PuzzleGem[] gems = Puzzle.instance.puzzleGems;
		System.Type statusType = _gemStatus.GetType();
		for (int i = 0; i < gems.Length; i++)
		{
			if (gems[i] == null || gems[i].gemStatus == null) continue;
			for (int k = 0; k < gems[i].gemStatus.Count; k++)
			{
				if (gems[i].gemStatus[k] != null && gems[i].gemStatus[k].GetType() == statusType)
				{
					count++;
					break;
				}
			}
		}
		return count;
	}

	void AddStatus(int amount)
	{
		if (_gemStatus == null || amount <= 0) return;
		if (_maxNum > 0)
		{
			int room = _maxNum - CountMarked();
			if (room < amount) amount = room;
		}
		if (amount <= 0) return;

		PuzzleGem[] gems = Puzzle.instance.puzzleGems;
		List<int> candidates = new List<int>();
		for (int i = 0; i < gems.Length; i++)
		{
			if (gems[i] == null) continue;
			if (_onlyNormalGem && gems[i].element == (int)Element.ID.HEART) continue;
			if (!GemStatus.CanAddStatus(gems[i], _gemStatus)) continue;
			candidates.Add(i);
		}
		int[] picked = RandLib.Shuffle(candidates.ToArray(), candidates.Count, amount, RandLib.bossSqeuence);
		for (int i = 0; i < picked.Length; i++)
		{
			gems[picked[i]].AddStatus(_gemStatus.MyClone(), _enemyInstance);
		}
		RestoreGameplay.SaveGame(false);
	}
}
