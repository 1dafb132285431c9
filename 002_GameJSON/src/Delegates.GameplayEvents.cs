/*
 * Declares delegate signatures for gameplay hooks around attacks, gem clearing, active skills,
 * enemy damage and parry. A ref parameter lets a handler change a value in place; when a multicast
 * delegate runs, each handler sees the value the previous one left, and the caller reads the final
 * value after the call.
 */
using UnityEngine;
using OBDEZA;

public delegate void VoidDelegatePIIntFloatBool(PlayerMonsterInstance attacker, int a,float b,bool c);
public delegate void VoidDelegateEI(EnemyInstance ei);
public delegate void VoidDelegateEII(EnemyInstance ei, int element);
public delegate void VoidDelegateEIFI(PlayerMonsterInstance attacker, EnemyInstance enemyInstance, float damage, int element, int attackType);
/// <summary>
/// Same shape as VoidDelegateEatGem, with MIntParam, MBoolParam and MFloatParam in place of int,
/// bool and float.
/// </summary>
public delegate void VoidDelegateProtectedEatGem(MIntParam a, MIntParam b, MIntParam c, Vector3 d, MBoolParam _fullCharge, ref MFloatParam percent, ref MFloatParam additionalPercentToMagnitude, MIntParam originalElement, MBoolParam countAsActualErased);
public delegate void VoidDelegateEatGem(int a, int b, int c, Vector3 d, bool _fullCharge, ref float percent, ref float additionalPercentToMagnitude, int originalElement, bool countAsActualErased);
public delegate void VoidDelegateIntIntIntV4(PuzzleGem[] e);
/// <summary>
/// Same shape as VoidDelegateIntIntIntV3, with MIntParam and MFloatParam in place of int and float.
/// </summary>
public delegate void VoidDelegateIntIntIntProtected(MIntParam a, MIntParam b, MIntParam c, Vector3 d, PuzzleGem[] e, ref MFloatParam percent, ref MFloatParam additonalPercentToMagnitude);
public delegate void VoidDelegateIntIntIntV3(int a, int b, int c, Vector3 d, PuzzleGem[] e, ref float percent, ref float additonalPercentToMagnitude);
public delegate void VoidDelegateActiveSkill(ActiveSkill activeSkill);
public delegate void VoidDelegateActiveSkillPI(ActiveSkill activeSkill, PlayerMonsterInstance playerMonsterInstance);
/// <summary>
/// Only element is ref, so a handler can replace the element value the caller passes, while the
/// other arguments stay read-only.
/// </summary>
public delegate void VoidDelegateBeforePlayerAttackBall(EnemyInstance aimEnemy, PlayerMonsterInstance attacker, int attackType, ref int element, float overrideDamage, bool considerDefence);
public delegate void VoidDelegateParry(ref float parryRate, EnemyInstance enemyInstance, float alterHPValue, int element);
/// <summary>
/// These three differ in which values are ref. This one passes damage, element and ignoreElement by
/// ref. The next keeps element by value and adds oriDamage by value. The last one adds a second ref
/// damage.
/// </summary>
public delegate void VoidDelegateRefFloatS (PlayerMonsterInstance attacker, ref float damage, ref int elemet, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType);
public delegate void VoidDelegateRefFloatS1(PlayerMonsterInstance attacker, float oriDamage, ref float damage, int elemet, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType);
public delegate void VoidDelegateRefFloatSS(PlayerMonsterInstance attacker, ref float damage, ref float oDamage, int elemet, EnemyInstance enemyInstance, bool isTesting, int attackType);
public delegate void VoidDelegateRemoveEnemyAttribute(EnemyAttribute toRemoveEA);
public delegate void VoidDelegateBeforeUseActiveSkill(PlayerMonsterInstance activator);
public delegate void VoidDelegateEIBoolRefFloat(EnemyInstance enemyInstance, ref bool performAttack, ref float a, ref float b, ref float c);
public delegate void VoidDelegateGemInt(PuzzleGem gem, int type);
/// <summary>
/// The result comes back through a ref value, not a return value, so each subscribed handler can
/// read and overwrite it.
/// </summary>
public delegate void VoidDelegateGemRefInt(PuzzleGem gem, ref int returnResult);
public delegate void VoidDelegateGetHurt2(EnemyInstance enemyInstance, float damage, int element);
public delegate void VoidDelegateIntBool(int a, bool b);
public delegate void VoidDelegateMIntArray(MIntArray a);
/// <summary>
/// MB0 passes the ignore flags by ref so handlers can set them. MB1 passes the same values by
/// value, so handlers can only read them.
/// </summary>
public delegate void VoidDelegateRefFloatMB0(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, ref int ignoreReduceDamage, ref bool ignoreIncreaseDamage, ref bool ignoreSideEffect, bool isTesting);
public delegate void VoidDelegateRefFloatMB1(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting);
public delegate void VoidDelegateRefFloatPI(ref float a, PlayerMonsterInstance playerMonsterInstance);
public delegate void VoidDelegateRefFloatRefFloatInt(EnemyInstance enemyInstance, ref float a, ref float b, int c);
