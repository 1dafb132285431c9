/*
 * Animates ivy and a rose on a draw machine. Before activating the object, InitAnimation shifts
 * ivy 1 and 3 left and ivy 0 and 2 right by 100 units. After a 1.33-second wait it tweens each
 * piece back to where it started and keeps the component enabled for the following 2.33 seconds.
 * UpdateAnimation maps the drag value to a growth percent on every ivy piece and jitters the rose
 * and main ivy while the value is changing. When mLuckyDraw.drawMachineEffectType is 1, it also
 * activates a flower-drop effect once the value passes -500. EndAnimation puts the rose and main
 * ivy back at their rest positions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DrawCard_OptionPart_FlowerSpirit : DrawCard_OptionPart
{
    public ParticleSystem firstTouchEffect_PS;
    public DrawCard_FlowerSpirit_IVY[] ivy;
    public tk2dSprite mainIvy;
    public tk2dSprite rose;

    public float ivyMagnitude;
    public float roseMagnitude;

    /// <summary>
    /// Makes the flower-drop effect activate only once per instance.
    /// </summary>
    private bool isFlowerDrop = false;
    private float _prevVal = 0;

    public override IEnumerator InitAnimation()
    {
        Debug.Log("[FLOWER] InitAnimation");

        ivy[1].transform.localPosition -= new Vector3(100, 0);
        ivy[3].transform.localPosition -= new Vector3(100, 0);
        ivy[0].transform.localPosition += new Vector3(100, 0);
        ivy[2].transform.localPosition += new Vector3(100, 0);

        gameObject.SetActive(true);
        yield return new WaitForSeconds(1.33333337f);

        // Each target adds back the 100-unit offset applied before activation, so every piece ends
        // at its original local position.
        iTween.MoveTo(ivy[1].gameObject, iTween.Hash(
            "position", ivy[1].transform.localPosition + new Vector3(100, 0),
			"easetype", "easeOutQuad", "islocal", true, "time", 1.33333337f));

        iTween.MoveTo(ivy[3].gameObject, iTween.Hash(
            "position", ivy[3].transform.localPosition + new Vector3(100, 0),
			"easetype", "easeOutQuad", "islocal", true, "time", 1.33333337f));

        iTween.MoveTo(ivy[0].gameObject, iTween.Hash(
            "position", ivy[0].transform.localPosition - new Vector3(100, 0),
			"easetype", "easeOutQuad", "islocal", true, "time", 1.33333337f));

        iTween.MoveTo(ivy[2].gameObject, iTween.Hash(
            "position", ivy[2].transform.localPosition - new Vector3(100, 0),
			"easetype", "easeOutQuad", "islocal", true, "time", 1.33333337f));

        enabled = true;
        Debug.Log("[FLOWER] GameObject enabled");
        yield return new WaitForSeconds(0.333333343f + 2);
        enabled = false;
        Debug.Log("[FLOWER] GameObject disabled");
    }


    public override void UpdateAnimation(float val)
    {
        // A change of more than 1 since the previous call counts as movement. Each such call picks
        // new random offsets within ±roseMagnitude and ±ivyMagnitude around the rest positions
        // that EndAnimation restores.
        if (Mathf.Abs(_prevVal - val) > 1f)
        {
            rose.transform.localPosition = new Vector3(Random.Range(-1f * roseMagnitude, roseMagnitude), Random.Range(-1f * roseMagnitude, roseMagnitude), -5f);
            mainIvy.transform.localPosition = new Vector3(Random.Range(-1f * ivyMagnitude, ivyMagnitude), -42f + Random.Range(-1f * ivyMagnitude, ivyMagnitude));
        }

        // Negative values grow the ivy: val -340.5 gives 0.5 and val -681 gives 1, while positive
        // values give negative percents.
        var percent = (val * -1f) / 681f;
        for (int i = 0; i < ivy.Length; i++)
        {
            ivy[i].percent = percent;
        }

        _prevVal = val;

        if (!isFlowerDrop && mLuckyDraw.drawMachineEffectType == 1)
        {
            if (val < -500)
            {
                isFlowerDrop = true;
                firstTouchEffect_PS.gameObject.SetActive(true);
            }
        }
    }


    public override void FirstTouch()
    {
        
    }


    public override IEnumerator EndAnimation()
    {
        // These are the same centres that the jitter in UpdateAnimation is applied around.
        rose.transform.localPosition = new Vector3(0, 0, -5f);
        mainIvy.transform.localPosition = new Vector3(0, -42f);
        yield break;
    }
}
