using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The panel that lists the parts of a boss made of parts (enemies placed as EnemyPositionType.Menus):
/// ReInit takes the parts of the wave now on the field, Come slides the panel in (at once when restoring),
/// Leave slides it out.
/// </summary>
public class EnemyPartUIController : MonoBehaviour
{
	private static EnemyPartUIController _instance;

	/// <summary>
	/// Seconds the panel takes to slide.
	/// </summary>
	public float slideTime = 0.3f;

	public Vector3 shownPosition = new Vector3(0f, 0f, -10f);

	public Vector3 hiddenPosition = new Vector3(-3f, 0f, -10f);

	public readonly List<EnemyInstance> parts = new List<EnemyInstance>();

	public bool isShown;

	private Coroutine _slide;

	public static EnemyPartUIController instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("EnemyPartUIController").AddComponent<EnemyPartUIController>();
				_instance.transform.localPosition = _instance.hiddenPosition;
			}
			return _instance;
		}
	}

	private void Awake()
	{
		_instance = this;
	}

	public void ReInit()
	{
		parts.Clear();
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			EnemyInstance enemy = Labyrinth.BattleZoneEnemy[i];
			if (enemy != null && enemy.mData != null && enemy.mData.positionType == EnemyPositionType.Menus)
			{
				parts.Add(enemy);
			}
		}
	}

	public void Come(bool instantly)
	{
		isShown = true;
		SlideTo(shownPosition, instantly);
	}

	public void Leave()
	{
		isShown = false;
		SlideTo(hiddenPosition, false);
	}

	private void SlideTo(Vector3 target, bool instantly)
	{
		if (_slide != null)
		{
			StopCoroutine(_slide);
			_slide = null;
		}
		if (instantly || !gameObject.activeInHierarchy)
		{
			transform.localPosition = target;
			return;
		}
		_slide = StartCoroutine(Slide(target));
	}

	private IEnumerator Slide(Vector3 target)
	{
		Vector3 from = transform.localPosition;
		float time = 0f;
		while (time < slideTime)
		{
			time += Time.deltaTime;
			transform.localPosition = Vector3.Lerp(from, target, Mathf.Clamp01(time / slideTime));
			yield return null;
		}
		transform.localPosition = target;
		_slide = null;
	}
}
