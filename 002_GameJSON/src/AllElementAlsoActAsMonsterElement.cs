/*
 * Defines an active skill that, when usable, adds a timed player status letting each listed
 * element also count as each second-list element with an extra percentage, optionally also
 * changing enemy element. The skill holds configuration only. Activate copies it into a new status
 * and hands that to SkillInstance.lab. The status adds the percentages to the shared
 * Element1AlsoActAsElementTotal on Activate and subtracts the same amounts on DeActivate. It can
 * end early through a removal condition checked before each whole round ends, and it round-trips
 * through the int save array with skill-side parts rebuilt from the skill id.
 */
using System;
using System.Reflection;
using UnityEngine;

public class AllElementAlsoActAsMonsterElement : PlayerStatusActiveSkill
{
	public AllElementAlsoActAsMonsterElement(int numOfTurn, int id, float extraElementPercent, int[] element, int[] element2, bool changeElement = false, SkillOutcome skillOutcome = null, IconIndex iconIndex = IconIndex.NONE, int[] grouping = null, ElementActAsElementPair[] elementActAsElementPair = null, SkillCondition skillConditionToRemoveStatus = null, SkillCondition skillCondition = null, bool freezeCd = false, SkillOutcome skillOutcome2 = null, FloatInterface overrideNumOfTurn = null) : base()
	{
		// A null grouping falls back to the single group 7, so the statuses built from this skill
		// always get a non-null grouping array to save.
		if (grouping == null)
		{
			this._grouping = new int[]
			{
			7
			};
		}
		else
		{
			this._grouping = grouping;
		}
		this._element = element;
		this._element2 = element2;
		this._id = id;
		this._numOfTurn = numOfTurn;
		this._extraElementPercent = extraElementPercent;
		this._changeElement = changeElement;
		this._skillOutcome = skillOutcome;
		this._skillOutcome2 = skillOutcome2;
		this._iconIndex = iconIndex;
		this._elementActAsElementPair = elementActAsElementPair;
		this._skillConditionToRemoveStatus = skillConditionToRemoveStatus;
		this._skillCondition = skillCondition;
		this._freezeCd = freezeCd;
		this._OverrideNumOfTurn = overrideNumOfTurn;
	}

	/// <summary>
	/// The optional use condition is evaluated against the first level player monster only, and is
	/// activated right before IsValid is read. With no condition, or no level player monsters, only
	/// the base check decides.
	/// </summary>
	public override bool CheckCanUse()
	{
		if (this._skillCondition != null && Labyrinth.LevelPlayerMonster.Count > 0)
		{
			this._skillCondition.Activate(Labyrinth.LevelPlayerMonster[0], null);
		}
		bool conditionFails = this._skillCondition != null && Labyrinth.LevelPlayerMonster.Count > 0 && !this._skillCondition.IsValid();
		return !conditionFails && base.CheckCanUse();
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		if (this.CheckCanUse())
		{
            // The override replaces the stored turn count on the skill itself, so the new value
            // also stays in effect for later uses.
            if (_OverrideNumOfTurn != null)
            {
                _OverrideNumOfTurn.Activate();
                _numOfTurn = (int)_OverrideNumOfTurn.Value;
            }
            // The change-element flag only picks which status type is created; both get the same
            // arguments. The element-pair array is not passed to either and is reachable only
            // through GetElementActAsElementPair.
            bool changeElement = this._changeElement;
			if (changeElement)
			{
                SkillInstance.lab.AddStatus(new AllElementAlsoActAsMonsterElementAndChangeEnemyElementStatus(playerMonster, this._numOfTurn, this._extraElementPercent, this._id, this._element, this._element2, this._skillOutcome, this._iconIndex, this._grouping, this._skillConditionToRemoveStatus, this._freezeCd, this._skillOutcome2), true);
			}
			else
			{
				SkillInstance.lab.AddStatus(new AllElementAlsoActAsMonsterElementStatus(playerMonster, this._numOfTurn, this._extraElementPercent, this._id, this._element, this._element2, this._skillOutcome, this._iconIndex, this._grouping, this._skillConditionToRemoveStatus, this._freezeCd, this._skillOutcome2), true);
			}
		}
	}

    public ElementActAsElementPair[] GetElementActAsElementPair()
    {
        return _elementActAsElementPair;
    }

	private int[] _element;
	private int[] _element2;
	private float _extraElementPercent;
	private bool _changeElement;

