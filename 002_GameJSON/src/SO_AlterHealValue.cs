/*
 * While active, at the start of each player round, applies a negative heal to the healing display,
 * scaled by one minus ratio.
 */
using UnityEngine;

public class SO_AlterHealValue : SkillOutcome 
{
	readonly float ratio;
	
	public SO_AlterHealValue(float healRate)
	{
		ratio = healRate;
	}
	
	protected override void _Activate()
	{
		SkillInstance.startProcessPlayerRoundEvent += StartPerformPlayerAttackFunc;
	}
	
	protected override void _DeActivate()
	{
		SkillInstance.startProcessPlayerRoundEvent -= StartPerformPlayerAttackFunc;
	}
	
	void StartPerformPlayerAttackFunc()
	{
		if (Labyrinth.playerHealingDisplayHandler.aimDisplay>0.1f) {
			// With aimDisplay 100 and ratio 0.5 this passes -49.9; a display of 0.1 or less is
			// left alone.
			Labyrinth.playerHealingDisplayHandler.GetHeal (-Labyrinth.playerHealingDisplayHandler.aimDisplay*(1f-ratio)+0.1f);
		}
	}
}
