/*
 * Builds and runs the in-battle pause menu: a panel with stage, floor, wave and round labels above
 * a column of tappable options. Setup stores the instance in a static field, lays out the options
 * and centres the container. WillEnter later fills the labels through that field, so Setup must
 * run first. OnEnter and OnExit slide the container in and out horizontally, and the quit option
 * leads to a confirmation dialog that ends the run.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Overlay_GamePlay_MainMenu_View : View
{
	/// <summary>
	/// Pairs a label with the action run when it is tapped; Setup turns each one into a
	/// ScrollMenuOptionCardOption.
	/// </summary>
	public class Option
	{
		public string title;
		public System.Action action;
		
		public Option (string title, System.Action action)
		{
			this.title = title;
			this.action = action;
		}
	}
	
	// 單例
	static private Overlay_GamePlay_MainMenu_View _instance;
	
	public GameObject attributeRestraint_GO;
	public GameObject contentContainer_GO;
	public GameObject cardInfoContainer_GO;
	public GameObject optionsContainer_GO;
	public TextMesh stageName_TM;
	public TextMesh floorName_TM;
	public TextMesh battleName_TM;
	public TextMesh roundNumber_TM;
	public TextMesh uidDispaly_TM;

	private float cardOptionPadding = Common.GAMEPLAY_OVERLAY_OPTION_PADDING;
	private float screenDiff = Common.GAMEPLAY_OVERLAY_SCREEN_DIFF;	// 畫面預留高度差
	
	public override void WillEnter ()
	{
		base.WillEnter ();

		if(_instance.uidDispaly_TM != null)
		{
			_instance.uidDispaly_TM.text = Common.ColorText("UID: "+Game.runtimeData.user.displayUid, Color.yellow);
		}
		//現在關卡顯示
		if(Game.runtimeData.currentStage != null)
		{
			_instance.stageName_TM.text = Locale.t(Game.runtimeData.currentStage.name);
		}
		
		if(Game.runtimeData.currentFloor != null)
		{
			_instance.floorName_TM.text = Locale.t(Game.runtimeData.currentFloor.name);
			
			//repeateChallenge
			if(Game.runtimeData.currentFloor !=null && Game.runtimeData.currentStage != null && Game.runtimeData.currentStage.type==Stage.Type.UNLIMITED_LOOP){
				int repeatCount=0;
				int currentWaveIndex=0;
				int totalWaveIndex=0;
				if(Game.runtimeData.repeatChallengeRecord !=null){
					// If several records share this floor id, the last one read supplies the
					// repeat count. With no matching record, repeatCount stays 0.
					foreach(var record in Game.runtimeData.repeatChallengeRecord){
						if(record.floorId==Game.runtimeData.currentFloor.floorId){
							repeatCount=record.completeCount;
						}
					}
				}
				
				// Wave numbers continue across completed repeats. With repeatCount 2,
				// displayTotalWave 5 and a display index of 3, this gives 3 + 2*5 = 13 and a total
				// of 5 + 2*5 = 15, so the label reads Battle 13/15.
				currentWaveIndex=Labyrinth.instance. displayCurrentWaveIndex [Game.runtimeData.currentWaveIndex]+ repeatCount* Labyrinth.instance.displayTotalWave;
				totalWaveIndex=Labyrinth.instance.displayTotalWave+repeatCount* Labyrinth.instance.displayTotalWave;
				// An extra wave shows the word Extra instead of any count.
				_instance.battleName_TM.text = Game.runtimeData.currentWave.isExtra ? "Extra" : "Battle "+currentWaveIndex+"/"+totalWaveIndex;
			}
			else if(Game.runtimeData.currentStage.type==Stage.Type.GAIN_SCORE_BY_MONSTER_KILL)
			{
				//divine realm 神界
				_instance.battleName_TM.text = Game.runtimeData.currentWave.isExtra ? "Extra" : "Battle "+ Labyrinth.instance.displayCurrentWaveIndex [Game.runtimeData.currentWaveIndex];
			} else {
				//repeateChallenge
				int currentWaveIndex=0;
				currentWaveIndex=Labyrinth.instance. displayCurrentWaveIndex [Game.runtimeData.currentWaveIndex];
				
				int totalWaveIndex=0;
				if(Labyrinth.instance != null) {
					totalWaveIndex = Labyrinth.instance.displayTotalWave;
				}
				_instance.battleName_TM.text = Game.runtimeData.currentWave.isExtra ? "Extra" : "Battle "+currentWaveIndex+"/"+totalWaveIndex;
			}
		}
		
		// Clamped to the range 0..99999, so 123456 displays as Round 99999 and a negative count
		// displays as Round 0.
		_instance.roundNumber_TM.text = "Round "+Mathf.Max(0, Mathf.Min(RestoreGameplay.moveGemRound, 99999));
	}
	
	public override void Setup (View.ViewData data = null)
	{
		_instance = this;

		List<Overlay_GamePlay_MainMenu_View.Option> _listOptions = new List<Overlay_GamePlay_MainMenu_View.Option> ();
		
		// 卡片資訊直接定位到最底
		float y = attributeRestraint_GO.GetComponent<BoxCollider> ().size.y * -1 - cardOptionPadding * 3;
		// y starts one attribute-panel height plus three paddings below the top, and both the card
		// info and the first option sit there. For example, a height of 100 and a padding of 10
		// give y = -130.
		cardInfoContainer_GO.transform.localPosition = new Vector3 (cardInfoContainer_GO.transform.localPosition.x, y, cardInfoContainer_GO.transform.localPosition.z);
		
		// 創建可點擊選項
		_listOptions.Add (
			new Overlay_GamePlay_MainMenu_View.Option (
				Locale.t ("MENU_16"),			// 設定
				() => {
					AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);
					ViewController.SwitchView (ViewIndex.OVERLAY_GAMEPLAY_SETTING);
				}
			)
		);


		// The drop-rewards option is left out on GAIN_SCORE_BY_MONSTER_KILL stages.
		if(Game.runtimeData.currentStage.type!=Stage.Type.GAIN_SCORE_BY_MONSTER_KILL) {
			_listOptions.Add (
				new Overlay_GamePlay_MainMenu_View.Option (
					Locale.t ("MENU_60"),			// 戰鬥掉落獎勵
					() => {
						AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);
						ViewController.SwitchView (ViewIndex.OVERLAY_GAMEPLAY_REWARDS);
					}
				)
			);
		}

		_listOptions.Add (
			new Overlay_GamePlay_MainMenu_View.Option (
				Locale.t ("LABEL_66"),
				() => {
					AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);
					_QuitGameConfirmation ();
				}
			)
		);

		_listOptions.Add (
			new Overlay_GamePlay_MainMenu_View.Option (
				Locale.t ("LABEL_CANCEL"),		// 取消
				() => {
					if (PushChat.instance != null) {
						PushChat.instance.ImmediateForceQuit ();
					}
					// Cancel closes any PushChat instance and returns to the previous view rather
					// than to the empty view.
					ViewController.Back ();
				}
			)
		);
		
		foreach (Option option in _listOptions)
		{
			ScrollMenuOptionCardOption smoco = ScrollMenuOptionCardOption.Create (option.title, option.action, null);
			smoco.transform.parent = optionsContainer_GO.transform;
			smoco.transform.localPosition = new Vector3 (0, y, 0);
			smoco.transform.localScale = Vector3.one;
			// Each option moves y down by its own collider height plus one padding. Options of
			// height 60 starting from y = -130 land at -130 and -200, leaving y at -270.
			y -= smoco.collider.bounds.size.y;
			
			// 與上方間距
			y -= cardOptionPadding;
		}
		
		Vector3 containerPos = contentContainer_GO.transform.localPosition;
		
		// Centres the content within screenDiff. With a screenDiff of 800, a card info height of
		// 200 and y at -270, the container sits at -(800 - 470) / 2 = -165.
		containerPos.y = -((screenDiff) - (cardInfoContainer_GO.GetComponent<Collider> ().bounds.size.y + (-y))) / 2;
		
		contentContainer_GO.transform.localPosition = containerPos;
		
		base.Setup (data);
	}
	
	private void _QuitGameConfirmation ()
	{
		DialogBuilder db = new DialogBuilder ();
		
		// In tutorial mode the dialog only informs the player and offers a single OK button with
		// no action.
		if (Game.tutorialMode) {
			db.SetMessage (Locale.t ("DIALOG_160"));
			db.AddButton(Locale.t("LABEL_OK"), null);
		} else {
			db.SetTitle (Locale.t ("DIALOG_27"));
			// No-retry floors warn with the wave reached. In unlimited-loop stages that wave is
			// offset by completed repeats as in WillEnter; otherwise the raw currentWaveIndex is
			// shown.
			if(Game.runtimeData.currentFloor.isNoRetry) {
				
				if(Game.runtimeData.currentStage !=null && Game.runtimeData.currentStage.type == Stage.Type.UNLIMITED_LOOP) {
					int repeatCount=0;
					int currentWaveIndex=0;
					if(Game.runtimeData.repeatChallengeRecord !=null) {
						foreach(var record in Game.runtimeData.repeatChallengeRecord){
							if(record.floorId==Game.runtimeData.currentFloor.floorId) {
								repeatCount=record.completeCount;
							}
						}
					}
					currentWaveIndex = Labyrinth.instance. displayCurrentWaveIndex [Game.runtimeData.currentWaveIndex]+ repeatCount* Labyrinth.instance.displayTotalWave;
					db.SetMessage (Locale.t ("DIALOG_180", "@num", currentWaveIndex));
				} else {
					db.SetMessage (Locale.t ("DIALOG_180", "@num", Game.runtimeData.currentWaveIndex));
				}
			}  else if(GuildWarfareManager.GetInstance().isOffenseMode){
				db.SetMessage(Locale.t("DIALOG_1060"));
			}else {
				db.SetMessage (Locale.t ("DIALOG_17"));
			}
			
			
			db.AddButton (
				Locale.t ("LABEL_OK"),
				() => {
					RestoreGameplay.End (false, true, true);
	                
					GameMenuLayer.Hide();
					
					
					if (PushChat.instance != null)
					{
						PushChat.instance.ImmediateForceQuit ();
					}
					Labyrinth.instance.GiveUpRetry ();	// the floor given up ("floor/fail"), back to the floors
	            
				}
			);
			
			db.AddButton(Locale.t("LABEL_CANCEL"), null);
		}
		
		db.Show ();
	}


	
	public override float OnEnter ()
	{
		// The container is first placed at x 960 and then tweened to x 320 over 0.3 seconds;
		// OnExit runs the same move in reverse.
		contentContainer_GO.transform.localPosition = new Vector3 (960, contentContainer_GO.transform.localPosition.y, 0);
		
		iTween.MoveTo (contentContainer_GO, iTween.Hash (
			"x", 320f,
			"time", 0.3f,
			"islocal", true
		));
		
		return base.OnEnter ();
	}
	
	public override float OnExit ()
	{
		contentContainer_GO.transform.localPosition = new Vector3 (320, contentContainer_GO.transform.localPosition.y, 0);
		
		iTween.MoveTo (contentContainer_GO, iTween.Hash (
			"x", 960f,
			"time", 0.3f,
			"islocal", true
		));
		
		return base.OnExit ();
	}
	
	public override void OnExitDidFinish ()
	{
		base.OnExitDidFinish ();
	}
	
	public override void BackPressed ()
	{
		ViewController.SwitchView (ViewIndex.EMPTY_VIEW);
		GameMenuLayer.Hide ();
		
		SkillInstance.SetEffectEvent();
		
		AudioController.sfx.Play (TOS.SfxId.BACK_PRESS);
	}
}
