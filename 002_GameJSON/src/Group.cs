/// <summary>
/// Status grouping numbers the skills name (statuses of one grouping replace each other); the
/// named ones sit above the numbers the skills write as literals.
/// </summary>
public enum Group
{
	NONE = 0,
	SET_SKILL_CD = 2,
	SAY_WELL = 400,
	ENERGY = 401,
}
