using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using OBDEZA;

/// <summary>
/// Base of every skill the battle runs (active, passive, party, fever skills and the like), and
/// the battle's event hub: the battle fires the static events below at each step of a round, and
/// skills, outcomes, statuses and enemy attributes hook on with += and unhook with -=. The static
/// Fire methods (EnterBattleZoneEvent, EndWholeRoundEvent ...) call the hooked handlers. The class
/// also keeps the shared input blocks (AddBlock/RemoveBlock), the face hints shown on the player
/// monsters, and the team and board queries the skills use.
/// </summary>
public abstract partial class SkillInstance
{
	#region runtime info
	/// <summary>
	/// What GetRuntimeInfo reports for a skill; stored by SetRuntimeInfoType. NONE means the skill
	/// shows no runtime info.
	/// </summary>
	public enum RuntimeInfoType
	{
		NONE = 0,
		CURRENT_MULTIPLIER = 1,
		ACCUMULATED_DAMAGE = 2,
		ACCUMULATED_MULTIPLIER = 3,
	}

	/// <summary>
	/// Ids written into save arrays by skills whose save layout starts with the kind of skill.
	/// </summary>
	public enum SkillID
	{
		None = 0,
		TurnEnemy = 1,
		RecoverWhenAttacked = 2,
	}

	RuntimeInfoType _runtimeInfoType = RuntimeInfoType.NONE;

	public void SetRuntimeInfoType(RuntimeInfoType type)
	{
		_runtimeInfoType = type;
	}

	/// <summary>
	/// True once a runtime info type has been set.
	/// </summary>
	public virtual bool HasRuntimeInfo()
	{
		return _runtimeInfoType != RuntimeInfoType.NONE;
	}

	/// <summary>
	/// Text shown with the skill during battle; empty when the skill reports nothing.
	/// </summary>
	public virtual string GetRuntimeInfo()
	{
		return string.Empty;
	}

	/// <summary>
	/// Per-monster runtime info: by default any monster shows the skill's runtime info when the
	/// skill has a runtime info type. Nothing in the tree calls these two: they are the base of
	/// MechSyncSkill's overrides (first commit), which need them to compile.
	/// </summary>
	public virtual bool HasRuntimeInfoWithPlayer(PlayerMonsterInstance playerMonster)
	{
		return playerMonster != null && HasRuntimeInfo();
	}

	public virtual string GetRuntimeInfoWithPlayer(PlayerMonsterInstance playerMonster)
	{
		return GetRuntimeInfo();
	}

	/// <summary>
	/// Called when a battle is set up again (retry, restore); resets the skill's per-battle state.
	/// The default resets the runtime info type.
	/// </summary>
	public virtual void ReInit()
	{
		_runtimeInfoType = RuntimeInfoType.NONE;
	}
	#endregion

	#region shared references
	/// <summary>The running battle; set by ActiveSkill.InitActiveSkill.</summary>
	public static Labyrinth lab;
	/// <summary>The battle's skill effect player; set by ActiveSkill.InitActiveSkill.</summary>
	public static SkillEffect skillEffect;
	#endregion

