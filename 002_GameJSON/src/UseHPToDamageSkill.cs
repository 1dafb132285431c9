/*
 * Spends a share of the player's current HP, or nothing when the percent is zero or negative, to
 * hit every enemy with one or more area strikes, shown with light-ball, magic-circle and bomb
 * effects chosen by element. Activate stores the attacking monster and the effective element in
 * fields, spawns the light ball and starts the timed DamagetoEnemy coroutine. When its flag is
 * set, StartProcessEnemyRoundFunc replays the same sequence through DamagetoEnemyImmediate with no
 * waits. Both damage routines read lightBall, _element and the monster from state set beforehand,
 * so Activate must run first. damageType picks whether damage scales with attack, player HP or
 * each enemy's own HP.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class UseHPToDamageSkill : ActiveSkill
{

    /// <summary>
    /// Created by Activate or StartProcessEnemyRoundFunc at the HP bar, recoloured by the damage
    /// routine, then destroyed 0.05 s after the bomb appears; both damage routines expect it to
    /// exist already.
    /// </summary>
    GameObject lightBall;

    /// <summary>
    /// Numeric settings live in OBDEZA param objects and are read and written only through the
    /// properties below.
    /// </summary>
    OBDEZA.MFloatParam _e_damagePercent = new OBDEZA.MFloatParam();
    OBDEZA.MFloatParam _e_consumeHPPercent = new OBDEZA.MFloatParam();
    OBDEZA.MIntParam _edamageType = new OBDEZA.MIntParam();
	
    OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
    OBDEZA.MIntParam _e_attackTime = new OBDEZA.MIntParam();
	
    /// <summary>
    /// _considerDefence and _ignoreElement are plain fields, passed unchanged to every
    /// DamageAllEnemy call.
    /// </summary>
    bool _considerDefence;
    bool _ignoreElement;
	
    float _damagePercent
    {
        set
        {
            _e_damagePercent.Value = value;
        }
        get
        {
            return _e_damagePercent.Value;
        }
    }

    float _consumeHPPercent
    {
        set
        {
            _e_consumeHPPercent.Value = value;
        }
        get
        {
            return _e_consumeHPPercent.Value;
        }
    }

    /// <summary>
    /// 0 scales damage by the player's current HP and 1 by the monster's attack. Any other value
    /// scales by each enemy's own current HP, and _ChangeHurtHP acts only for 2.
    /// </summary>
    int damageType
    {
        set
        {
            _edamageType.Value = value;
        }
        get
        {
            return _edamageType.Value;
        }
    }

    int _element
    {
        set
        {
            _e_element.Value = value;
        }
        get
        {
            return _e_element.Value;
        }
    }
    int _attackTime
    {
        set
        {
            _e_attackTime.Value = value;
        }
        get
        {
            return _e_attackTime.Value;
        }
    }
    /// <summary>
    /// -1 means no override: the monster's element drives the effects and 0 is passed to
    /// DamageAllEnemy. Any other value replaces both.
    /// </summary>
    int _overrideElement;

    /// <summary>
    /// The defaults give one strike with HP-scaled damage, defence considered, element kept and no
    /// element override.
    /// </summary>
    public UseHPToDamageSkill(float consumeHPPercent, float damagePercent, int damageType = 0, bool considerDefence = true
            , bool ignoreElement = false, int attackTime = 1, int overrideElement = -1)
    {
        isAttackSkill = true;
        _damagePercent = damagePercent;
        _considerDefence = considerDefence;
        _consumeHPPercent = consumeHPPercent;
        _ignoreElement = ignoreElement;
        this.damageType = damageType;
        _overrideElement = overrideElement;
        _attackTime = attackTime;
    }

    /// <summary>
    /// Returns false only when the HP cost is positive and the player has under 2 HP. For example,
    /// 1.5 HP with 0.2 is blocked, while 1.5 HP with 0 or a negative percent can still cast,
    /// because the damage routines then subtract nothing.
    /// </summary>
    public override bool CheckCanUse()
    {
        if (_consumeHPPercent < 0)
        {
            return true;
        }
        if (PlayerData.mCurrentHP < 2.0f && _consumeHPPercent > 0f)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Gates StartProcessEnemyRoundFunc; it is cleared there after one run, together with the event
    /// unsubscription, so the deferred strike happens once.
    /// </summary>
    bool _needToAttackAtEndOfTurn = false;
    public override void Activate(PlayerMonsterInstance playerMonster)
    {

        // Kept for StartProcessEnemyRoundFunc, which has no monster parameter of its own.
        _defaultPlayerMonsterInstance = playerMonster;
        _element = playerMonster.mData.mElement;

        // With an override, _element follows it, so an override of 2 also selects the fire effects
        // below.
        if (_overrideElement != -1)
        {
            _element = _overrideElement;
        }

        GUILibObject.DisableGUIButton();
        lightBall = UnityEngine.Object.Instantiate(Resources.Load("LaserBean/LiftBall"), Labyrinth.newHPBar.decor_Sprite.transform.position, Quaternion.identity) as GameObject;
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useHPToDamageSkill), true);

        CoroutineControl.instance.StartCoroutine(DamagetoEnemy(playerMonster));
        // Runs before the coroutine's first 0.3 s wait has passed, and so before any HP is paid or
        // damage dealt; DamagetoEnemy saves again when it ends.
        RestoreGameplay.SaveGame(false);
    }

    public void StartProcessEnemyRoundFunc()
    {
        // Order matters here: the light ball must exist before DamagetoEnemyImmediate recolours
        // and destroys it. The flag and the subscription are cleared afterwards so the next enemy
        // round does not repeat the strike.
        if (_needToAttackAtEndOfTurn)
        {
            lightBall = UnityEngine.Object.Instantiate(Resources.Load("LaserBean/LiftBall"), Labyrinth.newHPBar.decor_Sprite.transform.position, Quaternion.identity) as GameObject;
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useHPToDamageSkill), true);

            GUILibObject.DisableGUIButton();
            DamagetoEnemyImmediate(this._defaultPlayerMonsterInstance);
            // DamagetoEnemyImmediate finishes synchronously, so this 1 s timer restores the
            // buttons instead of the damage routine.
            CoroutineControl.instance.StartCoroutine(DelayEnableUI());
            _needToAttackAtEndOfTurn = false;
            SkillInstance.startProcessEnemyRoundEvent -= StartProcessEnemyRoundFunc;

            RestoreGameplay.SaveGame(false);
        }
    }

    IEnumerator DelayEnableUI()
    {
        yield return new WaitForSeconds(1.0f);
        GUILibObject.EnableGUIButton();
    }

    /// <summary>
    /// Follows the same steps as DamagetoEnemy but with every wait removed, so all effects spawn
    /// and every strike lands within this one call.
    /// </summary>
    private void DamagetoEnemyImmediate(PlayerMonsterInstance playerMonster)
    {
        // The three-way choice repeated below works as follows: _element 2 uses the _Fire prefabs;
        // _overrideElement 5 reuses the _Fire prefabs but sets every child particle system to the
        // violet start colour; everything else uses the plain prefabs.
        if (_element == 2)
        {
            lightBall.GetComponent<ParticleSystem>().startColor = new Color(1.0f, 113.0f / 255, 70.0f / 255, 1.0f);
        }
        else if (_overrideElement == 5)
        {
            lightBall.GetComponent<ParticleSystem>().startColor = new Color(93.0f / 255, 0f / 255, 1f, 1.0f);
        }
        else
        {
            lightBall.GetComponent<ParticleSystem>().startColor = new Color(91.0f / 255, 170.0f / 255, 1.0f, 1.0f);
        }

        GameObject Mahojin = null;
        if (_element == 2)
        {
            Mahojin = UnityEngine.Object.Instantiate(Resources.Load("LaserBean/Mahojin_Fire"), BriviriaParticleBank.instance.EffectPos_T.position
                , Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles.x, BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y
                , BriviriaParticleBank.instance.EffectPos_T.eulerAngles.z)) as GameObject;
        }
        else if (_overrideElement == 5)
        {
            Mahojin = UnityEngine.Object.Instantiate(Resources.Load("LaserBean/Mahojin_Fire"), BriviriaParticleBank.instance.EffectPos_T.position
                , Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles.x, BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y
                , BriviriaParticleBank.instance.EffectPos_T.eulerAngles.z)) as GameObject;

            Mahojin.GetComponentsInChildren<ParticleSystem>().ToList().ForEach(p =>
            {
                p.startColor = new Color(93.0f / 255, 0f / 255, 1f, 1.0f);
            });
        }
        else
        {
            Mahojin = UnityEngine.Object.Instantiate(Resources.Load("LaserBean/Mahojin"), BriviriaParticleBank.instance.EffectPos_T.position
                 , Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles.x, BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y
                , BriviriaParticleBank.instance.EffectPos_T.eulerAngles.z)) as GameObject;
        }
        // Shifts the circle up and forward from the effect anchor; Translate defaults to local
        // space, so the offset follows the anchor's rotation.
        Mahojin.transform.Translate(0f, .3f, 0.75f);

        if (_element == 2)
        {
            GameObject LifeBallBomb =
                UnityEngine.Object.Instantiate(Resources.Load("LaserBean/LifeBallBomb_Fire"), Labyrinth.newHPBar.decor_Sprite.transform.position + new Vector3(0.0f, 0.0f, -10.0f), Quaternion.identity) as GameObject;
            UnityEngine.Object.Destroy(LifeBallBomb, 0.6f);
        }
        else if (_overrideElement == 5)
        {
            GameObject LifeBallBomb =
                UnityEngine.Object.Instantiate(Resources.Load("LaserBean/LifeBallBomb_Fire"), Labyrinth.newHPBar.decor_Sprite.transform.position + new Vector3(0.0f, 0.0f, -10.0f), Quaternion.identity) as GameObject;

            LifeBallBomb.GetComponentsInChildren<ParticleSystem>().ToList().ForEach(p =>
            {
                p.startColor = new Color(93.0f / 255, 0f / 255, 1f, 1.0f);
            });

            UnityEngine.Object.Destroy(LifeBallBomb, 0.6f);
        }
        else
        {
            GameObject LifeBallBomb =
                UnityEngine.Object.Instantiate(Resources.Load("LaserBean/LifeBallBomb"), Labyrinth.newHPBar.decor_Sprite.transform.position + new Vector3(0.0f, 0.0f, -10.0f), Quaternion.identity) as GameObject;
            UnityEngine.Object.Destroy(LifeBallBomb, 0.6f);
        }

        UnityEngine.Object.Destroy(lightBall, .05f);

        // The cost is a fraction of current HP, e.g. 0.2 of 1000 HP is 200, and the amount is
        // passed negated to MinusPlayerHP. Zero or negative percentages pay nothing.
        if (_consumeHPPercent > 0)
        {
            Labyrinth.instance.MinusPlayerHP(-_consumeHPPercent * PlayerData.mCurrentHP, false);
        }

        GameObject LifeBombGroup = null;

        // AddBlock and RemoveBlock bracket the whole strike loop, which has no early exit, so
        // RemoveBlock is reached once all strikes are done.
        SkillInstance.AddBlock(this);
        // An _attackTime of 0 or less spawns no bomb group and deals no damage, but the HP cost
        // above has already been paid.
        for (int i = 0; i < _attackTime; i++)
        {
            if (_element == 2)
            {
                LifeBombGroup = UnityEngine.Object.Instantiate(Resources.Load("LaserBean/LifeBombGroup_Fire"), BriviriaParticleBank.instance.EffectPos_T.position
                    , Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles.x, BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y
                    , BriviriaParticleBank.instance.EffectPos_T.eulerAngles.z)) as GameObject;
            }
            else if (_overrideElement == 5)
            {
                LifeBombGroup = UnityEngine.Object.Instantiate(Resources.Load("LaserBean/LifeBombGroup_Fire"), BriviriaParticleBank.instance.EffectPos_T.position
                    , Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles.x, BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y
                    , BriviriaParticleBank.instance.EffectPos_T.eulerAngles.z)) as GameObject;

                LifeBombGroup.GetComponentsInChildren<ParticleSystem>().ToList().ForEach(p =>
                {
                    p.startColor = new Color(93.0f / 255, 0f / 255, 1f, 1.0f);
                });
            }
            else
            {
                LifeBombGroup = UnityEngine.Object.Instantiate(Resources.Load("LaserBean/LifeBombGroup"), BriviriaParticleBank.instance.EffectPos_T.position
                    , Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles.x, BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y
                    , BriviriaParticleBank.instance.EffectPos_T.eulerAngles.z)) as GameObject;
            }
            // Each strike spawns its own bomb group, destroyed 1.95 s later, so with several
            // strikes the groups overlap.
            LifeBombGroup.transform.Translate(0f, .3f, 0.15f);
            UnityEngine.Object.Destroy(LifeBombGroup, 1.95f);

            if (damageType == 1)//attack
            {
                // Only the last strike passes considerHaving2TimesHit as true, so the deaths are
                // checked once per cast, after the last strike.
                SkillInstance.lab.DamageAllEnemy(_damagePercent * playerMonster.mData.mAttack,
                        _overrideElement == -1 ? 0 : _overrideElement, playerMonster, _considerDefence, isCriticalHit: false, ignoreElement: _ignoreElement,
                        considerHaving2TimesHit: i == _attackTime - 1 ? true : false);
            }
            else if (damageType == 0)//hp
            {
                // Reads current HP at strike time, after the HP cost above: e.g. _damagePercent 3
                // × 800 HP × 0.2 = 480.
                SkillInstance.lab.DamageAllEnemy(_damagePercent * PlayerData.mCurrentHP * _consumeHPPercent,
                        _overrideElement == -1 ? 0 : _overrideElement, playerMonster, _considerDefence, isCriticalHit: false, ignoreElement: _ignoreElement,
                        considerHaving2TimesHit: i == _attackTime - 1 ? true : false);
            }
            else//hp
            {
                // Holds one entry per enemy, in BattleZoneEnemy order: e.g. an enemy at 800 HP
                // with _damagePercent 0.25 gets 200 before defence.
                float[] hurt = new float[Labyrinth.BattleZoneEnemy.Count];
                for (int j = 0, maxJ = Labyrinth.BattleZoneEnemy.Count;
                        j < maxJ; j++)
                {
                    hurt[j] = Labyrinth.BattleZoneEnemy[j].mData.mCurrentHP * _damagePercent;
                }
                // _ChangeHurtHP and the suckDamageBombGem attribute block are active only around
                // this one call, so neither affects other damage; they are removed in reverse
                // order of adding.
                SkillInstance.alterToEnemyDamageAfterDefenceEvent += _ChangeHurtHP;
                EnemyAttribute.AddBlockEnemeyAttributeType(EnemyAttributeType.suckDamageBombGem, -1);
                SkillInstance.lab.DamageAllEnemy(hurt,
                        _overrideElement == -1 ? 0 : _overrideElement, playerMonster, _considerDefence, isCriticalHit: false, ignoreElement: _ignoreElement,
                        considerHaving2TimesHit: i == _attackTime - 1 ? true : false);

                EnemyAttribute.RemoveBlockEnemeyAttributeType(EnemyAttributeType.suckDamageBombGem, -1);
                SkillInstance.alterToEnemyDamageAfterDefenceEvent -= _ChangeHurtHP;
            }

            // The sound is chosen by the monster's own element, not by _overrideElement.
            AudioController.sfx.Play(Sound1.instance.bigAttackEffect[playerMonster.mData.mElement], true);
        }

        SkillInstance.RemoveBlock(this);

        // Stops the circle's effect first, then destroys it 0.5 s later, after the last strike.
        Mahojin.GetComponent<UseHpAttack_1>().StopEffect();

        UnityEngine.Object.Destroy(Mahojin, .5f);
        RestoreGameplay.SaveGame(false);
    }

    /// <summary>
    /// Timeline: after 0.3 s the light ball is tinted; after 0.25 s more the magic circle appears;
    /// after 0.6 s more come the bomb, the HP cost and the strikes, with 0.5 s after each strike
    /// when there are several. With _attackTime 3, the buttons return after 0.3 + 0.25 + 0.6 + 1.5
    /// = 2.65 s.
    /// </summary>
    IEnumerator DamagetoEnemy(PlayerMonsterInstance playerMonster)
    {
        yield return new WaitForSeconds(0.3f);
		
        // Uses the same element choice as DamagetoEnemyImmediate, so branch changes must be made
        // in both routines together.
        if (_element == 2)
        {
            lightBall.GetComponent<ParticleSystem>().startColor = new Color(1.0f, 113.0f / 255, 70.0f / 255, 1.0f);
        }
        else if (_overrideElement == 5)
        {
            lightBall.GetComponent<ParticleSystem>().startColor = new Color(93.0f / 255, 0f / 255, 1f, 1.0f);
        }
        else
        {
            lightBall.GetComponent<ParticleSystem>().startColor = new Color(91.0f / 255, 170.0f / 255, 1.0f, 1.0f);
        }

        yield return new WaitForSeconds(0.25f);
				
        GameObject Mahojin = null;
        if (_element == 2)
        {
            Mahojin = UnityEngine.Object.Instantiate(Resources.Load("LaserBean/Mahojin_Fire"), BriviriaParticleBank.instance.EffectPos_T.position
                , Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles.x, BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y
                , BriviriaParticleBank.instance.EffectPos_T.eulerAngles.z)) as GameObject;
        }
        else if (_overrideElement == 5)
        {
            Mahojin = UnityEngine.Object.Instantiate(Resources.Load("LaserBean/Mahojin_Fire"), BriviriaParticleBank.instance.EffectPos_T.position
                , Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles.x, BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y
                , BriviriaParticleBank.instance.EffectPos_T.eulerAngles.z)) as GameObject;

            Mahojin.GetComponentsInChildren<ParticleSystem>().ToList().ForEach(p =>
            {
                p.startColor = new Color(93.0f / 255, 0f / 255, 1f, 1.0f);
            });
        }
        else
        {
            Mahojin = UnityEngine.Object.Instantiate(Resources.Load("LaserBean/Mahojin"), BriviriaParticleBank.instance.EffectPos_T.position
                , Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles.x, BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y
                , BriviriaParticleBank.instance.EffectPos_T.eulerAngles.z)) as GameObject;
        }
        Mahojin.transform.Translate(0f, .3f, 0.75f);

        yield return new WaitForSeconds(0.6f);

        if (_element == 2)
        {
            GameObject LifeBallBomb =
                UnityEngine.Object.Instantiate(Resources.Load("LaserBean/LifeBallBomb_Fire"), Labyrinth.newHPBar.decor_Sprite.transform.position + new Vector3(0.0f, 0.0f, -10.0f), Quaternion.identity) as GameObject;
            UnityEngine.Object.Destroy(LifeBallBomb, 0.6f);
        }
        else if (_overrideElement == 5)
        {
            GameObject LifeBallBomb =
                UnityEngine.Object.Instantiate(Resources.Load("LaserBean/LifeBallBomb_Fire"), Labyrinth.newHPBar.decor_Sprite.transform.position + new Vector3(0.0f, 0.0f, -10.0f), Quaternion.identity) as GameObject;

            LifeBallBomb.GetComponentsInChildren<ParticleSystem>().ToList().ForEach(p =>
            {
                p.startColor = new Color(93.0f / 255, 0f / 255, 1f, 1.0f);
            });

            UnityEngine.Object.Destroy(LifeBallBomb, 0.6f);
        }
        else
        {
            GameObject LifeBallBomb =
                UnityEngine.Object.Instantiate(Resources.Load("LaserBean/LifeBallBomb"), Labyrinth.newHPBar.decor_Sprite.transform.position + new Vector3(0.0f, 0.0f, -10.0f), Quaternion.identity) as GameObject;
            UnityEngine.Object.Destroy(LifeBallBomb, 0.6f);
        }

        UnityEngine.Object.Destroy(lightBall, .05f);

        if (_consumeHPPercent > 0)
        {
            Labyrinth.instance.MinusPlayerHP(-_consumeHPPercent * PlayerData.mCurrentHP, false);
        }

        GameObject LifeBombGroup = null;

        SkillInstance.AddBlock(this);
        for (int i = 0; i < _attackTime; i++)
        {
            if (_element == 2)
            {
                LifeBombGroup = UnityEngine.Object.Instantiate(Resources.Load("LaserBean/LifeBombGroup_Fire"), BriviriaParticleBank.instance.EffectPos_T.position
                    , Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles.x, BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y
                    , BriviriaParticleBank.instance.EffectPos_T.eulerAngles.z)) as GameObject;
            }
            else if (_overrideElement == 5)
            {
                LifeBombGroup = UnityEngine.Object.Instantiate(Resources.Load("LaserBean/LifeBombGroup_Fire"), BriviriaParticleBank.instance.EffectPos_T.position
                    , Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles.x, BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y
                    , BriviriaParticleBank.instance.EffectPos_T.eulerAngles.z)) as GameObject;

                LifeBombGroup.GetComponentsInChildren<ParticleSystem>().ToList().ForEach(p =>
                {
                    p.startColor = new Color(93.0f / 255, 0f / 255, 1f, 1.0f);
                });
            }
            else
            {
                LifeBombGroup = UnityEngine.Object.Instantiate(Resources.Load("LaserBean/LifeBombGroup"), BriviriaParticleBank.instance.EffectPos_T.position
                    , Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles.x, BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y
                    , BriviriaParticleBank.instance.EffectPos_T.eulerAngles.z)) as GameObject;
            }
            LifeBombGroup.transform.Translate(0f, .3f, 0.15f);
            UnityEngine.Object.Destroy(LifeBombGroup, 1.95f);

            if (damageType == 1)//attack
            {
                // Unlike DamagetoEnemyImmediate, each strike here passes a trailing 8 to
                // DamageAllEnemy.
                SkillInstance.lab.DamageAllEnemy(_damagePercent * playerMonster.mData.mAttack,
                        _overrideElement == -1 ? 0 : _overrideElement, playerMonster, _considerDefence, isCriticalHit: false, ignoreElement: _ignoreElement,
                        considerHaving2TimesHit: i == _attackTime - 1 ? true : false, 8);
            }
            else if (damageType == 0)//hp
            {
                SkillInstance.lab.DamageAllEnemy(_damagePercent * PlayerData.mCurrentHP * _consumeHPPercent,
                        _overrideElement == -1 ? 0 : _overrideElement, playerMonster, _considerDefence, isCriticalHit: false, ignoreElement: _ignoreElement,
                        considerHaving2TimesHit: i == _attackTime - 1 ? true : false, 8);
            }
            else//hp
            {
                float[] hurt = new float[Labyrinth.BattleZoneEnemy.Count];
                for (int j = 0, maxJ = Labyrinth.BattleZoneEnemy.Count;
                        j < maxJ; j++)
                {
                    hurt[j] = Labyrinth.BattleZoneEnemy[j].mData.mCurrentHP * _damagePercent;
                }
                // Hooks alterToEnemyDamageAfterDefenceEvent_2, whereas DamagetoEnemyImmediate
                // hooks alterToEnemyDamageAfterDefenceEvent; in both, the handler is attached and
                // detached around the single call.
                SkillInstance.alterToEnemyDamageAfterDefenceEvent_2 += _ChangeHurtHP;
                EnemyAttribute.AddBlockEnemeyAttributeType(EnemyAttributeType.suckDamageBombGem, -1);
                SkillInstance.lab.DamageAllEnemy(hurt,
                        _overrideElement == -1 ? 0 : _overrideElement, playerMonster, _considerDefence, isCriticalHit: false, ignoreElement: _ignoreElement,
                        considerHaving2TimesHit: i == _attackTime - 1 ? true : false, 8);

                EnemyAttribute.RemoveBlockEnemeyAttributeType(EnemyAttributeType.suckDamageBombGem, -1);
                SkillInstance.alterToEnemyDamageAfterDefenceEvent_2 -= _ChangeHurtHP;
            }

            AudioController.sfx.Play(Sound1.instance.bigAttackEffect[playerMonster.mData.mElement], true);

            // The 0.5 s pause also follows the last strike and delays cleanup; a single strike
            // never waits.
            if (_attackTime > 1)
            {
                yield return new WaitForSeconds(0.5f);
            }
        }

        SkillInstance.RemoveBlock(this);

        Mahojin.GetComponent<UseHpAttack_1>().StopEffect();

        UnityEngine.Object.Destroy(Mahojin, .5f);
        // Buttons come back only here, at the end of the coroutine, after Activate disabled them.
        GUILibObject.EnableGUIButton();
        RestoreGameplay.SaveGame(false);
    }


    /// <summary>
    /// Runs after defence for the one DamageAllEnemy call it is hooked around, and acts only for
    /// damageType 2. It overwrites both damage and oldDamage with the enemy's current HP ×
    /// _damagePercent, discarding the defence-adjusted value; e.g. 1000 HP × 0.3 sets both to 300.
    /// For any other type it leaves them untouched.
    /// </summary>
    void _ChangeHurtHP(PlayerMonsterInstance attacker, ref float damage,
            ref float oldDamage, int element, EnemyInstance enemyInstance,
            bool isTesting = false, int attackType = -1)
    {
        if (damageType == 2)
        {
            damage = oldDamage = enemyInstance.mData.mCurrentHP * _damagePercent;
        }
    }
}
