/*
 * Flies a projectile from its current screen spot to the enemy's effect point over 0.3 seconds
 * along an arc, shrinking it and running rotation curves as it goes. The target is first mapped
 * into GUI camera space. Only the position curve ends with Destory, so that curve removes the
 * object; the scale and rotation curves end with no action.
 */
using UnityEngine;

public class HeartShootAttack : GamePlayEffectBase
{
    public override void EffectInit()
    {
        Vector3 originPos = transform.position;
        // Setting z to -5 before originPos is reused makes the depth curve run from -5 to -2.
        originPos.z = -5;
        transform.position = originPos;

        float anitime = 0.3f;
        Vector3 targetPos = GUILib.cameraPosToGUICameraPos(_enemyInstance.effectPos);

        // The y curve rises to targetPos.y + 0.3 at 75% of the flight and then drops onto
        // targetPos.y, which forms the arc.
        AniLib.Position_AniCurve(transform, new Keyframe[] { new Keyframe(0, originPos.x), new Keyframe(anitime, targetPos.x) },
                                            new Keyframe[] { new Keyframe(0, originPos.y), new Keyframe(anitime * 0.75f, targetPos.y + anitime), new Keyframe(anitime, targetPos.y) },
                                            new Keyframe[] { new Keyframe(0, transform.position.z), new Keyframe(anitime, transform.position.z + 3f) })
                .CreateEnd(anitime, AniEndAction.Destory);

        AniLib.Scale_AniCurve(transform, new Keyframe[] { new Keyframe(0, 1.75f), new Keyframe(anitime, 1.20f) },
                                    new Keyframe[] { new Keyframe(0, 1.75f), new Keyframe(anitime, 1.20f) },
                                    new Keyframe[] { new Keyframe(0, 1.75f), new Keyframe(anitime, 1.20f) })
                 .CreateEnd(anitime, AniEndAction.None);

        float Org_x_Rotation = Mathf.Atan((originPos.x - targetPos.x * anitime * 0.75f) / (targetPos.y + anitime - originPos.y)) * Mathf.Rad2Deg;
        // Angles past ±45 degrees are folded back, so 60 becomes 30 and -60 becomes -30.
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
        // The first curve turns from 0 to 90 degrees at 0.225 s and reaches 145 at 0.3 s. The
        // second stays at 0. The third goes from Org_x_Rotation to end_x_Rotation at 0.225 s, and
        // the curves play once.
        AniLib.Rotate_AniCurve(transform, new Keyframe[] { new Keyframe(0, 0), new Keyframe(anitime * 0.75f, 090), new Keyframe(anitime, 145) },
                                                new Keyframe[] { new Keyframe(0, 0), new Keyframe(anitime, 0) },
                                                new Keyframe[] { new Keyframe(0, Org_x_Rotation), new Keyframe(anitime * 0.75f, end_x_Rotation) }, WrapMode.Once)
                                      .CreateEnd(anitime, AniEndAction.None);
        transform.LookAt(GUILibObject.cameraPos);
        return;
    }
}
