using System;

/// <summary>
/// One bonus running on a stage (extra exp, loot, lower stamina …) as the game keeps it, built
/// from an entry of the server's stage bonus list (GameJSON.StageBonus.StageBonusItem).
/// </summary>
public class StageBonus {
	// Bonus kinds as the server numbers them in bonusType.
	public enum BonusType {
		NONE,
		EXP,
		LOOT,
		STAMINA,
		RARE_APPEAR,
		FRAGMENT,
		REWARD,
		ULTIMATE_EVOLUE,
		RARE_MONSTER_RAIDS_RATE_UP,
		ADVANCED_LEVEL_WILL_OFFER_RARE_CARD,
		RARE_MONSTER_CARD_GET_RATE_UP,
		SELECTED_MONSTER_CARD_GET_RATE_UP,
		RARE_MONSTER_APPEAR_RATE_UP,
		DUMMY_TYPE_1,
		DUMMY_TYPE_2,
	}

	public int stageId;
	public BonusType bonusType;
	public string title = string.Empty;
	public string secondTitle = string.Empty;
	// The description's lines, one message each (the stage row shows one per line).
	public string[] description = new string[0];
	// Unix timestamps (seconds) of the bonus period.
	public int startTime;
	public int endTime;

	public StageBonus(GameJSON.StageBonus.StageBonusItem data) {
		this.stageId = data.stageId;
		this.bonusType = (BonusType)data.bonusType;
		this.title = data.title;
		this.secondTitle = data.secondTitle;
		this.description = string.IsNullOrEmpty(data.description) ? new string[0] : data.description.Split('\n');
		this.startTime = data.startTime;
		this.endTime = data.endTime;
	}
}
