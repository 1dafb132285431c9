/*
 * Stores an erase count; activating the skill has no effect.
 */
using UnityEngine;

public class EraseBombGem : ActiveSkill
{
	int _numErase;

	public EraseBombGem(int numErase) 
	{
		_numErase = numErase;
	}

	public override void Activate (PlayerMonsterInstance playerMonster)
	{
	}
}
