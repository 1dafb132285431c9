using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The continuous bomb-gem enemy attribute: the enemy puts bombs on board gems (an icon in slot
/// bombIconSlot; a bomb gem cannot be changed by skills). numOfBomb bombs are placed when the
/// enemy appears, the attribute's skill outcomes run with it, and every bomb erased by a match
/// fires erasedBombEvent (false; true when a skill erased it). gemWithBomb / gemWithBombCounter
/// list the bomb gems on the board (UpdateNumGemWithBomb refreshes them). The bombs are written to
/// the free save (UniqueFreeSaveID.BombGemV2EA: id, then the cells) and put back by
/// PartialActivate. As BombGemEA (its first form) does: a move passing a bomb gem touches it (the
/// touch outcome runs, the move ends, with attackZeroWhenTouched the team's attack of that round is
/// cleared, with damagePercent >= 0 the player loses that share of max HP), the boss icon is the
/// hand with useHandSymbol, and the bombs' icon slot is the enemy's fakeEnemyIndex. The wave-skill
/// table passes useAsWaveSkill and its icon id before the last two values, as its other wave
/// skills do. p10, p12-p17, p20 and p21 are settled by nothing in the tree (no name, no reader), so
/// they change nothing.
/// </summary>
public class BombGemV2EA : BombGemParent
{
	public event Action<bool> erasedBombEvent;

	public PuzzleGem[] gemWithBomb = new PuzzleGem[64];
	public int gemWithBombCounter;

	private readonly int _id;
	private readonly bool _useHandSymbol;
	private readonly bool _attackZeroWhenTouched;
	private readonly float _damagePercent;
	private readonly int _numOfBomb;
	private readonly int _startRound;
	private readonly bool _createBombAtStart;
	private readonly bool _createBombEachRound;
	private readonly SkillOutcome[] _skillOutcomes;
	private int _bombIconSlot;

	private readonly List<PuzzleGem> _bombGems = new List<PuzzleGem>();
	private int _roundCounter;
	private Material _bombMat;

	public BombGemV2EA(int id, bool useHandSymbol, SkillOutcome skillOutcomeWhenBombTouched, bool attackZeroWhenTouched, float damagePercent, int numOfBomb, int startRound, bool createBombAtStart, bool createBombEachRound, SkillOutcome[] skillOutcomes, bool p10, SkillOutcome skillOutComeWhenAnyBombNotErased, int p12, SkillOutcome p13, int p14, int p15, int p16, int[] p17, bool useAsWaveSkill, int waveSkillIconId, bool p20, int p21)
	{
		enemyAttributeType = EnemyAttributeType.continuousBombGem;
		_id = id;
		_useHandSymbol = useHandSymbol;
		_skillOutcomeWhenBombTouched = skillOutcomeWhenBombTouched;
		_attackZeroWhenTouched = attackZeroWhenTouched;
		_damagePercent = damagePercent;
		_numOfBomb = numOfBomb;
		_startRound = startRound;
		_createBombAtStart = createBombAtStart;
		_createBombEachRound = createBombEachRound;
		_skillOutcomes = skillOutcomes ?? new SkillOutcome[0];
		_skillOutComeWhenAnyBombNotErased = skillOutComeWhenAnyBombNotErased;
		if (useAsWaveSkill && waveSkillIconId != 0)
		{
			WaveSkillIconId = waveSkillIconId;
		}
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		_enemyInstance = enemyInstance;
		_roundCounter = 0;
		_bombMat = MaterialLib.puzzleMat;
		_bombIconSlot = _enemyInstance != null ? _enemyInstance.fakeEnemyIndex : 0;
		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		SkillInstance.movingGemEvent += MovingGemFunc;
		RestoreGameplay.freeSaveEvent += FreeSaveFunc;
		if (_enemyInstance != null)
		{
			_enemyInstance.DisplayBossIcon(_useHandSymbol ? IconIndex.ICON301 : IconIndex.ICON151);
			_enemyInstance.dieEvent += DieFunc;
		}
		for (int i = 0; i < _skillOutcomes.Length; i++)
		{
			if (_skillOutcomes[i] != null)
			{
				_skillOutcomes[i].Activate(enemyInstance: _enemyInstance);
			}
		}
		if (_createBombAtStart && _startRound <= 0 && !RestoreGameplay.isRestoring)
		{
			CreateBomb(_numOfBomb);
		}
	}

	public override void ForceDeActivate()
	{
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.movingGemEvent -= MovingGemFunc;
		SkillInstance.performPlayerAttackEvent -= ZeroAttackFunc;
		RestoreGameplay.freeSaveEvent -= FreeSaveFunc;
		if (_enemyInstance != null)
		{
			_enemyInstance.dieEvent -= DieFunc;
		}
		for (int i = 0; i < _skillOutcomes.Length; i++)
		{
			if (_skillOutcomes[i] != null)
			{
				_skillOutcomes[i].DeActivate();
			}
		}
		RemoveAllBomb(false);
	}

	private void DieFunc(EnemyInstance enemyInstance)
	{
		RemoveAllBomb(false);
	}

	private void MovingGemFunc(int xIndex, int yIndex, ref bool instantStop)
	{
		PuzzleGem gem = Puzzle.GetPuzzleGem(xIndex, yIndex);
		if (gem == null || !_bombGems.Contains(gem))
		{
			return;
		}
		if (_skillOutcomeWhenBombTouched != null)
		{
			_skillOutcomeWhenBombTouched.Activate(null, _enemyInstance, null);
		}
		if (_attackZeroWhenTouched)
		{
			SkillInstance.performPlayerAttackEvent -= ZeroAttackFunc;
			SkillInstance.performPlayerAttackEvent += ZeroAttackFunc;
		}
		if (_damagePercent >= 0f)
		{
			Labyrinth.instance.MinusPlayerHP(-_damagePercent * PlayerData.mMaxHP, false, false);
		}
		Puzzle.timeBar.timeLeft = -1f;
		instantStop = true;
	}

	// The touch's round: every charged attack is cleared (BombGemEA's PerformPlayerAttackEvent).
	private void ZeroAttackFunc()
	{
		SkillInstance.performPlayerAttackEvent -= ZeroAttackFunc;
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
			{
				Labyrinth.LevelPlayerMonster[i].mData.mAimPower = 0;
				Labyrinth.LevelPlayerMonster[i].JumpDigital();
				Labyrinth.delayPlayerAttack = true;
			}
		}
	}

	private void EndWholeRoundFunc()
	{
		if (!Puzzle.protectedData.haveMoved && !RestoreGameplay.reduceEnemyRound)
		{
			return;
		}
		_roundCounter++;
		if (_createBombEachRound || (_roundCounter == _startRound && _startRound > 0))
		{
			CreateBomb(_numOfBomb);
		}
	}

	private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		for (int i = 0; i < numEaten && i < eatenGem.Length; i++)
		{
			if (eatenGem[i] != null && _bombGems.Contains(eatenGem[i]))
			{
				RemoveBomb(eatenGem[i]);
				if (erasedBombEvent != null)
				{
					erasedBombEvent(false);
				}
			}
		}
	}

	#region bombs
	/// <summary>Puts a bomb on the gem at (x, y); cells off the board or already bombed are skipped.</summary>
	public void CreateBomb(int x, int y)
	{
		PuzzleGem gem = Puzzle.GetPuzzleGem(x, y);
		if (gem != null)
		{
			AddBomb(gem);
		}
	}

	/// <summary>Puts bombs on the given number of random gems without one.</summary>
	public void CreateBomb(int num)
	{
		List<PuzzleGem> free = new List<PuzzleGem>();
		PuzzleGem[] gems = Puzzle.instance != null ? Puzzle.instance.puzzleGems : new PuzzleGem[0];
		for (int i = 0; i < gems.Length; i++)
		{
			if (gems[i] != null && !_bombGems.Contains(gems[i]) && gems[i].cannotBeChangedBySkill.isFalse)
			{
				free.Add(gems[i]);
			}
		}
		for (int k = 0; k < num && free.Count > 0; k++)
		{
			int pick = RandLib.Range(0, free.Count, 4);
			AddBomb(free[pick]);
			free.RemoveAt(pick);
		}
	}

	private void AddBomb(PuzzleGem gem)
	{
		if (_bombGems.Contains(gem))
		{
			return;
		}
		_bombGems.Add(gem);
		gem.cannotBeChangedBySkill.SetTrue(this);
		gem.AppendIcon(_bombMat, _bombIconSlot, new Vector3(0f, 0f, -1f), Vector3.zero, Vector3.one, false, true, false);
		UpdateNumGemWithBomb();
	}

	private void RemoveBomb(PuzzleGem gem)
	{
		if (!_bombGems.Remove(gem))
		{
			return;
		}
		gem.cannotBeChangedBySkill.SetFalse(this);
		gem.DestroyAppendIcon(_bombIconSlot);
		UpdateNumGemWithBomb();
	}

	/// <summary>Takes one bomb off (erased by a skill); false when there was none.</summary>
	public bool RemoveOneBomb()
	{
		UpdateNumGemWithBomb();
		if (_bombGems.Count == 0)
		{
			return false;
		}
		RemoveBomb(_bombGems[_bombGems.Count - 1]);
		if (erasedBombEvent != null)
		{
			erasedBombEvent(true);
		}
		return true;
	}

	/// <summary>Takes every bomb off; with fireEvent each counts as erased by a skill.</summary>
	public void RemoveAllBomb(bool fireEvent)
	{
		while (_bombGems.Count > 0)
		{
			RemoveBomb(_bombGems[_bombGems.Count - 1]);
			if (fireEvent && erasedBombEvent != null)
			{
				erasedBombEvent(true);
			}
		}
		UpdateNumGemWithBomb();
	}

	/// <summary>Refreshes gemWithBomb / gemWithBombCounter from the bombs still on board gems.</summary>
	public void UpdateNumGemWithBomb()
	{
		_bombGems.RemoveAll(g => g == null);
		if (gemWithBomb.Length < _bombGems.Count)
		{
			gemWithBomb = new PuzzleGem[_bombGems.Count];
		}
		for (int i = 0; i < gemWithBomb.Length; i++)
		{
			gemWithBomb[i] = i < _bombGems.Count ? _bombGems[i] : null;
		}
		gemWithBombCounter = _bombGems.Count;
	}

	public int GetNumGemWithBomb()
	{
		UpdateNumGemWithBomb();
		return gemWithBombCounter;
	}
	#endregion

	#region save
	/// <summary>Free save entry: [id, length, attribute id, bomb count, cells...].</summary>
	private void FreeSaveFunc(int[] saveArray, ref int saveCounter)
	{
		UpdateNumGemWithBomb();
		saveArray[saveCounter++] = (int)UniqueFreeSaveID.BombGemV2EA;
		saveArray[saveCounter++] = 4 + gemWithBombCounter;
		saveArray[saveCounter++] = _id;
		saveArray[saveCounter++] = gemWithBombCounter;
		for (int i = 0; i < gemWithBombCounter; i++)
		{
			saveArray[saveCounter++] = gemWithBomb[i].pos;
		}
	}

	/// <summary>Puts the saved bombs back: saveData = [attribute id, bomb count, cells...].</summary>
	public void PartialActivate(int[] saveData)
	{
		if (saveData == null || saveData.Length < 2)
		{
			return;
		}
		int count = saveData[1];
		for (int i = 0; i < count && 2 + i < saveData.Length; i++)
		{
			int cell = saveData[2 + i];
			CreateBomb(cell % PuzzleGem.NumOfCol, cell / PuzzleGem.NumOfCol);
		}
	}
	#endregion
}
