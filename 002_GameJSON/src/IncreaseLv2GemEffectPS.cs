/*
 * Raises the level-2 gem combo factor to at least 0.15 plus _increasePercent.
 */
using UnityEngine;

public class IncreaseLv2GemEffectPS : PartySkill {
	OBDEZA.MFloatParam _e_increasePercent       = new OBDEZA.MFloatParam();

	float _increasePercent
	{
		get{
			return _e_increasePercent.Value;
		}
		set{
			_e_increasePercent.Value = value;
		}
	}

	public IncreaseLv2GemEffectPS(float increasePercent) {
		_increasePercent = increasePercent;
	}

	protected override void _Activate() {
		// Max keeps a larger existing factor; for example, 0.1 gives 0.25, but a factor already at
		// 0.3 stays 0.3.
		Labyrinth.protectedData.lv2GemComboFactor = Mathf.Max(Labyrinth.protectedData.lv2GemComboFactor, 0.15f + _increasePercent);
	}

	public override void DeActivate() {
	}
}
