using UnityEngine;

/// <summary>
/// The owl mascot shown beside tutorial and notice dialogs. One at a time: Create shows it
/// (instance) and Kill removes it. With animate it flies in (scales up over FLY_IN_TIME);
/// without, it appears at once.
/// </summary>
public class Owl : MonoBehaviour
{
	public const float FLY_IN_TIME = 0.3f;

	public static Owl instance;

	private float _time;
	private bool _animating;

	public static void Create(bool animate = true)
	{
		instance.Kill();
		instance = ResourcesManager.PrefabLoader.Load<Owl>(ResourcesManager.PrefabLoader.ID.UI_Owl_Prefab);
		instance._animating = animate;
		instance._time = 0f;
		instance.transform.localScale = animate ? Vector3.zero : Vector3.one;
	}

	void Update()
	{
		if (!_animating)
		{
			return;
		}
		_time += Time.deltaTime;
		float t = Mathf.Clamp01(_time / FLY_IN_TIME);
		transform.localScale = Vector3.one * t;
		if (t >= 1f)
		{
			_animating = false;
		}
	}

}

public static class OwlKill
{
	/// <summary>
	/// Removes the owl; instance is cleared when it is this one. With no owl shown (the screens kill "the" owl as
	/// they enter, Owl.instance.Kill()) nothing is removed.
	/// </summary>
	public static void Kill(this Owl owl)
	{
		if (owl == null)
		{
			return;
		}
		if (Owl.instance == owl)
		{
			Owl.instance = null;
		}
		Object.Destroy(owl.gameObject);
	}
}
