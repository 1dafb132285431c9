/*
 * Adds a fixed number to the displayed combo count each time a gem move starts, for as long as the
 * outcome is active. The number comes from the int constructor, or from the FloatInterface when
 * the other constructor is used.
 */
using UnityEngine;

[AutoJSON]
public partial class SO_AddAbsoluteNumOfCombo : SkillOutcome
{
	OBDEZA.MIntParam _e_addAdditionalCombo = new OBDEZA.MIntParam(1);
	int _addAdditionalCombo { get { return _e_addAdditionalCombo.Value; } set { _e_addAdditionalCombo.Value = value; } }
	bool isComboAdded;
	FloatInterface _floatInterface;
	
	public SO_AddAbsoluteNumOfCombo
	(
		int additionalcombo
	)
	{
		_addAdditionalCombo = additionalcombo;
 		_floatInterface = null;
	}
	
	public SO_AddAbsoluteNumOfCombo
	(
		FloatInterface floatInterface
	)
	{
		_floatInterface = floatInterface;
		// The value -1 means the number has not been read yet. _Activate reads it from the
		// interface, truncated to an int, and after that it is no longer -1.
		_addAdditionalCombo = -1;
	}
	
	protected override void _Activate()
	{		
		if(_floatInterface !=  null && _addAdditionalCombo ==  -1)
		{
			_addAdditionalCombo = (int)_floatInterface.Value;
		}
		SkillInstance.startMoveGemEvent += SetCombo;
	}

	protected override void _DeActivate()
	{
		SkillInstance.startMoveGemEvent -= SetCombo;
	}
	
	void SetCombo()
	{
		Puzzle.protectedData.comboTextDisplayNum += _addAdditionalCombo;
	}
}
