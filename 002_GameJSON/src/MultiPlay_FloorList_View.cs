/// <summary>
/// The multiplayer floor list: the co-op floor list, joined to it (derived), shown for multiplayer; while it is
/// on screen isMultiPlay is set, so the floor rows leave out what single play shows (ranking, clear marks).
/// </summary>
public class MultiPlay_FloorList_View : CoopPlay_FloorList_View {

	public static bool isMultiPlay;

	public override void Setup(ViewData data = null) {
		isMultiPlay = true;
		base.Setup(data);
	}

	public override void OnExitDidFinish() {
		base.OnExitDidFinish();
		isMultiPlay = false;
	}
}
