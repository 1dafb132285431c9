/// <summary>
/// The number of team members whose monster id is in the list.
/// </summary>
public class IntNumOfMonsterWithId : IntInterface
{
	readonly int[] _monsterIds;

	public IntNumOfMonsterWithId(int[] monsterIds)
	{
		_monsterIds = monsterIds ?? new int[0];
	}

	public override int Value
	{
		get
		{
			if (Labyrinth.LevelPlayerMonster == null) return 0;
			int count = 0;
			for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
			{
				PlayerMonsterInstance pmi = Labyrinth.LevelPlayerMonster[i];
				if (pmi != null && System.Array.IndexOf(_monsterIds, pmi.mData.mData.monsterId) != -1) count++;
			}
			return count;
		}
	}
}
