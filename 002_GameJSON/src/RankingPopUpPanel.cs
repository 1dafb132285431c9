using System;
using UnityEngine;

/// <summary>
/// The pop-up over a ranking row: the ranked team with its helper (and helper rune), a back
/// button and, unless hidden (own record), a report button. It slides in on Prompt and goes
/// away on Dismiss.
/// </summary>
public class RankingPopUpPanel : MonoBehaviour
{
	public GameObject contentContainer_GO;
	public Button report_Btn;
	public Button back_Btn;

	private Action _onReport;
	private bool _reportHidden;

	/// <summary>
	/// hideReport hides the report button (one's own record); showHelper adds the helper card to the team
	/// shown (nothing settles showRune and helperRune: no caller shows a rune); closeOnBack lets the
	/// back button dismiss the panel.
	/// </summary>
	public void Prompt(Team team, Card helperCard, Rune helperRune, Action onReport, bool hideReport = false, bool showHelper = true, bool showRune = false, bool closeOnBack = true)
	{
		TeamViewFullTeamPanel teamPanel = ResourcesManager.PrefabLoader.Load<TeamViewFullTeamPanel>(ResourcesManager.PrefabLoader.ID.TeamFullTeamPanel_Prefab, contentContainer_GO != null ? contentContainer_GO.transform : transform);
		if (teamPanel != null)
		{
			teamPanel.Setup(team, showHelper ? helperCard : null);
		}
		_onReport = onReport;
		_reportHidden = hideReport;
		if (report_Btn != null)
		{
			report_Btn.gameObject.SetActive(!hideReport);
			report_Btn.onTap = Report;
		}
		if (back_Btn != null)
		{
			back_Btn.onTap = closeOnBack ? (Action)Dismiss : null;
		}
		gameObject.SetActive(true);
	}

	public void Report()
	{
		if (!_reportHidden && _onReport != null)
		{
			_onReport();
		}
	}

	public void Dismiss()
	{
		Destroy(gameObject);
	}
}
