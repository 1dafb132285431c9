/*
 * Implements active skills and the player statuses some of them create for a gem-puzzle battle.
 * The gem skills pick gems on the board by element, then call Puzzle.SkillChangeElement to change
 * their element, level or race, and save the game afterwards. The extra-attack and drop-element
 * skills each build a PlayerStatus and hand it to SkillInstance.lab.AddStatus; that status hooks
 * SkillInstance events or the puzzle's drop-chance arrays in Activate and releases them in
 * DeActivate. Both status classes also write themselves into an int save array and rebuild from it
 * with a second constructor that reads the fields in the same order. The hypnosis skill runs a
 * coroutine that applies a status to enemies.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using OBDEZA;
/// <summary>
/// Changes board gems whose element is in a source list to one target element, optionally to level
/// 2 and to a given race, under an optional activation condition.
/// </summary>
public class ChangeElementAndRaceGemAS : ChangeGemElementActiveSkillParent
{
	/// <summary>
	/// Source elements for the change. An entry of 0 means the user's own element at activation. A
	/// first entry of -9 or -10 replaces the whole list with elements found on the board.
	/// </summary>
	private MIntArray _fromElement;

	/// <summary>
	/// Target element. A value of 0 makes Activate change no gems, though it still saves the game.
	/// </summary>
	private MIntParam _e_toElement = new MIntParam(0);

	/// <summary>
	/// Target race. 0 takes the user's race and -1 is passed on as 0 (see Activate).
	/// </summary>
	private MIntParam _e_toRace = new MIntParam(0);

	/// <summary>
	/// Read in Activate and passed to SkillChangeElement as its level flag.
	/// </summary>
	private ManagedBool _e_isToLv2 = new ManagedBool(false);

	/// <summary>
	/// Optional condition. When present, the skill can only be used while it holds. It is checked
	/// only in CheckCanUse.
	/// </summary>
	private SkillCondition _skillCondition;

	private int _toElement
	{
		get
		{
			return this._e_toElement.Value;
		}
		set
		{
			this._e_toElement.Value = value;
		}
	}

	private int _toRace
	{
		get
		{
			return this._e_toRace.Value;
		}
		set
		{
			this._e_toRace.Value = value;
		}
	}

	/// <summary>
	/// Single-element overload. It wraps fromElement in a one-entry array and otherwise sets the
	/// same state as the array overload below.
	/// </summary>
	public ChangeElementAndRaceGemAS(int fromElement, int toElement, int toRace, bool changeToLv2 = false, SkillCondition skillCondition = null)
	{
		this._fromElement = new MIntArray(new int[]
		{
			fromElement
		});
		this._toElement = toElement;
		this._toRace = toRace;
		if (changeToLv2)
		{
			this._e_isToLv2.SetTrue(this);
		}
		else
		{
			this._e_isToLv2.SetFalse(this);
		}
		this._skillCondition = skillCondition;
	}

	public ChangeElementAndRaceGemAS(int[] fromElement, int toElement, int toRace, bool changeToLv2 = false, SkillCondition skillCondition = null)
	{
		this._fromElement = new MIntArray(fromElement);
		this._toElement = toElement;
		this._toRace = toRace;
		if (changeToLv2)
		{
			this._e_isToLv2.SetTrue(this);
		}
		else
		{
			this._e_isToLv2.SetFalse(this);
		}
		this._skillCondition = skillCondition;
	}

	/// <summary>
	/// The condition is activated for the first player monster in the level, not the skill's user,
	/// before its validity is read.
	/// </summary>
	public override bool CheckCanUse()
	{
		if (this._skillCondition != null)
		{
			this._skillCondition.Activate(Labyrinth.LevelPlayerMonster[0]);
			if (!this._skillCondition.IsValid())
			{
				return false;
			}
		}
		// A gem qualifies when it is not locked against skill changes and either its element is in
		// the list or the list holds 0, -9 or -10 anywhere. Any of those values lets every
		// unlocked gem count, because their real elements are only resolved in Activate.
		return this._CheckCanUse((PuzzleGem gem) => !gem.cannotBeChangedBySkill.isTrue && (this._fromElement.IndexOf(gem.element) != -1 || this._fromElement.IndexOf(0) != -1 || this._fromElement.IndexOf(-9) != -1 || this._fromElement.IndexOf(-10) != -1));
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement), true, false);
		// Works on a copy so that resolving 0 entries does not overwrite _fromElement; later
		// activations still see the 0 and re-resolve it.
		MIntArray fromElements = new MIntArray(this._fromElement.ToIntArray());
		for (int i = 0; i < this._fromElement.Length; i++)
		{
			if (this._fromElement[i] == 0)
			{
				fromElements[i] = playerMonster.mData.mElement;
			}
		}
		// Only the first entry is tested for -9 and -10; those values in later slots are not
		// resolved here.
		int firstFromElement = this._fromElement[0];
		if (firstFromElement != -10)
		{
			if (firstFromElement == -9)
			{
				fromElements = MIntArray.ConvertFromIntArray(new ElementGetType(ElementGetType.Type.MOST_X_ELEMENT_ON_BOARD, new int[]
				{
					2
				}, null, false, null).Value);
			}
		}
		else
		{
			fromElements = MIntArray.ConvertFromIntArray(new ElementGetType(ElementGetType.Type.MOST_X_ELEMENT_ON_BOARD, new int[]
			{
				2,
				6
			}, null, false, null).Value);
		}
		// Candidates come from the parent's gem index list, and only those whose current element
		// is in fromElements are kept.
		MIntArray puzzleGemIndex = base.GetPuzzleGemIndex();
		// Sized for the case where every candidate gem matches; only the first gemsToChangeCount
		// entries are filled, and gemsToChangeCount is passed on as the count.
		MIntArray gemsToChange = new MIntArray(puzzleGemIndex.Length);
		int gemsToChangeCount = 0;
		for (int j = 0; j < puzzleGemIndex.Length; j++)
		{
			if (fromElements.IndexOf(Puzzle.instance.puzzleGems[puzzleGemIndex[j]].element) != -1)
			{
				gemsToChange[gemsToChangeCount++] = puzzleGemIndex[j];
			}
		}
		// Example: with _toRace 0 and a user of race 3, gems get race 3. With _toRace -1 they get
		// race 0. Any other value is used as is.
		int targetRace = this._toRace;
		if (targetRace == 0)
		{
			targetRace = playerMonster.mData.race;
		}
		if (targetRace == -1)
		{
			targetRace = 0;
		}
		if (this._toElement != 0)
		{
			Puzzle.SkillChangeElement(gemsToChange, new MIntParam(this._toElement), new MBoolParam(this._e_isToLv2.isTrue), gemsToChangeCount, 4, true, true, targetRace, false);
		}
		RestoreGameplay.SaveGame(false);
	}
}
/// <summary>
/// Active skill that adds a status giving extra attacks to the highest-aim monster of the listed
/// races for a number of turns.
/// </summary>
public class OneMaxAttackMultipleTimeForRaceAS : PlayerStatusActiveSkill
{
	private int[] _race;

	private float _damagePercent;

	private int _extraAttackElement;

	private int _attackCount;

	/// <summary>
	/// Public so that the status's save-restore constructor can copy these conditions back from the
	/// skill definition, because they are not written to the save array.
	/// </summary>
	public SkillCondition[] _skillConditionToDisableThis;

	public OneMaxAttackMultipleTimeForRaceAS(int id, int[] race, float damagePercent, int numOfTurn, int extraAttackCount, int extraAttackElement = 0, SkillCondition[] skillConditionToDisableThis = null)
	{
		this._numOfTurn = numOfTurn;
		this._id = id;
		this._race = race;
		// _race must have at least one entry. With two or more, only the first two are compared. A
		// lone race 4, or a first pair that both lie in {4, 1}, sets the grouping to {297};
		// otherwise the grouping is not set here.
		if (this._race.Length == 1)
		{
			if (this._race[0] == 4)
			{
				this._grouping = new int[]
				{
					297
				};
			}
		}
		else if ((this._race[0] == 4 || this._race[0] == 1) && (this._race[1] == 4 || this._race[1] == 1))
		{
			this._grouping = new int[]
			{
				297
			};
		}
		this._damagePercent = damagePercent;
		this._skillConditionToDisableThis = skillConditionToDisableThis;
		this._extraAttackElement = extraAttackElement;
		this._attackCount = extraAttackCount;
	}

	public override void Activate(PlayerMonsterInstance playerMonsterInstance)
	{
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill), true, false);
		SkillInstance.lab.AddStatus(new OneMaxAttackMultipleTimeForRaceStatus(this._id, playerMonsterInstance, this._race, this._damagePercent, this._numOfTurn, this._attackCount, this._extraAttackElement, this._skillConditionToDisableThis), true);
	}
}
/// <summary>
/// Each round it picks a monster on the player attack event, gives it extra attacks, and takes them
/// back before the round ends.
/// </summary>
public class OneMaxAttackMultipleTimeForRaceStatus : PlayerStatus
{
	private int[] _race;

	private float _damagePercent;

	private int _attackCount;

	private SkillCondition[] _skillConditionToDisableThis;

	private int _extraAttackElement;

	/// <summary>
	/// Index into Labyrinth.LevelPlayerMonster of the monster given extra attacks this round, or -1
	/// when none is given.
	/// </summary>
	private int _targetIndex;

	public OneMaxAttackMultipleTimeForRaceStatus(int id, PlayerMonsterInstance playerMonsterInstance, int[] race, float damagePercent, int numOfTurn, int attackCount, int extraAttackElement = 0, SkillCondition[] skillConditionToDisableThis = null)
	{
		this._playerMonsterInstance = playerMonsterInstance;
		this.turnLeft = numOfTurn;
		this.id = id;
		this._damagePercent = damagePercent;
		this._race = race;
		this._skillConditionToDisableThis = skillConditionToDisableThis;
		this._extraAttackElement = extraAttackElement;
		this._attackCount = attackCount;
		this._targetIndex = -1;
	}

	/// <summary>
	/// Reads the layout written by Save, starting at the player index one slot after the 112 tag.
	/// The conditions come from the skill definition for this id, or from the first matching child
	/// of a multi-skill with that id. If neither is found, they stay null and the status never ends
	/// early.
	/// </summary>
	public OneMaxAttackMultipleTimeForRaceStatus(int[] saveArray, ref int saveArrayCounter)
	{
		this._playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		this.turnLeft = saveArray[saveArrayCounter++];
		this.id = saveArray[saveArrayCounter++];
		// Save stored the percent times 100 as an int, so only two decimals survive. For example,
		// 1.5 is stored as 150 and read back as 1.5, and 0.333 comes back as 0.33.
		this._damagePercent = (float)saveArray[saveArrayCounter++] / 100f;
		this._race = new int[saveArray[saveArrayCounter++]];
		for (int i = 0; i < this._race.Length; i++)
		{
			this._race[i] = saveArray[saveArrayCounter++];
		}
		this._extraAttackElement = saveArray[saveArrayCounter++];
		this._attackCount = saveArray[saveArrayCounter++];
		OneMaxAttackMultipleTimeForRaceAS oneMaxAttackMultipleTimeForRaceAS = ActiveSkill.SkillInit(this.id) as OneMaxAttackMultipleTimeForRaceAS;
		if (oneMaxAttackMultipleTimeForRaceAS == null)
		{
			MultiActiveSkillParent multiActiveSkillParent = ActiveSkill.SkillInit(this.id) as MultiActiveSkillParent;
			if (multiActiveSkillParent != null)
			{
				for (int j = 0; j < multiActiveSkillParent._activeSkillArray.Length; j++)
				{
					oneMaxAttackMultipleTimeForRaceAS = (multiActiveSkillParent._activeSkillArray[j] as OneMaxAttackMultipleTimeForRaceAS);
					if (oneMaxAttackMultipleTimeForRaceAS != null)
					{
						break;
					}
				}
			}
		}
		if (oneMaxAttackMultipleTimeForRaceAS != null)
		{
			this._skillConditionToDisableThis = oneMaxAttackMultipleTimeForRaceAS._skillConditionToDisableThis;
		}
		this._targetIndex = -1;
	}

	public override void Activate()
	{
		// Clears any earlier end request, so a status restored or re-activated starts live.
		this.forceEndStatus = false;
		if (this._race.Length == 1 && this._race[0] == 4)
		{
			this.iconIndex = IconIndex.ICON127;
			this.grouping = new int[]
			{
				297
			};
		}
		if (this._skillConditionToDisableThis != null)
		{
			for (int i = 0; i < this._skillConditionToDisableThis.Length; i++)
			{
				this._skillConditionToDisableThis[i].Activate(this._playerMonsterInstance);
			}
		}
		if (this._skillConditionToDisableThis != null)
		{
			for (int j = 0; j < this._skillConditionToDisableThis.Length; j++)
			{
				this._skillConditionToDisableThis[j].Activate(this._playerMonsterInstance);
			}
		}
		// The two handlers pair up each round: PerformPlayerAttack2Func grants the extra attacks,
		// and BeforeEndRoundCheck removes them. DeActivate must unsubscribe both.
		SkillInstance.performPlayerAttack2Event += new VoidDelegate(this.PerformPlayerAttack2Func);
		SkillInstance.beforeEndWholeRoundEvent += new VoidDelegate(this.BeforeEndRoundCheck);
	}

	/// <summary>
	/// Conditions are only judged on rounds where the board was moved. Any one invalid condition
	/// ends the status. The extra attacks are removed every round whether or not the status ends.
	/// </summary>
	private void BeforeEndRoundCheck()
	{
		if (this._skillConditionToDisableThis != null && Puzzle.protectedData.haveMoved)
		{
			for (int i = 0; i < this._skillConditionToDisableThis.Length; i++)
			{
				if (!this._skillConditionToDisableThis[i].IsValid())
				{
					this.forceEndStatus = true;
					break;
				}
			}
		}
		this.DeActiveExtraAttack();
		this._targetIndex = -1;
	}

	public override void DeActivate()
	{
		if (this._skillConditionToDisableThis != null)
		{
			for (int i = 0; i < this._skillConditionToDisableThis.Length; i++)
			{
				this._skillConditionToDisableThis[i].DeActivate();
			}
		}
		SkillInstance.performPlayerAttack2Event -= new VoidDelegate(this.PerformPlayerAttack2Func);
		SkillInstance.beforeEndWholeRoundEvent -= new VoidDelegate(this.BeforeEndRoundCheck);
	}

	/// <summary>
	/// Picks the monster with the strictly highest aim power among those of any listed race.
	/// Example: aims 100 (race matches), 150 (no match) and 120 (matches) give index 2. Ties keep
	/// the earlier monster, and a monster whose aim power is 0 or below is never chosen.
	/// </summary>
	private void PerformPlayerAttack2Func()
	{
		float highestAimPower = 0f;
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			for (int j = 0; j < this._race.Length; j++)
			{
				if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(this._race[j]))
				{
					if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > highestAimPower)
					{
						highestAimPower = Labyrinth.LevelPlayerMonster[i].mData.mAimPower;
						this._targetIndex = i;
					}
					// Stops at the first matching race so each monster is compared once.
					break;
				}
			}
		}
		if (this._targetIndex != -1)
		{
			AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage), true, false);
			this.ActiveExtraAttack();
		}
	}

	/// <summary>
	/// Adds _attackCount entries of ExtraAttackData to the chosen monster. An element of 0 means
	/// the target monster's own element.
	/// </summary>
	private void ActiveExtraAttack()
	{
		if (this._targetIndex != -1 && Labyrinth.LevelPlayerMonster[this._targetIndex] != null)
		{
			Labyrinth.LevelPlayerMonster[this._targetIndex].haveExtraAttack.SetTrue(this);
			SkillInstance.DisplayPlayerFaceHint(Labyrinth.LevelPlayerMonster[this._targetIndex], null);
			for (int i = 0; i < this._attackCount; i++)
			{
				int mElement = (this._extraAttackElement == 0) ? Labyrinth.LevelPlayerMonster[this._targetIndex].mData.mElement : this._extraAttackElement;
				Labyrinth.LevelPlayerMonster[this._targetIndex].extraAttackElement.Add(new ExtraAttackData(mElement, this._damagePercent, true, false, -1));
			}
		}
	}

	/// <summary>
	/// Mirrors ActiveExtraAttack. It builds the same element, percent and flags so that each Remove
	/// call can match one entry added there, and it uses the same count.
	/// </summary>
	private void DeActiveExtraAttack()
	{
		if (this._targetIndex != -1 && Labyrinth.LevelPlayerMonster[this._targetIndex] != null)
		{
			SkillInstance.UnDisplayPlayerFaceHint(Labyrinth.LevelPlayerMonster[this._targetIndex], null);
			Labyrinth.LevelPlayerMonster[this._targetIndex].haveExtraAttack.SetFalse(this);
			for (int i = 0; i < this._attackCount; i++)
			{
				int mElement = (this._extraAttackElement == 0) ? Labyrinth.LevelPlayerMonster[this._targetIndex].mData.mElement : this._extraAttackElement;
				Labyrinth.LevelPlayerMonster[this._targetIndex].extraAttackElement.Remove(new ExtraAttackData(mElement, this._damagePercent, true, false, -1));
			}
		}
	}

	/// <summary>
	/// Layout: tag 112, player index, turns left, id, percent times 100, race count, the races,
	/// extra element, attack count. The loading constructor must read the fields in exactly this
	/// order.
	/// </summary>
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 112;
		saveArray[saveArrayCounter++] = this._playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = this.turnLeft;
		saveArray[saveArrayCounter++] = this.id;
		saveArray[saveArrayCounter++] = (int)(this._damagePercent * 100f);
		saveArray[saveArrayCounter++] = this._race.Length;
		for (int i = 0; i < this._race.Length; i++)
		{
			saveArray[saveArrayCounter++] = this._race[i];
		}
		saveArray[saveArrayCounter++] = this._extraAttackElement;
		saveArray[saveArrayCounter++] = this._attackCount;
	}
}
/// <summary>
/// Active skill that adds a status rewriting the drop-chance arrays, so that one element drops as
/// another element, or spread across several.
/// </summary>
public class ChangeDropElement1ToDropElement2AS : PlayerStatusActiveSkill
{
	private int _element1;

	private int _element2;

	private int[] _elements2;

	/// <summary>
	/// Public so that the status's restore constructor can copy this field and the next three
	/// fields from the skill definition.
	/// </summary>
	public SkillCondition skillConditionForSO;

	public SkillOutcome skillOutcome;

	public SkillCondition _skillConditionToRemoveStatus;

	public SkillCondition _skillConditionToActivate;

	public ChangeDropElement1ToDropElement2AS(int element1, int element2, int numOfTurn, int id, int[] grouping = null, SkillCondition skillCondition = null, SkillOutcome skillOutcome = null, SkillCondition skillConditionToRemoveStatus = null, SkillCondition skillConditionToActivate = null, int[] multipleElement2 = null)
	{
		this._skillConditionToActivate = skillConditionToActivate;
		this._skillConditionToRemoveStatus = skillConditionToRemoveStatus;
		this._element1 = element1;
		this._element2 = element2;
		// A null list becomes empty. Then _element2 alone is the target.
		this._elements2 = (multipleElement2 ?? new int[0]);
		this._numOfTurn = numOfTurn;
		this._id = id;
		// With no grouping given, it defaults to {12}.
		if (grouping == null)
		{
			this._grouping = new int[]
			{
				12
			};
		}
		else
		{
			this._grouping = grouping;
		}
		this.skillConditionForSO = skillCondition;
		this.skillOutcome = skillOutcome;
	}

	public override bool CheckCanUse()
	{
		// Usable only when the base check passes, the DropHeartToDropOtherOnOffAS toggle is off, a
		// target exists (a non-empty list or a non-zero _element2), and the source and target
		// differ. That last test compares the raw values before 0 is resolved to the user's
		// element.
		return base.CheckCanUse() && !OnOffActiveSkill.Contains(OnOffActiveSkill.OnOffASGroup.DropHeartToDropOtherOnOffAS) && ((this._elements2.Length != 0 || this._element2 != 0) && this._element1 != this._element2);
	}

	public override void Activate(PlayerMonsterInstance playerMonsterInstance)
	{
		if (this._skillConditionToActivate != null)
		{
			this._skillConditionToActivate.Activate(playerMonsterInstance);
		}
		// When an activation condition exists and is invalid, the skill does nothing: no sound and
		// no status.
		if (this._skillConditionToActivate == null || this._skillConditionToActivate.IsValid())
		{
			AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill), true, false);
			SkillInstance.lab.AddStatus(new ChangeDropElement1ToDropElement2Status(playerMonsterInstance, this._element1, this._element2, this._numOfTurn, this._id, (int[])this._grouping, this.skillConditionForSO, this.skillOutcome, this._skillConditionToRemoveStatus, this._elements2), true);
		}
	}
}
/// <summary>
/// While active, it rewrites every drop-chance array passed through Puzzle's drop-chance hook and
/// restores the saved copy on deactivation.
/// </summary>
public class ChangeDropElement1ToDropElement2Status : PlayerStatus
{
	private int _element1;

	private int _element2;

	private int[] _elements2;

	private int[] _grouping;

	private ChangeDropChanceObject changeDropChanceObject;

	/// <summary>
	/// Copy of the drop-chance array as it was before ActivateDelegate rewrote it.
	/// DeactivateDelegate puts it back, so ActivateDelegate must have run first.
	/// </summary>
	private int[] canOnlyDropThisElement;

	private SkillCondition skillConditionForSO;

	private SkillOutcome skillOutcome;

	private SkillCondition _skillConditionToRemoveStatus;

	private bool toMultipleElement;

	/// <summary>
	/// Indexed by the source element in Activate, so _element1 must lie between 0 and 6 once
	/// resolved.
	/// </summary>
	private IconIndex[] iconIndexRef = new IconIndex[]
	{
		IconIndex.NONE,
		IconIndex.ICON111,
		IconIndex.ICON107,
		IconIndex.ICON108,
		IconIndex.ICON109,
		IconIndex.ICON110,
		IconIndex.ICON021
	};

	public ChangeDropElement1ToDropElement2Status(PlayerMonsterInstance playerMonsterInstance, int element1, int element2, int numOfTurn, int id, int[] grouping, SkillCondition skillCondition, SkillOutcome skillOutcome, SkillCondition skillConditionToRemoveStatus, int[] multipleElement2)
	{
		this._skillConditionToRemoveStatus = skillConditionToRemoveStatus;
		this._playerMonsterInstance = playerMonsterInstance;
		this._element1 = element1;
		this._element2 = element2;
		this._elements2 = multipleElement2;
		this.turnLeft = numOfTurn;
		this.id = id;
		this._grouping = grouping;
		this.skillConditionForSO = skillCondition;
		this.skillOutcome = skillOutcome;
	}

	/// <summary>
	/// Reads the layout written by Save, starting one slot after the 113 tag. The three conditions
	/// and the outcome are not saved and are restored from the skill definition with this id, as in
	/// the extra-attack status.
	/// </summary>
	public ChangeDropElement1ToDropElement2Status(int[] saveArray, ref int saveArrayCounter)
	{
		this._playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		this._element1 = saveArray[saveArrayCounter++];
		this._element2 = saveArray[saveArrayCounter++];
		this.turnLeft = saveArray[saveArrayCounter++];
		this.id = saveArray[saveArrayCounter++];
		this._grouping = new int[saveArray[saveArrayCounter++]];
		for (int i = 0; i < this._grouping.Length; i++)
		{
			this._grouping[i] = saveArray[saveArrayCounter++];
		}
		this._elements2 = new int[saveArray[saveArrayCounter++]];
		for (int j = 0; j < this._elements2.Length; j++)
		{
			this._elements2[j] = saveArray[saveArrayCounter++];
		}
		ChangeDropElement1ToDropElement2AS changeDropElement1ToDropElement2AS = ActiveSkill.SkillInit(this.id) as ChangeDropElement1ToDropElement2AS;
		if (changeDropElement1ToDropElement2AS == null)
		{
			MultiActiveSkillParent multiActiveSkillParent = ActiveSkill.SkillInit(this.id) as MultiActiveSkillParent;
			if (multiActiveSkillParent != null)
			{
				for (int k = 0; k < multiActiveSkillParent._activeSkillArray.Length; k++)
				{
					changeDropElement1ToDropElement2AS = (multiActiveSkillParent._activeSkillArray[k] as ChangeDropElement1ToDropElement2AS);
					if (changeDropElement1ToDropElement2AS != null)
					{
						break;
					}
				}
			}
		}
		if (changeDropElement1ToDropElement2AS != null)
		{
			this.skillConditionForSO = changeDropElement1ToDropElement2AS.skillConditionForSO;
			this.skillOutcome = changeDropElement1ToDropElement2AS.skillOutcome;
			this._skillConditionToRemoveStatus = changeDropElement1ToDropElement2AS._skillConditionToRemoveStatus;
		}
	}

	public override void Activate()
	{
		// Resolves 0 to the user's element and stores it, so a later Save writes the resolved
		// element.
		if (this._element1 == 0)
		{
			this._element1 = this._playerMonsterInstance.mData.mElement;
		}
		// A one-entry list is treated as a single target. Only two or more entries use the
		// spreading path in ActivateDelegate.
		if (this._elements2.Length == 1)
		{
			this._element2 = this._elements2[0];
		}
		this.toMultipleElement = (this._elements2.Length > 1);
		this.iconIndex = this.iconIndexRef[this._element1];
		this.grouping = this._grouping;
		SkillInstance.beforeEndWholeRoundEvent += new VoidDelegate(this.BeforeEndWholeRoundFunc);
		if (this._skillConditionToRemoveStatus != null)
		{
			this._skillConditionToRemoveStatus.Activate(this._playerMonsterInstance);
		}
		if (this.skillOutcome != null)
		{
			this.skillOutcome.Activate(this.skillConditionForSO, this._playerMonsterInstance, false);
		}
		// Registers both delegates and keeps the returned object, which DeActivate hands back to
		// unregister them.
		this.changeDropChanceObject = Puzzle.ActivateChangeDropChanceSkill(new VoidDelegateRefIntArrayInt(this.ActivateDelegate), new VoidDelegateRefIntArrayInt(this.DeactivateDelegate), 1);
	}

	/// <summary>
	/// Re-evaluated every round, so the flag can also be set back to false while the condition
	/// holds.
	/// </summary>
	private void BeforeEndWholeRoundFunc()
	{
		if (this._skillConditionToRemoveStatus != null)
		{
			this.forceEndStatus = !this._skillConditionToRemoveStatus.IsValid();
		}
	}

	public override void DeActivate()
	{
		SkillInstance.beforeEndWholeRoundEvent -= new VoidDelegate(this.BeforeEndWholeRoundFunc);
		Puzzle.DeActivateChangeDropChanceSkill(this.changeDropChanceObject);
		if (this.skillOutcome != null)
		{
			this.skillOutcome.DeActivate();
		}
	}

	private void DeactivateDelegate(ref int[] chanceArray, int col)
	{
		chanceArray = (int[])this.canOnlyDropThisElement.Clone();
	}

	/// <summary>
	/// Single target: each slot holding _element1 becomes _element2, and the array length is
	/// unchanged.
	/// </summary>
	private void ActivateDelegate(ref int[] chanceArray, int col)
	{
		this.canOnlyDropThisElement = (int[])chanceArray.Clone();
		if (!this.toMultipleElement)
		{
			for (int i = 0; i < chanceArray.Length; i++)
			{
				if (chanceArray[i] == this._element1)
				{
					chanceArray[i] = this._element2;
				}
			}
		}
		else
		{
			// Several targets: the array is repeated until the number of source slots divides
			// evenly by the target count, so each target gets the same share.
			int element1Count = 0;
			for (int j = 0; j < chanceArray.Length; j++)
			{
				if (chanceArray[j] == this._element1)
				{
					element1Count++;
				}
			}
			// Example: [1,2,1,3] with source 1 and targets [4,5,6] has 2 source slots. Copies are
			// added until 6 slots exist (6 mod 3 is 0), giving length 12 and the result
			// [4,2,5,3,6,2,4,3,5,2,6,3]. With no source slots the loop is skipped and only the
			// length check remains.
			List<int> chances = chanceArray.ToList<int>();
			int k = element1Count;
			while (k % this._elements2.Length != 0)
			{
				chances.AddRange(chanceArray);
				k += element1Count;
			}
			List<int> element1Slots = new List<int>();
			int l = 0;
			int nextTarget = 0;
			while (l < chances.Count)
			{
				// nextTarget carries over between copies instead of restarting, which is what spreads
				// the targets evenly across the repeated array.
				nextTarget %= this._elements2.Length;
				if (chances[l] == this._element1)
				{
					chances[l] = this._elements2[nextTarget];
					element1Slots.Add(l);
					nextTarget++;
				}
				l++;
			}
			chanceArray = chances.ToArray();
			Debug.LogError("Element1 Chance Array Length: " + element1Slots.Count.ToString() + "; Average bucket: " + (float)element1Slots.Count / (float)this._elements2.Length);
		}
	}

	/// <summary>
	/// Layout: tag 113, player index, source, target, turns left, id, grouping count and entries,
	/// target list count and entries. The loading constructor reads these in the same order.
	/// </summary>
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 113;
		saveArray[saveArrayCounter++] = this._playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = this._element1;
		saveArray[saveArrayCounter++] = this._element2;
		saveArray[saveArrayCounter++] = this.turnLeft;
		saveArray[saveArrayCounter++] = this.id;
		saveArray[saveArrayCounter++] = this._grouping.Length;
		for (int i = 0; i < this._grouping.Length; i++)
		{
			saveArray[saveArrayCounter++] = this._grouping[i];
		}
		saveArray[saveArrayCounter++] = this._elements2.Length;
		for (int j = 0; j < this._elements2.Length; j++)
		{
			saveArray[saveArrayCounter++] = this._elements2[j];
		}
	}
}
/// <summary>
/// Raises level-1 gems of chosen elements to level 2 in their own element, optionally setting a
/// race when a condition allows it.
/// </summary>
public class ChangePuzzleLvAndRaceGemActiveSkill : ChangeGemElementActiveSkillParent
{
	private MIntParam[] mChangeElement;

	private MIntParam mToRace = new MIntParam(0);

	/// <summary>
	/// When set and invalid at activation, gems are still raised but get race 0.
	/// </summary>
	private SkillCondition skillConditionToChangeToRace;

	private int[] changeElement
	{
		get
		{
			return ArrayLib.ToIntArray(this.mChangeElement);
		}
		set
		{
			this.mChangeElement = ArrayLib.ToMHMIntParamArray(value);
		}
	}

	private int toRace
	{
		get
		{
			return this.mToRace.Value;
		}
		set
		{
			this.mToRace.Value = value;
		}
	}

	public ChangePuzzleLvAndRaceGemActiveSkill(int[] changeElement, int toRace, SkillCondition skillConditionToChangeToRace = null)
	{
		this.changeElement = changeElement;
		this.toRace = toRace;
		this.skillConditionToChangeToRace = skillConditionToChangeToRace;
	}

	public override bool CheckCanUse()
	{
		// A gem qualifies only at level 1, and when the element list is empty, starts with 0, or
		// contains its element.
		return this._CheckCanUse((PuzzleGem gem) => (this.changeElement.Length == 0 || this.changeElement[0] == 0 || this.changeElement.Contains(gem.element)) && gem.gemLv == 1);
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		// The replacement is written back into the field, so later activations use the element of
		// whoever used it first.
		if (this.changeElement.Length == 0 || this.changeElement[0] == 0)
		{
			this.changeElement = new int[]
			{
				playerMonster.mData.mElement
			};
		}
		bool raceConditionMet = true;
		if (this.skillConditionToChangeToRace != null)
		{
			this.skillConditionToChangeToRace.Activate(playerMonster);
			raceConditionMet = this.skillConditionToChangeToRace.IsValid();
		}
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement), true, false);
		MIntArray puzzleGemIndex = base.GetPuzzleGemIndex();
		MIntArray gemsToChange = new MIntArray(puzzleGemIndex.Length);
		// Each element gets its own pass. The index array is reused, and gemCount tells
		// SkillChangeElement how many entries are current for this pass.
		for (int i = 0; i < this.changeElement.Length; i++)
		{
			int gemCount = 0;
			for (int j = 0; j < puzzleGemIndex.Length; j++)
			{
				if (this.changeElement[i] == Puzzle.instance.puzzleGems[puzzleGemIndex[j]].element && Puzzle.instance.puzzleGems[puzzleGemIndex[j]].gemLv == 1)
				{
					gemsToChange[gemCount++] = puzzleGemIndex[j];
				}
			}
			if (this.toRace != 0 && raceConditionMet)
			{
				// The gem's own element is passed as the target, so only its level and race
				// change.
				Puzzle.SkillChangeElement(gemsToChange, new MIntParam(this.changeElement[i]), new MBoolParam(true), gemCount, 4, true, true, this.toRace, false);
			}
			else
			{
				Puzzle.SkillChangeElement(gemsToChange, new MIntParam(this.changeElement[i]), new MBoolParam(true), gemCount, 4, true, true, 0, false);
			}
		}
		RestoreGameplay.SaveGame(false);
	}
}
/// <summary>
/// Enemy skill that puts a hypnosis status on all enemies through a coroutine.
/// </summary>
public class HypnosisEnemyASV2 : EnemyStatusActiveSkill
{
	private bool willWakeUp;

	private int _changeToElement;

	private bool _useEffect;

	public SkillOutcome extraSO;

	private bool _willWakeUpByDropGemAttack;

	public HypnosisEnemyASV2(int numOfTurn, int id, bool willWakeUp = true, bool willWakeUpByDropGemAttack = false, bool useEffect = true, SkillOutcome extraSkillOutcome = null)
	{
		// The grouping is fixed to {2} whatever the arguments.
		this._grouping = new int[]
		{
			2
		};
		this._numOfTurn = numOfTurn;
		this._id = id;
		this._useEffect = useEffect;
		this.willWakeUp = willWakeUp;
		this._willWakeUpByDropGemAttack = willWakeUpByDropGemAttack;
		this.extraSO = extraSkillOutcome;
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		// The skill object is not a MonoBehaviour, so the coroutine runs on ActiveSkillControl's
		// instance.
		ActiveSkillControl.instance.StartCoroutine(this._DisplayClock(playerMonster));
	}

	/// <summary>
	/// Buttons are disabled for the 0.1 second wait. StartCoroutine returns without waiting, so
	/// they are enabled again while AddToAll is still applying the status.
	/// </summary>
	private IEnumerator _DisplayClock(PlayerMonsterInstance playerMonster)
	{
		GUILibObject.DisableGUIButton();
		yield return new WaitForSeconds(0.1f);
		GUILibObject.currentGUILayer = -10;
		ActiveSkillControl.instance.StartCoroutine(EnemyStatus.AddToAll(0.25f, new HypnosisStatusV2(playerMonster, this._numOfTurn, this._id, this.willWakeUp, this._willWakeUpByDropGemAttack, this._useEffect, this.extraSO), null));
		GUILibObject.EnableGUIButton();
		yield break;
	}
}
