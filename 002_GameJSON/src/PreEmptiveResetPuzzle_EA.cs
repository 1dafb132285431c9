/*
 * A pre-emptive attribute that reshuffles the puzzle board when its battle-zone trigger fires.
 * SecondActivate loads one rune prefab per element at activation time. RandomPuzzle later shows
 * the rune matching the enemy's element under the enemy, plays a sound, and seeds Random from
 * RestoreGameplay.randomSeed. It then calls Puzzle.ReInitElement2, choosing the call by _type, and
 * finally returns control to the player.
 */
using OBDEZA;
using System.Collections;
using UnityEngine;

public class PreEmptiveResetPuzzle_EA : PreEmptive_EA
{
    GameObject[] bossRune;
    /// <summary>
    /// Backing store for _type; every read and write goes through its Value.
    /// </summary>
    MIntParam _e_type = new MIntParam();

    private int _type
    {
        get { return _e_type.Value; }
        set { _e_type.Value = value; }
    }

    /// <summary>
    /// A type of 1 selects the three-argument reshuffle call; any other value uses the default
    /// call.
    /// </summary>
    public PreEmptiveResetPuzzle_EA(int type = 0)
    {
        _type = type;
    }

    protected override void SecondActivate(EnemyInstance enemyInstance)
    {
        enemyInstance.DisplayBossIcon(IconIndex.ICON096);
        // The array is indexed by element and filled here, so activation must run before
        // RandomPuzzle uses it. None and passion have no rune.
        bossRune = new GameObject[(int)Element.TypeNormal.MaxCount];
        bossRune[(int)Element.TypeNormal.None] = null;
        bossRune[(int)Element.TypeNormal.fire] = Resources.Load("BossResources/Boss rune 12") as GameObject;
        bossRune[(int)Element.TypeNormal.fresh] = Resources.Load("BossResources/Boss rune 13") as GameObject;
        bossRune[(int)Element.TypeNormal.forest] = Resources.Load("BossResources/Boss rune 14") as GameObject;
        bossRune[(int)Element.TypeNormal.light] = Resources.Load("BossResources/Boss rune 15") as GameObject;
        bossRune[(int)Element.TypeNormal.dark] = Resources.Load("BossResources/Boss rune 16") as GameObject;
        bossRune[(int)Element.TypeNormal.passion] = null;
    }

    #region CoreFunction
    protected override void EnterBattleZoneFunction()
    {
        CoroutineControl.instance.StartCoroutine(RandomPuzzle());
    }

    private IEnumerator RandomPuzzle()
    {
        GameObject effect = null;

        // Only five elements have a case. Any other element leaves effect null, which the null
        // checks below skip.
        switch (_enemyInstance.mData.mElement)
        {
            case (int)Element.TypeNormal.fresh:
                // The rune is placed half the enemy's height below its effect position, using the
                // rotation of BriviriaParticleBank's EffectPos_T.
                effect = Object.Instantiate(bossRune[(int)Element.TypeNormal.fresh], _enemyInstance.effectPos + new Vector3(0, -_enemyInstance.height / 2, 0), Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles));
                break;
            case (int)Element.TypeNormal.fire:
                effect = Object.Instantiate(bossRune[(int)Element.TypeNormal.fire], _enemyInstance.effectPos + new Vector3(0, -_enemyInstance.height / 2, 0), Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles));
                break;
            case (int)Element.TypeNormal.dark:
                effect = Object.Instantiate(bossRune[(int)Element.TypeNormal.dark], _enemyInstance.effectPos + new Vector3(0, -_enemyInstance.height / 2, 0), Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles));
                break;
            case (int)Element.TypeNormal.forest:
                effect = Object.Instantiate(bossRune[(int)Element.TypeNormal.forest], _enemyInstance.effectPos + new Vector3(0, -_enemyInstance.height / 2, 0), Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles));
                break;
            case (int)Element.TypeNormal.light:
                effect = Object.Instantiate(bossRune[(int)Element.TypeNormal.light], _enemyInstance.effectPos + new Vector3(0, -_enemyInstance.height / 2, 0), Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles));
                break;
        } 
        if (effect != null)
            effect.transform.Translate(0, 0, 0.25f);

        yield return new WaitForSeconds(0.6f);
        if (effect != null)
            Object.Destroy(effect, 3);
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement)); 
        // The reshuffle below draws from the seed stored in RestoreGameplay.
        Random.seed = RestoreGameplay.randomSeed;
        switch (_type)
        {
            case 1:
                Puzzle.instance.ReInitElement2(16, null, true);
                break;
            default:
                Puzzle.instance.ReInitElement2(16, null);
                break;
        }
        ReturnControlToPlayer();
    }
    #endregion
}
