/*
 * Turns chosen party monsters to the element of the first valid one, optionally only those whose
 * monster id is listed. In battle the source monster is found with the leader and helper
 * exclusions, but the recolouring then uses the full set. The team-preview override does the same
 * on Card data. The found element is kept in _element, and only values 1 to 5 are applied.
 */
using OBDEZA;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChangeTo1stMonsterElementTS : PartySkill
{
	private readonly bool _excludeLeader;
	private readonly bool _excludeHelper;
	private readonly bool _isSpecificMonsters;
	private List<int> _specificMonsterIds;
	private readonly MIntParam _e_element = new MIntParam();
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

	// monsterIds: the specific monster ids under another name (given, only they change). What
	// activeSkillAttribute (team skill 647) changes is settled by nothing in the tree: an active skill
	// already attacks with its caster's element as it is, so it changes nothing here.
	public ChangeTo1stMonsterElementTS(bool excludeLeader = false, bool excludeHelper = false, bool isSpecificMonsters = false, int[] specificMonsterIds = null, bool activeSkillAttribute = false, int[] monsterIds = null)
	{
		// specificMonsterIds wins when both id arrays are given; passing monsterIds alone also
		// switches the id filter on.
		if (specificMonsterIds == null)
		{
			specificMonsterIds = monsterIds;
		}
		this._excludeLeader = excludeLeader;
		this._excludeHelper = excludeHelper;
		this._isSpecificMonsters = isSpecificMonsters || monsterIds != null;
		if (specificMonsterIds == null)
		{
			specificMonsterIds = new int[0];
		}
		// A null list becomes empty, so with the filter on nothing changes.
		this._specificMonsterIds = specificMonsterIds.ToList<int>();
	}

	protected override void _Activate()
	{
		PlayerMonsterInstance[] validPlayerMonster = base.GetValidPlayerMonster(this._cardIDs, this._excludeLeader, this._excludeHelper, null);
		// If no valid monster is found, the element found by an earlier call stays in use.
		if (validPlayerMonster.Length != 0 && validPlayerMonster[0] != null)
		{
			this._element = validPlayerMonster[0].mData.mElement;
		}
		if (this._element > 0 && this._element < 6)
		{
			// The exclusions only choose the source; the leader and helper are still recoloured
			// when their cards are chosen.
			validPlayerMonster = base.GetValidPlayerMonster(this._cardIDs, false, false, null);
			for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
			{
				if (Array.IndexOf<PlayerMonsterInstance>(validPlayerMonster, Labyrinth.LevelPlayerMonster[i]) != -1 && Labyrinth.LevelPlayerMonster[i].mData.mElement != this._element)
				{
					if (this._isSpecificMonsters)
					{
						// The filter checks the monsterId under mData.mData, not mData.id.
						if (this._specificMonsterIds.Contains(Labyrinth.LevelPlayerMonster[i].mData.mData.monsterId))
						{
							Labyrinth.LevelPlayerMonster[i].mData.mElement = this._element;
							Labyrinth.LevelPlayerMonster[i].mText.fixedColor = this._element;
							Labyrinth.LevelPlayerMonster[i].SetBorder(this._element);
						}
					}
					else
					{
						Labyrinth.LevelPlayerMonster[i].mData.mElement = this._element;
						Labyrinth.LevelPlayerMonster[i].mText.fixedColor = this._element;
						Labyrinth.LevelPlayerMonster[i].SetBorder(this._element);
					}
				}
			}
		}
	}

	protected override Card[] _GetNewTeamIfActivate(Card[] cards, int[] cardIDs)
	{
		if (cardIDs != null)
		{
			for (int i = 0; i < cards.Length; i++)
			{
				if (cards[i] != null)
				{
					// Index 0 is treated as the leader and index 5 as the helper in the card
					// array.
					if (!(this._excludeLeader && i == 0))
					{
						if (!this._excludeHelper || i != 5)
						{
							if (cardIDs.Contains(cards[i].cardId))
							{
								// Both branches take the first matching card's attribute and stop,
								// so the id list does not change which card gives the element.
								if (this._isSpecificMonsters)
								{
									if (this._specificMonsterIds.Contains(Labyrinth.LevelPlayerMonster[i].mData.mData.monsterId))
									{
										this._element = cards[i].attribute;
									}
									this._element = cards[i].attribute;
									break;
								}
								else
								{
									this._element = cards[i].attribute;
									break;
								}
							}
						}
					}
				}
			}
		}
		// If no card matched, the element from the last activation or preview is reused.
		if (this._element > 0 && this._element < 6 && cardIDs != null)
		{
			for (int j = 0; j < cards.Length; j++)
			{
				if (cards[j] != null && cardIDs.Contains(cards[j].cardId))
				{
					if (this._isSpecificMonsters)
					{
						if (this._specificMonsterIds.Contains(cards[j].monsterId))
						{
							cards[j].attribute = this._element;
						}
					}
					else
					{
						cards[j].attribute = this._element;
					}
				}
			}
		}
		return cards;
	}
}
