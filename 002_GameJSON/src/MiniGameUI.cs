using UnityEngine;

/// <summary>
/// The frame around a mini-game: the background, the score line (score, combo, gear) and the time
/// bar that runs out over the allowed time. Create builds it under the mini-game camera; Enable /
/// Disable show and hide it.
/// </summary>
public class MiniGameUI
{
	public enum Background
	{
		None = 0,
		Normal = 1,
		Slice = 2,
	}

	public Background background = Background.Normal;

	public int score;
	public int combo;
	public int gear;

	/// <summary>Seconds the time bar runs for, and when it started.</summary>
	public float timeBarTime;
	public float timeBarStartTime = -1f;
	public bool timeBarDropped;
	public bool puzzleMaskDropping;
	public int timeBarAniCount;

	private GameObject _rootGO;
	private GameObject _backgroundGO;
	private Transform _timeBarT;

	/// <summary>Builds the frame under the camera.</summary>
	public void Create(Cam2DControl camControl)
	{
		_rootGO = new GameObject("MiniGameUI");
		if (camControl != null)
		{
			_rootGO.transform.parent = camControl.transform;
			_rootGO.transform.localPosition = new Vector3(0f, 0f, 10f);
		}
		_backgroundGO = new GameObject("Background");
		_backgroundGO.transform.parent = _rootGO.transform;
		_backgroundGO.transform.localPosition = Vector3.zero;
		_timeBarT = new GameObject("TimeBar").transform;
		_timeBarT.parent = _rootGO.transform;
		_timeBarT.localPosition = camControl != null ? new Vector3(0f, camControl.height / 2f, 0f) : Vector3.zero;
		_rootGO.SetActive(false);
	}

	/// <summary>Back to the start of a game: no score, full time bar.</summary>
	public void Init()
	{
		SetScore(0, 0, 0);
		timeBarStartTime = -1f;
		timeBarDropped = false;
		puzzleMaskDropping = false;
		if (_timeBarT != null)
		{
			_timeBarT.localScale = Vector3.one;
		}
	}

	public void Enable()
	{
		if (_rootGO != null)
		{
			_rootGO.SetActive(true);
		}
	}

	public void Disable()
	{
		if (_rootGO != null)
		{
			_rootGO.SetActive(false);
		}
	}

	public void SwitchBackground(Background newBackground)
	{
		background = newBackground;
		if (_backgroundGO != null)
		{
			_backgroundGO.SetActive(newBackground != Background.None);
		}
	}

	public void SetScore(int score, int combo, int gear)
	{
		this.score = score;
		this.combo = combo;
		this.gear = gear;
	}

	/// <summary>Starts the time bar running out over the given seconds.</summary>
	public void StartTimeBar(float time)
	{
		timeBarTime = time;
		timeBarStartTime = Time.time;
		timeBarDropped = false;
	}

	/// <summary>The time-bar warning animation (counted; nothing is drawn).</summary>
	public void PlayTimeBarAni()
	{
		timeBarAniCount++;
	}

	/// <summary>The time bar falls away at the end of the game.</summary>
	public void DropTimeBar()
	{
		timeBarDropped = true;
		timeBarStartTime = -1f;
	}

	/// <summary>The mask over the board starts falling away as the game begins.</summary>
	public void StartDropPuzzleMask()
	{
		puzzleMaskDropping = true;
	}

	public void Destroy()
	{
		if (_rootGO != null)
		{
			Object.Destroy(_rootGO);
			_rootGO = null;
		}
	}
}
