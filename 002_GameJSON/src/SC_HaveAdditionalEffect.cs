/// <summary>
/// Valid while the player status icon slot at index carries an additional effect (the effect
/// attached with Labyrinth.AddAdditionalEffectToStatusIcon). isReverse negates; displayHint shows
/// the face hint while valid.
/// </summary>
public class SC_HaveAdditionalEffect : SkillCondition
{
	readonly int _index;
	readonly bool _isReverse;
	readonly bool _displayHint;

	public SC_HaveAdditionalEffect(int index, bool isReverse = false, bool displayHint = false)
	{
		_index = index;
		_isReverse = isReverse;
		_displayHint = displayHint;
	}

	protected override void _Activate()
	{
		if (_displayHint)
		{
			InitFaceHintEvent();
		}
	}

	protected override void _DeActivate()
	{
		if (_displayHint)
		{
			RemoveFaceHintEvent();
		}
	}

	bool Check()
	{
		return Labyrinth.additionalIconEffectT != null
			&& _index >= 0 && _index < Labyrinth.additionalIconEffectT.Length
			&& Labyrinth.additionalIconEffectT[_index] != null;
	}

	public override bool IsValid()
	{
		return _isReverse ? !Check() : Check();
	}
}
