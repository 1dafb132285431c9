/*
 * When this boss makes a separate attack while any gem carries a bomb, every player monster's
 * skill state is reset. A coroutine blocks input, sends an effect ball from each monster toward
 * the boss, and plays a skill-cooldown effect group. It then ends all damage displays and resets
 * each monster's skill display and logic. The attack is held back by at least 2 seconds while this
 * plays.
 */
using UnityEngine;
using System.Collections;
using OBDEZA;
public class SO_LuciferBoss:SO_HaveErasedBombGemBoss{

    public SO_LuciferBoss()
    {
    }

    protected override void _Activate(){
        base._Activate ();
        if (bossSkill == null) { return; }
        SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
    }

    protected override void _DeActivate(){
        base._DeActivate ();
        SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;
    }

    private void SeparateEnemyAttackFunc (EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, 
                                          ref float additionalSeparateTimeAfterAttack, ref float overrideDamage, 
                                          ref float additionalSeparateTimeBeforeAttack)
    {
        if (enemyInstance != _enemyInstance)
            return;
        
        // Refreshes gemWithBombCounter first, so the check reads the current board.
        bossSkill.UpdateNumGemWithBomb ();
        if (bossSkill.gemWithBombCounter != 0) {
            CoroutineControl.instance.StartCoroutine (RemoveSkill ());
            // Only raises the delay. A longer value set by another handler is kept, and the
            // coroutine's waits total 0.5 + 0.55 + 0.6 = 1.65 seconds, within the 2-second
            // minimum.
            if (additionalSeparateTimeBeforeAttack < 2f)
                additionalSeparateTimeBeforeAttack = 2f;
        }
    }

    private IEnumerator RemoveSkill(){
        GUILibObject.blockControlMaskC.enabled = true;
        // Copies the list into an array before waiting, so all later steps act on the monsters
        // present when the skill fired.
        PlayerMonsterInstance [] toBeRestArray = Labyrinth.LevelPlayerMonster.ToArray ();
        yield return new WaitForSeconds (0.5f);

        // Any other state after the first wait stops the sequence. The input-blocking mask must be
        // disabled before leaving or control stays locked.
        if (RestoreGameplay.gameState == GameState.normal) {
            for (int i = 0; i < toBeRestArray.Length; i++) {
                MagicBall newMagicBall = ((GameObject)Instantiate (Resources.Load ("BossResources/RemoveAllPlayerSkillEABossEffect"))).AddComponent<MagicBall> ();

                // Even indices get side 2 and odd indices side 1, so the balls alternate between
                // the two sides.
                if (i % 2 == 0)
                    newMagicBall.leftOrRight = 2;
                else
                    newMagicBall.leftOrRight = 1;
                newMagicBall.bonusTime = 0.2f;

                newMagicBall.InitAttackPlayer (toBeRestArray [i].myT.position, GUILib.cameraPosToGUICameraPos (_enemyInstance.GetFace ().position),
                                               -1f, 1, _enemyInstance, true);
            }
        }
        else{
            GUILibObject.blockControlMaskC.enabled = false;
            yield break;
        }
        yield return new WaitForSeconds (0.55f);
        GameObject EffectGroup = (Instantiate (Resources.Load ("RemoveActiveSkillCD/RemoveActiveSkillCDEffectGroup"),
                                              new Vector3 (0, 20000, 0), Quaternion.identity) as GameObject);
        // One effect group receives an Init per monster with that monster's index, and the whole
        // group is destroyed after 1.75 seconds.
        for (int i = 0; i < toBeRestArray.Length; i++) {
            EffectGroup.GetComponent<RemoveActiveSkillCDGroupEffect> ().Init (toBeRestArray [i].myT.position + new Vector3 (0, 0, -1), i);
        }
        Destroy (EffectGroup, 1.75f);
        Labyrinth.playerDamageDisplayHandler.EndAllDamage ();

        yield return new WaitForSeconds (0.6f);

        // The reset runs only after the effects, and input is unblocked only after every monster
        // has been reset.
        for (int i = 0; i < toBeRestArray.Length; i++) {
            toBeRestArray [i].ResetSkillDisplay ();
            toBeRestArray [i].ResetSkillLogic ();
        }
        GUILibObject.blockControlMaskC.enabled = false;
    }
}
