/*
 * Drives a Transform, Material or TextMesh from AnimationCurves, or moves a Transform at a
 * constant velocity, with one update method per target property. Each curve method adds
 * Time.deltaTime to timePassed, samples the curve at that time and writes the result, so it is
 * meant to be called once per tick, for instance through UpdateControl.myEvent, which the Init
 * methods subscribe to. Those Init methods set aimTime to the time of the last keyframe.
 * Self_AniCurve passes each sampled value to a caller's delegate instead of writing a property.
 */
using UnityEngine;

// Animate once
public class AniOnce_AniCurve : AniOne
{
    /// <summary>
    /// Sampled at timePassed for the x component; curveY and curveZ feed y and z in the same way,
    /// and each method reads only the curves for the axes it writes.
    /// </summary>
    public AnimationCurve curveX;
    public AnimationCurve curveY;
    public AnimationCurve curveZ;

	public AniOnce_AniCurve()
	{
	}

	/// <summary>
	/// Only x comes from the curve; y and z are read back from the Transform on each call, so other
	/// code can move those axes at the same time. Ends once timePassed reaches aimTime: with
	/// aimTime 1 and ticks of 0.3, that is the fourth call, at 1.2.
	/// </summary>
	public void UpdatePositionX()
	{
		// In Unity a destroyed object compares equal to null, so this check ends the animation
		// before the property access would throw.
		if (myT == null){
			End();
			return;
		}
		timePassed += Time.deltaTime;
		myT.position = new Vector3(curveX.Evaluate(timePassed), myT.position.y, myT.position.z);

		if (timePassed >= aimTime){
			End();
		}		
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
        {
            End();
        }
    }

	/// <summary>
	/// Has no aimTime check, so it stops itself only when myT is null.
	/// </summary>
	public void UpdatePositionXY()
	{
		if (myT == null){
			End();
			return;
		}
		timePassed += Time.deltaTime;
		myT.position = new Vector3(curveX.Evaluate(timePassed), curveY.Evaluate(timePassed), myT.position.z);
	}

	public void UpdatePosition()
	{
		if (myT == null){
			End();
			return;
		}
		timePassed += Time.deltaTime;
		myT.position = new Vector3(curveX.Evaluate(timePassed), curveY.Evaluate(timePassed), curveZ.Evaluate(timePassed));
	}


	public void UpdateLocalPositionX()
	{
		if (myT == null){
			End();
			return;
		}
		timePassed += Time.deltaTime;
		myT.localPosition = new Vector3(curveX.Evaluate(timePassed), myT.localPosition.y, myT.localPosition.z);
		
		if (timePassed >= aimTime){
			End();
		}		
	}


	public void UpdateLocalPositionXY()
	{
		if (myT == null){
			End();
			return;
		}
		timePassed += Time.deltaTime;
		myT.localPosition = new Vector3(curveX.Evaluate(timePassed), curveY.Evaluate(timePassed), myT.localPosition.z);
	}

	public void UpdateLocalPosition()
	{
		if (myT == null){
			End();
			return;
		}
		timePassed += Time.deltaTime;
		myT.localPosition = new Vector3(curveX.Evaluate(timePassed), curveY.Evaluate(timePassed), curveZ.Evaluate(timePassed));
	}

	public void UpdateRotateX()
	{
		timePassed += Time.deltaTime;
		if (myT == null){
			End();
			return;
		}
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
		if (myT == null){
			End();
			return;
		}
		timePassed += Time.deltaTime;
		myT.eulerAngles = new Vector3(curveX.Evaluate(timePassed), curveY.Evaluate(timePassed), curveZ.Evaluate(timePassed));
	}

	/// <summary>
	/// Writes localScale, so curve values are scale factors and a key of 0 collapses that axis.
	/// </summary>
	public void UpdateScaleX()
	{
		timePassed += Time.deltaTime;
		myT.localScale = new Vector3(curveX.Evaluate(timePassed), myT.localScale.y, myT.localScale.z);
	}

	public void UpdateScaleXY()
	{
		if (myT == null){
			End();
			return;
		}
		timePassed += Time.deltaTime;
		myT.localScale = new Vector3(curveX.Evaluate(timePassed), curveY.Evaluate(timePassed), myT.localScale.z);

		if (timePassed >= aimTime){
			End();
		}		
	}

	public void UpdateScale()
	{
		timePassed += Time.deltaTime;
		myT.localScale = new Vector3(curveX.Evaluate(timePassed), curveY.Evaluate(timePassed), curveZ.Evaluate(timePassed));
	}
}

/// <summary>
/// Fades only the alpha of a Material or a TextMesh, chosen by the Init overload that is called; r,
/// g and b are read back on each call and kept.
/// </summary>
public class AniOnceColor_AniCurve : AniOne
{
	public AnimationCurve curveAlpha;
	public Material mat;
	public TextMesh textMesh;

