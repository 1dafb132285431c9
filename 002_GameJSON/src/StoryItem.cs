using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Story items (the items a story stage asks for, which enemies drop): the sprite named after
/// the item ("ITEM_" + id, as the exhibit items name theirs), the stage that asks for it, the menu
/// icon it shows as, and the colour its effect glows in.
/// </summary>
public static class StoryItem
{
	// Menu icon per item id; items without one show none.
	private static readonly Dictionary<int, MenuIcon.IconType> _iconTypes = new Dictionary<int, MenuIcon.IconType>();

	// Effect colours by element (Element.ID order: none, water, fire, earth, light, dark).
	private static readonly Color[] _effectColors =
	{
		new Color(1f, 1f, 1f, 1f),
		new Color(0.3f, 0.6f, 1f, 1f),
		new Color(1f, 0.4f, 0.2f, 1f),
		new Color(0.4f, 0.9f, 0.3f, 1f),
		new Color(1f, 0.9f, 0.4f, 1f),
		new Color(0.7f, 0.3f, 1f, 1f),
	};

	public static string GetSpriteName(int itemId)
	{
		return "ITEM_" + Mathf.Abs(itemId);
	}

	/// <summary>
	/// The stage that asks for the item (the first one by id), or null.
	/// </summary>
	public static Stage GetStageByItemId(int itemId)
	{
		if (Game.database == null || Game.database.stages == null)
		{
			return null;
		}
		Stage found = null;
		foreach (KeyValuePair<int, Stage> pair in Game.database.stages)
		{
			if (pair.Value != null && pair.Value.requiredItemId == itemId && (found == null || pair.Key < found.stageId))
			{
				found = pair.Value;
			}
		}
		return found;
	}

	public static MenuIcon.IconType GetIconType(int itemId)
	{
		MenuIcon.IconType iconType;
		return _iconTypes.TryGetValue(itemId, out iconType) ? iconType : MenuIcon.IconType.NONE;
	}

	/// <summary>
	/// The glow of the item's effect: the colour of the element of the zone whose stage asks for
	/// it (white when none does).
	/// </summary>
	public static Color GetIconEffectColor(int itemId)
	{
		Stage stage = GetStageByItemId(itemId);
		int element = stage != null && stage.zone != null ? (int)stage.zone.type : 0;
		return element > 0 && element < _effectColors.Length ? _effectColors[element] : _effectColors[0];
	}
}
