/// <summary>
/// Before each whole round ends, if the player moved or reduceEnemyRound is set, calls
/// MinusPlayerHP with max HP times -_hpPercent. For example, max HP 1000 with 0.1 passes -100.
/// </summary>
public class HuetPlayer : PassiveSkill2
{
	OBDEZA.MFloatParam _e_hpPercent = new OBDEZA.MFloatParam();
	float _hpPercent
	{ 
		get{ return _e_hpPercent.Value; }
		set{ _e_hpPercent.Value = value; } 
	}
	
	public HuetPlayer(float hpPercent)
	{
		_hpPercent = hpPercent;
	}
	
	public override void Activate(PlayerMonsterInstance caster)
	{
		SkillInstance.beforeEndWholeRoundEvent += GiveDamage;
	}
	public override void DeActivate(PlayerMonsterInstance caster)
	{
		SkillInstance.beforeEndWholeRoundEvent -= GiveDamage;
	}
	void GiveDamage()
	{
		if(Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound)
			Labyrinth.instance.MinusPlayerHP( PlayerData.mMaxHP * -_hpPercent, true );
	}
}
