/*
 * Shows four animated word sprites on one road segment and replays them at random times. Init
 * places four copies of an animation rig under the segment, each at a random point from its own
 * list, attaches a quad cut from the shared atlas and starts StartPlay. StartPlay waits 0 to 20 s.
 * Each play then moves the sprite to a new random point, fades it in, schedules a fade-out 8 s
 * later and schedules RePlay 12 to 20 s later, which repeats the cycle. The chain ends once the
 * Animation component has been destroyed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TopTowerRoadParticle
{
    const float playSpeed = 0.5f;
    const int maxNumOfParticle = 5;
    /// <summary>
    /// Four slots, one for each row of particleStartPosition.
    /// </summary>
    Transform[] wordT = new Transform[4];
    Transform[] wordParentT = new Transform[4];
    Animation[] ani = new Animation[4];
    Animate_AlphaVertex[] aniFade = new Animate_AlphaVertex[4];
    /// <summary>
    /// Candidate local points for each slot (10, 3, 12 and 12 entries); only x and y are used, with
    /// Z fixed at -0.1568343.
    /// </summary>
    Vector3[][] particleStartPosition =
    {
        new Vector3[]
        {
            new Vector3(-43.23334f, 47.6177f, -2.085061f),
            new Vector3(32.90945f, 47.43021f, -2.085061f),
            new Vector3(-35.9191f, 31.30148f, -2.085062f),
            new Vector3(40.22367f, 31.30148f, -2.085062f),
            new Vector3(-55.61122f, 8.796211f, -2.085062f),
            new Vector3(-42.99622f, -34.23307f, -2.085063f),
            new Vector3(33.03502f, -34.23308f,-2.085063f),
            new Vector3(-35.6919f, -50.66782f, -2.085064f),
            new Vector3(40.33932f ,-50.66783f, -2.085064f),
            new Vector3(-55.61275f ,-72.74682f, -2.085065f)
        },
        new Vector3[]
        {
            new Vector3(-69.47739f, 66.8737f, -2.08506f),
            new Vector3(67.88094f, 75.56023f, -2.08506f),
			new Vector3(-69.47832f ,-14.60258f, -2.085063f)
        },
        new Vector3[]
        {
            new Vector3(28.2208f, -7.317709f, -2.085062f),
            new Vector3(-47.28236f, 74.48521f, -2.08506f),
            new Vector3(28.41039f, 74.48528f, -2.08506f),
            new Vector3(-53.16784f, 34.46418f, -2.085061f),
            new Vector3(-28.84127f, 22.10474f, -2.085062f),
            new Vector3(47.08123f, 22.10474f, -2.085062f),
            new Vector3(-47.47864f, -7.126389f, -2.085063f),
            new Vector3(60.0292f, -21.64391f, -2.085063f),
            new Vector3(-71.20465f, -35.22401f, -2.085064f),
            new Vector3(-52.94233f, -47.25045f, -2.085064f),
            new Vector3(-28.52666f, -59.54403f, -2.085064f),
            new Vector3(47.2734f, -59.32245f, -2.085064f)
        },
        new Vector3[]
        {
            new Vector3(40.94447f, 61.04826f, -2.085061f),
            new Vector3(-35.0177f, 61.23819f, -2.085061f),
            new Vector3(-57.61643f, 24.39657f, -2.085062f),
            new Vector3(-41.47451f, 16.23067f, -2.085062f),
            new Vector3(34.67754f, 16.23068f, -2.085062f),
            new Vector3(66.40309f, 8.383423f, -2.085062f),
            new Vector3(40.71036f ,-20.16408f, -2.085063f),
            new Vector3(-35.11887f ,-20.16409f, -2.085063f),
            new Vector3(-57.24319f ,-57.09748f, -2.085064f),
            new Vector3(-41.36363f ,-65.48335f, -2.085064f),
            new Vector3(34.74261f ,-64.97861f ,-2.085064f),
            new Vector3(65.94149f ,-73.08686f ,-2.085065f)
        }

    };
    /// <summary>
    /// Returns this so the caller can build and store it in one expression.
    /// </summary>
    public TopTowerRoadParticle Init(Material mat, Rect[] uvRect, Transform roadT, Transform aniParentT)
    {
        for (int i = 0; i < particleStartPosition.Length; i ++)
        {
            int r = UnityEngine.Random.Range(0, particleStartPosition[i].Length);
            wordParentT[i] = UnityEngine.Object.Instantiate(aniParentT) as Transform;
            wordParentT[i].parent = roadT;
            wordParentT[i].localPosition = new Vector3(particleStartPosition[i][r].x, particleStartPosition[i][r].y, -0.1568343f);
            var temp = wordParentT[i].GetComponentsInChildren<Transform>();
            // The first child below the rig root holds the Animation, and the word quad is
            // attached to it.
            Transform aniT = temp[1];
            ani[i] = aniT.GetComponent<Animation>();
            ani[i]["topOfTowerParticel"].speed = playSpeed;
            wordT[i] = CreateRect.Create(0.7f, 0.7f, mat, new Float4(uvRect[i].x, uvRect[i].y, uvRect[i].width, uvRect[i].height), 8).transform;
            wordT[i].parent = aniT;
            wordT[i].localPosition = Vector3.zero;
            aniFade[i] = wordT[i].gameObject.AddComponent<Animate_AlphaVertex>();
            // Starts invisible, so nothing shows until StartPlay fades it in.
            aniFade[i].SetAlpha(0);
            CoroutineControl.instance.StartCoroutine(StartPlay(i));
        }
		return this;
    }
    IEnumerator StartPlay(int index)
    {
        // The random first delay spreads out the four slots and the sets on other segments.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 20f));
        // Unity's null check is false once the Animation is destroyed, which ends the chain.
        if (ani[index] != null)
		{
            int r = UnityEngine.Random.Range(0, particleStartPosition[index].Length);
            wordParentT[index].localPosition = new Vector3(particleStartPosition[index][r].x, particleStartPosition[index][r].y, -0.1568343f);
			aniFade[index].FadeIn(0.1f);
			CoroutineControl.instance.StartCoroutine(FadeOut(index));
			ani[index].Play();	
			CoroutineControl.instance.StartCoroutine(RePlay(index));				
		}
    }
    IEnumerator RePlay(int index)
    {
        // The 12 s minimum is past the 8 s fade-out, so the fade-out is scheduled before the next
        // fade-in.
        yield return new WaitForSeconds(UnityEngine.Random.Range(12f, 20f));
        if (ani[index] != null)
		{
            int r = UnityEngine.Random.Range(0, particleStartPosition[index].Length);
            wordParentT[index].localPosition = new Vector3(particleStartPosition[index][r].x, particleStartPosition[index][r].y, -0.1568343f);
			aniFade[index].FadeIn(0.1f);
			CoroutineControl.instance.StartCoroutine(FadeOut(index));
			ani[index].Play();		
			CoroutineControl.instance.StartCoroutine(RePlay(index));		
		}		
    }
    /// <summary>
    /// Runs 8 s after a fade-in and skips if the fade component is already destroyed.
    /// </summary>
    IEnumerator FadeOut(int index)
    {
        yield return new WaitForSeconds(8);
		if (aniFade[index] != null)
		{
			aniFade[index].FadeOut(0.5f);
		}
    }
}
