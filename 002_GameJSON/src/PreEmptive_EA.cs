/*
 * The shared base of pre-emptive enemy attributes, which lets a subclass's attack run once before
 * the player acts. _Activate hooks three SkillInstance events, adds an invisible full-screen GUI
 * button, and calls the CastOnActivateFunction and SecondActivate hooks. When the
 * enter-battle-zone event fires, the subclass's EnterBattleZoneFunction runs once the control mask
 * is off and the enemy has appeared. The HP-bar event runs it at once, or during a restore defers
 * it to Load. alreadyAttacked is saved and keeps the attack from repeating. Each subclass ends
 * with ReturnControlToPlayer, which sets the flag, saves and releases the blocker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class PreEmptive_EA : NewEnemyAttribute 
{
    /// <summary>
    /// 0 until the attack finishes and 1 afterwards; it is saved as the attribute's first value.
    /// </summary>
    protected int alreadyAttacked = 0;
    private GameObject blockGO;
    private bool enemyAppeared = false;
    /// <summary>
    /// Records that the HP-bar event arrived mid-restore, so Load runs the deferred call.
    /// </summary>
    private bool triedCallBeforeLoad = false;

    protected override void _Activate()
    {
        // When activated mid-battle, nothing is hooked and no blocker is added.
        if (Labyrinth.isDuringBattlePhase) return;

        SkillInstance.enterBattleZoneEvent += EnterBattleZoneFunc;
        SkillInstance.enemyAppearedEvent += EnemyAppearedFunc;
        SkillInstance.enemyChangedHPBarEvent += EnemyChangedHPBarFunc;
        CastOnActivateFunction();

        AddBlock();
        SecondActivate(_enemyInstance);
    }

    protected virtual void CastOnActivateFunction()
    { }

    protected virtual void SecondActivate(EnemyInstance enemyInstance)
    { }

    protected override void _DeActivate()
    {
        SkillInstance.enterBattleZoneEvent -= EnterBattleZoneFunc;
        SkillInstance.enemyAppearedEvent -= EnemyAppearedFunc;
        SkillInstance.enemyChangedHPBarEvent -= EnemyChangedHPBarFunc;

        Object.Destroy(blockGO);
        SecondDeActivate();
    }

    protected virtual void SecondDeActivate()
    { }

    #region CoreFunction
    protected abstract void EnterBattleZoneFunction();
    #endregion

    #region ProcessFunction
    protected void EnterBattleZoneFunc()
    {
        if (alreadyAttacked == 0)
            CoroutineControl.instance.StartCoroutine(CheckCanEnterBattleZone());
        else
            Object.Destroy(blockGO);

        // The handler removes itself, so only the first event counts.
        SkillInstance.enterBattleZoneEvent -= EnterBattleZoneFunc;
    }

    private void EnemyChangedHPBarFunc()
    {
        // During a restore alreadyAttacked may not be loaded yet, so the decision waits for Load.
        if (RestoreGameplay.isRestoring)
        {
            triedCallBeforeLoad = true;
            return;
        }

        if (alreadyAttacked == 0)
            EnterBattleZoneFunction();
        else
            Object.Destroy(blockGO);

        // Removes only the enter-battle-zone handler, so that path cannot start a second run. This
        // handler stays hooked until _DeActivate.
        SkillInstance.enterBattleZoneEvent -= EnterBattleZoneFunc;
    }

    private void EnemyAppearedFunc()
    {
        enemyAppeared = true;
        SkillInstance.enemyAppearedEvent -= EnemyAppearedFunc;
    }

    private IEnumerator CheckCanEnterBattleZone()
    {
        // Polls every 0.05 s until the control mask is disabled and the enemy-appeared event has
        // fired.
        while (GUILibObject.blockControlMaskC.enabled == true || !enemyAppeared)
        {
            yield return new WaitForSeconds(0.05f);
        }
        EnterBattleZoneFunction();
    }
    #endregion

    #region Save/Load
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Writes a count of 1 followed by the single value.
        saveArray[saveArrayCounter++] = 1; //saveAttributeNum
        saveArray[saveArrayCounter++] = alreadyAttacked;
    }

    public override void Load(int[] saveArray)
    {
        // A null array means no saved data: the attribute counts as not yet fired, and any
        // deferred HP-bar call runs now.
        if (saveArray == null)
        {
            alreadyAttacked = 0;
            if (triedCallBeforeLoad)
            {
                triedCallBeforeLoad = false;
                EnterBattleZoneFunction();
                SkillInstance.enterBattleZoneEvent -= EnterBattleZoneFunc;
            }
            return;
        }
        else
        {
            // Index 0 holds the value Save wrote after its count slot.
            alreadyAttacked = saveArray[0];

            if (triedCallBeforeLoad)
            {
                triedCallBeforeLoad = false;
                if (alreadyAttacked == 0)
                    EnterBattleZoneFunction();
                else
                    Object.Destroy(blockGO);

                SkillInstance.enterBattleZoneEvent -= EnterBattleZoneFunc;
            }
        }
    }
    #endregion

    #region Other
    private void AddBlock()
    {
        GUILibObject.currentGUILayer = 10;
        // The button spans -0.05 to 1.05 on both axes on GUI layer 10. Its renderer is removed, so
        // it draws nothing but stays in place until destroyed.
        GUILib.addButton(-0.05f, -0.05f, 1.1f, 1.1f);
        blockGO = GUILibObject.tmpGO;
        Object.Destroy(blockGO.GetComponent<Renderer>());
    }

    protected void ReturnControlToPlayer()
    {
        // The flag is set before saving, so the saved state records that the attack is done.
        alreadyAttacked = 1;
        RestoreGameplay.SaveGame(false);
        Object.Destroy(blockGO);
        Labyrinth.instance.preEmptiveStrikeEnemy.Remove(_enemyInstance);
    }
    #endregion
}
