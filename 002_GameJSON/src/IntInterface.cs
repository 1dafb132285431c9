/// <summary>
/// A whole-number value a skill reads when it runs (how many extra attacks, how many rounds of
/// cooldown ...), computed by the subclass; the integer counterpart of FloatInterface.
/// Activate binds it to the caster and starts whatever it tracks, DeActivate stops it.
/// </summary>
public abstract class IntInterface
{
	protected PlayerMonsterInstance _playerMonsterInstance;
	protected bool _isActivated;

	public abstract int Value { get; }

	protected virtual void _Activate()
	{
	}

	protected virtual void _DeActivate()
	{
	}

	/// <summary>A monster set earlier through SetPlayerMonsterInstance wins over the caster.</summary>
	public void Activate(PlayerMonsterInstance caster = null)
	{
		if (_playerMonsterInstance == null)
		{
			_playerMonsterInstance = caster;
		}
		_isActivated = true;
		_Activate();
	}

	public void DeActivate()
	{
		_DeActivate();
		_isActivated = false;
	}
}
