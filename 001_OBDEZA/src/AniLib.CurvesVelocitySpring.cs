/*
 * Animates Transform position, rotation and scale, material and text colors, or a value handed to
 * a callback, through handler methods that run each time UpdateControl.myEvent fires. Curve
 * classes add Time.deltaTime to timePassed and evaluate AnimationCurves at that time. Velocity
 * classes add velocity times deltaTime to the current value. Spring classes integrate a velocity
 * that is pulled toward targetValue and damped by decay. Init methods build curves from keyframes,
 * take aimTime from the last key, store the handler in updateFunction and subscribe it, so End can
 * later remove that same delegate. Classes without Init read their public curves, velocities and
 * targets as they stand each time their handler runs.
 */
using UnityEngine;

/// <summary>
/// Each handler writes one or more axes of myT from curveX, curveY and curveZ, all evaluated at the
/// same timePassed, and rebuilds the Vector3 from the current values of the axes it does not
/// animate.
/// </summary>
public class AniOnce_AniCurve : AniOne
{
    public AnimationCurve curveX;
    public AnimationCurve curveY;
    public AnimationCurve curveZ;

    #region Position

    public void UpdatePositionX()
    {
        // A destroyed or unset target ends the animation rather than throwing, so End still
        // removes the handler and fires the finish callback.
        if (myT == null)
        {
            End();
            return;
        }

        timePassed += Time.deltaTime;
        // Only x comes from the curve, and y and z are read fresh each call, so other code or
        // another animation can move those axes at the same time without being overwritten by
        // stale values.
        myT.position = new Vector3(curveX.Evaluate(timePassed), myT.position.y, myT.position.z);
        // The frame that crosses aimTime still writes its curve value first, so the last value
        // applied is the curve evaluated at a time that can lie slightly past aimTime.
        if (timePassed >= aimTime)
            End();

    }
    public void UpdatePositionY()
    {
        if (myT == null)
        {
            End();
            return;
        }

        timePassed += Time.deltaTime;
        myT.position = new Vector3(myT.position.x, curveY.Evaluate(timePassed), myT.position.z);

        if (timePassed >= aimTime)
            End();
    }

    public void UpdatePositionXY()
    {
        if (myT == null)
        {
            End();
            return;
        }

        timePassed += Time.deltaTime;
        myT.position = new Vector3(curveX.Evaluate(timePassed), curveY.Evaluate(timePassed),myT.position.z);
        if (timePassed >= aimTime)
            End();
    }

    public void UpdatePosition()
    {
        if (myT == null)
        {
            End();
            return;
        }

        timePassed += Time.deltaTime;
        myT.position = new
            Vector3(curveX.Evaluate(timePassed), curveY.Evaluate(timePassed),
            curveZ.Evaluate(timePassed));
    }

    #endregion

    #region LocalPosition

    public void UpdateLocalPositionX()
    {
        if (myT == null)
        {
            End();
            return;
        }

        timePassed += Time.deltaTime;
        // Same as the world-space handler, but localPosition is relative to the parent, so the
        // curve values are positions in the parent's space.
        myT.localPosition = new Vector3(curveX.Evaluate(timePassed), myT.localPosition.y, myT.localPosition.z);
        if (timePassed >= aimTime)
            End();

    }

    public void UpdateLocalPositionXY()
    {
        if (myT == null)
        {
            End();
            return;
        }

        timePassed += Time.deltaTime;
        myT.localPosition = new Vector3(curveX.Evaluate(timePassed), curveY.Evaluate(timePassed), myT.localPosition.z);
        if (timePassed >= aimTime)
            End();
    }

    public void UpdateLocalPosition()
    {
        if (myT == null)
        {
            End();
            return;
        }

        timePassed += Time.deltaTime;
        myT.localPosition = new
            Vector3(curveX.Evaluate(timePassed), curveY.Evaluate(timePassed),
            curveZ.Evaluate(timePassed));
    }

