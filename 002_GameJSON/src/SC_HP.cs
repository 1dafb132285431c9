/// <summary>
/// Checks the player's HP share (current / max) against percent: by default valid at or above it
/// (flee, its callers' "HP 100%", asks the same); below100 asks for less than percent (1 = not
/// at full HP).
/// </summary>
public class SC_HP : SkillCondition
{
	readonly float _percent;
	readonly bool _below100;

	public SC_HP(float percent, bool below100 = false, bool flee = false)
	{
		_percent = percent;
		_below100 = below100;
	}

	protected override void _Activate()
	{
	}

	protected override void _DeActivate()
	{
	}

	public override bool IsValid()
	{
		if (PlayerData.mMaxHP <= 0) return false;
		float share = PlayerData.mCurrentHP / PlayerData.mMaxHP;
		if (_below100)
		{
			return share < _percent;
		}
		return share >= _percent;
	}
}
