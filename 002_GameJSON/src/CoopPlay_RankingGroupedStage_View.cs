/*
 * Top level of the co-op ranking flow: one button per group of co-op floors, labeled with the
 * group key. Tapping a group stores a copy of its floors in runtime data and opens the floor view,
 * which reads them back. Entry is refused and the player sent to the co-op menu when there are no
 * co-op floors.
 */
using System.Linq;

using ResourcesManager;
using TOS;

public class CoopPlay_RankingGroupedStage_View : ListView 
{
	private static float _storedPosition = 0;

	public CoopPlay_RankingGroupedStage_View() {}

	public override bool ShouldEnterScene()
	{
		if (Game.runtimeData.multiplayFloorCoopList == null || Game.runtimeData.multiplayFloorCoopList.Count == 0)
		{
			ViewController.SwitchView(ViewIndex.COOPPLAY_NORMALMENU);
			// The redirect target is the co-op menu, which shows the co-op header, so it is
			// switched on here.
			MenuLayer.GetHeader ().SetCoorp (true);
			return false;
		}

		return base.ShouldEnterScene();
	}

	public override void Setup(View.ViewData data = null)
	{
		base.Setup(data);
		_titleName = Locale.t("MENU_65");

		ListViewAdapter adapter = new ListViewAdapter();

		foreach(var f in Game.runtimeData.multiplayFloorCoopList)
		{
			// create a copy of the list
			var _floors = f.Value.ToList();

			// Button for each list of floors
			adapter.Add(new ScrollMenuOptionBasic.Content("<size=24>" + f.Key + "</size>"), () => {
				// we need the list of floors for RankingFloor_View
				Game.runtimeData.multiplayCurrentfloorList = _floors;

				ViewController.SwitchView(ViewIndex.COOPPLAY_RANKINGFLOOR);
			});
		}

		listPrefab = ListPrefab.Create(this.gameObject.transform, (float position) => {
			_storedPosition = position;
		});
		listPrefab.Setup(adapter, PrefabLoader.ID.ScrollMenuOptionBasic_Prefab, _storedPosition);
	}

	public override void OnItemTapped(object data, ScrollMenuOption listOption)
	{
		AudioController.sfx.Play (SfxId.MENUOPTION_CLICK);
	}

	public override float OnExit()
	{
		if (ViewController.nextViewIndex < ViewIndex.MULTIPLAY_LOBBY || ViewController.nextViewIndex > ViewIndex.STAGESELLING_LOBBY_15_0)
			MenuLayer.GetHeader ().SetCoorp (false);
		
		return base.OnExit();
	}
	public override void BackPressed()
	{
		AudioController.sfx.Play (SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.COOPPLAY_NORMALMENU);
	}
}
