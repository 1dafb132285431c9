using UnityEngine;
using GameStat = TOSGameConfig.GameStat;

/// <summary>
/// Arena list screen that ignores item taps and toggles the arena HP timer around entry and exit.
/// </summary>
public class Arena_ListView : ListView
{
    public Arena_ListView() : base() { }

    //不需做選擇單項
    public override void OnItemTapped(object data, ScrollMenuOption listOption)
    {
    }

    //進入場景時需開啟 ArenaHeader HP 倒數&回復機制 並使用 Arena 自身的 HP
    public override bool ShouldEnterScene()
    {
        ArenaManager.GetInstance().isEnabled = true;
        return base.ShouldEnterScene();
    }
	
    //需在離開場景後才關閉 HP 倒數
    public override void OnExitDidFinish(){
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
