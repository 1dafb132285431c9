/*
 * Lets skills change the puzzle move time: each active instance registers a callback with Puzzle,
 * and the callback adjusts Puzzle.protectedData.timeBarCountDownTime. All instances share two
 * static lists. Every activation or deactivation unregisters all callbacks and rebuilds the
 * registrations from the list of active instances. Instances that share a non-CanRepeat index are
 * deduplicated, so only the earliest still-active one takes effect, while every CanRepeat instance
 * registers. The shared state is dropped when exitGameplayEvent fires.
 */
using System.Collections.Generic;

public class SO_AlterMoveGemTime : SkillOutcome
{
	private OBDEZA.MFloatParam _e_time = new OBDEZA.MFloatParam();
	private OBDEZA.MIntParam _e_nonRepeatIndex = new OBDEZA.MIntParam();
	private OBDEZA.MIntParam _e_priority = new OBDEZA.MIntParam();
	private OBDEZA.MFloatParam _e_minTime = new OBDEZA.MFloatParam();
	
	public enum NonRepeatIndex
	{
		CanRepeat = -1,
		FreezeEnemyAndChangeElement = 1
	}

	/// <summary>
	/// Active instances in activation order, shared by all instances; null until the first
	/// activation, and null again after ReInit.
	/// </summary>
	private static List<SO_AlterMoveGemTime> activatedSOs;
	/// <summary>
	/// Non-repeat indices already registered during the current rebuild; it never holds CanRepeat.
	/// </summary>
	private static List<int> activatedIndex;
    
	private readonly bool _setAbsoulteTime;
	private FloatInterface _floatInterface;
    
	public SO_AlterMoveGemTime(float time, NonRepeatIndex nonRepeatIndex = NonRepeatIndex.CanRepeat, int priority = 3, float minTime = 0, bool setAbsoulteTime = false, bool checkIsValidDelegate = false)
	{
		_time = time;
		_nonRepeatIndex = (int)nonRepeatIndex;
		_priority = priority;
		_minTime = minTime;
		_setAbsoulteTime = setAbsoulteTime;
        
		_floatInterface = null;
		_checkIsValidDelegate = checkIsValidDelegate;
	}

	public SO_AlterMoveGemTime(FloatInterface floatInterface, NonRepeatIndex nonRepeatIndex = NonRepeatIndex.CanRepeat, int priority = 3, float minTime = 0, bool setAbsoulteTime = false, bool checkIsValidDelegate = false)
	{
		_floatInterface = floatInterface;
		_nonRepeatIndex = (int)nonRepeatIndex;
		_priority = priority;
		_minTime = minTime;
		_setAbsoulteTime = setAbsoulteTime;
		_checkIsValidDelegate = checkIsValidDelegate;
	}
    
	private float _time { get { return _e_time.Value; } set { _e_time.Value = value; } }		
	public int _nonRepeatIndex { get { return _e_nonRepeatIndex.Value; } set { _e_nonRepeatIndex.Value = value; } }	
	private int _priority { get { return _e_priority.Value; } set { _e_priority.Value = value; } }			
	private float _minTime { get { return _e_minTime.Value; } set { _e_minTime.Value = value; } }		
    
	private readonly bool _checkIsValidDelegate;
	
	/// <summary>
	/// Set only when _Activate gets past the validity check, so _DeActivate skips instances that
	/// never joined the shared list.
	/// </summary>
	private bool thisActivated = false;
    
	protected override void _Activate ()
	{
		// With the check enabled, a failing _isValidDelegate makes this activation a no-op and
		// leaves thisActivated false.
		if (_checkIsValidDelegate && !_isValidDelegate())
			return;

		thisActivated = true;
		// The first activation after start or after ReInit creates the lists and subscribes ReInit
		// once, bound to this instance.
		if (activatedSOs == null)
		{
			SkillInstance.exitGameplayEvent += ReInit;
			activatedSOs = new List<SO_AlterMoveGemTime>();
			activatedIndex = new List<int>();
		}
        
		// Every registered callback is removed first, so the rebuild below starts from no
		// registrations and an empty activatedIndex.
		for (int i = 0; i < activatedSOs.Count; i++)
			Puzzle.RemoveChangePuzzleTimeFunc(activatedSOs[i].ChangeTimeFunc);
        
		activatedIndex.Clear();
		activatedSOs.Add(this);
        
		AddChangePuzzleTimeForAllSO();
	}

	protected override void _DeActivate()
	{
		if (!thisActivated)
			return;
        
		if (activatedSOs == null)
			return;
        
		for (int i = 0; i < activatedSOs.Count; i++)
			Puzzle.RemoveChangePuzzleTimeFunc(activatedSOs[i].ChangeTimeFunc);
        
		activatedIndex.Clear();
		// Removing an instance can let a later instance with the same non-repeat index take over
		// in the rebuild.
		activatedSOs.Remove(this);
        
		AddChangePuzzleTimeForAllSO();
	}
    
	private void AddChangePuzzleTimeForAllSO()
	{
		for (int i = 0; i < activatedSOs.Count; i++)
		{
			// Example: A and B both use FreezeEnemyAndChangeElement and are activated in that
			// order. A registers and adds index 1, and B is skipped; once A is deactivated, B
			// registers.
			if (!activatedIndex.Contains(activatedSOs[i]._nonRepeatIndex))
			{
				Puzzle.AddChangePuzzleTimeFunc(activatedSOs[i].ChangeTimeFunc, activatedSOs[i]._priority);
				if (activatedSOs[i]._nonRepeatIndex != (int)NonRepeatIndex.CanRepeat)
					activatedIndex.Add(activatedSOs[i]._nonRepeatIndex);
			}
		}
	}
    
	private void ChangeTimeFunc()
	{
		// A FloatInterface, when given, is read on each call instead of the fixed _time.
		if (_floatInterface != null)
			Puzzle.protectedData.timeBarCountDownTime += _floatInterface.Value;
		else
			Puzzle.protectedData.timeBarCountDownTime += _time;
        
		// A non-zero _minTime acts as a floor: a countdown of 5 with _time -3 and _minTime 4 gives
		// 2, which is raised to 4. A zero _minTime disables the floor.
		if (_minTime != 0 && Puzzle.protectedData.timeBarCountDownTime < _minTime)
			Puzzle.protectedData.timeBarCountDownTime = _minTime;
        
		// Absolute mode overwrites whatever the add and the floor produced, so the result is
		// exactly the configured value.
		if (_setAbsoulteTime)
		{
			if (_floatInterface != null)
				Puzzle.protectedData.timeBarCountDownTime = _floatInterface.Value;
			else
				Puzzle.protectedData.timeBarCountDownTime = _time;
		}
	}
    
	/// <summary>
	/// The signature matches exitGameplayEvent, and skipEnd is left untouched. Clearing the lists
	/// makes the next activation start fresh and subscribe again.
	/// </summary>
	void ReInit(ref bool skipEnd)
	{
		activatedSOs = null;
		activatedIndex = null;
		SkillInstance.exitGameplayEvent -= ReInit;
	}
}