	public AniOnceColor_AniCurve()
	{
	}

	/// <summary>
	/// Builds the curve, subscribes UpdateAlpha to UpdateControl.myEvent, records it in
	/// updateFunction for GoToBegin, and sets aimTime from the last key, so keys at 0 and 0.5 give
	/// an aimTime of 0.5. An empty keyframe array throws at the last-key lookup.
	/// </summary>
	public AniOnceColor_AniCurve Init(Material mat, Keyframe[] keyFrameAlpha)
	{
		curveAlpha = new AnimationCurve(keyFrameAlpha);
		this.mat = mat;
		UpdateControl.myEvent += new VoidDelegate(UpdateAlpha);
		updateFunction = new VoidDelegate(UpdateAlpha);
		aimTime = keyFrameAlpha[keyFrameAlpha.Length - 1].time;

		return this;
	}

	public AniOnceColor_AniCurve Init(TextMesh textMesh, Keyframe[] keyFrameAlpha)
	{
		curveAlpha = new AnimationCurve(keyFrameAlpha);
		this.textMesh = textMesh;
		UpdateControl.myEvent += new VoidDelegate(UpdateTextAlpha);
		updateFunction = new VoidDelegate(UpdateTextAlpha);
		aimTime = keyFrameAlpha[keyFrameAlpha.Length - 1].time;

		return this;
	}

	public override AnimationCurve[] GetCurve ()
	{
		return new AnimationCurve[1]{curveAlpha};
	}

	public override void GoToBegin ()
	{
		timePassed = 0f;
		// Delegates compare equal when both target and method match, so this is true only after
		// the Material overload of Init; otherwise textMesh is expected to be set.
		if (updateFunction == new VoidDelegate(UpdateAlpha)){
			mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, curveAlpha.Evaluate(0f));
		}
		else{
			textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, curveAlpha.Evaluate(0f));
		}
	}

	public void UpdateAlpha()
	{
		if (mat == null){
			End();
			return;
		}
		timePassed += Time.deltaTime;
		mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, curveAlpha.Evaluate(timePassed));
		
		if (timePassed >= aimTime){
			End();
		}		
	}

	public void UpdateTextAlpha()
	{
		if (textMesh == null){
			End();
			return;
		}
		timePassed += Time.deltaTime;
		textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, curveAlpha.Evaluate(timePassed));
		
		if (timePassed >= aimTime){
			End();
		}		
	}
}

public class Self_AniCurve : AniOne
{
	public AnimationCurve curve;
	/// <summary>
	/// Receives each sampled value and can set its ref bool to request an early End().
	/// </summary>
	VoidDelegateFloatRefBool _del;

	public Self_AniCurve()
	{

	}

	public Self_AniCurve Init(VoidDelegateFloatRefBool del, Keyframe[] keyFrame)
	{
		_del = del;
		curve = new AnimationCurve(keyFrame);
		aimTime = keyFrame[keyFrame.Length-1].time;
		UpdateControl.myEvent += new VoidDelegate(MyUpdate);
		updateFunction = new VoidDelegate(MyUpdate);
		return this;
	}

	public override AnimationCurve[] GetCurve ()
	{
		return new AnimationCurve[1]{curve};
	}

	public override void GoToBegin ()
	{
		timePassed = 0f;
        bool stopRequested = false;
        // Passes a plain 0 rather than curve.Evaluate(0f), and any stop request set here is
        // ignored.
        _del(0f, ref stopRequested);
	}

	public void MyUpdate()
	{
		timePassed += Time.deltaTime;
        bool stopRequested = false;
        // stopRequested is reset on every call, so a request counts only for the call that made
        // it. With keys (0,0) and (1,10) and timePassed at 0.5, the delegate receives 5.
        _del(curve.Evaluate(timePassed), ref stopRequested);
		if (timePassed >= aimTime || stopRequested){
			End();
		}
	}
}

// Const velocity
public class AniOnce_ConstVelocity : AniOne
{
	/// <summary>
	/// Scaled by Time.deltaTime on each call, so it is in units per second: (2,0,0) with a 0.25
	/// tick moves 0.5 on x. None of these methods end by themselves.
	/// </summary>
	public Vector3 velocity;

	public AniOnce_ConstVelocity()
	{
	}

	public void UpdatePosition()
	{
		myT.position += velocity * Time.deltaTime;
	}

	public void UpdateLocalPosition()
	{
		myT.localPosition += velocity * Time.deltaTime;
	}

	public void UpdateScale()
	{
		myT.localScale += velocity * Time.deltaTime;
	}

	public void UpdateRotate()
	{
		myT.eulerAngles += velocity * Time.deltaTime;
	}

	public void UpdateLocalRotate()
	{
		myT.localEulerAngles += velocity * Time.deltaTime;
	}
}
