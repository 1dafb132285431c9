/*
 * Adds a follow-up attack from the leader and from the helper on every living, visible enemy after
 * a player attack finishes. The handler hooked to finishDamageEnemyEvent takes a queue slot from
 * Labyrinth.extraAttackNum and lengthens the caller's delay so the extra hits fit. It also holds
 * Labyrinth.blockEndWholeRoundCounter up until the _abc coroutine runs. The coroutine deals the
 * damage, starts a sound per enemy hit and marks each present player's passive skill as used.
 */
using OBDEZA;
using System.Collections;
using UnityEngine;

public class AddExtraFullAttack_V2TS : PartySkill
{
	private readonly MFloatParam _e_damagePercent = new MFloatParam();
	/// <summary>
	/// Slot taken from Labyrinth.extraAttackNum that staggers this skill's extra attack after
	/// earlier ones; it is overwritten each time the handler fires.
	/// </summary>
	private readonly MIntParam _eextraAttackQueue = new MIntParam();
	private readonly bool _considerDefence;
	private readonly bool _ignoreElement;
	private readonly int _type;
	private float _damagePercent
	{
		get
		{
			return this._e_damagePercent.Value;
		}
		set
		{
			this._e_damagePercent.Value = value;
		}
	}

	private int extraAttackQueue
	{
		get
		{
			return this._eextraAttackQueue.Value;
		}
		set
		{
			this._eextraAttackQueue.Value = value;
		}
	}

	public AddExtraFullAttack_V2TS(float damagePercent, bool considerDefence = true, bool ignoreElement = true, int type = 0)
	{
		this._damagePercent = damagePercent;
		this._considerDefence = considerDefence;
		this._ignoreElement = ignoreElement;
		this._type = type;
	}

	protected override void _Activate()
	{
		// Pairs with the removal in DeActivate; delegates compare by target and method, so the new
		// delegate created there removes this one.
		SkillInstance.finishDamageEnemyEvent += new VoidDelegateRefFloat(this._functionCalledAfterPlayerAttack);
	}

	public override void DeActivate()
	{
		SkillInstance.finishDamageEnemyEvent -= new VoidDelegateRefFloat(this._functionCalledAfterPlayerAttack);
	}

	private void _functionCalledAfterPlayerAttack(ref float delayTime)
	{
		if (Labyrinth.playerLeader != null || Labyrinth.playerHelper != null)
		{
			if ((!Game.runtimeData.isCoopMode && Puzzle.haveEatenGem) || (Game.runtimeData.isCoopMode && ((Labyrinth.playerLeader != null && CoopModeController.instance.TargetPlayerHadAteGem(Labyrinth.playerLeader._team)) || (Labyrinth.playerHelper != null && CoopModeController.instance.TargetPlayerHadAteGem(Labyrinth.playerHelper._team)))))
			{
                // Post-increment: the slot is the counter's old value, so while the counter is not
                // reset the first skill to fire gets 0 and a second one gets 1.
                this.extraAttackQueue = Labyrinth.extraAttackNum++;
				// Only ever lengthens the delay: slot 2 needs at least 0.6 + 2 × 0.2 = 1.0
				// seconds, and a larger delay already set is kept.
				if (delayTime < 0.6f + this.extraAttackQueue * 0.2f)
				{
					delayTime = 0.6f + this.extraAttackQueue * 0.2f;
				}
				// Raised here and lowered in _abc after its wait; this path always starts the
				// coroutine that lowers it.
				Labyrinth.blockEndWholeRoundCounter++;
                CoroutineControl.instance.StartCoroutine(this._abc());
			}
		}
	}

