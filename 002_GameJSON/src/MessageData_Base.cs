using UnityEngine;

/// <summary>
/// One line of a scrolling chat list: where it sits in the list (pos, y going down from 0) and
/// how tall its box is. extraHeight is space the list leaves below it.
/// </summary>
public class MessageData_Base
{
	public Vector3 pos = Vector3.zero;
	public float height;

	public virtual float extraHeight
	{
		get { return 0f; }
	}
}
