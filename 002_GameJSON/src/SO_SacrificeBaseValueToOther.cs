/// <summary>
/// The givers hand part of their base ability to the receivers: ability 0 = attack, 1 = recovery,
/// 2 = HP. Each giver loses shareRate x its original value (shareRate 2 = 100%, as the giver's own
/// value counts once for itself) and the total is split evenly among the receivers.
/// </summary>
public class SO_SacrificeBaseValueToOther : SkillOutcome
{
	readonly float _shareRate;
	readonly int _ability;
	readonly GetPlayersObj _givers;
	readonly GetPlayersObj _receivers;
	PlayerMonsterInstance[] _giverList;
	PlayerMonsterInstance[] _receiverList;
	/// <summary>
	/// _perReceiver and _taken keep the amounts applied at activation, so _DeActivate gives back
	/// exactly those amounts even if the original values change later.
	/// </summary>
	float _perReceiver;
	float[] _taken;

	public SO_SacrificeBaseValueToOther(float shareRate, int ability, PlayerMonsterGetType giverType, int[] giverValues, PlayerMonsterGetType receiverType, int[] receiverValues)
	{
		_shareRate = shareRate;
		_ability = ability;
		_givers = new GetPlayersObj(giverType, giverValues);
		_receivers = new GetPlayersObj(receiverType, receiverValues);
	}

	float Base(PlayerMonsterInstance pmi)
	{
		switch (_ability)
		{
			case 1: return pmi.mData.mOriRecover;
			case 2: return pmi.mData.mOriHP;
			default: return pmi.mData.mOriAttack;
		}
	}

	/// <summary>
	/// Attack and recovery go through their managers, tagged with this outcome; HP is changed
	/// directly on mHP.
	/// </summary>
	void Apply(PlayerMonsterInstance pmi, float amount)
	{
		switch (_ability)
		{
			case 1: pmi.mData.mRecoverManager.Add(amount, this); break;
			case 2: pmi.mData.mHP += amount; break;
			default: pmi.mData.mAttackManager.Add(amount, this); break;
		}
	}

	protected override void _Activate()
	{
		_givers.SetPlayerMonsterInstance(_caster);
		_receivers.SetPlayerMonsterInstance(_caster);
		_giverList = _givers.Value;
		_receiverList = _receivers.Value;
		if (_giverList == null || _receiverList == null || _receiverList.Length == 0) return;
		float total = 0f;
		_taken = new float[_giverList.Length];
		// Example: shareRate 1 gives a share of 0.5. Givers with base attack 400 and 200 lose 200
		// and 100, and the 300 is split over a receiver list of 3 as 100 each. A null giver keeps
		// _taken at 0, and a null receiver still counts in the division.
		float share = _shareRate / 2f;
		for (int i = 0; i < _giverList.Length; i++)
		{
			if (_giverList[i] == null) continue;
			_taken[i] = Base(_giverList[i]) * share;
			total += _taken[i];
			Apply(_giverList[i], -_taken[i]);
		}
		_perReceiver = total / _receiverList.Length;
		for (int i = 0; i < _receiverList.Length; i++)
		{
			if (_receiverList[i] != null) Apply(_receiverList[i], _perReceiver);
		}
	}

	protected override void _DeActivate()
	{
		if (_giverList == null || _receiverList == null || _taken == null) return;
		for (int i = 0; i < _giverList.Length; i++)
		{
			if (_giverList[i] != null) Apply(_giverList[i], _taken[i]);
		}
		for (int i = 0; i < _receiverList.Length; i++)
		{
			if (_receiverList[i] != null) Apply(_receiverList[i], -_perReceiver);
		}
		// Cleared so that a repeated deactivation stops at the guard instead of undoing the
		// amounts twice.
		_taken = null;
	}
}
