/*
 * Runs a slot-machine style vertical reel. A list of transforms stacked one height apart slides
 * down each frame through an update event, and any item that falls a full height below the target
 * is moved back to the top of the list. Play spins the current item followed by the whole lottery
 * pool. Pause reorders the list so the chosen item lands on the target two wraps later. Swap rolls
 * one step from the current item to a misc item. Init must run first, because it sets up the audio
 * source, the pools and the recycle limit.
 */
using UnityEngine;
using System.Collections.Generic;

public class RollingGO
{
    public Transform[] _lotteryPoolT;
    public Transform[] _miscT;
    public Transform _currentT;

    /// <summary>
    /// Items currently on the reel, bottom first; index 0 is the one at or below the target.
    /// </summary>
    List<Transform> _t = new List<Transform>();
    Vector3 _height;
    public Vector3 _targetPos;
    float _finalLimitPosY;

    bool isEnabled = true;
    bool isDecelerating;
    float timePassed;
    Vector3 velocity = new Vector3(0, -2f, 0);
    Vector3 tmpVelocity;
    bool stopAtNextIcon, stopAtThisIcon;
    Vector3 acceleration;
    /// <summary>
    /// When set, the next item to wrap is dropped from the list instead of being moved to the top.
    /// </summary>
    bool _isRemoveFirst;
    VoidDelegate _funcCallWhenPaused;
    bool isPlaying;
    Renderer disabledR;

    AudioSource audioSource;
    Ani fadeOutAni;


    public RollingGO()
    {
    }

    public void Init(Transform[] lotteryPoolT, Transform[] miscT, float height, Vector3 targetPos)
    {
        // The audio source is created once and reused if Init runs again.
        if (audioSource == null) audioSource = new GameObject().AddComponent<AudioSource>();
        audioSource.clip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.lotterySpinning);
        audioSource.loop = true;


        _height = new Vector3(0, height, 0);
        _targetPos = targetPos;

        _lotteryPoolT = lotteryPoolT;
        _miscT = miscT;

        // An item is recycled once it is a full height below the target; for example, target y 3
        // and height 1.5 give a limit of 1.5.
        _finalLimitPosY = targetPos.y - height;

        for (int i = 0; i < lotteryPoolT.Length; i++)
        {
            // An x of -100 parks an item out of view; the same position is used wherever an item
            // leaves the reel.
            lotteryPoolT[i].position = new Vector3(-100f, 0, 0);
            lotteryPoolT[i].parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
        }
        for (int i = 0; i < miscT.Length; i++)
        {
            miscT[i].position = new Vector3(-100f, 0, 0);
            miscT[i].parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
        }

