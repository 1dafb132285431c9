using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The footer of the guild's member lists: the player's place in the list as it is sorted now (sort type shown
/// by the list), out of how many members, and a button that goes to the player's row. It slides in and out as a
/// ContainerObject and can be moved up or down (MoveToY).
/// </summary>
public class Guild_RankingList_FooterPanel : FooterInfoPanel {

	public TextContent myRank_TC;
	public TextContent total_TC;
	public Button goToMyRank_Btn;

	public const float MOVE_TIME = 0.25f;

	SortType _sortType;
	int _myRank;

	public void Setup(SortType sortType, List<Helper> members, Action onGoToMyRank) {
		_sortType = sortType;
		_myRank = 0;
		int uid = Game.runtimeData != null && Game.runtimeData.user != null ? Game.runtimeData.user.uid : 0;
		int count = members == null ? 0 : members.Count;
		for (int i = 0; i < count; i++) {
			if (members[i] != null && members[i].uid == uid) {
				_myRank = i + 1;
				break;
			}
		}
		if (myRank_TC != null) {
			myRank_TC.Text = _myRank > 0 ? _myRank.ToString() : "-";
		}
		if (total_TC != null) {
			total_TC.Text = count.ToString();
		}
		if (goToMyRank_Btn != null) {
			goToMyRank_Btn.onTap = onGoToMyRank;
			goToMyRank_Btn.enable = _myRank > 0;
		}
	}

	/// <summary>Moves the panel to local height y (at once), then onComplete.</summary>
	public void MoveToY(int y, Action onComplete = null) {
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(p.x, y, p.z);
		if (onComplete != null) {
			onComplete();
		}
	}
}