    #endregion


    #region Rotate

    public void UpdateRotateX()
    {
        timePassed += Time.deltaTime;
        if (myT == null)
        {
            End();
            return;
        }

        // Writing eulerAngles sets the rotation, and reading them back returns angles in the 0 to
        // 360 range for the kept axes, so a y written as -90 reads back as 270 on the next call.
        myT.eulerAngles = new Vector3(curveX.Evaluate(timePassed), myT.eulerAngles.y, myT.eulerAngles.z);
    }

    public void UpdateRotateY()
    {
        timePassed += Time.deltaTime;
        myT.eulerAngles = new Vector3(myT.eulerAngles.x, curveY.Evaluate(timePassed), myT.eulerAngles.z);
    }

    public void UpdateRotateZ()
    {
        timePassed += Time.deltaTime;
        myT.eulerAngles = new Vector3(myT.eulerAngles.x, myT.eulerAngles.y, curveZ.Evaluate(timePassed));
    }


    public void UpdateRotateXY()
    {
        timePassed += Time.deltaTime;
        myT.eulerAngles = new Vector3(curveX.Evaluate(timePassed), curveY.Evaluate(timePassed), myT.eulerAngles.z);
    }

    public void UpdateRotate()
    {
        if (myT == null)
        {
            End();
            return;
        }

        timePassed += Time.deltaTime;
        myT.eulerAngles = new Vector3(curveX.Evaluate(timePassed), curveY.Evaluate(timePassed), curveZ.Evaluate(timePassed));
    }

    #endregion

    #region Scale

    public void UpdateScaleX()
    {
        timePassed += Time.deltaTime;
        // localScale is relative to the parent, so a curve value of 1 means the object's own
        // unscaled size on that axis.
        myT.localScale = new Vector3(curveX.Evaluate(timePassed), myT.localScale.y, myT.localScale.z);
    }

    public void UpdateScaleXY()
    {
        if (myT == null)
        {
            End();
            return;
        }

        timePassed += Time.deltaTime;
        myT.localScale = new Vector3(curveX.Evaluate(timePassed), curveY.Evaluate(timePassed), myT.localScale.z);
        if (timePassed >= aimTime)
            End();
    }

    public void UpdateScale()
    {
        timePassed += Time.deltaTime;
        myT.localScale = new Vector3(curveX.Evaluate(timePassed), curveY.Evaluate(timePassed), curveZ.Evaluate(timePassed));
    }
    #endregion
}




/// <summary>
/// Fades the alpha of either a Material or a TextMesh along curveAlpha, re-reading red, green and
/// blue on each call so that only alpha changes; the Init overload that was called fixes which
/// target is used.
/// </summary>
public class AniOnceColor_AniCurve : AniOne
{
    public AnimationCurve curveAlpha;


    public Material mat;
    public TextMesh textMesh;


    public AniOnceColor_AniCurve Init(Material mat, Keyframe[] keyFrameAlpha)
    {
        // aimTime is taken from the array's last element, so keyFrameAlpha must hold at least one
        // key with the latest key last; keys at 0, 0.2 and 0.5 give aimTime 0.5.
        curveAlpha = new AnimationCurve(keyFrameAlpha);
        this.mat = mat;
        // updateFunction holds the same method that was subscribed so End can remove it from
        // myEvent.
        UpdateControl.myEvent += UpdateAlpha;
        updateFunction = UpdateAlpha;
        aimTime = keyFrameAlpha[keyFrameAlpha.Length - 1].time;

        return this;
    }


    public AniOnceColor_AniCurve Init(TextMesh textMesh, Keyframe[] keyFrameAlpha)
    {
        curveAlpha = new AnimationCurve(keyFrameAlpha);
        this.textMesh = textMesh;
        UpdateControl.myEvent += UpdateTextAlpha;
        updateFunction = UpdateTextAlpha;
        aimTime = keyFrameAlpha[keyFrameAlpha.Length - 1].time;

        return this;
    }

