/*
 * Runs the battle's attacks and the player's HP. Player monsters launch hits on enemies as pooled
 * magic balls or as AttackProcess components added to the per-game object; each launched hit goes
 * into AttackingBall and is settled in MagicBallHit. Enemy attacks go into AttackedBall and push
 * back cannotEndRoundUntil. Landed hits on the player pass through the attack counter multiplier,
 * skill hooks and a parry roll before ApplyEffectToPlayer. ApplyEffectToPlayer is the single path
 * that changes HP: it records statistics in RestoreGameplay, clamps HP, starts GameOver, and
 * refreshes the HP bar and text. Once enemies are gone, the zone ends, or the retry dialogs for
 * the current game mode are shown.
 */
using UnityEngine;
using System.Collections;
using static Crypto;
using System.Collections.Generic;
using ProtoBuf;
using TOSProfiler;

public partial class Labyrinth : MonoBehaviour, TOSProfiler.IProfilingDelegate
{
    #region main logic stuff

    /// <summary>
    /// Does nothing when the target has no data or is hidden. An element of -1 means the attacker's
    /// own element.
    /// </summary>
    // ignoreAimPower: this path uses damage as given (no aim power), so it holds already.
    public static void PlayerMonsterAttack(EnemyInstance aimEnemy, PlayerMonsterInstance attacker, float damage, bool considerDefence = true, bool canZero = false, bool ignoreElement = false, int element = -1, int attackType = 8, bool useAnimation = true, bool ignorePlayerAttackEvents = false, bool ignoreAimPower = false) {
        if (aimEnemy.mData == null || aimEnemy.hided) {
            return;
        }
        if (element == -1) {
            element = attacker.mData.mElement;
        }
        // useAnimation false: the attacker's attack effect is not played (the caller that passes it,
        // ExtraFullAttackBasedOnEnemyHP_TS, plays its own hit effect on each enemy).
        if (useAnimation)
            attacker.attackEffect.Play(false);
        attacker.SetHadAttack(true);
        // the attack's event (a rune charged by its card's attacks hears it), unless the caller's attack raises none
        if (!ignorePlayerAttackEvents && SkillInstance.gemAttackEvent != null)
            SkillInstance.gemAttackEvent(attacker, element, damage, false);

        // Non-SIMPLE attack effects land through an AttackProcess that waits the effect's hit
        // delay, and the attacker's own effect is spawned on the enemy; SIMPLE ones use a pooled
        // ball of the element. Either result goes into AttackingBall so MagicBallHit can find and
        // remove it.
        if (attacker.GetMonsterEffectProperty().GetAttackEffectType() != MonsterEffectProperty.AttackEffectType.SIMPLE) {
            AttackingBall.Add((RestoreGameplay.gameObjectDestoryEachGameT.gameObject.AddComponent<AttackProcess>()).PlayerAttackProcess(attacker.GetPlayerAttackEffect().GetHitDelayTime(false), damage, element, aimEnemy, attacker, considerDefence, canZero, ignoreElement, attackType));
            attacker.GetPlayerAttackEffect().GetAttackEffect(attacker, aimEnemy);
        } else {
            // The ball flies from the attacker's transform to the enemy's face, converted into GUI
            // camera space so both ends share one space.
            AttackingBall.Add(BriviriaParticleBank.instance.GetMagicBall(element).InitPlayerAttackEnemy(GUILib.cameraPosToGUICameraPos(aimEnemy.GetFace().position), attacker.myT.position, damage, element, aimEnemy, attacker, considerDefence, canZero, ignoreElement, attackType));
        }
    }

