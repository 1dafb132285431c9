/*
 * Turns four rings and an earth sprite from the drag value. For effect type 1 it also fades in a
 * jackpot background past a threshold and ends with a jackpot flash. UpdateAnimation records which
 * case ran in rarity, and EndAnimation reads it. Rarity 1 zeroes the rings, shows the jackpot
 * sprites and tweens two overlays to full alpha, while rarity 0 sets fixed resting angles.
 * OnDestroy stops the overlay tweens and fades the music back in.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrawCard_OptionPart_Zodiac_2017 : DrawCard_OptionPart
{
    public tk2dSprite jackpotBGSprite;
    public tk2dSprite jackpotEffectSprite;
    public Transform ringOneSprite;
    public Transform ringTwoSprite;
    public Transform ringThreeSprite;
    public Transform ringFourSprite;
    public Transform earthSprite;
    public tk2dSprite shadowOverlaySprite;
    public tk2dSprite lightOverlaySprite;

    /// <summary>
    /// Per-case limits, set on every UpdateAnimation call.
    /// </summary>
    private float ringOneMax;
    private float ringTwoMax;
    private float ringThreeMax;
    private float ringFourMax;

    /// <summary>
    /// Starting angles: with a zero drag each ring sits at its init value, with rings two and four
    /// negated.
    /// </summary>
    private float ringOneInit = 65;
    private float ringTwoInit = 31;
    private float ringThreeInit = 42;
    private float ringFourInit = 65;

    private float valShow = 0;
    /// <summary>
    /// Drag value at which valShow reaches 1; val is signed, so valShow keeps its sign.
    /// </summary>
    private float max = 617;

    private float earthSpin = 280;

    /// <summary>
    /// Set to 1 when the last UpdateAnimation ran the effect-type-1 case, otherwise 0. EndAnimation
    /// branches on it, so it stays 0 if UpdateAnimation never ran.
    /// </summary>
    private int rarity = 0;

    /// <summary>
    /// Drag magnitude past which the jackpot background starts to appear.
    /// </summary>
    private float jackpotLightLimit = 500;

    private float jackpotThreshold;

    private iTween.EaseType easeType = iTween.EaseType.spring;
    private float duration = 0.5f;

    private float shadowVal = 0;
    private float lightVal = 0;

    private float delay = 0;


    public override System.Collections.IEnumerator InitAnimation()
    {
        jackpotEffectSprite.color = new Color(1, 1, 1, 0);
        jackpotBGSprite.color = new Color(1, 1, 1, 0);
        yield break;
    }

    public override void UpdateAnimation(float val)
    {
        valShow = val / max;
        // The earth turns up to 280 degrees: val -617 gives -280.
        earthSprite.eulerAngles = new Vector3(0, 0, valShow * earthSpin);

        if (mLuckyDraw.drawMachineEffectType == 1)
        {
            rarity = 1;
            ringOneMax = 65;
            ringTwoMax = 31;
            ringThreeMax = 42;
            ringFourMax = 65;
            // Because each max equals its init, a negative drag brings each ring from its init
            // angle to 0. For example, val -308.5 puts ring one at 65 - 32.5 = 32.5 degrees, and
            // val -617 puts it at 0.
            ringOneSprite.eulerAngles = new Vector3(0, 0, Mathf.Clamp(ringOneInit + valShow * ringOneMax, 0, ringOneMax));
            ringTwoSprite.eulerAngles = new Vector3(0, 0, Mathf.Clamp(-ringTwoInit - valShow * ringTwoMax, -ringTwoMax, 0));
            ringThreeSprite.eulerAngles = new Vector3(0, 0, Mathf.Clamp(ringThreeInit + valShow * ringThreeMax, 0, ringThreeMax));
            ringFourSprite.eulerAngles = new Vector3(0, 0, Mathf.Clamp(-ringFourInit - valShow * ringFourMax, -ringFourMax, 0));

            // Only drags past -500 count: val -558.5 gives (-558.5 + 500) / 117 = -0.5.
            jackpotThreshold = val < -jackpotLightLimit ? (val + jackpotLightLimit) / (max - jackpotLightLimit) : 0f;

            // The magnitude is capped at 0.5, reached from val -558.5 on; EndAnimation later
            // raises the alpha to 0.8.
            jackpotBGSprite.color = new Color(1, 1, 1, Mathf.Clamp(Mathf.Abs(jackpotThreshold), 0, 0.5f));
        }
        else
        {
            rarity = 0;
            ringOneMax = 54.72f;
            ringTwoMax = 27.12f;
            ringThreeMax = 35.55f;
            ringFourMax = 54.72f;
            // At val -617, rings one, three and four land exactly on EndAnimation's resting
            // angles: 65 - 54.72 = 10.28, 42 - 35.55 = 6.45 and -65 + 54.72 = -10.28.
            ringOneSprite.eulerAngles = new Vector3(0, 0, Mathf.Clamp(ringOneInit + valShow * ringOneMax, -ringOneMax, ringOneInit));
            ringTwoSprite.eulerAngles = new Vector3(0, 0, Mathf.Clamp(-ringTwoInit - valShow * ringTwoMax, -ringTwoInit, ringTwoMax));
            ringThreeSprite.eulerAngles = new Vector3(0, 0, Mathf.Clamp(ringThreeInit + valShow * ringThreeMax, -ringThreeMax, ringThreeInit));
            ringFourSprite.eulerAngles = new Vector3(0, 0, Mathf.Clamp(-ringFourInit - valShow * ringFourMax, -ringFourInit, ringFourMax));
        }
    }

    public override System.Collections.IEnumerator EndAnimation()
    {
        if (rarity == 1)
        {
            ringOneSprite.eulerAngles = Vector3.zero;
            ringTwoSprite.eulerAngles = Vector3.zero;
            ringThreeSprite.eulerAngles = Vector3.zero;
            ringFourSprite.eulerAngles = Vector3.zero;
            jackpotEffectSprite.color = new Color(1, 1, 1, 1);
            jackpotBGSprite.color = new Color(1, 1, 1, 0.8f);
            // Both overlays fade from 0 to 1 over 0.5 seconds, and oncomplete sets the alpha to
            // exactly 1 once the tween ends.
            iTween.ValueTo(shadowOverlaySprite.gameObject, iTween.Hash("delay", delay, "from", 0f, "to", 1f, "time", duration, "easetype", easeType, "looptype", iTween.LoopType.none, "onupdate", (System.Action<object>)((newVal) =>
            {
                shadowVal = (float)newVal;
                shadowOverlaySprite.color = new Color(1, 1, 1, shadowVal);
            }), "oncomplete", (System.Action<object>)((newVal) =>
            {
                shadowOverlaySprite.color = new Color(1, 1, 1, 1);
            })));

            iTween.ValueTo(lightOverlaySprite.gameObject, iTween.Hash("delay", delay, "from", 0f, "to", 1f, "time", duration, "easetype", easeType, "looptype", iTween.LoopType.none, "onupdate", (System.Action<object>)((newVal) =>
            {
                lightVal = (float)newVal;
                lightOverlaySprite.color = new Color(1, 1, 1, lightVal);
            }), "oncomplete", (System.Action<object>)((newVal) =>
            {
                lightOverlaySprite.color = new Color(1, 1, 1, 1);
            })));
        }
        else
        {
            ringOneSprite.eulerAngles = new Vector3(0, 0, 10.28f);
            ringTwoSprite.eulerAngles = new Vector3(0, 0, -3.79f);
            ringThreeSprite.eulerAngles = new Vector3(0, 0, 6.45f);
            ringFourSprite.eulerAngles = new Vector3(0, 0, -10.28f);
        }
        yield break;
    }

    void OnDestroy()
    {
        AudioController.bgm.FadeIn();

        iTween.Stop(shadowOverlaySprite.gameObject);
        iTween.Stop(lightOverlaySprite.gameObject);
    }
}
