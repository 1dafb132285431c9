/*
 * Animates a spinning wheel with lights on a draw machine from the absolute drag value, capped at
 * 400. InitAnimation picks which lights to fade: all of them, with bigReward set, when
 * mLuckyDraw.drawMachineEffectType is 1, and otherwise a random count of at least 3. It then keeps
 * the component enabled for 2.33 seconds after a 1.33-second wait. UpdateAnimation darkens the
 * screen over the first 333.33 units, turns the wheel and fades the chosen lights one after
 * another. On a big reward it also grows and brightens a rotating light burst over the last 66.67
 * units. EndAnimation swells that burst further for one second, and ChangeLightEffect is the
 * method that clamps and applies the burst's alpha and scale.
 */
using System.Collections;
using UnityEngine;

public class DrawCard_OptionPart_India : DrawCard_OptionPart
{
    public GameObject WheelMovingCenter;
    public GameObject bigReward_effect;
    public GameObject edge;
    public tk2dSprite[] lighteffect;
    public tk2dSprite[] lights;
    public tk2dSprite darkScreen;

    // 대박능력 발동
    public bool bigReward = false;
    public float rotate = 0;

    // 초기 연출
    private int wheelRZ = 0;

    // 현재 회전값
    private float currentRotate;

    // lightEffect 회전력
    private float r;
    public float lightAlpha;
    public float lightScale;
    public float afterDarkRotate;

    private bool lightOn = false;
    private bool lightIn = false;

    /// <summary>
    /// Holds distinct light indices in random order; a light's position in this list decides when
    /// it fades.
    /// </summary>
    private int[] light_on_list;

    public Animation endAnimation;
    public float timeCount;
    public float scaleCheck;

    private bool isFirstTouch = true;

    /// <summary>
    /// rotateMax is divided by this value to mark where darkening ends: 400 / 1.2 = 333.33.
    /// </summary>
    private float darkScreenValue = 1.2f;
    private float rotateMax = 400f;
    private float darkColorForLight = 0.2f;
    private float lightInScale = 0.05f;
    private float lightScaleSize = 0.9f;

    /// <summary>
    /// Maximum light scale
    /// </summary>
    public float maxLightScaleSize = 1.5f;

    private bool isPlaying = false;

    public override IEnumerator InitAnimation()
    {
        edge.SetActive(true);

        if (mLuckyDraw.drawMachineEffectType == 1)
        {
            light_on_list = new int[lights.Length];
            bigReward = true;
        }
        else
        {
            // Unity's integer Random.Range excludes its upper bound, so the count runs from 3 to
            // lights.Length - 1.
            light_on_list = new int[Random.Range(3, lights.Length)];
        }

        int randomIndex = 0;

        // 400 - 333.33 = 66.67 is the span over which the big-reward burst ramps up.
        afterDarkRotate = rotateMax - (rotateMax / darkScreenValue);

        #region 점등 리스트 생성, 빼와서 만들기.
        // List<int>
        var total_list = new System.Collections.Generic.List<int>();
        for (int i = 0; i < lights.Length; i++)
        {
            total_list.Add(i);
        }

        // Each pick removes its index from the pool, so no light is listed twice.
        for (int i = 0; i < light_on_list.Length; i++)
        {
            randomIndex = Random.Range(0, total_list.Count);
            light_on_list[i] = total_list[randomIndex];

            total_list.RemoveAt(randomIndex);
        }
        #endregion

        Debug.Log("[India] InitAnimation");
        darkScreen.color = new Color(0, 0, 0, 0f);
        ChangeLightEffect(0f, 0.3f);
        gameObject.SetActive(true);
        yield return new WaitForSeconds(1.33333337f);
        enabled = true;
        Debug.Log("[India] GameObject enabled");
        yield return new WaitForSeconds(0.333333343f + 2);
        enabled = false;
        Debug.Log("[India] GameObject disabled");
        
        scaleCheck = Common.SCALE_TO_169_RATIO;
    }


