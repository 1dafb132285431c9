using System.Collections.Generic;

/// <summary>
/// At the start of each player round, gives gems a race mark (RaceGemStatus of race): as many as
/// the float source says (at most maxPerRound), taking gems of the elements in the order listed.
/// Gems that already carry a race mark are skipped.
/// </summary>
public class SO_ChangeRaceGem : SkillOutcome
{
	readonly int[] _elementPriority;
	readonly int _race;
	readonly int _maxPerRound;
	readonly FloatInterface _amount;

	public SO_ChangeRaceGem(int[] elementPriority, int race, int maxPerRound, FloatInterface amount)
	{
		_elementPriority = elementPriority ?? new int[0];
		_race = race;
		_maxPerRound = maxPerRound;
		_amount = amount;
	}

	protected override void _Activate()
	{
		if (_amount != null) _amount.Activate(_caster);
		SkillInstance.startProcessPlayerRoundEvent += StartProcessPlayerRoundFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.startProcessPlayerRoundEvent -= StartProcessPlayerRoundFunc;
		if (_amount != null) _amount.DeActivate();
	}

	void StartProcessPlayerRoundFunc()
	{
		int amount = _amount != null ? (int)_amount.Value : 0;
		if (_maxPerRound > 0 && amount > _maxPerRound) amount = _maxPerRound;
		if (amount <= 0) return;
		PuzzleGem[] gems = Puzzle.instance.puzzleGems;
		for (int e = 0; e < _elementPriority.Length && amount > 0; e++)
		{
			for (int i = 0; i < gems.Length && amount > 0; i++)
			{
				PuzzleGem gem = gems[i];
				if (gem == null || gem.element != _elementPriority[e] || gem.HaveStatus<RaceGemStatus>()) continue;
				gem.AddStatus(new RaceGemStatus(_race));
				amount--;
			}
		}
	}
}
