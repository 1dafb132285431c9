using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The floating chat bubble: a button on top of most screens that opens the guild chat and
/// shows how many chat messages came in since the chat was last open (GetBadgeCount). It can be
/// hidden (Deactivate) and shown again (Activate), and switched off altogether
/// (DeactivateUnable, e.g. during the tutorial or a multiplayer game) until ActivateEnable.
/// Screens in noBubbleViews never show it. The player may drag it (isBubbleMoving meanwhile).
/// </summary>
public class ChatBubbleController : MonoBehaviour
{
	public const float SHOW_TIME = 0.25f;

	/// <summary>
	/// Screens with a chat of their own: the bubble stays hidden there.
	/// </summary>
	public static readonly List<ViewIndex> noBubbleViews = new List<ViewIndex>
	{
		ViewIndex.MULTIPLAY_LOBBY,
		ViewIndex.COOPPLAY_LOBBY,
	};

	public static bool isBubbleMoving;

	private static ChatBubbleController _instance;
	private static bool _isEnabled = true;
	private static DateTime _lastReadTime = DateTime.MinValue;

	public Button bubble_Btn;
	public TextContent badge_TC;

	private float _showTime;
	private bool _animating;
	private Vector2 _dragStart;

	public static ChatBubbleController instance
	{
		get { return _instance; }
	}

	/// <summary>
	/// Shows the bubble (popping in with animate) unless it is switched off.
	/// </summary>
	public static void Activate(bool animate = true)
	{
		if (!_isEnabled)
		{
			return;
		}
		if (_instance == null)
		{
			_instance = ResourcesManager.PrefabLoader.Load<ChatBubbleController>(ResourcesManager.PrefabLoader.ID.ChatBubbleController_Prefab);
			UnityEngine.Object.DontDestroyOnLoad(_instance.gameObject);
			_instance._Bind();
		}
		_instance.gameObject.SetActive(true);
		_instance._animating = animate;
		_instance._showTime = 0f;
		_instance.transform.localScale = animate ? Vector3.zero : Vector3.one;
		_instance._UpdateBadge();
	}

	public static void Deactivate()
	{
		isBubbleMoving = false;
		if (_instance != null)
		{
			_instance.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Switches the bubble back on; with activateNow it is shown at once.
	/// </summary>
	public static void ActivateEnable(bool activateNow = true)
	{
		_isEnabled = true;
		if (activateNow && (ViewController.currentView == null || !noBubbleViews.Contains(ViewController.currentView.viewIdentifier)))
		{
			Activate(false);
		}
	}

	/// <summary>
	/// Hides the bubble and keeps it off until ActivateEnable; keepBadge false also counts every
	/// message so far as read.
	/// </summary>
	public static void DeactivateUnable(bool keepBadge = true)
	{
		_isEnabled = false;
		if (!keepBadge)
		{
			MarkAllRead();
		}
		Deactivate();
	}

	public static void MarkAllRead()
	{
		_lastReadTime = DateTime.Now;
	}

	/// <summary>
	/// Messages from others since the chat was last open (none while it is open).
	/// </summary>
	public static int GetBadgeCount()
	{
		if (ChatUIController.isEnabled)
		{
			MarkAllRead();
			return 0;
		}
		string self = Game.runtimeData != null && Game.runtimeData.user != null ? Game.runtimeData.user.uid.ToString() : string.Empty;
		int count = 0;
		foreach (ChatManager.IncomingMessage message in ChatManager.history)
		{
			if (message.time > _lastReadTime && message.sender != self && !message.isBufferMessage)
			{
				count++;
			}
		}
		return count;
	}

	private void _Bind()
	{
		if (bubble_Btn == null)
		{
			return;
		}
		bubble_Btn.onTap = _OpenChat;
		bubble_Btn.onFingerDown = delegate (Vector2 position)
		{
			_dragStart = position;
		};
		bubble_Btn.onFingerMove = delegate (Vector2 position)
		{
			if (!isBubbleMoving && (position - _dragStart).magnitude > 10f)
			{
				isBubbleMoving = true;
			}
			if (isBubbleMoving)
			{
				Vector2 delta = position - _dragStart;
				_dragStart = position;
				transform.localPosition += new Vector3(delta.x, delta.y, 0f);
			}
		};
		bubble_Btn.onFingerUp = delegate (Vector2 position)
		{
			isBubbleMoving = false;
		};
	}

	private void _OpenChat()
	{
		if (isBubbleMoving)
		{
			return;
		}
		MarkAllRead();
		_UpdateBadge();
		Deactivate();
		ChatUIController.GetInstance(delegate { Activate(false); });
	}

	private void _UpdateBadge()
	{
		if (badge_TC == null)
		{
			return;
		}
		int count = GetBadgeCount();
		badge_TC.gameObject.SetActive(count > 0);
		badge_TC.Text = count > 99 ? "99+" : count.ToString();
	}

	void Update()
	{
		if (_animating)
		{
			_showTime += Time.deltaTime;
			float t = Mathf.Clamp01(_showTime / SHOW_TIME);
			transform.localScale = Vector3.one * t;
			_animating = t < 1f;
		}
		_UpdateBadge();
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}
}
