/// <summary>
/// Item kinds with fixed codes 0 and 1; PERSONALIZATION follows implicitly as 2.
/// </summary>
public enum IMItemType
{
	CONSUMABLE = 0,
	DURABLE = 1,
	PERSONALIZATION
}
