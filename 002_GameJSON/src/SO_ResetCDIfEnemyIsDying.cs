/// <summary>
/// On activation, zeros the caster's cooldown once per battle-zone enemy that is waiting to die and
/// can die; deactivation does nothing.
/// </summary>
public class SO_ResetCDIfEnemyIsDying : SkillOutcome
{
	
	public SO_ResetCDIfEnemyIsDying()
	{

	}

	protected override void _Activate ()
	{
		foreach (EnemyInstance ene in Labyrinth.BattleZoneEnemy)
		{
			if (ene.waitingToDie && !ene.cannotDie)
				ReduceCD();
		}
	}

	protected override void _DeActivate ()
	{
		
	}
    
	void ReduceCD()
	{
		_caster.MakeCDZeroWithEffect();
	}
}
