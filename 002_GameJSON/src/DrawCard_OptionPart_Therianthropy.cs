/*
 * Animates gears, lights that move along closed paths, and a smoke effect for a draw-machine
 * option, all driven by a drag value. InitAnimation builds one seven-point path per light and
 * hides the lights. After a 1.33-second wait it keeps the component enabled for about 2.33
 * seconds, and only then sets ratioScale. UpdateAnimation scales the drag into moveVal, which sets
 * light alpha and, for a big reward, starts the smoke, while a running percentage moves each light
 * around its path. EndAnimation just waits one second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DrawCard_OptionPart_Therianthropy : DrawCard_OptionPart {



    bool isPlaying = false;

    bool isFirstTouch = true;

    /// <summary>
    /// Set when the lucky draw's effect type is 1; only then can UpdateAnimation turn on the smoke.
    /// </summary>
    public bool bigReward = false;


    public Transform[] gearSetTL;
    public Transform[] gearSetTR;
    public GameObject[] lights;
    public Vector2[] startPosition;
    public Vector2[] firstAngles;
    public Vector2[] secondAngles;
    public Vector2[] thirdAngles;
    private int firstAngle = 0;
    private int secondAngle = 0;
    private int thirdAngle = 0;
    private int backStart = 0;
    private bool check = false;

    public ParticleSystem smokePS;

    /// <summary>
    /// One path per light, added in light order so UpdateAnimation can index it by light index.
    /// </summary>
    List<Vector3[]> paths = new List<Vector3[]>();

    /// <summary>
    /// Position along each light's path, from 0 up to percentage_max.
    /// </summary>
    public float percentage = 0f;
    private float lightSpeed = 150;
    public float moveVal = 0;

    private int anim_color = 50;
    private int anim_move = 50;
    private int percentage_max = 300;
    public int bigRewardVal = 350;

    public float ratioScale = 0f;


    public override IEnumerator InitAnimation()
    {

        if (mLuckyDraw.drawMachineEffectType == 1)
        {
            bigReward = true;
        }


        // Path Initialization
        for (int i = 0; i < lights.Length; i++)
        {
            // Lights share points in pairs through i / 2, so the point arrays need at least half
            // as many entries as there are lights, rounded up.
            Vector3[] paths = new Vector3[7];

            paths[0] = startPosition[i / 2];
            lights[i].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);

            // Midpoints are added on the two legs that touch the start point, and the path ends
            // where it starts, so lights loop without a jump.
            paths[1] = iTween.PointOnPath(new Vector3[] { startPosition[i / 2], firstAngles[i / 2] }, 0.5f);
            paths[2] = firstAngles[i / 2];
            paths[3] = secondAngles[i / 2];
            paths[4] = thirdAngles[i / 2];
            paths[5] = iTween.PointOnPath(new Vector3[] { thirdAngles[i / 2], startPosition[i / 2] }, 0.5f);
            paths[6] = startPosition[i / 2];

            this.paths.Add(paths);
        }

        for (int i = 0; i < this.paths.Count; i++)
        {
            string s = "Paths[" + i + "]: ";
            for (int j = 0; j < this.paths[i].Length; j++)
            {
                s = s + "[" + this.paths[i][j].x + "," + this.paths[i][j].y + "] ";
            }
            Debug.Log(s);
        }

        // Awaken
        Debug.Log("[Therianthropy] InitAnimation");
        gameObject.SetActive(true);

        yield return new WaitForSeconds(1.3333333333333333f);

        enabled = true;
        Debug.Log("[Therianthropy] GameObject enabled");

        yield return new WaitForSeconds(2.3333333333333335f);

        enabled = false;
        Debug.Log("[Therianthropy] GameObject disabled");


        // ratioScale stays 0 until both waits finish, so any UpdateAnimation before then gives
        // moveVal 0: the lights stay invisible and no smoke plays.
        ratioScale = Common.SCALE_TO_169_RATIO;

    }

    public override void UpdateAnimation(float val)
    {
        moveVal = Mathf.Abs(val) * ratioScale;

        // Advances 150 units per second and wraps at 300, so one lap takes two seconds; at 290
        // with a 0.1-second frame it becomes 305 % 300 = 5.
        percentage = (percentage + lightSpeed * Time.deltaTime) % percentage_max;

        // Left Gear
        for (int i = 0; i < gearSetTL.Length; i++)
        {
            // Left gears alternate direction by index: index 0 turns by -val, index 1 by +val, and
            // so on.
            gearSetTL[i].transform.eulerAngles = new Vector3(0, 0, val * Mathf.Pow(-1, i + 1));
        }

        // Right Gear
        for (int i = 0; i < gearSetTR.Length; i++)
        {
            // Right gears mirror the left ones, so index 0 turns by +val.
            gearSetTR[i].transform.eulerAngles = new Vector3(0, 0, val * Mathf.Pow(-1, i));
        }

        // Light
        for (int i = 0; i < lights.Length; i++)
        {
            GameObject light = lights[i];

            // Alpha is moveVal / 50 capped at 1: moveVal 25 gives 0.5, and anything from 50 up
            // gives 1.
            lights[i].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, (moveVal / anim_color) > 1f ? 1f : (moveVal / anim_color));
            light.transform.localPosition = iTween.PointOnPath(paths[i], percentage / percentage_max);
        }

        // Smoke runs while a big reward is dragged to at least bigRewardVal after scaling, and
        // stops as soon as either condition fails.
        if (bigReward && moveVal >= bigRewardVal)
        {
            smokePS.gameObject.SetActive(true);
            smokePS.Play();
        }
        else
            smokePS.Stop();
    }



    public override void FirstTouch()
    {
        if (isFirstTouch)
        {
            isFirstTouch = false;
        }
    }



    public override IEnumerator EndAnimation()
    {
        yield return new WaitForSeconds(1.0f);
    }



    void OnDestroy()
    {
        AudioController.bgm.FadeIn();
    }
}
