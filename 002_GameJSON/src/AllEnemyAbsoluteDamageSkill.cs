/*
 * Deals a fixed damage amount to every enemy in the battle zone, then runs a fallback skill if no
 * visible enemy there is left at about zero HP. The amount is set at construction or, when a float
 * source is given, re-read from it on each activation. An optional effect property replaces the
 * player monster's own for the duration of the attack and is put back afterwards. Each activation
 * ends by saving the game.
 */
using OBDEZA;
using UnityEngine;
public class AllEnemyAbsoluteDamageSkill : ActiveSkill
{
    /// <summary>
    /// Backing store for _damage; the property reads and writes its Value.
    /// </summary>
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
    /// <summary>
    /// Activated only when the attack leaves no visible enemy at or near zero HP.
    /// </summary>
    ActiveSkill _notDieSkill = null;
    FloatInterface _overrideDamage = null;
    MonsterEffectProperty _overrideProperty = null;
    MonsterEffectProperty playerOriProperty = null;
    public AllEnemyAbsoluteDamageSkill(float damage, bool considerDefence = true, bool ignoreElement = false, int element = -1, ActiveSkill notDieSkill = null, FloatInterface overrideDamage = null, MonsterEffectProperty overrideEffect = null)
    {
        extraSkillIcon = 131111;
        isAttackSkill = true;
        _damage = damage;
        _considerDefence = considerDefence;
        _ignoreElement = ignoreElement;
        _element = element;
        _notDieSkill = notDieSkill;
        _overrideDamage = overrideDamage;
        _overrideProperty = overrideEffect;
    }
    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        // The monster's current property is kept before overriding so it can be restored once the
        // damage is done.
        if(_overrideProperty != null)
        {
            playerOriProperty = playerMonster.GetMonsterEffectProperty();
            playerMonster.OverrideEffectProperty(_overrideProperty);
        }
        if (_overrideDamage != null)
        {
            // The source value overwrites the stored damage, so the constructor amount is not used
            // again once a source is set.
            _damage = _overrideDamage.Value;
        }
        // -1 means the monster's own element; for example, _element 3 attacks as element 3
        // whatever the monster's element is.
        int element = _element == -1 ? playerMonster.mData.mElement : _element;
        // Lottery skills use element 0 for both the large effect and the damage instead of the
        // resolved element.
        if (isLotterySkill)
        {
            SkillInstance.skillEffect.largeEffect(0, 0);
            SkillInstance.lab.DamageAllEnemy(_damage, 0, playerMonster, _considerDefence, false, _ignoreElement, true);
        }
        else
        {
            SkillInstance.skillEffect.largeEffect(element, element);
            SkillInstance.lab.DamageAllEnemy(_damage, element, playerMonster, _considerDefence, false, _ignoreElement, true);

        }
        bool killedEnemies = false;
        foreach (EnemyInstance enemyInstance in Labyrinth.BattleZoneEnemy)
        {
            // HP is a float, so 0.001 or less counts as dead; hidden enemies are skipped.
            if (enemyInstance.mData.mCurrentHP <= 0.001f && enemyInstance.hided == false)
            {
                killedEnemies = true;
            }
        }
        if (killedEnemies == false && _notDieSkill != null)
        {
            _notDieSkill.Activate(playerMonster);
        }
        if(_overrideProperty != null)
        {
            playerMonster.OverrideEffectProperty(playerOriProperty);
        }
        RestoreGameplay.SaveGame();
    }
}
