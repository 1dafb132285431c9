/*
 * Drives the eye and flower sprites of a draw-machine option from a signed drag value, then plays
 * a closing effect. InitAnimation hides the eye. UpdateAnimation fades the eye in with the drag's
 * magnitude and turns the flower by the raw value. EndAnimation snaps both to their final look and
 * starts tweens, adding a quick eye flash when the lucky draw's effect type is 1. OnDestroy stops
 * the flower and eye tweens and fades the music back in.
 */
using UnityEngine;
using TOS;

public class DrawCard_OptionPart_Sengoku : DrawCard_OptionPart
{
    public tk2dSprite eyeSprite;
    public tk2dSprite eyeFlashSprite;
    public ParticleSystem leftParticle;
    public ParticleSystem rightParticle;

    public Transform flowerSprite;

    float valShow;
    /// <summary>
    /// Drag magnitude at which the eye reaches full alpha.
    /// </summary>
    float max = 613;

    public override System.Collections.IEnumerator InitAnimation()
    {
        eyeSprite.color = new Color(1, 1, 1, 0);
        yield break;
    }


    public override void UpdateAnimation(float val)
    {
        // Alpha grows linearly with the drag's size, whatever its sign: val -306.5 gives 306.5 /
        // 613 = 0.5. It is not clamped, so values past 613 give alpha above 1.
        valShow = Mathf.Abs(val) / max;
        eyeSprite.color = new Color(1, 1, 1, valShow);
        // The flower's angle in degrees equals val directly, so a drag of -90 turns it -90
        // degrees.
        flowerSprite.eulerAngles = new Vector3(0, 0, val);
    }

    public override System.Collections.IEnumerator EndAnimation()
    {

        iTween.EaseType easeType = iTween.EaseType.spring;

        float delay = 0;
        float valueFlower = 103;
        float valueEye = 1;
        float duration = 20;

        eyeSprite.color = new Color(1, 1, 1, 1);
        flowerSprite.eulerAngles = new Vector3(0, 0, 103);

        // From and to are both 103, so for its 20 seconds this tween keeps rewriting the flower's
        // angle as 103 degrees.
        iTween.ValueTo(flowerSprite.gameObject, iTween.Hash("delay", delay, "from", valueFlower, "to", valueFlower, "time", duration, "easetype", easeType, "looptype", iTween.LoopType.none, "onupdate", (System.Action<object>)((newVal) =>
        {
            valueFlower = (float)newVal;
            flowerSprite.eulerAngles = new Vector3(0, 0, valueFlower);
        })));

        iTween.ValueTo(eyeSprite.gameObject, iTween.Hash("delay", delay, "from", valueEye, "to", valueEye, "time", duration, "easetype", easeType, "looptype", iTween.LoopType.none, "onupdate", (System.Action<object>)((newVal) =>
        {
            valueEye = (float)newVal;
            eyeSprite.color = new Color(1, 1, 1, valueEye);
        })));

        // Effect type 1 adds a flash that fades the flash sprite from transparent to opaque in 0.1
        // seconds; other types leave it untouched.
        if (mLuckyDraw.drawMachineEffectType == 1)
        {
            eyeFlashSprite.gameObject.SetActive(true);

            eyeFlashSprite.color = new Color(1, 1, 1, 0);

            float val = 1;

            iTween.ValueTo(eyeFlashSprite.gameObject, iTween.Hash("delay", delay, "from", 0f, "to", val, "time", 0.1f, "easetype", easeType, "looptype", iTween.LoopType.none, "onupdate", (System.Action<object>)((newVal) =>
            {
                float value = (float)newVal;
                eyeFlashSprite.color = new Color(1, 1, 1, value);

            })));
        }

        yield break;
    }


    void OnDestroy()
    {
        AudioController.bgm.FadeIn();
        iTween.Stop(flowerSprite.gameObject);
        iTween.Stop(eyeSprite.gameObject);
    }
}
