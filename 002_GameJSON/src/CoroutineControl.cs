using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The shared component that runs coroutines for plain (non-component) classes: skills, statuses
/// and enemy attributes start their coroutines on CoroutineControl.instance. The first use creates
/// its own GameObject, kept across scene loads.
/// </summary>
public class CoroutineControl : MonoBehaviour
{
	private static CoroutineControl _instance;

	/// <summary>Yielded to wait one frame.</summary>
	public static readonly WaitForSeconds wait0 = new WaitForSeconds(0f);

	/// <summary>Yielded to wait one second.</summary>
	public static readonly WaitForSeconds wait1 = new WaitForSeconds(1f);

	public static CoroutineControl instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("CoroutineControl");
				UnityEngine.Object.DontDestroyOnLoad(go);
				_instance = go.AddComponent<CoroutineControl>();
			}
			return _instance;
		}
	}

	private void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
	}

	private void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	/// <summary>Runs the action after the given seconds.</summary>
	public Coroutine DoLater(Action action, float delay)
	{
		return StartCoroutine(_DoLater(action, delay));
	}

	private IEnumerator _DoLater(Action action, float delay)
	{
		yield return new WaitForSeconds(delay);
		if (action != null)
		{
			action();
		}
	}
}
