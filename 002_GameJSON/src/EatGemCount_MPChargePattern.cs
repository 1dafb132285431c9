/*
 * Counts gems of chosen elements eaten in combos and converts them into MP when the player
 * attacks. Activate resets the counters and hooks four events. EatComboFunc adds matching gems,
 * and FirstGemMoveDownFunc switches from the first-detect phase to the drop-combo phase. The
 * attack handlers convert the count and then reset it. Outside coop mode conversion runs on
 * performPlayerAttackEvent; in coop mode it runs after sync and uses team totals from
 * CoopModeController.
 */
using UnityEngine;


public class EatGemCount_MPChargePattern : MPChargePattern
{
    /// <summary>
    /// Gems needed per point of MP; the integer division in MPRecoverCalculation throws if this is
    /// zero.
    /// </summary>
    private readonly int _nOfGems;
    private readonly int[] _element;
    private readonly int _maxChargeMP;
    private readonly bool _countLv1;
    private readonly bool _countLv2;
    private readonly bool _countFirstDetect;
    private readonly bool _countDropCombo;

    /// <summary>
    /// The first-detect flag is true from Init until the first new gem moves down; the drop-combo
    /// flag is then true until the next reset.
    /// </summary>
    private bool _duringFirstDetect;
    private bool _duringDropCombo;
    private int _totalEatenGems;

    public EatGemCount_MPChargePattern(int nOfGems, int[] element, int maxChargeMP = 1, bool countLv1 = true,
        bool countLv2 = true, bool countFirstDetect = true, bool countDropCombo = true)
    {
        _nOfGems = nOfGems;
        _element = element;
        _maxChargeMP = maxChargeMP;
        _countLv1 = countLv1;
        _countLv2 = countLv2;
        _countFirstDetect = countFirstDetect;
        _countDropCombo = countDropCombo;
    }

    public override void Activate(PlayerMonsterInstance playerMonsterInstance)
    {
        base.Activate(playerMonsterInstance);
        Init();
        eatComboEvent += EatComboFunc;
        performPlayerAttackAfterSync1Event += PerformPlayerAttackSyncFunc;

        eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
        performPlayerAttackEvent += PerformPlayerAttackFunc;
    }

    private void Init()
    {
        _duringFirstDetect = true;
        _duringDropCombo = false;
        _totalEatenGems = 0;
    }

    private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem,
        ref float percent, ref float additonalPercentToMagnitude)
    {
        // A combo counts only during a phase this pattern is set to count; && binds tighter than
        // ||, so each flag pairs with its own phase.
        if (_countFirstDetect && _duringFirstDetect || _countDropCombo && _duringDropCombo)
        {
            for (int j = 0; j < numEaten; j++)
            {
                // A gem counts when its element is listed and its level is an allowed 1 or 2; gems
                // of any other level never count.
                if (_element.Contains(eatenGem[j].element))
                {
                    if (_countLv1 && eatenGem[j].gemLv == 1 || _countLv2 && eatenGem[j].gemLv == 2)
                    {
                        _totalEatenGems++;
                    }
                }
            }
        }
    }

    private void MPRecoverCalculation()
    {
        // Remainders are dropped: with 5 gems per MP and 12 eaten, 12/5 = 2, which the cap of 1
        // (the default _maxChargeMP) cuts to 1.
        var rawMPGet = _totalEatenGems/_nOfGems;
        if (Game.runtimeData.isCoopMode)
        {
            // In coop mode the local tally is replaced by the team's sum over the listed elements,
            // queried with flags derived from the count settings.
            _totalEatenGems = 0;
            foreach (var t in _element)
            {
                _totalEatenGems += CoopModeController.instance.GetPlayerGemAmount(_playerMonsterInstance._team, t,
                    !_countLv1 && _countLv2, _countFirstDetect && !_countDropCombo);
            }


            rawMPGet = _totalEatenGems/_nOfGems;
        }
        int actualMPCharge = Mathf.Min(rawMPGet, _maxChargeMP);

        // Nothing is charged when fewer than _nOfGems gems were counted.
        if (actualMPCharge > 0)
        {
            ChargePlayerMonsterMP(actualMPCharge);
        }
    }

    private void PerformPlayerAttackFunc()
    {
        if (Game.runtimeData.isCoopMode)
            {
            return;
        }
        MPRecoverCalculation();
        // Resetting after each attack makes every payout cover only the gems eaten since the
        // previous attack.
        Init();
    }

    private void PerformPlayerAttackSyncFunc()
    {
        if (!Game.runtimeData.isCoopMode)
        {
            return;
        }
        MPRecoverCalculation();
        Init();
    }

    private void FirstGemMoveDownFunc()
    {
        _duringFirstDetect = false;
        _duringDropCombo = true;
    }
}
