/// <summary>
/// Team skill: the chosen members gain attack equal to their original recovery times rate. With
/// removeRecover their recovery is taken away at the same time.
/// </summary>
public class RecoverToAttackTS : PartySkill
{
	readonly GetPlayersObj _getPlayersObj;
	readonly float _rate;
	readonly bool _removeRecover;

	public RecoverToAttackTS(PlayerMonsterGetType type, int[] values, float rate, bool removeRecover = false)
	{
		_getPlayersObj = new GetPlayersObj(type, values);
		_rate = rate;
		_removeRecover = removeRecover;
	}

	protected override void _Activate()
	{
		PlayerMonsterInstance[] players = _getPlayersObj.Value;
		if (players == null) return;
		for (int i = 0; i < players.Length; i++)
		{
			PlayerMonsterInstance pmi = players[i];
			if (pmi == null) continue;
			pmi.mData.mAttackManager.Add(pmi.mData.mOriRecover * _rate, this);
			if (_removeRecover)
			{
				pmi.mData.mRecoverManager.Add(-pmi.mData.mOriRecover, this);
			}
		}
	}
}
