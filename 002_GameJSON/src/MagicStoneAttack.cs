/*
 * Launches a stone from its current screen spot toward the enemy's effect point in GUI camera
 * space, arcing over 0.4 seconds while it shrinks and spins. The position curve is the only one
 * that ends with Destory, so it alone removes the object.
 */
using UnityEngine;

public class MagicStoneAttack : GamePlayEffectBase
{
    public override void EffectInit()
    {
        Vector3 originPos = transform.position;
        // Pinning z to -5 makes the depth curve go from -5 to -2 whatever the starting depth was.
        originPos.z = -5;
        transform.position = originPos;

        float anitime = 0.4f;
        Vector3 targetPos = GUILib.cameraPosToGUICameraPos(_enemyInstance.effectPos);

        // With anitime at 0.4, the y curve peaks at targetPos.y + 0.4 at 0.3 s and lands on the
        // target at 0.4 s.
        AniLib.Position_AniCurve(transform, new Keyframe[] { new Keyframe(0, originPos.x), new Keyframe(anitime, targetPos.x) },
                                            new Keyframe[] { new Keyframe(0, originPos.y), new Keyframe(anitime * 0.75f, targetPos.y + anitime), new Keyframe(anitime, targetPos.y) },
                                            new Keyframe[] { new Keyframe(0, transform.position.z), new Keyframe(anitime, transform.position.z + 3f) })
                .CreateEnd(anitime, AniEndAction.Destory);

        AniLib.Scale_AniCurve(transform, new Keyframe[] { new Keyframe(0, 1.75f), new Keyframe(anitime, 1.20f) },
                                    new Keyframe[] { new Keyframe(0, 1.75f), new Keyframe(anitime, 1.20f) },
                                    new Keyframe[] { new Keyframe(0, 1.75f), new Keyframe(anitime, 1.20f) })
                 .CreateEnd(anitime, AniEndAction.None);

        float Org_x_Rotation = Mathf.Atan((originPos.x - targetPos.x * anitime * 0.75f) / (targetPos.y + anitime - originPos.y)) * Mathf.Rad2Deg;
        // Results beyond ±45 degrees are mirrored about 90 or -90, so 70 becomes 20 and -70
        // becomes -20.
        if (Org_x_Rotation > 45)
        {
            Org_x_Rotation = 90 - Org_x_Rotation;
        }
        else if (Org_x_Rotation < -45)
        {
            Org_x_Rotation = -90 - Org_x_Rotation;
        }

        float end_x_Rotation = Mathf.Atan((originPos.x - targetPos.x) / (targetPos.y - originPos.y)) * Mathf.Rad2Deg;
        if (end_x_Rotation > 45)
        {
            end_x_Rotation = 90 - Org_x_Rotation;
        }
        else if (end_x_Rotation < -45)
        {
            end_x_Rotation = -90 - Org_x_Rotation;
        }
        // Keys: the first curve goes 0, then 90 at 0.3 s, then 145 at 0.4 s. The second stays flat
        // at 0. The third goes from Org_x_Rotation to end_x_Rotation at 0.3 s.
        AniLib.Rotate_AniCurve(transform, new Keyframe[] { new Keyframe(0, 0), new Keyframe(anitime * 0.75f, 090), new Keyframe(anitime, 145) },
                                                new Keyframe[] { new Keyframe(0, 0), new Keyframe(anitime, 0) },
                                                new Keyframe[] { new Keyframe(0, Org_x_Rotation), new Keyframe(anitime * 0.75f, end_x_Rotation) }, WrapMode.Once)
                                      .CreateEnd(anitime, AniEndAction.None);
        transform.LookAt(GUILibObject.cameraPos);
        return;
    }
}