        tmpVelocity = velocity;
    }

    public void SetCurrent(int index, bool isMiscPool)
    {
        for (int i = 0; i < _t.Count; i++)
        {
            _t[i].position = new Vector3(-100f, 0, 0);
        }
        _t.Clear();

        if (isMiscPool) _currentT = _miscT[index];
        else _currentT = _lotteryPoolT[index];
        _currentT.position = _targetPos;
        _t.Add(_currentT);
    }

    public void Play()
    {
        Enable();
        isPlaying = true;
        // The old current item heads the list but leaves it after its first wrap, so only lottery
        // pool items keep cycling.
        _isRemoveFirst = true;
        for (int i = 0; i < _t.Count; i++)
        {
            _t[i].position = new Vector3(-100f, 0, 0);
        }
        _t.Clear();
        _t.Add(_currentT);
        for (int i = 0; i < _lotteryPoolT.Length; i++)
            _t.Add(_lotteryPoolT[i]);
        for (int i = 0; i < _t.Count; i++)
        {
            // With height 1 and target y 0, the current item sits at 0 and pool items at 1, 2, 3
            // and so on.
            _t[i].position = _targetPos + _height * i;
        }
        // Removing before adding keeps MyUpdate subscribed only once, even if the reel is already
        // running.
        UpdateControl.myEvent -= MyUpdate;
        UpdateControl.myEvent += MyUpdate;
        tmpVelocity = velocity;
        stopAtThisIcon = stopAtNextIcon = isDecelerating = false;
        PlaySound();
    }
    public void Swap(int swapToIndex, bool withAni = false)
    {
        Enable();
        _isRemoveFirst = false;
        for (int i = 0; i < _t.Count; i++)
        {
            _t[i].position = new Vector3(-100f, 0, 0);
        }
        _t.Clear();
        _t.Add(_currentT);

        _t.Add(_miscT[swapToIndex]);
        for (int i = 0; i < _t.Count; i++)
        {
            _t[i].position = _targetPos + _height * i;
        }
        stopAtNextIcon = false;
        // The first wrap removes the current item from index 0, so the misc item snaps to the
        // target and the reel stops.
        stopAtThisIcon = true;

        if (!withAni)
        {
            // Dropping the current item 10000 below puts it past the limit on the next frame, so
            // the swap ends at once without visible sliding.
            _t[0].position = new Vector3(_t[0].position.x, _t[0].position.y - 10000, _t[0].position.z);
        }

        UpdateControl.myEvent -= MyUpdate;
        UpdateControl.myEvent += MyUpdate;
    }

    public void Pause(int targetIndex, VoidDelegate funcCalledWhenPaused = null)
    {
        Enable();
        // If the reel is not spinning, the callback runs at once and nothing else changes.
        if (!isPlaying)
        {
            if (funcCalledWhenPaused != null) funcCalledWhenPaused();
            return;
        }
        isPlaying = false;
        _funcCallWhenPaused = funcCalledWhenPaused;
        isDecelerating = true;
        stopAtNextIcon = true;
        stopAtThisIcon = false;
        Vector3 deltaPos = _t[0].position + _height * 2 - _targetPos;
        int index = _t.IndexOf(_lotteryPoolT[targetIndex]);
        // With the chosen item at index 2, the first wrap shifts it to index 1 and turns
        // stopAtNextIcon into stopAtThisIcon. The second wrap shifts it to index 0 and stops it
        // there.
        Transform swapT = _t[2];
        _t[2] = _t[index];
        _t[index] = swapT;
        acceleration = MathLib.Mul(MathLib.Mul(velocity, velocity), deltaPos * 0.5f);
    }

    void MyUpdate()
    {
        for (int i = 0; i < _t.Count; i++)
        {
            _t[i].position += tmpVelocity * Time.deltaTime;
        }
        if (_t[0].position.y <= _finalLimitPosY)
        {
            // The wrapped item goes one height above the last one, so the list stays evenly
            // spaced.
            _t[0].position = _t[_t.Count - 1].position + _height;
            if (_isRemoveFirst) _isRemoveFirst = false;
            else _t.Add(_t[0]);
            _t.RemoveAt(0);
            if (stopAtNextIcon)
            {
                stopAtNextIcon = false;
                stopAtThisIcon = true;
            }
            else if (stopAtThisIcon)
            {
                stopAtThisIcon = false;
                // Snaps the stopped item onto the target and realigns the rest above it, removing
                // the overshoot from this frame's movement.
                _t[0].position = _targetPos;
                for (int i = 1; i < _t.Count; i++)
                {
                    _t[i].position = _t[i - 1].position + _height;
                }
                _currentT = _t[0];
                if (_funcCallWhenPaused != null)
                {
                    _funcCallWhenPaused();
                    _funcCallWhenPaused = null;
                }
                StopSound();
                UpdateControl.myEvent -= MyUpdate;
            }
        }
    }

    public void Destroy()
    {
        // Unsubscribes before the pooled objects are destroyed, so MyUpdate no longer moves them.
        UpdateControl.myEvent -= MyUpdate;
        for (int i = 0; i < _lotteryPoolT.Length; i++)
            GameObject.Destroy(_lotteryPoolT[i].gameObject);
        for (int i = 0; i < _miscT.Length; i++)
            GameObject.Destroy(_miscT[i].gameObject);

        if (audioSource != null) GameObject.Destroy(audioSource.gameObject);
    }


    public void Disable()
    {
        // Only the current item's renderer is hidden and remembered, so Enable can show that same
        // renderer again; repeated calls do nothing.
        if (!isEnabled) return;
        isEnabled = false;
        if (_currentT != null) {
            disabledR = _currentT.GetComponent<Renderer>();
            disabledR.enabled = false;
        }
    }

    public void Enable()
    {
        if (isEnabled) return;
        isEnabled = true;
        if (disabledR != null) disabledR.enabled = true;
    }


    void PlaySound()
    {
        // Follows the shared sfx settings: no playback when effects are off, and the shared volume
        // otherwise.
        if (!AudioController.sfx.enabled) return;
        audioSource.volume = AudioController.sfx.volume;
        // A running fade is ended first so it cannot keep lowering the restarted sound's volume.
        if (fadeOutAni != null)
        {
            fadeOutAni.End();
            fadeOutAni = null;
        }
        audioSource.Play();
    }
    void StopSound()
    {
        audioSource.Stop();
    }

    public void FadeOutSound()
    {
        if (fadeOutAni != null) fadeOutAni.End();
        // Animates the volume from its present value to 0 along a two-key curve, replacing any
        // fade already running; the source itself is not stopped here.
        fadeOutAni = AniLib.Self_AniCurve(FadingOutSoundFunc, new Keyframe(0, audioSource.volume), new Keyframe(0.5f, 0));
    }
    void FadingOutSoundFunc(float val, ref bool isEnd)
    {
        audioSource.volume = val;
    }

}
