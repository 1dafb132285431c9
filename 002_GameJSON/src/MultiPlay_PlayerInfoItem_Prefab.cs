/*
 * Sets a name/value label pair and attaches the item under a parent at a fixed local depth.
 */
using UnityEngine;

public class MultiPlay_PlayerInfoItem_Prefab : MonoBehaviour
{
	public TextContent Name_TC;

	public TextContent Value_TC;

	public void Setup(string name, string value, Transform parent)
	{
		Name_TC.Text = name;
		Value_TC.Text = value;
		base.transform.parent = parent;
		base.transform.localPosition = new Vector3(0f, 0f, 190f);
	}
}
