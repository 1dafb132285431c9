/// <summary>
/// Valid when the team has at least requiredNum members that are of one of the races and one of
/// the elements listed (a null list accepts any).
/// </summary>
public class SC_TeamHaveRaceElement : SkillCondition
{
	readonly int[] _races;
	readonly int[] _elements;
	readonly int _requiredNum;

	public SC_TeamHaveRaceElement(int[] races, int[] elements, int requiredNum)
	{
		_races = races;
		_elements = elements;
		_requiredNum = requiredNum;
	}

	protected override void _Activate()
	{
	}

	protected override void _DeActivate()
	{
	}

	public override int GetInt()
	{
		int count = 0;
		if (Labyrinth.LevelPlayerMonster == null) return 0;
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			PlayerMonsterInstance pmi = Labyrinth.LevelPlayerMonster[i];
			if (pmi == null) continue;
			bool raceOk = _races == null;
			for (int r = 0; !raceOk && r < _races.Length; r++)
			{
				raceOk = pmi.mData.IsRace(_races[r]);
			}
			bool elementOk = _elements == null || System.Array.IndexOf(_elements, pmi.mData.mElement) != -1;
			if (raceOk && elementOk) count++;
		}
		return count;
	}

	public override bool IsValid()
	{
		return GetInt() >= _requiredNum;
	}
}
