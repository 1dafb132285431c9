/// <summary>
/// Lowers enemy defence by multiplying each battle-zone enemy's defence manager by
/// _defencePercentLeft, with this outcome as the owner of the entry, so Remove(this) undoes only
/// its own change. In the after-move mode, the reduction is applied at the start of each player
/// round when the validity check passes, and taken off at the end of the whole round. Otherwise it
/// is applied at once on activation, and re-applied whenever enemies enter the battle zone, after
/// the old entry is removed. Deactivation unhooks the events of its mode and removes the entry from
/// the current enemies.
/// </summary>
public class SO_ReduceEnemeyDefence : SkillOutcome
{
	private OBDEZA.MFloatParam _e_defencePercentLeft = new OBDEZA.MFloatParam();
		
	public SO_ReduceEnemeyDefence(float defencePercentLeft, bool checkValidAfterMoveGem)
	{
		_defencePercentLeft = defencePercentLeft;
		_checkValidAfterMoveGem = checkValidAfterMoveGem;
	}
    
	private float _defencePercentLeft {	get { return _e_defencePercentLeft.Value; } set { _e_defencePercentLeft.Value = value; } }			
    
	private readonly bool _checkValidAfterMoveGem;

	protected override void _Activate ()
	{
		if (_checkValidAfterMoveGem)
		{
			SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
			SkillInstance.startProcessPlayerRoundEvent += StartProcessPlayerRoundFunc;
		}
		else
		{
			SkillInstance.enterBattleZoneEvent += EnterBattleZoneFunc;
			for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
				Labyrinth.BattleZoneEnemy[i].mData.mDefenceManager.Multiply(_defencePercentLeft, this);
		}
        
	}

	protected override void _DeActivate ()
	{
		if (_checkValidAfterMoveGem)
		{
			SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
			SkillInstance.startProcessPlayerRoundEvent -= StartProcessPlayerRoundFunc;
		}
		else
		{
			SkillInstance.enterBattleZoneEvent -= EnterBattleZoneFunc;
		}
        
		
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
			Labyrinth.BattleZoneEnemy[i].mData.mDefenceManager.Remove(this);
	}
    
	void EnterBattleZoneFunc()
	{
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			Labyrinth.BattleZoneEnemy[i].mData.mDefenceManager.Remove(this);
			Labyrinth.BattleZoneEnemy[i].mData.mDefenceManager.Multiply(_defencePercentLeft, this);
		}
	}
    
	void StartProcessPlayerRoundFunc()
	{
		if (!_isValidDelegate())
			return;

		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
			Labyrinth.BattleZoneEnemy[i].mData.mDefenceManager.Multiply(_defencePercentLeft, this);
	}
    
	void EndWholeRoundFunc()
	{
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			Labyrinth.BattleZoneEnemy[i].mData.mDefenceManager.Remove(this);
		}
	}
}