    public override void UpdateAnimation(float val)
    {
        // r grows by 90 per second of frame time on each call, spinning the burst independently of
        // the drag.
        r += Time.deltaTime * 90f;
        // 빵빠레 Rotation 에 값을 넣어줌.
        bigReward_effect.transform.rotation = Quaternion.Euler(0f, 0f, r);

        // Only the distance dragged matters, not its direction.
        rotate = Mathf.Abs(val);

        if (rotate <= rotateMax / 2f)
        {
            if (bigReward)
            {
                lightOn = true;
            }
        }

        if (rotate >= rotateMax)
        {
            rotate = rotateMax;
        }

        if (rotate >= 0.0f && rotate <= rotateMax)
        {
            // Screen alpha rises linearly to darkAlpha at 333.33. For example, rotate 166.67 gives
            // 0.15, or 0.2 on a big reward.
            if (rotate <= rotateMax / darkScreenValue)
            {
                float _r = rotate;
                if (rotate >= rotateMax / darkScreenValue)
                {
                    _r = rotateMax / darkScreenValue;
                }
                float darkAlpha = 0.3f;

#region bigReward
                if (bigReward)
                {
                    darkAlpha = 0.4f;
                }
#endregion bigReward
                
                darkScreen.color = new Color(0f, 0f, 0f, darkAlpha * ( _r / (rotateMax / darkScreenValue))) ;
                ChangeLightEffect(0, 0.3f);
            }

            // 회전값의 추가 연산.
            if (currentRotate < rotate)
            {
                currentRotate += 180f * Time.deltaTime;
            }
            else
            {
                currentRotate = rotate;
            }
            // The wheel turns 0.6° per unit, reaching 240° at the 400 cap.
            WheelMovingCenter.transform.rotation = Quaternion.Euler(0f, 0f, wheelRZ + (rotate * 0.6f));

            float r2 = rotate * 3;
            float rotateMax2 = rotateMax * 3;

            // Division binds before the minus, so with 12 lights this is 1200 / 12 - 1 = 99.
            var rotateDegree = rotateMax2 / lights.Length - 1;

            for (int i = 0; i < light_on_list.Length; i++)
            {
                // Light i stays fully visible until r2 passes i * rotateDegree, then fades to 0
                // over the next rotateDegree. With 99 and rotate 50 (r2 = 150), light 0 is at 0,
                // light 1 is at about 0.48 and light 2 is still at 1.
                if (r2 > ((i * rotateDegree)))
                {
                    var alpha = (1f - ((r2 - (i * rotateDegree)) / rotateDegree));
                    if (alpha <= 0f)
                    {
                        alpha = 0f;
                    }
                    lights[light_on_list[i]].color = new Color(darkColorForLight, darkColorForLight, darkColorForLight, alpha);
                }
                else
                {
                    lights[light_on_list[i]].color = new Color(darkColorForLight, darkColorForLight, darkColorForLight, 1f);
                }
            }
        }

        if (bigReward)
        {
            // This runs after the darkening branch and overrides its ChangeLightEffect call. It
            // uses the uncapped drag: |val| 366.67 gives 0.5, and below 333.33 the result is
            // negative and is clamped to 0 inside ChangeLightEffect.
            float snow = ((Mathf.Abs(val) - (rotateMax / darkScreenValue))) / afterDarkRotate;

            ChangeLightEffect(snow, snow);
        }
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
        // lightScale has already been scaled by ChangeLightEffect and is scaled again inside it.
        // Passing limit false lets the burst pass maxLightScaleSize as up to 6 more is added over
        // the second.
        if (bigReward)
            iTween.ValueTo(WheelMovingCenter, iTween.Hash("from", 0f, "to", 1f, "time", 1f, "easetype", iTween.EaseType.linear,
                "onupdate", (System.Action<object>)((object newVal) =>
                {
                    ChangeLightEffect(1f, lightScale + ((float)newVal) * 6f, false);
                })));

        yield return new WaitForSeconds(1f);

        yield break;
    }


    private void OnDestroy()
    {
        // Fades the background music back in when this option part is destroyed.
        AudioController.bgm.FadeIn();
    }


    /// <summary>
    /// Clamps alpha to 0–0.6 and multiplies s by 0.9 times Common.SCALE_TO_169_RATIO. It then
    /// clamps s at 0 and, when limit is true, at maxLightScaleSize; with a ratio of 1, the default
    /// 0.3 becomes 0.27. The clamped values are stored in lightAlpha and lightScale.
    /// </summary>
    private void ChangeLightEffect(float a, float s = 0.3f, bool limit = true)
    {
        s *= lightScaleSize * Common.SCALE_TO_169_RATIO;

        if (a < 0)
        {
            a = 0f;
        }

        if (s < 0)
        {
            s = 0.0f;
        }

        if (a > 0.6f)
        {
            a = 0.6f;
        }

        if (s >= maxLightScaleSize && limit)
        {
            s = maxLightScaleSize;
        }

        for (int i = 0; i < lighteffect.Length; i++)
        {
            lighteffect[i].color = new Color( 1f, 1f, 1f, a );
        }

        bigReward_effect.transform.localScale = new Vector3(s, s, 0.0f);

        lightAlpha = a;
        lightScale = s;
    }
}
