/*
 * Plays a stick strike effect in two modes. For one target, EffectInit aims at the enemy's effect
 * point and moves the stick's parent on a half-second position curve. For all targets, it attaches
 * to the bank's effect anchor, gives every listed renderer one copy of effectMat and starts
 * AttackProcess. That coroutine runs the scale, move and rotate coroutines side by side and
 * freezes them after one second through the shared stopCoroutine flag. It then shows the burst and
 * enables Update, which fades the copied material. Monster id 1088 shows the level-two stick
 * instead of level one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class StickAttack : GamePlayEffectBase
{
    public bool isAllAttrack;
    bool isAbsolutePos;
    Vector3 absolutePos;
    public GameObject stickLv1_GO;
    public GameObject stickLv2_GO;
    public Animator animator;
    public Renderer[] effectRendererList;
    public Material effectMat;
    public GameObject brustEffect_GO;

    Transform stickParent;
    bool stopCoroutine;

    public override void EffectInit()
    {
        if (!isAllAttrack)
        {
            // Starts at the camera, takes the anchor's rotation, shifts sideways by (player x − 2)
            // × 0.75 in that rotated space (x 4 gives 1.5) and down 0.5, faces the enemy point,
            // then moves onto it so only the facing is kept.
            transform.position = LabyrinthCamera.myT.position;

            transform.eulerAngles = BriviriaParticleBank.instance.EffectPos_T.eulerAngles;
            transform.Translate((-2 + _playerMonsterInstance.myT.position.x) * 0.75f, -0.5f, 0);
            transform.LookAt(_enemyInstance.effectPos);
            transform.position = _enemyInstance.effectPos;

            stickParent = stickLv1_GO.transform.parent;
            // Starting at −15 matches the curve's first Y key, so the first frame does not jump.
            stickParent.localPosition = new Vector3(0, -15, 0);

            // Only the Y channel moves: −15 at 0 s, −3.5 at one third of a second, back to −15 at
            // 0.5 s, while X and Z stay at 0; CreateEnd gets the same 0.5 s length.
            AniLib.LocalPosition_AniCurve(stickParent, new Keyframe[]{
            new Keyframe(0,0,0,0),
            new Keyframe(0,0)},new Keyframe[]{
            new Keyframe(0,-15,0,0),
            new Keyframe(1f/3,-3.5f,0,0),
            new Keyframe(0.5f,-15,0,0)},new Keyframe[]{
            new Keyframe(0,0,0,0),
            new Keyframe(0,0)}).CreateEnd(0.5f, AniEndAction.DEINITIALIZED);
        }
        else
        {
            transform.parent = BriviriaParticleBank.instance.EffectPos_T;
            transform.localPosition = Vector3.zero;
            transform.localEulerAngles = Vector3.zero;
            // Copying the material keeps Update's alpha fade from changing the asset that other
            // objects share.
            effectMat = new Material(effectMat);
            foreach (var r in effectRendererList)
            {
                r.material = effectMat;
            }
            stickParent = stickLv1_GO.transform.parent;
            StartCoroutine(AttackProcess());
        }
        if (_playerMonsterInstance.mData.mData.monsterId != 1088)
        {
            stickLv1_GO.SetActive(true);
        }
        else
            stickLv2_GO.SetActive(true);
    }


    public IEnumerator AttackProcess()
    {
        // All three coroutines check stopCoroutine, and StickStopUpdate snaps scale 0.45, position
        // (0, 1.84, 0) and rotation 180 × 8 + 90 + 90 = 1620, the values each reaches when it
        // finishes on its own.
        StartCoroutine(StickScaleProcess());
        StartCoroutine(StickMoveProcess());
        StartCoroutine(StickRotateProcess());

        yield return new WaitForSeconds(1);
        StickStopUpdate();
        brustEffect_GO.SetActive(true);

        yield return new WaitForSeconds(1f / 6);
        // Alpha drops by 5 per second in Update, so an alpha of 1 clears in about 0.2 s, after
        // which Update disables itself.
        enabled = true;
    }


    public IEnumerator SingleAttackProcess()
    {
        StartCoroutine(StickMoveProcessForSingle());
        yield return new WaitForSeconds(0.5f);
        // Setting the flag ends StickMoveProcessForSingle on its next step, and the reset puts the
        // stick back at −15.
        stopCoroutine = true;
        stickParent.localPosition = new Vector3(0, -15, 0);
    }

    public void StickStopUpdate()
    {
        stopCoroutine = true;
        stickParent.localScale = new Vector3(0.45f, 0.45f, 0.45f);
        stickParent.localPosition = new Vector3(0, 1.84f, 0);
        stickParent.localEulerAngles = new Vector3(0, 0, 180 * 8 + 90 + 90);
    }

    public IEnumerator StickMoveProcessForSingle()
    {
        stickParent.localPosition = new Vector3(0, -15, 0);

        Vector3 v3Val = new Vector3(0, 11.5f, 0);
        // Each rising step adds 11.5 × 200/3 ≈ 767 to Y and each falling step subtracts 11.5 ×
        // 100/3 ≈ 383, waiting 0.005 s between steps.
        float speed = 200f / 3;
        while (stickParent.localPosition.y < -3.5f)
        {
            if (stopCoroutine) yield break;
            stickParent.localPosition += new Vector3(v3Val.x * speed, v3Val.y * speed, v3Val.z * speed);
            yield return new WaitForSeconds(0.005f);
        }
        v3Val = new Vector3(0, -11.5f, 0);
        speed = 100f / 3;
        while (stickParent.localPosition.y > -15f)
        {
            if (stopCoroutine) yield break;
            stickParent.localPosition += new Vector3(v3Val.x * speed, v3Val.y * speed, v3Val.z * speed);

            yield return new WaitForSeconds(0.005f);
        }
    }

    public IEnumerator StickScaleProcess()
    {
        stickParent.localScale = new Vector3(0.25f, 0.25f, 0.25f);
        yield return new WaitForSeconds(1f / 6);
        Vector3 v3Val = new Vector3(0.2f, 0.2f, 0.2f);
        // After a 1/6 s delay the scale grows 0.2 per second, so 0.25 to 0.45 takes about one
        // second; the last line sets exactly 0.45 whether the loop finished or was stopped.
        while (stickParent.localScale.x < 0.45f && !stopCoroutine)
        {
            stickParent.localScale += new Vector3(v3Val.x * Time.deltaTime, v3Val.y * Time.deltaTime, v3Val.z * Time.deltaTime);
            yield return new WaitForSeconds(Time.deltaTime);
        }

        stickParent.localScale = new Vector3(0.45f, 0.45f, 0.45f);
    }
    public IEnumerator StickMoveProcess()
    {
        // The first leg moves z +3.2 and y +10 per second from z −3.2 to −1.6, about 0.5 s,
        // reaching y ≈ 5. The second moves z +3.2 and y −6.32 per second to z 0, so y ends near 5
        // − 3.16 = 1.84, the value snapped at the end.
        stickParent.localPosition = new Vector3(0, 0, -3.2f);
        Vector3 v3Val = new Vector3(0, 5f, 1.6f);
        while (stickParent.localPosition.z < -1.6f && !stopCoroutine)
        {
            stickParent.localPosition += new Vector3(v3Val.x * Time.deltaTime * 2, v3Val.y * Time.deltaTime * 2, v3Val.z * Time.deltaTime * 2);
            yield return new WaitForSeconds(Time.deltaTime);
        }
        v3Val = new Vector3(0, -3.16f, 1.6f);
        while (stickParent.localPosition.z < 0f && !stopCoroutine)
        {
            stickParent.localPosition += new Vector3(v3Val.x * Time.deltaTime * 2, v3Val.y * Time.deltaTime * 2, v3Val.z * Time.deltaTime * 2);
            yield return new WaitForSeconds(Time.deltaTime);
        }
        stickParent.localPosition = new Vector3(0, 1.84f, 0);
    }
    public IEnumerator StickRotateProcess()
    {
        stickParent.localEulerAngles = Vector3.zero;
        float angle = 0;
        // Turns 1620 degrees per second, which is 4.5 turns in about one second, and then sets
        // exactly 1620.
        while (angle < 1620 && !stopCoroutine)
        {
            angle += 1620 * Time.deltaTime;
            stickParent.localEulerAngles = new Vector3(0, 0, angle);
            yield return new WaitForSeconds(Time.deltaTime);
        }
        stickParent.localEulerAngles = new Vector3(0, 0, 1620);
    }

    public void CameraAni()
    {
        LabyrinthCamera.parent.GetComponent<Animation>().Play();
    }
    void Update()
    {
        // All effect renderers share this material, so one subtraction fades them together;
        // disabling at zero stops further subtraction.
        effectMat.color -= new Color(0, 0, 0, Time.deltaTime * 5);
        if (effectMat.color.a <= 0)
            enabled = false;
    }
}