	public SkillOutcome _skillOutcome;
    public SkillOutcome _skillOutcome2;
	private readonly IconIndex _iconIndex;
    private ElementActAsElementPair[] _elementActAsElementPair;

    public SkillCondition _skillConditionToRemoveStatus;
	public SkillCondition _skillCondition;
	private FloatInterface _OverrideNumOfTurn;
    private bool _freezeCd;
}

/// <summary>
/// Holds one pairing of element lists with a percent and an erase flag. The element arrays and the
/// percent are kept inside OBDEZA parameter wrappers. The getters convert back, so GetElement
/// returns an int array built by ArrayLib rather than the wrapper objects.
/// </summary>
public class ElementActAsElementPair
{
    public ElementActAsElementPair(int[] element, int[] element2, float percent = 1f, bool countAsActualErase = false)
	{
		_element = ArrayLib.ToMHMIntParamArray(element);
		_element2 = ArrayLib.ToMHMIntParamArray(element2);
		_percent = percent;
        _countAsActualErase = countAsActualErase;
	}

	private float _percent
	{
		get
		{
			return _e_percent.Value;
		}
		set
		{
			_e_percent.Value = value;
		}
	}

	private OBDEZA.MFloatParam _e_percent = new OBDEZA.MFloatParam();
	private OBDEZA.MIntParam[] _element;
	private OBDEZA.MIntParam[] _element2;
	private readonly bool _countAsActualErase;

	public int[] GetElement()
	{
		return ArrayLib.ToIntArray(_element);
	}

	public int[] GetElement2()
	{
		return ArrayLib.ToIntArray(_element2);
	}

	public float GetPercent()
	{
		return _percent;
	}

    public bool GetCountAsActualErase()
    {
        return _countAsActualErase;
    }
}

/// <summary>
/// Runtime status made by the skill when element change is on. It owns the element lists, the
/// percent and the optional outcomes for as long as it is active.
/// </summary>
public class AllElementAlsoActAsMonsterElementAndChangeEnemyElementStatus : PlayerStatus
{
	private int[] _element;
	private int[] _element2;
	private float _extraElementPercent;
	private Element1AlsoActAsElementTotal Total;
	private SkillOutcome[] _skillOutcome;
	private IconIndex _iconIndex;
	private SkillCondition _skillConditionToRemoveStatus;
	private bool _freezeCd;

	public AllElementAlsoActAsMonsterElementAndChangeEnemyElementStatus(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, float extraElementPercent, int id, int[] element, int[] element2, SkillOutcome skillOutcome, IconIndex iconIndex, int[] grouping, SkillCondition skillConditionToRemoveStatus = null, bool freezeCd = false, SkillOutcome skillOutcome2 = null) : base()
	{
		this._playerMonsterInstance = playerMonsterInstance;
		this.turnLeft = numOfTurn;
		this.id = id;
		this._element = element;
		this._element2 = element2;
		this._extraElementPercent = extraElementPercent;
		// Only the non-null outcomes are packed, in order first then second. If both are null the
		// array stays null, and Activate and DeActivate skip it.
		bool _skillOutcome = skillOutcome != null && skillOutcome2 != null;
		if (_skillOutcome)
		{
			this._skillOutcome = new SkillOutcome[]
			{
				skillOutcome,
				skillOutcome2
			};
		}
		else
		{
			if (skillOutcome != null && skillOutcome2 == null)
			{
				this._skillOutcome = new SkillOutcome[]
				{
				skillOutcome
				};
			}
			else
			{
				if (skillOutcome == null && skillOutcome2 != null)
				{
					this._skillOutcome = new SkillOutcome[]
					{
					skillOutcome2
					};
				}
			}
		}
		this._iconIndex = iconIndex;
		this.grouping = grouping;
		this._skillConditionToRemoveStatus = skillConditionToRemoveStatus;
        _freezeCd = freezeCd;
	}

