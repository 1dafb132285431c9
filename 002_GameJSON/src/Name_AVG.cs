using UnityEngine;

/// <summary>
/// The speaker's name plate of a story (AVG) dialog.
/// </summary>
public class Name_AVG : MonoBehaviour
{
	public TextContent name_TC;
	/// <summary>The plate behind the name; the story dialog sits the plate on its top edge by its height.</summary>
	public tk2dSlicedSprite sprite;

	private string _name = string.Empty;

	public void SetName(string name)
	{
		_name = name ?? string.Empty;
		if (name_TC != null)
		{
			name_TC.Text = _name;
		}
	}
}
