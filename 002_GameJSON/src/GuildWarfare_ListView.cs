/*
 * A common base for guild warfare list views: taps do nothing, the manager's isEnabled flag is on
 * from the entry check until the exit finishes, and pressing info shows the warfare description
 * dialog.
 */
using UnityEngine;

public class GuildWarfare_ListView : ListView {
	public GuildWarfare_ListView() {}

	public override void OnItemTapped(object data, ScrollMenuOption listOption)
	{
	}
	
	public override bool ShouldEnterScene ()
	{
		GuildWarfareManager.GetInstance().isEnabled = true;
		return base.ShouldEnterScene ();
	}
	public override void OnExitDidFinish ()
	{
		GuildWarfareManager.GetInstance().isEnabled = false;
		base.OnExitDidFinish ();
	}

	public override void InfoPressed ()
	{
		PresetDialog.Show.GuildWarfare_GuildWarfareDescription(()=>{}, "DIALOG_1049");
	}

	public override float OnEnter () {
		return base.OnEnter ();
	}

}