    public override AnimationCurve[] GetCurve()
    {
        return new[] { curveAlpha };
    }

    public override void GoToBegin()
    {
        timePassed = 0;
        // Delegate equality compares both target and method, so this is true only when the
        // Material overload of Init set updateFunction; otherwise the TextMesh is reset. In both
        // cases alpha goes back to the curve's value at time 0.
        if (updateFunction == UpdateAlpha) mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, curveAlpha.Evaluate(0));
        else textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, curveAlpha.Evaluate(0));
    }


    #region Alpha

    /// <summary>
    /// Updates the alpha.
    /// </summary>
    public void UpdateAlpha()
    {
        if (mat == null)
        {
            End();
            return;
        }

        timePassed += Time.deltaTime;
        // Example: keys (0,1) and (0.5,0) give aimTime 0.5, and with 0.02-second frames End comes
        // after about 25 calls, with alpha following the curve from 1 down to about 0.
        mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, curveAlpha.Evaluate(timePassed));
        if (timePassed >= aimTime)
            End();

    }

    public void UpdateTextAlpha()
    {
        if (textMesh == null)
        {
            End();
            return;
        }

        timePassed += Time.deltaTime;
        textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, curveAlpha.Evaluate(timePassed));
        if (timePassed >= aimTime)
            End();
    }
    #endregion

}


/// <summary>
/// Feeds curve values to a caller's callback instead of writing a Transform, and the callback can
/// stop the animation early by setting its ref bool.
/// </summary>
public class Self_AniCurve : AniOne
{
    public AnimationCurve curve;
    VoidDelegateFloatRefBool _del;

    /// <summary>
    /// Init the specified del and keyFrame.
    /// </summary>
    /// <param name="del">Del.</param>
    /// <param name="keyFrame">Key frame.</param>
    public Self_AniCurve Init(VoidDelegateFloatRefBool del, Keyframe[] keyFrame)
    {
        _del = del;
        curve = new AnimationCurve(keyFrame);

        aimTime = keyFrame[keyFrame.Length - 1].time;

        // Playing is marked true before the first callback, so an immediate End below leaves it
        // false.
        _isPlaying = true;
        UpdateControl.myEvent += new VoidDelegate(MyUpdate);
        updateFunction = new VoidDelegate(MyUpdate);
        bool isEnd = false;
        // The callback receives the value at time 0 straight away, so the start value is applied
        // before the first update. This happens after subscribing, so an End triggered here also
        // removes the new subscription.
        _del(curve.Evaluate(0), ref isEnd);
        if (isEnd)
        {
            End();
            return this;
        }


        return this;
    }

    public override AnimationCurve[] GetCurve()
    {
        return new[] { curve };
    }

    public override void GoToBegin()
    {
        timePassed = 0;
        bool isEnd = false;
        // Resets the time and re-applies the start value; any isEnd the callback sets here is
        // ignored.
        _del(curve.Evaluate(0), ref isEnd);
    }

    public void MyUpdate()
    {
        timePassed += Time.deltaTime;
        bool isEnd = false;
        // On the frame that reaches aimTime, the callback gets the value at aimTime exactly rather
        // than at the overshot time. For example, aimTime 1 and timePassed 1.03 pass
        // curve.Evaluate(1), so the last key's value is the final value delivered.
        if (timePassed >= aimTime)
        {
            _del(curve.Evaluate(aimTime), ref isEnd);
            End();
            return;
        }

        // isEnd starts false on every call, so only the callback's answer in this call can stop
        // the animation.
        _del(curve.Evaluate(timePassed), ref isEnd);
        if (isEnd)
        {
            End();
        }
    }


}



