/*
 * Holds one extra attack's element, damage percent, defence flag, forced-full flag and power type.
 * The constructor defaults the last four to 1, true, false and -1.
 */
using UnityEngine;

public struct ExtraAttackData
{
	public int element;
	public bool considerDefence;
	public float damagePercent;
	public bool isForceFullAttack;
	public int powerType;

	public ExtraAttackData(int element, float damagePercent = 1f, bool considerDefence = true, bool isForceFullAttack = false, int powerType = -1)
	{
		this.element = element;
		this.considerDefence = considerDefence;
		this.damagePercent = damagePercent;
		this.isForceFullAttack = isForceFullAttack;
		this.powerType = powerType;
	}
}
