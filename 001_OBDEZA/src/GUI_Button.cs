/*
 * Holds five button events, each paired with a method that invokes it. Each such method returns
 * true only if the event had subscribers, so callers can tell whether anything handled the input.
 */
using UnityEngine;

public class GUI_Button : MonoBehaviour
{
	#region Delegates

	public event VoidDelegateV2 buttonDownWithFingerPosEvent = null;
	public bool IsButtonDownWithFingerPosNull()
	{
		if(buttonDownWithFingerPosEvent == null){return true;}
		
		return false;
	}
	public bool ButtonDownWithFingerPosEvent(Vector2 fingerPos)
	{
		if(buttonDownWithFingerPosEvent != null){buttonDownWithFingerPosEvent.Invoke(fingerPos); return true;}
		
		return false;
	}
	
	public event VoidDelegateT buttonDownEvent = null;
	public bool IsButtonDownNull()
	{
		if(buttonDownEvent == null){return true;}
		
		return false;
	}
	public bool ButtonDownEvent(Transform t)
	{
		if(buttonDownEvent != null){buttonDownEvent.Invoke(t); return true;}
		
		return false;
	}

	public event VoidDelegateTInt buttonUpEvent = null;
	/// <summary>
	/// The index i defaults to -1 when the caller passes none.
	/// </summary>
	public bool ButtonUpEvent(Transform t, int i = -1)
	{
		if(buttonUpEvent != null){buttonUpEvent.Invoke(t, i); return true;}
		
		return false;
	}

	public event VoidDelegateT buttonExitEvent = null;
	public bool ButtonExitEvent(Transform t)
	{
		if(buttonExitEvent != null){buttonExitEvent.Invoke(t); return true;}
		
		return false;
	}

	public event VoidDelegateT buttonOverEvent = null;
	public bool ButtonOverEvent(Transform t)
	{
		if(buttonOverEvent != null){buttonOverEvent.Invoke(t); return true;}
		
		return false;
	}

	#endregion

	#region Empty Buttons

	/// <summary>
	/// Sets all five events to null, which drops every subscriber at once. The single-event methods
	/// below do the same for one event each.
	/// </summary>
	public void EmptyButtonEvent()
	{
		buttonDownEvent = null;
		buttonUpEvent = null;
		buttonOverEvent = null;
		buttonExitEvent = null;
		buttonDownWithFingerPosEvent = null;
	}

	public void EmptyButtonDownWithFingerPosEvent()
	{
		buttonDownWithFingerPosEvent = null;
	}

	public void EmptyButtonDownEvent()
	{
		buttonDownEvent = null;
	}
	
	public void EmptyButtonUpEvent()
	{
		buttonUpEvent = null;
	}

	public void EmptyButtonOverEvent()
	{
		buttonOverEvent = null;
	}
	
	public void EmptyButtonExitEvent()
	{
		buttonExitEvent = null;
	}

	#endregion
}
