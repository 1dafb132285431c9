/*
 * Edits the player's defense team through a working copy kept in ArenaManager.tempSelfDefenseTeam.
 * Setup creates the copy when it is missing, then applies any picker result that came back in the
 * view data. ShouldEnterScene binds the team detail and buttons to that copy. Tapping a slot or
 * the change-whole-team button switches to a picker view, and the picker returns here. OnExit
 * keeps the copy only when the next view is one of those pickers or the default team setting, and
 * otherwise clears it. Confirm checks that every slot is filled and that the change cooldown has
 * passed before asking to save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Arena_SelfDefenseTeamSetting_View : Arena_ListPrefab_View
{

	/// <summary>
	/// View-data keys. Setup reads KEY_TARGET_SLOT and KEY_FRIENDS_LIST.
	/// </summary>
	public const string KEY_FRIENDS_LIST = "KEY_FRIENDS_LIST";
	public const string KEY_TEMPORARY_TEAM = "KEY_TEMPORARY_TEAM";
	public const string KEY_TEMPORARY_TEAMS     = "KEY_TEMPORARY_TEAMS";
	public const string KEY_TARGET_SLOT = "KEY_TARGET_SLOT";

	public const string KEY_LAST_OF_TEAM        = "KEY_LAST_OF_TEAM";

	public UnityEngine.GameObject     container_GO;

	public UnityEngine.Transform     defenseTeamDetailContainer_T;

	public UnityEngine.Transform     changeWholeTeamButtonContainer_T;

	public UnityEngine.Transform     confirmButtonContainer_T;

	public UnityEngine.Transform     enemyAttributeDescriptionDialogContainer_T;

	public Arena_DefenseTeamDetail     defenseTeamDetail;

	public Arena_EnemyAttributeDescriptionDialog     enemyAttributeDescriptionDialog;

	public SingleButton     changeWholeTeamButton;

	public SingleButton     confirmButton;

	/// <summary>
	/// Filled in Setup from the KEY_FRIENDS_LIST parameter.
	/// </summary>
	public List<Helper>     _friends;

	private View.ViewData     _viewData;

	private static float     _storedPosition = 0;

		public Arena_SelfDefenseTeamSetting_View()
	{
		this._viewData     = new View.ViewData();
	}

	public override void InfoPressed()
	{
		PresetDialog.Show.Arena_ArenaDescription(delegate()
		{
		}, "DIALOG_514");
	}

	public override void Setup(View.ViewData data = null)
	{
		base.Setup(data);
		this._titleName = Locale.t("MENU_219");
		// The copy is only created when null, so edits survive a round trip through a picker view.
		if (ArenaManager.GetInstance().tempSelfDefenseTeam == null)
		{
			ArenaManager.GetInstance().ResetTempSelfDefenseTeam();
		}
		// A single-slot result from the single-teammate picker; it is applied only when the slot
		// holds a card.
		TeamSlot teamSlot = data.paramObject<TeamSlot>("KEY_TARGET_SLOT");

		if (teamSlot != null)
		{
			if (teamSlot.isCard)
			{
				ArenaManager.GetInstance().SetSelfDefenseTeamCardSlot(teamSlot.index, teamSlot.card);
			}
		}
		// A whole-team result from the multi-teammate picker, stored in the working copy.
		Card[] pickedTeam = data.paramObject<Card[]>(ArenaManager.KEY_MANAGE_DEFENSE_TEAM);
		if (pickedTeam != null)
		{
			ArenaManager.GetInstance().SetSelfDefenseTeam(pickedTeam);
		}
		this._viewData = data;
		this._friends = this._viewData.paramObject<List<Helper>>("KEY_FRIENDS_LIST");
	}

	public override void SetupTitleBar()
	{
		base.SetupTitleBar();
	}

	public override bool ShouldEnterScene()
	{
		// Sets the container's local x to -640 and keeps its y and z.
		this.container_GO.transform.localPosition = new Vector3(-640f, this.container_GO.transform.localPosition.y, this.container_GO.transform.localPosition.z);
		this.changeWholeTeamButton                = SingleButton.Create(this.changeWholeTeamButtonContainer_T);
		this.changeWholeTeamButton.SetUp(Locale.t("MENU_32"), "dialog_green_btn", string.Empty, "dialog_green_btn_hover");
		this.changeWholeTeamButton.CleanTap();
		this.changeWholeTeamButton.onTap   += delegate()
		{
			this.ChangeWholeTeamButtonOnTapAction();
		};
		this.confirmButton                 = SingleButton.Create(this.confirmButtonContainer_T);
		this.confirmButton.SetUp(Locale.t("LABEL_OK"), "dialog_green_btn", string.Empty, "dialog_green_btn_hover");
		this.confirmButton.CleanTap();
		this.confirmButton.onTap += delegate()
		{
			this.ConfirmButtonOnTapAction();
		};
		this.enemyAttributeDescriptionDialog = ResourcesManager.PrefabLoader.Load<Arena_EnemyAttributeDescriptionDialog>(ResourcesManager.PrefabLoader.ID.Arena_EnemyAttributeDescriptionDialog_Prefab, this.enemyAttributeDescriptionDialogContainer_T);
		this.defenseTeamDetail               = ResourcesManager.PrefabLoader.Load<Arena_DefenseTeamDetail>(ResourcesManager.PrefabLoader.ID.Arena_DefenseTeamDetail_Prefab, this.defenseTeamDetailContainer_T);
		// The detail shows the working copy at the floor's master rank and level. Slot taps open
		// the single picker, and the second callback opens the attribute description.
		this.defenseTeamDetail.Setup(ArenaManager.GetInstance().tempSelfDefenseTeam, ArenaManager.GetInstance().selectedArenaFloor.masterRank, ArenaManager.GetInstance().selectedArenaFloor.masterLevel, new Action<int, Card>(this._OnCardIconSelect), new Action<int, Card>(this.EnemyAttributeDescriptionDialogDisplay), null, null, true);
		return base.ShouldEnterScene();
	}

	public override float OnEnter()
	{
		return base.OnEnter();
	}

	public void EnemyAttributeDescriptionDialogDisplay(int slotIndex, Card card)
	{
		string description = Locale.t("BOSS_DESC_" + ArenaManager.GetInstance().GetEnemyAttributeIDByMonsterID(card.monsterId, ArenaManager.GetInstance().selectedArenaFloor.masterRank));
		this.enemyAttributeDescriptionDialog.Setup(card, 1, description);
		this.enemyAttributeDescriptionDialog.Display();
	}

	public void ChangeWholeTeamButtonOnTapAction()
	{
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		View.ViewData viewData      = new View.ViewData();
		// Copies into a new array of the same length, so the picker gets its own array and not the
		// one ArenaManager holds.
		Card[] teamCopy                = new Card[ArenaManager.GetInstance().tempSelfDefenseTeam.Length];
		for (int i = 0; i < ArenaManager.GetInstance().tempSelfDefenseTeam.Length; i++)
		{
			teamCopy[i] = ArenaManager.GetInstance().tempSelfDefenseTeam[i];
		}
		viewData.setParamObject(ArenaManager.KEY_MANAGE_DEFENSE_TEAM, teamCopy);
		ViewController.SwitchView(ViewIndex.ARENA_SELECT_MULTI_DEFENSE_TEAMMATE, viewData);
	}

	public void ConfirmButtonOnTapAction()
	{
		bool isTeamComplete = true;
		// The team counts as incomplete as soon as one slot has cardId 0. An array with no slots
		// counts as complete.
		for (int i = 0; i < ArenaManager.GetInstance().tempSelfDefenseTeam.Length; i++)
		{
			if (ArenaManager.GetInstance().tempSelfDefenseTeam[i].cardId == 0)
			{
				isTeamComplete = false;
				break;
			}
		}
		// The cooldown is checked after completeness. A complete team with the cooldown passed
		// gets a confirm dialog. While the cooldown runs, DIALOG_521 is shown whether the team is
		// complete or not. For example, with teamChangeExpire 1000, a timestamp of 999 takes the
		// second branch. Only an incomplete team with the cooldown passed reaches DIALOG_505.
		if (isTeamComplete && Common.getTimeStamp() >= ArenaManager.GetInstance().selectedArenaFloor.teamChangeExpire)
		{
			DialogBuilder dialogBuilder = new DialogBuilder();
			dialogBuilder.SetMessage(Locale.t("DIALOG_520"), 0f, 0f);
			dialogBuilder.AddButton(Locale.t("LABEL_OK"), delegate
			{
				// On OK, floor details are fetched again. On success the selected team is read,
				// the working copy is cleared and the detail view opens.
				Game.ArenaGetFloorDetails(ArenaManager.GetInstance().selectedArenaId, delegate
				{
					ArenaManager.GetInstance().GetSelectedSelfDefenseTeam();
					ArenaManager.GetInstance().tempSelfDefenseTeam = null;
					ViewController.SwitchView(ViewIndex.ARENA_SELF_DEFENSE_TEAM_DETAIL, this.viewData);
				}, delegate
				{
					// On failure only a warning is logged, and the view stays as it was.
					Debug.LogWarning("save team fail");
				}, true, true);
			}, false, true, 500f, false, 0, false, false, string.Empty);
			dialogBuilder.AddButton(Locale.t("LABEL_CANCEL"), null, false, true, 500f, false, 0, false, false, string.Empty);
			dialogBuilder.Show(false, null, false, false, null);
		}
		else if (Common.getTimeStamp() < ArenaManager.GetInstance().selectedArenaFloor.teamChangeExpire)
		{
			DialogBuilder dialogBuilder2 = new DialogBuilder();
			dialogBuilder2.SetMessage(Locale.t("DIALOG_521"), 0f, 0f);
			dialogBuilder2.AddButton(Locale.t("LABEL_OK"), null, false, true, 500f, false, 0, false, false, string.Empty);
			dialogBuilder2.Show(false, null, false, false, null);
		}
		else
		{
			DialogBuilder dialogBuilder3 = new DialogBuilder();
			dialogBuilder3.SetMessage(Locale.t("DIALOG_505"), 0f, 0f);
			dialogBuilder3.AddButton(Locale.t("LABEL_OK"), null, false, true, 500f, false, 0, false, false, string.Empty);
			dialogBuilder3.Show(false, null, false, false, null);
		}
	}

	private void _OnCardIconSelect(int slotIndex, Card card)
	{
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		View.ViewData viewData      = new View.ViewData();
		// Passes the slot index and its card under KEY_TARGET_SLOT, the same key Setup reads when
		// this view is entered again.
		viewData.setParamObject("KEY_TARGET_SLOT", new TeamSlot(slotIndex, card));
		ViewController.SwitchView(ViewIndex.ARENA_SELECT_SINGLE_DEFENSE_TEAMMATE, viewData);
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		ViewIndex backView = this._viewData.backViewIndex;
		// A backViewIndex of 0 means none was given, so this falls back to the team detail view.
		if ((int)backView == 0)
		{
			backView = ViewIndex.ARENA_SELF_DEFENSE_TEAM_DETAIL;
		}
		ViewController.SwitchView(backView, null, null);
		base.BackPressed();
	}

	public override void OnItemTapped(object data, ScrollMenuOption listOption)
	{
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
	}

	public override float OnExit()
	{
		// These three next views take part in editing, so the working copy is kept for them. Any
		// other destination discards unsaved edits.
		if (ViewController.nextViewIndex != ViewIndex.ARENA_SELECT_SINGLE_DEFENSE_TEAMMATE && ViewController.nextViewIndex != ViewIndex.ARENA_SELECT_MULTI_DEFENSE_TEAMMATE && ViewController.nextViewIndex != ViewIndex.ARENA_DEFAULT_DEFENSE_TEAM_SETTING)
		{
			ArenaManager.GetInstance().tempSelfDefenseTeam = null;
		}
		return base.OnExit();
	}
}
