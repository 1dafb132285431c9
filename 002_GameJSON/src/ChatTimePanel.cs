/*
 * Shows a time string beside an icon, both placed to the left of the panel's origin. Setup
 * re-activates the two parts if either was disabled.
 */
using UnityEngine;

public class ChatTimePanel : MonoBehaviour
{
	public TextContent time_TC;
	public tk2dSprite icon;

	#region Functions
	public void Setup( string time )
	{
		if( !time_TC.gameObject.activeSelf || !icon.gameObject.activeSelf )
			Enable();

		time_TC.Text = time;
		// The icon's left edge sits at minus its width. The text sits 5 units further left and 15
		// lower, and the icon 3 lower.
		time_TC.transform.localPosition = Vector3.zero - new Vector3( icon.GetBounds().size.x + 5, 15, 0 );
		icon.transform.localPosition = Vector3.zero - new Vector3( icon.GetBounds().size.x, 3, 0 );
	}

	public void Setup( string time , Vector3 localPos )
	{
		Setup(time);
		transform.localPosition = localPos;
	}

	public float GetLenght()
	{
		// Sums the two widths only; the 5-unit spacing is not included.
		return icon.GetBounds().size.x + time_TC.renderer.bounds.size.x;
	}

	public void Enable()
	{
		time_TC.gameObject.SetActive( true );
		icon.gameObject.SetActive( true );
	}

	public void Disable()
	{
		time_TC.gameObject.SetActive( false );
		icon.gameObject.SetActive( false );
	}
	#endregion Functions
}
