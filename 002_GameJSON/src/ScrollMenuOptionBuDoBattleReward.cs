/*
 * Fills the two text boxes of a merchandise row for BuDo battle reward items by overriding the
 * merchant option's left and right box setters. Each setter stops any running text toggle on its
 * TextContent and returns early if the merchandise is not a BudoRewardItem. It then builds a list
 * of lines and hands them to Common.SetNormalText, hiding the box when the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using TOS;

public class ScrollMenuOptionBuDoBattleReward : ScrollMenuOptionMerchandise
{

	#region implement OptionMerchandise virtual method
	protected override void SetLeftBoxTC (Merchandise merchandise)
	{
		PresetAnimation.TextToggle.Stop(type_TC, null);
		BudoRewardItem budoReward = merchandise as BudoRewardItem;
		if(budoReward == null) return;
		List<string> listString = new List<string>();
		
		// For a BudoRewardItem exactly one stock line is added here: LABEL_1154 for an unlimited
		// amount, otherwise the remaining count, or LABEL_1156 once remaining is 0 or below.
		if(budoReward.isInfiniteAmount) {
			listString.Add(Locale.t("LABEL_1154"));
		}
		else {
			if(budoReward.remaining > 0) {
				listString.Add(Locale.t("LABEL_1153", "@num", budoReward.remaining));
			}
			else {
				listString.Add(Locale.t("LABEL_1156"));
			}
		}
		if(budoReward.shouldShowMerchandiseTypeName) listString.Add (budoReward.merchandiseTypeName);
		if(budoReward.quantity > 1)
		{
			listString.Add(Locale.t("LABEL_939", "@num", budoReward.quantity.ToString()));
		}
		if(budoReward.merchandiseType == RewardType.CARD)
		{
			// This is a direct cast, so merchandiseContent must be a Card whenever the type is
			// CARD, or it throws; level and skill level lines appear only when above 1.
			Card tmpCard = (Card)budoReward.merchandiseContent;
			if(tmpCard != null)
			{
				if(tmpCard.level > 1)
				{
					listString.Add(Locale.t("LABEL_1047", "@num", tmpCard.level.ToString()));
				}
				if(tmpCard.skillLevel > 1)
				{
					listString.Add(Locale.t("LABEL_1048", "@num", tmpCard.skillLevel.ToString()));
				}
			}
		}
		
		if(listString.Count > 0){
			leftBox.SetActive(true);
			type_TC.gameObject.SetActive(true);
			Common.SetNormalText(type_TC, listString.ToArray());
		}else{
			leftBox.SetActive(false);
			type_TC.gameObject.SetActive(false);
		}
		
		
	}

	protected override void SetRightBoxTC (Merchandise merchandise)
	{
		PresetAnimation.TextToggle.Stop(price_TC, null);
		BudoRewardItem budoReward = merchandise as BudoRewardItem;
		if(budoReward == null) return;
		List<string> listString = new List<string>();
		listString.Add ("<color=yellow>" + Locale.t("MENU_212", "@num", Common.number (merchandise.price)) + "</color>");
		// Time left is the end time, converted by Watchdog.GetDateTime, minus the current UTC
		// time.
		listString.Add (Common.GetTimeLeftString (Common.timeDifference (Watchdog.GetDateTime(merchandise.endTime), Common.UtcNow)));
		// An extra yellow LABEL_1039 line is added only when requireType equals 3.
		if(merchandise.requireType == 3)
		{
			listString.Add (Common.ColorText (Locale.t ("LABEL_1039"), Color.yellow));
		}
		if(listString.Count > 0){
			rightBox.SetActive(true);
			price_TC.gameObject.SetActive(true);
			Common.SetNormalText(price_TC, listString.ToArray());
		}else{
			rightBox.SetActive(false);
			price_TC.gameObject.SetActive(false);
		}
	}

	#endregion
}
