using UnityEngine;

public partial class Inventory_Sell_Ingredients_View
{
	private MenuTitleBarSize2Col _topRightColumn;
	private GameObject _topRightSoulIcon;

	/// <summary>
	/// The title bar's right column after a sale: the user's souls and the inventory's fill
	/// (current / maximum), as the inventory screen shows them.
	/// </summary>
	public void UpdateTopRightColumnUIDisplay()
	{
		if (_topRightColumn == null)
		{
			_topRightColumn = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize2Col>(ResourcesManager.PrefabLoader.ID.MenuTitleBarSize2Col_Prefab, titleBar.transform, new Vector3(-440f, -83f, -29f));
		}
		if (_topRightSoulIcon == null)
		{
			_topRightSoulIcon = Instantiate(Resources.Load("Prefabs/" + ResourcesManager.PrefabLoader.ID.SoulIcon_Prefab.ToString())) as GameObject;
		}
		_topRightColumn.Setup(Game.runtimeData.user.soul.ToString(),
			Game.runtimeData.user.inventory.currentCapacity + "/" + Game.runtimeData.user.inventory.maxCapacity,
			_topRightSoulIcon, "box", false);
	}
}
