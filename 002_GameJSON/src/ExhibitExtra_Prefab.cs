using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the special exhibit boards (the seasonal ones): the exhibit screen sets one up with
/// the board data and the items the guild collected, tells it when it is entered, left, faded and
/// focused, passes item taps to it, and asks it for each item's sprite (collection, name, offset,
/// scale) when OverRideExhibitItem says the board draws its own items. Borders mark where the
/// board's content ends.
/// </summary>
public class ExhibitExtra_Prefab : MonoBehaviour
{
	public Transform topLowBorder;
	public Transform lowBorder;

	protected ExhibitBoard_Prefab_Data _data;
	protected List<Game.GuildShowRoomItem> _itemsCollectedByGuild = new List<Game.GuildShowRoomItem>();
	protected Action<List<Game.GuildShowRoomItem>, int> _onTouch;
	protected bool _isFocus;

	public ExhibitBoard_Prefab_Data data
	{
		get { return _data; }
	}

	public virtual void SetUp(ExhibitBoard_Prefab_Data data, List<Game.GuildShowRoomItem> itemsCollectedByGuild)
	{
		_data = data;
		_itemsCollectedByGuild = itemsCollectedByGuild ?? new List<Game.GuildShowRoomItem>();
	}

	public virtual void SetOnTouchAction(Action<List<Game.GuildShowRoomItem>, int> onTap)
	{
		_onTouch = onTap;
	}

	/// <summary>
	/// An item was tapped: the screen hears which (with the collected items).
	/// </summary>
	public virtual void ItemTouch(int item_id)
	{
		if (_onTouch != null)
		{
			_onTouch(_itemsCollectedByGuild, item_id);
		}
	}

	public virtual void OnEnter()
	{
		gameObject.SetActive(true);
	}

	public virtual void OnExit()
	{
	}

	/// <summary>
	/// Whether the board draws its items itself (with the sprite answers below).
	/// </summary>
	public virtual bool OverRideExhibitItem()
	{
		return false;
	}

	public virtual tk2dSpriteCollectionData GetSpriteCollecionData(int item_id)
	{
		return null;
	}

	public virtual string GetSpriteName(int iconId)
	{
		return iconId.ToString();
	}

	public virtual Vector2 GetSpriteOffset(int item_id)
	{
		return Vector2.zero;
	}

	public virtual Vector2 GetSpriteScale(int item_id)
	{
		return Vector2.one;
	}

	/// <summary>
	/// Fades the board's own sprites (alpha 0..1).
	/// </summary>
	public virtual void SetComponentAlpha(float alpha, bool isFadeOut)
	{
		foreach (tk2dBaseSprite sprite in GetComponentsInChildren<tk2dBaseSprite>())
		{
			Color color = sprite.color;
			sprite.color = new Color(color.r, color.g, color.b, alpha);
		}
	}

	public virtual void FadeComplete()
	{
	}

	public virtual void SetFocus(bool isFocus)
	{
		_isFocus = isFocus;
	}
}
