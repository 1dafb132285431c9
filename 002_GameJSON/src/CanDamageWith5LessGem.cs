/*
 * Records, for each of seven elements, the largest counted gem group erased this turn, then at the
 * attack step cancels the attack of each player monster whose element reached the threshold.
 * EatGemFunc fills maxComboGemCount, and PerformPlayerAttackFunc reads it and then resets it.
 */
using UnityEngine;

public class CanDamageWith5LessGem : NewEnemyAttribute {
		readonly OBDEZA.MIntParam _e_numLessGem = new OBDEZA.MIntParam ();
		int _numLessGem { get { return _e_numLessGem.Value; } set { _e_numLessGem.Value = value; } }

		public int[] maxComboGemCount = new int[7];
		
		public CanDamageWith5LessGem (int numLessGem = 5) {
				_numLessGem = numLessGem;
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

		/// <summary>
		/// Element indexes the seven-slot array, so it must be 0 to 6. Only gems with
		/// countAsActualErased can raise the maximum.
		/// </summary>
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
						// Example: with threshold 5 and a best group of 6 for element 2, every
						// element-2 monster with aim power above 0.1 loses it.
						if (maxComboGemCount [element] >= _numLessGem && Labyrinth.LevelPlayerMonster [i].mData.mAimPower > 0.1f) {
								Labyrinth.LevelPlayerMonster [i].mData.mAimPower = 0;
								Labyrinth.LevelPlayerMonster [i].JumpDigital ();
								delay = true;
						}
				}
				if (delay) {
						Labyrinth.delayPlayerAttack = true;
				}
				// A new array makes the next turn's counts start at zero.
				maxComboGemCount = new int[7];
		}

}
