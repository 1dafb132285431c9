/// <summary>
/// The guild PVE's list of new missions (GUILD_PVE_NEW_MSSIONS): a list of the missions' floors; while it is on
/// screen isPVE is set, so the floor rows leave out what single play shows (ranking, clear marks).
/// </summary>
public class GuildPVE_NewMission_View : ListView {

	public static bool isPVE;

	/// <summary>A tap on a mission opens its detail, with the mission (the row's data) and the way back here.</summary>
	public override void OnItemTapped(object data, ScrollMenuOption listOption) {
		View.ViewData next = new View.ViewData();
		next.backViewIndex = ViewIndex.GUILD_PVE_NEW_MSSIONS;
		next.setParamObject("mission", data);
		ViewController.SwitchView(ViewIndex.GUILD_PVE_MISSION_DETAIL, next);
	}

	public override void Setup(ViewData data = null) {
		isPVE = true;
		base.Setup(data);
	}

	public override void BackPressed() {
		ViewController.SwitchView(backViewIndex != ViewIndex.None ? backViewIndex : ViewIndex.GUILD_PVE_MAIN);
		base.BackPressed();
	}

	public override void OnExitDidFinish() {
		base.OnExitDidFinish();
		isPVE = false;
	}
}
