using System;
using UnityEngine;

/// <summary>
/// A stamina bar in a title bar: the stamina it shows (its own value, or the user's), and a tap
/// action (such as refilling).
/// </summary>
public class StaminaBar_Prefab : MonoBehaviour
{
	public TextContent stamina_TC;
	public Button bar_Btn;

	/// <summary>
	/// onTap runs on a tap (none: no tap); stamina below 0 leaves the number to the game's stamina
	/// display; nothing settles showMax (its one caller: false, no maximum shown).
	/// </summary>
	public void Setup(Action onTap, int stamina, bool showMax)
	{
		if (bar_Btn != null)
		{
			bar_Btn.onTap = onTap;
			bar_Btn.enable = onTap != null;
		}
		if (stamina_TC != null && stamina >= 0)
		{
			stamina_TC.Text = stamina.ToString();
		}
	}
}
