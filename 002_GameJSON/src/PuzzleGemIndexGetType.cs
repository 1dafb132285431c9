/// <summary>
/// How a skill picks the board cells it works on (GetPuzzleGemIndex): the given indexes, random
/// cells, the cells of given elements (or their level-2 gems), random cells from given indexes
/// with an amount, or the cells around gems of an element without that element.
/// </summary>
public enum PuzzleGemIndexGetType
{
	INDEX = 0,
	RANDOM = 1,
	BASE_ON_ELEMENT = 2,
	BASE_ON_ELEMENT_LV2 = 3,
	RANDOM_FROM_INDEIES_WITH_AMOUNT = 4,
	SURROUND_ELEMENT_WITHOUT_ELEMENT = 5,
}