	#region events
	public static VoidDelegate activateSkillAfterEnemyAppearEvent;
	public static VoidDelegate actualExitGameplayEvent;
	public static VoidDelegate afterEnemyAttackEvent;
	public static VoidDelegate afterEvolveEvent;
	public static VoidDelegate afterMiniGameFloorAttributeInitEvent;
	public static VoidDelegate afterOriPuzzleSizeEvent;
	public static VoidDelegate afterPerformPlayerAttackEvent;
	public static VoidDelegate afterPressCraftEvent;
	public static VoidDelegate afterRestoreEvent;
	public static VoidDelegate afterSkillCancelEvent;
	public static VoidDelegate afterSkillEffectEvent;
	public static VoidDelegate afterSRDebugerSkillConfigEvent;
	public static VoidDelegate afterStartDropGemEvent;
	public static VoidDelegate beforeEndWholeRoundEvent;
	public static VoidDelegate beforeEndWholeRoundEvent_0;
	public static VoidDelegate beforePerformPlayerAttackEvent;
	public static VoidDelegate calculatePlayerAttackEvent;
	public static VoidDelegate displayExtraGemEvent;
	public static VoidDelegate endMiniGameEvent;
	public static VoidDelegate endWholeRoundEvent;
	public static VoidDelegate endWholeRoundEvent_BeforeNewRoundStart;
	public static VoidDelegate endWholeRoundForExtraMoveGemEvent;
	public static VoidDelegate enemyAppearedEvent;
	public static VoidDelegate enemyChangedHPBarEvent;
	public static VoidDelegate enterBattleZoneEvent;
	public static VoidDelegate enterBattleZoneEvent_0;
	public static VoidDelegate eventCalledBeforeNewGemMoveDown;
	public static VoidDelegate fingerUpEvent;
	public static VoidDelegate finishFirstDetectionEvent;
	public static VoidDelegate gameOverEvent;
	public static VoidDelegate hideExtraGemEvent;
	public static VoidDelegate lockTargetEvent;
	public static VoidDelegate mixMonsterAnimationEndEvent;
	public static VoidDelegate monsterStartMergeOrIntegrationEvent;
	public static VoidDelegate performEnemyAttackEvent;
	public static VoidDelegate performPlayerAttackEvent;
	public static VoidDelegate performPlayerAttack1Event;
	public static VoidDelegate performPlayerAttack2Event;
	public static VoidDelegate performPlayerAttack3Event;
	public static VoidDelegate performPlayerAttack4Event;
	public static VoidDelegate performPlayerAttackAfterSyncEvent;
	public static VoidDelegate performPlayerAttackAfterSync1Event;
	public static VoidDelegate performPlayerAttackAfterSync2Event;
	public static VoidDelegate performPlayerAttackAfterSync3Event;
	public static VoidDelegate preventEndWholeRoundEvent;
	public static VoidDelegate puzzleAppearedEvent;
	public static VoidDelegate reInitEvent;
	public static VoidDelegate retrySuccessEvent;
	public static VoidDelegate returnControlToGameplayEvent;
	public static VoidDelegate setEffectEvent;
	public static VoidDelegate startDropGemEvent;
	public static VoidDelegate startMoveGemEvent;
	public static VoidDelegate startProcessEnemyRoundEvent;
	public static VoidDelegate startProcessPlayerRoundEvent;

	public static VoidDelegateActiveSkill useSkillEvent;
	public static VoidDelegateActiveSkillPI endUseChangeElementSkillEvent;
	public static VoidDelegateActiveSkillPI endUseSkillEvent;
	public static VoidDelegateBeforeUseActiveSkill beforeUseActiveSkillEvent;
	public static VoidDelegateBool parryEvent;
	public static VoidDelegateEI dieEvent;
	public static VoidDelegateEI finishHurtEnemyEvent;
	public static VoidDelegateEII skillChangeElementEvent;
	public static VoidDelegateEIFI getHurtDamageEvent;
	public static VoidDelegateGetHurt2 getHurtDamage2Event;
	public static VoidDelegateMIntArray skillChangePuzzleGemEvent;
	public static VoidDelegateGemInt changePuzzleGemEvent;
	public static VoidDelegateF getAlterPlayerHPEvent;
	public static VoidDelegateIntInt fingerDownEvent;
	public static VoidDelegateInt actualFingerUpEvent;
	public static VoidDelegateInt endChangeElementEvent;
	public static VoidDelegateIntIntRefbool movingGemEvent;
	public static VoidDelegateIntIntRefbool movingGemAfterMoveEvent;
	public static VoidDelegateIntIntIntV3 eatComboEvent;
	public static VoidDelegateEatGem eatGemEvent;
	public static VoidDelegatePIIntFloatBool gemAttackEvent;
	public static VoidDelegateParry calculateParryEvent;
	public static VoidDelegateRefBool exitGameplayEvent;
	public static VoidDelegateRefBool endBattleZoneEvent;
	public static VoidDelegateRefBool victoryEvent;
	public static VoidDelegateRefBool alterToEnemyDamageCanZeroEvent;
	public static VoidDelegateRefFloat finishDamageEnemyEvent;
	public static VoidDelegateRefFloatBool alterPlayerHPEvent;
	public static VoidDelegateRefFloatRefFloatInt extraAttackEvent;
	public static VoidDelegateEIBoolRefFloat separateEnemyAttackEvent;
	public static VoidDelegateRefFloatMB0 alterToPlayerDamage0Event;
	public static VoidDelegateRefFloatMB1 alterToPlayerDamageEvent;
	public static VoidDelegateRefFloatMB1 alterToPlayerDamage2Event;
	public static VoidDelegateRefFloatMB1 alterToPlayerDamage3Event;
	public static VoidDelegateRefFloatMB1 alterToPlayerDamage4Event;
	public static VoidDelegateRefFloatS alterToEnemyDamageEvent;
	public static VoidDelegateRefFloatS alterToEnemyDamage00Event;
	public static VoidDelegateRefFloatS1 alterToEnemyDamage0Event;
	public static VoidDelegateRefFloatSS alterToEnemyDamageAfterDefenceEvent;
	public static VoidDelegateRefFloatSS alterToEnemyDamageAfterDefenceEvent_2;

