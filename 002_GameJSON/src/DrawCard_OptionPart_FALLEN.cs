/*
 * Animates one draw-machine option from a single signed drag value. UpdateAnimation turns six
 * gears in alternating directions around 180° and turns five extra gears by the value. It starts
 * every particle effect once the value goes negative and stops them when it returns to zero or
 * above, and it opens the second and third wings in proportion to negative values. InitAnimation
 * activates the object, waits 1.33 seconds, then keeps the component enabled for 2.33 seconds;
 * while it is enabled, Update eases the gears back to a 180° rest. Wing only groups one wing's
 * pivot transforms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DrawCard_OptionPart_FALLEN : DrawCard_OptionPart
{
    public Transform[] gear_T;

    public Transform[] extraGear_T;

    public Wing[] wings;

    public ParticleSystem[] Effect_PS;

    /// <summary>
    /// Records whether Effect_PS was last started, so Play and Stop are each called once per sign
    /// change rather than on every call.
    /// </summary>
    private bool isPlaying = false;

    private bool isFirstTouch = true;


    public override IEnumerator InitAnimation()
    {
        Debug.Log("[FALLEN] InitAnimation");
        gameObject.SetActive(true);
        yield return new WaitForSeconds(1.33333337f);
        // Enabling the component is what lets Update run, and it is switched off again 2.33
        // seconds later.
        enabled = true;
        Debug.Log("[FALLEN] GameObject enabled");
        yield return new WaitForSeconds(0.333333343f+2);
        enabled = false;
        Debug.Log("[FALLEN] GameObject disabled");
        yield break;
    }


    public override void UpdateAnimation(float val)
    {
        if (val >= 0f)
        {
            if (isPlaying)
            {
                foreach (var ps in Effect_PS)
                {
                    ps.Stop();
                }
                isPlaying = false;
            }
        }
        else
        {
            if (isPlaying == false)
            {
                foreach (var ps in Effect_PS)
                {
                    ps.Play();
                }
                isPlaying = true;
            }
        }

        // Even-index gears turn by -val and odd-index gears by +val, both offset by 180, so at val
        // 0 all of them sit at 180. For val -100, gear 0 is set to 280 and gear 1 to 80.
        gear_T[0].eulerAngles = new Vector3(0, 0, -val + 180);
        gear_T[1].eulerAngles = new Vector3(0, 0, val + 180);
        gear_T[2].eulerAngles = new Vector3(0, 0, -val + 180);
        gear_T[3].eulerAngles = new Vector3(0, 0, val + 180);
        gear_T[4].eulerAngles = new Vector3(0, 0, -val + 180);
        gear_T[5].eulerAngles = new Vector3(0, 0, val + 180);

        // Extra gear 2 turns opposite to the other four.
        extraGear_T[0].eulerAngles = new Vector3(0, 0, val);
        extraGear_T[1].eulerAngles = new Vector3(0, 0, val);
        extraGear_T[2].eulerAngles = new Vector3(0, 0, -val);
        extraGear_T[3].eulerAngles = new Vector3(0, 0, val);
        extraGear_T[4].eulerAngles = new Vector3(0, 0, val);

        // wings[1]
        if (wings[1].pivots[0].eulerAngles.z <= 41)
        {
            // The wing is only driven while its root pivot reads between 0 and 41 degrees, just
            // above its 40° cap.
            if (wings[1].pivots[0].eulerAngles.z >= 0)
            {
                if (val >= 0)
                {
                    wings[1].pivots[0].eulerAngles = new Vector3(0, 0, 0);
                    wings[1].pivots[1].eulerAngles = new Vector3(0, 0, 0);
                    wings[1].pivots[2].eulerAngles = new Vector3(0, 0, 0);
                }
                else
                {
                    // The opening angle is a fifth of the negative drag, capped at 40. For
                    // example, val -100 gives 20°, while val -300 would give 60° and is held at
                    // 40°.
                    wings[1].pivots[0].eulerAngles = new Vector3(0, 0, -val * 0.2f >= 40 ? 40 : -val * 0.2f);

                    // The two inner pivots turn a quarter of the root angle in opposite
                    // directions, so a 20° root gives -5° and +5° local.
                    Vector3 _temp = wings[1].pivots[0].eulerAngles * 0.25f;
                    wings[1].pivots[1].localEulerAngles = -_temp;
                    wings[1].pivots[2].localEulerAngles = _temp;
                }
            }
        }

        // wings[2]
        if (wings[2].pivots[0].eulerAngles.z <= 81)
        {
            // This uses the same scheme as the wing above with a wider range: it is gated at 81
            // and capped at 80.
            if (wings[2].pivots[0].eulerAngles.z >= 0)
            {
                if (val >= 0)
                {
                    wings[2].pivots[0].eulerAngles = new Vector3(0, 0, 0);
                    wings[2].pivots[1].localEulerAngles = new Vector3(0, 0, 0);
                    wings[2].pivots[2].localEulerAngles = new Vector3(0, 0, 0);
                }
                else
                {
                    // Here val -300 gives 60° with no capping, so the inner pivots get -15° and
                    // +15°.
                    wings[2].pivots[0].eulerAngles = new Vector3(0, 0, -val * 0.2f >= 80 ? 80 : -val * 0.2f);

                    Vector3 _temp = wings[2].pivots[0].eulerAngles * 0.25f;
                    wings[2].pivots[1].localEulerAngles = -_temp;
                    wings[2].pivots[2].localEulerAngles = _temp;
                }
            }
        }
    }


    /// <summary>
    /// This only clears isFirstTouch, and nothing else in this class reads that flag.
    /// </summary>
    public override void FirstTouch()
    {
        if (isFirstTouch)
        {
            isFirstTouch = false;
        }
    }


    private void Update()
    {
        // revtime alternates between 1 and -1 across the array, matching the alternating
        // directions set in UpdateAnimation. Even gears advance at 180°/s and odd gears go back at
        // 180°/s.
        int revtime = 1;
        foreach (var gear in gear_T)
        {
            gear.localEulerAngles += new Vector3(0, 0, 180 * revtime * Time.deltaTime);

            if (180 * revtime > 0)
            {
                // Unity reports euler angles in the 0–360 range. Once an even gear's reading
                // passes 180, it is snapped to exactly 180, the rest angle UpdateAnimation gives
                // for val 0.
                if (gear.localEulerAngles.z > 180 * revtime)
                {
                    gear.localEulerAngles = new Vector3(0, 0, 180 * revtime);
                }
            }
            else
            {
                if (180 * revtime < 0)
                {
                    // An odd gear is snapped to -180, which is the same orientation, once its
                    // reading drops below 180.
                    if (gear.localEulerAngles.z < 180)
                    {
                        gear.localEulerAngles = new Vector3(0, 0, 180 * revtime);
                    }
                }
            }

            revtime *= -1;
        }
    }


    public override IEnumerator EndAnimation()
    {
        yield break;
    }
}



/// <summary>
/// Serializable so each wing's pivots can be assigned in the Inspector. It must hold at least three
/// pivots: index 0 is the root, and indices 1 and 2 are the inner joints UpdateAnimation bends.
/// </summary>
[Serializable]
public class Wing
{
    public Transform[] pivots;
}
