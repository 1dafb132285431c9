/// <summary>
/// Checks which wave of the floor is being fought (waves counted from 1): the first, an even or
/// odd one, or one of the listed waves. reverse negates the result.
/// </summary>
public class SC_CurrentWave : SkillCondition
{
	public enum WaveCount
	{
		IS_FIRST = 0,
		IS_EVEN = 1,
		IS_ODD = 2,
		IS_SPECIFIC = 3,
	}

	readonly WaveCount _waveCount;
	readonly int[] _waves;
	readonly bool _reverse;

	public SC_CurrentWave(WaveCount waveCount, int[] waves = null, bool reverse = false)
	{
		_waveCount = waveCount;
		_waves = waves;
		_reverse = reverse;
	}

	protected override void _Activate()
	{
	}

	protected override void _DeActivate()
	{
	}

	bool Check()
	{
		int wave = Game.runtimeData.currentWaveIndex + 1;
		switch (_waveCount)
		{
			case WaveCount.IS_FIRST:
				return wave == 1;
			case WaveCount.IS_EVEN:
				return wave % 2 == 0;
			case WaveCount.IS_ODD:
				return wave % 2 == 1;
			default:
				return _waves != null && System.Array.IndexOf(_waves, wave) != -1;
		}
	}

	public override bool IsValid()
	{
		return _reverse ? !Check() : Check();
	}
}
