/// <summary>
/// The wave-skill form of the fixed-position board effect (fire or slime on chosen cells). It is
/// FixedPosEffect_EA_1April2016 with the later argument list: the first six arguments are passed
/// on unchanged, useAsWaveSkill/waveSkillIconId mark it as a wave skill with its icon, and the
/// rest are kept for the variants that read them.
/// </summary>
public class FixedPosEffect_EA : FixedPosEffect_EA_1April2016
{
	public readonly object _effectSetting;
	public readonly bool _useFixedPositions;
	public readonly int[] _fixedPositions;
	public readonly bool _useAsWaveSkill;
	public readonly bool _spreadToExtraLines;
	public readonly int _extraValue;
	public readonly object _extraSetting;
	public readonly string _effectPath;

	public FixedPosEffect_EA(int num, int numContagious, float damageHPPercent, bool isInstantStop, int activateTime, int maxNum,
		object effectSetting, bool useFixedPositions, int[] fixedPositions, bool useAsWaveSkill, int waveSkillIconId,
		bool spreadToExtraLines = false, int extraValue = 0, object extraSetting = null, string effectPath = "")
		: base(num, numContagious, damageHPPercent, isInstantStop, activateTime, maxNum)
	{
		_effectSetting = effectSetting;
		_useFixedPositions = useFixedPositions;
		_fixedPositions = fixedPositions;
		_useAsWaveSkill = useAsWaveSkill;
		_spreadToExtraLines = spreadToExtraLines;
		_extraValue = extraValue;
		_extraSetting = extraSetting;
		_effectPath = effectPath ?? string.Empty;
		if (useAsWaveSkill && waveSkillIconId != 0)
		{
			WaveSkillIconId = waveSkillIconId;
		}
	}
}