	static void Fire(VoidDelegate d)
	{
		if (d != null)
		{
			d();
		}
	}

	public static void ActivateSkillAfterEnemyAppearEvent() { Fire(activateSkillAfterEnemyAppearEvent); }
	public static void AfterEvolveEvent() { Fire(afterEvolveEvent); }
	public static void AfterPressCraftEvent() { Fire(afterPressCraftEvent); }
	public static void AfterRestoreEvent() { Fire(afterRestoreEvent); }
	public static void AfterSRDebugerSkillConfigFunc() { Fire(afterSRDebugerSkillConfigEvent); }
	public static void DisplayExtraGemEvent() { Fire(displayExtraGemEvent); }
	public static void EndMiniGameEvent() { Fire(endMiniGameEvent); }
	public static void EndWholeRoundEvent() { Fire(endWholeRoundEvent); }
	public static void EnterBattleZoneEvent() { Fire(enterBattleZoneEvent); }
	public static void HideExtraGemEvent() { Fire(hideExtraGemEvent); }
	public static void LockTargetEvent() { Fire(lockTargetEvent); }
	public static void MixMonsterAnimationEndEvent() { Fire(mixMonsterAnimationEndEvent); }
	public static void SetEffectEvent() { Fire(setEffectEvent); }

	/// <summary>
	/// Seconds the last enemy-appear animation takes; the handlers run when the battle calls this.
	/// </summary>
	public static float enemyAppearDelay;

	public static void EnemyAppearedEvent(float delay)
	{
		enemyAppearDelay = delay;
		Fire(enemyAppearedEvent);
	}

	public static void EndBattleZoneEvent(ref bool skipEnd)
	{
		if (endBattleZoneEvent != null)
		{
			endBattleZoneEvent(ref skipEnd);
		}
	}

	public static void EndChangeElementEvent(int element)
	{
		if (endChangeElementEvent != null)
		{
			endChangeElementEvent(element);
		}
	}

	public static void EndChangeElementEvent(Puzzle.Element element)
	{
		EndChangeElementEvent((int)element);
	}

	public static void EndUseChangeElementSkillEvent(ActiveSkill activeSkill, PlayerMonsterInstance caster)
	{
		if (endUseChangeElementSkillEvent != null)
		{
			endUseChangeElementSkillEvent(activeSkill, caster);
		}
	}

	public static void SkillChangeElementEvent(EnemyInstance enemyInstance, int element)
	{
		if (skillChangeElementEvent != null)
		{
			skillChangeElementEvent(enemyInstance, element);
		}
	}

	public static void ParryEvent(bool parried)
	{
		if (parryEvent != null)
		{
			parryEvent(parried);
		}
	}

