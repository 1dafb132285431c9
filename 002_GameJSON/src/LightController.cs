/*
 * Makes each light pulse between transparent and opaque in a warm tint. Every light runs its own
 * iTween ping-pong with a random delay of 0 to 1 second and a random one-way time of 1 to 2
 * seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LightController : MonoBehaviour {


    public List<tk2dSprite> lightSprites;
    public List<GameObject> light_GO;
    List<int> randIntervals;
    float lightVal;
    iTween.EaseType easeType = iTween.EaseType.linear;

    // Use this for initialization
    void Start () {
        for (int i = 0; i < light_GO.Count; i++)
        {
            light_GO[i].SetActive(true);
            lightSprites[i].color = new Color(1f, 248f / 255f, 188f / 255f, 0);
            // A per-iteration copy, so each callback updates its own sprite. lightSprites must be
            // at least as long as light_GO.
            int j = i;

            iTween.ValueTo(light_GO[j], iTween.Hash(
                "delay", Random.Range(0f, 1f)
                , "from", 0f
                , "to", 1f
                , "time", Random.Range(1f, 2f)
                , "easetype", easeType
                , "looptype", iTween.LoopType.pingPong
                , "onupdate", (System.Action<object>)((newVal) =>
                {
                    lightVal = (float)newVal;
                    lightSprites[j].color = new Color(1f, 248f / 255f, 188f / 255f, lightVal);
                })));
        }
    }
    void onDestroy()
    {
        iTween.Stop();
    }
}
