/// <summary>
/// Adds a parry chance of _tmpChance[_numActivatedMonsters] times (1 - PlayerData.parryRate); for
/// example, 0.2 with parryRate 0.5 adds 0.1. Slots 0 and 1 stay 0.
/// </summary>
public class IgnoreAttackPS : PartySkill {
	float[] _tmpChance = new float[7];

	public IgnoreAttackPS(float two,float three,float four,float five,float six){
		_tmpChance [2]	= two;
		_tmpChance [3]	= three;
		_tmpChance [4]	= four;
		_tmpChance [5]	= five;
		_tmpChance [6]	= six;
	}

	protected override void _Activate() {
		PlayerData.parryManager.Add(_tmpChance[_numActivatedMonsters] * (1 - PlayerData.parryRate), this);
	}
	
	public override void DeActivate() {
	}
}
