using UnityEngine;

/// <summary>
/// The speaker's name plate of a story (AVG) dialog.
/// </summary>
public class Name_AVG : MonoBehaviour
{
	public TextContent name_TC;

	private string _name = string.Empty;

	public string speakerName
	{
		get { return _name; }
	}

	public void SetName(string name)
	{
		_name = name ?? string.Empty;
		if (name_TC != null)
		{
			name_TC.Text = _name;
		}
	}
}
