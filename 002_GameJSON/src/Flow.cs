/*
 * Static menu-flow helpers move the player from a menu into a floor, arena or mode screen. Most
 * Enter methods first call _EnterFloor, which records the current story, zone, stage and floor in
 * Game and checks stamina before it runs a continuation. That continuation switches view through a
 * callback, fetches helpers and stores them in a ViewData under "KEY_HELPERLIST". It sets
 * backViewIndex to the calling view and opens a team or helper selection view. If the fetch fails,
 * NoListReturn shows a failure dialog and then returns to the calling view, and the Share methods
 * consume the shared Game.runtimeData.isNewCard flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameJSON;

/// <summary>
/// Wraps a listener NMessage: its alert text becomes the body, and its alertType string sets the
/// type.
/// </summary>
public class NotificationMessage
{
	public Type type;
	public string messageBody = string.Empty;
	public enum Type
	{
		NONE,
		MAIL
	}

	public NotificationMessage(AndroidNoticaitonListener.NMessage nMessage)
	{
        messageBody = nMessage.alert;
        int alertType = 0;
        // TryParse leaves alertType at 0 when parsing fails, so an input such as "abc" gives NONE;
        // only an exact value of 1 gives MAIL.
        int.TryParse(nMessage.alertType,out alertType);
        if(alertType==1)
        {
            type = Type.MAIL;
        }else
		{
			type = Type.NONE;
		}
        
	}

}

public class Flow
{
	/// <summary>
	/// Shared failure path for the helper-list fetches: it shows the preset fail dialog and hands
	/// it onComplete, which every caller uses to switch back to its own view.
	/// </summary>
	public static void NoListReturn(System.Action onComplete){
		PresetDialog.Show.Action_Fail (onComplete);
	}
		

	/// <summary>
	/// Creates the Owl before building the dialog so the button callbacks can Kill Owl.instance. If
	/// the item is not yet owned, the item name and its stage name appear in coloured text with a
	/// button that runs ToStage; if it is owned, only the name and Cancel appear.
	/// </summary>
	public static void ShowItemMessage(int itemId) {
		Owl.Create (false);
		var builder = new DialogBuilder();
		if(!Common.HasStoryItem(itemId)){
			builder.SetMessage (Common.ColorText (Common.ItemId2Name (itemId), 255, 198, 0, 255) + "\n" + Locale.t("LABEL_881", "@stage", Common.ColorText (StoryItem.GetStageByItemId (itemId).name, 255, 198, 0, 255)));
		builder.AddButton (Locale.t (""), delegate { Owl.instance.Kill (); });
		builder.AddButton (Locale.t ("LABEL_809"), delegate {
				ToStage(StoryItem.GetStageByItemId (itemId));
			});
		builder.AddButton (Locale.t ("LABEL_CANCEL"), delegate { Owl.instance.Kill (); });
		}else{
			builder.SetMessage (Common.ItemId2Name (itemId));
			builder.AddButton (Locale.t ("LABEL_CANCEL"), delegate { Owl.instance.Kill (); });
		}
		builder.Show ();
	}
		
	/// <summary>
	/// Both branches call Owl.instance.Kill, so this expects an Owl to exist, as ShowItemMessage
	/// sets one up first. Without floor 88 in completedFloorIds only an info dialog appears;
	/// otherwise zone then stage are set and the world-map floor view opens with GUILD_MAIN as its
	/// back view.
	/// </summary>
	public static void ToStage(Stage stage){
		if(!Game.runtimeData.completedFloorIds.Contains(88)){
			var builder = new DialogBuilder();
			builder.SetMessage(Locale.t("DIALOG_391"));
			builder.AddButton(Locale.t("LABEL_OK"), delegate { Owl.instance.Kill(); });
			builder.Show();
		} else {
			Owl.instance.Kill ();
			Game.SetCurrentZone (stage.zone.zoneId);
			Game.SetCurrentStage (stage);
			View.ViewData viewData = new View.ViewData ();
			viewData.backViewIndex = ViewIndex.GUILD_MAIN;
			ViewController.SwitchView(ViewIndex.WORLDMAP_FLOOR, viewData);
		}
	}

	/// <summary>
	/// Runs the stamina check and then onComplete directly, with no helper fetch or view switch
	/// added.
	/// </summary>
	public static void EnterFloorWithoutHelperSelection (Floor floor, ViewIndex currentViewIndex, System.Action onComplete)
	{
		_EnterFloor (floor, currentViewIndex, onComplete);
	}

	/// <summary>
	/// Creates viewData on demand when the caller passes null and always overwrites its
	/// backViewIndex. Only this failure path also clears isEnteringUltimateEvolveFloor before going
	/// back.
	/// </summary>
	public static void EnterFloor (Floor floor, ViewIndex currentViewIndex, View.ViewData viewData = null)
	{
		_EnterFloor (floor, currentViewIndex, delegate() {
			ViewController.SwitchView (delegate() {
				Game.GetHelperList (floor.floorId, delegate(List<Helper> helpers) {
					if (viewData == null) {
						viewData = new View.ViewData ();
					}
					viewData.backViewIndex = currentViewIndex;
					viewData.setParamObject ("KEY_HELPERLIST", helpers);
					ViewController.SwitchView (ViewIndex.WORLDMAP_HELPER_SELECTION, viewData);
				}, delegate() {
					NoListReturn(delegate{
	                    Game.runtimeData.isEnteringUltimateEvolveFloor = false;
						ViewController.SwitchView(currentViewIndex);
					});
				});
			});
		});
	}

	/// <summary>
	/// Skips the helper fetch and passes viewData unchanged, possibly null, to the play-confirm
	/// view.
	/// </summary>
	public static void EnterSuggestTeamFloor (Floor floor, ViewIndex currentViewIndex, View.ViewData viewData = null)
	{
		_EnterFloor (floor, currentViewIndex, delegate() {
			ViewController.SwitchView (ViewIndex.WORLDMAP_PLAY_CONFIRM, viewData);
		});
	}

	/// <summary>
	/// The helpers are read from the GuildWarController singleton after the success callback, so
	/// the fetch must have filled helperList by then.
	/// </summary>
	public static void EnterPVEFloor (Floor floor, ViewIndex currentViewIndex, View.ViewData viewData = null)
	{
		_EnterFloor (floor, currentViewIndex, delegate() {
			ViewController.SwitchView (delegate() {
				Game.GetHelperListInGuildWar (delegate() {
					if (viewData == null) {
						viewData = new View.ViewData ();
					}
					viewData.backViewIndex = currentViewIndex;
					viewData.setParamObject ("KEY_HELPERLIST", GuildWarController.GetInstance ().helperList);
					ViewController.SwitchView (ViewIndex.WORLDMAP_HELPER_SELECTION, viewData);
				}, delegate() {
					NoListReturn(delegate{
						ViewController.SwitchView(currentViewIndex);
					});
				});
			});
		});
	}
		
	/// <summary>
	/// Does not call _EnterFloor, so it runs no stamina check, sets no current floor and puts no
	/// helper list into viewData.
	/// </summary>
	public static void EnterAnrenaFloor (int arenaId, ViewIndex currentViewIndex, View.ViewData viewData = null)
	{
		ViewController.SwitchView (delegate() {
			ArenaManager.GetInstance ().GetArenaHelper (delegate() {
				if (viewData == null) {
					viewData = new View.ViewData ();
				}
				viewData.backViewIndex = currentViewIndex;
				ViewController.SwitchView (ViewIndex.ARENA_SELECT_TEAM, viewData);
			}, delegate() {
				NoListReturn (delegate {
					ViewController.SwitchView (currentViewIndex);
				});
			});
		});
	}


	/// <summary>
	/// Fetches helpers for the floor id held by GuildWarfareManager rather than floor.floorId, and
	/// stores them both in that manager and in viewData.
	/// </summary>
	public static void EnterGuildWarfareFloor(Floor floor, ViewIndex currentViewIndex, View.ViewData viewData = null)
	{
		_EnterFloor (floor, currentViewIndex, delegate() {
			ViewController.SwitchView (delegate() {
				Game.GuildWarfareHelperList (GuildWarfareManager.GetInstance ().selectedGuildWarfareFloorId, delegate(List<Helper> helpers) {
					if (viewData == null) {
						viewData = new View.ViewData ();
					}
					GuildWarfareManager.GetInstance().helpers = helpers;
					viewData.backViewIndex = currentViewIndex;
					viewData.setParamObject ("KEY_HELPERLIST", helpers);
					ViewController.SwitchView (ViewIndex.GUILD_WARFARE_SELECT_TEAM, viewData);
				}, delegate() {
					NoListReturn(delegate{
						ViewController.SwitchView(currentViewIndex);
					});
				});
			});
		});
	}

	/// <summary>
	/// Does not call _EnterFloor, so stamina is not checked and no current story, zone, stage or
	/// floor is set. It targets the same select-team view as party mode but keeps its helpers in
	/// OfflineModeManager.
	/// </summary>
	public static void EnterOfflineModeFloor (Floor floor, ViewIndex currentViewIndex, View.ViewData viewData = null)
	{
		ViewController.SwitchView (delegate() {
			Game.GetHelperList (floor.floorId, delegate(List<Helper> helpers) {
				if (viewData == null) {
					viewData = new View.ViewData ();
				}
				OfflineModeManager.GetInstance().helpers = helpers;
				viewData.backViewIndex = currentViewIndex;
				viewData.setParamObject ("KEY_HELPERLIST", helpers);
				ViewController.SwitchView (ViewIndex.PARTY_MODE_SELECT_TEAM, viewData);
			}, delegate() {
				NoListReturn (delegate {
					ViewController.SwitchView (currentViewIndex);
				});
			});
		});
	}

	public static void EnterPartyModeFloor (Floor floor, ViewIndex currentViewIndex, View.ViewData viewData = null)
	{
		_EnterFloor (floor, currentViewIndex, delegate() {
			ViewController.SwitchView (delegate() {
				Game.GetHelperList (floor.floorId, delegate(List<Helper> helpers) {
					if (viewData == null) {
						viewData = new View.ViewData ();
					}
					PartyModeManager.GetInstance().helpers = helpers;
					viewData.backViewIndex = currentViewIndex;
					viewData.setParamObject ("KEY_HELPERLIST", helpers);
					ViewController.SwitchView (ViewIndex.PARTY_MODE_SELECT_TEAM, viewData);
				}, delegate() {
					NoListReturn (delegate {
						ViewController.SwitchView (currentViewIndex);
					});
				});
			});
		});
	}

	public static void EnterBuDoBattleFloor (Floor floor, ViewIndex currentViewIndex, View.ViewData viewData = null)
	{
		_EnterFloor (floor, currentViewIndex, delegate() {
			ViewController.SwitchView (delegate() {
				Game.GetBudoHelperList (floor.floorId, delegate(List<Helper> helpers) {
					if (viewData == null) {
						viewData = new View.ViewData ();
					}
					BudoBattleManager.GetInstance().helpers = helpers;
					viewData.backViewIndex = currentViewIndex;
					viewData.setParamObject ("KEY_HELPERLIST", helpers);
					ViewController.SwitchView (ViewIndex.BUDO_BATTLE_SELECT_TEAM, viewData);
				}, delegate() {
					NoListReturn (delegate {
						ViewController.SwitchView (currentViewIndex);
					});
				});
			});
		});
	}

	/// <summary>
	/// The callback replaces ViewController.lastViewIndexs with an empty list.
	/// </summary>
	public static void EnterMPRoom(ViewIndex currentViewIndex)
	{
		_EnterMPRoom(currentViewIndex, delegate {
			ViewController.lastViewIndexs = new List<ViewIndex>();
		});
	}


	/// <summary>
	/// Story is set only when storyId &gt; 0, so 0 keeps the previous story. Zone, stage and floor
	/// are set before the stamina test, so they change even when entry is refused. A floor cost
	/// above maxStamina shows a dialog and onComplete never runs; a cost above currentStamina opens
	/// the out-of-stamina flow; otherwise onComplete runs at once. For example, with max 50 and
	/// current 20, a 30-stamina floor takes the middle branch.
	/// </summary>
	private static void _EnterFloor (Floor floor, ViewIndex currentViewIndex, System.Action onComplete)
	{
		AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);

		if (floor.stage.storyId > 0) {
			Game.SetCurrentStory (floor.stage.storyId);
		}

		Game.SetCurrentZone (floor.stage.zoneId);
		Game.SetCurrentStage (floor.stage);
		Game.SetCurrentFloor (floor);

		if (Game.runtimeData.user.maxStamina < floor.stamina) {
			PresetDialog.Create.User_Not_Enough_Max_Stamina (null);
		} else if (Game.runtimeData.user.currentStamina < floor.stamina) {
			ViewController.SwitchView (delegate() {
				_OutOfStamina (floor, currentViewIndex, delegate() {
					// After recovery, the original continuation runs only once the recovery
					// cutscene finishes.
					CutsceneAnimationController.Create.StaminaRecovery (immediately: false, onComplete: delegate() {
						if (onComplete != null) {
							onComplete ();
						}
					});
					// This runs immediately after the cutscene starts, not inside its completion
					// callback.
					ViewController.waiting = false;
				}, delegate() {
					// When the player declines recovery, the override team is reset before the
					// view returns to where the player came from.
					Game.ResetOverrideTeam ();
					ViewController.SwitchView (currentViewIndex);
				});
			});
		} else {
			if (onComplete != null) {
				onComplete ();
			}
		}

	}

	/// <summary>
	/// Shows a dialog with only a DIALOG_74 title and a plain OK button.
	/// </summary>
	public static void _OutOfMaxStamina (Floor floor)
	{
		var builder = new DialogBuilder();
		builder.SetTitle(Locale.t("DIALOG_74"));
		builder.AddButton(Locale.t("LABEL_OK"));
		builder.Show (false);
	}


	public static void _OutOfStamina (Floor floor, ViewIndex currentViewIndex, System.Action onCompleteAction, System.Action onFailAcion)
	{
		PresetDialog.Create.User_Not_Enough_Stamina (currentViewIndex,onCompleteAction, onFailAcion);

	}

	/// <summary>
	/// onComplete is called with no null check, so callers must supply one. Below 3 stars the flag
	/// is cleared silently. From 3 stars up, a share happens only while isNewCard is set, and the
	/// flag is cleared first so a repeat call does not share twice.
	/// </summary>
	public static void ShareNewCard(Card card, System.Action onComplete){
		if (card.star < 3) {
			Game.runtimeData.isNewCard = false;
			onComplete ();
		} else {
			Watchdog.Log("[Share New Card]" + card.name + "-->" + Game.runtimeData.isNewCard);
			if (Game.runtimeData.isNewCard) {
				Game.runtimeData.isNewCard = false;
				SocialSharing socialSharing = new SocialSharing (ChatManager.MessageType.NEW_CARD, card);
				socialSharing.Share (onComplete);
			} else {
				onComplete ();
			}
		}
	}

	/// <summary>
	/// Same flag handling as ShareNewCard, with the rune's star as the threshold.
	/// </summary>
	public static void ShareNewCard_Rune(Rune rune, System.Action onComplete){
		if (rune.star < 3) {
			Game.runtimeData.isNewCard = false;
			onComplete ();
		} else {
			Watchdog.Log("[Share New Card]" + rune.name + "-->" + Game.runtimeData.isNewCard);
			if (Game.runtimeData.isNewCard) {
				Game.runtimeData.isNewCard = false;
				SocialSharing socialSharing = new SocialSharing (ChatManager.MessageType.NEW_CARD, rune);
				socialSharing.Share (onComplete);
			} else {
				onComplete ();
			}
		}
	}

	/// <summary>
	/// Same flag handling as ShareNewCard, except that the threshold reads rare rather than star.
	/// </summary>
	public static void ShareNewCard_RuneEssence(RuneEssence runeEssence, System.Action onComplete){
		if (runeEssence.rare < 3) {
			Game.runtimeData.isNewCard = false;
			onComplete ();
		} else {
			Watchdog.Log("[Share New Card]" + runeEssence.name + "-->" + Game.runtimeData.isNewCard);
			if (Game.runtimeData.isNewCard) {
				Game.runtimeData.isNewCard = false;
				SocialSharing socialSharing = new SocialSharing (ChatManager.MessageType.NEW_CARD, runeEssence);
				socialSharing.Share (onComplete);
			} else {
				onComplete ();
			}
		}
	}

	private static void _EnterMPRoom(ViewIndex currentViewIndex, System.Action onComplete)
	{
		AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);
	}


	/// <summary>
	/// Sharing thins out at lower levels: it fires every 50 levels up to 100, every 20 up to 200,
	/// every 10 up to 300 and every 5 beyond. So 100, 120 and 305 share, while 130 does not (130 %
	/// 20 = 10).
	/// </summary>
	public static void UserLevelUp (int level, bool isStaminaAdded, bool isTeamCostAdded, bool isTeamRoomAdded, System.Action onComplete)
	{
		bool isShareLevel = false;
		if (level <= 100) {
			isShareLevel = level % 50 == 0;
		} else if (level <= 200) {
			isShareLevel = level % 20 == 0;
		} else if (level <= 300) {
			isShareLevel = level % 10 == 0;
		} else {
			isShareLevel = level % 5 == 0;
		}
		if (isShareLevel) {
			SocialSharing socialSharing = new SocialSharing (ChatManager.MessageType.LEVEL_UP, level);
			// The share starts without waiting, so the level-up cutscene plays regardless of its
			// outcome.
			socialSharing.Share ();
		}
		CutsceneAnimationController.Create.UserLevelUp (level, isStaminaAdded, isTeamCostAdded, isTeamRoomAdded, onComplete : delegate() {
			if (onComplete != null) {
				onComplete ();
			}
		});
	}
}