/// <summary>
/// Two-curve form of the callback animation, which passes curveA and curveB at the same time as x
/// and y of a Vector2. Only keyFrameA's last key sets aimTime, so curveB is never evaluated past
/// that time.
/// </summary>
public class Self_AniCurveV2 : AniOne
{
    AnimationCurve curveA;
    AnimationCurve curveB;

    VoidDelegateV2RefBool _del;

    public Self_AniCurveV2 Init(VoidDelegateV2RefBool del, Keyframe[] keyFrameA, Keyframe[] keyFrameB)
    {
        _del = del;
        curveA = new AnimationCurve(keyFrameA);
        curveB = new AnimationCurve(keyFrameB);
        aimTime = keyFrameA[keyFrameA.Length - 1].time;

        _isPlaying = true;

        UpdateControl.myEvent += new VoidDelegate(MyUpdate);
        updateFunction = new VoidDelegate(MyUpdate);

        bool isEnd = false;
        _del(new Vector2(curveA.Evaluate(0), curveB.Evaluate(0)), ref isEnd);
        if (isEnd)
        {
            End();
            return this;
        }

        return this;
    }

    void MyUpdate()
    {
        timePassed += Time.deltaTime;
        bool isEnd = false;

        if (timePassed >= aimTime)
        {
            _del(new Vector2(curveA.Evaluate(aimTime), curveB.Evaluate(aimTime)), ref isEnd);
            End();
            return;
        }

        _del(new Vector2(curveA.Evaluate(timePassed), curveB.Evaluate(timePassed)), ref isEnd);

        if (isEnd)
        {
            End();
        }
    }

    public override AnimationCurve[] GetCurve()
    {
        return new[] { curveA, curveB };
    }
}



/// <summary>
/// Three-curve form that packs curveA, curveB and curveC into a Vector3; its duration again comes
/// from keyFrameA alone.
/// </summary>
public class Self_AniCurveV3 : AniOne
{
    AnimationCurve curveA;
    AnimationCurve curveB;
    AnimationCurve curveC;

    VoidDelegateV3RefBool _del;

    public Self_AniCurveV3 Init(VoidDelegateV3RefBool del, Keyframe[] keyFrameA, Keyframe[] keyFrameB, Keyframe[] keyFrameC)
    {
        _del = del;
        curveA = new AnimationCurve(keyFrameA);
        curveB = new AnimationCurve(keyFrameB);
        curveC = new AnimationCurve(keyFrameC);
        aimTime = keyFrameA[keyFrameA.Length - 1].time;
        _isPlaying = true;
        UpdateControl.myEvent += new VoidDelegate(MyUpdate);
        updateFunction = new VoidDelegate(MyUpdate);

        bool isEnd = false;
        _del(new Vector3(curveA.Evaluate(0), curveB.Evaluate(0), curveC.Evaluate(0)), ref isEnd);
        if (isEnd)
        {
            End();
            return this;
        }

        return this;
    }

    void MyUpdate()
    {
        timePassed += Time.deltaTime;
        bool isEnd = false;
        if (timePassed >= aimTime)
        {
            _del(new Vector3(curveA.Evaluate(aimTime), curveB.Evaluate(aimTime), curveC.Evaluate(aimTime)), ref isEnd);
            End();
            return;
        }

        _del(new Vector3(curveA.Evaluate(timePassed), curveB.Evaluate(timePassed), curveC.Evaluate(timePassed)), ref isEnd);

        if (isEnd)
        {
            End();
        }
    }

    public override AnimationCurve[] GetCurve()
    {
        return new[] { curveA, curveB, curveC };
    }
}



/// <summary>
/// Changes myT at a fixed rate per second, since each call adds velocity times Time.deltaTime
/// regardless of frame rate; for example, velocity (0,2,0) over 1.5 seconds of calls moves y by 3.
/// </summary>
public class AniOnce_ConstVelocity : AniOne
{
    public Vector3 velocity;

    #region Position

    public void UpdatePosition()
    {
        myT.position += velocity * Time.deltaTime;
    }

    #endregion

