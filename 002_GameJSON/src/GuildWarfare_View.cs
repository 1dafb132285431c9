/// <summary>
/// Base of the guild warfare screens: guild warfare is switched on while one of them is shown
/// (OnExitDidFinish switches it off), and the info button shows the war's announcement.
/// </summary>
public class GuildWarfare_View : View
{
	public override bool ShouldEnterScene()
	{
		GuildWarfareManager.GetInstance().isEnabled = true;
		return base.ShouldEnterScene();
	}

	public override void OnExitDidFinish()
	{
		GuildWarfareManager.GetInstance().isEnabled = false;
		base.OnExitDidFinish();
	}

	public override void InfoPressed()
	{
		DialogBuilder dialog = new DialogBuilder();
		dialog.SetScrollText(GuildWarfareManager.GetInstance().currEventAnnouncement);
		dialog.AddButton(Locale.t("LABEL_OK"));
		dialog.Show();
	}
}
