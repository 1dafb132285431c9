/*
 * Pulses a tower's lit sprites one after another. Each sprite, started delayGap seconds after the
 * previous, gets an endless ping-pong tween of its alpha from 0 to 1 over animationDuration. Every
 * tween is stopped when the object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class WorldMap_Snow_TowerLight : MonoBehaviour
{

    public tk2dSprite baseSprite;
    public tk2dSprite[] litSprite;
    public float delayGap;
    public float animationDuration;

    void Start()
    {
        StartCoroutine(StartAnimation());
    }

    IEnumerator StartAnimation()
    {
        if (litSprite.Length > 0)
        {
            for (int i = 0; i < litSprite.Length; i++)
            {
                // A fresh copy per pass, so each update callback keeps its own sprite index.
                int index = i;
                ActualStartAnimation(index);
                yield return new WaitForSeconds(delayGap);
            }
        }
    }

    void ActualStartAnimation(int index)
    {
        float alpha = 0;
        // pingPong keeps the tween running back and forth until OnDestroy stops it.
        iTween.ValueTo(litSprite[index].gameObject, iTween.Hash("delay", 0.0f, "from", 0.0f, "to", 1.0f, "time", animationDuration, "easetype", iTween.EaseType.easeInOutQuart, "looptype", iTween.LoopType.pingPong, "onupdate", (Action<object>)((newVal) =>
        {
            alpha = (float)newVal;
            litSprite[index].color = new Color(litSprite[index].color.r, litSprite[index].color.g, litSprite[index].color.b, alpha);
        })));
    }

    void OnDestroy()
    {
        if (litSprite.Length > 0)
        {
            for (int i = 0; i < litSprite.Length; i++)
            {
                iTween.Stop(litSprite[i].gameObject);
            }
        }
    }
}
