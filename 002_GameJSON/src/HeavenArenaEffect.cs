using System;
using UnityEngine;

/// <summary>
/// The arena entrance effect: Create places it (Resources "HeavenArenaEffect") under the terrain;
/// StartAnimation plays it on the given object (its particles) and runs the action when done.
/// </summary>
public class HeavenArenaEffect : MonoBehaviour
{
	public const float AnimationTime = 1.5f;
	static HeavenArenaEffect _current;
	Action _onFinish;

	public static void Create(Transform parent)
	{
		GameObject prefab = Resources.Load("HeavenArenaEffect") as GameObject;
		GameObject go = prefab != null ? UnityEngine.Object.Instantiate(prefab) as GameObject : new GameObject("HeavenArenaEffect");
		if (parent != null) go.transform.parent = parent;
		_current = go.GetComponent<HeavenArenaEffect>();
		if (_current == null) _current = go.AddComponent<HeavenArenaEffect>();
	}

	public static void StartAnimation(Action onFinish, GameObject target)
	{
		GameObject go = target != null ? target : (_current != null ? _current.gameObject : null);
		if (go == null)
		{
			if (onFinish != null) onFinish();
			return;
		}
		foreach (ParticleSystem part in go.GetComponentsInChildren<ParticleSystem>())
		{
			part.Play();
		}
		HeavenArenaEffect effect = go.GetComponent<HeavenArenaEffect>();
		if (effect == null) effect = go.AddComponent<HeavenArenaEffect>();
		effect._onFinish = onFinish;
		effect.Invoke("Finish", AnimationTime);
	}

	void Finish()
	{
		Action a = _onFinish;
		_onFinish = null;
		if (a != null) a();
	}
}
