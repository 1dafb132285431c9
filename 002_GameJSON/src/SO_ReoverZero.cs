/// <summary>
/// While active, sets each level player monster's recovery to absolute 0 through an entry owned by
/// this outcome; deactivation removes that entry.
/// </summary>
public class SO_ReoverZero : SkillOutcome
{	
	public SO_ReoverZero()
	{
	}

	protected override void _Activate()
	{
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
			Labyrinth.LevelPlayerMonster[i].mData.mRecoverManager.SetAbs(0f, 0, this);
	}

	protected override void _DeActivate()
	{
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
			Labyrinth.LevelPlayerMonster[i].mData.mRecoverManager.Remove(this);
	}
}
