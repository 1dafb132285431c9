/*
 * Fills a two-column stats panel for an arena team, with localized labels on one side and numbers
 * on the other for cost, HP, recovery, combat value and attack in five elements. Team totals come
 * from ArenaManager's attack formulas. An optional helper card's HP and recovery are added in
 * every case, but its attack is added only to the row for its element. Values at or below zero are
 * drawn with a red material as a warning, and cost is shown against the user's team size when a
 * user is given.
 */
using System;

using UnityEngine;

public class Arena_TeamDataPanel : iMonoBehaviour {
	#region Variable
	public tk2dSprite	background_Sprite;

	public TextContent	label_Cost_TC;
	public TextContent	label_HP_TC;
	public TextContent	label_Recovery_TC;
	public TextContent	label_Water_TC;
	public TextContent	label_Fire_TC;
	public TextContent	label_Earth_TC;
	public TextContent	label_Light_TC;
	public TextContent	label_Dark_TC;
	public TextContent	label_CombatValue_TC;

	public TextContent	data_Cost_TC;
	public TextContent	data_HP_TC;
	public TextContent	data_Recovery_TC;
	public TextContent	data_Water_TC;
	public TextContent	data_Fire_TC;
	public TextContent	data_Earth_TC;
	public TextContent	data_Light_TC;
	public TextContent	data_Dark_TC;
	public TextContent	data_CombatValue_TC;
	#endregion

	#region Get
	public int GetTeamHP (Team team)					{ return ArenaManager.GetInstance().GetAttackTeamHP(team); }
	public int GetTeamAttributeAttack (Element.ID attribute, Team team)									{ return ArenaManager.GetInstance().GetAttackTeamAttributeAttack(attribute, team); }
	public int GetTeamRecover (Team team)				{ return ArenaManager.GetInstance().GetAttackTeamRecover(team); }
	#endregion

	#region Public Function
	public void Setup (User user, Team team, Card helperCard = null, Action onClick = null, bool isNoLimitTeam = false, bool hasBackground = true, int maxBattlePoint = 1000) {
		if (hasBackground) {	background_Sprite.gameObject.SetActive(true);	}
		else				{	background_Sprite.gameObject.SetActive(false);	}

		label_Cost_TC.Text			= Locale.t("LABEL_11");
		label_HP_TC.Text			= Locale.t("LABEL_14");
		label_Recovery_TC.Text		= Locale.t("LABEL_12");
		label_Water_TC.Text			= Locale.t("LABEL_13");
		// The five element rows share one label key and differ only in their data field.
		label_Fire_TC.Text			= Locale.t("LABEL_13");
		label_Earth_TC.Text			= Locale.t("LABEL_13");
		label_Light_TC.Text			= Locale.t("LABEL_13");
		label_Dark_TC.Text			= Locale.t("LABEL_13");
		label_CombatValue_TC.Text	= Locale.t("LABEL_1188");

        int _helper_cardHP = 0;
        int _helper_cardAtk = 0;
        int _helper_cardRec = 0;
        // Helper stats are computed once, at the helper's own level, and both branches below reuse
        // them; with no helper they stay zero.
        if (helperCard != null)
        {
			_helper_cardHP = ArenaManager.GetInstance().GetAttackCardHP(helperCard.monsterId, helperCard.level);
            _helper_cardAtk = ArenaManager.GetInstance().GetAttackCardAttack(helperCard.monsterId, helperCard.level);
            _helper_cardRec = ArenaManager.GetInstance().GetAttackCardRecover(helperCard.monsterId, helperCard.level);
        }
            
		if (team != null) {
			_SetData(data_HP_TC,			GetTeamHP(team) + (helperCard != null ? _helper_cardHP : 0));
			_SetData(data_Recovery_TC,		GetTeamRecover(team) + (helperCard != null ? _helper_cardRec : 0));
			// Helper attack counts only toward its own element: a FIRE helper with 800 attack adds
			// 800 to the Fire row and nothing to the other four.
			_SetData(data_Water_TC,			GetTeamAttributeAttack(Element.ID.WATER, team) + ((helperCard != null && helperCard.element == Element.ID.WATER) ? _helper_cardAtk : 0));
			_SetData(data_Fire_TC,			GetTeamAttributeAttack(Element.ID.FIRE, team) + ((helperCard != null && helperCard.element == Element.ID.FIRE) ? _helper_cardAtk : 0));
			// The Earth row reads the GRASS element.
			_SetData(data_Earth_TC,			GetTeamAttributeAttack(Element.ID.GRASS, team) + ((helperCard != null && helperCard.element == Element.ID.GRASS) ? _helper_cardAtk : 0));
			_SetData(data_Light_TC,			GetTeamAttributeAttack(Element.ID.LIGHT, team) + ((helperCard != null && helperCard.element == Element.ID.LIGHT) ? _helper_cardAtk : 0));
			_SetData(data_Dark_TC,			GetTeamAttributeAttack(Element.ID.DARK, team) + ((helperCard != null && helperCard.element == Element.ID.DARK) ? _helper_cardAtk : 0));
			// Combat value is shown exactly as passed; when there is no team, this row is not
			// written and keeps its earlier text.
			_SetData(data_CombatValue_TC,	maxBattlePoint);
		} else {
			// Without a team, the rows show the helper's stats alone, or all zero if there is no
			// helper, and zero marks every row red.
			_SetData(data_HP_TC,			helperCard != null ? _helper_cardHP : 0);
			_SetData(data_Recovery_TC,		helperCard != null ? _helper_cardRec : 0);
			_SetData(data_Water_TC,			(helperCard != null && helperCard.element == Element.ID.WATER) ? _helper_cardAtk : 0);
			_SetData(data_Fire_TC,			(helperCard != null && helperCard.element == Element.ID.FIRE) ? _helper_cardAtk : 0);
			_SetData(data_Earth_TC,			(helperCard != null && helperCard.element == Element.ID.GRASS) ? _helper_cardAtk : 0);
			_SetData(data_Light_TC,			(helperCard != null && helperCard.element == Element.ID.LIGHT) ? _helper_cardAtk : 0);
			_SetData(data_Dark_TC,			(helperCard != null && helperCard.element == Element.ID.DARK) ? _helper_cardAtk : 0);
		}

		var cost = (team != null ? team.totalCost : 0);

		// With a user, cost reads as used over allowed, for example 35/50 for a team costing 35
		// with teamSize 50; without a user only the used cost appears, and a null team counts as
		// 0.
		if (user != null) {
			var maxCost = user.teamSize;
			data_Cost_TC.Text		= cost + "/" + maxCost;
			data_Cost_TC.removeSharedMaterial();
		} else {
			data_Cost_TC.Text		= cost.ToString();
			data_Cost_TC.removeSharedMaterial();
		}
	}


	void _SetData (TextContent textContent, int data) {
		// The material is cleared first and set again only for values at or below zero, so the red
		// look follows the current value and not one from an earlier Setup.
		textContent.removeSharedMaterial();
		if (data <= 0) {
			textContent.SetSharedMaterial(PresetAnimation.redBeatText_M);
		}
		textContent.Text = Common.number(data);
	}
	#endregion
}
