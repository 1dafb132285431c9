using System;

/// <summary>
/// Enemy skill that sets the gems of the listed elements on fire: each time the player's moving
/// gem passes one of them, the player loses damageHPPercent of max HP (no damage while a skill
/// prevents fire-skill damage). At zero HP the move ends at once. extraOutcome, when given, is
/// active with the skill. With delayRound the fire starts after that many rounds with a move.
/// </summary>
public class FireGemEA : NewEnemyAttribute
{
	OBDEZA.MIntParam[] _elements;
	OBDEZA.MFloatParam _e_damageHPPercent = new OBDEZA.MFloatParam();
	float _damageHPPercent { get { return _e_damageHPPercent.Value; } set { _e_damageHPPercent.Value = value; } }
	readonly SkillOutcome _extraOutcome;
	readonly int _delayRound;
	int _roundCounter;

	public FireGemEA(int[] elements, float damageHPPercent, SkillOutcome extraOutcome = null, int delayRound = 0, bool useAsWaveSkill = false, int waveSkillIconId = 0)
	{
		ArrayLib.ToMHMIntParamArray(elements, ref _elements);
		_damageHPPercent = damageHPPercent;
		_extraOutcome = extraOutcome;
		_delayRound = delayRound;
		if (useAsWaveSkill && waveSkillIconId != 0)
		{
			WaveSkillIconId = waveSkillIconId;
		}
	}

	bool IsFireElement(int element)
	{
		if (_elements == null) return false;
		for (int i = 0; i < _elements.Length; i++)
		{
			if (_elements[i].Value == element) return true;
		}
		return false;
	}

	protected override void _Activate()
	{
		if (_enemyInstance != null)
		{
			_enemyInstance.DisplayBossIcon(IconIndex.ICON016);
		}
		_roundCounter = 0;
		if (_delayRound > 0)
		{
			SkillInstance.endWholeRoundEvent += DelayFunc;
		}
		else
		{
			SkillInstance.movingGemEvent += MovingGemFunc;
		}
		if (_extraOutcome != null)
		{
			_extraOutcome.Activate(_enemyInstance);
		}
	}

	void DelayFunc()
	{
		if (Puzzle.protectedData.haveMoved && ++_roundCounter >= _delayRound)
		{
			SkillInstance.endWholeRoundEvent -= DelayFunc;
			SkillInstance.movingGemEvent += MovingGemFunc;
		}
	}

	protected override void _DeActivate()
	{
		SkillInstance.endWholeRoundEvent -= DelayFunc;
		SkillInstance.movingGemEvent -= MovingGemFunc;
		if (_extraOutcome != null)
		{
			_extraOutcome.DeActivate();
		}
	}

	void MovingGemFunc(int xIndex, int yIndex, ref bool instantStop)
	{
		int index = xIndex + yIndex * 6;
		if (index < 0 || index >= Puzzle.protectedInstance.puzzleGems.Length) return;
		PuzzleGem gem = Puzzle.protectedInstance.puzzleGems[index];
		if (gem == null || !IsFireElement(gem.element)) return;
		if (Labyrinth.instance.preventFixPoseFireBossSkillDamage != 0 || Labyrinth.instance.ignoreAllFireSkillDamage != 0) return;
		Labyrinth.instance.MinusPlayerHP(-_damageHPPercent * PlayerData.mMaxHP, false, false);
		if (PlayerData.mCurrentHP <= 0)
		{
			Puzzle.timeBar.timeLeft = -1f;
			Labyrinth.playerDamageDisplayHandler.EndAllDamage();
			instantStop = true;
		}
	}
}
