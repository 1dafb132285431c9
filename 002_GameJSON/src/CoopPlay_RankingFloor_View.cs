/*
 * Lists the floors of the group picked in the grouped-stage ranking view, reading them from the
 * runtime floor list where that view stored them. Each row shows the floor name with its monster
 * icon, and tapping it opens the ranking list with a RankingFloor built from that floor. The co-op
 * header is switched on at entry and switched off on exit unless the next view stays in the
 * multiplay range.
 */
using ResourcesManager;
using TOS;

public class CoopPlay_RankingFloor_View : ListView 
{
	private static float _storedPosition = 0;

	public CoopPlay_RankingFloor_View() {}

	public override void Setup(View.ViewData data = null)
	{
		base.Setup(data);
		_titleName = Locale.t("MENU_65");

		ListViewAdapter adapter = new ListViewAdapter();

		var floorList = Game.runtimeData.multiplayCurrentfloorList;
		foreach (var f in floorList)
		{
			// Copied into a local so each row's callback keeps its own floor.
			var _floor = f;
			adapter.Add(new ScrollMenuOptionWithIcon.Content("<size=22>" + _floor.name + "</size>", new Monster(_floor.monsterId)), () => {
				var nextViewData = new View.ViewData();
				nextViewData.setParamObject("KEY_FLOOR", new RankingFloor(_floor));
				ViewController.SwitchView(ViewIndex.COOPPLAY_RANKINGLIST, nextViewData);
			});
		}

		listPrefab = ListPrefab.Create(this.transform, (float position) =>
		{
			_storedPosition = position;
		});
		listPrefab.Setup(adapter, PrefabLoader.ID.ScrollMenuOptionWithIcon_Prefab, _storedPosition);
	}

	public override bool ShouldEnterScene()
	{
		MenuLayer.GetHeader().SetCoorp(true);
		return base.ShouldEnterScene ();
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
		ViewController.SwitchView(ViewIndex.COOPPLAY_RANKINGGROUPEDSTAGE);
	}
}
