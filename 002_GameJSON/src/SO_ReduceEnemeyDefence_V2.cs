/// <summary>
/// Lowers enemy defence for as long as the outcome stays active. Activation applies the multiplier
/// to every battle-zone enemy only when dqy is null or dqy.IsValid() returns true; only then does
/// it hook battle-zone entry, where each enemy's old entry is removed and applied again.
/// haveReducedDefense records whether that happened, and deactivation removes this outcome's entry
/// from the current enemies.
/// </summary>
public class SO_ReduceEnemeyDefence_V2 : SkillOutcome
{
	private OBDEZA.MFloatParam _e_defencePercentLeft = new OBDEZA.MFloatParam();
		
	public SO_ReduceEnemeyDefence_V2(float defencePercentLeft)
	{
		_defencePercentLeft = defencePercentLeft;
	}
    
	private float _defencePercentLeft {	get { return _e_defencePercentLeft.Value; } set { _e_defencePercentLeft.Value = value; } }			

	private bool haveReducedDefense = false;
	
	protected override void _Activate ()
	{
		haveReducedDefense = false;
        
		if ((dqy != null && dqy.IsValid()) || dqy == null)
		{                
			SkillInstance.enterBattleZoneEvent += EnterBattleZoneFunc;
			for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
				Labyrinth.BattleZoneEnemy[i].mData.mDefenceManager.Multiply(_defencePercentLeft, this);
            
			haveReducedDefense = true;
		}
	}

	protected override void _DeActivate ()
	{
		SkillInstance.enterBattleZoneEvent -= EnterBattleZoneFunc;
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
			Labyrinth.BattleZoneEnemy[i].mData.mDefenceManager.Remove(this);
	}
    
	void EnterBattleZoneFunc()
	{
		if (haveReducedDefense)
		{
			for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
			{
				Labyrinth.BattleZoneEnemy[i].mData.mDefenceManager.Remove(this);
				Labyrinth.BattleZoneEnemy[i].mData.mDefenceManager.Multiply(_defencePercentLeft, this);
			}
		}
	}        
}
