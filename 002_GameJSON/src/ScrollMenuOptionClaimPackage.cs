/*
 * Shows one claim-package row from a GameJSON.PurchasePackageItem: the title, a day-numbered icon,
 * a claim button and an expiry text, with the panel type set to match. The status picks the
 * branch. While a package is in progress, its expired timestamp splits it further into open with
 * no deadline, blocked because the deadline has passed, or open with a countdown.
 */
using System;
using UnityEngine;
using Array = System.Array;

public class ScrollMenuOptionClaimPackage : ScrollMenuOption
{
	public TextMesh title_TM;
	public TextMesh expire_TM;
	public TextMesh claim_TM;
	public tk2dSprite claimButton;
	public tk2dSprite IconSprite;
	
	public string title
	{
		set {
			title_TM.text = value;
		}
	}
	
	protected override void _Init ()
	{
		var c = (GameJSON.PurchasePackageItem)data;
		title = c.title;
		
		switch ((GlobalEnums.ClaimPackageStatus)c.status)
		{
		case GlobalEnums.ClaimPackageStatus.IN_PROGRESS:
			
			if (c.expired < 0) {
				// A negative expired value means there is no deadline. The day is zero-padded to
				// two digits, so day 7 gives the sprite "07r".
				IconSprite.SetSprite (  string.Format("{0:00}", c.day) + "r");
				claimButton.SetSprite ("dialog_short_btn");
				claim_TM.text = Locale.t ("LABEL_1245");
				expire_TM.text = string.Empty;
				_panel.cardIconBorder.gameObject.SetActive (true);
				_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_C;
			} else if (Common.getDateTime (c.expired) <= Common.UtcNow || c.expired == 0) {
				IconSprite.SetSprite (  string.Format("{0:00}", c.day) + "b");
				claimButton.SetSprite ("dialog_short_btn_block");
				claim_TM.text = Locale.t ("LABEL_1246");
				expire_TM.text = string.Empty;
				_panel.cardIconBorder.gameObject.SetActive (true);
				_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_B;
			} else {
				IconSprite.SetSprite ( string.Format("{0:00}", c.day) + "r");
				claimButton.SetSprite ("dialog_short_btn");
				claim_TM.text = Locale.t ("LABEL_1245");
				// The countdown is the deadline minus the current timestamp converted back to a
				// DateTime.
				expire_TM.text = Common.GetTimeLeftString(Common.getDateTime (c.expired) - Common.getDateTime(Common.getTimeStamp ()));
				_panel.cardIconBorder.gameObject.SetActive (true);
				_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_C;
			}
			break;
		case GlobalEnums.ClaimPackageStatus.FINISHED:
			IconSprite.SetSprite (  string.Format("{0:00}", c.day) + "b");
			claimButton.SetSprite ("dialog_short_btn_block");
			claim_TM.text = Locale.t ("LABEL_1243");
			expire_TM.text = string.Empty;
			_panel.cardIconBorder.gameObject.SetActive (true);
			_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_B;
			break;
		// Any other status is drawn blocked but keeps the TYPE_C panel.
		default:
			IconSprite.SetSprite (  string.Format("{0:00}", c.day) + "b");
			claimButton.SetSprite ("dialog_short_btn_block");
			claim_TM.text = Locale.t ("LABEL_1246");
			expire_TM.text = string.Empty;
			_panel.cardIconBorder.gameObject.SetActive (true);
			_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_C;
			break;
		}
	}
}