	/// <summary>
	/// Reads fields in the order Save writes them after its leading 130, which this constructor
	/// does not read. The outcomes, removal condition and freeze flag are not in the array. They
	/// are taken from the skill that ActiveSkill.SkillInit builds for the saved id, so loading
	/// needs that id to resolve to a skill containing AllElementAlsoActAsMonsterElement.
	/// </summary>
	public AllElementAlsoActAsMonsterElementAndChangeEnemyElementStatus(int[] saveArray, ref int saveArrayCounter)
	{
		this._playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		this.turnLeft = saveArray[saveArrayCounter++];
		this.id = saveArray[saveArrayCounter++];
		int elementCount = saveArray[saveArrayCounter++];
		this._element = new int[elementCount];
		for (int i = 0; i < elementCount; i++)
		{
			this._element[i] = saveArray[saveArrayCounter++];
		}
		int element2Count = saveArray[saveArrayCounter++];
		this._element2 = new int[element2Count];
		for (int j = 0; j < element2Count; j++)
		{
			this._element2[j] = saveArray[saveArrayCounter++];
		}
		// The percent is stored as a truncated whole number of hundredths, so 0.255 saves as 25
		// and loads back as 0.25.
		this._extraElementPercent = saveArray[saveArrayCounter++] / 100f;
		this._iconIndex = (IconIndex)saveArray[saveArrayCounter++];
		ActiveSkill activeSkill = ActiveSkill.SkillInit(this.id);
		System.Type type = activeSkill.GetType();
		AllElementAlsoActAsMonsterElement skill = SkillInstance.GetActiveSkillFromMultiActiveSkill<AllElementAlsoActAsMonsterElement>(activeSkill);
		if (skill != null)
		{
			if (skill._skillOutcome != null && skill._skillOutcome2 != null)
			{
				this._skillOutcome = new SkillOutcome[] { skill._skillOutcome, skill._skillOutcome2 };
			}
			else if (skill._skillOutcome != null)
			{
				this._skillOutcome = new SkillOutcome[] { skill._skillOutcome };
			}
			else if (skill._skillOutcome2 != null)
			{
				this._skillOutcome = new SkillOutcome[] { skill._skillOutcome2 };
			}
			this._skillConditionToRemoveStatus = skill._skillConditionToRemoveStatus;
			// The freeze flag is private on the skill, so it is read by reflection. If the field
			// lookup finds nothing, the flag stays false.
			FieldInfo freezeCdField = typeof(AllElementAlsoActAsMonsterElement).GetField("_freezeCd", BindingFlags.NonPublic | BindingFlags.Instance);
			if (freezeCdField != null)
			{
				this._freezeCd = (bool)freezeCdField.GetValue(skill);
			}
		}
		// The removal condition's own state follows the icon index, as Save writes it.
		if (this._skillConditionToRemoveStatus != null)
		{
			this._skillConditionToRemoveStatus.Load(saveArray, ref saveArrayCounter);
		}
		// Grouping is read after the condition's state, matching Save, so the counter must already
		// be past whatever Load consumed.
		int groupingCount = saveArray[saveArrayCounter++];
		this.grouping = new int[groupingCount];
		for (int k = 0; k < groupingCount; k++)
		{
			this.grouping[k] = saveArray[saveArrayCounter++];
		}
	}

