/*
 * Pulses the alpha of one shared material between about 0.3 and 1. Init must run first. AddOn sets
 * a key in a ManagedBool and subscribes the pulse; AddOff clears a key and drops the pulse once
 * the ManagedBool reports false.
 */
using System;
using UnityEngine;
public class OverrideSkillIconControl
{
    static Material _onMat;
    static ManagedBool _haveOnEvent;
    static bool _isFadingOut;

    public static void Init(Material onMat)
    {
        _onMat = onMat;
        _haveOnEvent = new ManagedBool(false);
    }

    public static void AddOn(UnityEngine.Object key)
    {
        _haveOnEvent.SetTrue(key);
        // Removing before adding keeps a single subscription however many AddOn calls arrive.
        UpdateControl.myEvent -= MyUpdate;
        UpdateControl.myEvent += MyUpdate;
    }

    public static void AddOff(UnityEngine.Object key)
    {
        _haveOnEvent.SetFalse(key);
        if (_haveOnEvent.isFalse) UpdateControl.myEvent -= MyUpdate;
    }

    static void MyUpdate()
    {
        // At 0.7 per second, a swing from 1 down below 0.3 takes about one second, and the climb
        // back takes the same.
        if (_isFadingOut == true)
        {
            _onMat.color += new Color(0, 0, 0, -0.7f * Time.deltaTime);
            if (_onMat.color.a < 0.3f) _isFadingOut = false;

        }
        else
        {
            _onMat.color += new Color(0, 0, 0, 0.7f * Time.deltaTime);
            if (_onMat.color.a >= 1) _isFadingOut = true;
        }
    }
}
