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

	private Team _team;
	private Card _helperCard;
	private Rune _helperRune;
	private Action _onReport;
	private bool _reportHidden;

	/// <summary>
	/// hideReport hides the report button (one's own record); showHelper, showRune choose the
	/// parts shown with the team; closeOnBack lets the back button dismiss the panel.
	/// </summary>
	public void Prompt(Team team, Card helperCard, Rune helperRune, Action onReport, bool hideReport = false, bool showHelper = true, bool showRune = false, bool closeOnBack = true)
	{
		_team = team;
		_helperCard = showHelper ? helperCard : null;
		_helperRune = showRune ? helperRune : null;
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
