/*
 * A modal that shows one arena player's record: the player summary, the full team, the team stats
 * and, for ArenaRankingUser data, the round stats. Init must run before either Setup overload,
 * because it loads the four panels those overloads fill, and it wires the close button to Hide.
 * Both overloads treat six cards as five team members followed by the helper. Show and Hide only
 * toggle container_GO.
 */
using UnityEngine;
using System.Collections.Generic;

public class Arena_RecordDetailDialog : iMonoBehaviour {

	public GameObject container_GO;

	public Button wholeScreenButton;
	public Button closeButton;

	public Transform playerDataPanelContainer_T;
	public Transform teamFullTeamPanelContainer_T;
	public Transform teamDataPanelContainer_T;
	public Transform recordDetailPanelContainer_T;

	public Arena_PlayerDataPanel playerDataPanel;
	public Arena_TeamFullTeamPanel teamFullTeamPanel;
	public Arena_TeamDataPanel teamDataPanel;
	public Arena_RecordDetailPanel recordDetailPanel;

	ArenaRankingUser _arenaRankingUser;
	GameJSON.ArenaRankingUserDetails _arenaRankingUserDetails;

	void Start () {
	
	}

	void Update () {
	
	}

	public void Init () {
		// Each panel is loaded only when it is still null, so a repeated Init reuses the panels it
		// already has.
		if ( playerDataPanel == null ) {
			playerDataPanel = ResourcesManager.PrefabLoader.Load<Arena_PlayerDataPanel>( ResourcesManager.PrefabLoader.ID.Arena_PlayerDataPanel_Prefab, playerDataPanelContainer_T );
		}

		if ( teamFullTeamPanel == null ) {
			teamFullTeamPanel = ResourcesManager.PrefabLoader.Load<Arena_TeamFullTeamPanel>( ResourcesManager.PrefabLoader.ID.Arena_TeamFullTeamPanel_Prefab, teamFullTeamPanelContainer_T );
		}

		if ( teamDataPanel == null ) {
			teamDataPanel = ResourcesManager.PrefabLoader.Load<Arena_TeamDataPanel>( ResourcesManager.PrefabLoader.ID.Arena_TeamDataPanel_Prefab, teamDataPanelContainer_T );
		}

		if ( recordDetailPanel == null ) {
			recordDetailPanel = ResourcesManager.PrefabLoader.Load<Arena_RecordDetailPanel>( ResourcesManager.PrefabLoader.ID.Arena_RecordDetailPanel_Prefab, recordDetailPanelContainer_T );
		}
		// CleanTap removes earlier handlers, so calling Init again does not stack close handlers.
		closeButton.CleanTap();
		closeButton.onTap += delegate { CloseButtonOnTapButton (); };

	}

	public void Setup ( ArenaRankingUser arenaRankingUser ) {
		_arenaRankingUser = arenaRankingUser;

		Team recordTeam = new Team();
		// teamCards must hold at least six entries: indices 0 to 4 form the team and index 5 is
		// the helper.
		for ( int i=0;i<5;i++ ) recordTeam.cards[i] = _arenaRankingUser.teamCards[i];
		Card helper = _arenaRankingUser.teamCards[5];

		// The first team card represents the player; panel type 0 shows the score and uid, with no
		// button action.
		playerDataPanel.Setup ( _arenaRankingUser.teamCards[0], _arenaRankingUser.name, _arenaRankingUser.rank, _arenaRankingUser.score, 0,null, _arenaRankingUser.maxBattlePoints, _arenaRankingUser.uid );
		teamFullTeamPanel.Setup ( recordTeam, helper, null, 1 );
		teamDataPanel.Setup ( null, recordTeam, helper, null, false, false, _arenaRankingUser.maxBattlePoints );
		teamDataPanel.transform.localScale = Vector3.one;
		recordDetailPanel.Setup ( _arenaRankingUser.rounds, _arenaRankingUser.maxAttack, _arenaRankingUser.gamePlayTime, _arenaRankingUser.maxCombo );

	}

	public void Setup ( GameJSON.ArenaRankingUserDetails arenaRankingUserDetails ) {
		_arenaRankingUserDetails = arenaRankingUserDetails;

		// The parsed list uses the same layout: five team cards, then the helper at index 5.
		List<Card> cards = ArenaManager.GetInstance().ParseTeamWithHelperInCard ( _arenaRankingUserDetails );


		Team recordTeam = new Team();
		for ( int i=0;i<5;i++ ) recordTeam.cards[i] = cards[i];
		Card helper = cards[5];

		playerDataPanel.Setup ( cards[0], _arenaRankingUserDetails.name, _arenaRankingUserDetails.playerRank, _arenaRankingUserDetails.score, 0,null, _arenaRankingUserDetails.maxBattlePoint, arenaRankingUserDetails.uid );
		teamFullTeamPanel.Setup ( recordTeam, helper, null, 1 );
		teamDataPanel.Setup ( null, recordTeam, helper, null, false, false, _arenaRankingUserDetails.maxBattlePoint );
		teamDataPanel.transform.localScale = Vector3.one;
		// This overload deactivates the round stats panel, since it passes it no round, attack,
		// time or combo values.
		recordDetailPanel.gameObject.SetActive( false );

	}


	public void CloseButtonOnTapButton () {
		Hide ();
	}

	public void Show () {
		container_GO.SetActive ( true );
	}

	public void Hide ( ) {
		container_GO.SetActive ( false );
	}

}