    /// <summary>
    /// Hits every enemy that is neither dead nor hidden once, and sets the static isAllAttack.
    /// Power is mAimPower, or mAttack when useAttackAsDamage is set, and is replaced by
    /// overrideAttackValue when that is 0 or more. Example: mAimPower 500 and override -1 give a
    /// launch power of 500 per enemy; override 300 gives 300.
    /// </summary>
    public static void PlayerMonsterFullAttack(PlayerMonsterInstance attacker, int attackType, int element = -1, bool useAttackAsDamage = false, float overrideAttackValue = -1f, bool considerDefence = true, bool isExtraAttack = false)
    {
        isAllAttack = true;
        attacker.attackEffect.Play(false);

        if (element == -1) {
            element = attacker.mData.mElement;
        }

        bool hitSomething = false;
        bool hasTriggeredFullAttackEffect = false;

        attacker.SetHadAttack(true);
        float basePower = (useAttackAsDamage == true) ? attacker.mData.mAttack : attacker.mData.mAimPower; 
        // powerTimeWaveEffect and fixedAttackValue keep the starting values, because
        // ExtraAttackEvent changes basePower and overrideAttackValue by ref for each enemy.
        float powerTimeWaveEffect = basePower;
        float fixedAttackValue = overrideAttackValue;
        if (overrideAttackValue >= 0f) {
            basePower = overrideAttackValue;
            powerTimeWaveEffect = basePower;
            fixedAttackValue = overrideAttackValue;
        }
        for (int i = 0; i < BattleZoneEnemy.Count; i++) {
            if (BattleZoneEnemy[i].isDead || BattleZoneEnemy[i].hided) {
                continue;
            }

            // Enemies that reach this point are not hidden, so the flag is set once any enemy is
            // attacked. It gates the shared all-attack effect after the loop.
            if (BattleZoneEnemy[i].hided == false) {
                hasTriggeredFullAttackEffect = true;
            }
            
            //if there are enemies, do attack. otherwise, nothing to do
            overrideAttackValue = fixedAttackValue;
            basePower = powerTimeWaveEffect;

            hitSomething = true;

            if (isExtraAttack) {
                SkillInstance.ExtraAttackEvent(BattleZoneEnemy[i], ref basePower, ref overrideAttackValue, element);
            }
            if (SkillInstance.gemAttackEvent != null)
                SkillInstance.gemAttackEvent(attacker, element, basePower, isExtraAttack);

            if (attacker.GetMonsterEffectProperty().GetAttackEffectType() != MonsterEffectProperty.AttackEffectType.SIMPLE) {
                // The all-attack hit delay is used only when it is positive and the element's
                // fullCharge flag is set. Otherwise the single-hit delay is used.
                bool allAttackHaveHitDelayTime = attacker.GetPlayerAttackEffect().GetAllAttackHitDelayTime(false) > 0f && Puzzle.protectedData.fullCharge[element];
                AttackingBall.Add((RestoreGameplay.gameObjectDestoryEachGameT.gameObject.AddComponent<AttackProcess>()).PlayerAttackProcess(allAttackHaveHitDelayTime ? attacker.GetPlayerAttackEffect().GetAllAttackHitDelayTime(false) : attacker.GetPlayerAttackEffect().GetHitDelayTime(false), basePower, element, BattleZoneEnemy[i], attacker, considerDefence, false, false, attackType));
                // A per-enemy effect is spawned only when the element has no all-attack prefab;
                // when it has one, a single shared effect is played after the loop.
                if (attacker.GetPlayerAttackEffect()._allAttackEffectPrefabs[element] == null) {
                    attacker.GetPlayerAttackEffect().GetAttackEffect(attacker, BattleZoneEnemy[i], element);
                }
            }
            else {
                AttackingBall.Add(BriviriaParticleBank.instance.GetMagicBall(element).GetComponent<MagicBall>().InitPlayerAttackEnemy(GUILib.cameraPosToGUICameraPos(BattleZoneEnemy[i].effectPos), attacker.myT.position, basePower, element, BattleZoneEnemy[i], attacker, considerDefence, false, false, attackType));
            }
        }

        // One shared all-attack effect is anchored on BattleZoneEnemy[0], and its hit effects are
        // spawned later by a coroutine on CoroutineControl.
        if (hasTriggeredFullAttackEffect && attacker.GetMonsterEffectProperty().GetAttackEffectType() != MonsterEffectProperty.AttackEffectType.SIMPLE && attacker.GetPlayerAttackEffect() != null && attacker.GetPlayerAttackEffect()._allAttackEffectPrefabs[element] != null) {
            attacker.GetPlayerAttackEffect().GetAllAttackEffect(attacker, BattleZoneEnemy[0], element);
            CoroutineControl.instance.StartCoroutine(attacker.GetPlayerAttackEffect().DelayInstantiateAllHitEffect(element));
        }

        // With no target, no ball ever reaches MagicBallHit, where EndAttack is otherwise called,
        // so the attacker is ended here.
        if(hitSomething == false) {                      //no enemies, do nothing
            attacker.EndAttack();
        }
    }


    /// <summary>
    /// Launches theEnemy's normal attack at the player. The power is -mAttack, because negative
    /// values lower HP. The method updates the attack counters and the per-wave statistics for
    /// currentWaveIndex1, and returns the time until the hit lands.
    /// </summary>
    public float EnemyStartAttack(EnemyInstance theEnemy)
    {
        RestoreGameplay.monsterAttackTime++;

        RestoreGameplay.enemyAttackRoundPerWave[RestoreGameplay.protectedData.currentWaveIndex1]++;

        MagicBall attackBall = null;
        float HardDelayTime = 0;

		// Keeps the highest single enemy attack seen in the current wave.
		if(theEnemy.mData.mAttack > RestoreGameplay.maxEnemyAttackPerWave[RestoreGameplay.protectedData.currentWaveIndex1])
			RestoreGameplay.maxEnemyAttackPerWave[RestoreGameplay.protectedData.currentWaveIndex1] = theEnemy.mData.mAttack;

        // With no enemy attack effect, a pooled ball flies from the enemy's face to
        // HPBarVirtualPos and the delay is its flight time. With an effect, an AttackProcess waits
        // the effect's hit delay.
        if (theEnemy.GetEnemyAttackEffect() == null) {
            attackBall = BriviriaParticleBank.instance.GetMagicBall(theEnemy.mData.mElement).GetComponent<MagicBall>().InitAttackPlayer(HPBarVirtualPos, GUILib.cameraPosToGUICameraPos(theEnemy.GetFace().position), -1 * theEnemy.mData.mAttack, theEnemy.GetElement(), theEnemy);        //cast out the attack which would hurt player
            HardDelayTime = attackBall.aimFlyingTime;
        } else {
            attackBall = (RestoreGameplay.gameObjectDestoryEachGameT.gameObject.AddComponent<AttackProcess>()).EnemyAttackProcess(theEnemy.GetEnemyAttackEffect().GetHitDelayTime(), -1 * theEnemy.mData.mAttack, theEnemy.GetElement(), theEnemy);        //cast out the attack which would hurt player
            HardDelayTime = theEnemy.GetEnemyAttackEffect().GetHitDelayTime();
            theEnemy.GetEnemyAttackEffect().GetAttackEffect(theEnemy);
        }

        // Example: Time.time 10 and a hit delay of 0.8 block the end of the round until 10.9.
        cannotEndRoundUntil = Time.time + HardDelayTime + 0.1f;     //can end puzzle round after the Hard Delay time + 0.1 sec, the extra 0.1 sec is for HP and mp sure sync

        AttackedBall.Add(attackBall);

        return HardDelayTime;
    }

