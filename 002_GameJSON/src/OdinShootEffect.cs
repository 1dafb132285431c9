/*
 * Throws a weapon from beside the camera to the enemy's effect point in 0.3 seconds, shrinking it
 * from double size, with a speed line along its path. DelaySetUp waits briefly before it aims the
 * weapon and line and sets the particle look. End hides both when the curves finish. On low-end
 * devices the first speed line is turned off and the particle shader is swapped instead of tuned
 * per element.
 */
using UnityEngine;
using System.Collections;

public partial class OdinShootEffect : GamePlayEffectBase
{
    public Transform weapon_T;
    public GameObject sppedLine1_GO;
    public Renderer sppedLine1_R;
    public Renderer sppedLine2_R;
    public Shader eleShader;

    public override void EffectInit()
    {
        Vector3 targetPos = _enemyInstance.effectPos;
        // The start point is the camera position shifted along world x by (x - 2) * 0.75 of the
        // player monster's x, which is 1.5 at x 4, and moved 0.5 down.
        Vector3 originPos = LabyrinthCamera.myT.position + new Vector3((-2 + _playerMonsterInstance.myT.position.x) * 0.75f, -0.5f, 0);
        if (Native.SystemInformation.IsLowEndDevice)
        {
            sppedLine1_GO.SetActive(false);
        }
        float anitime = 0.3f;
        AniLib.Position_AniCurve(weapon_T, new Keyframe[] { new Keyframe(0, originPos.x), new Keyframe(anitime, targetPos.x) },
                                            new Keyframe[] { new Keyframe(0, originPos.y), new Keyframe(anitime, targetPos.y) },
                                            new Keyframe[] { new Keyframe(0, originPos.z), new Keyframe(anitime, targetPos.z) })
                .CreateEnd(anitime, AniEndAction.None, End);

        AniLib.Scale_AniCurve(weapon_T, new Keyframe[] { new Keyframe(0, 2f), new Keyframe(anitime, 1) },
                                         new Keyframe[] { new Keyframe(0, 2f), new Keyframe(anitime, 1) },
                                         new Keyframe[] { new Keyframe(0, 2f), new Keyframe(anitime, 1) })
                    .CreateEnd(anitime, AniEndAction.None, End);

        StartCoroutine(DelaySetUp());
    }

    void End(Transform t)
    {
        weapon_T.gameObject.SetActive(false);
        sppedLine1_GO.SetActive(false);
    }

    IEnumerator DelaySetUp()
    {
        // Waiting 0.001 s moves the rest of the setup to a frame after the one in which EffectInit
        // ran.
        yield return new WaitForSeconds(0.001f);
        weapon_T.LookAt(_enemyInstance.effectPos);
        // The line is first turned toward the enemy from the weapon's position, then moved onto
        // the enemy point. It is then nudged 0.1 along its own x: negative when the player
        // monster's x is above 1, positive otherwise.
        sppedLine1_GO.transform.position = weapon_T.transform.position;
        sppedLine1_GO.transform.LookAt(_enemyInstance.effectPos);
        sppedLine1_GO.transform.position = _enemyInstance.effectPos;
        if (_playerMonsterInstance.myT.position.x > 1.0f)
        {
            sppedLine1_GO.transform.Translate(-0.1f, 0, 0);
        }
        else
        {
            sppedLine1_GO.transform.Translate(0.1f, 0, 0);
        }
        weapon_T.gameObject.SetActive(true);
        if (!Native.SystemInformation.IsLowEndDevice)
        {
            // _Value per element: Fire 0, Water 0.4, Wind 0.7, Thunder 0.5, Physical and Undefined
            // 0.3. Other elements leave it unchanged. A ParticleSystem must exist among the
            // children.
            switch (_playerMonsterInstance.mData.mElement)
            {
                case Type.Attribute.Fire:
                    gameObject.GetComponentsInChildren<ParticleSystem>()[0].GetComponent<Renderer>().material.SetFloat("_Value", 0.0f);
                    break;
                case Type.Attribute.Water:
                    gameObject.GetComponentsInChildren<ParticleSystem>()[0].GetComponent<Renderer>().material.SetFloat("_Value", 0.4f);
                    break;
                case Type.Attribute.Wind:
                    gameObject.GetComponentsInChildren<ParticleSystem>()[0].GetComponent<Renderer>().material.SetFloat("_Value", 0.7f);
                    break;
                case Type.Attribute.Thunder:
                    gameObject.GetComponentsInChildren<ParticleSystem>()[0].GetComponent<Renderer>().material.SetFloat("_Value", 0.5f);
                    break;
                case Type.Attribute.Physical:
                case Type.Attribute.Undefined:
                    gameObject.GetComponentsInChildren<ParticleSystem>()[0].GetComponent<Renderer>().material.SetFloat("_Value", 0.3f);
                    break;
                default:
                    break;
            }
        }
        else
        {
            gameObject.GetComponentsInChildren<ParticleSystem>()[0].GetComponent<Renderer>().material.shader = eleShader;
        }

        yield return new WaitForSeconds(0.001f);
        // After a second short wait, the second speed line takes the first line's material.
        sppedLine2_R.material = sppedLine1_R.material;
    }
    
}
