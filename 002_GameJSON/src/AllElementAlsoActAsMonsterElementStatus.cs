/*
 * Keeps a timed player status that registers element-to-element pairs, each with a percentage, in
 * the shared Element1AlsoActAsElementTotal instance. Activate registers every pair from _element ×
 * _element2 and any extra pairs the skill's AllElementAlsoActAsMonsterElement defines, runs the
 * attached skill outcomes and can freeze the owner's cooldown. DeActivate replays the same pairs
 * with negated percent and count and undoes the outcomes and the freeze. The loading constructor
 * and Save share one integer layout; outcomes and the removal condition are not saved but rebuilt
 * from the skill found by id.
 */
using System;
using UnityEngine;

public class AllElementAlsoActAsMonsterElementStatus : PlayerStatus
{
	private int[] _element;
	private int[] _element2;
	private float _extraElementPercent;
	private SkillOutcome[] _skillOutcome;
	private IconIndex _iconIndex;
	private Element1AlsoActAsElementTotal Total;
	private ElementActAsElementPair[] _elementActAsElementPair;
	public SkillCondition _skillConditionToRemoveStatus;
	private bool _freezeCd;
	/// <summary>
	/// Both outcome arguments are packed into _skillOutcome with nulls skipped, so it holds one or
	/// two entries, or stays null when both are null; Activate and DeActivate guard on that null.
	/// </summary>
	public AllElementAlsoActAsMonsterElementStatus(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, float extraElementPercent, int id, int[] element, int[] element2, SkillOutcome skillOutcome, IconIndex iconIndex, int[] grouping, SkillCondition skillConditionToRemoveStatus = null, bool freezeCd = false, SkillOutcome skillOutcome2 = null)
	{
		_playerMonsterInstance = playerMonsterInstance;
		turnLeft = numOfTurn;
		this.id = id;
		_element = element;
		_element2 = element2;
		_extraElementPercent = extraElementPercent;
		if (skillOutcome != null && skillOutcome2 != null)
		{
			_skillOutcome = new SkillOutcome[2]
			{
				skillOutcome,
				skillOutcome2
			};
		}
		else if (skillOutcome != null && skillOutcome2 == null)
		{
			_skillOutcome = new SkillOutcome[1]
			{
				skillOutcome
			};
		}
		else if (skillOutcome == null && skillOutcome2 != null)
		{
			_skillOutcome = new SkillOutcome[1]
			{
				skillOutcome2
			};
		}
		_iconIndex = iconIndex;
		this.grouping = grouping;
		_skillConditionToRemoveStatus = skillConditionToRemoveStatus;
		_freezeCd = freezeCd;
	}
	/// <summary>
	/// Reads fields in the order Save writes them after its leading 17, so the caller must already
	/// have consumed that tag. The percentage comes back from hundredths, e.g. a stored 35 becomes
	/// 0.35.
	/// </summary>
	public AllElementAlsoActAsMonsterElementStatus(int[] saveArray, ref int saveArrayCounter)
	{
		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		turnLeft = saveArray[saveArrayCounter++];
		_freezeCd = ((saveArray[saveArrayCounter++] == 1) ? true : false);
		id = saveArray[saveArrayCounter++];
		int elementCount = saveArray[saveArrayCounter++];
		_element = new int[elementCount];
		for (int i = 0; i < elementCount; i++)
		{
			_element[i] = saveArray[saveArrayCounter++];
		}
		int element2Count = saveArray[saveArrayCounter++];
		_element2 = new int[element2Count];
		for (int j = 0; j < element2Count; j++)
		{
			_element2[j] = saveArray[saveArrayCounter++];
		}
		_extraElementPercent = (float)saveArray[saveArrayCounter++] / 100f;
		_iconIndex = (IconIndex)saveArray[saveArrayCounter++];
		// Skill outcomes and the removal condition are not in the save data; they are copied from
		// the AllElementAlsoActAsMonsterElement inside the skill built from id, and stay unset if
		// that lookup returns null.
		ActiveSkill activeSkill = ActiveSkill.SkillInit(id);
		AllElementAlsoActAsMonsterElement activeSkillFromMultiActiveSkill = SkillInstance.GetActiveSkillFromMultiActiveSkill<AllElementAlsoActAsMonsterElement>(activeSkill);
		if (activeSkillFromMultiActiveSkill != null)
		{
			if (activeSkillFromMultiActiveSkill._skillOutcome != null && activeSkillFromMultiActiveSkill._skillOutcome2 != null)
			{
				_skillOutcome = new SkillOutcome[2] { activeSkillFromMultiActiveSkill._skillOutcome, activeSkillFromMultiActiveSkill._skillOutcome2 };
			}
			else if (activeSkillFromMultiActiveSkill._skillOutcome != null && activeSkillFromMultiActiveSkill._skillOutcome2 == null)
			{
				_skillOutcome = new SkillOutcome[1] { activeSkillFromMultiActiveSkill._skillOutcome };
			}
			else if (activeSkillFromMultiActiveSkill._skillOutcome == null && activeSkillFromMultiActiveSkill._skillOutcome2 != null)
			{
				_skillOutcome = new SkillOutcome[1] { activeSkillFromMultiActiveSkill._skillOutcome2 };
			}
			_skillConditionToRemoveStatus = activeSkillFromMultiActiveSkill._skillConditionToRemoveStatus;
		}
		int groupingCount = saveArray[saveArrayCounter++];
		grouping = new int[groupingCount];
		for (int k = 0; k < groupingCount; k++)
		{
			grouping[k] = saveArray[saveArrayCounter++];
		}
	}
	public override void Activate()
	{
		// A null or empty target list falls back to the owner monster's own element, and this
		// replacement is what Save later writes.
		if (_element2 == null || _element2.Length == 0)
		{
			_element2 = new int[1] { _playerMonsterInstance.mData.mElement };
		}
		// With no explicit icon, five or more target elements share one icon; otherwise the first
		// target's value 1 to 6 picks the icon, and any other value leaves iconIndex as it was.
		if (_iconIndex == IconIndex.ZERO)
		{
			if (_element2.Length >= 5)
			{
				iconIndex = IconIndex.ICON096;
			}
			else
			{
				switch (_element2[0])
				{
				case 1:
					iconIndex = IconIndex.ICON047;
					break;
				case 2:
					iconIndex = IconIndex.ICON046;
					break;
				case 3:
					iconIndex = IconIndex.ICON048;
					break;
				case 4:
					iconIndex = IconIndex.ICON049;
					break;
				case 5:
					iconIndex = IconIndex.ICON050;
					break;
				case 6:
					iconIndex = IconIndex.ICON145;
					break;
				}
			}
		}
		else
		{
			iconIndex = _iconIndex;
		}
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.explodeGem), true);
		// When no shared total exists yet, one is created and initialised, because the loops below
		// write through Element1AlsoActAsElementTotal.instance.
		if (Element1AlsoActAsElementTotal.instance == null)
		{
			Total = new Element1AlsoActAsElementTotal();
			Total.Init();
		}
		// Every source-target pair is registered, so 2 source and 3 target elements make 6
		// SetValue calls, each with the same _extraElementPercent.
		for (int i = 0; i < _element.Length; i++)
		{
			for (int j = 0; j < _element2.Length; j++)
			{
				Element1AlsoActAsElementTotal.instance.SetValue(_element[i], _element2[j], _extraElementPercent);
			}
		}
		if (_skillOutcome != null)
		{
			for (int k = 0; k < _skillOutcome.Length; k++)
			{
				if (_skillOutcome[k] != null)
				{
					_skillOutcome[k].Activate(null, _playerMonsterInstance);
				}
			}
		}
		ActiveSkill activeSkill = ActiveSkill.SkillInit(id);
		if (activeSkill != null)
		{
			AllElementAlsoActAsMonsterElement skillAs = activeSkill.GetSkillAs<AllElementAlsoActAsMonsterElement>();
			if (skillAs != null)
			{
				// The extra pairs are kept in a field so DeActivate reverses exactly the set
				// applied here; their count argument is 1 only when the pair counts as an actual
				// erase, else 0.
				_elementActAsElementPair = skillAs.GetElementActAsElementPair();
				if (_elementActAsElementPair != null)
				{
					for (int l = 0; l < _elementActAsElementPair.Length; l++)
					{
						if (_elementActAsElementPair[l] != null)
						{
							int[] element = _elementActAsElementPair[l].GetElement();
							int[] element2 = _elementActAsElementPair[l].GetElement2();
							float percent = _elementActAsElementPair[l].GetPercent();
							int count = (_elementActAsElementPair[l].GetCountAsActualErase() ? 1 : 0);
							for (int m = 0; m < element.Length; m++)
							{
								for (int n = 0; n < element2.Length; n++)
								{
									Element1AlsoActAsElementTotal.instance.SetValue(element[m], element2[n], percent, count);
								}
							}
						}
					}
				}
			}
		}
		// The cooldown freeze is keyed by this status, and DeActivate releases it with
		// SetFalse(this) under the same flag.
		if (_freezeCd)
		{
			_playerMonsterInstance.freezeCDCountDown.SetTrue(this);
		}
		ActivateSkillConditionToRemoveStatus();
	}
	/// <summary>
	/// Mirrors Activate with negated percent and count for each pair, so the element lists and
	/// stored pairs must not change between the two calls; _element2 has already been filled by
	/// Activate.
	/// </summary>
	public override void DeActivate()
	{
		for (int i = 0; i < _element.Length; i++)
		{
			for (int j = 0; j < _element2.Length; j++)
			{
				Element1AlsoActAsElementTotal.instance.SetValue(_element[i], _element2[j], 0f - _extraElementPercent);
			}
		}
		if (_skillOutcome != null)
		{
			for (int k = 0; k < _skillOutcome.Length; k++)
			{
				if (_skillOutcome[k] != null)
				{
					_skillOutcome[k].DeActivate();
				}
			}
		}
		if (_elementActAsElementPair != null)
		{
			for (int l = 0; l < _elementActAsElementPair.Length; l++)
			{
				if (_elementActAsElementPair[l] != null)
				{
					int[] element = _elementActAsElementPair[l].GetElement();
					int[] element2 = _elementActAsElementPair[l].GetElement2();
					float percent = _elementActAsElementPair[l].GetPercent();
					int count = (_elementActAsElementPair[l].GetCountAsActualErase() ? 1 : 0);
					for (int m = 0; m < element.Length; m++)
					{
						for (int n = 0; n < element2.Length; n++)
						{
							Element1AlsoActAsElementTotal.instance.SetValue(element[m], element2[n], 0f - percent, -count);
						}
					}
				}
			}
		}
		if (_freezeCd)
		{
			_playerMonsterInstance.freezeCDCountDown.SetFalse(this);
		}
	}
	/// <summary>
	/// Starts the removal condition and hooks a check that runs before each whole round ends; with
	/// no condition nothing is hooked.
	/// </summary>
	public void ActivateSkillConditionToRemoveStatus()
	{
		if (_skillConditionToRemoveStatus != null)
		{
			_skillConditionToRemoveStatus.Activate(_playerMonsterInstance);
			SkillInstance.beforeEndWholeRoundEvent = (VoidDelegate)Delegate.Combine(SkillInstance.beforeEndWholeRoundEvent, new VoidDelegate(BeforeEndWholeRoundFunc));
		}
	}
	private void BeforeEndWholeRoundFunc()
	{
		if (_skillConditionToRemoveStatus != null)
		{
			// Flags the status for a forced end as soon as the condition is no longer valid.
			forceEndStatus = !_skillConditionToRemoveStatus.IsValid();
		}
	}
	public void AddPower(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem)
	{
	}
	/// <summary>
	/// Layout: tag 17, owner index, turns left, cooldown flag, id, the two counted element lists,
	/// the percentage in hundredths truncated toward zero (0.357 saves as 35), icon, then the
	/// counted grouping list.
	/// </summary>
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 17;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = (_freezeCd ? 1 : 0);
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = _element.Length;
		for (int i = 0; i < _element.Length; i++)
		{
			saveArray[saveArrayCounter++] = _element[i];
		}
		saveArray[saveArrayCounter++] = _element2.Length;
		for (int j = 0; j < _element2.Length; j++)
		{
			saveArray[saveArrayCounter++] = _element2[j];
		}
		saveArray[saveArrayCounter++] = (int)(_extraElementPercent * 100f);
		saveArray[saveArrayCounter++] = (int)_iconIndex;
		saveArray[saveArrayCounter++] = grouping.Length;
		for (int k = 0; k < grouping.Length; k++)
		{
			saveArray[saveArrayCounter++] = grouping[k];
		}
	}
}
