/*
 * Plays a large effect chosen by the stored effect ID and the monster's element, then damages all
 * enemies for the stored damage amount.
 */
using UnityEngine;

public class FixedAreaDamageSkill : ActiveSkill
{
	protected int _effectID; 
	protected float _damage; 
	public FixedAreaDamageSkill(){}
	
	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		SkillInstance.skillEffect.largeEffect (_effectID, playerMonster.mData.mElement);
		SkillInstance.lab.DamageAllEnemy (_damage, playerMonster.mData.mElement, playerMonster, true, false, false, true, 8);
	}
}
