/*
 * Base for arena list screens. After the base setup it refreshes the arena header, and it gives
 * the title bar an arena home button. It turns ArenaManager.isEnabled on when entering the scene
 * and off once the exit has finished. Item taps are ignored, and the info button opens the arena
 * description dialog.
 */
using UnityEngine;
using GameStat = TOSGameConfig.GameStat;

public class Arena_ListPrefab_View : ListView
{
    public Arena_ListPrefab_View() : base() { }

    public override void Setup(View.ViewData data = null){
		base.Setup(data);
        MenuLayer.GetArenaHeader().UpdateAllInfo();
    }

	public override void SetupTitleBar()
	{
		// The base sets up the title bar before the arena button is added, so the button is there
		// to adjust.
		base.SetupTitleBar ();
		titleBar.haveButton = true;
		titleBar.button.SetArenaHomeBtn(false);
	}

	//進入場景時需開啟 ArenaHeader HP 倒數&回復機制 並使用 Arena 自身的 HP
	public override bool ShouldEnterScene()
	{
		ArenaManager.GetInstance().isEnabled = true;
		return base.ShouldEnterScene();
	}
	
	//需在離開場景後才關閉 HP 倒數
	public override void OnItemTapped(object data, ScrollMenuOption listOption){}
	public override void OnExitDidFinish()
	{
		ArenaManager.GetInstance().isEnabled = false;
		base.OnExitDidFinish();
	}

    public override void InfoPressed()
    {
		// Info 說明
		PresetDialog.Show.Arena_ArenaDescription(() => 
		{ }, "DIALOG_500");
    }
}
