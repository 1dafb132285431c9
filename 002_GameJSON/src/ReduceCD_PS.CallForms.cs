/// <summary>
/// The form some passive skills are written in: forWhom (with elements as its arguments) all get
/// their CD cut by cdNeedReduce; no random spread and no thinning of the members.
/// </summary>
public partial class ReduceCD_PS
{
	public ReduceCD_PS(PlayerMonsterGetType forWhom, int[] elements, int cdNeedReduce)
		: this(forWhom, elements, cdNeedReduce, cdNeedReduce, int.MaxValue - 1, int.MaxValue - 1)
	{
	}
}
