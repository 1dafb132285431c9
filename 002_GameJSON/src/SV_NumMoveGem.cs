/// <summary>
/// Counts the cells the player's gem passes during the current move; the count starts again when
/// a new move starts.
/// </summary>
public class SV_NumMoveGem : SkillValue
{
	protected override void _Activate()
	{
		SkillInstance.startMoveGemEvent += StartMoveGemFunc;
		SkillInstance.movingGemEvent += MovingGemFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.startMoveGemEvent -= StartMoveGemFunc;
		SkillInstance.movingGemEvent -= MovingGemFunc;
	}

	void StartMoveGemFunc()
	{
		_value = 0;
	}

	void MovingGemFunc(int xIndex, int yIndex, ref bool instantStop)
	{
		_value++;
	}
}
