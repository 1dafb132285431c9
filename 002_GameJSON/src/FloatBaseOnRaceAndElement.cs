/// <summary>
/// Counts the team members that are of one of the races and one of the elements, leaving out the
/// members the query returns (the skill's own monster), and returns rates[count] (the last entry
/// past the end), never less than minRate.
/// </summary>
public class FloatBaseOnRaceAndElement : FloatInterface
{
	readonly int[] _races;
	readonly int[] _elements;
	readonly float[] _rates;
	readonly float _minRate;
	readonly GetPlayersObj _excluded;

	public FloatBaseOnRaceAndElement(int[] races, int[] elements, float[] rates, float minRate = float.MinValue, PlayerMonsterGetType excludedType = PlayerMonsterGetType.SELF, int[] excludedValues = null)
	{
		_races = races;
		_elements = elements;
		_rates = rates;
		_minRate = minRate;
		_excluded = new GetPlayersObj(excludedType, excludedValues);
	}

	public int GetCount()
	{
		if (Labyrinth.LevelPlayerMonster == null) return 0;
		PlayerMonsterInstance[] excluded = _excluded.Value;
		int count = 0;
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			PlayerMonsterInstance pmi = Labyrinth.LevelPlayerMonster[i];
			if (pmi == null) continue;
			if (excluded != null && System.Array.IndexOf(excluded, pmi) != -1) continue;
			bool raceOk = _races == null;
			for (int r = 0; !raceOk && r < _races.Length; r++) raceOk = pmi.mData.IsRace(_races[r]);
			bool elementOk = _elements == null || System.Array.IndexOf(_elements, pmi.mData.mElement) != -1;
			if (raceOk && elementOk) count++;
		}
		return count;
	}

	public override float Value
	{
		get
		{
			float v = FloatRateHelper.Rate(GetCount(), _rates, 1f, 0f, 1f);
			return v < _minRate ? _minRate : v;
		}
	}
}
