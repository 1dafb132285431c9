using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolling list of chat lines. The lines (MessageData_Base) carry their own position, y going
/// down from 0 (GetLocalPosition gives the next free one); the list puts one box
/// (MessageBox_Base) per line into movingContainer, which an iScroll drags, reusing boxes between
/// rebuilds. Subclasses pick the box prefab (CreateMessageBox), the gap between lines and the
/// scroll bar's placement. Nothing settles the ChatRoomType the callers pass (no reader; the guild
/// chat's online list is given GUILD and FRIEND).
/// </summary>
public class ScrollMessageList : MonoBehaviour, IScrollMessageList
{
	public enum ChatRoomType
	{
		GUILD,
		FRIEND,
	}

	public static readonly float gap = 10f;

	public GameObject movingContainer;
	public float canvasHeight = 600f;
	public iScroll scroll;
	public ScrollBar scrollBar;
	// Shift applied to the container once, after the oldest line was dropped from the top.
	public float removeMessageAdjustBuffer;

	// The boxes showing lines now, in line order.
	protected List<MessageBox_Base> messages = new List<MessageBox_Base>();
	private readonly List<MessageBox_Base> _allBoxes = new List<MessageBox_Base>();
	private readonly Stack<MessageBox_Base> _freeBoxes = new Stack<MessageBox_Base>();
	private List<MessageData_Base> _datas = new List<MessageData_Base>();
	private float _contentHeight;

	protected virtual float _gap
	{
		get { return gap; }
	}

	// ------------------------------------------------------------------------------------------
	// Positions

	/// <summary>
	/// The y of the line after the given ones: below the last line's box and its gap (0 for the
	/// first line). withExtra counts the space lines leave below them.
	/// </summary>
	public static float GetLocalPosition(List<MessageData_Base> datas, float gap, bool withExtra = true)
	{
		return GetLocalPosition(datas, datas != null ? datas.Count : 0, gap, withExtra);
	}

	/// <summary>
	/// The y of line index, from the line before it.
	/// </summary>
	public static float GetLocalPosition(List<MessageData_Base> datas, int index, float gap, bool withExtra)
	{
		if (datas == null || index <= 0 || datas.Count == 0)
		{
			return 0f;
		}
		MessageData_Base previous = datas[Mathf.Min(index, datas.Count) - 1];
		return previous.pos.y - previous.height - (withExtra ? previous.extraHeight : 0f) - gap;
	}

	// ------------------------------------------------------------------------------------------
	// Lines and boxes

	public void Setup(List<MessageData_Base> datas, ChatRoomType type)
	{
		if (movingContainer == null)
		{
			movingContainer = new GameObject("MovingContainer");
			movingContainer.transform.parent = transform;
			movingContainer.transform.localPosition = Vector3.zero;
		}
		if (scroll == null)
		{
			scroll = new iScroll(movingContainer, 0f, canvasHeight, onMove);
			if (scrollBar != null)
			{
				scroll.SetScrollBar(scrollBar);
				ModifyScrollBar();
			}
		}
		RefreshMessages(datas, true, type);
	}

	public void RefreshMessages(List<MessageData_Base> datas, bool goToBottom, ChatRoomType type)
	{
		_datas = datas != null ? new List<MessageData_Base>(datas) : new List<MessageData_Base>();
		ReBuildMessages();
		if (removeMessageAdjustBuffer != 0f && movingContainer != null)
		{
			movingContainer.transform.localPosition += new Vector3(0f, removeMessageAdjustBuffer, 0f);
			removeMessageAdjustBuffer = 0f;
		}
		if (goToBottom)
		{
			GoToBottom();
		}
	}

	/// <summary>
	/// The same lines again (after the filter or sizes changed).
	/// </summary>
	public void RefreshMessages(bool goToBottom, ChatRoomType type)
	{
		RefreshMessages(_datas, goToBottom, type);
	}

	/// <summary>
	/// Puts one box per line at the line's position; boxes left over wait for reuse.
	/// </summary>
	public void ReBuildMessages()
	{
		CollectAllMessageBoxes();
		_contentHeight = 0f;
		foreach (MessageData_Base data in _datas)
		{
			MessageBox_Base box = _freeBoxes.Count > 0 ? _freeBoxes.Pop() : CreateMessageBox();
			box.gameObject.SetActive(true);
			if (movingContainer != null)
			{
				box.transform.parent = movingContainer.transform;
			}
			box.transform.localPosition = data.pos;
			box.Setup(data, this);
			messages.Add(box);
			_contentHeight = Mathf.Max(_contentHeight, -data.pos.y + data.height + data.extraHeight);
		}
		if (scroll != null)
		{
			scroll.setscrollContainerHeight(_contentHeight);
		}
	}

	/// <summary>
	/// Takes every box out of use (kept for reuse).
	/// </summary>
	public void CollectAllMessageBoxes()
	{
		foreach (MessageBox_Base box in messages)
		{
			box.CleanUp();
			box.gameObject.SetActive(false);
			_freeBoxes.Push(box);
		}
		messages.Clear();
	}

	/// <summary>
	/// Registers a box this list made, so it is destroyed with the list.
	/// </summary>
	protected void CollectMessageBox(MessageBox_Base box)
	{
		if (box != null && !_allBoxes.Contains(box))
		{
			_allBoxes.Add(box);
		}
	}

	protected virtual MessageBox_Base CreateMessageBox()
	{
		MessageBox_Base box = ResourcesManager.PrefabLoader.Load<MessageBox_Base>(ResourcesManager.PrefabLoader.ID.MessageBox_Prefab);
		box.gameObject.name = "MessageBox " + messages.Count;
		CollectMessageBox(box);
		return box;
	}

	protected virtual void ModifyScrollBar()
	{
	}

	// ------------------------------------------------------------------------------------------
	// Scrolling

	private float _scrollY
	{
		get { return movingContainer != null ? movingContainer.transform.localPosition.y : 0f; }
		set
		{
			if (movingContainer != null)
			{
				Vector3 position = movingContainer.transform.localPosition;
				movingContainer.transform.localPosition = new Vector3(position.x, value, position.z);
			}
		}
	}

	private float _bottomY
	{
		get { return Mathf.Max(0f, _contentHeight - canvasHeight); }
	}

	public bool isAtBottom()
	{
		return _scrollY >= _bottomY - 1f;
	}

	public void GoToTop()
	{
		if (scroll != null)
		{
			scroll.Stop();
		}
		_scrollY = 0f;
	}

	public void GoToBottom()
	{
		if (scroll != null)
		{
			scroll.Stop();
		}
		_scrollY = _bottomY;
	}

	/// <summary>
	/// Back from a raised keyboard: the container returns to the bottom of the lines.
	/// </summary>
	public void ResetMovingContainer(ChatRoomType type)
	{
		GoToBottom();
	}

	/// <summary>
	/// The container moved (by the scroll): the scroll bar follows.
	/// </summary>
	public void onMove()
	{
		if (scrollBar != null)
		{
			scrollBar.MoveY(_scrollY);
		}
	}

	public void OnUpdate()
	{
		if (scroll != null)
		{
			scroll.OnUpdate();
		}
	}

	public bool IsScrolling()
	{
		return scroll != null && scroll.moving;
	}

	protected virtual void OnDestroy()
	{
		foreach (MessageBox_Base box in _allBoxes)
		{
			if (box != null)
			{
				Destroy(box.gameObject);
			}
		}
		_allBoxes.Clear();
		_freeBoxes.Clear();
		messages.Clear();
	}
}
