/*
 * Raises the shared lv2GemComboFactor by a set amount while the outcome is active, and takes it
 * off again on deactivation. With useValidDelgate, the amount is added only if _isValidDelegate
 * passes at activation. _activated records whether it was added, so that deactivation subtracts
 * only what was added.
 */
using UnityEngine;

[AutoJSON]
public partial class SO_IncreaseLv2GemEffect : SkillOutcome
{
    OBDEZA.MFloatParam _e_increasePercent = new OBDEZA.MFloatParam();
    float _increasePercent { get { return _e_increasePercent.Value; } set { _e_increasePercent.Value = value; } }

    bool _useValidDelgate;
    bool _activated;

    public SO_IncreaseLv2GemEffect(float increasePercent, bool useValidDelgate = false)
    {
        _increasePercent = increasePercent;
        _useValidDelgate = useValidDelgate;
    }

    protected override void _Activate()
    {
        // Reset on every activation, so an activation that fails the check is not undone later.
        _activated = false;
        if (_useValidDelgate)
        {
            if (_isValidDelegate())
            {
                _activated = true;
                Labyrinth.protectedData.lv2GemComboFactor += _increasePercent;
            }
        }
        else
        {
            Labyrinth.protectedData.lv2GemComboFactor += _increasePercent;
            _activated = true;
        }
    }

    protected override void _DeActivate()
    {
        if (_activated)
        {
            Labyrinth.protectedData.lv2GemComboFactor -= _increasePercent;
        }
    }
}
