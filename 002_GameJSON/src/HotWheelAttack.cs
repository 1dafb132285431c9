/*
 * Launches attack objects through the enemy area, keyed in local space after this object is
 * parented to the shared effect anchor. For one target it picks a random object and side and sends
 * it through the local origin at a third of aimFlyingTime, then out the far side. For all targets,
 * each object uses its own index as its side and passes a second waypoint at a quarter of the
 * flight. Launched objects disable themselves when their curve ends and are destroyed after
 * aimFlyingTime.
 */
using UnityEngine;

public class HotWheelAttack : GamePlayEffectBase {
    //single
    public bool isAllAttack = false;
    /// <summary>
    /// Must hold at least one object. In all-target mode, each index also reads inAllX, in2AllX and
    /// outAllX, which have two entries by default.
    /// </summary>
    public GameObject[] attackObject;
    /// <summary>
    /// Sign for each side; it multiplies the middle x tangents, so the curve bends the mirrored way
    /// for left and right.
    /// </summary>
    public float[] angles = { 1 , -1 };

    public float[] inX = { -10, 10 };
    public float[] outX = { -30, 30 };
    public float inZ = -20;
    public float outZ = 20;
    public float inY = 10.0f;
    public float outY = 20.0f;

    public float aimFlyingTime = 1.0f;
    public float rotateSpeed = 100.0f;
    public float inTangent = 10.0f;
    public float outTangent = 10.0f;

    //all
    public float[] inAllX = { -10, 10 };
    public float[] in2AllX = { 12, 12 };
    public float[] outAllX = { -30, 30 };
    public float inAllZ = -20;
    public float in2AllZ = -15;
    public float outAllZ = 20;
    public float inAllY = 10.0f;
    public float in2AllY = 20;
    public float outAllY = -10;


    // Use this for initialization
    public override void EffectInit()
    {
        // Reparenting comes first, then the world position and rotation are set. The object
        // therefore sits on the enemy point with the anchor's orientation.
        transform.parent = BriviriaParticleBank.instance.EffectPos_T;

        transform.position = _enemyInstance.effectPos;

        transform.eulerAngles = BriviriaParticleBank.instance.EffectPos_T.eulerAngles;

        if (!isAllAttack)
        {

            //アニメーションする。
            float rand = Random.Range(0.0f, 1.0f);
            // With int bounds the upper value is excluded, so lr is 0 or 1 and indexes the
            // two-entry side arrays.
            int lr = Random.Range(0, 2);
            Vector3 targetPosition = Vector3.zero;
            // For example, lr 0 and rand 0.5 give inVec (-10, 5, -20) and outVec (-30, 10, 20).
            Vector3 inVec = targetPosition + new Vector3(inX[lr], rand * inY, inZ);
            Vector3 outVec = targetPosition + new Vector3(outX[lr], rand * outY, outZ);


            //2.斧を設定
            int atk_rand = Random.Range(0, attackObject.Length);
            attackObject[atk_rand].SetActive(true);
            attackObject[atk_rand].transform.localPosition = inVec;
            attackObject[atk_rand].transform.LookAt(transform.parent.TransformPoint(targetPosition));


            // With default values the object starts at inVec at 0 s, crosses the origin at about
            // 0.33 s with the given tangents, and reaches outVec at 1 s.
            AniLib.LocalPosition_AniCurve(attackObject[atk_rand].transform, new Keyframe[] { new Keyframe(0, inVec.x), new Keyframe(aimFlyingTime / 3.0f, targetPosition.x, inTangent * angles[lr], outTangent * angles[lr]), new Keyframe(aimFlyingTime, outVec.x) },
                                            new Keyframe[] { new Keyframe(0, inVec.y), new Keyframe(aimFlyingTime / 3.0f, targetPosition.y, 5, 5), new Keyframe(aimFlyingTime, outVec.y) },
                                                new Keyframe[] { new Keyframe(0, inVec.z), new Keyframe(aimFlyingTime / 3.0f, targetPosition.z, 10, 10), new Keyframe(aimFlyingTime, outVec.z) })
                                              .CreateEnd(aimFlyingTime, AniEndAction.SelfDisable);


            Destroy(attackObject[atk_rand], aimFlyingTime);
        }
        else {

            for (int i = 0; i < attackObject.Length; i++)
            {
                float rand = Random.Range(0.0f, 1.0f);
                int lr = i;

                Bounds bnd = new Bounds();
                // If the battle zone has no enemies, no object is launched.
                if (Labyrinth.BattleZoneEnemy.Count > 0)
                {
                    // The bounds start from the first enemy's point with zero size and grow to
                    // cover the rest. Their center is the midpoint of the extremes, not an
                    // average.
                    for (int j = 0; j < Labyrinth.BattleZoneEnemy.Count; j++)
                    {
                        if (j == 0) bnd = new Bounds(Labyrinth.BattleZoneEnemy[j].effectPos, Vector3.zero);
                        else bnd.Encapsulate(Labyrinth.BattleZoneEnemy[j].effectPos);
                    }

                    Vector3 pos = transform.parent.InverseTransformPoint(bnd.center);

                    Vector3 targetPosition = Vector3.zero;
                    // Only the center's height is used: this object is lifted to the enemies'
                    // vertical middle, while x and z stay 0.
                    transform.localPosition = new Vector3(0, pos.y, 0);
                    Vector3 inVec = targetPosition + new Vector3(inAllX[lr], inAllY, inAllZ);
                    Vector3 in2Vec = targetPosition + new Vector3(in2AllX[lr], in2AllY, in2AllZ);
                    Vector3 outVec = targetPosition + new Vector3(outAllX[lr], outAllY, outAllZ);


                    //2.斧を設定
                    int atk_rand = i;
                    attackObject[atk_rand].SetActive(true);
                    attackObject[atk_rand].transform.localPosition = inVec;
                    attackObject[atk_rand].transform.LookAt(transform.parent.TransformPoint(in2Vec));


                    AniLib.LocalPosition_AniCurve(attackObject[atk_rand].transform, new Keyframe[] { new Keyframe(0, inVec.x), new Keyframe(aimFlyingTime / 4.0f, in2Vec.x), new Keyframe(aimFlyingTime, outVec.x) },
                                                    new Keyframe[] { new Keyframe(0, inVec.y), new Keyframe(aimFlyingTime / 4.0f, in2Vec.y), new Keyframe(aimFlyingTime, outVec.y) },
                                                        new Keyframe[] { new Keyframe(0, inVec.z), new Keyframe(aimFlyingTime / 4.0f, in2Vec.z), new Keyframe(aimFlyingTime, outVec.z) })
                                                      .CreateEnd(aimFlyingTime, AniEndAction.SelfDisable);


                    Destroy(attackObject[atk_rand], aimFlyingTime);
                
                }
            }
        }

    }
}
