/*
 * Fades in a big-reward sprite as the drag nears max, only when the lucky draw's effect type is 1,
 * and tweens it to full alpha at the end. The enable window in InitAnimation opens and closes on
 * fixed waits. OnDestroy stops the sprite's tween and fades the music back in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DrawCard_OptionPart_ThreeKingdomVol2 : DrawCard_OptionPart {



    bool isPlaying = false;

    bool isFirstTouch = true;


    float preval = 0;
    /// <summary>
    /// Negative, so a drag in the negative direction gives a positive ratio.
    /// </summary>
    float max = -638;
    float rewardAlphaStartGlow = 0.4f;
    public tk2dSprite bigReward_TS;


    public override IEnumerator InitAnimation()
    {
        if (mLuckyDraw.drawMachineEffectType == 1)
        {
            bigReward_TS.gameObject.SetActive(true);
            bigReward_TS.color = new Color(1, 1, 1, 0);
        }
        Debug.Log("[ThreeKingdomVol2] InitAnimation");
        gameObject.SetActive(true);

        yield return new WaitForSeconds(1.3333333333333333f);

        enabled = true;
        Debug.Log("[ThreeKingdomVol2] GameObject enabled");

        yield return new WaitForSeconds(2.3333333333333335f);

        enabled = false;
        Debug.Log("[ThreeKingdomVol2] GameObject disabled");

    }

    public override void UpdateAnimation(float val)
    {
        if (mLuckyDraw.drawMachineEffectType == 1)
        {
            // The ratio val / max is remapped so that 0.4 maps to 0 and 1 maps to 1. For example,
            // val -446.6 gives a ratio of 0.7 and an alpha of (0.7 - 0.4) / 0.6 = 0.5. Ratios at
            // or below 0.4, including those from any positive val, give 0.
            float valShow = (val / max - rewardAlphaStartGlow) <= (float)0 ? (float)0 : (val / max - rewardAlphaStartGlow) / (1 - rewardAlphaStartGlow);

            bigReward_TS.color = new Color(1, 1, 1, valShow);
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
        if (mLuckyDraw.drawMachineEffectType == 1)
        {
            // Starts from the alpha the drag left behind, so the sprite rises to 1 over 0.3
            // seconds without a jump.
            float fromVal = bigReward_TS.color.a;
            float time = 0.3f;
            iTween.ValueTo(bigReward_TS.gameObject, iTween.Hash("delay", 0f, "from", fromVal, "to", 1f, "time", time, "easetype", iTween.EaseType.spring, "looptype", iTween.LoopType.none, "onupdate", (System.Action<object>)((newVal) =>
            {
                bigReward_TS.color = new Color(1, 1, 1, (float)newVal);
            })));
        }

        yield break;
    }

    void OnDestroy()
    {
        iTween.Stop(bigReward_TS.gameObject);
        AudioController.bgm.FadeIn();
    }
}