    #region LocalPosition
    public void UpdateLocalPosition()
    {
        myT.localPosition += velocity * Time.deltaTime;

    }

    #endregion

    #region Scale

    public void UpdateScale()
    {
        myT.localScale += velocity * Time.deltaTime;
    }

    #endregion

    #region Rotate

    public void UpdateRotate()
    {
        // The angles are read back in the 0 to 360 range, but adding and writing back still turns
        // steadily: 350 plus 20 gives 370, which is the same rotation as 10.
        myT.eulerAngles += velocity * Time.deltaTime;
    }

    public void UpdateLocalRotate()
    {
        myT.localEulerAngles += velocity * Time.deltaTime;
    }
    #endregion

}



/// <summary>
/// Changes myT at a constant rate until aimTime and then snaps to finalValue, so rounding in the
/// summed steps and the partial last frame cannot leave it off the end value. For example, velocity
/// (1,1,1), aimTime 2 and finalValue (3,3,3), starting from scale 1, grow about one unit per second
/// and end at exactly 3.
/// </summary>
public class AnimateOnce_ConstVelocityWithCheck : AniOne
{
    public Vector3 velocity;
    public Vector3 finalValue;

    #region Scale

    public void UpdateScale()
    {
        timePassed += Time.deltaTime;
        // The frame that crosses aimTime skips its velocity step and writes finalValue instead.
        if (timePassed < aimTime)
            myT.localScale += velocity * Time.deltaTime;
        else
        {
            myT.localScale = finalValue;
            End();
        }
    }
    #endregion

    #region Position

    public void UpdatePosition()
    {
        timePassed += Time.deltaTime;
        if (timePassed < aimTime)
            myT.position += velocity * Time.deltaTime;
        else
        {
            myT.position = finalValue;
            End();
        }
    }

    #endregion

    #region LocalPosition

    public void UpdateLocalPosition()
    {
        timePassed += Time.deltaTime;
        if (timePassed < aimTime)
            myT.localPosition += velocity * Time.deltaTime;
        else
        {
            myT.localPosition = finalValue;
            End();
        }
    }

    #endregion
}


/// <summary>
/// Applies velocity[i] to myT[i] for every index of myT, so velocity needs at least as many entries
/// as myT. Null entries, including destroyed Transforms that Unity compares as null, are skipped
/// while the rest keep moving.
/// </summary>
public class AnimateOnce_ConstVelocitys : AnimateMany
{
    public Vector3[] velocity;
    #region Position

    public void UpdatePosition()
    {
        for (var i = 0; i < myT.Length; i++)
            if (myT[i] != null)
                myT[i].position += velocity[i] * Time.deltaTime;
    }

    #endregion

    #region LocalPosition

    public void UpdateLocalPosition()
    {
        for (var i = 0; i < myT.Length; i++)
            if (myT[i] != null)
                myT[i].localPosition += velocity[i] * Time.deltaTime;
    }
    #endregion

    #region Scale

    public void UpdateScale()
    {
        for (var i = 0; i < myT.Length; i++)
            if (myT[i] != null)
                myT[i].localScale += velocity[i] * Time.deltaTime;
    }

    #endregion

    #region Rotate

    public void UpdateRotate()
    {
        for (var i = 0; i < myT.Length; i++)
            if (myT[i] != null)
                myT[i].eulerAngles += velocity[i] * Time.deltaTime;
    }

    public void UpdateLocalRotate()
    {
        for (var i = 0; i < myT.Length; i++)
            if (myT[i] != null)
                myT[i].localEulerAngles += velocity[i] * Time.deltaTime;
    }
    #endregion
}




/// <summary>
/// Shifts the material's color per second on every channel, alpha included, because Color addition
/// works per component; a velocity of (0,0,0,-0.5) lowers alpha by 0.5 each second.
/// </summary>
public class AnimateOnce_ConstVelocityColor : AniOne
{
    public Color velocity;
    public Material myMat;

