/*
 * Ties together every enemy carrying this attribute through a static list shared by all instances.
 * Each activated enemy is added to the list and gets cannotDie set; from the second enemy on, a
 * linking effect is placed between the last two and scaled to their distance. When a listed enemy
 * is about to attack and a partner is dead, the attack is cancelled and the partner revived after
 * a delay. A lethal hit that leaves only its target alive makes all enemies wait to die together.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class MustKillTogetherV2 : EnemyAttribute
{
    private EnemyInstance _enemyInstance;

    private GameObject effect_GO;

    private Vector3 effectPos;

    /// <summary>
    /// Both prefabs are loaded from Resources each time an instance is constructed.
    /// </summary>
    private GameObject rebornControlTwins_Preb = Resources.Load("RebornControlTwins") as GameObject;

    private GameObject rebornTwins_Preb = Resources.Load("ReborenTwins") as GameObject;

    /// <summary>
    /// Stays -1 for the first enemy, which skips the revive effect in _theFunction.
    /// </summary>
    private float distanceOfMontsers = -1f;

    /// <summary>
    /// Static, so every instance sees the same list; DeActivate and _ReInit replace it for all of
    /// them.
    /// </summary>
    private static List<EnemyInstance> _allEnemyInstance = new List<EnemyInstance>();

    public override void Activate(EnemyInstance enemyInstance)
    {
        enemyInstance.DisplayBossIcon(IconIndex.ICON088);
        enemyInstance.cannotDie = true;
        enemyInstance.tmpDieAlpha = 0.2f;
        _enemyInstance = enemyInstance;
        _allEnemyInstance.Add(_enemyInstance);

        if (_allEnemyInstance.Count != 1)
        {
            distanceOfMontsers = Vector3.Distance(_allEnemyInstance[_allEnemyInstance.Count - 2].effectPos, _allEnemyInstance[_allEnemyInstance.Count - 1].effectPos);


            effectPos = BriviriaParticleBank.instance.EffectPos_T.position + new Vector3(0, 2f, 0.1f);
            // X is midway between the last two enemies; y and z come from the effect anchor raised
            // by 2 and pushed by 0.1.
            effectPos = new Vector3((_allEnemyInstance[_allEnemyInstance.Count - 2].effectPos + _allEnemyInstance[_allEnemyInstance.Count - 1].effectPos).x / 2, effectPos.y, effectPos.z);

            effect_GO = Object.Instantiate(rebornControlTwins_Preb, effectPos, Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles)) as GameObject;
            effect_GO.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;

            // Uniform scale is the distance divided by the first renderer's height; for example,
            // distance 6 and height 3 give scale 2.
            effect_GO.transform.localScale = new Vector3(distanceOfMontsers / effect_GO.GetComponentsInChildren<Renderer>()[0].bounds.size.y, distanceOfMontsers / effect_GO.GetComponentsInChildren<Renderer>()[0].bounds.size.y, distanceOfMontsers / effect_GO.GetComponentsInChildren<Renderer>()[0].bounds.size.y);

        }

        SkillInstance.separateEnemyAttackEvent += _theFunction;
        SkillInstance.getHurtDamageEvent += _theFunction2;

        SkillInstance.reInitEvent += _ReInit;
        SkillInstance.endBattleZoneEvent += DeActivate;
        SkillInstance.exitGameplayEvent += DeActivate;
    }

    public override void DeActivate(ref bool skipEnd)
    {
        DeActivate();
    }

    public void DeActivate(EnemyInstance enemyInstance = null)
    {
        
        _allEnemyInstance = new List<EnemyInstance>();
        SkillInstance.separateEnemyAttackEvent -= _theFunction;
        SkillInstance.getHurtDamageEvent -= _theFunction2;
        SkillInstance.endBattleZoneEvent -= DeActivate;

        if (effect_GO != null)
        {
            effect_GO.GetComponent<RebornTwinControl>().destoryThis = true;
        }
    }

    private void _theFunction(EnemyInstance enemyInstance, ref bool canAttack, ref float additionalSeparateTime, ref float overrideDamage, ref float additionalTimeBeforeAttack)
    {
        if (_enemyInstance.mData == null)
        {
            DeActivate();
            return;
        }
        if (enemyInstance == _enemyInstance && !enemyInstance.isDead && !enemyInstance.waitingToDie && !enemyInstance.hided)
        {
            for (int i = 0; i < _allEnemyInstance.Count; i++)
            {
                if (_allEnemyInstance[i].isDead)
                {
                    if (distanceOfMontsers >= 0)
                    {
                        GameObject rebornEffect = Object.Instantiate(rebornTwins_Preb, effectPos, Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles)) as GameObject;
                        Renderer ifEffectMesh = rebornEffect.GetComponent<Renderer>();
                        rebornEffect.transform.localScale = new Vector3(distanceOfMontsers / ifEffectMesh.bounds.size.y, distanceOfMontsers / ifEffectMesh.bounds.size.y, distanceOfMontsers / ifEffectMesh.bounds.size.y);
                        Object.Destroy(rebornEffect, 3.2f);
                    }
                    
                    CoroutineControl.instance.StartCoroutine(MonsterReborn(_allEnemyInstance[i]));

                    canAttack = false;
                    
                }
            }
        }
    }

    private IEnumerator MonsterReborn(EnemyInstance enemyInstance)
    {
        // The counter is raised before the 2 s wait; after revival the ready round moves one later
        // and GUI buttons stay off for 2 more seconds.
        Labyrinth.blockEndWholeRoundCounter++;
        yield return new WaitForSeconds(2f);
        enemyInstance.RebirthFromTmpDie(true, false, false);
        enemyInstance.DisplayBossIcon(IconIndex.ICON088);
        enemyInstance.mData.mReadyRound++;
        enemyInstance.UpdateRoundDisplay();
        GUILibObject.DisableGUIButton();
        yield return new WaitForSeconds(2f);
        GUILibObject.EnableGUIButton();
    }

    private void _theFunction2(PlayerMonsterInstance attacker, EnemyInstance enemyInstance, float damage, int element, int attackType)
    {
        if (_enemyInstance.mData == null)
        {
            DeActivate();
            return;
        }
        // A hit counts as lethal when HP minus damage is at most 0.01 or it is an instant kill. If
        // CheckIfAllDeadExcept passes, ForceAllWaitToDie runs, and the die check starts after 1 s
        // unless the puzzle round has not yet reached its own die check.
        if (enemyInstance.mData.mCurrentHP - damage <= 0.01f || enemyInstance.isInstantKill)
        {


            if (Labyrinth.CheckIfAllDeadExcept(enemyInstance))
            {
                Labyrinth.ForceAllWaitToDie();

                if (Puzzle.duringPuzzleRoundBeforeCheckDie)
                {
                    return;
                }
                CoroutineControl.instance.StartCoroutine(Labyrinth.instance.checkIfHaveEnemyDieV2(1f));


            }
        }

    }

    private void _ReInit()
    {
        _allEnemyInstance = new List<EnemyInstance>();
    }
}
