/*
 * Credits screen that builds a centred, word-wrapped scroll dialog of the credit text on each
 * entry, with a back button to the preferences menu. The dialog is hidden on exit.
 */
using TOS;

public class Preferences_Credits_View : View
{
	private DialogBuilder db;

    public override void Setup(ViewData data = null)
    {
        base.Setup(data);
    }

    public override void OnEnterDidFinish()
    {
        base.OnEnterDidFinish();
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        ViewController.SwitchView(ViewIndex.PREFERENCES_MAINMENU);
        base.BackPressed();
    }

    /// <summary>
    /// A new dialog is built on every entry, which is why OnExit must hide it.
    /// </summary>
    public override float OnEnter()
	{
        db = new DialogBuilder();
		db.SetTitle(Locale.t("MENU_26"), 0f, 0f);
		db.AlignCenter = true;
		db.BreakByWord = true;
		db.SetScrollText(Locale.t("CREDIT"), true, 0f, 0f, DialogBuilder.ScrollTextAlign.Center);
		db.AddButton(Locale.t("LABEL_BACK"), delegate
		{
			ViewController.SwitchView(ViewIndex.PREFERENCES_MAINMENU);
		});
		db.Show();
		return base.OnEnter();
	}

	public override float OnExit()
	{
		DialogBuilder.Hide();
		return base.OnExit();
	}
}