    #region SameColor

    public void UpdateSameColor()
    {
        myMat.color += velocity * Time.deltaTime;
    }

    #endregion


}

public class AnimateOnce_ConstVelocityColorWithCheck : AniOne
{
    public Color velocity;
    public Color finalValue;
    public Material myMat;

    #region SameColor

    public void UpdateSameColor()
    {
        timePassed += Time.deltaTime;
        // Stops at aimTime and sets finalValue, so the end color is exact however the per-frame
        // steps added up.
        if (timePassed < aimTime)
            myMat.color += velocity * Time.deltaTime;
        else
        {
            myMat.color = finalValue;
            End();
        }
    }

    #endregion


}

public class AnimateOnce_ConstVelocityTKColor : AniOne
{
    public Color velocity;
    public tk2dTextMesh tk;

    #region SameColor

    public void UpdateSameColor()
    {
        tk.color += velocity * Time.deltaTime;
        // Commit applies the changed color to the text mesh.
        tk.Commit();
    }
    #endregion
}


/// <summary>
/// Shifts an array of materials by per-material or shared color velocities, with an optional pause
/// predicate that holds the change while it returns true and also delays ending.
/// </summary>
public class AnimateOnce_ConstVelocityColors : AnimateMany
{
    #region field

    public Color[] velocity;
    public Material[] myMat;

    System.Func<bool> _pauseFunction;
    #endregion

    public AnimateOnce_ConstVelocityColors(System.Func<bool> pauseFunction = null)
    {
        _pauseFunction = pauseFunction;
    }

    #region property

    #region Color

    public void UpdateColor()
    {
        for (var i = 0; i < myMat.Length; i++)
        {
            // The predicate is checked before each material, so if it turns true partway through
            // the loop, the remaining materials skip this call's step.
            if (_pauseFunction != null && _pauseFunction())
            {
                break;
            }
            myMat[i].color += velocity[i] * Time.deltaTime;
        }
    }

    #endregion

    #region SameColor

    public void UpdateSameColor()
    {
        if (_pauseFunction != null && _pauseFunction())
        {
            return;
        }
        // Every material uses velocity[0], so only the first entry matters in this handler.
        for (var i = 0; i < myMat.Length; i++)
            myMat[i].color += velocity[0] * Time.deltaTime;
    }


    #endregion
    #endregion



    public override System.Collections.IEnumerator End(float timeUntilDestroy)
    {
        // While paused, the wait repeats in steps of one frame's deltaTime, and timeUntilDestroy
        // only starts counting once the pause lifts; 0.5 s of pause with timeUntilDestroy 1 ends
        // about 1.5 s after the call.
        while (_pauseFunction != null && _pauseFunction())
        {
            yield return new WaitForSeconds(Time.deltaTime);
        }

        yield return new WaitForSeconds(timeUntilDestroy);
        // The end action is applied to each entry of the Transform array myT, not to the
        // materials.
        switch (_aniEndAction)
        {
            case AniEndAction.destroyGO:
                for (var i = 0; i < myT.Length; i++)
                    Destroy(myT[i].gameObject);
                break;

            case AniEndAction.disableGO:
                for (var i = 0; i < myT.Length; i++)
                    myT[i].gameObject.SetActive(false);
                break;


            case AniEndAction.disableR:
                for (var i = 0; i < myT.Length; i++)
                    myT[i].GetComponent<Renderer>().enabled = false;
                break;


        }

        UpdateControl.myEvent -= updateFunction;
        // The finish callback receives null because there is no single Transform to hand over.
        if (_functionCalledWhenFinish != null) _functionCalledWhenFinish(null);
    }
}


/// <summary>
/// A damped spring on one float: each call pulls velocity toward targetValue by springiness, damps
/// it by decay times deltaTime, and then advances currentValue. The Transform is written before the
/// step, so each call shows the value from the previous call.
/// </summary>
public class AniOnce_Spring : AniOne
{

