/*
 * Cuts active-skill cooldowns on random player monsters. At activation it collects the monsters
 * that match the element or race filter and have any positive cooldown, then picks up to _amount
 * distinct ones at random. For each pick, a coroutine flies a particle from a spot set by
 * _feverIndex to that monster. When the flight ends, the monster uses its passive skill and its
 * cooldown drops by _cdAmount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SO_ChargeSkillCD : SkillOutcome {

    int _amount;
    int _cdAmount;
    int[] _element;
    int[] _race;
    int _feverIndex;
    readonly UnityEngine.Object effectPrefab = Resources.Load("MiniGame/chargePlayerPS_Whilte");

    public SO_ChargeSkillCD(int amount, int cdAmount, int[] element, int[] race, int feverIndex) {
        _amount = amount;
        _cdAmount = cdAmount;
        _element = element;
        _race = race;
        _feverIndex = feverIndex;
    }

    protected override void _Activate() {
        List<PlayerMonsterInstance> pmiList = new List<PlayerMonsterInstance>();

        foreach (PlayerMonsterInstance p in Labyrinth.LevelPlayerMonster) {
            // Both filters null admits every monster; otherwise matching either list is enough.
            if ((_element == null && _race == null) || (_element != null && Array.IndexOf(_element, p.mData.mElement) != -1
                || (_race != null && Array.IndexOf(_race, p.mData.race) != -1))) {
                // The break adds a monster once, however many of its cooldowns are positive.
                for (int i = 0; i < p.mData.overrideActiveSkillCD.Length; ++i) {
                    if (p.mData.overrideActiveSkillCD[i] > 0) {
                        pmiList.Add(p);
                        break;
                    }
                }
            }
        }

        // A pick is removed from the list, so no monster is chosen twice; with _amount 3 and two
        // candidates, the loop stops after two picks.
        for (int i = 0; i < _amount; ++i) {
            if (pmiList.Count == 0) {
                break;
            }

            int targetIndex = RandLib.Range(0, pmiList.Count, 4);

            for (int j = 0; j < pmiList[targetIndex].mData.overrideActiveSkillCD.Length; ++j) {
                if (pmiList[targetIndex].mData.overrideActiveSkillCD[j] > 0) {
                    CoroutineControl.instance.StartCoroutine(CreateNewLineParticle(pmiList[targetIndex].myT.position + MiniGameHandler.miniGameCameraOffset, pmiList[targetIndex]));
                    break;
                }
            }

            pmiList.RemoveAt(targetIndex);
        }
    }

    IEnumerator CreateNewLineParticle(Vector3 finalPos, PlayerMonsterInstance pm = null) {

        // The start x moves 0.41642 per fever step: index 1 gives 1.576547, and index 3 gives
        // 2.409387.
        Vector3 pos = new Vector3(1.576547f + 0.41642f * (_feverIndex - 1), -10000.32f, MiniGame.ZLayer.backgroundUIEffect);
        
        GameObject go = (GameObject)GameObject.Instantiate(effectPrefab, pos, Quaternion.identity);
        Transform t = go.transform;

        // Over 0.6 seconds x and y curve to the target while z stays on the effect layer; on
        // finish the particles stop and the object is destroyed half a second later.
        AniLib.Self_AniCurve(
            (Vector3 v, ref bool isEnd) => {
                t.position = v;
            },
            new Keyframe[] { new Keyframe(0, pos.x), new Keyframe(0.6f, finalPos.x, 5, 0) },
            new Keyframe[] { new Keyframe(0, pos.y), new Keyframe(0.6f, finalPos.y, -5, 0) },
            new Keyframe[] { new Keyframe(0, pos.z), new Keyframe(0.6f, pos.z) })
        .CreateEnd(AniEndAction.DestoryThis,
            (Transform tt) => {
                go.GetComponent<ParticleSystem>().Stop();
                if (pm != null) {
                    pm.UsePassiveSkill();
                }
                GameObject.Destroy(go,0.5f);
            }
        );

        // The wait matches the 0.6-second curve, so the cooldown drops when the particle arrives.
        yield return new WaitForSeconds(0.6f);
        pm.ReduceCD(_cdAmount);
    }


    /// <summary>
    /// The effect happens once at activation, so there is nothing to undo.
    /// </summary>
    protected override void _DeActivate() {

    }
}
