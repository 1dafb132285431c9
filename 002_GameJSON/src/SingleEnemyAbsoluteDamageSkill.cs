/*
 * Deals damage to one enemy, either a fixed amount or a value read from a float source on each
 * activation. The hit effect follows the chosen element, or element 0 when element is ignored.
 * With an override effect property, the monster's property is swapped for the attack, a target is
 * picked here (the selected target or a random battle zone enemy), the attack effect is played on
 * it and the property is restored afterwards. Without one, no target is passed to
 * DamageSingleEnemy. A sound keyed to the monster's own element plays, then the game is saved.
 */
using OBDEZA;
using UnityEngine;
public class SingleEnemyAbsoluteDamageSkill : ActiveSkill
{
    MFloatParam _e_damage = new MFloatParam();
    float _damage
    {
        get
        {
            return _e_damage.Value;
        }
        set
        {
            _e_damage.Value = value;
        }
    }

    MIntParam _e_element = new MIntParam();
    int _element
    {
        get
        {
            return _e_element.Value;
        }
        set
        {
            _e_element.Value = value;
        }
    }
    bool _considerDefence = false;
    bool _ignoreElement = false;
    FloatInterface _overrideDamage = null;
    MonsterEffectProperty _overrideProperty = null;
    MonsterEffectProperty _originalProperty = null;
    GameObject effect = null;
    /// <summary>
    /// Fixed damage: no source is kept, so each activation uses this amount.
    /// </summary>
    public SingleEnemyAbsoluteDamageSkill(float damage, bool considerDefence = true, bool ignoreElement = false, int element = -1, MonsterEffectProperty overrideEffect = null)
    {
        isAttackSkill = true;
        _damage = damage;
        _considerDefence = considerDefence;
        _ignoreElement = ignoreElement;
        _element = element;
        _overrideDamage = null;
        _overrideProperty = overrideEffect;
    }
    /// <summary>
    /// _damage is not set here; each activation reads it from the source first.
    /// </summary>
    public SingleEnemyAbsoluteDamageSkill(FloatInterface overrideDamage, bool considerDefence = true, bool ignoreElement = false, int element = -1, MonsterEffectProperty overrideEffect = null)
    {
        isAttackSkill = true;
        _overrideDamage = overrideDamage;
        _considerDefence = considerDefence;
        _ignoreElement = ignoreElement;
        _element = element;
        _overrideProperty = overrideEffect;
    }
    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        if (_overrideDamage != null)
        {
            _damage = _overrideDamage.Value;
        }
        if (_ignoreElement == false)
        {
            // -1 means the monster's own element; for example, _element -1 on an element-2 monster
            // picks effect 2.
            effect = SkillInstance.lab.GetEffect2(_element == -1 ? playerMonster.mData.mElement : _element);
        }
        else
        {
            effect = SkillInstance.lab.GetEffect2(0);
        }
        if (_overrideProperty != null)
        {
            _originalProperty = playerMonster.GetMonsterEffectProperty();
            playerMonster.OverrideEffectProperty(_overrideProperty);
            // UnityEngine.Random.Range with ints excludes the upper bound, so the index runs from
            // 0 to Count - 1.
            EnemyInstance enemyInstance = Labyrinth.currentSelectedTarget != null ? Labyrinth.currentSelectedTarget : Labyrinth.BattleZoneEnemy[Random.Range(0, Labyrinth.BattleZoneEnemy.Count)];
            playerMonster.GetPlayerAttackEffect().GetAttackEffect(playerMonster, enemyInstance, _element);
            SkillInstance.lab.DamageSingleEnemy(_damage, playerMonster, effect, _considerDefence, _ignoreElement, _element, enemyInstance);
        }
        else
        {
            SkillInstance.lab.DamageSingleEnemy(_damage, playerMonster, effect, _considerDefence, _ignoreElement, _element, null);
        }
        // The sound follows the monster's element, not the skill's _element override.
        AudioController.sfx.Play(Sound1.instance.middleAttackEffect[playerMonster.mData.mElement], true);
        RestoreGameplay.SaveGame();
        if (_overrideProperty != null)
        {
            // The original property comes back only after the damage and the save.
            playerMonster.OverrideEffectProperty(_originalProperty);
        }
    }
}
