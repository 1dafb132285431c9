/*
 * Shows a round counter as a progress bar with "current'total" text inside a container that starts
 * hidden at local y 200 and slides to y 0 on the first value update. Setup must run first to set
 * the total; SetRound, ValueAdd, Victory and the other setters change the zero-based current round
 * and all end in UpdateValue, which redraws bar and text. Removal slides the container back up
 * before destroying the object.
 */
using System;
using UnityEngine;
using System.Linq;

public class TGS_RoundBar : iMonoBehaviour
{
	static TGS_RoundBar _instance;

	public GameObject _container;

	// Preferences
	public ProgressBar _progressBar;
	public DisplayText_Briviria _displayText;
	public Transform _gradContainer;

	// Victory
	public GameObject _victory_Prefab;
	public GameObject _victory;

	public TGS_ProgressBar_Adjust _progressBarAdjust;



	public static bool IsUseProgressBar = false;

	/// <summary>
	/// Returns null whenever IsUseProgressBar is off, and in that case also starts removal of any
	/// existing instance.
	/// </summary>
	public static TGS_RoundBar GetInstance()
	{
		if (!IsUseProgressBar)
		{
			RemoveInstance();
			return null;
		}


		if (_instance != null)
		{
			return _instance;
		}

		_instance = null;
		return _instance;
	}
	public static void RemoveInstance()
	{
		if (_instance == null)
		{
			return;
		}

		_instance._MoveOut(() =>
		{
			DestoryMe();
		});
	}



	/// <summary>
	/// Also asks AndroidBorder to drop its upper border object, and clears the static reference so
	/// later GetInstance calls return null.
	/// </summary>
	static void DestoryMe()
	{
		AndroidBorder.instance.RemoveUpperBorderGO();
		GameObject.DestroyObject(_instance.gameObject);

		_instance = null;
	}

	int current = 0;
	int total = 0;

	bool isMovedIn = false;

	void Awake()
	{
		_container.transform.localPosition = new Vector3(0, +200, 0);
	}

	public void Setup(int totalRound)
	{
		// Keeping total at least 1 keeps the current/total division in UpdateValue away from zero.
		if (totalRound <= 0)
		{
			Debug.LogWarning("Total Round cannot lower than 1, set to 1");
			totalRound = 1;
		}

		current = 0;
		total = totalRound;
		_displayText.transform.localScale = new Vector3(30, 30, 1);
		_progressBar.Setup(_progressBar.transform.parent, new Rect(24, 10, 462, 22), new Vector2(510, 42));

		_progressBar.ChangeTo(0, true, 0.2f);
		_displayText.changeText(current + "'" + total);

		int boxCount = _gradContainer.transform.childCount;
		if (boxCount - 1 > 0)
		{
			Transform[] boxList = new Transform[boxCount - 1];
			int i = 0;
			foreach (Transform item in _gradContainer.transform)
			{
			}

			for (int j = 0; j < boxCount - 1; j++)
			{
				if (boxList[j] != null && boxList[j].gameObject != null)
					GameObject.DestroyObject(boxList[j].gameObject);
			}
		}

		//GrayBar바닥 세팅
		int tota = total - 1;
		_progressBarAdjust.DoAdjust();
	}

	private void UpdateValue()
	{
		// Example: current 2 of total 5 animates the bar to 40 percent while the text shows the
		// next round, 3'5; with total 12 and current 0 the text is zero-padded to 01'12.
		_progressBar.ChangeTo(((float)current / (float)total) * 100, true, 0.4f);

		int showCurrent = current + 1;
		if (showCurrent > total) showCurrent = total;

		if (total > 9)
		{
			_displayText.changeText(string.Format("{0:00}", showCurrent) + "'" + total);
		}
		else
		{
			_displayText.changeText(showCurrent + "'" + total);
		}

		if (!isMovedIn)
		{
			_MoveIn();
			isMovedIn = true;
		}

		AndroidBorder.instance.SetChildLayer(gameObject);
	}

	public void SetRound(int curr)
	{
		this.current = curr;

		if (this.current > total)
			this.current = total;

		if (this.current < 0)
			this.current = 0;

		UpdateValue();
	}

	public void StartFloor()
	{
		this.current = 0;
		UpdateValue();
	}

	public void Next()
	{
		ValueAdd();
	}

	public void ValueAdd()
	{
		current += 1;
		if (current > total)
			current = total;

		UpdateValue();
	}

	public void Victory()
	{
		current = total;

		_victory = Instantiate(_victory_Prefab);
		_victory.transform.parent = _container.transform;
		_victory.transform.localScale = new Vector3(0, 0, 1);
		_victory.transform.localPosition = new Vector3(0, -35, 0);

		// ease runs 0 to 1 over 0.25 s, growing the victory object to scale 20 while shrinking the
		// text to zero.
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0f,
			"to", 1f,
			"time", 0.25f,

			"onupdate",
			(Action<System.Object>)((newVal2) =>
			{
				float ease = (float)newVal2;

				_victory.transform.localScale = new Vector3(40 * 0.5f * ease, 40 * 0.5f * ease, 1);
				_displayText.transform.localScale = new Vector3(1 - ease, 1 - ease, 1);
			})));

		UpdateValue();
	}

	public void ChangeValue(int currentBattle)
	{
		// Converts a one-based battle number to the zero-based round index, so battle 1 sets round
		// 0.
		SetRound(currentBattle - 1);
	}

	void _MoveIn()
	{
		iTween.MoveTo(_container, iTween.Hash(
			"y", 0,
			"islocal", true,
			"time", 0.3f,
			"easetype", iTween.EaseType.easeInCubic));
	}

	void _MoveOut(Action onComplete)
	{
		iTween.MoveTo(_container, iTween.Hash(
			"y", 200,
			"islocal", true,
			"time", 0.3f,
			"easetype", iTween.EaseType.easeInCubic,
			"oncomplete", (Action<System.Object>)((newVal) =>
			{
				onComplete();
			})));
	}
}
