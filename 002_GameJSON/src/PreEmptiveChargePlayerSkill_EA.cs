/*
 * A pre-emptive attribute that, when its battle-zone trigger fires, plays a charge sequence and
 * then resets every targeted player monster's cooldown. DisplayEffect first shows a magic circle
 * under the enemy. It then shows one charge effect on each player, removes those effects, and only
 * after both 0.3 s pauses calls MakeCDZeroWithEffect on each player. ReturnControlToPlayer at the
 * end hands control back through the base class.
 */
using System.Collections;
using UnityEngine;

public class PreEmptiveChargePlayerSkill_EA : PreEmptive_EA
{
    /// <summary>
    /// Optional source of the players to charge. When it is null, DisplayEffect falls back to the
    /// level's player monsters.
    /// </summary>
    private readonly GetPlayersObj _getPlayerObj;              
    /// <summary>
    /// Both prefabs are loaded from Resources when the object is constructed, not when the effect
    /// plays.
    /// </summary>
    private GameObject chargeEffectPerfab = Resources.Load("ChargePlayerSkill_EA/ChargeEffect") as GameObject;
    private GameObject magicCyclePerfab = Resources.Load("ChargePlayerSkill_EA/MagicCycle") as GameObject;

    public PreEmptiveChargePlayerSkill_EA(GetPlayersObj getPlayerObj = null)
    {
        _getPlayerObj = getPlayerObj;
    }

    protected override void SecondActivate(EnemyInstance enemyInstance)
    {
        enemyInstance.DisplayBossIcon(IconIndex.ICON097);
    }

    #region CoreFunction
    protected override void EnterBattleZoneFunction()
    {
        CoroutineControl.instance.StartCoroutine(DisplayEffect());
    }

    private IEnumerator DisplayEffect()
    {
        // The player list is taken once at the start, so players added later in the sequence are
        // not charged.
        PlayerMonsterInstance[] availablePlayers;
        if (_getPlayerObj != null)
        {
            availablePlayers = _getPlayerObj.Value;
        }
        else
        {
            availablePlayers = Labyrinth.LevelPlayerMonster.ToArray();
        }

        GameObject go;
        go = Object.Instantiate(magicCyclePerfab, _enemyInstance.shadowGO.transform.position, Quaternion.identity);
        GameObject[] chargeEffect = new GameObject[6];

        // The offset is applied in local space, but the circle was spawned with identity rotation,
        // so it matches the world axes: 0.1 up and 0.6 along negative z.
        go.transform.Translate(0, 0.1f, -0.6f);
        // The circle is sized from the enemy's width and height portions.
        go.GetComponent<ChargeMagicCycle>().Iint(_enemyInstance.mData.widthPortion, _enemyInstance.mData.heightPortion);

        yield return CoroutineControl.wait1;

        for (int iii = 0; iii < availablePlayers.Length; iii++)
        {
            chargeEffect[iii] = Object.Instantiate(chargeEffectPerfab, availablePlayers[iii].myT.position, Quaternion.identity);
            chargeEffect[iii].transform.Translate(0, 0, -1);
            // Each charge effect is spawned at its player's position and initialised with that
            // player's element.
            chargeEffect[iii].GetComponent<ChargeEffectControl>().Init(availablePlayers[iii].mData.mElement);
        }

        yield return new WaitForSeconds(0.3f);

        for (int iii = 0; iii < availablePlayers.Length; iii++)
        {
            chargeEffect[iii].GetComponent<ChargeEffectControl>().DestroyEffect();
        }

        yield return new WaitForSeconds(0.3f);

        // Cooldowns are cleared only after the effects are gone and both 0.3 s pauses have passed.
        for (int iii = 0; iii < availablePlayers.Length; iii++)
        {
            availablePlayers[iii].MakeCDZeroWithEffect();
        }
        ReturnControlToPlayer();
    }
    #endregion
}
