/*
 * Shows the option's object and, after a 1.33-second wait, keeps the component enabled for about
 * 2.33 seconds. It draws nothing per drag, ends at once, and fades the music back in when
 * destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DrawCard_OptionPart_ThreeKingdom : DrawCard_OptionPart {



    bool isPlaying = false;

    bool isFirstTouch = true;


    float preval = 0;
    float max = -638;
    float rewardAlphaStartGlow = 0.4f;


    public override IEnumerator InitAnimation()
    {
        Debug.Log("[ThreeKingdom] InitAnimation");
        gameObject.SetActive(true);

        yield return new WaitForSeconds(1.3333333333333333f);

        enabled = true;
        Debug.Log("[ThreeKingdom] GameObject enabled");

        yield return new WaitForSeconds(2.3333333333333335f);

        enabled = false;
        Debug.Log("[ThreeKingdom] GameObject disabled");

    }

    /// <summary>
    /// Drag values are ignored.
    /// </summary>
    public override void UpdateAnimation(float val)
    {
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
        yield break;
    }

    void OnDestroy()
    {

        AudioController.bgm.FadeIn();
    }
}