    /// <summary>
    /// Same launch with an explicit damage in place of mAttack. The per-wave maximum stores the
    /// damage truncated to int, so 123.7 is stored as 123.
    /// </summary>
    public void EnemyStartAttack(EnemyInstance theEnemy, float damage) {
        if (damage > RestoreGameplay.maxEnemyAttackPerWave[RestoreGameplay.protectedData.currentWaveIndex1])
            RestoreGameplay.maxEnemyAttackPerWave[RestoreGameplay.protectedData.currentWaveIndex1] = (int)damage;

        RestoreGameplay.monsterAttackTime++;

        RestoreGameplay.enemyAttackRoundPerWave[RestoreGameplay.protectedData.currentWaveIndex1]++;

        float HardDelayTime = 0;

        MagicBall attackBall = null;

        if (theEnemy.GetEnemyAttackEffect() == null) {
            attackBall = BriviriaParticleBank.instance.GetMagicBall(theEnemy.mData.mElement).GetComponent<MagicBall>().InitAttackPlayer(HPBarVirtualPos, GUILib.cameraPosToGUICameraPos(theEnemy.GetFace().position), -1 * damage, theEnemy.GetElement(), theEnemy);        //cast out the attack which would hurt player
            AttackedBall.Add(attackBall);
            HardDelayTime = attackBall.aimFlyingTime;
        } else {
            AttackedBall.Add((RestoreGameplay.gameObjectDestoryEachGameT.gameObject.AddComponent<AttackProcess>()).EnemyAttackProcess(theEnemy.GetEnemyAttackEffect().GetHitDelayTime(), -1 * damage, theEnemy.GetElement(), theEnemy));        //cast out the attack which would hurt player
            theEnemy.GetEnemyAttackEffect().GetAttackEffect(theEnemy);
            HardDelayTime = theEnemy.GetEnemyAttackEffect().GetHitDelayTime();
        }

        cannotEndRoundUntil = Time.time + HardDelayTime + 0.1f;     //can end puzzle round after the Hard Delay time + 0.1 sec, the extra 0.1 sec is for HP and mp sure sync
    }

    /// <summary>
    /// A player ball has landed. Hurt returns the damage actually dealt, which feeds
    /// DoSingleAttackPredit when the ball asks for it. The ball is then removed from AttackingBall,
    /// and the attacker is ended, after one more hit delay for non-SIMPLE effects.
    /// </summary>
    public void MagicBallHit(MagicBall theBall) {
        float damage = theBall.aimEnemy.Hurt(theBall.mPower, theBall.mElement, theBall.fromMonster, theBall.considerDefence, null, true, theBall.ignoreElement, theBall.canZero, true, theBall._attackType);

        if (theBall.considerAIAfterHitEnemy) {
            DoSingleAttackPredit(damage, theBall.aimEnemy);
        }

        // Only the first matching entry is removed.
        for (int i = 0; i < AttackingBall.Count; i++) {
            if (AttackingBall[i] == theBall) {
                AttackingBall.RemoveAt(i);
                break;
            }
        }

        if (theBall.fromMonster.GetMonsterEffectProperty().GetAttackEffectType() != MonsterEffectProperty.AttackEffectType.SIMPLE) {
            CoroutineControl.instance.StartCoroutine(MagicBallHit2(theBall.fromMonster.GetPlayerAttackEffect().GetHitDelayTime(false), theBall.fromMonster));
        }
        else {
            theBall.fromMonster.EndAttack();
        }
    }

    /// <summary>
    /// Coroutine run on CoroutineControl: it waits the given seconds, then ends the attacker's
    /// attack.
    /// </summary>
    private IEnumerator MagicBallHit2(float time, PlayerMonsterInstance fromMonster) {
        yield return new WaitForSeconds(time);

        fromMonster.EndAttack();
    }

    /// <summary>
    /// Enemy-on-enemy hit: there is no source monster (null), the default attack type is used, and
    /// DoSingleAttackPredit always runs.
    /// </summary>
    public void MagicBallHitEnemyAttackEnemy(MagicBall theBall) {
        float damage = theBall.aimEnemy.Hurt(theBall.mPower, theBall.mElement, null, theBall.considerDefence, null, true, theBall.ignoreElement, theBall.canZero, true);
        DoSingleAttackPredit(damage, theBall.aimEnemy);
    }

    /// <summary>
    /// Same as MagicBallHitEnemyAttackEnemy, for hits delivered by an AttackProcess.
    /// </summary>
    public void OtherHitEnemyAttackEnemy(AttackProcess ap) {
        float damage = ap.aimEnemy.Hurt(ap.mPower, ap.mElement, null, ap.considerDefence, null, true, ap.ignoreElement, ap.canZero, true);
        DoSingleAttackPredit(damage, ap.aimEnemy);
    }
    
