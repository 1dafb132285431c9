/*
 * Shows a card grid for filling one slot of the player's own arena defense team. Setup reads the
 * target slot, the last-of-team flag and the master rank, falling back to the selected arena
 * floor's master rank when the key is absent. _CreateDataCardList lists only defense-flagged cards
 * that meet the level requirement for the player's arena rank. OnItemInit shows each card's arena
 * skill icon and rank-based buff, and locks cards whose card or boss skill type is already used in
 * the defense team. A pick writes into the slot object and returns to the defense team setting
 * view.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
using System;
using TOS;

public class Arena_SelectSingleDefenseTeammate_View : Arena_Inventory_Selection_View
{
    private TeamSlot _teamSlot;
    private ViewIndex _backViewIndex;
    private bool? _lastOfTeam;

    /// <summary>
    /// Used to pick the skill icon for each card's arena skill.
    /// </summary>
    private int _masterRank;

    private WorldMap_PlayConfirm_View.MyViewObject viewObject;

    public Arena_SelectSingleDefenseTeammate_View()
    {
    }

    /// <summary>
    /// The boss-skill sort comes first, so it is the fallback when the stored sort is not offered
    /// here.
    /// </summary>
    private List<SortType> _availableSortType = new List<SortType>() {
        SortType.ARENA_DEFENSE_CARD_BOSS_SKILL,
        SortType.NEW_GET,
        SortType.FAVOUR,
        SortType.ATTRIBUTE,
        SortType.RACE,
        SortType.RARITY,
    };
    private static float _storedPosition = 0;
    public override void SetStoredPosition(float i)
    {
        _storedPosition = i;
    }
        
    public override float GetStoredPosition()
    {
        return _storedPosition;
    }

    /// <summary>
    /// Stored in arenaDefenseTeam, separately from the attack view's team field, so each view keeps
    /// its own sort.
    /// </summary>
    private SortType _sortType {
        get {
            SortType type = (SortType)Game.runtimeData.currentSortingType.arenaDefenseTeam;
            return _availableSortType.Contains(type) ? type : _availableSortType[0];
        }

        set {
            Game.runtimeData.currentSortingType.arenaDefenseTeam = (int)value;
        }
    }

    protected override bool _ShowFilter() {
        return true;
    }

    protected override List<SortType> _GetAvailableSortType() {
        return _availableSortType;
    }

    protected override SortType _GetCurrentSortType() {
        return _sortType;
    }

    protected override void _SetAvailableSortType(SortType sortType) {
        _sortType = sortType;
    }

    public override void InfoPressed()
    {
          // The info button opens the arena description dialog.
          PresetDialog.Show.Arena_ArenaDescription(delegate {}, "DIALOG_518");
    }

    public override void SetupTitleBar ()
    {
        base.SetupTitleBar ();
        // Turns the title bar button into the arena home button and repositions its icon.
        titleBar.button.SetArenaHomeBtn (true);
        titleBar.button.buttonIcon.transform.localPosition = new Vector3 (0, 10, -55);
    }

    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);

        _teamSlot = data.paramObject<TeamSlot>("KEY_TARGET_SLOT");
        _lastOfTeam = data.paramObject<bool?>("KEY_LAST_OF_TEAM");
        // Read as a nullable int so that a missing key is told apart from 0.
        var masterRank = data.paramObject<int?>(ArenaManager.KEY_MASTER_RANK);
        if(masterRank == null){
            _masterRank = ArenaManager.GetInstance().selectedArenaFloor.masterRank;
        }else{
            _masterRank = (int)masterRank;
        }

        _backViewIndex = data.backViewIndex;

        _titleName = Locale.t("MENU_32");
        _scrollAreaRect = new Rect(15, 260, 625, 690);

        Game.runtimeData.selectionGridView = new SelectionGridView(false);
        noFooter = true;
    }

    protected override List<DataCardIcon> _CreateDataCardList(){

        List<DataCardIcon> dataCardIcons = new List<DataCardIcon>();

        titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));

        Game.SortInventory(_sortType, SortCardsFor.SET_TEAM);
        foreach (Card card in Game.GetFilteredInventory())
        {
            // Cards that fail the level requirement are left out of the grid entirely, not just
            // locked.
            if (card.isArenaDefenseTeam == 1 && ReachLevelRequirement(card))
                dataCardIcons.Add(new DataCardIcon(card));
        }
        return dataCardIcons;
    }
    /// <summary>
    /// Gold and Diamond need at least level 69, Champion needs at least 99, and every other rank
    /// passes. For example, a level 80 card passes at Diamond but fails at Champion.
    /// </summary>
    public bool ReachLevelRequirement(Card card){
        int myRank = ArenaManager.GetInstance().arenaUser.rank;

        switch(myRank){

        case (int)ArenaManager.RANK.GOLD :
        case (int)ArenaManager.RANK.DIAMOND :
            if(card.level < 69) return false;
            break;
        case (int)ArenaManager.RANK.CHAMPION:
            if(card.level < 99) return false;
            break;
        }

        return true;
    }

    public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        base.OnItemInit(data, prefab);
        prefab.enable = true;
        prefab.canSelect = true;

		// The skill icon is shown only when arenaSkillId is positive; otherwise it is hidden.
		if (data.card.arenaSkillId > 0) {
			((tk2dBaseSprite)prefab.addOn.additionalIcon_Sprite).gameObject.SetActive (true);
			IconIndex skillIcon = ArenaManager.GetInstance ().GetEnemyAttributeIconByArenaSkillId (data.card.arenaSkillId, _masterRank);
			((tk2dBaseSprite)prefab.addOn.additionalIcon_Sprite).SetSprite (skillIcon.ToString());
        } else {
			((tk2dBaseSprite)prefab.addOn.additionalIcon_Sprite).gameObject.SetActive (false);
		}
        // A detailed rank of 0 is treated as 1 before it is mapped to a class for the buff effect.
        int playerRank =ArenaManager.GetInstance().arenaUser.playerDetailedRank;
        if(playerRank == 0){
            playerRank = 1;
        }
		int rankType = ArenaManager.GetInstance ().GetClassByRank(playerRank);
		prefab.SetArenaBuffEffect (true, ArenaManager.ArenaBuffType.DEFENSE, rankType);

        // The boss skill type of the card now in the slot, or -1 when there is no slot or no card;
        // it is passed to the boss-skill check below.
        int skillNum = -1;
        if(_teamSlot != null && _teamSlot.card != null){
            skillNum = _teamSlot.card.arenaBossSkillType;
        }
        if (data.type == DataCardIcon.Type.INVENTORY_CARD)
        {
            // A card is locked with a label when ArenaManager reports that the card or its boss
            // skill type is already selected in the defense team.
            if (ArenaManager.GetInstance().IsCardSelectedInSelfDefenseTeam(data.card.cardId, true) || 
                ArenaManager.GetInstance().IsBossSkillTypeSelectedInSelfDefenseTeam(data.card.arenaBossSkillType, true, skillNum))
            {
                prefab.addOn.midText_TC.gameObject.SetActive(true);
                prefab.addOn.midText_TC.SetColorText(Locale.t("LABEL_83"), new Color(1f, 1f, 0f, 1f));
                prefab.Dim(true);
                prefab.canSelect = false;
            }
            else if(data.card.isArenaDefenseTeam != 1 || data.card.arenaSkillId <= 0)
            {
                prefab.addOn.midText_TC.gameObject.SetActive(false);
                prefab.addOn.selected_GO.SetActive(false);
                prefab.addOn.topText_TC.gameObject.SetActive(false);
                prefab.Transparent(true);
                prefab.canSelect = false;
            }
            else
            {
                prefab.addOn.midText_TC.gameObject.SetActive(false);
                prefab.Dim(false);
                prefab.canSelect = true;
            }

        }
    }

    protected override void _MultiSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {
    }

    protected override void _SingleSelected(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        // Stops the last card of the team from being removed.
        if (_lastOfTeam != null && _lastOfTeam == true && data.type == DataCardIcon.Type.REMOVE)
        {
            var dialog = new DialogBuilder();

            dialog.SetMessage(Locale.t("DIALOG_20"), 0, 0);
            dialog.AddButton(Locale.t("LABEL_OK"), null, false, true, 500, false);
            dialog.Show();
        }

        else
        {
            switch (data.type)
            {
                case DataCardIcon.Type.INVENTORY_CARD:

                    // A card that cannot be picked opens its detail popup instead, and the view
                    // does not switch.
                    if (prefab.canSelect == false)
                    {
                        CardViewController.PopUp(data.card, prefab, delegate
                        {

                        }, null);
                        return;
                    }

                    _teamSlot.card = data.card;
                    break;
                case DataCardIcon.Type.REMOVE:
                    _teamSlot.card = null;
                    break;
                default: break;
            }

            // Only the slot is carried back, under KEY_TARGET_SLOT.
            var option = new View.ViewData();
            if(this.viewObject != null)
            {
                option = this.viewData;
            }
            option.setParamObject("KEY_TARGET_SLOT", _teamSlot);

            // A back index of 0 falls back to ARENA_SELF_DEFENSE_TEAM_SETTING.
            ViewController.SwitchView(_backViewIndex == 0 ? ViewIndex.ARENA_SELF_DEFENSE_TEAM_SETTING : _backViewIndex, option);
        }
    }

    /// <summary>
    /// Returns without KEY_TARGET_SLOT, to the same fallback view as a selection.
    /// </summary>
    public override void BackPressed() {
        AudioController.sfx.Play(SfxId.BACK_PRESS);

        var option = new View.ViewData();
        if(this.viewObject != null)
        {
            option = this.viewData;
        }

        ViewController.SwitchView(_backViewIndex == 0 ? ViewIndex.ARENA_SELF_DEFENSE_TEAM_SETTING : _backViewIndex, option);
    }
}
