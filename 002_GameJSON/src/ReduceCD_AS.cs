/*
 * An active skill that cuts the cooldown of _defaultPlayerMonsterInstance by an integer amount
 * chosen by _type. Type 0 uses its single parameter directly. Type 1 computes the amount with a
 * FloatBaseOnNumElementGem, built on first use from the first parameter as an int and the
 * remaining parameters.
 */
using UnityEngine;
using OBDEZA;

public class ReduceCD_AS : ActiveSkill
{
	private MIntParam		_e_type = new MIntParam();
	private MFloatParam[]	_param;
	private FloatInterface	_floatInterface;
	
	private int	_type
	{
		get { return _e_type.Value; }
		set { _e_type.Value = value; }
	}
	
	
	public ReduceCD_AS(int type = 0, float[] param = null)
	{
		_type = type;
		
		ArrayLib.ToMHMFloatParamArray(param, ref _param);
	}
	
	
	public override void Activate(PlayerMonsterInstance playerMonsterInstance)
	{
		int amount = 0;
		
		switch (_type)
		{
			case 0:
				if (_param.Length == 1)
				{
					amount = (int)(_param[0].Value);
				}
				break;
			case 1:
				if (_floatInterface == null && _param.Length > 1)
				{
					_floatInterface = new FloatBaseOnNumElementGem(new int[]{(int)(_param[0].Value)}, false, ArrayLib.RemoveAt(ArrayLib.ToFloatArray(_param), 0), 1, 1, 0, false);
				}
				
				if (_floatInterface != null)
				{
					amount = (int)(_floatInterface.Value);
				}
				break;
		}
		
		// Fractions are truncated. A zero or negative amount, which includes an unknown type or a
		// wrong parameter count, gives no reduction.
		if (amount > 0)
		{
			_defaultPlayerMonsterInstance.ReduceCD(amount);
		}
	}
}
