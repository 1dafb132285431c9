using UnityEngine;

/// <summary>
/// The box that shows one chat line in a scrolling list (or measures its height off screen):
/// Setup fills it from the line, GetHeight tells how tall it came out, CleanUp lets it go before
/// the box is reused.
/// </summary>
public class MessageBox_Base : MonoBehaviour
{
	protected IScrollMessageList _parent;
	public MessageData_Base data;

	public virtual void Setup(MessageData_Base messageData, IScrollMessageList parent = null)
	{
		_parent = parent;
		data = messageData;
	}

	/// <summary>
	/// The line's height: by default the height measured for it.
	/// </summary>
	public virtual float GetHeight()
	{
		return data != null ? data.height : 0f;
	}

	public virtual void CleanUp()
	{
		data = null;
		_parent = null;
	}

	public IScrollMessageList parent
	{
		get { return _parent; }
	}
}
