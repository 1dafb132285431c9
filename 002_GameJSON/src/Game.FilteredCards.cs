using System.Collections.Generic;

/// <summary>
/// The card lists' filter as Game.Filters calls it (_GetFilteredResults&lt;Card&gt;(cards, filter)). The
/// filter over a List&lt;Card&gt; is declared for T : Monster (cards were monsters once); here a card is
/// not a Monster (it reads its monster through card.monster), so a Card call would not meet that
/// constraint. This form takes the cards themselves and runs the same filter (element, race,
/// stars, max, version, arena bonus); with no filter the same list comes back.
/// </summary>
public partial class Game
{
	static List<Card> _GetFilteredResults<T>(List<T> input, InventoryFilter.FilterType filterType) where T : Card
	{
		List<Card> cards = input as List<Card>;
		if (cards == null && input != null)
		{
			cards = input.ConvertAll(card => (Card)card);
		}
		return _GetFilteredResults<Monster>(cards, filterType);
	}
}
