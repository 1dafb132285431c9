using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One-shot countdown in milliseconds, counted each frame by a hidden runner object. When it
/// runs out the callback gets true (timed out); Interrupt stops it early and gives false. The
/// plain Action form is called only when the time runs out. With realtime (the default) the
/// countdown ignores Time.timeScale; otherwise it follows game time.
/// </summary>
public class Timer
{
	double _delay;
	double _elapsed;
	bool _realtime;
	bool _running;
	Action<bool> _onComplete;

	static List<Timer> _active = new List<Timer>();
	static TimerRunner _runner;

	Timer(double milliseconds, Action<bool> onComplete, bool realtime)
	{
		_delay = milliseconds;
		_onComplete = onComplete;
		_realtime = realtime;
	}

	public static Timer Create(double milliseconds, Action<bool> onComplete, bool realtime = true)
	{
		return new Timer(milliseconds, onComplete, realtime);
	}

	public static Timer Create(double milliseconds, Action onTimeout, bool realtime = true)
	{
		return new Timer(milliseconds, timeout => { if (timeout && onTimeout != null) onTimeout(); }, realtime);
	}

	/// <summary>
	/// Starts the countdown from zero; with restart false a timer already running keeps its
	/// countdown.
	/// </summary>
	public void Run(bool restart = true)
	{
		if (_running && !restart) return;
		_elapsed = 0;
		if (!_running)
		{
			_running = true;
			_active.Add(this);
		}
		if (_runner == null)
		{
			GameObject go = new GameObject("Timer");
			go.hideFlags = HideFlags.HideAndDontSave;
			UnityEngine.Object.DontDestroyOnLoad(go);
			_runner = go.AddComponent<TimerRunner>();
			// Timers created before the runner was lost (e.g. everything destroyed) are dropped.
			_active.RemoveAll(t => t != this);
		}
	}

	/// <summary>
	/// Stops a running timer and calls back with false; does nothing when not running.
	/// </summary>
	public void Interrupt()
	{
		if (!_running) return;
		_running = false;
		_active.Remove(this);
		if (_onComplete != null) _onComplete(false);
	}

	void Tick(double milliseconds)
	{
		_elapsed += milliseconds;
		if (_elapsed < _delay) return;
		_running = false;
		_active.Remove(this);
		if (_onComplete != null) _onComplete(true);
	}

	class TimerRunner : MonoBehaviour
	{
		void Update()
		{
			foreach (Timer timer in _active.ToArray())
			{
				if (!timer._running) continue;
				timer.Tick((timer._realtime ? Time.unscaledDeltaTime : Time.deltaTime) * 1000.0);
			}
		}
	}
}