	public static void CalculateParryEvent(ref float parryRate, EnemyInstance enemyInstance, float alterHPValue, int element)
	{
		if (calculateParryEvent != null)
		{
			calculateParryEvent(ref parryRate, enemyInstance, alterHPValue, element);
		}
	}

	public static void ExtraAttackEvent(EnemyInstance enemyInstance, ref float basePower, ref float overrideAttackValue, int element)
	{
		if (extraAttackEvent != null)
		{
			extraAttackEvent(enemyInstance, ref basePower, ref overrideAttackValue, element);
		}
	}

	/// <summary>
	/// Runs the HP-change hooks: alterPlayerHPEvent may change the amount, then
	/// getAlterPlayerHPEvent is told the final amount, which is returned.
	/// </summary>
	public static float AlterPlayerHPEvent(float magnitude, bool forceHeal)
	{
		if (alterPlayerHPEvent != null)
		{
			alterPlayerHPEvent(ref magnitude, forceHeal);
		}
		if (getAlterPlayerHPEvent != null)
		{
			getAlterPlayerHPEvent(magnitude);
		}
		return magnitude;
	}

	/// <summary>
	/// Runs the damage-to-player hooks in order: alterToPlayerDamage0Event may set the ignore
	/// flags, which the later hooks (alterToPlayerDamageEvent, then 2, 3 and 4) read.
	/// </summary>
	public static void AlterToPlayerDamageEvent(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, bool isTesting = false)
	{
		int ignoreReduceDamage = 0;
		bool ignoreIncreaseDamage = false;
		bool ignoreSideEffect = false;
		if (alterToPlayerDamage0Event != null)
		{
			alterToPlayerDamage0Event(ref damage, enemyInstance, element, directAttack, ref ignoreReduceDamage, ref ignoreIncreaseDamage, ref ignoreSideEffect, isTesting);
		}
		if (alterToPlayerDamageEvent != null)
		{
			alterToPlayerDamageEvent(ref damage, enemyInstance, element, directAttack, ignoreReduceDamage, ignoreIncreaseDamage, ignoreSideEffect, isTesting);
		}
		if (alterToPlayerDamage2Event != null)
		{
			alterToPlayerDamage2Event(ref damage, enemyInstance, element, directAttack, ignoreReduceDamage, ignoreIncreaseDamage, ignoreSideEffect, isTesting);
		}
		if (alterToPlayerDamage3Event != null)
		{
			alterToPlayerDamage3Event(ref damage, enemyInstance, element, directAttack, ignoreReduceDamage, ignoreIncreaseDamage, ignoreSideEffect, isTesting);
		}
		if (alterToPlayerDamage4Event != null)
		{
			alterToPlayerDamage4Event(ref damage, enemyInstance, element, directAttack, ignoreReduceDamage, ignoreIncreaseDamage, ignoreSideEffect, isTesting);
		}
	}

	/// <summary>
	/// Multiplies the damage of one element for one attacker before the attack: handlers of
	/// alterToEnemyDamageEvent see the multiplied value for that attacker and element.
	/// </summary>
	public static void MultiplyPlayerElementDamageBeforeAttack(float multiplier, PlayerMonsterInstance attacker, int element, int attackType)
	{
		VoidDelegateRefFloatS handler = null;
		handler = (PlayerMonsterInstance a, ref float damage, ref int e, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int type) =>
		{
			if (a == attacker && e == element && (attackType < 0 || type == attackType))
			{
				damage *= multiplier;
			}
		};
		alterToEnemyDamageEvent += handler;
		VoidDelegate remove = null;
		remove = () =>
		{
			alterToEnemyDamageEvent -= handler;
			endWholeRoundEvent -= remove;
		};
		endWholeRoundEvent += remove;
	}

	static readonly Dictionary<object, Action> mergedMonsterEvents = new Dictionary<object, Action>();

	/// <summary>
	/// Registers a handler, keyed by its owner, run when monsters merge; one handler per owner
	/// chain (adding again for the same owner adds to it).
	/// </summary>
	public static void AddMergedMonsterEvent(object owner, Action handler)
	{
		Action existing;
		mergedMonsterEvents.TryGetValue(owner, out existing);
		mergedMonsterEvents[owner] = existing + handler;
	}

