/*
 * Makes a sprite glow on a draw machine by fading its alpha between 0 and 1. InitAnimation starts
 * an iTween value tween on the sprite's object that ping-pongs forever with easeInOutQuad, taking
 * two seconds each way, and returns at once. OnDestroy stops every tween on that object and fades
 * the background music back in; the other overrides do nothing.
 */
using System.Collections;
using UnityEngine;

public class DrawCard_OptionPart_RoundTableKnight : DrawCard_OptionPart
{
    public tk2dSprite onSprite;

    private iTween.EaseType easeType = iTween.EaseType.easeInOutQuad;
    private float duration = 2f;


    public override IEnumerator InitAnimation()
    {
        float delay = 0f;
        float from = 0f;
        float to = 1f;
        float value = 0f;

        iTween.ValueTo(onSprite.gameObject, iTween.Hash("delay", delay, "from", from, "to", to, "time", duration,
            "easetype", easeType,
            "looptype", iTween.LoopType.pingPong,
            "onupdate", (System.Action<object>)((object newVal) =>
            {
                // Only alpha changes; the sprite's current RGB is kept on every update.
                value = (float)newVal;
                onSprite.color = new Color (onSprite.color.r, onSprite.color.g, onSprite.color.b, value);
            })));

        yield break;
    }


    public override void UpdateAnimation(float val)
    {
        
    }


    public override IEnumerator EndAnimation()
    {
        yield break;
    }


    private void OnDestroy()
    {
        AudioController.bgm.FadeIn();

        iTween.Stop(onSprite.gameObject);
    }
}
