/*
 * Shows one ranking entry's team in detail. Three panel properties each load their prefab into
 * their container transform on first access and reuse it afterwards. Setup moves the team panel,
 * resizes the collider, fills the panels with the team, helper card and player data, then colors
 * the warning particle systems by player count.
 */
using System;

using ResourcesManager;
using UnityEngine;

public class CoopPlay_RankingDetail : MonoBehaviour 
{
	public Transform fullTeamPanelContainer_T;
	private TeamViewFullTeamPanel _fullTeamPanel;
	public TeamViewFullTeamPanel fullTeamPanel
	{
		get
		{
			if (_fullTeamPanel == null)
			{
				_fullTeamPanel = PrefabLoader.Load<TeamViewFullTeamPanel>(PrefabLoader.ID.TeamFullTeamPanel_Prefab, fullTeamPanelContainer_T);
			}
			return _fullTeamPanel;
		}
	}

	public Transform teamPanelContainer_T;
	private TeamViewDataPanel _teamPanel;
	public TeamViewDataPanel teamPanel
	{
		get
		{
			if (_teamPanel == null)
			{
				_teamPanel = PrefabLoader.Load<TeamViewDataPanel>(PrefabLoader.ID.TeamDataPanel_Prefab, teamPanelContainer_T);
			}
			return _teamPanel;
		}
	}
	
	public Transform userPanelContainer_T;
	private UserDataPanel_CoopPlay _userPanel;
	public UserDataPanel_CoopPlay userPanel
	{
		get
		{
			if (_userPanel == null)
			{
				_userPanel = PrefabLoader.Load<UserDataPanel_CoopPlay>(PrefabLoader.ID.UserDataPanel_CoopPlay_Prefab, userPanelContainer_T);
			}
			return _userPanel;
		}
	}

	public BoxCollider boxCollider;


	public ParticleSystem[] warningGrows;
	public Color[] warningGrowColors;
	public int[] playerIndex;
	
	public void Setup(Team team, Card helperCard, string[] playersID, string[] playersName, Action onBlackList)
	{
		teamPanelContainer_T.localPosition = new Vector3(0f, -140f, 0f);
		boxCollider.center = new Vector3(0f, -230f, 0f);
		boxCollider.size = new Vector3(588f, 460f, 1f);

		teamPanel.Setup(null, team, helperCard, string.Empty, null, false);
		userPanel.Setup(playersID, playersName);
		fullTeamPanel.Setup(team, helperCard);

		if (playersID != null)
		{
			SetupGrowColor(playersID.Length);
		}
	}

	public void SetupGrowColor (int nOfPlayer)
	{
		// Maps each of six warning slots to a 1-based player number: three players get two slots
		// each (1,1,2,2,3,3), while two players and any other count get three slots each
		// (1,1,1,2,2,2).
		playerIndex = new int[6];
		switch(nOfPlayer)
		{
		case 2:
		default:
			playerIndex = new int[]{1, 1, 1, 2, 2, 2};
			break;
		case 3:
			playerIndex = new int[]{1, 1, 2, 2, 3, 3};
			break;
		}

		for (int i = 0; i < warningGrows.Length; i++)
		{
			// The 1-based player number is shifted down to index the colors, so with three players
			// slot 3 reads warningGrowColors[1]; the color array needs at least as many entries as
			// the highest player number.
			warningGrows[i].startColor = warningGrowColors[playerIndex[i] - 1];
		}
	}
}
