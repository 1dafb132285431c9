/*
 * Draws a lamp with up to three object sprites, a background with on and off frames, and an
 * additive glow over the background. SetUp records which objects are shown and collected, and it
 * lights the lamp only when all three are both shown and collected. SetComponentAlpha applies a
 * fade alpha and keeps uncollected objects at 0.4 or below. FadeComplete restores the background
 * and, on a lit lamp, starts the glow flicker.
 */
using UnityEngine;
using System;
public class MidAutumn_Lamp : MonoBehaviour {

    public tk2dSprite object1_sprite;
    public tk2dSprite object2_sprite;
    public tk2dSprite object3_sprite;
    public tk2dSprite bg_sprite;
    public tk2dSprite lamp_sprite;
    public tk2dSprite bg_sprite_Additive;
    public Material ExhitItemMat;
    public string bg_on;
    public string bg_off;
    public Button lamp_btn;

    /// <summary>
    /// Collection flags from SetUp, which SetComponentAlpha reads to keep uncollected objects
    /// dimmed.
    /// </summary>
    bool o1_collect = false;
    bool o2_collect = false;
    bool o3_collect = false;

    /// <summary>
    /// True only when the lamp is lit. It lowers the background by 0.2 during fades and enables the
    /// flicker in FadeComplete.
    /// </summary>
    bool shouldShave = false;

    public void SetUp(bool o1_show, bool o1_collect, bool o2_show, bool o2_collect, bool o3_show, bool o3_collect) {
        object1_sprite.gameObject.SetActive(o1_show);
        object2_sprite.gameObject.SetActive(o2_show);
        object3_sprite.gameObject.SetActive(o3_show);
        
        this.o1_collect = o1_collect;
        this.o2_collect = o2_collect;
        this.o3_collect = o3_collect;

        object1_sprite.color = new Color(1, 1, 1, o1_collect ? 1 : 0.4f);
        object2_sprite.color = new Color(1, 1, 1, o2_collect ? 1 : 0.4f);
        object3_sprite.color = new Color(1, 1, 1, o3_collect ? 1 : 0.4f);

        // A hidden object counts as missing, so the lamp stays off even when that object is
        // collected.
        if(o1_show && o1_collect && o2_show && o2_collect && o3_show && o3_collect) {
            bg_sprite.SetSprite(bg_on);
            bg_sprite_Additive.gameObject.SetActive(true);
            bg_sprite_Additive.GetComponent<Renderer>().material = ExhitItemMat;
            shouldShave = true;
        } else {
            bg_sprite_Additive.gameObject.SetActive(false);
            bg_sprite.SetSprite(bg_off);
            shouldShave = false;
        }
    }
    /// <summary>
    /// Stops earlier tweens so a repeated call restarts the sway. A value falls from 4 to 0 over 5
    /// s and is both amplitude and phase: r = value mod 2 − 1 gives one sine cycle per 2 units. At
    /// value 3.5, r = 0.5, so the lamp tilts 3·1·3.5 = 10.5°, and the swing damps to 0.
    /// </summary>
    public void Sway(float delay = 0) { 
        iTween.Stop(this.gameObject);
        iTween.ValueTo ( this.gameObject, iTween.Hash("delay", delay, "time", 5f, "from", 4f , "to", 0f, 
            "onupdate", (System.Action<object>)((newVal) => {
                 float r = (float)((float)newVal%2 - 1);
                 transform.localEulerAngles  = new Vector3 ( 0, 0, 3 * Mathf.Sin( r * Mathf.PI) * (float)newVal);
                 // Objects 1 and 3 swing half a cycle ahead of the lamp in world angles. They stay
                 // level while the value is still 3.5 or more.
                 if((float)newVal < 3.5f){
                    object1_sprite.transform.eulerAngles =  new Vector3 ( 0, 0, 2.5f * Mathf.Sin( (r+0.5f) * Mathf.PI) * (float)newVal);
                    object3_sprite.transform.eulerAngles =   new Vector3 ( 0, 0, 2.5f * Mathf.Sin( (r+0.5f) * Mathf.PI) * (float)newVal);
                 }else{
                    object1_sprite.transform.eulerAngles =  new Vector3 ( 0, 0, 0);
                    object3_sprite.transform.eulerAngles =   new Vector3 ( 0, 0, 0);
                 }
            })));
    }
    public void SetComponentAlpha(float alpha, bool isFadeOut){
        // A lit lamp's background sits 0.2 below alpha, floored at 0, e.g. alpha 0.5 gives 0.3.
        bg_sprite.color = new Color(1, 1, 1, shouldShave ? Math.Max(alpha - 0.2f, 0) : alpha);
        lamp_sprite.color = new Color(1, 1, 1, alpha);
        // Fading out stops the flicker, hides the glow and keeps the lamp frame at 0.5 + alpha,
        // capped at 1. Fading in sets the glow to a quarter of alpha, capped at 0.2.
        if(isFadeOut) {
            iTween.Stop(bg_sprite.gameObject);
            bg_sprite_Additive.gameObject.SetActive(false);
            lamp_sprite.color = new Color(1, 1, 1, Mathf.Min(1, 0.5f + alpha));
            
        }else {
            bg_sprite_Additive.color = new Color(1, 1, 1, Mathf.Min(alpha / 4, 0.2f));
            lamp_sprite.color = new Color(1, 1, 1, alpha);
        }


        if(!o1_collect) {
            object1_sprite.color = new Color(1, 1, 1, Mathf.Min(alpha, 0.4f));
        } else {
            object1_sprite.color = new Color(1, 1, 1, alpha);
        }

        if(!o2_collect) {
            object2_sprite.color = new Color(1, 1, 1, Mathf.Min(alpha, 0.4f));
        } else {
            object2_sprite.color = new Color(1, 1, 1, alpha);
        }

        if(!o3_collect) {
            object3_sprite.color = new Color(1, 1, 1, Mathf.Min(alpha, 0.4f));
        } else {
            object3_sprite.color = new Color(1, 1, 1, alpha);
        }


    }

    /// <summary>
    /// The flicker ping-pongs the glow between 0.2 and 0.3 alpha every 0.125 s after a random start
    /// delay of up to 0.2 s. It runs on the background object, where SetComponentAlpha's fade-out
    /// stops it.
    /// </summary>
    public void FadeComplete(){
        bg_sprite.color = new Color(1, 1, 1, 1);
        if(shouldShave) {
            iTween.Stop(bg_sprite.gameObject);
            iTween.ValueTo(bg_sprite.gameObject, iTween.Hash("delay", UnityEngine.Random.Range(0, 0.2f),
                                                       "time", 0.125f,
                                                       "from", 0.2f, 
                                                       "to", 0.3f, 
                                                       "looptype", iTween.LoopType.pingPong,
                                                       "onupdate", (System.Action<object>)((newVal) => {
                                                            bg_sprite_Additive.color = new Color(1,1,1,(float)newVal);
                                                       })));
        }
    }
    public void SetOnTap(Action onTap) {
        lamp_btn.onTap = onTap;
    }

}
