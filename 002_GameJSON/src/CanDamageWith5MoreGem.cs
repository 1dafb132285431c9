/*
 * Tracks, per element, the largest counted gem group erased in a turn, then cancels the attack of
 * player monsters whose element's best group stayed below a fixed 5. Both handlers are subscribed
 * only between _Activate and _DeActivate, and the counts reset after each attack.
 */
using UnityEngine;

public class CanDamageWith5MoreGem : NewEnemyAttribute {
		public int[] maxComboGemCount = new int[7];
		
		public CanDamageWith5MoreGem () {
		}

		protected override void _Activate () {
				_enemyInstance.DisplayBossIcon (IconIndex.ICON143);
				SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
				SkillInstance.eatGemEvent += EatGemFunc;
		}

		protected override void _DeActivate () {
				SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
				SkillInstance.eatGemEvent -= EatGemFunc;
		}

		void EatGemFunc (int magnitude, int numOfLv2, int element, Vector3 eatPos, bool fullCharge, ref float percent, ref float additionalPercentToMagnitude, int originalElement, bool countAsActualErased)
		{
				if (countAsActualErased && maxComboGemCount [element] < magnitude) {
						maxComboGemCount [element] = magnitude;
				}
		}

		void PerformPlayerAttackFunc ()
		{
				bool delay = false;
				for (int i=0; i<Labyrinth.LevelPlayerMonster.Count; i++) {
						int element = Labyrinth.LevelPlayerMonster [i].mData.mElement;
						// Example: a best group of 4 for a monster's element zeroes its aim power,
						// while a group of 5 lets it attack. An element with no erased gems stays
						// at 0 and is always blocked.
						if (maxComboGemCount [element] < 5 && Labyrinth.LevelPlayerMonster [i].mData.mAimPower > 0.1f) {
								Labyrinth.LevelPlayerMonster [i].mData.mAimPower = 0;
								Labyrinth.LevelPlayerMonster [i].JumpDigital ();
								delay = true;
						}
				}
				if (delay) {
						Labyrinth.delayPlayerAttack = true;
				}
				maxComboGemCount = new int[7];
		}

}
