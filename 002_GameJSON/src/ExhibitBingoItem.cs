using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One cell of a bingo exhibit board: the item it stands for, its icon, and the icon it takes
/// once the guild collected the item (BingoCompleted). isSelfClaimed tells whether the player
/// claimed it.
/// </summary>
public class ExhibitBingoItem : MonoBehaviour
{
	public tk2dSprite icon_Sprite;

	private int _itemId;
	private int _iconId;
	private int _completedIconId;
	private bool _bingoCompleted;
	private bool _isSelfClaimed;
	private List<Game.GuildShowRoomItem> _itemsCollectedByGuild;
	private Action<List<Game.GuildShowRoomItem>, int> _onTap;

	public int ItemId
	{
		get { return _itemId; }
	}

	public bool BingoCompleted
	{
		get { return _bingoCompleted; }
	}

	public void SetItem(int itemId, int iconId, int completedIconId, List<Game.GuildShowRoomItem> itemsCollectedByGuild)
	{
		_itemId = itemId;
		_iconId = iconId;
		_completedIconId = completedIconId;
		_bingoCompleted = false;
		_isSelfClaimed = false;
		_itemsCollectedByGuild = itemsCollectedByGuild;
		if (itemsCollectedByGuild != null)
		{
			foreach (Game.GuildShowRoomItem item in itemsCollectedByGuild)
			{
				if (item.itemId == itemId)
				{
					_isSelfClaimed = item.isSelfClaimed;
				}
			}
		}
		_ShowIcon(_iconId);
	}

	/// <summary>
	/// The guild collected the item: the cell counts for bingo and shows its completed icon.
	/// </summary>
	public void SetItemClaimStatus()
	{
		_bingoCompleted = true;
		_ShowIcon(_completedIconId > 0 ? _completedIconId : _iconId);
	}

	public void SetScale(Vector3 scale)
	{
		transform.localScale = scale;
	}

	/// <summary>
	/// What a tap on the cell does: the board's handler gets the guild's collected items and
	/// this cell's item id.
	/// </summary>
	public void SetOnTapAction(Action<List<Game.GuildShowRoomItem>, int> onTap)
	{
		_onTap = onTap;
	}

	void OnMouseUpAsButton()
	{
		if (_onTap != null)
		{
			_onTap(_itemsCollectedByGuild, _itemId);
		}
	}

	public void SetAlpha(float alpha)
	{
		SetComponentAlpha(alpha);
	}

	public void SetComponentAlpha(float alpha)
	{
		if (icon_Sprite != null)
		{
			Color color = icon_Sprite.color;
			icon_Sprite.color = new Color(color.r, color.g, color.b, alpha);
		}
	}

	private void _ShowIcon(int iconId)
	{
		if (icon_Sprite != null)
		{
			icon_Sprite.SetSprite(iconId.ToString());
		}
	}
}
