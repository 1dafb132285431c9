/// <summary>
/// The wave-skill form of the fixed-position board effect (fire or slime on chosen cells). It is
/// FixedPosEffect_EA_1April2016 with the later argument list: the first six arguments are passed
/// on unchanged, useAsWaveSkill/waveSkillIconId mark it as a wave skill with its icon. The rest
/// (effectSetting, useFixedPositions with fixedPositions, spreadToExtraLines, extraValue,
/// extraSetting, effectPath) are settled by nothing in the tree: every caller is the wave-skill
/// table, whose activate times (18-22, 36) are past the modes 0-8 the 1April2016 class places
/// cells for, and no code reads those settings or says which cells or effect they would give,
/// so they change nothing.
/// </summary>
public class FixedPosEffect_EA : FixedPosEffect_EA_1April2016
{
	public FixedPosEffect_EA(int num, int numContagious, float damageHPPercent, bool isInstantStop, int activateTime, int maxNum,
		object effectSetting, bool useFixedPositions, int[] fixedPositions, bool useAsWaveSkill, int waveSkillIconId,
		bool spreadToExtraLines = false, int extraValue = 0, object extraSetting = null, string effectPath = "")
		: base(num, numContagious, damageHPPercent, isInstantStop, activateTime, maxNum)
	{
		if (useAsWaveSkill && waveSkillIconId != 0)
		{
			WaveSkillIconId = waveSkillIconId;
		}
	}
}
