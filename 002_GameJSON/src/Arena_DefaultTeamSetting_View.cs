/*
 * Edits the player's default arena defense team, which is held in
 * ArenaManager.tempSelfDefenseTeam. Setup applies results coming back from the single and multi
 * teammate selection views. ShouldEnterScene builds the buttons, the attribute dialog and the team
 * detail from that team, and OnEnter and OnExit slide the container between local x -640 and 0.
 * Confirm sends the team to Game.ArenaSetDefaultTeam only when every slot holds a card, and the
 * temporary team is dropped on exit unless the next view is a selection view or this one.
 */
using UnityEngine;
using System.Collections.Generic;
using GameJSON;
public class Arena_DefaultTeamSetting_View : Arena_ListPrefab_View
{
	public const string KEY_FRIENDS_LIST = "KEY_FRIENDS_LIST";
	public const string KEY_TEMPORARY_TEAM = "KEY_TEMPORARY_TEAM";
	public const string KEY_TEMPORARY_TEAMS = "KEY_TEMPORARY_TEAMS";
	/// <summary>
	/// Carries the TeamSlot built in _OnCardIconSelect back into Setup.
	/// </summary>
	public const string KEY_TARGET_SLOT = "KEY_TARGET_SLOT";
	public const string KEY_LAST_OF_TEAM = "KEY_LAST_OF_TEAM";
	public GameObject container_GO;
	public Transform defenseTeamDetailContainer_T;
	public Transform changeWholeTeamButtonContainer_T;
	public Transform confirmButtonContainer_T;
	public Transform enemyAttributeDescriptionDialogContainer_T;
	public Arena_DefenseTeamDetail defenseTeamDetail;
	public Arena_EnemyAttributeDescriptionDialog enemyAttributeDescriptionDialog;
	public SingleButton changeWholeTeamButton;
	public SingleButton confirmButton;
	public List<Helper> _friends;
	private static float _storedPosition = 0;

	public override void InfoPressed()
	{
		PresetDialog.Show.Arena_ArenaDescription(()=>{},"DIALOG_518");
	}

	private View.ViewData _viewData = new View.ViewData();
	public override void Setup(View.ViewData data = null)
	{
		base.Setup(data);
		_titleName = Locale.t("MENU_219");

		// The temporary team is reset only when none exists, before any returned slot or team is
		// applied.
		if(ArenaManager.GetInstance().tempSelfDefenseTeam == null)
		{
			ArenaManager.GetInstance().ResetTempSelfDefenseTeam();
		}

		TeamSlot targetSlot = data.paramObject<TeamSlot>(KEY_TARGET_SLOT);
		Card[] teams = data.paramObject<Card[]>(ArenaManager.KEY_MANAGE_DEFENSE_TEAM);
		
		// A returning single selection replaces one slot, and only when it holds a card. A
		// returning team replaces the whole team. When both are present, they apply in this order.
		if(targetSlot!=null && targetSlot.isCard)
		{
			ArenaManager.GetInstance().SetSelfDefenseTeamCardSlot( targetSlot.index, targetSlot.card );
		}
		if(teams != null)
		{
			ArenaManager.GetInstance().SetSelfDefenseTeam(teams);
		}
		_viewData = data;
		_friends= _viewData.paramObject<List<Helper>>(KEY_FRIENDS_LIST);	
	}
	
	public override void SetupTitleBar () 
	{
		base.SetupTitleBar();
	}



