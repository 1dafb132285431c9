/// <summary>
/// The kind of start-of-move buff on a gem (StartPointBuffGemStatus); S, R and P pick the effect
/// shown (prefab index = value - 1).
/// </summary>
public enum StartGemBuffType
{
	NONE = 0,
	S = 1,
	R = 2,
	P = 3,
}
