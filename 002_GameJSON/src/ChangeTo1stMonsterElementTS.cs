using OBDEZA;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Gives chosen monsters the element of the first valid monster, which may skip leader and helper.
/// </summary>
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
		if (specificMonsterIds == null)
		{
			specificMonsterIds = monsterIds;
		}
		this._excludeLeader = excludeLeader;
		this._excludeHelper = excludeHelper;
		this._isSpecificMonsters = isSpecificMonsters || monsterIds != null;
		bool flag = specificMonsterIds == null;
		if (flag)
		{
			specificMonsterIds = new int[0];
		}
		this._specificMonsterIds = specificMonsterIds.ToList<int>();
	}

	protected override void _Activate()
	{
		PlayerMonsterInstance[] validPlayerMonster = base.GetValidPlayerMonster(this._cardIDs, this._excludeLeader, this._excludeHelper, null);
		bool flag = validPlayerMonster.Length != 0 && validPlayerMonster[0] != null;
		if (flag)
		{
			// If no monster qualifies, the element kept from earlier use is applied.
			this._element = validPlayerMonster[0].mData.mElement;
		}
		bool flag2 = this._element > 0 && this._element < 6;
		if (flag2)
		{
			// The source may skip leader or helper, but the targets are taken again without
			// exclusions.
			validPlayerMonster = base.GetValidPlayerMonster(this._cardIDs, false, false, null);
			for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
			{
				bool flag3 = Array.IndexOf<PlayerMonsterInstance>(validPlayerMonster, Labyrinth.LevelPlayerMonster[i]) != -1 && Labyrinth.LevelPlayerMonster[i].mData.mElement != this._element;
				if (flag3)
				{
					bool isSpecificMonsters = this._isSpecificMonsters;
					if (isSpecificMonsters)
					{
						// With specific monsters set, only matching monster ids change element.
						bool flag4 = this._specificMonsterIds.Contains(Labyrinth.LevelPlayerMonster[i].mData.mData.monsterId);
						if (flag4)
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
		bool flag = cardIDs != null;
		if (flag)
		{
			for (int i = 0; i < cards.Length; i++)
			{
				bool flag2 = cards[i] == null;
				if (!flag2)
				{
					// Slot 0 is the leader and slot 5 the helper in the card array.
					bool flag3 = this._excludeLeader && i == 0;
					if (!flag3)
					{
						bool flag4 = !this._excludeHelper || i != 5;
						if (flag4)
						{
							bool flag5 = cardIDs.Contains(cards[i].cardId);
							if (flag5)
							{
								bool isSpecificMonsters = this._isSpecificMonsters;
								if (isSpecificMonsters)
								{
									bool flag6 = this._specificMonsterIds.Contains(Labyrinth.LevelPlayerMonster[i].mData.mData.monsterId);
									if (flag6)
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
		bool flag7 = this._element > 0 && this._element < 6 && cardIDs != null;
		if (flag7)
		{
			for (int j = 0; j < cards.Length; j++)
			{
				bool flag8 = cards[j] != null && cardIDs.Contains(cards[j].cardId);
				if (flag8)
				{
					bool isSpecificMonsters2 = this._isSpecificMonsters;
					if (isSpecificMonsters2)
					{
						bool flag9 = this._specificMonsterIds.Contains(cards[j].monsterId);
						if (flag9)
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
