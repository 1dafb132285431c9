/*
 * Chooses one of two skill ids at activation: _id1 if the SkillCondition holds, otherwise _id2. It
 * builds that skill with EnemyAttribute.SkillInit and passes activation, deactivation, save and
 * load on to it.
 */
using UnityEngine;

public class BossSkillSwitchInStart : NewEnemyAttribute
{
    private readonly int _id1;
    private readonly int _id2;
    private int _skillID;
    private readonly SkillCondition _switchCondition;
    private EnemyAttribute _enemyAttribute;

    public BossSkillSwitchInStart(int id1, int id2, SkillCondition switchCondition)
    {
        _id1 = id1;
        _id2 = id2;
        _switchCondition = switchCondition;
    }

    /// <summary>
    /// Returns 0 until _Activate has run.
    /// </summary>
    public int SkillID()
    {
        return _skillID;
    }

    protected override void _Activate()
    {
        // The condition is checked only once, at activation.
        if (_switchCondition.IsValid())
        {
            _skillID = _id1;
        }
        else
        {
            _skillID = _id2;
        }
        _enemyAttribute = EnemyAttribute.SkillInit(_skillID);
        _enemyAttribute.Activate(_enemyInstance);
    }

    protected override void _DeActivate()
    {
        var skipEnd = false;
        // The skipEnd value set by the inner skill is not used here.
        _enemyAttribute.DeActivate(ref skipEnd);
    }
    /// <summary>
    /// Save and Load need _Activate to have run first, because _enemyAttribute is set only there.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        _enemyAttribute.Save(saveArray, ref saveArrayCounter);
    }
    public override void Load(int[] saveArray)
    {
        _enemyAttribute.Load(saveArray);
    }
}
