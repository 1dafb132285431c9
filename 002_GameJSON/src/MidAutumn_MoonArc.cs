/*
 * Animates three rabbit sprites along an arc, each with its own tap button. SetUp picks the
 * frames. SetPosition stores the resting spots that RabbitJump hops from. SetIsShow and
 * SetCollected record the flags that goneRabbit and the alpha methods read later. RabbitJump
 * drives up to three staggered hops from one iTween value on this object.
 */
using UnityEngine;
using System;
public class MidAutumn_MoonArc : MonoBehaviour {

    public tk2dSprite rabbit1_sprite;
    public tk2dSprite rabbit2_sprite;
    public tk2dSprite rabbit3_sprite;
    public Button rabbit1_btn;
    public Button rabbit2_btn;
    public Button rabbit3_btn;
    
     /// <summary>
     /// Collection flags from SetCollected. They cap a rabbit's alpha at 0.6 in both alpha methods.
     /// </summary>
     bool rabbit1_collected;
     bool rabbit2_collected;
     bool rabbit3_collected;

     /// <summary>
     /// Visibility from SetIsShow, kept so goneRabbit can restore exactly the rabbits that were
     /// shown.
     /// </summary>
     bool rabbit1_show;
     bool rabbit2_show;
     bool rabbit3_show;
     Vector3 rabbit1_pos;
     Vector3 rabbit2_pos;
     Vector3 rabbit3_pos;
    public void SetUp(tk2dSpriteCollectionData r1_data, string r1_name, 
                      tk2dSpriteCollectionData r2_data, string r2_name, 
                      tk2dSpriteCollectionData r3_data, string r3_name) {
        rabbit1_sprite.SetSprite(r1_data, r1_name);
        rabbit2_sprite.SetSprite(r2_data, r2_name);
        rabbit3_sprite.SetSprite(r3_data, r3_name);
    }
    public void SetPosition(Vector3 r1_pos, Vector3 r2_pos, Vector3 r3_pos) {
        rabbit1_pos = r1_pos;
        rabbit2_pos = r2_pos;
        rabbit3_pos = r3_pos;

        // Each rabbit gets a fixed local z of 0, 2 or 1, which RabbitJump repeats; the z of the
        // arguments is ignored.
        rabbit1_sprite.transform.localPosition = new Vector3(r1_pos.x, r1_pos.y, 0);
        rabbit2_sprite.transform.localPosition = new Vector3(r2_pos.x, r2_pos.y, 2);
        rabbit3_sprite.transform.localPosition = new Vector3(r3_pos.x, r3_pos.y, 1);
    }
    public void SetIsShow(bool r1_show, bool r2_show, bool r3_show) {
        rabbit1_show = r1_show;
        rabbit2_show = r2_show;
        rabbit3_show = r3_show;
        rabbit1_sprite.gameObject.SetActive(r1_show);
        rabbit2_sprite.gameObject.SetActive(r2_show);
        rabbit3_sprite.gameObject.SetActive(r3_show);
    }
    public void SetCollected(bool r1_collect, bool r2_collect, bool r3_collect) {
        rabbit1_collected = r1_collect;
        rabbit2_collected = r2_collect;
        rabbit3_collected = r3_collect;
        rabbit1_sprite.color = new Color(1,1,1, r1_collect ? 1 : 0.6f);
        rabbit2_sprite.color = new Color(1,1,1, r2_collect ? 1 : 0.6f);
        rabbit3_sprite.color = new Color(1,1,1, r3_collect ? 1 : 0.6f);
    }
    public void SetOnTouch(Action r1_action, Action r2_action, Action r3_action) {
        rabbit1_btn.onTap = r1_action;
        rabbit2_btn.onTap = r2_action;
        rabbit3_btn.onTap = r3_action;
    }
    /// <summary>
    /// Stops any running jump, then plans start delays. Rabbit 2 waits 0.2 s if rabbit 1 jumps and
    /// another 0.2 s if rabbit 3 jumps and ran &gt; 0.5. Rabbit 3 waits 0.2 s only when rabbit 1
    /// jumps and ran &gt; 0.5.
    /// </summary>
    public void RabbitJump(bool r1_jump, bool r2_jump, bool r3_jump){
         iTween.Stop(this.gameObject);

         float totalTime = 0;
         float delay2 = 0;
         float delay3 = 0;

         // The tween lasts 1 + lapTime − 0.2 s. Example: all three jump with ran > 0.5 give delay2
         // 0.4, delay3 0.2 and lapTime 0.6, so the tween runs 1.4 s and rabbit 2 lands last.
         float lapTime = 0;
         float ran = UnityEngine.Random.Range(0f, 1f);
         if(r1_jump) {
            delay2 += 0.2f;
            if(ran > 0.5f) delay3 += 0.2f;
            lapTime += 0.2f;
         }
         if(r3_jump && ran > 0.5f) {
            delay2 += 0.2f;
            lapTime += 0.2f;
         }
         if(r2_jump) {
            lapTime += 0.2f;
         }
         if(r3_jump && lapTime == 0) {
            lapTime += 0.2f;
         }
        iTween.ValueTo ( this.gameObject, iTween.Hash("time", 1f + lapTime - 0.2f, "from", 0f , "to", 1f + lapTime - 0.2f,
            "onupdate", (System.Action<object>)((newVal) => {
                // The tween runs from 0 to its own duration, so the value is elapsed seconds. Each
                // progress is that time minus the rabbit's delay, clamped to 0..1.
                float rabbit1Progress = Mathf.Min(1, (float)newVal);
                float rabbit2Progress = Mathf.Min(1, Mathf.Max(0, (float)newVal - delay2));
                float rabbit3Progress = Mathf.Min(1, Mathf.Max(0, (float)newVal - delay3));
                if(r1_jump) {
                    // Progress 0 to 0.2 squashes the rabbit (2% wider, 3% shorter) and 0.2 to 0.4
                    // stretches it (2% narrower, 2% taller). Both curves return to 1 at their
                    // ends.
                    if(rabbit1Progress < 0.2f ){
                        rabbit1_sprite.transform.localScale = new Vector3( 1f + 0.02f * Mathf.Sin( (rabbit1Progress/0.2f) * Mathf.PI), 1f - 0.03f * Mathf.Sin( (rabbit1Progress/0.2f) * Mathf.PI), 0);
                    }else if(rabbit1Progress < 0.4f){
                        float r = rabbit1Progress - 0.2f;
                        rabbit1_sprite.transform.localScale = new Vector3( 1f - 0.02f * Mathf.Sin( (r/0.2f) * Mathf.PI), 1f + 0.02f * Mathf.Sin( (r/0.2f) * Mathf.PI), 0);
                    }
                    // From progress 0.1 the rabbit rises 10·(1 − cos 2πt), with t = (progress −
                    // 0.1)/0.9. That is one hop that peaks 20 units up at progress 0.55 and lands
                    // at 1.
                    if(rabbit1Progress > 0.1f) {
                        rabbit1_sprite.transform.localPosition = new Vector3(rabbit1_pos.x, rabbit1_pos.y + 10*( 1- Mathf.Cos( ((rabbit1Progress - 0.1f)/0.9f) * 2 * Mathf.PI)), 0);
                    }
                }
                if(r2_jump) {
                    if(rabbit2Progress < 0.2f ){
                        rabbit2_sprite.transform.localScale = new Vector3( 1f + 0.02f * Mathf.Sin( (rabbit2Progress/0.2f) * Mathf.PI), 1f - 0.03f * Mathf.Sin( (rabbit2Progress/0.2f) * Mathf.PI), 0);
                    }else if(rabbit2Progress < 0.4f){
                        float r = rabbit2Progress - 0.2f;
                        rabbit2_sprite.transform.localScale = new Vector3( 1f - 0.02f * Mathf.Sin( (r/0.2f) * Mathf.PI), 1f + 0.02f * Mathf.Sin( (r/0.2f) * Mathf.PI), 0);
                    }
                    if(rabbit2Progress > 0.1f) {
                        rabbit2_sprite.transform.localPosition = new Vector3(rabbit2_pos.x, rabbit2_pos.y + 10*( 1- Mathf.Cos( ((rabbit2Progress - 0.1f)/0.9f) * 2 * Mathf.PI)), 2);
                    }
                }

                if(r3_jump) {
                    if(rabbit3Progress < 0.2f ){
                        rabbit3_sprite.transform.localScale = new Vector3( 1f + 0.02f * Mathf.Sin( (rabbit3Progress/0.2f) * Mathf.PI), 1f - 0.03f * Mathf.Sin( (rabbit3Progress/0.2f) * Mathf.PI), 0);
                    }else if(rabbit3Progress < 0.4f){
                        float r = rabbit3Progress - 0.2f;
                        rabbit3_sprite.transform.localScale = new Vector3( 1f - 0.02f * Mathf.Sin( (r/0.2f) * Mathf.PI), 1f + 0.02f * Mathf.Sin( (r/0.2f) * Mathf.PI), 0);
                    }
                    if(rabbit3Progress > 0.1f) {
                        rabbit3_sprite.transform.localPosition = new Vector3(rabbit3_pos.x, rabbit3_pos.y + 10*( 1- Mathf.Cos( ((rabbit3Progress - 0.1f)/0.9f) * 2 * Mathf.PI)),0);
                    }
                }
             }))); 
    }
    /// <summary>
    /// Sets each alpha outright, with uncollected rabbits capped at 0.6.
    /// </summary>
    public void SetComponentAlpha(float alpha){
        if(!rabbit1_collected) {
            rabbit1_sprite.color = new Color(1, 1, 1, Mathf.Min(alpha, 0.6f));    
        } else {
            rabbit1_sprite.color = new Color(1, 1, 1, alpha);
        }

        if(!rabbit2_collected) {
            rabbit2_sprite.color = new Color(1, 1, 1, Mathf.Min(alpha, 0.6f));    
        } else {
            rabbit2_sprite.color = new Color(1, 1, 1, alpha);
        }

        if(!rabbit3_collected) {
            rabbit3_sprite.color = new Color(1, 1, 1, Mathf.Min(alpha, 0.6f));    
        } else {
            rabbit3_sprite.color = new Color(1, 1, 1, alpha);
        }
    }
    /// <summary>
    /// Never lowers a rabbit's current alpha, so a fade-in only brightens, e.g. a current 0.5 with
    /// alpha 0.3 stays 0.5.
    /// </summary>
    public void SetFadeInAlpha(float alpha){
        if(!rabbit1_collected) {
            rabbit1_sprite.color = new Color(1, 1, 1, Mathf.Max(rabbit1_sprite.color.a, Mathf.Min(alpha, 0.6f)));    
        } else {
            rabbit1_sprite.color = new Color(1, 1, 1, Mathf.Max(rabbit1_sprite.color.a, alpha));
        }

        if(!rabbit2_collected) {
            rabbit2_sprite.color = new Color(1, 1, 1, Mathf.Max(rabbit2_sprite.color.a, Mathf.Min(alpha, 0.6f)));    
        } else {
            rabbit2_sprite.color = new Color(1, 1, 1, Mathf.Max(rabbit2_sprite.color.a, alpha));
        }

        if(!rabbit3_collected) {
            rabbit3_sprite.color = new Color(1, 1, 1, Mathf.Max(rabbit3_sprite.color.a, Mathf.Min(alpha, 0.6f)));    
        } else {
            rabbit3_sprite.color = new Color(1, 1, 1, Mathf.Max(rabbit3_sprite.color.a, alpha));
        }
    }
    /// <summary>
    /// gone hides every rabbit. Clearing it shows only the rabbits whose SetIsShow flag was true.
    /// </summary>
    public void goneRabbit(bool gone){
         rabbit1_sprite.gameObject.SetActive(!gone && rabbit1_show);
         rabbit2_sprite.gameObject.SetActive(!gone && rabbit2_show);
         rabbit3_sprite.gameObject.SetActive(!gone && rabbit3_show);
    }


}