    /// <summary>
    /// An enemy ball has reached the player. mPower is negative, as launched in EnemyStartAttack.
    /// The hit particle is removed after 0.605 s.
    /// </summary>
    public void MagicBallHitOnPlayer(MagicBall theBall) {
        float finalDamage = theBall.mPower;
        GameObject playerHitParticle = (GameObject)Instantiate(BriviriaParticleBank.instance.HitEffectForPlayer, new Vector3(0.2f, oHPBarPos.y, -3.7f), Quaternion.identity);
        Destroy(playerHitParticle, .605f);

        if (Game.runtimeData.currentFloor.enemyAttackCounterElement) { //if attack counter enabled
            // Each team monster whose GetBetterElement equals the attacker's element adds 0.4 to
            // the multiplier. The result is clamped to 3. Example: two such monsters give 1.8, so
            // -1000 becomes -1800; five give 3.0, and more still give 3.
            float attackCounterMultiplier = 1f;
            for (int i = 0; i < LevelPlayerMonster.Count; i++) {
                if (LevelPlayerMonster[i] != null && LevelPlayerMonster[i].mData != null && theBall.attackingEnemy != null && theBall.attackingEnemy.mData != null) {
                    if (Element.GetBetterElement(LevelPlayerMonster[i].mData.mElement) == theBall.attackingEnemy.mData.mElement) {
                        attackCounterMultiplier += 0.4f;
                    }
                }
            }
            attackCounterMultiplier = Mathf.Clamp(attackCounterMultiplier, 0f, 3f);
            finalDamage *= attackCounterMultiplier;
        } //attack counter part end

        // Skill handlers may change the parry rate. A uniform roll above it lets the hit land.
        // Example: with a rate of 0.1, a roll of 0.05 is a parry and a roll of 0.5 is a hit.
        float parryRate = PlayerData.parryRate; //for ascension 0.104/w
        SkillInstance.CalculateParryEvent(ref parryRate, theBall.attackingEnemy, finalDamage, theBall.mElement); //for ascension 0.104/w
        if (RandLib.Range(0f, 1f, RandType.FULL) > parryRate) { //for ascension 0.104/w
            SkillInstance.ParryEvent(false); //for ascension 0.104/w
            SkillInstance.AlterToPlayerDamageEvent(ref finalDamage, theBall.attackingEnemy, theBall.mElement, true); //for ascension 0.104/w
            ApplyEffectToPlayer(finalDamage);

            //Limitless.  Dialog: Battle - Attacked
            if (theBall.attackingEnemy != null && finalDamage < -2f) {
				theBall.attackingEnemy.mData.AddToPersonalDialogsTriggerQueue(new int[]{1});
            }
        } else { //for ascension 0.104/w
            SkillInstance.ParryEvent(true); //for ascension 0.104/w
            GameObject parryParticle = (GameObject)Instantiate(BriviriaParticleBank.instance.missTextEffextGO, new Vector3(2.0f, -2.55f, 0), Quaternion.identity);
            Destroy(parryParticle, 0.75f);
            // On a parry no HP change is applied. Setting the value to 1, a positive value, also
            // skips the damage number and the shake below.
            finalDamage = 1f; //one hp damage
        

        }
        // If the ball is still listed in AttackingBall, it is removed and the method returns
        // early, without the damage number or the HP bar shake.
        for (int i = 0; i < AttackingBall.Count; i++) {
            if (AttackingBall[i] == theBall) {
                AttackingBall.RemoveAt(i);
                return;
            }
        }

        // Only negative values are shown as damage. The shake counter and the bar position are
        // reset before a new shake starts, so it always starts from the resting position.
        if (finalDamage < 0) {
            playerDamageDisplayHandler.GainDamage((int)finalDamage);

            StopCoroutine("PerformShakeHP");
            shakeHP = 0;
            newHPBarT.position = oHPBarPos;
            StartCoroutine(PerformShakeHP());
        }
    }

    /// <summary>
    /// Applies alterValue (negative damages) from an enemy. Only a direct attack can be parried;
    /// when directAttack is false, the roll is bypassed. A parry returns before the damage number
    /// and the shake, and the HP is untouched.
    /// </summary>
    public void DamagePlayer(float alterValue, EnemyInstance enemyInstance, int element = 0, bool directAttack = true) {
        GameObject playerHitParticle = (GameObject)Instantiate(BriviriaParticleBank.instance.HitEffectForPlayer, new Vector3(0.2f, oHPBarPos.y, -3.7f), Quaternion.identity);
        Destroy(playerHitParticle, .605f);
        float parryRate = PlayerData.parryRate;
        SkillInstance.CalculateParryEvent(ref parryRate, enemyInstance, alterValue, element);
        if (RandLib.Range(0f, 1f, RandType.FULL) > parryRate || !directAttack) {
            SkillInstance.ParryEvent(false);
            SkillInstance.AlterToPlayerDamageEvent(ref alterValue, enemyInstance, element, directAttack);
            ApplyEffectToPlayer(alterValue);
		} 
		else {
            SkillInstance.ParryEvent(true);
			GameObject parryParticle = (GameObject)Instantiate(BriviriaParticleBank.instance.missTextEffextGO, new Vector3(2.0f, -2.55f, 0), Quaternion.identity);
			Destroy(parryParticle, 0.75f);
			return;	//avoid hurt effect
		}
        // The cast truncates toward zero, so -12.7 is shown as -12.
        playerDamageDisplayHandler.GainDamage((int)alterValue);

        StopCoroutine("PerformShakeHP");
        shakeHP = 0;
        newHPBarT.position = oHPBarPos;
        StartCoroutine(PerformShakeHP());
    }

