/*
 * Button that shows one sprite per state, looked up from spriteIDForState_List. Setting
 * CurrentState, or the initial state, swaps the tk2dSprite's sprite. SwitchButtonStatus steps the
 * state either cyclically or back and forth between the ends.
 */
using UnityEngine;
using TGen = System.Collections.Generic;

public class MultiStateButton : Button
{
	public TGen::List<int> spriteIDForState_List;
	
	private tk2dSprite _multiStateButtonSprite;

	public enum IterationMode
	{
		Loop,
		BackAndForth
	}
	public IterationMode iterationMode;
	
	private int _currentState;
	public int CurrentState
	{
		get
		{
			return _currentState;
		}
		
		set
		{
			_currentState = value;
			ChangeSprite();
		}
	}

	/// <summary>
	/// Indices outside the list are ignored, which leaves the previous state and sprite in place.
	/// </summary>
	public void SetInitialStateWithoutTriggerEvent(int initialState)
	{
		if (0 <= initialState && initialState < spriteIDForState_List.Count)
		{
			_currentState = initialState;
			ChangeSprite();
		}
	}

	/// <summary>
	/// Direction for BackAndForth mode; it persists between calls.
	/// </summary>
	private bool _stateMovingForward = true;
	public int SwitchButtonStatus()
	{
		switch (iterationMode)
		{
			case IterationMode.Loop:
				// With 3 entries the state goes 0, 1, 2, 0. With an empty list, Count - 1 is -1,
				// so the state resets to 0.
				if (CurrentState >= spriteIDForState_List.Count - 1)
				{
					CurrentState = 0;
				}
				else
				{
					CurrentState += 1;
				}
			break;
			
			case IterationMode.BackAndForth:
				
				// Direction flips only at the ends. A list with one entry or none keeps the state at 0.
				if (spriteIDForState_List.Count <= 1)
				{
					CurrentState = 0;
					break;
				}
				
				// With 3 entries the state goes 0, 1, 2, 1, 0, 1.
				if (CurrentState <= 0)
				{
					_stateMovingForward = true;
				}
				
				if (CurrentState >= spriteIDForState_List.Count - 1)
				{
					_stateMovingForward = false;
				}
				
				if (_stateMovingForward)
				{
					CurrentState += 1;
				}
				else
				{
					CurrentState -= 1;
				}
			break;
		}
		
		return CurrentState;
	}

	private void ChangeSprite()
	{
		if (gameObject == null)
		{
			return;
		}
		
		// An ID below 0 leaves the shown sprite unchanged. The sprite component is fetched once
		// and then cached.
		if (spriteIDForState_List.Count > 0 && spriteIDForState_List[CurrentState] > -1)
		{
			if (_multiStateButtonSprite == null)
			{
				_multiStateButtonSprite = gameObject.GetComponent<tk2dSprite>();
			}
			if (_multiStateButtonSprite != null)
			{
				_multiStateButtonSprite.spriteId = spriteIDForState_List[CurrentState];
			}
		}
	}
}
