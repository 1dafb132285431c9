/// <summary>
/// Valid when every team member belongs to one of the listed races. With needAllRace, each listed
/// race must also be present in the team. reverseCondition negates the result.
/// </summary>
public class SC_TeamOnlyHaveRaceElement : SkillCondition
{
	readonly int[] _races;
	readonly bool _needAllRace;
	readonly bool _reverseCondition;

	public SC_TeamOnlyHaveRaceElement(int[] races, bool needAllRace = false, bool reverseCondition = false)
	{
		_races = races ?? new int[0];
		_needAllRace = needAllRace;
		_reverseCondition = reverseCondition;
	}

	protected override void _Activate()
	{
	}

	protected override void _DeActivate()
	{
	}

	bool Check()
	{
		if (Labyrinth.LevelPlayerMonster == null || Labyrinth.LevelPlayerMonster.Count == 0)
		{
			return false;
		}
		bool[] present = new bool[_races.Length];
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			PlayerMonsterInstance pmi = Labyrinth.LevelPlayerMonster[i];
			if (pmi == null) continue;
			bool matched = false;
			for (int r = 0; r < _races.Length; r++)
			{
				if (pmi.mData.IsRace(_races[r]))
				{
					matched = true;
					present[r] = true;
				}
			}
			if (!matched) return false;
		}
		if (_needAllRace)
		{
			for (int r = 0; r < present.Length; r++)
			{
				if (!present[r]) return false;
			}
		}
		return true;
	}

	public override bool IsValid()
	{
		return _reverseCondition ? !Check() : Check();
	}
}
