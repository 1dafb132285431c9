/// <summary>
/// The rules by which a skill picks the player monsters it works on (SkillInstance.GetPlayerMonstersByType,
/// GetPlayersObj); the rule's arguments (ids, races, elements, columns...) come with it as an int[].
/// An enum: skills take it as an optional parameter with a constant default (= NONE, = WHOLE_TEAM).
/// </summary>
public enum PlayerMonsterGetType
{
	NONE,
	SELF,
	WHOLE_TEAM,
	BASE_ON_RACE,
	BASE_ON_ELEMENT,
	BASE_ON_ELEMENT_AND_RACE,
	BASE_ON_ELEMENT_OR_RACE,
	BASE_ON_POSITION,
	BASE_ON_CARD_STAR,
	BASE_ON_RACE_WITH_MIN_CD,
	SPECIFIC_MONSTER_IDS,
	SPECIFIC_MONSTER_IDs_NOT_DUPLICATE,
	SPECIFIC_MONSTER_IDS_WITH_AMOUNT_FROM_LEFT,
	SPECIFIC_MONSTER_COLUNM,
	SPECIFIC_MONSTER_COLUNM_AND_ELEMENT,
	LEFT_MOST_SPECIFIC_MONSTER_IDS,
	LEFT_MOST_SPECIFIC_MONSTER_ID_OF_COUNT,
	LEADER_AND_HELPER,
	LEFT_AND_RIGHT,
	HIGHEST_ATTACK_OF_RACE_EXCEPT_ID,
	WHOLE_TEAM_EXCEPT_LEADER_OR_HELPER_IS_IDS,
	ON_OFF_SKILL_IS_ON,
}
