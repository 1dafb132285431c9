/// <summary>
/// What a card list is being sorted for: the inventory itself or picking cards for a team,
/// helper, level-up, sale, embedding or conversion.
/// </summary>
public enum SortCardsFor
{
	NONE,
	INVENTORY,
	SET_TEAM,
	SET_TEAM_SPECIFIC_MONSTER,
	SET_HELPER,
	LEVEL_UP,
	SELL,
	EMBED,
	CONVERTINGREDIENTS,
}
