/// <summary>
/// A guild PVE mission's detail (GUILD_PVE_MISSION_DETAIL). Back goes to the view it came from, or, when the
/// offline mode opened it straight (IsForceBack_PVEMain, used once), to the PVE main screen.
/// </summary>
public class GuildPVE_MissionDetail_View : View {

	public static bool IsForceBack_PVEMain;

	public override void BackPressed() {
		ViewIndex target;
		if (IsForceBack_PVEMain) {
			IsForceBack_PVEMain = false;
			target = ViewIndex.GUILD_PVE_MAIN;
		} else {
			target = backViewIndex != ViewIndex.None ? backViewIndex : ViewIndex.GUILD_PVE_MAIN;
		}
		ViewController.SwitchView(target);
		base.BackPressed();
	}
}
