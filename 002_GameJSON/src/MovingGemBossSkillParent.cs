/*
 * Base for boss skills that show a mucus, fire or heal effect along moved gems and then damage or
 * heal the player on repeat. The constructor loads prefabs chosen by _type and _stopRepeatMove.
 * RemoveEffect either fades the shared material over frames through UpdateControl.myEvent, or
 * destroys mucusGroup and fades its FadeAnimation children. Hurt and Stop end the player's round
 * through the time bar, and EndTime defers the round end by one frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class MovingGemBossSkillParent : NewEnemyAttribute
{
		/// <summary>
		/// Not created here, so a subclass must assign it before Hurt can reach Clear on a dead
		/// player.
		/// </summary>
		protected List <int> recordIndex;
		
		protected readonly float _repeatDamage;
		protected readonly bool _stopRepeatMove;
		protected bool _clickedOnRecordIndex = false;
		protected int _maxNum = 6;
		
		protected GameObject mucusGroup;
		protected GameObject mucus1;
		protected GameObject mucus2;
		protected Material mucus_Mat;
		protected Color matOriColor;
		protected GameObject firstMucus;
		protected float alpha = 0;
		protected bool isRemovingEffect = false;
		protected bool _immediateDestroyGO = false;
		
		readonly OBDEZA.MIntParam _e_type = new OBDEZA.MIntParam ();
		protected int _type { get { return _e_type.Value; } set { _e_type.Value = value; } }

		public MovingGemBossSkillParent (float repeatDamage = -1, bool stopRepeatMove = false, int maxNum = 6, int type = 0)
		{
				_repeatDamage = repeatDamage;
				_stopRepeatMove = stopRepeatMove;
				_maxNum = maxNum;
				_type = type;

				// LoadResources reads _type and _stopRepeatMove, so it must run after they are
				// assigned.
				LoadResources ();
		}
		
		protected void LoadResources ()
		{
				mucus_Mat = Resources.Load ("MucusStopMoveGem/MucusMat") as Material;
				switch (_type) {
				default:
						if (_stopRepeatMove) {
								mucus1 = Resources.Load ("MucusStopMoveGem/Mucus") as GameObject;
								mucus2 = Resources.Load ("MucusStopMoveGem/Mucus1") as GameObject;
								matOriColor = mucus_Mat.color;
								matOriColor = new Color (0.5f, 0.5f, 0.5f, 1.0f);
						} else {
								mucus1 = Resources.Load ("FireStopMoveGem/FireByGemAnimation") as GameObject;
								mucus2 = mucus1;
						}
						break;
				case 1:
						mucus1 = Resources.Load ("BossSkill/MoveGemPathHeal") as GameObject;
						mucus2 = mucus1;
						_immediateDestroyGO = true;
						break;
				}
		}
		
		protected void MucusDestoryUpdate ()
		{
				// Alpha starts at 1 in RemoveEffect and drops 2 per second, so the fade lasts
				// about half a second.
				alpha -= Time.deltaTime * 2;
				mucus_Mat.color = new Color (matOriColor.r, matOriColor.g, matOriColor.b, alpha);
				if (alpha <= 0) {
						GameObject.Destroy (mucusGroup);
						mucusGroup = null;
						// Unsubscribing stops this per-frame fade once the group is gone.
						UpdateControl.myEvent -= MucusDestoryUpdate;
						isRemovingEffect = false;
				}
		}

		protected void RemoveEffect ()
		{
				isRemovingEffect = true;
				alpha = 1;
				if (_stopRepeatMove) {
						UpdateControl.myEvent += MucusDestoryUpdate;
				} else {
						// The reference is kept because the field is cleared before the children
						// are faded.
						GameObject currentGo = mucusGroup;
				
						if (_immediateDestroyGO) {
								GameObject.Destroy (currentGo);
						} else {
								GameObject.Destroy (currentGo, 1);
						}
						mucusGroup = null;
				
						// Destroy takes effect only after the current frame, so a live object can
						// still be searched for FadeAnimation children here.
						if (currentGo == null) {
								return;
						}
						FadeAnimation[] fads = currentGo.GetComponentsInChildren <FadeAnimation> ();	
						foreach (FadeAnimation fad in fads) {
								fad.FadeOut ();
						}
				}
		}

		protected void EndRemoveEffect ()
		{
				isRemovingEffect = false;
				// This ends a fade that is still running. Removing a delegate that was never added
				// does nothing.
				UpdateControl.myEvent -= MucusDestoryUpdate;
				GameObject.Destroy (mucusGroup);
				mucusGroup = null;
		}

		protected IEnumerator EndTime ()
		{
				yield return new WaitForEndOfFrame ();
				Puzzle.instance.endPlayerRoundFromTimeBar (null);
		}
		
		protected void Hurt (ref bool instantStop)
		{
				// Damage applies only when all three Labyrinth counters are zero.
				if (Labyrinth.instance.preventFixPoseFireBossSkillDamage == 0 && Labyrinth.instance.turnFixPoseFireBossSkillDamageToHeal == 0 && Labyrinth.instance.ignoreAllFireSkillDamage == 0) {
						Labyrinth.instance.MinusPlayerHP (-_repeatDamage);
				}
				// When the heal counter is set, healing replaces the death check entirely.
				if (Labyrinth.instance.turnFixPoseFireBossSkillDamageToHeal > 0) {
						Heal (ref instantStop);
						return;
				}
				if (PlayerData.mCurrentHP <= 0) {
						Puzzle.timeBar.timeLeft = -1;
						Labyrinth.playerDamageDisplayHandler.EndAllDamage ();
						RemoveEffect ();
						recordIndex.Clear();
				}
				if (PlayerData.mCurrentHP <= 0) {
						instantStop = true;
						// The enabled check keeps a second call from starting another EndTime
						// coroutine.
						if (Puzzle.timeBar.enabled) {
								Puzzle.timeBar.enabled = false;
								CoroutineControl.instance.StartCoroutine (EndTime ());
						}
				}
		}
		
		protected void Stop (ref bool instantStop)
		{
				instantStop = true;
				if (Puzzle.timeBar.enabled) {
						Puzzle.timeBar.enabled = false;
						CoroutineControl.instance.StartCoroutine (EndTime ());
				}
		}
		
		protected void Heal (ref bool instantStop)
		{
				if (PlayerData.mCurrentHP >= PlayerData.mMaxHP) {
						return;
				}
				float healAmount = _repeatDamage;
				// Example: with max 100, current 95 and _repeatDamage 10, the heal is clamped to
				// 5.
				if (healAmount + PlayerData.mCurrentHP > PlayerData.mMaxHP) {
						healAmount = PlayerData.mMaxHP - PlayerData.mCurrentHP;
				}
				Labyrinth.playerHealingDisplayHandler.GetHeal (healAmount);
				Labyrinth.instance.HpERcoverEffectPlay ();
				Labyrinth.instance.ApplyEffectToPlayer (healAmount);
				// The healing display closes itself after 0.4 seconds.
				CoroutineControl.instance.StartCoroutine (CloseHealingDisplay());
		}
		
		private IEnumerator CloseHealingDisplay ()
		{
				yield return new WaitForSeconds (0.4f);
				Labyrinth.playerHealingDisplayHandler.EndDisplay ();
		}
}
