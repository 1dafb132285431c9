/*
 * Sets the text of a title label.
 */
using UnityEngine;

public class ChatTitleBar : iMonoBehaviour
{
	public TextContent title_TC;

	public void SetTitle( string str )
	{
		title_TC.Text = str;
	}
}
