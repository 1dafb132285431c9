public class AddAttackToMultiAttackAS_TS : PartySkill
{
    readonly float _attackRate;

    public AddAttackToMultiAttackAS_TS(float attackRate)
    {
        _attackRate = attackRate;
    }

    protected override void _Activate()
    {
        // Multiplies by _attackRate the multi-hit skill of the first valid monster that has one,
        // then stops at once, so at most one skill is boosted.
        PlayerMonsterInstance[] validMonsters = GetValidPlayerMonster(_cardIDs, true, true);
        for (int i = 0; i < validMonsters.Length; ++i)
        {
            for (int k = 0; k < validMonsters[i].overrideActiveSkills.Length; ++k)
            {
                if (validMonsters[i].overrideActiveSkills[k] is SingleMultipleDamageSkill)
                {
                    ((SingleMultipleDamageSkill)validMonsters[i].overrideActiveSkills[k]).multiplyAttackRate *= _attackRate;
                    return;
                }
                else if (validMonsters[i].overrideActiveSkills[k] is MultipleDamageSkill)
                {
                    ((MultipleDamageSkill)validMonsters[i].overrideActiveSkills[k]).multiplyAttackRate *= _attackRate;
                    return;
                }
            }
        }
    }
}