    public float springiness;
    public float decay;
    public float velocity = 10;

    public float targetValue;

    public float currentValue;

    public float numOfTimePassOrigin;
    public int numOfTimePassOriginBeforeEnd;
    //start at an origin

    public bool isLargerThanOrigin = true;

    public float originValue = 1;


    public void UpdateScale()
    {
        myT.localScale = new Vector3(originValue + currentValue, originValue + currentValue, originValue + currentValue);
        // Example: springiness 0.5, decay 2, velocity 10, target 0, current 0 and deltaTime 0.02
        // give velocity 10 - 10*2*0.02 = 9.6 and currentValue 0.192, while the scale written on
        // this call was originValue + 0.
        velocity += (targetValue - currentValue) * springiness - velocity * decay * Time.deltaTime;
        currentValue += velocity * Time.deltaTime;
    }

    public void UpdateScaleWithCheck()
    {
        myT.localScale = new Vector3(originValue + currentValue, originValue + currentValue, originValue + currentValue);
        velocity += (targetValue - currentValue) * springiness - velocity * decay * Time.deltaTime;
        currentValue += velocity * Time.deltaTime;

        // A crossing of originValue is detected from the scale just written, and
        // isLargerThanOrigin flips so that the next crossing counted is in the other direction.
        // With numOfTimePassOriginBeforeEnd set to 3, the animation ends on the third crossing,
        // and with the default true the first crossing counted is a fall below originValue.
        if ((isLargerThanOrigin && myT.localScale.x < originValue) || (!isLargerThanOrigin && myT.localScale.x > originValue))
        {
            isLargerThanOrigin = !isLargerThanOrigin;
            if (++numOfTimePassOrigin >= numOfTimePassOriginBeforeEnd)
            {
                End();
            }
        }
    }

    public void UpdatePositionY()
    {

        // currentValue is added to the current y on every call rather than to a stored base, so y
        // moves by currentValue each call.
        myT.position = new Vector3(myT.position.x, myT.position.y + currentValue, myT.position.z);
        velocity += (targetValue - currentValue) * springiness - velocity * decay * Time.deltaTime;
        currentValue += velocity * Time.deltaTime;
    }
    public void UpdatePositionYWithCheck()
    {

        myT.position = new Vector3(myT.position.x, myT.position.y + currentValue, myT.position.z);
        velocity += (targetValue - currentValue) * springiness - velocity * decay * Time.deltaTime;
        currentValue += velocity * Time.deltaTime;

        // Compares the absolute world y with originValue and counts each crossing in
        // numOfTimePassOrigin.
        if ((isLargerThanOrigin && myT.position.y < originValue) || (!isLargerThanOrigin && myT.position.y > originValue))
        {
            isLargerThanOrigin = !isLargerThanOrigin;
            ++numOfTimePassOrigin;
        }
    }
}


/// <summary>
/// A Vector3 spring that uses one shared springiness and decay for all three axes; currentValue is
/// added to myT's position on every call, so it acts as a per-call offset.
/// </summary>
public class AnimateOnceV3_Spring : AniOne
{
    public float springiness;
    public float decay;
    public Vector3 velocity;

    public Vector3 targetValue;

    public Vector3 currentValue;

    public float numOfTimePassOrigin;
    public int numOfTimePassOriginBeforeEnd;
    //start at an origin

    public bool isLargerThanOrigin = true;


    public void UpdatePosition()
    {

        myT.position += currentValue;
        velocity += (targetValue - currentValue) * springiness - velocity * decay * Time.deltaTime;
        currentValue += velocity * Time.deltaTime;
    }

    public void UpdateLocalPosition()
    {

        myT.localPosition += currentValue;
        velocity += (targetValue - currentValue) * springiness - velocity * decay * Time.deltaTime;
        currentValue += velocity * Time.deltaTime;
    }

}
