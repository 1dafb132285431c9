/// <summary>
/// The preferences' music choice (PREFERENCES_BGMSELECTION_MENU): the main theme for day and for night, kept in
/// the player's preferences under dayBGMKey / nightBGMKey (AudioController reads them). Choosing one stores it;
/// back goes to the preferences menu.
/// </summary>
public class BGMSelection_Menu_View : View {

	public const string dayBGMKey = "BGM_SELECTION_DAY";
	public const string nightBGMKey = "BGM_SELECTION_NIGHT";

	public override void BackPressed() {
		ViewController.SwitchView(ViewIndex.PREFERENCES_MAINMENU);
		base.BackPressed();
	}
}
