using UnityEngine;
using System.Collections;

/// <summary>
/// Handle of one animation made by AniLib. The builder adds an update method to
/// UpdateControl.myEvent and keeps the same delegate in updateFunction; End applies the end action,
/// takes updateFunction off the event and calls the finish callback.
/// </summary>
public class Ani
{
	public float timePassed;
	public float aimTime;
	public VoidDelegate updateFunction;

	protected VoidDelegateT _functionCalledWhenFinish;
	// destroyGO is 0, so the default must be named: an animation ends doing nothing unless told.
	protected AniEndAction _aniEndAction = AniEndAction.doNothing;
	protected bool _isPlaying = true;

	private bool _paused;
	private float _endTimePassed;
	private float _endTime;

	public bool isPlaying
	{
		get
		{
			return _isPlaying && !_paused;
		}
	}

	protected static void Destroy(Object obj)
	{
		Object.Destroy(obj);
	}

	public virtual void End()
	{
		_isPlaying = false;
		UpdateControl.myEvent -= updateFunction;
		if (_functionCalledWhenFinish != null) _functionCalledWhenFinish(null);
	}

	/// <summary>
	/// Waits timeUntilDestroy seconds, then ends; only runs as a coroutine. It is here because the
	/// first-commit AniOne and AnimateMany override it (Animate_Scale.cs starts theirs).
	/// </summary>
	public virtual IEnumerator End(float timeUntilDestroy)
	{
		yield return new WaitForSeconds(timeUntilDestroy);
		End();
	}

	public virtual AnimationCurve[] GetCurve()
	{
		return null;
	}

	public virtual void GoToBegin()
	{
		timePassed = 0;
	}

	/// <summary>
	/// Sets the end action and finish callback, and ends the animation time seconds from now
	/// (counted on UpdateControl.myEvent), unless it has already ended by itself.
	/// </summary>
	public Ani CreateEnd(float time, AniEndAction aniEndAction, VoidDelegateT functionCalledWhenFinish = null)
	{
		CreateEnd(aniEndAction, functionCalledWhenFinish);
		_endTime = time;
		_endTimePassed = 0;
		UpdateControl.myEvent -= CountDownToEnd;
		UpdateControl.myEvent += CountDownToEnd;
		return this;
	}

	/// <summary>
	/// Sets what happens when the animation ends by itself or through End.
	/// </summary>
	public Ani CreateEnd(AniEndAction aniEndAction, VoidDelegateT functionCalledWhenFinish = null)
	{
		_aniEndAction = aniEndAction;
		_functionCalledWhenFinish = functionCalledWhenFinish;
		return this;
	}

	private void CountDownToEnd()
	{
		if (!_isPlaying)
		{
			UpdateControl.myEvent -= CountDownToEnd;
			return;
		}
		_endTimePassed += Time.deltaTime;
		if (_endTimePassed >= _endTime)
		{
			UpdateControl.myEvent -= CountDownToEnd;
			End();
		}
	}

	/// <summary>
	/// Stops the per-frame update; everything else is kept for Resume.
	/// </summary>
	public void Pause()
	{
		if (_paused) return;
		_paused = true;
		UpdateControl.myEvent -= updateFunction;
	}

	/// <summary>
	/// Pauses; with reset the animation also goes back to its beginning.
	/// </summary>
	public void Pause(bool reset)
	{
		Pause();
		if (reset) GoToBegin();
	}

	public void Resume()
	{
		if (!_paused || !_isPlaying) return;
		_paused = false;
		UpdateControl.myEvent += updateFunction;
	}

	/// <summary>
	/// Makes a curve animation repeat: its curves wrap past the last key and it never reaches
	/// aimTime.
	/// </summary>
	public void Loop()
	{
		AnimationCurve[] curves = GetCurve();
		if (curves != null)
		{
			for (int i = 0; i < curves.Length; i++)
			{
				if (curves[i] != null) curves[i].postWrapMode = WrapMode.Loop;
			}
		}
		aimTime = float.PositiveInfinity;
	}
}
