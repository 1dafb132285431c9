/// <summary>
/// An enemy attribute that limits damage to its own enemy unless the hit's element had a level-2
/// gem erased this round. When _useDiablo is set, that element must also beat the enemy's element.
/// _Activate subscribes to several skill events and places a hint effect on the enemy. A shield
/// effect appears when an attack skill is used or a gem is eaten, and it fades out after a delay. A
/// hit that gets through breaks the shield and clears canDamage. With type 1, hits that are not let
/// through deal zero instead of 1, and their full amount is queued and healed back to the enemy,
/// one entry per later hurt event.
/// </summary>
public class OnlyLv2CanDamage : NewEnemyAttribute {

	private UnityEngine.Vector3 _enemyPosGUI;

	private UnityEngine.Vector3 effectPos;

	private float effectScale;

	private UnityEngine.GameObject sheild;

	private UnityEngine.GameObject lv2CanAttack_go;

	private bool _useDiablo;

	private UnityEngine.GameObject sheild_preb;

	private UnityEngine.GameObject lv2CanAttack_preb;

	private bool canDamage;

	/// <summary>
	/// Backing store for _type; the property reads and writes only through its Value.
	/// </summary>
	private OBDEZA.MIntParam _e_type = new OBDEZA.MIntParam();

	/// <summary>
	/// Queue of damage amounts to heal back, oldest first; it is created empty only for type 1 and
	/// stays null otherwise, which FinishHurtEnemyFunc checks before use.
	/// </summary>
	private float[] _healEnemyHP;

	private int _type
	{
		get
		{
			return _e_type.Value;
		}
		set
		{
			_e_type.Value = value;
		}
	}

	public OnlyLv2CanDamage(bool useDiablo, int type = 0)
	{
		_useDiablo = useDiablo;
		_type = type;
		sheild_preb = UnityEngine.Resources.Load("SheildEffectSet") as UnityEngine.GameObject;
		lv2CanAttack_preb = UnityEngine.Resources.Load("Lv2CanHitEffect") as UnityEngine.GameObject;
	}

	protected override void _Activate()
	{
		_enemyInstance.DisplayBossIcon(IconIndex.ICON087);
		SkillInstance.alterToEnemyDamageAfterDefenceEvent += _theFunction;
		SkillInstance.useSkillEvent += Effect;
		SkillInstance.performPlayerAttackEvent += Effect3;
		SkillInstance.finishDamageEnemyEvent += Efefct2;
		CoroutineControl.instance.StartCoroutine(BuildEffect());
		// Enemy and effect positions are converted to GUI camera space so the spawned effects line
		// up with the enemy on screen.
		_enemyPosGUI = GUILib.cameraPosToGUICameraPos(_enemyInstance.effectPos);
		effectPos = GUILib.cameraPosToGUICameraPos(BriviriaParticleBank.instance.EffectPos_T.position);
		// The scale is a quarter of heightPortion, capped at 1: heightPortion 2 gives 0.5, and
		// heightPortion 6 gives 1.5, which is clamped to 1.
		effectScale = _enemyInstance.mData.heightPortion / 4f;
		if (effectScale > 1f)
		{
			effectScale = 1f;
		}
		// Only type 1 adds heal-back; type 0 relies on the damage cap alone.
		switch (_type)
		{
		case 0:
			break;
		case 1:
			_healEnemyHP = new float[0];
			SkillInstance.finishHurtEnemyEvent += FinishHurtEnemyFunc;
			break;
		}
	}

	protected override void _DeActivate()
	{
		if (_enemyInstance != null && _enemyInstance.mData != null)
		{
			// Guarded because _theFunction calls DeActivate when _enemyInstance is already null.
			effectScale = _enemyInstance.mData.heightPortion / 4f;
			if (effectScale > 1f)
			{
				effectScale = 1f;
			}
		}
		RemoveEffect();
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= _theFunction;
		SkillInstance.useSkillEvent -= Effect;
		SkillInstance.performPlayerAttackEvent -= Effect3;
		SkillInstance.finishDamageEnemyEvent -= Efefct2;
		// Removed whatever the type; removing a delegate that was never added leaves a C# event
		// unchanged.
		SkillInstance.finishHurtEnemyEvent -= FinishHurtEnemyFunc;
	}

