/*
 * When the owning enemy takes a hit that leaves it at 0.01 HP or less, plays a strike from the
 * enemy's face to the player's HP bar and then applies a player HP change of 1 minus the current
 * HP. The trigger fires at most once. The flags can skip the effect for active-skill damage or for
 * attacks that match AttackType.IsAttackType(4, ...). The visual sequence runs as a coroutine
 * started on CoroutineControl.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerHP1WhenBossDead : NewEnemyAttribute
{
    bool died = false;
    bool _willNotExplodeForActiveSkill;
    bool _willOnlyExplodeWhenActiveSkill;
    GameObject blockGO;

    public PlayerHP1WhenBossDead(bool willNotExplodeForActiveSkill = false, bool willOnlyExplodeWhenActiveSkill = false)
    {
        _willNotExplodeForActiveSkill = willNotExplodeForActiveSkill;
        _willOnlyExplodeWhenActiveSkill = willOnlyExplodeWhenActiveSkill;
    }

    protected override void _Activate()
    {
        _enemyInstance.DisplayBossIcon(IconIndex.ICON095);
        SkillInstance.getHurtDamageEvent += DieFunc;
    }

    protected override void _DeActivate()
    {
    }

    void DieFunc(PlayerMonsterInstance attacker, EnemyInstance enemyInstance, float damage, int element, int attackType)
    {
        if (enemyInstance != _enemyInstance)
        {
            return;
        }
        if (_enemyInstance.mData == null)
        {
            return;
        }
        // Example: 300 HP taking 299.995 damage leaves 0.005 and triggers; taking 299 leaves 1 and
        // does not.
        if (enemyInstance.mData.mCurrentHP - damage > 0.01f || died)
        {
            return;
        }
        // This is set before the skill-type checks, so a kill that those checks skip never retries
        // the effect.
        died = true;
        bool isActiveSklDamage = AttackType.IsActiveSkillDamage(attackType);
        if (isActiveSklDamage && _willNotExplodeForActiveSkill)
        {
            return;
        }
        if (AttackType.IsAttackType(4, attackType) && _willOnlyExplodeWhenActiveSkill)
        {
            return;
        }
        CoroutineControl.instance.StartCoroutine(DieEffect());
    }

    IEnumerator DieEffect()
    {
        // Raising these counters holds off round end and saving until the sequence lowers them
        // after the 0.55 s wait.
        if (Puzzle.duringPuzzleRound)
        {
            Labyrinth.blockEndWholeRoundCounter++;
        }
        RestoreGameplay.blockSave++;
        blockGO = SkillInstance.AddBlock();
        MagicBall mb = ((GameObject)Instantiate(Resources.Load("BossResources/RemoveAllPlayerSkillEABossEffect"))).AddComponent<MagicBall>();
        mb.bonusTime = 0.2f;
        mb.InitAttackPlayer(Labyrinth.oHPBarPos, GUILib.cameraPosToGUICameraPos(_enemyInstance.GetFace().position), - 1, 1, _enemyInstance, true);
        yield return new WaitForSeconds(0.55f);
        GameObject EffectGroup = Instantiate(Resources.Load("RemoveActiveSkillCD/RemoveActiveSkillCDEffectGroup"), new Vector3(0, 20000, 0), Quaternion.identity) as GameObject;
        EffectGroup.GetComponent<RemoveActiveSkillCDGroupEffect>().Init(Labyrinth.oHPBarPos + new Vector3(0, 0, -1), 0);
        Destroy(EffectGroup, 1.75f);
        if (Puzzle.duringPuzzleRound)
        {
            Labyrinth.blockEndWholeRoundCounter--;
        }
        RestoreGameplay.blockSave--;
        // The handler rewrites the next HP change to 1 minus the current HP and then unsubscribes
        // itself, so only this call is affected; for example, 3000 HP gives -2999.
        SkillInstance.alterPlayerHPEvent += AlterPlayerHPFuncFor1PlayerHP;
        Labyrinth.instance.MinusPlayerHP(-PlayerData.mCurrentHP + 1, false, false);
        yield return new WaitForSeconds(0.6f);
        // The block object from AddBlock stays up for 0.6 s after the HP change.
        Destroy(blockGO);
    }

    void AlterPlayerHPFuncFor1PlayerHP(ref float magnitude, bool forceHeal) {
        magnitude = -PlayerData.mCurrentHP + 1;
        SkillInstance.alterPlayerHPEvent -= AlterPlayerHPFuncFor1PlayerHP;
    }
}