    // useAlterPlayerHPFuncIfRestoring: ApplyEffectToPlayer runs the alter-HP handlers restoring or not, so it holds.
    // forceDie: its one caller (SO_PlayerImmediateDie) passes false, forcing the damage with its own handler.
    public void MinusPlayerHP(float alterValue, bool endDisplay = false, bool forceTo1Hp = false, bool useAlterPlayerHPFuncIfRestoring = false, bool forceDie = false)
    {
        // Positive values are clamped to 0, so this path never heals.
        if(alterValue > 0)
            alterValue = 0;

        // Mathf.Round sends halves to the even integer: -12.5 becomes -12 and -13.5 becomes -14.
        int value = (int)Mathf.Round(alterValue);

        // forceTo1Hp leaves exactly 1 HP when the hit would be lethal. Example: HP 50 and a value
        // of -80 become -49. ApplyEffectToPlayer's handlers can still change that amount.
        if (PlayerData.mCurrentHP + value <= 0f && forceTo1Hp)
            value = -((int)PlayerData.mCurrentHP - 1);

        ApplyEffectToPlayer(value);
        playerDamageDisplayHandler.GainDamage(value);       //display damage taken

        // Outside a puzzle round, or when endDisplay is set, the queued damage numbers play now
        // instead of waiting for the round to end.
        if (!Puzzle.duringPuzzleRound || endDisplay)
            playerDamageDisplayHandler.EndAllDamage();      //play display effect
    }

    /// <summary>
    /// Jitters the HP bar up to 0.05 units around oHPBarPos, in 20 steps of 0.03 s (about 0.6 s),
    /// then puts it back. shakeHP is shared with the callers, which reset it to 0 before starting.
    /// </summary>
    public IEnumerator PerformShakeHP() {
        while (shakeHP < 20) {
            shakeHP++;
            newHPBarT.position = oHPBarPos + Random.insideUnitSphere * 0.05f;
            yield return new WaitForSeconds(0.03f);
        }
        newHPBarT.position = oHPBarPos;
    }

    /// <summary>
    /// Predicts whether theEnemy's next attack would bring HP to 0 or below, without changing HP. A
    /// non-negative overrideDamage replaces the attack and skips the counter multiplier. The parry
    /// chance is not included. Example: HP 100 and a damage of -99.5 give floor(0.5) = 0, so the
    /// result is true.
    /// </summary>
    public static bool CalculateCanKill(EnemyInstance enemyInstance) {
        float finalDamage;
        float attackCounterMultiplier = 1.0f;
        if (Game.runtimeData.currentFloor.enemyAttackCounterElement) { //if attack counter enabled
            for (int i = 0; i < LevelPlayerMonster.Count; i++) {
                if (LevelPlayerMonster[i] != null && LevelPlayerMonster[i].mData != null) {
                    if (Element.GetBetterElement(LevelPlayerMonster[i].mData.mElement) == enemyInstance.mData.mElement) {
                        attackCounterMultiplier += 0.4f;
                    }
                }
            }
            attackCounterMultiplier = Mathf.Clamp(attackCounterMultiplier, 0f, 3f);
        } //attack counter part end
        if (enemyInstance.overrideDamage >= 0f) {
            finalDamage = -enemyInstance.overrideDamage;
        }
        else {
            finalDamage = -enemyInstance.mData.mAttack * attackCounterMultiplier;
        }
        SkillInstance.AlterToPlayerDamageEvent(ref finalDamage, enemyInstance, enemyInstance.mData.mElement, true, true);
        if (System.Math.Floor(PlayerData.mCurrentHP + finalDamage) <= 0f) { //if enemy will kill player
            return true;
        }
        return false;
    }

    /// <summary>
    /// Keys collected here mark who asked for a recover display. Null keys are ignored here and in
    /// RemoveRecoverDisplayList.
    /// </summary>
    public void AddRecoverDisplayList(System.Object key) {
        if (key != null) {
            recoverDisplayList.Add(key);
        }
    }

    public void RemoveRecoverDisplayList(System.Object key) {
        if (key != null) {
            recoverDisplayList.Remove(key);
        }
    }

