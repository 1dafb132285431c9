using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The loot panel after a battle: the items dropped (shown masked until revealed), which of them
/// are monsters the player never had, and the runes seen. ShowMaskedCard reveals them one after
/// another and then runs onComplete.
/// </summary>
public class WorldMap_GamePlayResult_Panel_Loot : MonoBehaviour
{
	public const float REVEAL_INTERVAL = 0.15f;
	public const float WALK_TIME = 0.3f;

	public Vector3 inPosition = Vector3.zero;
	public Vector3 outPosition = new Vector3(640f, 0f, 0f);

	private List<Loot> _loots = new List<Loot>();
	private List<int> _newMonsterIds = new List<int>();
	private List<int> _runeIds = new List<int>();
	private int _revealed;

	public void Setup()
	{
		_loots.Clear();
		_newMonsterIds.Clear();
		_runeIds.Clear();
		_revealed = 0;
		transform.localPosition = outPosition;
	}

	/// <summary>
	/// Walks in; the four values offset where it stops (x, y) and wait (delay) before moving, and
	/// scale its speed (0: normal). Returns the seconds until it stands in place.
	/// </summary>
	public float OnEnter(float offsetX, float offsetY, float delay, float speed)
	{
		float duration = speed > 0f ? WALK_TIME / speed : WALK_TIME;
		StartCoroutine(_Walk(inPosition + new Vector3(offsetX, offsetY, 0f), delay, duration));
		return Mathf.Max(0f, delay) + duration;
	}

	private IEnumerator _Walk(Vector3 to, float delay, float duration)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		Vector3 from = transform.localPosition;
		float time = 0f;
		while (time < duration)
		{
			transform.localPosition = Vector3.Lerp(from, to, time / duration);
			yield return null;
			time += Time.deltaTime;
		}
		transform.localPosition = to;
	}

	public void SetMaskedCard(List<Loot> loots, List<int> newMonsterIds, List<int> runeIds)
	{
		_loots = loots != null ? new List<Loot>(loots) : new List<Loot>();
		_newMonsterIds = newMonsterIds != null ? new List<int>(newMonsterIds) : new List<int>();
		_runeIds = runeIds != null ? new List<int>(runeIds) : new List<int>();
		_revealed = 0;
	}

	public void ShowMaskedCard(Action onComplete, List<int> newMonsterIds = null, List<int> runeIds = null)
	{
		if (newMonsterIds != null)
		{
			_newMonsterIds = new List<int>(newMonsterIds);
		}
		if (runeIds != null)
		{
			_runeIds = new List<int>(runeIds);
		}
		StartCoroutine(_Reveal(onComplete));
	}

	private IEnumerator _Reveal(Action onComplete)
	{
		while (_revealed < _loots.Count)
		{
			_revealed++;
			yield return new WaitForSeconds(REVEAL_INTERVAL);
		}
		if (onComplete != null)
		{
			onComplete();
		}
	}
}
