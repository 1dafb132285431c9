/// <summary>
/// Enemy attribute made of outcomes, each paired with the condition at the same index. When the
/// enemy's attribute is activated the enemy shows the icon (unless NONE) and every outcome is
/// switched on for the enemy with its condition; when the attribute ends they are switched off.
/// Every caller is a case of the wave-skill table, and its last number (1004-1042, one per element
/// in 1016-1021) is in the range of the other wave skills' icon ids (FireGemEA's 1001,
/// PoisonAccumWaveSkillEA's 1040), so it is WaveSkillIconId. The
/// four or five flags and value0 before it are settled by nothing in the tree (no reader, no
/// name), so they change nothing.
/// </summary>
public class GenericEA : NewEnemyAttribute
{
	public readonly IconIndex iconIndex;
	public readonly SkillCondition[] _skillConditions;
	public readonly SkillOutcome[] _skillOutcomes;

	public GenericEA(IconIndex iconIndex, SkillCondition[] skillConditions, SkillOutcome[] skillOutcomes, bool flag0, bool flag1, bool flag2, bool flag3, int waveSkillIconId)
	{
		this.iconIndex = iconIndex;
		_skillConditions = skillConditions ?? new SkillCondition[0];
		_skillOutcomes = skillOutcomes ?? new SkillOutcome[0];
		WaveSkillIconId = waveSkillIconId;
	}

	public GenericEA(IconIndex iconIndex, SkillOutcome skillOutcome, bool flag0, int value0, bool flag1, bool flag2, bool flag3, bool flag4, int waveSkillIconId)
		: this(iconIndex, null, new SkillOutcome[] { skillOutcome }, flag0, flag1, flag2, flag3, waveSkillIconId)
	{
	}

	protected override void _Activate()
	{
		if (_enemyInstance != null && iconIndex != IconIndex.NONE)
		{
			_enemyInstance.DisplayBossIcon(iconIndex);
		}
		for (int i = 0; i < _skillOutcomes.Length; i++)
		{
			if (_skillOutcomes[i] != null)
			{
				SkillCondition condition = i < _skillConditions.Length ? _skillConditions[i] : null;
				_skillOutcomes[i].Activate(condition, _enemyInstance, this);
			}
		}
	}

	protected override void _DeActivate()
	{
		for (int i = 0; i < _skillOutcomes.Length; i++)
		{
			if (_skillOutcomes[i] != null)
			{
				_skillOutcomes[i].DeActivate();
			}
		}
	}
}
