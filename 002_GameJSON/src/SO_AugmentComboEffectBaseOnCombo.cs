/*
 * Adds combo damage bonuses in one of two ways. The array constructor builds a per-combo-count
 * bonus table; _Activate merges it into Puzzle.instance.extraComboMultiplier and _DeActivate
 * subtracts it back out. The other constructor adds flat amounts to the combo damage and heart
 * multipliers through AddPercent, timed by three events. Finger up adds the bonus when
 * first-detect combos count. The moment before new gems fall either removes it (first detect only)
 * or adds it (drop combos only). The end of a moved round removes it. _isPercentAdded keeps adds
 * and removes paired.
 */
using System;

public class SO_AugmentComboEffectBaseOnCombo : SkillOutcome
{
	private readonly float _otherElementAugmentPercent;

	private readonly float _heartAugmentPercent;

	/// <summary>
	/// Null unless the array constructor was used, in which case it holds cumulative bonuses.
	/// </summary>
	private OBDEZA.MFloatArray _augmentComboPercentBasedOnCombo;

	protected bool _isPercentAdded;

	private readonly bool _isCountFirstDetect;

	private readonly bool _isCountDropCombo;

	public SO_AugmentComboEffectBaseOnCombo(float otherElementAugmentPercent, float heartAugmentPercent = 0f, bool isCountFirstDetect = true, bool isCountDropCombo = true)
	{
		_otherElementAugmentPercent = otherElementAugmentPercent;
		_heartAugmentPercent = heartAugmentPercent;
		_isCountFirstDetect = isCountFirstDetect;
		_isCountDropCombo = isCountDropCombo;
	}

	/// <summary>
	/// This constructor leaves both count flags false, so no timing events are hooked and only the
	/// table applies.
	/// </summary>
	public SO_AugmentComboEffectBaseOnCombo(float[] augmentComboPercentBasedOnCombo)
	{
		// Turns the per-step bonuses into running totals, writing back into the caller's array:
		// 0.1, 0.2, 0.3 becomes 0.1, 0.3, 0.6.
		for (int i = 1; i < augmentComboPercentBasedOnCombo.Length; i++)
		{
			augmentComboPercentBasedOnCombo[i] += augmentComboPercentBasedOnCombo[i - 1];
		}
		_augmentComboPercentBasedOnCombo = new OBDEZA.MFloatArray(augmentComboPercentBasedOnCombo);
	}

	protected override void _Activate()
	{
		if (_augmentComboPercentBasedOnCombo != null)
		{
			// With no table yet, a copy of this one is installed.
			if (Puzzle.instance.extraComboMultiplier == null)
			{
				Puzzle.instance.extraComboMultiplier = new OBDEZA.MFloatArray(_augmentComboPercentBasedOnCombo.Length);
				OBDEZA.MFloatArray.Copy(_augmentComboPercentBasedOnCombo, Puzzle.instance.extraComboMultiplier, _augmentComboPercentBasedOnCombo.Length);
			}
			else if (Puzzle.instance.extraComboMultiplier.Length >= _augmentComboPercentBasedOnCombo.Length)
			{
				// If the existing table is at least as long, this table is added to its first
				// entries.
				for (int i = 0; i < _augmentComboPercentBasedOnCombo.Length; i++)
				{
					Puzzle.instance.extraComboMultiplier[i] += _augmentComboPercentBasedOnCombo[i];
				}
			}
			else
			{
				// If the existing table is shorter, a new table of this length is seeded with this
				// one and the existing entries are added to its front, so no entry is lost.
				OBDEZA.MFloatArray mFloatArray = new OBDEZA.MFloatArray(_augmentComboPercentBasedOnCombo.Length);
				OBDEZA.MFloatArray.Copy(_augmentComboPercentBasedOnCombo, mFloatArray, mFloatArray.Length);
				for (int j = 0; j < Puzzle.instance.extraComboMultiplier.Length; j++)
				{
					mFloatArray[j] += Puzzle.instance.extraComboMultiplier[j];
				}
				Puzzle.instance.extraComboMultiplier = mFloatArray;
			}
		}
		if (_isCountFirstDetect || _isCountDropCombo)
		{
			SkillInstance.fingerUpEvent = (VoidDelegate)Delegate.Combine(SkillInstance.fingerUpEvent, new VoidDelegate(FingerUpFunc));
			SkillInstance.eventCalledBeforeNewGemMoveDown = (VoidDelegate)Delegate.Combine(SkillInstance.eventCalledBeforeNewGemMoveDown, new VoidDelegate(FirstGemMoveDownFunc));
			SkillInstance.endWholeRoundEvent = (VoidDelegate)Delegate.Combine(SkillInstance.endWholeRoundEvent, new VoidDelegate(EndWholeRoundFunc));
		}
	}

	protected override void _DeActivate()
	{
		if (_augmentComboPercentBasedOnCombo != null)
		{
			// Subtracting from the first entries undoes either merge path.
			for (int i = 0; i < _augmentComboPercentBasedOnCombo.Length; i++)
			{
				Puzzle.instance.extraComboMultiplier[i] -= _augmentComboPercentBasedOnCombo[i];
			}
		}
		SkillInstance.fingerUpEvent = (VoidDelegate)Delegate.Remove(SkillInstance.fingerUpEvent, new VoidDelegate(FingerUpFunc));
		SkillInstance.eventCalledBeforeNewGemMoveDown = (VoidDelegate)Delegate.Remove(SkillInstance.eventCalledBeforeNewGemMoveDown, new VoidDelegate(FirstGemMoveDownFunc));
		SkillInstance.endWholeRoundEvent = (VoidDelegate)Delegate.Remove(SkillInstance.endWholeRoundEvent, new VoidDelegate(EndWholeRoundFunc));
		// A bonus still applied when the outcome ends is taken back, so the multipliers return to
		// their base.
		if (_isPercentAdded)
		{
			RemovePercent();
		}
	}

	protected void FingerUpFunc()
	{
		if (_isCountFirstDetect)
		{
			AddPercent();
		}
	}

	protected void FirstGemMoveDownFunc()
	{
		// With first detect only, the bonus added at finger up is dropped as the first new gems
		// fall, so only the initial combos get it. With drop combos counted, it stays until the
		// round ends.
		if (_isPercentAdded)
		{
			if (!_isCountDropCombo)
			{
				RemovePercent();
			}
		}
		else if (_isCountDropCombo)
		{
			// With drop combos only, the bonus starts when new gems begin falling.
			AddPercent();
		}
	}

	protected void EndWholeRoundFunc()
	{
		// Only rounds with a move clear the bonus.
		if (Puzzle.protectedData.haveMoved && _isPercentAdded)
		{
			RemovePercent();
		}
	}

	protected void AddPercent()
	{
		Puzzle.protectedData.comboDamageMultiplier = new OBDEZA.MFloatParam(Puzzle.protectedData.comboDamageMultiplier.Value + _otherElementAugmentPercent);
		Puzzle.protectedData.comboHeartMultiplier += _heartAugmentPercent;
		_isPercentAdded = true;
	}

	protected void RemovePercent()
	{
		Puzzle.protectedData.comboDamageMultiplier = new OBDEZA.MFloatParam(Puzzle.protectedData.comboDamageMultiplier.Value - _otherElementAugmentPercent);
		Puzzle.protectedData.comboHeartMultiplier -= _heartAugmentPercent;
		_isPercentAdded = false;
	}
}
