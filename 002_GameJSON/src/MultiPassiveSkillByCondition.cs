/*
 * Composite passive skill that activates a set of child skills only if every condition passes at
 * activation. It forwards deactivation, reinitialisation, saving and loading to those children in
 * array order. _canActive records the activation outcome, so DeActivate only undoes children that
 * were activated.
 */
using OBDEZA;

public class MultiPassiveSkillByCondition : PassiveSkill2
{
    public PassiveSkill2[] _passiveSkillArray;

    SkillCondition[] _skillConditions;

    bool _canActive = true;

    public MultiPassiveSkillByCondition(SkillCondition[] skillConditions, PassiveSkill2[] passiveSkill,int activePriority =0)
    {        
        _passiveSkillArray = passiveSkill;
        _skillConditions = skillConditions;
        activatePSPriority = activePriority;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        // Stops at the first failing condition. With an empty condition array, all children
        // activate.
        foreach (SkillCondition c in _skillConditions)
        {
            if (!c.IsValid())
            {
                _canActive = false;
                return;
            }
        }
        _canActive = true;
        for (int i=0;i< _passiveSkillArray.Length; i++)
        {
            _passiveSkillArray[i].Activate(caster);
        }        
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        if (_canActive)
        {            
            for (int i = 0; i < _passiveSkillArray.Length; i++)
            {
                _passiveSkillArray[i].DeActivate(caster);
            }            
        }       
    }

    public override void ReInit()
    {
        for (int i = 0; i < _passiveSkillArray.Length; i++)
        {
            _passiveSkillArray[i].ReInit();
        }
    }

    /// <summary>
    /// Each child writes at the shared counter and advances it, so the slots depend on the order of
    /// the child array.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        for (int i = 0; i < _passiveSkillArray.Length; i++)
        {
            _passiveSkillArray[i].Save(saveArray, ref saveArrayCounter);
        }
    }

    public override void Load(int[] saveArray, ref int saveArrayCounter)
    {
        // A null save array skips loading for every child. Otherwise children read in the same
        // order Save wrote, so the array order must match between save and load.
        if (saveArray == null) return;

        for (int i = 0; i < _passiveSkillArray.Length; i++)
        {
            _passiveSkillArray[i].Load(saveArray, ref saveArrayCounter);
        }
    }
}