	private void _theFunction(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
	{
		if (_enemyInstance == null)
		{
			DeActivate();
			return;
		}
		if (AttackType.IsAttackType(536870912, attackType))
		{
			return;
		}
		// Kept before any capping so type 1 can queue the full amount for healing.
		float uncappedDamage = oldDamage;
		if (!_useDiablo)
		{
			if (enemyInstance == _enemyInstance)
			{
				// A hit is capped to 1 when its element had no level-2 erase this round, or when
				// it matches attack type 1; for example, 500 damage with no level-2 erase becomes
				// 1.
				if (!Puzzle.haveErasedLv2EachRound[element] || AttackType.IsAttackType(1, attackType))
				{
					if (damage > 1f || oldDamage > 1f)
					{
						oldDamage = (damage = 1f);
					}
				}
				else if (Puzzle.haveErasedLv2EachRound[element])
				{
					canDamage = true;
				}
			}
		}
		else if (enemyInstance == _enemyInstance)
		{
			// Unlike the branch above, a level-2 erase whose element does not beat the enemy's
			// passes here uncapped and leaves canDamage false.
			if (!Puzzle.haveErasedLv2EachRound[element] || AttackType.IsAttackType(1, attackType))
			{
				if (damage > 1f || oldDamage > 1f)
				{
					oldDamage = (damage = 1f);
				}
			}
			else if (Puzzle.haveErasedLv2EachRound[element] && Element.IsBetterThan(element, enemyInstance.mData.mElement))
			{
				canDamage = true;
			}
		}
		if (enemyInstance == _enemyInstance)
		{
			switch (_type)
			{
			// Any hit on this enemy that did not set canDamage is zeroed; the amount from before
			// capping is queued only when isTesting is false.
			case 1:
				if (!(enemyInstance != _enemyInstance))
				{
					if (!canDamage)
					{
						oldDamage = (damage = 0f);
						if (!isTesting)
						{
							_healEnemyHP = ArrayLib.Add(_healEnemyHP, uncappedDamage);
						}
					}
				}
				break;
			}
		}
		// The shield breaks only if it exists and is not already at stage 3, and canDamage is
		// reset so the next hit is judged again.
		if (canDamage && enemyInstance == _enemyInstance)
		{
			if (sheild != null && sheild.GetComponent<SheildControl>().stage != 3)
			{
				CoroutineControl.instance.StartCoroutine(DestroySheild(enemyInstance, damage));
			}
			canDamage = false;
		}
		// The hint is dismissed when the hit leaves 0.01 HP or less, or kills outright, and the
		// enemy cannot evolve; for example, 100 HP minus 99.995 damage leaves 0.005.
		if (enemyInstance == _enemyInstance && (enemyInstance.mData.mCurrentHP - damage <= 0.01f || enemyInstance.isInstantKill) && !_enemyInstance.mData.haveEvolution)
		{
			RemoveEffect();
		}
	}

	private void Effect(ActiveSkill activeSkill = null)
	{
		// A shield spawns only when none exists; it fades after 1.3 seconds.
		if (activeSkill.isAttackSkill && sheild == null)
		{
			sheild = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(sheild_preb, new UnityEngine.Vector3(_enemyPosGUI.x, _enemyPosGUI.y, effectPos.z), UnityEngine.Quaternion.identity);
			sheild.GetComponent<SheildControl>().SetEffect();
			// The z position is set to layer -14, and the z scale is halved relative to x and y.
			sheild.transform.position = new UnityEngine.Vector3(sheild.transform.position.x, sheild.transform.position.y, GUILib.getLayerZPos(-14));
			sheild.transform.localScale = new UnityEngine.Vector3(sheild.transform.localScale.x * effectScale, sheild.transform.localScale.y * effectScale, sheild.transform.localScale.z * effectScale / 2f);
			CoroutineControl.instance.StartCoroutine(RemoveSheild(1.3f));
		}
	}

	private void Effect3()
	{
		// Unlike Effect, no existing shield is checked before a new one is spawned; this one fades
		// after 2 seconds.
		if (Puzzle.haveEatenGem)
		{
			sheild = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(sheild_preb, new UnityEngine.Vector3(_enemyPosGUI.x, _enemyPosGUI.y, effectPos.z), UnityEngine.Quaternion.identity);
			sheild.GetComponent<SheildControl>().SetEffect();
			sheild.transform.position = new UnityEngine.Vector3(sheild.transform.position.x, sheild.transform.position.y, GUILib.getLayerZPos(-14));
			sheild.transform.localScale = new UnityEngine.Vector3(sheild.transform.localScale.x * effectScale, sheild.transform.localScale.y * effectScale, sheild.transform.localScale.z * effectScale / 2f);
			CoroutineControl.instance.StartCoroutine(RemoveSheild(2f));
		}
	}

	private void Efefct2(ref float delayTime)
	{
		// Each finished damage event schedules a fade after 1 second.
		CoroutineControl.instance.StartCoroutine(RemoveSheild(1f));
	}

	/// <summary>
	/// Moves the shield to stage 2 after the delay, then clears canDamage 1.5 seconds later.
	/// </summary>
	private System.Collections.IEnumerator RemoveSheild(float time)
	{
		yield return new UnityEngine.WaitForSeconds(time);
		if (sheild != null)
		{
			sheild.GetComponent<SheildControl>().stage = 2;
		}
		yield return new UnityEngine.WaitForSeconds(1.5f);
		canDamage = false;
	}

	private System.Collections.IEnumerator BuildEffect()
	{
		yield return CoroutineControl.wait1;
		lv2CanAttack_go = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(lv2CanAttack_preb, new UnityEngine.Vector3(_enemyPosGUI.x, _enemyPosGUI.y, effectPos.z), UnityEngine.Quaternion.identity);
		lv2CanAttack_go.transform.position = new UnityEngine.Vector3(lv2CanAttack_go.transform.position.x, lv2CanAttack_go.transform.position.y, GUILib.getLayerZPos(-14));
		// The hint's x and y are scaled by half of effectScale, and its z by the full value.
		lv2CanAttack_go.transform.localScale = new UnityEngine.Vector3(lv2CanAttack_go.transform.localScale.x * effectScale / 2f, lv2CanAttack_go.transform.localScale.y * effectScale / 2f, lv2CanAttack_go.transform.localScale.z * effectScale);
		// Parented under skillEffectDestoryWhenDeactivateT.
		lv2CanAttack_go.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
	}

	private void RemoveEffect()
	{
		if (lv2CanAttack_go != null)
		{
			// The hint is not destroyed here; its Lv2CanHitEffect component is enabled instead.
			lv2CanAttack_go.GetComponent<Lv2CanHitEffect>().enabled = true;
		}
	}

	private System.Collections.IEnumerator DestroySheild(EnemyInstance enemyInstance, float damage)
	{
		// Stage 3 set here is what _theFunction checks to avoid breaking the shield twice.
		yield return new UnityEngine.WaitForSeconds(0.25f);
		if (sheild.gameObject != null)
		{
			sheild.GetComponent<SheildControl>().stage = 3;
			sheild.GetComponent<SheildControl>().ChangeRender();
			sheild.GetComponent<SheildControl>().sheild_go.GetComponent<UnityEngine.Animation>().Play("Break");
		}
	}

	private void FinishHurtEnemyFunc(EnemyInstance ei)
	{
		// Heals the oldest queued amount on each hurt event, and only while the enemy still has
		// HP.
		if (ei == _enemyInstance && _enemyInstance.mData.mCurrentHP > 0f && _healEnemyHP != null && _healEnemyHP.Length > 0)
		{
			_enemyInstance.Heal(_healEnemyHP[0]);
			_healEnemyHP = ArrayLib.RemoveAt(_healEnemyHP, 0);
		}
	}
}
