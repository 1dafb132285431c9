/*
 * Hosts the slot machine screen. Setup wires the info button to a rules dialog, and the title bar
 * gets a button that lists the slot machine missions. The machine itself is created only after the
 * enter transition finishes. A back press leaves for the social menu unless the machine's start
 * button is disabled.
 */
using System;
using UnityEngine;
using TOS;

public class WorldMap_SlotMachine_View : View
{
	WorldMap_SlotMachineController slotMachine;

	#region Implemented from View
	
	public override void Setup (View.ViewData data = null) 
	{
		base.Setup(data);
		_titleName = Locale.t("MENU_246");

		infoBtn.onTap += () =>
		{
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			var db = new DialogBuilder();
			db.AddBackButton();
			db.SetTitle(Locale.t("DIALOG_1017"), 0.0f, 0.0f);
			db.SetMessage(Locale.t("DIALOG_1018")+"\n", 0.0f, 0.0f);

			var dialog = PopUpDialog.Create(db, DialogType.NORMAL);
			dialog.Show(false);
			ViewController.InfoPressed();
		};
	}
	
	public override void SetupTitleBar() 
	{
		base.SetupTitleBar();

		titleBar.EnableButton(
			Locale.t("LABEL_1277"),
			MenuTitleBar.ButtonType.NONE,
			new Action(()=>{
				var content = UserSlotMachineInfo();
				var db = new DialogBuilder();
				db.SetMessage(content, 0.0f, 0.0f);
				db.AddButton(Locale.t("LABEL_OK"), ()=>{}, false, true, 500,false,0,false,false);
				db.AddButton(Locale.t("LABEL_CANCEL"), null, false, true, 500,false,0,false,false);
				db.Show();
			}),
			0
		);
	}

	public string UserSlotMachineInfo()
	{
		// Builds a header line, then one line per mission text, colored yellow when its key is
		// among the user's completed ids. If runtime data or the mission table is null, only the
		// header is returned.
		var toString = string.Empty;

		toString += Locale.t("LABEL_1274");
		toString += "\n";
		if(Game.runtimeData != null && Game.runtimeData.worldmapSlotMachineMission != null)
		foreach(var x in Game.runtimeData.worldmapSlotMachineMission)
		{
			if(Game.runtimeData.user.worldmapSlotMachineData.completeMissionId.Contains(x.Key))
			{
				toString += Common.ColorText(x.Value, Color.yellow);
				toString += "\n";
			}
			else
			{
				toString += x.Value;
				toString += "\n";
			}
		}

		return toString;
	}

	public override float OnEnter()
	{
		MenuLayer.GetHeader().ChangeExpressButtonStatus(true);

		return base.OnEnter();
	}

	public override void OnEnterDidFinish ()
	{
		base.OnEnterDidFinish();

		WorldMap_SlotMachineController.Create(this.transform);
	}

	#endregion
	
	#region Implement From Interface
	
	public override void BackPressed() 
	{
		AudioController.sfx.Play(SfxId.BACK_PRESS);

		if(WorldMap_SlotMachineController.instance != null)
		{
			// While the start button is disabled the back press is ignored, though the back sound
			// has already played.
			if(!WorldMap_SlotMachineController.instance.startButton.enable) return;
			WorldMap_SlotMachineController.instance.OnExit();
		}

		ViewController.SwitchView(ViewIndex.SOCIAL_MENU);
		
		base.BackPressed();
	}
	
	#endregion
}
