/// <summary>
/// Four sides as distinct bits (1, 2, 4, 8), so Top|Left gives 5.
/// </summary>
public enum FourDirection{
	Top = 1,
	Bottom = 2,
	Left = 4,
	Right = 8
}
