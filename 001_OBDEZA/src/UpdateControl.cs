using UnityEngine;

/// <summary>
/// The per-frame dispatcher: raises myEvent once a frame, so every AniLib animation advances from
/// it. Several objects may carry one; only the first of them (while it lives) raises the events, so
/// they are raised once per frame.
/// </summary>
public class UpdateControl : MonoBehaviour
{
	public static event VoidDelegate myEvent;
	/// <summary>
	/// Raised every frame with the phase (0 to 1) of a two-second cycle.
	/// </summary>
	public static event System.Action<float> twoSecFlashEvent;
	public static event VoidDelegateBool applicationPauseEvent;

	private static UpdateControl _raiser;
	private static float _twoSecTime;

	void Update()
	{
		if (_raiser == null || !_raiser.isActiveAndEnabled) _raiser = this;
		if (_raiser != this) return;
		// A handler may remove itself (End) while the event is raised: the invocation list is
		// taken before the call, so every handler subscribed at this point runs once.
		VoidDelegate handlers = myEvent;
		if (handlers != null) handlers();
		_twoSecTime = (_twoSecTime + Time.deltaTime) % 2f;
		System.Action<float> flash = twoSecFlashEvent;
		if (flash != null) flash(_twoSecTime / 2f);
	}

	void OnApplicationPause(bool isPause)
	{
		VoidDelegateBool handlers = applicationPauseEvent;
		if (handlers != null) handlers(isPause);
	}
}