	public static void RemoveMergedMonsterEvent(object owner, Action handler)
	{
		Action existing;
		if (mergedMonsterEvents.TryGetValue(owner, out existing))
		{
			existing -= handler;
			if (existing == null)
			{
				mergedMonsterEvents.Remove(owner);
			}
			else
			{
				mergedMonsterEvents[owner] = existing;
			}
		}
	}
	#endregion

	#region input blocks
	static readonly List<object> blocks = new List<object>();
	static readonly List<object> topPartBlocks = new List<object>();
	static readonly List<GameObject> blockObjects = new List<GameObject>();

	/// <summary>
	/// Blocks gem moving and skill clicks until the same key is removed.
	/// </summary>
	public static void AddBlock(object key)
	{
		blocks.Add(key);
	}

	public static void RemoveBlock(object key)
	{
		blocks.Remove(key);
	}

	/// <summary>
	/// Removes the block of key after the delay; run with StartCoroutine.
	/// </summary>
	public static IEnumerator RemoveBlock(object key, float delay)
	{
		yield return new WaitForSeconds(delay);
		RemoveBlock(key);
	}

	/// <summary>
	/// A block held by a new object: the input stays blocked until the object is destroyed
	/// (callers destroy it after the time the block must last).
	/// </summary>
	public static GameObject AddBlock()
	{
		GameObject blockObject = new GameObject("SkillInputBlock");
		blockObjects.Add(blockObject);
		return blockObject;
	}

	/// <summary>
	/// Blocks only the upper part of the screen (the team and enemies), not the gem board.
	/// </summary>
	public static void AddTopPartBlock(object key)
	{
		topPartBlocks.Add(key);
	}

	public static void RemoveTopPartBlock(object key)
	{
		topPartBlocks.Remove(key);
	}

	static bool HaveBlockObject()
	{
		blockObjects.RemoveAll(o => o == null);
		return blockObjects.Count > 0;
	}

	public static bool IsMoveGemInputBlocked()
	{
		return blocks.Count > 0 || HaveBlockObject();
	}

	public static bool isClickSkillBlocked()
	{
		return blocks.Count > 0 || topPartBlocks.Count > 0 || HaveBlockObject();
	}
	#endregion

	#region face hints
	static readonly Dictionary<PlayerMonsterInstance, List<object>> faceHints = new Dictionary<PlayerMonsterInstance, List<object>>();
	static readonly Dictionary<PlayerMonsterInstance, Color> faceHintColors = new Dictionary<PlayerMonsterInstance, Color>();
	static readonly object defaultFaceHintKey = new object();

	/// <summary>
	/// Shows the hint on a monster's face that a skill of it is in effect. Each key (the skill that
	/// asks) holds the hint once; the hint goes when every key has removed it.
	/// </summary>
	public static void DisplayPlayerFaceHint(PlayerMonsterInstance playerMonster, object key = null)
	{
		if (playerMonster == null)
		{
			return;
		}
		List<object> keys;
		if (!faceHints.TryGetValue(playerMonster, out keys))
		{
			keys = new List<object>();
			faceHints[playerMonster] = keys;
		}
		object k = key ?? defaultFaceHintKey;
		if (!keys.Contains(k))
		{
			keys.Add(k);
		}
	}

	public static void UnDisplayPlayerFaceHint(PlayerMonsterInstance playerMonster, object key = null)
	{
		if (playerMonster == null)
		{
			return;
		}
		List<object> keys;
		if (faceHints.TryGetValue(playerMonster, out keys))
		{
			keys.Remove(key ?? defaultFaceHintKey);
			if (keys.Count == 0)
			{
				faceHints.Remove(playerMonster);
				faceHintColors.Remove(playerMonster);
			}
		}
	}

	public static void SetPlayerFaceHintColor(PlayerMonsterInstance playerMonster, Color color)
	{
		if (playerMonster != null)
		{
			faceHintColors[playerMonster] = color;
		}
	}
	#endregion
}
