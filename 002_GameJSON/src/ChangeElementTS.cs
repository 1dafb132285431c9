/*
 * Recolours chosen party monsters to one element, both in battle and in a team preview on Card
 * data. The element is the constructor's value for type 0, the first valid monster's for type 1
 * and the last one's for type 2. Only elements 1 to 5 are applied.
 */
using OBDEZA;
using System;
using System.Linq;
using UnityEngine;

public class ChangeElementTS : PartySkill
{
	private readonly MIntParam _e_element = new MIntParam();
	private readonly MIntParam _e_type = new MIntParam();
	private int _element
	{
		get
		{
			return this._e_element.Value;
		}
		set
		{
			this._e_element.Value = value;
		}
	}

	private int _type
	{
		get
		{
			return this._e_type.Value;
		}
		set
		{
			this._e_type.Value = value;
		}
	}

	public ChangeElementTS(int element, int type = 0)
	{
		this._element = element;
		this._type = type;
	}

	protected override void _Activate()
	{
		PlayerMonsterInstance[] validPlayerMonster = base.GetValidPlayerMonster(this._cardIDs, false, false, null);
		// Types 1 and 2 overwrite the stored element, and _GetNewTeamIfActivate starts from that
		// stored value.
		int type = this._type;
		if (type != 1)
		{
			if (type == 2)
			{
				if (validPlayerMonster != null && validPlayerMonster[validPlayerMonster.Length - 1] != null)
				{
					this._element = validPlayerMonster[validPlayerMonster.Length - 1].mData.mElement;
				}
			}
		}
		else
		{
			if (validPlayerMonster != null && validPlayerMonster[0] != null)
			{
				this._element = validPlayerMonster[0].mData.mElement;
			}
		}
		// Outside 1 to 5, for example 0, nothing changes. A monster already of that element is
		// skipped; every other chosen monster gets the element, text colour and border.
		if (!(this._element < 1 || this._element > 5))
		{
			for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
			{
				if (Array.IndexOf<PlayerMonsterInstance>(validPlayerMonster, Labyrinth.LevelPlayerMonster[i]) != -1 && Labyrinth.LevelPlayerMonster[i].mData.mElement != this._element)
				{
					Debug.Log("bakakakkakakakaka");
					Labyrinth.LevelPlayerMonster[i].mData.mElement = this._element;
					Labyrinth.LevelPlayerMonster[i].mText.fixedColor = this._element;
					Labyrinth.LevelPlayerMonster[i].SetBorder(this._element);
				}
			}
		}
	}

	/// <summary>
	/// Edits the given cards in place and returns the same array. Type 1 takes the attribute of the
	/// card whose id is cardIDs[0]; type 2 and a type 1 with no match use the stored element.
	/// </summary>
	protected override Card[] _GetNewTeamIfActivate(Card[] cards, int[] cardIDs)
	{
		int element = this._element;
		int type = this._type;
		if (type == 1)
		{
			if (cards != null && cardIDs != null && cardIDs.Length > 0)
			{
				for (int i = 0; i < cards.Length; i++)
				{
					if (cards[i] != null && cards[i].cardId == cardIDs[0])
					{
						element = cards[i].attribute;
						break;
					}
				}
			}
		}
		if (element > 0 && element < 6 && cards != null && cardIDs != null)
		{
			for (int j = 0; j < cards.Length; j++)
			{
				if (cards[j] != null && cardIDs.Contains(cards[j].cardId))
				{
					cards[j].attribute = element;
				}
			}
		}
		return cards;
	}
}
