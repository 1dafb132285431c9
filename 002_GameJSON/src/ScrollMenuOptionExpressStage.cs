/*
 * Shows one express stage row: a card icon of a monster from the stage's database entry, the stage
 * name, a target text and a proceed button. The target text holds the time left until the stage
 * ends, followed by a label for the display type. The display type also decides where a proceed
 * tap leads, and each of those branches first closes the express map.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using Array = System.Array;
using Helper = global::Helper;
using User = global::User;
using LitJson;
using System.Collections.Generic;
public class ScrollMenuOptionExpressStage : ScrollMenuOption
{
	private CardIcon cardIcon;
	public TextContent title_TC;
	public TextContent target_TC;
	public List<string> titleTexts;
	
	public Button proceedBtn;
	public TextContent proceed_TC;
	
	private Stage stage;
	
	private GameObject _iconObject;
	
	protected override void _Init ()
	{
		gameObject.transform.localScale = Vector3.one;
		stage = (Stage)data;
		
		// The monster comes from Game.database.stages for this stageId, floors index 1. A card
		// with the same values is passed to Create and again to Init.
		cardIcon = CardIcon.Create(new Card(Game.database.stages[stage.stageId].floors[1].monsterId, 0, 1, 0, 0, 0, 0, false, 0), null);
		cardIcon.Init(new Card(Game.database.stages[stage.stageId].floors[1].monsterId, 0, 1, 0, 0, 0, 0, false, 0), -1, false);
		_panel.SetIcon(cardIcon.gameObject);
		_panel.panel_Sprite.color = new Color(0f,0f,0f,0f);
		_panel.cardIconBorder.gameObject.SetActive (false);
		
		
		cardIcon.CleanLongTap ();
		cardIcon.passThrough = true;
		cardIcon.enableHover = false;
		
		proceed_TC.Text = Locale.t ("MENU_248");
		
		title_TC.Text = stage.name;
		
		titleTexts = new List<string> ();
		titleTexts.Add (Common.GetTimeLeftString(Common.timeDifference (stage.endTime, Common.UtcNow)));
		
		switch(stage.expressDisplayType)
		{
		case Stage.ExpressDisplayType.SINGLE_PLAYER_PVE:
			titleTexts.Add(Locale.t ("MENU_206"));
			proceedBtn.onTap = ()=>{
				WorldMap_TOSExpress.GetInstance().Close();
				ViewController.SwitchView(ViewIndex.SINGLE_PLAYER_PVE_MAIN,null,null);	
			};
			break;
		case Stage.ExpressDisplayType.RUINS:
			titleTexts.Add (Locale.t ("ZONE_7"));
			
			proceedBtn.onTap = ()=>{
				WorldMap_TOSExpress.GetInstance().Close();
				// Zone and stage are set first so they are already current when WORLDMAP_FLOOR is
				// switched to.
				Game.SetCurrentZone (stage.zoneId, false);
				Game.SetCurrentStage (stage, false);
				ViewController.SwitchView (ViewIndex.WORLDMAP_FLOOR, null, null);
			};
			break;
		case Stage.ExpressDisplayType.GUILDWAR:
			titleTexts.Add (Locale.t ("LABEL_779"));
			// viewData is built once per init and captured by the tap handler, with the world map
			// as its back view. If entry fails, a network dialog is shown whose callback switches
			// to the world map.
			var viewData = new View.ViewData ();
			viewData.backViewIndex = ViewIndex.WORLDMAP_WORLD_MAP;
			
			proceedBtn.onTap = ()=>{
				WorldMap_TOSExpress.GetInstance().Close();
				ViewController.SwitchView( () => {
				
				Game.EnterGuildWarPanel (() => {
					Game.runtimeData.enterGuildWarFromMap = true;
					ViewController.SwitchView (ViewIndex.GUILD_PVE_MAIN, viewData);
				}, () => {
					PresetDialog.Create.Network_Failed (() => {
						ViewController.SwitchView (ViewIndex.WORLDMAP_WORLD_MAP);
					}).Show ();
				});
				});
			};
			break;
		// NONE falls through to default, so no label is added and proceedBtn.onTap keeps whatever
		// it held before.
		case Stage.ExpressDisplayType.NONE:
			
		default:
			break;
		}
		
		Common.SetNormalText(target_TC, titleTexts.ToArray ());
	}
}