	public override bool ShouldEnterScene()
	{
		// Puts the container off to the left at x -640; OnEnter slides it in to 0.
		container_GO.transform.localPosition = new Vector3(-640f,container_GO.transform.localPosition.y,container_GO.transform.localPosition.z);
		changeWholeTeamButton = SingleButton.Create(changeWholeTeamButtonContainer_T);
		changeWholeTeamButton.SetUp(Locale.t("MENU_32"),"dialog_green_btn","","dialog_green_btn_hover");
		changeWholeTeamButton.CleanTap();
		changeWholeTeamButton.onTap += () => { ChangeWholeTeamButtonOnTapAction(); };
		confirmButton = SingleButton.Create(confirmButtonContainer_T);
		confirmButton.SetUp(Locale.t("LABEL_OK"),"dialog_green_btn","","dialog_green_btn_hover");
		confirmButton.CleanTap();
		confirmButton.onTap += () => 
		{ 
			AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);
			ConfirmButtonOnTapAction(); 
		};
		enemyAttributeDescriptionDialog = ResourcesManager.PrefabLoader.Load<Arena_EnemyAttributeDescriptionDialog>(ResourcesManager.PrefabLoader.ID.Arena_EnemyAttributeDescriptionDialog_Prefab,enemyAttributeDescriptionDialogContainer_T);
		defenseTeamDetail = ResourcesManager.PrefabLoader.Load<Arena_DefenseTeamDetail>(ResourcesManager.PrefabLoader.ID.Arena_DefenseTeamDetail_Prefab,defenseTeamDetailContainer_T);
		// With no temporary team, the detail shows five new empty Card objects.
		if(ArenaManager.GetInstance().tempSelfDefenseTeam == null)
		{
			Card []defaultCards = new Card[5];
			for(int i = 0 ; i < 5 ; i ++)
			{
				defaultCards[i] = new Card();
			}
			defenseTeamDetail.Setup( defaultCards, ArenaManager.GetInstance ().arenaUser.rank, ArenaManager.GetInstance ().arenaUser.level, _OnCardIconSelect, EnemyAttributeDescriptionDialogDisplay );
		}
		else
		{
			defenseTeamDetail.Setup( ArenaManager.GetInstance().tempSelfDefenseTeam, ArenaManager.GetInstance ().arenaUser.rank, ArenaManager.GetInstance ().arenaUser.level, _OnCardIconSelect, EnemyAttributeDescriptionDialogDisplay );
		}
		return base.ShouldEnterScene();
	}

	public override float OnEnter ()
    {   
		// Centers the detail's parent on the screen safe area, then raises the container by
		// ARENA_SETTING_BUFFER_Y on every enter.
		defenseTeamDetailContainer_T.parent.position = new Vector3(defenseTeamDetailContainer_T.parent.position.x,Common.SCREEN_SAFE_AREA_CENTER_Y,defenseTeamDetailContainer_T.parent.position.z);
		container_GO.transform.localPosition = new Vector3(container_GO.transform.localPosition.x,container_GO.transform.localPosition.y + Common.ARENA_SETTING_BUFFER_Y,container_GO.transform.localPosition.z);
        if (container_GO != null)
        {
            // Slides only when the container is away from 0, taking 0.25 s after a 0.1 s delay.
            if (container_GO.transform.localPosition.x != 0f)
            {
                iTween.MoveTo(container_GO, iTween.Hash("x", 0f, "islocal", true, "time", 0.25f, "easetype", iTween.EaseType.easeInCubic, "delay", 0.1f));
            }
        }
        return base.OnEnter();       
    }

	public void EnemyAttributeDescriptionDialogDisplay( int slotIndex, Card card )
	{	
		// The Locale key is BOSS_DESC_ followed by the attribute id that ArenaManager returns for
		// this card's monster at the user's rank.
		string info = Locale.t("BOSS_DESC_" + ArenaManager.GetInstance().GetEnemyAttributeIDByMonsterID( card.monsterId, ArenaManager.GetInstance().arenaUser.rank));
		enemyAttributeDescriptionDialog.Setup(card,1,info);
		enemyAttributeDescriptionDialog.Display();
	}

	public void ChangeWholeTeamButtonOnTapAction()
	{
		AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);
		View.ViewData viewData = new View.ViewData();
		// Copies the element references into a new array, so the selection view gets its own array
		// rather than tempSelfDefenseTeam itself.
		Card[] tempTeam = new Card[ArenaManager.GetInstance().tempSelfDefenseTeam.Length];
		for(int i=0;i<ArenaManager.GetInstance().tempSelfDefenseTeam.Length;i++)
		{
			tempTeam[i]= ArenaManager.GetInstance ().tempSelfDefenseTeam[i];
		}
		// The back target is this view, and the chosen team returns under KEY_MANAGE_DEFENSE_TEAM
		// for Setup to apply.
		viewData.backViewIndex = ViewIndex.ARENA_DEFAULT_DEFENSE_TEAM_SETTING;
		viewData.setParamObject(ArenaManager.KEY_MANAGE_DEFENSE_TEAM,tempTeam);
		viewData.setParamObject(ArenaManager.KEY_MASTER_RANK,ArenaManager.GetInstance().arenaUser.rank);
		ViewController.SwitchView(ViewIndex.ARENA_SELECT_MULTI_DEFENSE_TEAMMATE,viewData);
	}
	
	public void ConfirmButtonOnTapAction()
	{	
		bool canProceed = true;
		// Any slot with cardId 0 blocks the request. For example, four cards and one empty slot
		// show DIALOG_505 instead.
		for(int i = 0; i < ArenaManager.GetInstance().tempSelfDefenseTeam.Length; ++i)
		{
			if (ArenaManager.GetInstance().tempSelfDefenseTeam[i].cardId == 0) {
				canProceed = false;
				break;
			}
		}
		if (canProceed) {
			// On success the view switches to the arena setting view; the failure callback does
			// nothing.
			Game.ArenaSetDefaultTeam (ArenaManager.GetInstance ().tempSelfDefenseTeam, () => {
				ViewController.SwitchView (ViewIndex.ARENA_SETTING, viewData);
			}, () => {
					
			});
		} else {
			DialogBuilder alert = new DialogBuilder ();
			alert.SetMessage (Locale.t ("DIALOG_505"));
			alert.AddButton (Locale.t ("LABEL_OK"));
			alert.Show ();
		}
	}
	


	private void _OnCardIconSelect( int slotIndex, Card card )
	{
		AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);
 		View.ViewData viewData = new View.ViewData();
		viewData.backViewIndex = ViewIndex.ARENA_DEFAULT_DEFENSE_TEAM_SETTING;
		// The slot index and its current card travel as a TeamSlot, which Setup reads on return.
		viewData.setParamObject(KEY_TARGET_SLOT,new TeamSlot(slotIndex,card));
		viewData.setParamObject(ArenaManager.KEY_MASTER_RANK,ArenaManager.GetInstance().arenaUser.rank);
		ViewController.SwitchView(ViewIndex.ARENA_SELECT_SINGLE_DEFENSE_TEAMMATE,viewData);
	}

	public override void BackPressed()
	{
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        ViewController.SwitchView(ViewIndex.ARENA_SETTING);
        base.BackPressed();
	}
	
	public override void OnItemTapped (object data, ScrollMenuOption listOption)
	{
		AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);
	}

	public override float OnExit ()
	{
		if (container_GO != null)
        {
            // Slides back to -640 unless it is already there, the reverse of OnEnter.
            if (container_GO.transform.localPosition.x != -640f)
            {
                iTween.MoveTo(container_GO, iTween.Hash("x", -640f, "islocal", true, "time", 0.25f, "easetype", iTween.EaseType.easeInCubic, "delay", 0.1f));
            }
        }
        // The temporary team survives only a move to a teammate selection view or back into this
        // view, so edits persist across that round trip. Any other destination clears it, and the
        // next Setup resets it.
        if (ViewController.nextViewIndex != ViewIndex.ARENA_SELECT_SINGLE_DEFENSE_TEAMMATE && ViewController.nextViewIndex != ViewIndex.ARENA_SELECT_MULTI_DEFENSE_TEAMMATE && ViewController.nextViewIndex != ViewIndex.ARENA_DEFAULT_DEFENSE_TEAM_SETTING) {
			ArenaManager.GetInstance ().tempSelfDefenseTeam = null;
		}
        return base.OnExit();
	}
}
