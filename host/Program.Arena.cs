// The arena's way in: what the arena's prefabs hold for the taps, as the scene would
// place and name them (art blank): the world map's arena button at its place, the arena menu's buttons and the
// building list's building buttons named by their slot, the detail's player panel left to the view and its defense
// team dialog holding its buttons.
using UnityEngine;

public static class ArenaPrefabs
{
	public static void Shape(View view)
	{
		// the world map's arena button (WorldMap_Arena.Setup places it at pos): screen point 160,480
		if (view is WorldMap_WorldMap_View) ((WorldMap_WorldMap_View)view).arena.pos = new Vector3(160f, -480f, 0f);
		// the arena menu's six buttons: MenuBtns0 (the buildings) .. MenuBtns5 (the records), as an array's placeholders are
		if (view is Arena_Menu_View)
			for (int i = 0; i < ((Arena_Menu_View)view).MenuBtns.Length; i++) ((Arena_Menu_View)view).MenuBtns[i].btn.name = "MenuBtns" + i;
		// the building list's five building places: facilities0 .. facilities4
		if (view is Arena_FacilityList_View)
			for (int i = 0; i < ((Arena_FacilityList_View)view).facilities.Length; i++) ((Arena_FacilityList_View)view).facilities[i].facilityBtn.name = "facilities" + i;
		// the building's defense team dialog (the detail's attack): its team, buttons and blocker inside the part it shows and hides
		if (view is Arena_FacilityDetail_View)
		{
			((Arena_FacilityDetail_View)view).playerDataPanel = null;   // left empty in the prefab: the view loads its own (ShouldEnterScene)
			Arena_DefenseTeamDetailDialog dialog = ((GameObject)Resources.Load("Prefabs/" + ResourcesManager.PrefabLoader.ID.Arena_DefenseTeamDetailDialog_Prefab))
				.GetComponent<Arena_DefenseTeamDetailDialog>();
			foreach (Component part in new Component[] { dialog.defenseTeamDetailContainer_T, dialog.singleButtonContainer_T, dialog.closeButton, dialog.wholeScreenButton })
				part.transform.SetParent(dialog.container_GO.transform, true);
		}
	}
}
