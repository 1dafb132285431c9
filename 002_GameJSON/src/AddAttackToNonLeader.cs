/// <summary>
/// Adds mOriAttack times (_damagePercent - 1) to party monsters, skipping the first and last
/// entries of Labyrinth.LevelPlayerMonster.
/// </summary>
public class AddAttackToNonLeader : PartySkill {
	OBDEZA.MFloatParam _e_damagePercent               = new OBDEZA.MFloatParam();
	
	float _damagePercent
	{
		get{
			return _e_damagePercent.Value;
		}
		set{
			_e_damagePercent.Value = value;
		}
	}

	public AddAttackToNonLeader(float damagePercent) {
		_damagePercent = damagePercent;
	}

	protected override void _Activate() {
		// Running from 1 to below Count - 1 means six monsters give indices 1 to 4.
		for (int i = 1; i < Labyrinth.LevelPlayerMonster.Count - 1; i++) {
			Labyrinth.LevelPlayerMonster[i].mData.mAttackManager.Add(Labyrinth.LevelPlayerMonster[i].mData.mOriAttack * (_damagePercent - 1), this);
		}
	}
	
	public override void DeActivate() {
	}
}
