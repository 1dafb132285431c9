/*
 * Moves Transforms or colors at a constant rate per second by adding velocity times Time.deltaTime
 * on each call. The WithCheck classes also compare timePassed with aimTime. On the call that
 * reaches it they write finalValue and call End(), so rounding over many ticks does not leave the
 * target short of its end value. The plural classes pair index i of myT or myMat with index i of
 * velocity.
 */
using UnityEngine;

public class AnimateOnce_ConstVelocityWithCheck : AniOne
{
    public Vector3 velocity;
    public Vector3 finalValue;

    public AnimateOnce_ConstVelocityWithCheck()
    {
    }

    public void UpdateScale()
    {
        // The step is skipped on the call that reaches aimTime, and the snap replaces it. With
        // aimTime 1 and ticks of 0.4, the value steps at 0.4 and 0.8, then snaps to finalValue at
        // 1.2.
        timePassed += Time.deltaTime;
        if (timePassed < aimTime) {
            myT.localScale += velocity * Time.deltaTime;
        } else {
            myT.localScale = finalValue;
            End();
        }
    }

    public void UpdatePosition()
    {
        timePassed += Time.deltaTime;
        if (timePassed < aimTime)
        {
            myT.position += velocity * Time.deltaTime;
        }
        else
        {
            myT.position = finalValue;
            End();
        }
    }

    public void UpdateLocalPosition()
    {
        timePassed += Time.deltaTime;
        if (timePassed < aimTime)
        {
            myT.localPosition += velocity * Time.deltaTime;
        }
        else
        {
            myT.localPosition = finalValue;
            End();
        }
    }
}

public class AnimateOnce_ConstVelocitys : AnimateMany
{
	/// <summary>
	/// Indexed together with myT, so it needs at least myT.Length entries.
	/// </summary>
	public Vector3[] velocity;

	public AnimateOnce_ConstVelocitys()
	{
	}

	public void UpdatePosition()
	{
		for (int i = 0; i < myT.Length; i++){
			myT[i].position += velocity[i] * Time.deltaTime;
		}
	}

	public void UpdateLocalPosition()
	{
		for (int i = 0; i < myT.Length; i++){
			myT[i].localPosition += velocity[i] * Time.deltaTime;
		}
	}

	public void UpdateScale()
	{
		for (int i = 0; i < myT.Length; i++){
			myT[i].localScale += velocity[i] * Time.deltaTime;
		}
	}

	public void UpdateRotate()
	{
		for (int i = 0; i < myT.Length; i++){
			myT[i].eulerAngles += velocity[i] * Time.deltaTime;
		}
	}

	public void UpdateLocalRotate()
	{
		for (int i = 0; i < myT.Length; i++){
			myT[i].localEulerAngles += velocity[i] * Time.deltaTime;
		}
	}
}


public class AnimateOnce_ConstVelocityColor : AniOne
{
	public Color velocity;
	public Material myMat;

	public AnimateOnce_ConstVelocityColor()
	{
	}

	public void UpdateSameColor()
	{
		// Color addition works per channel, alpha included, and Color does not clamp, so channels
		// can go above 1 or below 0.
		myMat.color += velocity * Time.deltaTime;	
	}
}

public class AnimateOnce_ConstVelocityColorWithCheck : AniOne
{
    public Color velocity;
    public Color finalValue;
    public Material myMat;

    public AnimateOnce_ConstVelocityColorWithCheck()
    {
    }

    public void UpdateSameColor()
    {
        timePassed += Time.deltaTime;
        if (timePassed < aimTime)
        {
            myMat.color += velocity * Time.deltaTime;
        }
        else
        {
            myMat.color = finalValue;
            End();
        }
        
    }
}

public class AnimateOnce_ConstVelocityTKColor : AniOne
{
	public Color velocity;
	public tk2dTextMesh tk;

	public AnimateOnce_ConstVelocityTKColor()
	{
	}

	public void UpdateSameColor()
	{
		tk.color += velocity * Time.deltaTime;	
		// Commit follows the color change so the tk2d text mesh applies it.
		tk.Commit();
	}
}

public class AnimateOnce_ConstVelocityColors : AnimateMany
{
	public Color[] velocity;
	public Material[] myMat;
	
	public AnimateOnce_ConstVelocityColors()
	{
	}

	public void UpdateColor()
	{
		for (int i = 0; i < myMat.Length; i++){
			myMat[i].color += velocity[i] * Time.deltaTime;	
		}
	}

	/// <summary>
	/// Every material uses velocity[0], so one entry is enough, whereas UpdateColor needs one per
	/// material.
	/// </summary>
	public void UpdateSameColor()
	{
		for (int i = 0; i < myMat.Length; i++){
			myMat[i].color += velocity[0] * Time.deltaTime;	
		}
	}
}
