/*
 * Rotates seven gear transforms from the drag value, each offset by 180 degrees. InitAnimation
 * opens an enable window on fixed waits, and EndAnimation ends at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DrawCard_OptionPart_Token : DrawCard_OptionPart
{



    bool isPlaying = false;

    bool isFirstTouch = true;

    public Transform[] Gear_T;


    public override IEnumerator InitAnimation()
    {
        Debug.Log("[Token] InitAnimation");
        gameObject.SetActive(true);

        yield return new WaitForSeconds(1.3333333333333333f);

        enabled = true;
        Debug.Log("[Token] GameObject enabled");

        yield return new WaitForSeconds(2.3333333333333335f);

        enabled = false;
        Debug.Log("[Token] GameObject disabled");

    }

    public override void UpdateAnimation(float val)
    {

        // Gear_T needs at least seven entries. Gears 3, 4 and 6 turn with val and the rest turn
        // against it, so val 30 puts gear 0 at 150 degrees and gear 3 at 210.
        Gear_T[0].eulerAngles = new Vector3(0, 0, -val + 180);
        Gear_T[1].eulerAngles = new Vector3(0, 0, -val + 180);
        Gear_T[2].eulerAngles = new Vector3(0, 0, -val + 180);
        Gear_T[3].eulerAngles = new Vector3(0, 0, val + 180);
        Gear_T[4].eulerAngles = new Vector3(0, 0, val + 180);
        Gear_T[5].eulerAngles = new Vector3(0, 0, -val + 180);
        Gear_T[6].eulerAngles = new Vector3(0, 0, val + 180);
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
}
