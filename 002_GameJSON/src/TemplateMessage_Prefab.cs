using UnityEngine;

/// <summary>
/// A fixed chat message the player can pick in the co-op lobby.
/// </summary>
public class TemplateMessage_Prefab : MonoBehaviour
{
	public TextContent message_TC;

	private string _message = string.Empty;

	public void Setup(string message)
	{
		_message = message ?? string.Empty;
		if (message_TC != null)
		{
			message_TC.Text = _message;
		}
	}
}
