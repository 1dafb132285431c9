using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The multiplayer progress bars during a game: one entry per player (SingleMultiPlayerInstance),
/// kept sorted by progress, lowest first (sortedMultiPlayerDatas; the last one leads). Each
/// UpdateProgress re-sorts and moves each player's marker to its progress along the bar.
/// </summary>
public class ProgressBarController : MonoBehaviour
{
	public static ProgressBarController instance;

	public float barLength = 500f;
	public Transform[] markers = new Transform[0];

	private SingleMultiPlayerInstance[] _multiPlayerData = new SingleMultiPlayerInstance[0];
	private SingleMultiPlayerInstance[] _sorted = new SingleMultiPlayerInstance[0];

	public SingleMultiPlayerInstance[] multiPlayerData
	{
		get { return _multiPlayerData; }
	}

	public SingleMultiPlayerInstance[] sortedMultiPlayerDatas
	{
		get { return _sorted; }
	}

	/// <summary>
	/// Makes the bars for these players (replacing earlier ones).
	/// </summary>
	public static ProgressBarController CreateSingleton(SingleMultiPlayerInstance[] players)
	{
		if (instance == null)
		{
			instance = new GameObject("[ProgressBarController]").AddComponent<ProgressBarController>();
		}
		instance._multiPlayerData = players ?? new SingleMultiPlayerInstance[0];
		instance.UpdateProgress();
		return instance;
	}

	/// <summary>
	/// Sorts the players by progress (ties keep their order) and places their markers.
	/// </summary>
	public void UpdateProgress()
	{
		_sorted = _multiPlayerData.OrderBy(p => p.progress).ToArray();
		for (int i = 0; i < _multiPlayerData.Length && i < markers.Length; i++)
		{
			if (markers[i] == null)
			{
				continue;
			}
			Vector3 position = markers[i].localPosition;
			markers[i].localPosition = new Vector3(_multiPlayerData[i].progress * barLength, position.y, position.z);
		}
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
}
