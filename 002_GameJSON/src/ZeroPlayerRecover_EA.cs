/// <summary>
/// Sets the recovery of each player monster present at activation to an absolute 0, owned by this
/// attribute, and removes that entry on deactivation.
/// </summary>
public class ZeroPlayerRecover_EA : NewEnemyAttribute
{
	protected override void _Activate()
	{
		_enemyInstance.DisplayBossIcon(IconIndex.ICON200);
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			Labyrinth.LevelPlayerMonster[i].mData.mRecoverManager.SetAbs(0f, 0, this);
		}
	}

	protected override void _DeActivate()
	{
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			Labyrinth.LevelPlayerMonster[i].mData.mRecoverManager.Remove(this);
		}
	}
}
