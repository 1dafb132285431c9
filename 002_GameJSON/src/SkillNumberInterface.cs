/*
 * Holds a skill's tunable number. The V16_1_A version adds a row to the debug panel when
 * constructed and passes itself, so slider drags reach SetValue; Value returns the latest value.
 */
using UnityEngine;

public abstract class SkillNumberInterface
{
    public abstract float Value { get; }

    public abstract void SetValue(float valueFromConsole);

}

public class SkillNumberInterface_V16_1_A : SkillNumberInterface
{
    float _currentValue;
    public SkillNumberInterface_V16_1_A(string skillType, int id, float currentValue, float minValue = 1, float maxValue = 10)
    {
        // Needs the panel's static instance, which is set in the panel's Start.
        SRDebugger.UI.Controls.SRDebug_SkillConfig_V16_1_A.instance.AddSkillBlock(skillType, id, currentValue, minValue, maxValue, this);
        _currentValue = currentValue;
    }

    public override float Value { get { return _currentValue; } }

    public override void SetValue(float valueFromConsole)
    {
        _currentValue = valueFromConsole;

    }

}
