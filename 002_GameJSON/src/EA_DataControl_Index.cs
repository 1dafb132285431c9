/// <summary>
/// Tags that enemy attributes and statuses write first in their save data, naming what follows.
/// </summary>
public enum EA_DataControl_Index
{
	none = 0,
	element = 1,
	NerfplayerAbilityEndWholeRound = 2,
}
