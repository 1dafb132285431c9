/*
 * Popup button that shows a team to assign next to one team from a temporary team list, with a
 * selection panel for switching between those teams. Setup picks the list, either passed in
 * through view data or the user's teams, and loads both team panels; _ReloadViewData must follow
 * it, since it reuses teamPanel. Choosing a team stores its index and reloads, while tapping a
 * card slot moves to the single team selection view with the same list.
 */
using TOS;
using UnityEngine;
using System.Collections.Generic;

public class ShareTeamAssignPopUpDialog : Button
{
    public Transform selectionPanelContainer_T;

    private TeamViewSelectionPanel _selectionPanel;
    public TeamViewSelectionPanel selectionPanel
    {
        // Loaded on first access under selectionPanelContainer_T and cached afterwards.
        get
        {
            if (_selectionPanel == null)
            {
                _selectionPanel = ResourcesManager.PrefabLoader.Load<TeamViewSelectionPanel>(ResourcesManager.PrefabLoader.ID.TeamSelectionPanel_Prefab, selectionPanelContainer_T);
            }
            return _selectionPanel;
        }
    }

    public Vector3              assign_Panel_Root = new Vector3(30f, -40f, -20f);
    public Vector3              team_Panel_Root = new Vector3(30f, -40f, -20f);

    private TeamViewTeamPanel   teamPanel;

    int teamIndex = 0;

    bool selectionPanelSetup = false;

    Team _currentTeam
    {
        get
        {
            // An out-of-range index falls back to 0, so with three teams an index of 5 reads team
            // 0; rune tutorial mode always forces 0.
            if (Game.runtimeData.uiTeamIndex >= _temporaryTeams.Count)
                Game.runtimeData.uiTeamIndex = 0;

            if (Game.runeTutorialMode)
            {
                Game.runtimeData.uiTeamIndex = 0;
            }

            return _temporaryTeams[Game.runtimeData.uiTeamIndex];
        }
        set
        {
            _temporaryTeams[Game.runtimeData.uiTeamIndex] = value;
        }
    }



    public List<Team> _temporaryTeams;

    // Setup.
    public void Setup(Team toAssignTeam, View.ViewData data = null)
    {
        // A list passed in view data replaces the current one; when none is present, the user's
        // teams are used.
        if (data != null)
        {
            List<Team> temporaryTeams = data.paramObject<List<Team>>("KEY_TEMPORARY_TEAMS");
            _temporaryTeams = temporaryTeams;
        }

        if (_temporaryTeams == null)
        {
            _temporaryTeams = TOS.Common.GetTeams();
        }

        // Setup the panels.
        TeamViewTeamPanel panel = ResourcesManager.PrefabLoader.Load<TeamViewTeamPanel>(ResourcesManager.PrefabLoader.ID.TeamPanel_Prefab, assign_Panel_Root);
        panel.Setup(toAssignTeam);

        teamPanel = (TeamViewTeamPanel)ResourcesManager.PrefabLoader.Load<TeamViewTeamPanel>(ResourcesManager.PrefabLoader.ID.TeamPanel_Prefab, team_Panel_Root);
        // teamIndex starts at 0, so the lower panel first shows the first temporary team.
        teamPanel.Setup(_temporaryTeams[teamIndex]);

    }

    void _OnCardIconSelect(int slot_index, Card card)
    {
        AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);

        View.ViewData teamViewData = new View.ViewData();

        // The same list is handed on so the selection view edits these temporary teams.
        teamViewData.setParamObject("KEY_TEMPORARY_TEAMS", _temporaryTeams);
        teamViewData.setParamObject("KEY_TARGET_SLOT", new TeamSlot(slot_index, card));

        ViewController.SwitchView(ViewIndex.TEAM_SELECTION_SINGLE, teamViewData);
        
    }

    public void _ReloadViewData()
    {
        teamPanel.Setup(_currentTeam, _OnCardIconSelect, true, true);

        // The selection panel is set up only on the first reload; later reloads just refresh its
        // teams.
        if (!selectionPanelSetup)
        {
            selectionPanelSetup = true;

            selectionPanel.Setup(
            _temporaryTeams, 
            Game.runtimeData.uiTeamIndex,
            (index) =>
            {
                Game.runtimeData.uiTeamIndex = index;

                // The game's current team index is one-based here, so list index 0 becomes team 1.
                Game.SetCurrentTeamIndex(index + 1, false);

                _ReloadViewData();
            },
                null,
                null
            );

            if (Game.runeTutorialMode)
            {
                selectionPanel.Moveable(false);
            }
        }
        else
        {
            selectionPanel.ReloadTeam(_temporaryTeams);
        }
    }
}
