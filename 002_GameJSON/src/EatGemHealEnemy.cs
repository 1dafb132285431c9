/// <summary>
/// Heals the owning enemy at the end of each whole round, based on how many gems of one element
/// were eaten during that round. EatComboFunc adds to the counts as combos are eaten. EndRound
/// turns them into a capped heal and then resets them to zero for the next round.
/// </summary>
public class EatGemHealEnemy : NewEnemyAttribute
{
    private float _lv1HealPercent;
    private float _lv2HealPercent;
    private float _maxPercent;
    private int _element;

    private int _lv1Count;
    private int _lv2Count;
    

    public EatGemHealEnemy(int element, float lv1HealPercent, float lv2HealPercent, float maxPercent )
    {
        _element = element;
        _lv1HealPercent = lv1HealPercent;
        _lv2HealPercent = lv2HealPercent;
        _maxPercent = maxPercent;
    }
    protected override void _Activate()
    {
        SkillInstance.endWholeRoundEvent += EndRound;
        SkillInstance.eatComboEvent += EatComboFunc;
    }

    protected override void _DeActivate()
    {
        SkillInstance.endWholeRoundEvent -= EndRound;
        SkillInstance.eatComboEvent -= EatComboFunc;
    }
    /// <summary>
    /// Only the first numEaten entries of eatenGem are inspected, and any gem level other than 1 is
    /// counted as level 2.
    /// </summary>
    private void EatComboFunc(int numEaten, int numEatenLv2, int element, UnityEngine.Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        for (int i = 0; i < numEaten; i++)
        {
            if (eatenGem[i].element == _element)
            {
                if (eatenGem[i].gemLv == 1)
                {
                    _lv1Count++;
                }
                else
                {
                    _lv2Count++;
                }
            }
        }

    }
    private void EndRound()
    {
        // For example, 3 level-1 gems at 0.02 and 1 level-2 gem at 0.05 give 0.11, which a 0.1
        // maximum caps to a heal of 10% of max HP.
        float healPercent = _lv1Count * _lv1HealPercent + _lv2Count * _lv2HealPercent;
        if (healPercent > _maxPercent)
        {
            healPercent = _maxPercent;
        }
        if (healPercent > 0)
        {
            _enemyInstance.Heal(healPercent * _enemyInstance.mData.mMaxHP);
        }

        _lv1Count = 0;
        _lv2Count = 0;
    }
}
