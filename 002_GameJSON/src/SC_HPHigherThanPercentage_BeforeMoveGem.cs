/// <summary>
/// Like SC_HPHigherThanPercentage, but uses the player's HP share taken when the gem move starts,
/// so damage and healing during the round do not change the answer.
/// </summary>
public class SC_HPHigherThanPercentage_BeforeMoveGem : SkillCondition
{
	readonly float _percentage;
	readonly bool _includeEqual;
	float _shareAtMoveStart = -1f;

	public SC_HPHigherThanPercentage_BeforeMoveGem(float percentage, bool includeEqual = false)
	{
		_percentage = percentage;
		_includeEqual = includeEqual;
	}

	protected override void _Activate()
	{
		TakeShare();
		SkillInstance.startMoveGemEvent += TakeShare;
	}

	protected override void _DeActivate()
	{
		SkillInstance.startMoveGemEvent -= TakeShare;
	}

	void TakeShare()
	{
		_shareAtMoveStart = PlayerData.mMaxHP > 0 ? PlayerData.mCurrentHP / PlayerData.mMaxHP : 0f;
	}

	public override bool IsValid()
	{
		return _includeEqual ? _shareAtMoveStart >= _percentage : _shareAtMoveStart > _percentage;
	}
}
