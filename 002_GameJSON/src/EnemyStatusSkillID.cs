/// <summary>
/// Save ids of enemy statuses that write a named id first in their save data (kept apart from the
/// plain numbers other statuses write, from 300 up).
/// </summary>
public enum EnemyStatusSkillID
{
	POISON = 300,
	DEFENSE_DOWN = 301,
	REMOVE_DARKSPACE = 302,
	INCREASE_ATTACK_IF_CONTINUE_DAMAGE_WITH_SAME_ELEMENT = 303,
}