    /// <summary>
    /// Magnitude is signed: positive heals, negative damages. forceCheck returns before any change,
    /// and nothing happens once HP is 0 or below. No magnitude: the HP was set directly; it is shown and checked
    /// as after any change.
    /// </summary>
    public void ApplyEffectToPlayer(float magnitude = 0f, bool forceHeal = false, bool forceCheck = false, System.Object recoverDisplayObjectKey = null) {
        if (forceCheck) {
            return;	//just calc prob
        }
        if (PlayerData.mCurrentHP <= 0f) {
            return;	//alredy dead lol
        }
        // Skill handlers may rescale the magnitude or flip its sign before anything is recorded.
        float newMagnitude = SkillInstance.AlterPlayerHPEvent(magnitude, forceHeal);
        magnitude = newMagnitude;
        // Zero counts as a heal for the min/max recover statistics, so minRecoverHP can drop to 0.
        // The effect and the sound play only for a positive amount.
        if (magnitude >= 0f) {//heal
            if (magnitude < RestoreGameplay.minRecoverHP)
                RestoreGameplay.minRecoverHP = magnitude;

            if (magnitude > RestoreGameplay.maxRecoverHP)
                RestoreGameplay.maxRecoverHP = magnitude;

            RestoreGameplay.totalRecoverHP += magnitude;

            if (magnitude > 0f) {
                recoverDisplayTime++;
                AddRecoverDisplayList(recoverDisplayObjectKey);
                HpERcoverEffectPlay();
                AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.hpRecover), true);
            }
        }
        else if (magnitude < 0f) {
            // In the last battle zone, the camera animation plays when one hit takes HP from above
            // 50% of max to below 10%. Example: max 1000, HP 600 and a magnitude of -550 leave 50,
            // which is below 100, so it plays.
            if (protectedData.currentBattleZoneIndex == protectedData.totalBattleZone && PlayerData.mCurrentHP > PlayerData.mMaxHP * 0.5f && PlayerData.mCurrentHP + magnitude < PlayerData.mMaxHP * 0.1f) {
                LabyrinthCamera.parent.GetComponent<Animation>().Play();
            }

            // The cast truncates, so -12.9 is recorded as 12 damage.
            int damage = (int)-magnitude;

            RestoreGameplay.totalDamageTaken += damage;

            if (damage > RestoreGameplay.maxDamageTaken) {
                RestoreGameplay.maxDamageTaken = damage;
            }

            if (damage < RestoreGameplay.minDamageTaken) {
                RestoreGameplay.minDamageTaken = damage;
            }

            // Index -1 means no wave is active; the per-wave arrays are skipped then.
            if(RestoreGameplay.protectedData.currentWaveIndex1 > -1) {
                if(damage > RestoreGameplay.maxDamageTakenPerWave[RestoreGameplay.protectedData.currentWaveIndex1])
                    RestoreGameplay.maxDamageTakenPerWave[RestoreGameplay.protectedData.currentWaveIndex1] = damage;
            }

            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_retribute), true);
        }

        // HP is capped at max. HP of 0.1 or below counts as death: it is set to 0, GameOver starts
        // and this component is disabled. HP between 0.1 and 1 is raised to 1, so 0.5 becomes 1.
        PlayerData.mCurrentHP += magnitude;
        if (PlayerData.mCurrentHP > PlayerData.mMaxHP)
            PlayerData.mCurrentHP = PlayerData.mMaxHP;

        if (PlayerData.mCurrentHP <= 0.1f)            //insend of little goes wrong
        {
            PlayerData.mCurrentHP = 0;
            CoroutineControl.instance.StartCoroutine(GameOver());
            enabled = false;
        }
        else if (PlayerData.mCurrentHP <= 1f) {
            PlayerData.mCurrentHP = 1f;
        }

        if (PlayerData.mCurrentHP < RestoreGameplay.minHP)
            RestoreGameplay.minHP = PlayerData.mCurrentHP;

        if (RestoreGameplay.protectedData.currentWaveIndex1 > -1) {
            if (PlayerData.mCurrentHP < RestoreGameplay.minPlayerHPPerWave[RestoreGameplay.protectedData.currentWaveIndex1])
                RestoreGameplay.minPlayerHPPerWave[RestoreGameplay.protectedData.currentWaveIndex1] = PlayerData.mCurrentHP;
        }

        // The bar is not moved while gems are being moved. While HP is alive, its fill is at least
        // 1%: 5/1000 = 0.005 is shown as 0.01.
        if (!Puzzle.duringMoveGem) {
            if (PlayerData.mCurrentHP > 0) {
                newHPBar.ChangeTo(PlayerData.mCurrentHP / PlayerData.mMaxHP < 0.01f ? 0.01f : PlayerData.mCurrentHP / PlayerData.mMaxHP, 0.4f);
            } else {
                newHPBar.ChangeTo(0, 0.4f);
            }
        }

        if (playerHP_JText) {
            playerHP_JText.text = ((int)PlayerData.mCurrentHP) + "/" + ((int)PlayerData.mMaxHP);
        }

        // Above 20% of max, the HP text is steady white. At or below it, the text loops a
        // white-red-white sine color animation.
        if (PlayerData.mCurrentHP > PlayerData.mMaxHP * 0.2f) {
            playerHP_JText_Ani.endBehaviour();
            playerHP_JText.myR.material.color = new Color(1, 1, 1, 1);
        } else {
            Color[] colors = new Color[] { new Color(1, 1, 1, 1), new Color(1, 0.3f, 0.3f, 1), new Color(1, 1, 1, 1) };
            playerHP_JText_Ani.init(colors, 0.5f, CurveMode.SIN, -1, AniEndAction.ENDING_END);
        }

        CalculateDisplayKiller();
    }

    /// <summary>
    /// Sets HP directly and refreshes only the bar and the text. It does not run the skill
    /// handlers, the statistics, the clamps, the death check or CalculateDisplayKiller that
    /// ApplyEffectToPlayer runs.
    /// </summary>
    public void OverwriteCurrentHP(float val) {
        PlayerData.mCurrentHP = val;
        if (PlayerData.mCurrentHP > 0) {
            newHPBar.ChangeTo(PlayerData.mCurrentHP / PlayerData.mMaxHP < 0.01f ? 0.01f : PlayerData.mCurrentHP / PlayerData.mMaxHP, 0.4f);
        } else {
            newHPBar.ChangeTo(0, 0.4f);
        }

        if (playerHP_JText) {
            playerHP_JText.text = ((int)PlayerData.mCurrentHP) + "/" + ((int)PlayerData.mMaxHP);
        }

        if (PlayerData.mCurrentHP > PlayerData.mMaxHP * 0.2f) {
            playerHP_JText_Ani.endBehaviour();
            playerHP_JText.myR.material.color = new Color(1, 1, 1, 1);
        }
        else {
            Color[] colors = new Color[] { new Color(1, 1, 1, 1), new Color(1, 0.3f, 0.3f, 1), new Color(1, 1, 1, 1) };
            playerHP_JText_Ani.init(colors, 0.5f, CurveMode.SIN, -1, AniEndAction.ENDING_END);
        }
    }

    /// <summary>
    /// Hands the amount to playerHealingDisplayHandler.GetHeal; HP itself is not changed in this
    /// method.
    /// </summary>
    public void HealPlayer(float amount, bool isPassiveSkillEffect = false)
    {
        playerHealingDisplayHandler.GetHeal(amount);
    }

    /// <summary>
    /// Once no enemies remain during the battle phase and the player is alive, CheckEndBattleZone2
    /// runs on CoroutineControl.
    /// </summary>
    public void CheckEndBattleZone() {
        if (BattleZoneEnemy.Count <= 0 && isDuringBattlePhase) {
            if (PlayerData.mCurrentHP > 0) {
                KillBossHPBarEffectCount = 1;
                CoroutineControl.instance.StartCoroutine(CheckEndBattleZone2());
            }
        }

        return;
    }

    public IEnumerator CheckEndBattleZone2() {
        // During a puzzle round it only waits 0.1 s and exits; the zone ends on a later call.
        if (Puzzle.duringPuzzleRound) {
            yield return new WaitForSeconds(0.1f);
            yield break;
        }

        // Cleared first, so a repeated CheckEndBattleZone finds the battle phase over and does not
        // start a second end.
        isDuringBattlePhase = false;

    	bool skipEnd = false;
        // Skill handlers can set skipEnd to keep the zone from ending here.
        SkillInstance.EndBattleZoneEvent(ref skipEnd);
        if (!skipEnd) {
			// In coop, the round's monsters are killed and EndWholeRound is reported. After 2 s
			// the code polls every second until all coop players report that status, then resets
			// isSkillReadySent before ending the zone.
			if (Game.runtimeData.isCoopMode) {
				CoopModeController.instance.KillAllMonsterAndGoToNextRound();
				MPGameLogic.GetInstance().CoopPlayerStatusUpdate(MPGame.CoopPlayerStatus.EndWholeRound);
				yield return new WaitForSeconds(2);
			}
			if (!Game.runtimeData.isCoopMode) {
				EndBattleZone(false);
			} else {
				while (!CoopModeController.instance.IsAllCoopPlayerReady(MPGame.CoopPlayerStatus.EndWholeRound)) {
					yield return new WaitForSeconds(1);
				}
				CoopModeController.instance.isSkillReadySent = false;
				RestoreGameplay.gameState = RestoreGameplay.GameState.WALK;   // the zone is over for all: the team walks on
				EndBattleZone(false);
			}
		}
    }

    /// <summary>
    /// Runs without a coroutine after a retry, once no enemies remain. It disables the GUI button,
    /// then either ends the zone if the battle phase was still on, or moves to the next zone with
    /// new enemies when moveToNextWaveAfterRetry is set.
    /// </summary>
    public void CheckEndBattleZoneFromRetry() {
        if (BattleZoneEnemy.Count <= 0) {
            GUILibObject.DisableGUIButton();

            if (isDuringBattlePhase) {
                isDuringBattlePhase = false;

                bool skipEnd = false;
                SkillInstance.EndBattleZoneEvent(ref skipEnd);

                if (!skipEnd) {
                    EndBattleZone(false);
                }
            } else if (moveToNextWaveAfterRetry) {
                RestoreGameplay.useNewEnemy = true;
                NextBattleZone(false);
            }
        }
    }

    /// <summary>
    /// Picks the failure dialog by mode, checked in this order: no-retry floor, arena, guild
    /// warfare, party mode, floors that block retry or coop, offline mode, and otherwise the
    /// diamond retry offer. GiveUpRetry ends the run; ProceedRetry starts a retry.
    /// </summary>
    public void AskRetry() {
        if (Game.runtimeData.currentFloor.isNoRetry) {
            if (Game.runtimeData != null && Game.runtimeData.currentStage != null && Game.runtimeData.currentStage.type == Stage.Type.UNLIMITED_LOOP) {
                int completeCount = 0;
                int passWaves = 0;
                if (Game.runtimeData.repeatChallengeRecord != null) {
                    foreach (GameJSON.ReChallengeInfo info in Game.runtimeData.repeatChallengeRecord) {
                        if (info.floorId == Game.runtimeData.currentFloor.floorId) {
                            completeCount = info.completeCount;
                        }
                    }
                }
                // Example: display wave 3, completeCount 2 and displayTotalWave 10 give 23 waves,
                // and 22 is passed to the dialog.
                passWaves = displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] + completeCount * displayTotalWave;
                PresetDialog.Create.GamePlay_Unlimited_Floor_Failed(passWaves - 1, GiveUpRetry).Show();
            } else {
                PresetDialog.Create.GamePlay_Unlimited_Floor_Failed(RestoreGameplay.protectedData.currentWaveIndex1, GiveUpRetry).Show();
            }
        } else if (ArenaManager.GetInstance().isArenaGamePlay || ArenaManager.GetInstance().isArenaDanGamePlay) {
            if (!ArenaManager.GetInstance().CanRetry()) {
                PresetDialog.Create.GamePlay_No_Retry_Floor_Failed(GiveUpRetry).Show();
            } else {
                // An arena that still has retries but no move-gem time left gets the no-retry
                // dialog.
                if (FloorAttribute.moveGemTimeLeft == 0) {
                    PresetDialog.Create.GamePlay_No_Retry_Floor_Failed(GiveUpRetry).Show();
                } else {
                    PresetDialog.Create.Arena_GamePlay_Ask_For_Retry(ProceedRetry).Show();
                }
            }
        } else if (GuildWarfareManager.GetInstance().isGuildWarfareGamePlay) {
            PresetDialog.Create.GamePlay_No_Retry_Floor_Failed(GiveUpRetry).Show();
		} else if (PartyModeManager.GetInstance().isEnabled && PartyModeManager.GetInstance().isInGameplay) {
			PresetDialog.Create.PartyMode_GamePlay_Ask_For_Retry(()=>{
				PartyModeManager.GetInstance().UpdateRetrieveRoundScore();
				Labyrinth.instance.RetrySuccess();
			}).Show();
		} else {
            if (FloorAttribute.cannotRetry || Game.runtimeData.isCoopMode) {
                // Floor attribute 11 replaces the standard no-retry dialog with one titled
                // LABEL_798 and a single OK button that gives up.
                if(FloorAttributeController.Contains(11)){
                    DialogBuilder dialog = new DialogBuilder();
                    Debug.Log("arfqwasdasdfsaasf");
                    dialog.SetTitle(Locale.t("LABEL_798"));
                    dialog.AddButton(Locale.t("LABEL_OK"), GiveUpRetry);
                    dialog.Show();
                }
                else{
                    PresetDialog.Create.GamePlay_No_Retry_Floor_Failed(GiveUpRetry).Show();
                }
            } else if (OfflineModeManager.GetInstance().isOfflineMode) {
                PresetDialog.Create.GamePlay_No_Retry_Floor_Failed(GiveUpRetry).Show();
            } else {
				// With 0 diamonds, user info is synced first, so the offer shows the refreshed
				// diamond count.
				if (Game.runtimeData.user.diamond == 0) {
					Game.SyncUserInfo(()=>{
						PresetDialog.Create.GamePlay_Ask_For_Retry(Game.runtimeData.user.diamond, ProceedRetry, PromptQuitConfirm).Show();
					}, false);
				} else {
					PresetDialog.Create.GamePlay_Ask_For_Retry(Game.runtimeData.user.diamond, ProceedRetry, PromptQuitConfirm).Show();
				}
            }
        }
    }

    /// <summary>
    /// Failure callback of a retry request. Arena play retries directly. Elsewhere a purchase offer
    /// is shown: accepting opens the diamond prompt, which retries afterwards, and declining
    /// returns to AskRetry.
    /// </summary>
    void PromptPurchase() {
        if (ArenaManager.GetInstance().isArenaGamePlay || ArenaManager.GetInstance().isArenaDanGamePlay) {
            ProceedRetry();
        } else {
            PresetDialog.Create.GamePlay_Ask_For_Purchase(() => { GameMenuLayer.PromptDiamond(ProceedRetry); }, AskRetry).Show();
        }
    }

    /// <summary>
    /// Quitting an extra wave goes through ExtraWaveGiveUp, which shows the extra-wave failure
    /// before GiveUpRetry. Cancelling either dialog reopens AskRetry.
    /// </summary>
    void PromptQuitConfirm() {
        System.Action onConfirm = GiveUpRetry;
        if (Game.runtimeData.currentWave.isExtra) {
            onConfirm = ExtraWaveGiveUp;
            PresetDialog.Create.GamePlay_Ask_For_EXTRA_WAVE_Quit_Confirmation(onConfirm, AskRetry).Show();
        } else {
            PresetDialog.Create.GamePlay_Ask_For_Quit_Confirmation(onConfirm, AskRetry).Show();
        }
    }

    void ExtraWaveGiveUp() {
        PresetDialog.Create.GamePlay_ExtraWave_Failed(GiveUpRetry).Show();
    }

    /// <summary>
    /// Retries locally first, then tells ArenaManager about the retry.
    /// </summary>
    public void ArenaProceedRetry() {
        RestoreGameplay.SetAntiCheatingData();
        RetrySuccess();
        ArenaManager.GetInstance().GamePlay_Retry();
    }

    /// <summary>
    /// Anti-cheating data is set before the request. Multiplayer retries go through the server via
    /// MPGameLogic, others through Game.RetryCurrentFloor. Both call RetrySuccess on success and
    /// PromptPurchase on failure.
    /// </summary>
    public void ProceedRetry() {
        RestoreGameplay.SetAntiCheatingData();
        if (Game.runtimeData.isMultiPlay) {
            MPGameLogic.GetInstance().GameRetryAndReportToServer(RetrySuccess, PromptPurchase);
        } else {
            Game.RetryCurrentFloor(RetrySuccess, PromptPurchase);
        }
    }

    #endregion
}
