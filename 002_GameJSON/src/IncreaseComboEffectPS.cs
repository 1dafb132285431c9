/// <summary>
/// Raises the puzzle's combo damage multiplier by _increasePercent by replacing it with a new
/// OBDEZA.MFloatParam; for example, 1.0 plus 0.25 gives 1.25, and each activation adds again.
/// </summary>
public class IncreaseComboEffectPS : PartySkill {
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
	
	public IncreaseComboEffectPS(float increasePercent) {
		_increasePercent = increasePercent;
	}
	
	protected override void _Activate() {
		Puzzle.protectedData.comboDamageMultiplier = new OBDEZA.MFloatParam(Puzzle.protectedData.comboDamageMultiplier.Value + _increasePercent);
	}

	public override void DeActivate() {
	}
}
