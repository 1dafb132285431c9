/*
 * Skill outcome that forwards activation and deactivation to one or more PassiveSkill2 objects,
 * passing the caster each time.
 */
using UnityEngine;

public class SO_PassiveSkill : SkillOutcome
{

    PassiveSkill2[] _passiveSkill;

    public SO_PassiveSkill(PassiveSkill2 passiveSkill)
    {
        // A null single skill leaves the array null, which both methods treat as nothing to do.
        if( passiveSkill != null)
        {
            _passiveSkill = new PassiveSkill2[1] ;
            _passiveSkill[0] = passiveSkill;
        }
    }

    public SO_PassiveSkill(PassiveSkill2[] passiveSkill)
    {
        _passiveSkill = passiveSkill;
    }

    protected override void _Activate()
    {
        if (_passiveSkill != null)
        {
            for (int i = 0; i < _passiveSkill.Length; ++i)
            {
                // Null entries are skipped, and _isValidDelegate is checked before each Activate
                // call; deactivation skips that check.
                if (_passiveSkill[i] != null && _isValidDelegate())
                {
                    _passiveSkill[i].Activate(_caster);
                }
            }
        }
    }
    protected override void _DeActivate()
    {
        if( _passiveSkill != null)
        {
            for (int i = 0; i < _passiveSkill.Length; ++i)
            {
                if (_passiveSkill[i] != null)
                {
                    _passiveSkill[i].DeActivate(_caster);
                }
            }
        }
    }

}
