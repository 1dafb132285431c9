using UnityEngine;

/// <summary>
/// The card icon a list row shows on its panel, shared by the rows written here.
/// </summary>
public static class ScrollMenuOptionIcons
{
	/// <summary>
	/// A row's icon for card (kept in icon, made once), without bookmark or sticky marks and
	/// taking no taps.
	/// </summary>
	public static GridViewDataCardIcon SetCardIcon(ScrollMenuOptionPanel panel, ref GridViewDataCardIcon icon, Card card)
	{
		if (card == null)
		{
			return icon;
		}
		card.showBookmark = false;
		card.showSticky = false;
		if (icon == null)
		{
			icon = ResourcesManager.CachedCardIconManager.GetIcon();
			icon.CleanTap();
			icon.passThrough = true;
			icon.enableHover = false;
			if (panel != null)
			{
				panel.SetIcon(icon.gameObject);
			}
		}
		icon.Init(new DataCardIcon(card));
		return icon;
	}
}
