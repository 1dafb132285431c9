// What the host prints of the card grids (the inventory, the cards to sell): the sort the title bar's button names
// and the cards in the order shown, each with the marks its icon shows (GridViewDataCardIcon: bookmark, lock), as
// they change (a rune grid's runes, an essence grid's essences, a gallery's monsters and fevers the same); the sort
// menu's choices as it opens (SortingOptions); and a card view shown (its card's monster).
using System;
using System.Linq;

public class InventoryWatch
{
	string _grid, _sorts;
	Card _cardView;

	public void Check(int frame, Action<string> print)
	{
		GridView view = ViewController.currentView as GridView;
		string grid = null;
		if (view != null && view.gridPrefab != null && view.titleBar != null)
		{
			string[] cards = view.gridPrefab.GetItems().Where(o => o != null && o.data is DataCardIcon && ((DataCardIcon)o.data).card != null
					&& ((DataCardIcon)o.data).card.cardId != 0)
				.Select(o => ((DataCardIcon)o.data).card)
				.Select(c => "card " + c.cardId + " (monster " + c.monsterId + ")" + (c.bookmark && c.showBookmark ? " bookmark" : "")
					+ (c.sticky && c.showSticky ? " lock" : "")).ToArray();
			// a rune grid's runes (by id, with their fever), an essence grid's essences, the monster gallery's monsters
			if (cards.Length == 0) cards = view.gridPrefab.GetItems().Where(o => o != null && o.data is DataCardIcon)
				.Select(o => (DataCardIcon)o.data).Where(d => d.rune != null || d.essence != null || d.type == DataCardIcon.Type.GALLERY
					|| d.type == DataCardIcon.Type.UNSEEN || d.type == DataCardIcon.Type.GALLERY_RUNES_UNSEEN)
				.Select(d => d.rune != null ? "rune " + d.rune.runeId + " (fever " + d.rune.feverId + ")" : d.essence != null ? "essence "
					+ d.essence.runeEssenceId : d.type == DataCardIcon.Type.GALLERY_RUNES_UNSEEN ? "fever " + d.setupIndex + " unseen" : "monster " + d.setupIndex + (d.type == DataCardIcon.Type.UNSEEN ? " unseen" : "")).ToArray();
			if (cards.Length > 0) grid = "grid " + view.viewIdentifier + " by " + view.titleBar.buttonTitle.Text + ": " + string.Join(", ", cards);
		}
		if (grid != null && grid != _grid) print("frame " + frame + ": " + grid);
		_grid = grid;
		string sorts = SortingOptions.isShown ? string.Concat(SortingOptions._instance.optionsContainer_CO.GetComponentsInChildren<SortingOptionButton>()
			.Select(b => " [" + b.button_TC.Text + "]")) : null;
		if (sorts != null && sorts != _sorts) print("frame " + frame + ": sort menu" + sorts);
		_sorts = sorts;
		// a card view shown (a gallery's monster tapped): its card's monster
		CardView cardView = (CardView)UnityEngine.Object.FindObjectOfType(typeof(CardView));
		Card shown = cardView == null || !cardView.gameObject.activeInHierarchy ? null
			: (Card)typeof(CardView).GetField("_card", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(cardView);
		if (shown != null && shown != _cardView) print("frame " + frame + ": card view: monster " + shown.monsterId);
		_cardView = shown;
	}
}
