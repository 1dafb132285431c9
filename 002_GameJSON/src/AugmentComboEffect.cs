/*
 * Adds a fixed amount to the puzzle's combo damage multiplier on activation and subtracts it on
 * deactivation, so calls must pair one-to-one or the multiplier drifts; e.g. 1.0 plus 0.25 gives
 * 1.25, then back to 1.0.
 */
using OBDEZA;

public class AugmentComboEffect : PassiveSkill2
{
	private MFloatParam _e_oneSkillIncreasePercent = new OBDEZA.MFloatParam();
	private float _oneSkillIncreasePercent
	{
		get { return _e_oneSkillIncreasePercent.Value; }
		set { _e_oneSkillIncreasePercent.Value = value; }
	}

	public AugmentComboEffect(float oneSkillIncreasePercent)
	{
		_oneSkillIncreasePercent = oneSkillIncreasePercent;
	}

	public override void Activate(PlayerMonsterInstance caster)
	{
		Puzzle.protectedData.comboDamageMultiplier = new MFloatParam(Puzzle.protectedData.comboDamageMultiplier.Value + _oneSkillIncreasePercent);
	}

	public override void DeActivate(PlayerMonsterInstance caster)
	{
		Puzzle.protectedData.comboDamageMultiplier = new MFloatParam(Puzzle.protectedData.comboDamageMultiplier.Value - _oneSkillIncreasePercent);
	}
}
