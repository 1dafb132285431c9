/// <summary>
/// Save ids of player statuses that write a named id first in their save data (the other statuses
/// write plain numbers below 200, so these start at 200).
/// </summary>
public enum StatusEnum
{
	ADD_ENEMY_CD_CHANGE = 200,
	CHANGE_EAT_GEM_ATTACK = 201,
	NOT_DROP_ELEMENT_AS = 202,
	STATUS_DROP_HEART_TO_DROP_OTHER_AS = 203,
}
