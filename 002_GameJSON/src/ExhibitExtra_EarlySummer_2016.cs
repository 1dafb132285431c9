using UnityEngine;

/// <summary>
/// The 2016 early-summer exhibit board (its cells are ExhibitExtra_EarlySummer_2016_Item). haveMoved tells the cells
/// whether the touch going on has dragged the board: a press starts it off, moving the touch more
/// than dragThreshold pixels from where it went down turns it on, so a scroll of the board is not
/// taken as a tap on a cell.
/// </summary>
public class ExhibitExtra_EarlySummer_2016 : ExhibitExtra_Prefab
{
	public static bool haveMoved;

	public float dragThreshold = 10f;

	private bool _pressed;
	private Vector3 _pressPosition;

	void Update()
	{
		bool down = Input.GetMouseButton(0);
		if (down && !_pressed)
		{
			_pressPosition = Input.mousePosition;
			haveMoved = false;
		}
		else if (down && !haveMoved && (Input.mousePosition - _pressPosition).magnitude > dragThreshold)
		{
			haveMoved = true;
		}
		_pressed = down;
	}
}
