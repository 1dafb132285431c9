/// <summary>
/// For each party monster of race _race, adds extra attack and recover from its original values,
/// with the multiplier picked by _numActivatedMonsters from seven-entry arrays; the scalar
/// constructor fills all seven slots with one value. For example, attack 1.5 on mOriAttack 800 adds
/// 400, and recover 1.2 on mOriRecover 300 adds 60.
/// </summary>
public class AddAttackRecoverToRace : PartySkill {
	float[] _attackPercent;
	float[] _recoverPercent;
	int _race;

	public AddAttackRecoverToRace(int race, float[] attackPercent, float[] recoverPercent) {
		_race = race;
		_attackPercent = attackPercent;
		_recoverPercent = recoverPercent;
	}

	public AddAttackRecoverToRace(int race, float attackPercent, float recoverPercent) {
		_race = race;
		_attackPercent = new float[7]; _recoverPercent = new float[7];
		for (int i = 0; i < 7; i++) {
			_attackPercent[i] = attackPercent; _recoverPercent[i] = recoverPercent;
		}
	}

	protected override void _Activate() {
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
			if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race)) {
				Labyrinth.LevelPlayerMonster[i].mData.mAttackManager.Add(
					Labyrinth.LevelPlayerMonster[i].mData.mOriAttack * (_attackPercent[_numActivatedMonsters] - 1), this);
				Labyrinth.LevelPlayerMonster[i].mData.mRecoverManager.Add(
					Labyrinth.LevelPlayerMonster[i].mData.mOriRecover * (_recoverPercent[_numActivatedMonsters] - 1), this);
			}
		}
	}
	
	public override void DeActivate() {
	}
}
