/*
 * Stores an element and an increase amount. Activation only starts a coroutine that yields
 * CoroutineControl.wait0 once, and deactivation has nothing to undo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SO_GEmDropChanceUp : SkillOutcome {
    int _element;
    int _increaseTargetBy;

    public SO_GEmDropChanceUp(int element, int increaseTargetBy) {
        _element = element;
        _increaseTargetBy = increaseTargetBy;
    }

    protected override void _Activate() {
        CoroutineControl.instance.StartCoroutine(Activate2());
    }

    IEnumerator Activate2() {
        yield return CoroutineControl.wait0;
    }

    protected override void _DeActivate() {

    }
}
