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
    private bool _counted;

    protected override void _Activate() {
        if (!_isValidDelegate.Invoke()) {
            return;
        }

        Labyrinth.instance.preventMucusSkillInstantStop++;
        _counted = true;

    }

    protected override void _DeActivate() {
        // Decrements only when activation incremented, so the counter stays balanced if activation
        // returned early on an invalid check.
        if (!_counted) {
            return;
        }
        _counted = false;
        Labyrinth.instance.preventMucusSkillInstantStop--;
    }

    #endregion
    
}