	public override void Activate()
	{
		// An empty or missing second list defaults to the monster's own element. The replaced
		// array is kept, so DeActivate later subtracts over the same pairs.
		if (this._element2 == null || this._element2.Length == 0)
		{
			this._element2 = new int[]
			{
			this._playerMonsterInstance.mData.mElement
			};
		}
		// An explicit icon wins. Otherwise five or more target elements get one shared icon, and a
		// smaller list is keyed on its first element only. A first element outside 1 to 6 leaves
		// iconIndex as it was.
		if (this._iconIndex == IconIndex.NONE)
		{
			if (this._element2.Length >= 5)
			{
				this.iconIndex = IconIndex.ICON096;
			}
			else
			{
				switch (this._element2[0])
				{
					case 1:
						{
							this.iconIndex = IconIndex.ICON047;
							break;
						}
					case 2:
						{
							this.iconIndex = IconIndex.ICON046;
							break;
						}
					case 3:
						{
							this.iconIndex = IconIndex.ICON048;
							break;
						}
					case 4:
						{
							this.iconIndex = IconIndex.ICON049;
							break;
						}
					case 5:
						{
							this.iconIndex = IconIndex.ICON050;
							break;
						}
					case 6:
						{
							this.iconIndex = IconIndex.ICON145;
							break;
						}
				}
			}
		}
		else
		{
			this.iconIndex = this._iconIndex;
		}
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.explodeGem), true);
		// When no shared total exists one is created and initialised. The loop below always writes
		// through the static instance.
		if (Element1AlsoActAsElementTotal.instance == null)
		{
			this.Total = new Element1AlsoActAsElementTotal();
			this.Total.Init();
		}
		// Adds the percent once per pair of element and target. For example, element {1,2} with
		// element2 {3} makes two SetValue calls, for (1,3) and (2,3).
		for (int i = 0; i < this._element.Length; i++)
		{
			for (int j = 0; j < this._element2.Length; j++)
			{
				Element1AlsoActAsElementTotal.instance.SetValue(this._element[i], this._element2[j], this._extraElementPercent, 0);
			}
		}
		if (this._skillOutcome != null)
		{
			for (int i = 0; i < this._skillOutcome.Length; i++)
			{
				if (this._skillOutcome[i] != null)
				{
					this._skillOutcome[i].Activate(null, this._playerMonsterInstance, false);
				}
			}
		}
		// The removal condition is armed after the element totals and outcomes are in place. Its
		// round-end check can then end the status on a later round.
		this.ActivateSkillConditionToRemoveStatus();
        if (_freezeCd)
        {
            _playerMonsterInstance.freezeCDCountDown.SetTrue(this);
        }
	}

	public override void DeActivate()
	{
		// Mirrors Activate with the negated percent, so the shared totals return to their earlier
		// values only if both arrays are unchanged since Activate.
		for (int i = 0; i < this._element.Length; i++)
		{
			for (int j = 0; j < this._element2.Length; j++)
			{
				Element1AlsoActAsElementTotal.instance.SetValue(this._element[i], this._element2[j], -this._extraElementPercent, 0);
			}
		}
		if (this._skillOutcome != null)
		{
			for (int i = 0; i < this._skillOutcome.Length; i++)
			{
				if (this._skillOutcome[i] != null)
				{
					this._skillOutcome[i].DeActivate();
				}
			}
		}
        if (_skillConditionToRemoveStatus != null)
        {
            _skillConditionToRemoveStatus.DeActivate();
        }
		// Unsubscribes the handler that ActivateSkillConditionToRemoveStatus added. Removing a
		// handler that was never added leaves the event unchanged.
		SkillInstance.beforeEndWholeRoundEvent -= this.BeforeEndWholeRoundFunc;
        if (_freezeCd)
        {
            _playerMonsterInstance.freezeCDCountDown.SetFalse(this);
        }
	}

	/// <summary>
	/// Activates the removal condition for this status's monster. It subscribes the round-end check
	/// only when a condition exists.
	/// </summary>
	public void ActivateSkillConditionToRemoveStatus()
	{
		if (this._skillConditionToRemoveStatus != null)
		{
			this._skillConditionToRemoveStatus.Activate(this._playerMonsterInstance, null);
			SkillInstance.beforeEndWholeRoundEvent += this.BeforeEndWholeRoundFunc;
		}
	}

	/// <summary>
	/// Runs before each whole round ends. The status is flagged to end as soon as the removal
	/// condition stops being valid.
	/// </summary>
	private void BeforeEndWholeRoundFunc()
	{
		if (this._skillConditionToRemoveStatus != null)
		{
			this.forceEndStatus = !this._skillConditionToRemoveStatus.IsValid();
		}
	}

	public void AddPower(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem)
	{
	}

	/// <summary>
	/// Layout: 130, monster index, turns left, id, element count and values, target count and
	/// values, percent times 100, configured icon, the removal condition's own data if any, then
	/// grouping count and values.
	/// </summary>
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 130;
		saveArray[saveArrayCounter++] = this._playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = this.turnLeft;
		saveArray[saveArrayCounter++] = this.id;
		saveArray[saveArrayCounter++] = this._element.Length;
		for(int i = 0; i < this._element.Length; i++)
        {
			saveArray[saveArrayCounter++] = this._element[i];
		}
		saveArray[saveArrayCounter++] = this._element2.Length;
		for (int i = 0; i < this._element2.Length; i++)
		{
			saveArray[saveArrayCounter++] = this._element2[i];
		}
		saveArray[saveArrayCounter++] = (int) (this._extraElementPercent * 100f);
		// The configured icon is saved, which may be NONE, not the icon Activate resolved from the
		// elements.
		saveArray[saveArrayCounter++] = (int)this._iconIndex;
		if (this._skillConditionToRemoveStatus != null)
		{
			this._skillConditionToRemoveStatus.Save(saveArray, ref saveArrayCounter);
		}
		saveArray[saveArrayCounter++] = this.grouping.Length;
		for (int i = 0; i < this.grouping.Length; i++)
		{
			saveArray[saveArrayCounter++] = this.grouping[i];
		}
	}
}
