/*
 * Spends a fraction of the player's current HP and hits the skill's target enemy a set number of
 * times, each hit worth a fraction of that enemy's current HP, with element-tinted particle
 * effects. Activation either runs the hits through the timed DamagetoEnemy coroutine or, in
 * end-of-turn mode, attaches StartProcessEnemyRoundFunc to the round-end event, which runs
 * DamagetoEnemyImmediate without waits once, or every round when _attackEachRound is set. Around
 * each hit _ChangeHurtHP sits on a post-defence damage event, SkillInstance.AddBlock and
 * RemoveBlock bracket the hit loop, and each sequence ends with a save.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

using MH = OBDEZA;

public class SO_UseHPToDamageSingleEnemy : SkillOutcome
{
    /// <summary>
    /// Fraction of the target enemy's current HP dealt per hit, read fresh before each hit.
    /// </summary>
    MH.MFloatParam _e_damagePercent = new MH.MFloatParam();
    float _damagePercent
    {
        get
        {
            return _e_damagePercent.Value;
        }
        set
        {
            _e_damagePercent.Value = value;
        }
    }
    
    /// <summary>
    /// Fraction of the player's current HP spent once per sequence; the HP cost is skipped when
    /// this is 0 or below.
    /// </summary>
    MH.MFloatParam _e_consumeHPPercent = new MH.MFloatParam();
    float _consumeHPPercent
    {
        get
        {
            return _e_consumeHPPercent.Value;
        }
        set
        {
            _e_consumeHPPercent.Value = value;
        }
    }

    /// <summary>
    /// Both flags are passed straight to DamageSingleEnemy.
    /// </summary>
    bool _considerDefence;
    bool _ignoreElement;
    /// <summary>
    /// Orb spawned at the HP bar decoration, tinted, then destroyed 0.05 s into the damage
    /// sequence.
    /// </summary>
    GameObject lightBall;
    /// <summary>
    /// -1 means no override: the caster's element is used for effects, and 0 is passed as the
    /// element to DamageSingleEnemy.
    /// </summary>
    int _overrideElement;

    /// <summary>
    /// Pending flag for end-of-turn mode: set on activation, cleared after the first end-of-round
    /// hit unless _attackEachRound is set.
    /// </summary>
    bool _needToAttackAtEndOfTurn;
    bool _attackAtEndOfTurn;
    
    bool _attackEachRound;

    /// <summary>
    /// Element resolved in _Activate; only the Fire checks read it, while the Dark tint reads
    /// _overrideElement.
    /// </summary>
    MH.MIntParam _e_element = new MH.MIntParam();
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


    /// <summary>
    /// Number of hits per sequence; at 0 or below the loop is skipped, but the effects still play
    /// and the HP cost is still paid.
    /// </summary>
    MH.MIntParam _e_attackTime = new MH.MIntParam();
    int _attackTime
    {
        get
        {
            return _e_attackTime.Value;
        }
        set
        {
            _e_attackTime.Value = value;
        }
    }

    /// <summary>
    /// Only the value 2 changes behaviour, in _ChangeHurtHP.
    /// </summary>
    int _damageType;
        
	public SO_UseHPToDamageSingleEnemy(float consumeHPPercent, float damagePercent, bool considerDefence = true, bool ignoreElement = false, int attackTime = 1, int overrideElement = -1, bool attackAtEndOfTurn = false, bool attackEachRound = false,int damageType = 0)
    {
        _damagePercent = damagePercent;
        _considerDefence = considerDefence;
        _consumeHPPercent = consumeHPPercent;
        _ignoreElement = ignoreElement;
        _overrideElement = overrideElement;
        _attackTime = attackTime;
        _attackAtEndOfTurn = attackAtEndOfTurn;
        _attackEachRound = attackEachRound;
        _damageType = damageType;
    }
    
    /// <summary>
    /// Round-end handler for end-of-turn mode. It acts only when Puzzle.protectedData.haveMoved is
    /// true, so a round without a move leaves the attack pending for a later round.
    /// </summary>
    public void StartProcessEnemyRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved)
        {
            if (_needToAttackAtEndOfTurn)
            {
                lightBall = Instantiate(Resources.Load("LaserBean/LiftBall"),
               Labyrinth.newHPBar.decor_Sprite.transform.position,
               Quaternion.identity) as GameObject;
                AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useHPToDamageSkill));
                GUILibObject.DisableGUIButton();

                // Runs the whole sequence within this call; the GUI disabled just above comes back
                // after the one-second delay in DelayEnableUI.
                DamagetoEnemyImmediate();
                CoroutineControl.instance.StartCoroutine(DelayEnableUI());

                // One-shot mode detaches this handler from within its own invocation, so the
                // attack does not repeat on later rounds.
                if (!_attackEachRound)
                {
                    _needToAttackAtEndOfTurn = false;
                    SkillInstance.beforeEndWholeRoundEvent -= StartProcessEnemyRoundFunc;
                }

                RestoreGameplay.SaveGame();
            }
        }
    }

    IEnumerator DelayEnableUI()
    {
        yield return new WaitForSeconds(1f);

        GUILibObject.EnableGUIButton();
    }
    
    /// <summary>
    /// Resolves the element first, since both modes tint their effects by it: a caster element of 2
    /// with override -1 stays 2, and an override of 5 replaces it with 5.
    /// </summary>
    protected override void _Activate()
    {
        _element = _caster.mData.mElement;
        if (_overrideElement != -1)
        {
            _element = _overrideElement;
        }

        // End-of-turn mode only arms the attack here; the other mode blocks the GUI and starts the
        // timed coroutine, which re-enables the GUI at its end.
        if (_attackAtEndOfTurn)
        {
            _needToAttackAtEndOfTurn = true;
            SkillInstance.beforeEndWholeRoundEvent += StartProcessEnemyRoundFunc;
        }
        else
        {
            GUILibObject.DisableGUIButton();
            lightBall = Instantiate(Resources.Load("LaserBean/LiftBall"),
                                    Labyrinth.newHPBar.decor_Sprite.transform.position,
                                    Quaternion.identity) as GameObject;
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useHPToDamageSkill));
            CoroutineControl.instance.StartCoroutine(DamagetoEnemy());
        }

        // Runs in both modes as soon as activation finishes; in coroutine mode this comes before
        // any hit lands, and the coroutine saves again after its hits.
        RestoreGameplay.SaveGame();
    }

    /// <summary>
    /// Removing the _ChangeHurtHP handlers does nothing when they are not attached, since removing
    /// an absent delegate from a C# event is a no-op.
    /// </summary>
    protected override void _DeActivate()
    {
        SkillInstance.beforeEndWholeRoundEvent -= StartProcessEnemyRoundFunc;

        SkillInstance.alterToEnemyDamageAfterDefenceEvent_2 -= _ChangeHurtHP;
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= _ChangeHurtHP;
    }
    
    /// <summary>
    /// Synchronous form of DamagetoEnemy for end-of-turn mode: same effects, HP cost and hits with
    /// no waits, but the hits go through the _2 post-defence event with suckDamageBombGem blocked.
    /// Tints come from _element for Fire and from _overrideElement for Dark, with a blue default
    /// otherwise.
    /// </summary>
    void DamagetoEnemyImmediate()
    {
        if (_element == (int)SoulType.Fire)
        {
            // Colour channels are 0-255 values divided by 255 into Unity's 0-1 range.
            lightBall.GetComponent<ParticleSystem>().startColor = new Color(255f / 255f, 113f / 255f, 70f / 255f, 255f / 255f);
        }
        else if (_overrideElement == (int)SoulType.Dark)
        {
            lightBall.GetComponent<ParticleSystem>().startColor = new Color(93f / 255f, 0f, 255f / 255f, 255f / 255f);
        }
        else
        {
            lightBall.GetComponent<ParticleSystem>().startColor = new Color(91f / 255f, 170f / 255f, 1f, 255f / 255f);
        }

        GameObject mahojin = null;
        if (_element == (int)SoulType.Fire)
        {
            mahojin = Instantiate(Resources.Load("LaserBean/Mahojin_Fire"),
                                        BriviriaParticleBank.instance.EffectPos_T.position,
                                        Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles.x,
                                                       BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y,
                                                       BriviriaParticleBank.instance.EffectPos_T.eulerAngles.z)) as GameObject;
        }
        else if (_overrideElement == (int)SoulType.Dark)
        {
            // The Dark case reuses the Fire prefab and recolours all its child particle systems
            // purple.
            mahojin = Instantiate(Resources.Load("LaserBean/Mahojin_Fire"),
                                      BriviriaParticleBank.instance.EffectPos_T.position,
                                      Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles.x,
                                                       BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y,
                                                       BriviriaParticleBank.instance.EffectPos_T.eulerAngles.z)) as GameObject;

            mahojin.GetComponentsInChildren<ParticleSystem>().ToList().ForEach(p => p.startColor = new Color(93f / 255f, 0f, 255f / 255f, 255f / 255f));
        }
        else
        {
            mahojin = Instantiate(Resources.Load("LaserBean/Mahojin"),
                                      BriviriaParticleBank.instance.EffectPos_T.position,
                                      Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles.x,
                                                       BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y,
                                                       BriviriaParticleBank.instance.EffectPos_T.eulerAngles.z)) as GameObject;	
        }

       

        // Transform.Translate moves along the object's local axes by default, so the offset
        // follows the effect anchor's rotation.
        mahojin.transform.Translate(0, 0.3f, 0.75f);

        if (_element == (int)SoulType.Fire)
        {
            GameObject bomb = Instantiate(Resources.Load("LaserBean/LifeBallBomb_Fire"),
            Labyrinth.newHPBar.decor_Sprite.transform.position + new Vector3(0, 0, -10f),
            Quaternion.identity) as GameObject;
            Destroy(bomb, 0.6f);
        }
        else if (_overrideElement == (int)SoulType.Dark)
        {
            GameObject bomb = Instantiate(Resources.Load("LaserBean/LifeBallBomb_Fire"),
            Labyrinth.newHPBar.decor_Sprite.transform.position + new Vector3(0, 0, -10f),
            Quaternion.identity) as GameObject;

            bomb.GetComponentsInChildren<ParticleSystem>().ToList().ForEach(p => p.startColor = new Color(93f / 255f, 0f, 255f / 255f, 255f / 255f));
            Destroy(bomb, 0.6f);
        }
        else
        {
            GameObject bomb = Instantiate(Resources.Load("LaserBean/LifeBallBomb"),
            Labyrinth.newHPBar.decor_Sprite.transform.position + new Vector3(0, 0, -10f),
            Quaternion.identity) as GameObject;
            Destroy(bomb, 0.6f);
        }

        Destroy(lightBall, 0.05f);

        // With 0.3 and 500 current HP, -150 is passed to MinusPlayerHP.
        if (_consumeHPPercent > 0)
        {
            Labyrinth.instance.MinusPlayerHP(-_consumeHPPercent * PlayerData.mCurrentHP, false, false);
        }

        GameObject bombGroup = null;
        // The block covers every hit and is lifted only after the loop.
        SkillInstance.AddBlock(this);
        for (int i = 0; i < _attackTime; i++)
        {
            if (_element == (int)SoulType.Fire)
            {
                bombGroup = Instantiate(Resources.Load("LaserBean/LifeBombGroup_Fire"),
                                       BriviriaParticleBank.instance.EffectPos_T.position,
                                       Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles.x,
                                       BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y,
                                       BriviriaParticleBank.instance.EffectPos_T.eulerAngles.z)) as GameObject;
            }
            else if (_overrideElement == (int)SoulType.Dark)
            {
                bombGroup = Instantiate(Resources.Load("LaserBean/LifeBombGroup_Fire"),
                                      BriviriaParticleBank.instance.EffectPos_T.position,
                                      Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles.x,
                                                       BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y,
                                                       BriviriaParticleBank.instance.EffectPos_T.eulerAngles.z)) as GameObject;

                bombGroup.GetComponentsInChildren<ParticleSystem>().ToList().ForEach(p => p.startColor = new Color(93f / 255f, 0f, 255f / 255f, 255f / 255f));
            }
            else
            {
                bombGroup = Instantiate(Resources.Load("LaserBean/LifeBombGroup"),
                                      BriviriaParticleBank.instance.EffectPos_T.position,
                                      Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles.x,
                                                       BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y,
                                                       BriviriaParticleBank.instance.EffectPos_T.eulerAngles.z)) as GameObject;	
            }

            bombGroup.transform.Translate(0, 0.3f, 0.15f);
            Destroy(bombGroup, 1.95f);
            
            // Recomputed per hit from the enemy's current HP: with 1000 HP and 0.2 the first hit
            // is built from 200; if it removes 200, the next is built from 800 × 0.2 = 160.
            float tmpDamage = _enemyInstance.mData.mCurrentHP * _damagePercent;
            // Attached only around this one DamageSingleEnemy call and detached right after, so
            // the override touches no other damage.
            SkillInstance.alterToEnemyDamageAfterDefenceEvent_2 += _ChangeHurtHP;

            // The suckDamageBombGem enemy attribute is blocked for the duration of this hit and
            // unblocked right after.
            EnemyAttribute.AddBlockEnemeyAttributeType(EnemyAttributeType.suckDamageBombGem);

            Labyrinth.instance.DamageSingleEnemy(tmpDamage, _caster, null, _considerDefence, _ignoreElement, _overrideElement == -1 ? 0 : _overrideElement, _enemyInstance);
            EnemyAttribute.RemoveBlockEnemeyAttributeType(EnemyAttributeType.suckDamageBombGem);
            SkillInstance.alterToEnemyDamageAfterDefenceEvent_2 -= _ChangeHurtHP;
            
            // The sound is picked by the caster's own element, not by _element, so an override
            // does not change it.
            AudioController.sfx.Play(Sound1.instance.bigAttackEffect[_caster.mData.mElement]);
        }
        SkillInstance.RemoveBlock(this);

        // The circle's effect is stopped and the object destroyed half a second later, after all
        // hits.
        mahojin.GetComponent<UseHpAttack_1>().StopEffect();
        Destroy(mahojin, 0.5f);

        // Saves after the hits; StartProcessEnemyRoundFunc saves again once this returns.
        RestoreGameplay.SaveGame();
    }
    
    /// <summary>
    /// Timeline: tint the orb after 0.3 s, spawn the circle after another 0.25 s, then after 0.6 s
    /// burst the orb, pay the HP cost and run the hits, so the first hit lands 1.15 s after
    /// activation.
    /// </summary>
    IEnumerator DamagetoEnemy()
    {
        yield return new WaitForSeconds(0.3f);
        if (_element == (int)SoulType.Fire)
        {
            lightBall.GetComponent<ParticleSystem>().startColor = new Color(255f / 255f, 113f / 255f, 70f / 255f, 255f / 255f);
        }
        else if (_overrideElement == (int)SoulType.Dark)
        {
            lightBall.GetComponent<ParticleSystem>().startColor = new Color(93f / 255f, 0f, 255f / 255f, 255f / 255f);
        }
        else
        {
            lightBall.GetComponent<ParticleSystem>().startColor = new Color(91f / 255f, 170f / 255f, 1f, 255f / 255f);
        }

        yield return new WaitForSeconds(0.25f);

        GameObject mahojin = null;
        if (_element == (int)SoulType.Fire)
        {
            mahojin = Instantiate(Resources.Load("LaserBean/Mahojin_Fire"),
                                        BriviriaParticleBank.instance.EffectPos_T.position,
                                        Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles.x,
                                                       BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y,
                                                       BriviriaParticleBank.instance.EffectPos_T.eulerAngles.z)) as GameObject;
        }
        else if (_overrideElement == (int)SoulType.Dark)
        {
            mahojin = Instantiate(Resources.Load("LaserBean/Mahojin_Fire"),
                                      BriviriaParticleBank.instance.EffectPos_T.position,
                                      Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles.x,
                                                       BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y,
                                                       BriviriaParticleBank.instance.EffectPos_T.eulerAngles.z)) as GameObject;

            mahojin.GetComponentsInChildren<ParticleSystem>().ToList().ForEach(p => p.startColor = new Color(93f / 255f, 0f, 255f / 255f, 255f / 255f));
        }
        else
        {
            mahojin = Instantiate(Resources.Load("LaserBean/Mahojin"),
                                      BriviriaParticleBank.instance.EffectPos_T.position,
                                      Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles.x,
                                                       BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y,
                                                       BriviriaParticleBank.instance.EffectPos_T.eulerAngles.z)) as GameObject;	
        }
        


        mahojin.transform.Translate(0, 0.3f, 0.75f);
        yield return new WaitForSeconds(0.6f);

        if (_element == (int)SoulType.Fire)
        {
            GameObject bomb = Instantiate(Resources.Load("LaserBean/LifeBallBomb_Fire"),
                                     Labyrinth.newHPBar.decor_Sprite.transform.position + new Vector3(0, 0, -10f),
                                     Quaternion.identity) as GameObject;
            Destroy(bomb, 0.6f);
        }
        else if (_overrideElement == (int)SoulType.Dark)
        {
            GameObject bomb = Instantiate(Resources.Load("LaserBean/LifeBallBomb_Fire"),
                           Labyrinth.newHPBar.decor_Sprite.transform.position + new Vector3(0, 0, -10f),
                           Quaternion.identity) as GameObject;

            bomb.GetComponentsInChildren<ParticleSystem>().ToList().ForEach(p => p.startColor = new Color(93f / 255f, 0f, 255f / 255f, 255f / 255f));
            Destroy(bomb, 0.6f);
        }
        else
        {
            GameObject bomb = Instantiate(Resources.Load("LaserBean/LifeBallBomb"),
                                     Labyrinth.newHPBar.decor_Sprite.transform.position + new Vector3(0, 0, -10f),
                                     Quaternion.identity) as GameObject;
            Destroy(bomb, 0.6f);
        }


        Destroy(lightBall, 0.05f);

        if (_consumeHPPercent > 0)
        {
            Labyrinth.instance.MinusPlayerHP(-_consumeHPPercent * PlayerData.mCurrentHP, false, false);
        }

        GameObject bombGroup = null;
        SkillInstance.AddBlock(this);
        for (int i = 0; i < _attackTime; i++)
        {
            if (_element == (int)SoulType.Fire)
            {
                bombGroup = Instantiate(Resources.Load("LaserBean/LifeBombGroup_Fire"),
                    BriviriaParticleBank.instance.EffectPos_T.position,
                    Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles.x,
                    BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y,
                    BriviriaParticleBank.instance.EffectPos_T.eulerAngles.z)) as GameObject;
            }
            else if (_overrideElement == (int)SoulType.Dark)
            {
                bombGroup = Instantiate(Resources.Load("LaserBean/LifeBombGroup_Fire"),
                                      BriviriaParticleBank.instance.EffectPos_T.position,
                                      Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles.x,
                                                       BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y,
                                                       BriviriaParticleBank.instance.EffectPos_T.eulerAngles.z)) as GameObject;
                bombGroup.GetComponentsInChildren<ParticleSystem>().ToList().ForEach(p => p.startColor = new Color(93f / 255f, 0f, 255f / 255f, 255f / 255f));

            }
            else
            {
                bombGroup = Instantiate(Resources.Load("LaserBean/LifeBombGroup"),
                      BriviriaParticleBank.instance.EffectPos_T.position,
                      Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles.x,
                                       BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y,
                                       BriviriaParticleBank.instance.EffectPos_T.eulerAngles.z)) as GameObject;	
            }

           

            bombGroup.transform.Translate(0, 0.3f, 0.15f);
            Destroy(bombGroup, 1.95f);

            float tmpDamage = _enemyInstance.mData.mCurrentHP * _damagePercent;

            // Uses the plain post-defence event rather than the _2 one, attached only around this
            // call and with no attribute block.
            SkillInstance.alterToEnemyDamageAfterDefenceEvent += _ChangeHurtHP;
            
            Labyrinth.instance.DamageSingleEnemy(tmpDamage, _caster, null, _considerDefence, _ignoreElement, _overrideElement == -1 ? 0 : _overrideElement, _enemyInstance);
            SkillInstance.alterToEnemyDamageAfterDefenceEvent -= _ChangeHurtHP;

            AudioController.sfx.Play(Sound1.instance.bigAttackEffect[_caster.mData.mElement]);

            
            // Waits 0.5 s after each hit when there is more than one, including after the last, so
            // three hits finish 1.5 s after the first.
            if (_attackTime > 1)
            {
                yield return new WaitForSeconds(0.5f);
            }
        }
        SkillInstance.RemoveBlock(this);

        mahojin.GetComponent<UseHpAttack_1>().StopEffect();
        Destroy(mahojin, 0.5f);

        // Re-enables the GUI that _Activate disabled before starting this coroutine.
        GUILibObject.EnableGUIButton();

        RestoreGameplay.SaveGame();
    }

    /// <summary>
    /// For damage type 2, both damage and oldDamage are set to the enemy's current HP ×
    /// _damagePercent, whatever defence and element produced; with 1000 HP and 0.2 both become 200.
    /// Other types leave them unchanged.
    /// </summary>
    void _ChangeHurtHP(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
    {
        if(_damageType == 2)
        {
            damage = oldDamage = enemyInstance.mData.mCurrentHP * _damagePercent;
        }
    }
}
