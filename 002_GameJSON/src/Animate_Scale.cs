/*
 * Two scale animations that each hook a per-frame step onto UpdateControl.myEvent in Init and then
 * change the transform's localScale every frame. The accelerating one compounds the scale by a
 * growing factor. The spring one drives a value toward a target and sets a uniform scale of one
 * plus that value. A positive timeUntilDestroy stores the end action and callback: the
 * accelerating one schedules End through a coroutine, while the spring one checks elapsed time
 * itself.
 */
using UnityEngine;

public class AnimateScaleOnce_Accelerate : AniOne
{
    public float acceleration = 0f;
    public float velocity = 0f;

    public AnimateScaleOnce_Accelerate() { }

    public void Init(Transform t, float acceleration, float timeUntilDestroy = -1f, AniEndAction aniEndAction = AniEndAction.DestroyGO, VoidDelegateT functionCalledWhenFinish = null)
    {
        myT = t;
        this.acceleration = acceleration;
        UpdateControl.myEvent += _Update;
        if (timeUntilDestroy > 0f)
        {
            _aniEndAction = aniEndAction;

            CoroutineControl.instance.StartCoroutine(End(timeUntilDestroy));
            _functionCalledWhenFinish = functionCalledWhenFinish;
            updateFunction = _Update;
        }
    }

    /// <summary>
    /// Scale is multiplied, not added, so growth compounds: with acceleration 1 and 0.02 s frames,
    /// velocity is 0.02 after one frame and the scale grows by 2%, then velocity is 0.04 and it
    /// grows by 4%.
    /// </summary>
    void _Update()
    {
        velocity += acceleration * Time.deltaTime;
        myT.localScale *= 1f + velocity;
    }
}
public class AnimateScaleOnce_Spring : AniOne
{
    
    float timeUntilDestroy =-1;
    float timeElapsed = 0;
    public float targetValue = 0f;
    public float currentValue = 0f;
    public float springiness = 0.3f;
    public float decay = 0.8f;
    public float velocity = 10f;

    public AnimateScaleOnce_Spring() { }


    /// <summary>
    /// The targetValue argument becomes the starting currentValue, while the targetValue field that
    /// the spring pulls toward keeps its value, and velocity is not reset. Returns this so calls
    /// can be chained.
    /// </summary>
    public AnimateScaleOnce_Spring Init(Transform t,  float springiness, float decay, float targetValue = 0f, float timeUntilDestroy = -1f, AniEndAction aniEndAction = AniEndAction.DestroyGO, VoidDelegateT functionCalledWhenFinish = null)

    {

        this.springiness = springiness;
        this.decay = decay;
        this.timeUntilDestroy = timeUntilDestroy;
        timeElapsed = 0;
        myT = t;
        UpdateControl.myEvent += _Update;
        currentValue = targetValue;
        if (timeUntilDestroy > 0f)
        {
            _aniEndAction = aniEndAction;
           
            _functionCalledWhenFinish = functionCalledWhenFinish;
            updateFunction = _Update;
        }
        return this ;
    }

    void _Update()
    {
        timeElapsed += Time.deltaTime;
        // Worked step with the defaults springiness 0.3, decay 0.8, velocity 10, current 0, target
        // 0 and dt 0.02: the spring term is 0, velocity becomes 10 - 10*0.8*0.02 = 9.84, current
        // becomes 0.1968, and the scale is about 1.197 on each axis.
        velocity += (targetValue - currentValue) * springiness - velocity * decay * Time.deltaTime;
        currentValue += velocity * Time.deltaTime;
        // Null check skips a destroyed transform; a timed spring then ends below.
        if(myT!=null)myT.localScale = new Vector3(1f + currentValue, 1f + currentValue, 1f + currentValue);
        if (timeUntilDestroy > 0f && (timeElapsed >= timeUntilDestroy))
        {
            // End is reached when a finish callback was given or the transform is gone; otherwise
            // the spring keeps updating.
            if (_functionCalledWhenFinish != null || myT == null) End();
        }
    }
}
