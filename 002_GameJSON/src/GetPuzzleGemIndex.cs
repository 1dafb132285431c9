/// <summary>
/// Holds the parameters of a puzzle gem index query. Each read of Value calls
/// SkillInstance.GetPuzzleGemIndexByType again with these parameters and null, so no result is kept
/// here.
/// </summary>
public class GetPuzzleGemIndex
{
	public readonly PuzzleGemIndexGetType _type;
	public readonly int[] _args;
	private readonly bool _ignoreCanErase;
	private readonly bool _ignoreCanChange;

	public GetPuzzleGemIndex(PuzzleGemIndexGetType type, int[] args = null, bool ignoreCanErase = false, bool ignoreCanChange = false)
	{
		_type = type;
		_args = args;
		_ignoreCanErase = ignoreCanErase;
		_ignoreCanChange = ignoreCanChange;
	}

	public int[] Value
	{
		get
		{
			return SkillInstance.GetPuzzleGemIndexByType(_type, _args, _ignoreCanErase, _ignoreCanChange, null);
		}
	}
}
