/*
 * Multiplies the damage dealt to enemies whose element or race type (chosen by Type) is listed in
 * _args, but only for attacks by player monsters chosen at activation. Activation hooks the
 * damage-alter event, resolves those monsters from _playerType and _argsForPlayer, and starts a
 * coroutine that shows face hints on them. Deactivation unhooks the event and removes the hints
 * when _showHint is set.
 */
using System; //IndexOf, Array
using System.Collections; //IEnumerator

using UnityEngine; //WaitForSeconds
using System.Linq;

public class SO_IncreaseDamageToEnemy : SkillOutcome
{
    /// <summary>
    /// Chooses whether _args holds enemy elements or enemy race types.
    /// </summary>
    public enum Type
    {
        baseOnElement = 1,
        baseOnRace = 2,
    }
    private Type _type;
    private readonly int[] _args;
    private readonly float _damagePercent;
    private readonly PlayerMonsterGetType _playerType;
    private readonly int[] _argsForPlayer;
    private bool _showHint;
    private PlayerMonsterInstance[] availablePlayerMonsterInstance = null;

    /// <summary>
    /// Attack types whose damage is left unchanged; null means no attack type is ignored.
    /// </summary>
    private int[] _ignoreAttackType;
    private bool _ignoreNoneElement;

    public SO_IncreaseDamageToEnemy(Type type, int[] args, float damagePercent, PlayerMonsterGetType playerType, int[] argsForPlayer, bool showHint = false, int[] ignoreAttackType = null, bool ignoreNoneElement = false)
    {
        _args = args;
        _damagePercent = damagePercent;
        _playerType = playerType;
        _argsForPlayer = argsForPlayer;
        _type = type;
        _showHint = showHint;
        _ignoreAttackType = ignoreAttackType;
        _ignoreNoneElement = ignoreNoneElement;
    }
    protected override void _Activate()
    {
        SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamageFunc;
        availablePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType(_playerType, _argsForPlayer, _caster);
        CoroutineControl.instance.StartCoroutine(DelayShowHint());
    }
    protected override void _DeActivate()
    {
        SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamageFunc;
        if (_showHint && availablePlayerMonsterInstance != null)
        {
            availablePlayerMonsterInstance.ToList().ForEach(m => SkillInstance.UnDisplayPlayerFaceHint(m));
        }
    }
    /// <summary>
    /// Leaves damage unchanged when the validity check fails, when the enemy is null, when the
    /// attack type is ignored, or when the element is NONE and _ignoreNoneElement is set. Otherwise
    /// it multiplies the damage at most once. For example, a _damagePercent of 1.5 turns 200 into
    /// 300 when the enemy's element is listed and the attacker is one of the chosen monsters.
    /// </summary>
    private void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, ref int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting = false, int attackType = -1)
    {
        if (!_isValidDelegate())
            return;//fix crash
        if (enemyInstance == null)
            return;

        if (_ignoreAttackType != null && Array.IndexOf(_ignoreAttackType, attackType) != -1)
        {
            return;
        }

        if (_ignoreNoneElement && element == PuzzleBase.Element.NONE)
        {
            return;
        }
        switch (_type)
        {
            case Type.baseOnElement:
                for (int i = 0; i < _args.Length; i++)
                {
                    if (enemyInstance.mData.mElement == _args[i])
                    {
                        // A null attacker, or one not chosen at activation, leaves damage as is.
                        // The break stops at the first listed match, so duplicate entries in _args
                        // never multiply twice.
                        if (attacker != null && Array.IndexOf(availablePlayerMonsterInstance, attacker) != -1)
                        {
                            damage = damage * _damagePercent;
                        }
                        break;
                    }
                }
                break;
            case Type.baseOnRace:
                for (int i = 0; i < _args.Length; i++)
                {
                    if (enemyInstance.mData.mData.type == _args[i])
                    {
                        if (attacker != null && Array.IndexOf(availablePlayerMonsterInstance, attacker) != -1)
                        {
                            damage = damage * _damagePercent;
                        }
                        break;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Waits 0.3 seconds, then shows a face hint on each chosen monster when _showHint is set.
    /// </summary>
    private IEnumerator DelayShowHint()
    {
        yield return new WaitForSeconds(0.3f);
        if (_showHint && availablePlayerMonsterInstance != null)
        {
            availablePlayerMonsterInstance.ToList().ForEach(m => SkillInstance.DisplayPlayerFaceHint(m));
        }
    }
}
