/// <summary>
/// Team skill: members with one of the monster ids (every member when null) get flat amounts
/// added to their attack, recovery and HP.
/// </summary>
public class IncreaseBaseAbility_TS : PartySkill
{
	readonly float _baseAtk;
	readonly float _baseRec;
	readonly float _baseHp;
	readonly int[] _monstIds;

	public IncreaseBaseAbility_TS(float baseAtk = 0, float baseRec = 0, float baseHp = 0, int[] monstIds = null)
	{
		_baseAtk = baseAtk;
		_baseRec = baseRec;
		_baseHp = baseHp;
		_monstIds = monstIds;
	}

	protected override void _Activate()
	{
		if (Labyrinth.LevelPlayerMonster == null) return;
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			PlayerMonsterInstance pmi = Labyrinth.LevelPlayerMonster[i];
			if (pmi == null) continue;
			if (_monstIds != null && System.Array.IndexOf(_monstIds, pmi.mData.mData.monsterId) == -1) continue;
			if (_baseAtk != 0) pmi.mData.mAttackManager.Add(_baseAtk, this);
			if (_baseRec != 0) pmi.mData.mRecoverManager.Add(_baseRec, this);
			if (_baseHp != 0) pmi.mData.mHP += _baseHp;
		}
	}
}
