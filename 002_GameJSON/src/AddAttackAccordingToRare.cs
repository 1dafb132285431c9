/// <summary>
/// Raises the attack of each party monster whose star value is at most 3 by mOriAttack times
/// (_damagePercent - 1), registered under this skill; for example, 1.5 on an attack of 1000 adds
/// 500.
/// </summary>
public class AddAttackAccordingToRare : PartySkill {
	float _damagePercent;

	public AddAttackAccordingToRare(float damagePercent) {
		_damagePercent = damagePercent;
	}

	protected override void _Activate() {
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
			if (Labyrinth.LevelPlayerMonster[i].mData.mData.star <= 3) {
				Labyrinth.LevelPlayerMonster[i].mData.mAttackManager.Add(Labyrinth.LevelPlayerMonster[i].mData.mOriAttack * (_damagePercent - 1), this);
			}
		}
	}
	
	public override void DeActivate() {
	}
}
