using UnityEngine;

/// <summary>
/// Counts as one active request to keep the slime skill from stopping at once; the counter allows
/// several sources to overlap.
/// </summary>
public class SO_PreventMucusSkillInstantStop : SkillOutcome {
    #region Main

    public SO_PreventMucusSkillInstantStop() {
    }

    #endregion

    #region state
    protected override void _Activate() {
        if (!_isValidDelegate.Invoke()) {
            return;
        }

        Labyrinth.instance.preventMucusSkillInstantStop++;

    }

    protected override void _DeActivate() {
        // Decrements unconditionally, so the counter may go below its start if activation returned
        // early on an invalid check.
        Labyrinth.instance.preventMucusSkillInstantStop--;
    }

    #endregion
    
}
