/*
 * Clamps a requested fill fraction into the 0 to 1 range, stores it, and pushes it to the renderer
 * material's "_Height" shader float.
 */
using UnityEngine;

public class BallTankShaderControl : iMonoBehaviour
{
	private Matrix4x4 theMatrix, theLightLineMatrix;
	
	public float filledRatio = 1.0f;

	public void AjustFilledPercent(float percent)
	{
		if(percent < 0)
		{
			percent = 0;
		}
		
		if(percent > 1)
		{
			percent = 1.0f;
		}
		this.filledRatio = percent;
		Commit();
	}
	
	private void Commit()
	{
		this.renderer.material.SetFloat("_Height", filledRatio);
	}
}
