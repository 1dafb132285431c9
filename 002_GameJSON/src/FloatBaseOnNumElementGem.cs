/// <summary>
/// Counts the gems of the listed elements on the board (only level-2 gems with onlyLv2) and turns
/// the count into a value (override table, or base + multiplier x count up to maxValue when
/// maxValue is above 0). excludeHidden leaves hidden gems out.
/// </summary>
public class FloatBaseOnNumElementGem : FloatInterface
{
	readonly int[] _elements;
	readonly bool _onlyLv2;
	readonly float[] _overrideRate;
	readonly float _baseValue;
	readonly float _multiplier;
	readonly float _maxValue;
	readonly bool _excludeHidden;

	public FloatBaseOnNumElementGem(int[] elements, bool onlyLv2, float[] overrideRate, float baseValue = 1f, float multiplier = 1f, float maxValue = 0f, bool excludeHidden = false)
	{
		_elements = elements ?? new int[0];
		_onlyLv2 = onlyLv2;
		_overrideRate = overrideRate;
		_baseValue = baseValue;
		_multiplier = multiplier;
		_maxValue = maxValue;
		_excludeHidden = excludeHidden;
	}

	public int GetCount()
	{
		int count = 0;
		PuzzleGem[] gems = Puzzle.instance.puzzleGems;
		for (int i = 0; i < gems.Length; i++)
		{
			PuzzleGem gem = gems[i];
			if (gem == null || System.Array.IndexOf(_elements, gem.element) == -1) continue;
			if (_onlyLv2 && gem.gemLv < 2) continue;
			if (_excludeHidden && gem.isHided) continue;
			count++;
		}
		return count;
	}

	public override float Value
	{
		get
		{
			return FloatRateHelper.Rate(GetCount(), _overrideRate, _baseValue, _multiplier, _maxValue > 0 ? _maxValue : float.MaxValue);
		}
	}
}
