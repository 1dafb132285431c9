/*
 * Animates the completed 2018 board: a fire effect, two alternating pairs of lights plus a slower
 * fifth light, and a mouth with staggered sleepy markers. Start launches looping iTween value
 * tweens whose update callbacks write sprite alpha or the mouth position, and OnDestroy stops
 * them. The mouth tween runs in cycles of sleepyMax seconds, counted in sleepyCount. Only in the
 * cycle where the count is 3 does the mouth move instead of the markers.
 */
using UnityEngine;

public class ExhibitExtra_XMas_2018Complete : MonoBehaviour
{
    public float moveTime;
    public int moveMouthX;
    public int moveMouthY;
    public int sleepyCount;
    public int sleepyMax;
    public ParticleSystem fire;
    public tk2dSprite[] lights;
    public GameObject mouth;
    public GameObject[] sleepy;
    public int moveMouth_point = 16;
    public int mouthMove_Max = 6;
    public int mouthMove_Time = 2;
    public int mouthStartX = -649;
    public int mouthStartY = -1727;
    public int mouthEndX = -651;
    public int mouthEndY = -1724;
    public int lightDuration_max = 2;
    public float[] lightDuration = new float[3];

    private void Start()
    {
        if (fire != null)
        {
            fire.Play();
        }


        // Fixed here, so inspector values for these two are overwritten.
        moveMouth_point = 16;
        sleepyMax = 4;

        // With the defaults this gives a mouth offset of (-2, 3).
        moveMouthX = mouthEndX - mouthStartX;
        moveMouthY = mouthEndY - mouthStartY;

        // The time uses integer division, so the default 2 gives 1 second and odd values round
        // down. Lights 0 and 2 rise while 1 and 3 fall, so the pairs alternate. The lights array
        // needs at least five entries.
        iTween.ValueTo(lights[0].gameObject, iTween.Hash("delay", 0f, "from", 0f, "to", 1f, "time", lightDuration_max/2, "easetype", iTween.EaseType.easeOutQuint, "looptype", iTween.LoopType.pingPong,
                "onupdate", (System.Action<System.Object>)(newVal =>
                {
                    float val = (float)newVal;
                    lights[0].color = new Color(1, 1, 1, val);
                    lights[2].color = new Color(1, 1, 1, val);
                })));
        iTween.ValueTo(lights[1].gameObject, iTween.Hash("delay", 0f, "from", 1f, "to", 0f, "time", lightDuration_max / 2, "easetype", iTween.EaseType.easeInQuint, "looptype", iTween.LoopType.pingPong,
                "onupdate", (System.Action<System.Object>)(newVal =>
                {
                    float val = (float)newVal;
                    lights[1].color = new Color(1, 1, 1, val);
                    lights[3].color = new Color(1, 1, 1, val);
                })));
        iTween.ValueTo(lights[4].gameObject, iTween.Hash("delay", 0f, "from", 0f, "to", 1f, "time", lightDuration_max, "easetype", iTween.EaseType.easeOutQuint, "looptype", iTween.LoopType.pingPong,
                "onupdate", (System.Action<System.Object>)(newVal =>
                {
                    float val = (float)newVal;
                    lights[4].color = new Color(1, 1, 1, val);
                })));
        iTween.ValueTo(mouth, iTween.Hash("delay", 0f, "from", 0f, "to", 6f, "time", sleepyMax, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop,
                "oncomplete", (System.Action<System.Object>)(newVal =>
                {
                    // Counts cycles 0 to 3 and puts the mouth back at its start, with z set to 0.
                    sleepyCount = (sleepyCount + 1) % sleepyMax;
                    mouth.transform.localPosition = new Vector3(mouthStartX, mouthStartY);
                }),
                "onupdate", (System.Action<System.Object>)(newVal =>
                {
                    float val = (float)newVal;
                    if (sleepyCount != 3)
                    {
                        for (int i = 0; i < sleepy.Length; i++)
                        {
                            // Marker i shows once the value reaches i and hides at i + 3, so the
                            // markers appear one value unit apart and vanish in the same order.
                            if (val >= i)
                            {
                                sleepy[i].SetActive(true);
                            }
                            if (val >= i + 3)
                            {
                                sleepy[i].SetActive(false);
                            }
                        }
                    }
                    else
                    {
                        if (val >= 2 && val <= 4)
                        {

                            // k is the position within the current unit. m rises from 0 to 1 and
                            // back to 0 over each unit, giving two open-close strokes between
                            // values 2 and 4. k = 0.25 gives m = 0.5, and k = 0.5 gives m = 1,
                            // putting the mouth at mouthEnd.
                            float k;

                            if (val <= 3)
                            {
                                k = val - 2;
                            }
                            else
                            {
                                k = val - 3;
                            }

                            float m = k > 0.5f ? (1 - (k - 0.5f) * 2) : k * 2;

                            float x = mouthStartX + m * moveMouthX;
                            float y = mouthStartY + m * moveMouthY;
                            mouth.transform.localPosition = new Vector3(x, y);
                        }
                    }
                })));
    }

    private void OnDestroy()
    {
        // Stop only the tweens this object started on its lights and mouth.
        foreach (tk2dSprite light in lights)
        {
            if (light != null)
            {
                iTween.Stop(light.gameObject);
            }
        }
        if (mouth != null)
        {
            iTween.Stop(mouth);
        }
    }
}