	private IEnumerator _abc()
	{
		// Slot 2 waits 0.1 + 2 × 0.1 = 0.3 seconds, so queued extra attacks land one after another
		// in slot order.
		yield return new WaitForSeconds(0.1f + this.extraAttackQueue * 0.1f);
		Labyrinth.blockEndWholeRoundCounter--;
		bool useSkill = false;
		// Type 1 passes _damagePercent itself as the damage amount. Any other type multiplies it
		// by each attacker's mAttack: for example 1000 attack × 0.5 gives 500.
		if (this._type == 1)
		{
			for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
			{
				if (!Labyrinth.BattleZoneEnemy[i].waitingToDie && !Labyrinth.BattleZoneEnemy[i].isDead && !Labyrinth.BattleZoneEnemy[i].hided)
				{
					if (Labyrinth.playerLeader != null)
					{
						MonsterAttackEffectType attackEffectType = Labyrinth.playerLeader.GetMonsterEffectProperty().GetAttackEffectType();
						// When the element is ignored, the attacker's effect type is MagicBall
						// only for these two calls and is then put back. Element 0 is passed
						// instead of the attacker's own.
						if (this._ignoreElement)
						{
							Labyrinth.playerLeader.GetMonsterEffectProperty().SetAttackEffectType(MonsterAttackEffectType.MagicBall);
						}
						Labyrinth.instance.ForceLockedAttackTarget(Labyrinth.BattleZoneEnemy[i], Labyrinth.playerLeader, this._damagePercent, Labyrinth.playerLeader.mData.mElement, true, !this._considerDefence, this._ignoreElement, 8);
						Labyrinth.PlayerMonsterAttack(Labyrinth.BattleZoneEnemy[i], Labyrinth.playerLeader, this._damagePercent, this._considerDefence, true, this._ignoreElement, this._ignoreElement ? 0 : Labyrinth.playerLeader.mData.mElement, 8);
						if (this._ignoreElement)
						{
							Labyrinth.playerLeader.GetMonsterEffectProperty().SetAttackEffectType(attackEffectType);
						}
					}
					if (Labyrinth.playerHelper != null)
					{
						MonsterAttackEffectType attackEffectType2 = Labyrinth.playerHelper.GetMonsterEffectProperty().GetAttackEffectType();
						if (this._ignoreElement)
						{
							Labyrinth.playerHelper.GetMonsterEffectProperty().SetAttackEffectType(MonsterAttackEffectType.MagicBall);
						}
						Labyrinth.instance.ForceLockedAttackTarget(Labyrinth.BattleZoneEnemy[i], Labyrinth.playerHelper, this._damagePercent, Labyrinth.playerHelper.mData.mElement, true, !this._considerDefence, this._ignoreElement, 8);
						Labyrinth.PlayerMonsterAttack(Labyrinth.BattleZoneEnemy[i], Labyrinth.playerHelper, this._damagePercent, this._considerDefence, true, this._ignoreElement, this._ignoreElement ? 0 : Labyrinth.playerHelper.mData.mElement, 8);
						if (this._ignoreElement)
						{
							Labyrinth.playerHelper.GetMonsterEffectProperty().SetAttackEffectType(attackEffectType2);
						}
					}
					useSkill = true;
					CoroutineControl.instance.StartCoroutine(this.PlayAudio());
				}
			}
		}
		else
		{
			for (int j = 0; j < Labyrinth.BattleZoneEnemy.Count; j++)
			{
				if (!Labyrinth.BattleZoneEnemy[j].waitingToDie && !Labyrinth.BattleZoneEnemy[j].isDead && !Labyrinth.BattleZoneEnemy[j].hided)
				{
					if (Labyrinth.playerLeader != null)
					{
						Labyrinth.instance.ForceLockedAttackTarget(Labyrinth.BattleZoneEnemy[j], Labyrinth.playerLeader, Labyrinth.playerLeader.mData.mAttack * this._damagePercent, Labyrinth.playerLeader.mData.mElement, true, !this._considerDefence, this._ignoreElement, 8);
						Labyrinth.PlayerMonsterAttack(Labyrinth.BattleZoneEnemy[j], Labyrinth.playerLeader, Labyrinth.playerLeader.mData.mAttack * this._damagePercent, this._considerDefence, true, this._ignoreElement, this._ignoreElement ? 0 : Labyrinth.playerLeader.mData.mElement, 8);
						useSkill = true;
					}
					if (Labyrinth.playerHelper != null)
					{
						Labyrinth.instance.ForceLockedAttackTarget(Labyrinth.BattleZoneEnemy[j], Labyrinth.playerHelper, Labyrinth.playerHelper.mData.mAttack * this._damagePercent, Labyrinth.playerHelper.mData.mElement, true, !this._considerDefence, this._ignoreElement, 8);
						Labyrinth.PlayerMonsterAttack(Labyrinth.BattleZoneEnemy[j], Labyrinth.playerHelper, Labyrinth.playerHelper.mData.mAttack * this._damagePercent, this._considerDefence, true, this._ignoreElement, this._ignoreElement ? 0 : Labyrinth.playerHelper.mData.mElement, 8);
						useSkill = true;
					}
					// The sound is started once per enemy attacked, each one delayed by PlayAudio.
					CoroutineControl.instance.StartCoroutine(this.PlayAudio());
				}
			}
		}
		// Each present player's passive skill is marked used once, however many enemies were hit.
		if (useSkill)
		{
			if (Labyrinth.playerLeader != null)
			{
				Labyrinth.playerLeader.UsePassiveSkill();
			}
			if (Labyrinth.playerHelper != null)
			{
				Labyrinth.playerHelper.UsePassiveSkill();
			}
		}
		yield break;
	}

	/// <summary>
	/// Delays the attack sound by 0.3 seconds from when it is started.
	/// </summary>
	private IEnumerator PlayAudio()
	{
		yield return new WaitForSeconds(0.3f);
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.smallAttackEffect), true, false);
		yield break;
	}
}
