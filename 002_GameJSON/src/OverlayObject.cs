/*
 * Spawns an overlay from the prefab library's p_OverlayObject prefab and lets callers place it,
 * tint its material, and set its alpha instantly or fade it over time with iTween.
 */
using UnityEngine;

public partial class OverlayObject : iMonoBehaviour
{
	public static OverlayObject Create()
	{
        GameObject go = (GameObject)Instantiate(Boot_Prefab_Library.instance.p_OverlayObject);
		OverlayObject lol = go.GetComponent<OverlayObject>();
		return lol;
	}
	
	public void Setup(Vector3 globlePosition)
	{
		this.transform.position = globlePosition;
	}
	
	public void Setup(Color color)
	{
		this.renderer.material.color = color;
	}

	public void Setup(Vector3 globlePosition, Color color)
	{
		Setup(globlePosition);
		this.renderer.material.color = color;
	}
	
	/// <summary>
	/// A null onComplete is allowed; the wrapper checks it before the call.
	/// </summary>
	public void FadeTo(float alpha, float time, float delay = 0f, System.Action onComplete = null)
	{
		iTween.FadeTo(gameObject, iTween.Hash(
			"a", alpha, 
			"time", time, 
			"delay", delay, 
			"oncomplete", new System.Action<object>((object newVal)=> { if (onComplete != null) onComplete(); })));
	}

	public void ForceTo(float alpha)
	{
		// Color is a struct, so the alpha is changed on a copy and then written back to the
		// material.
		Color tmpColor = this.renderer.material.color;
		tmpColor.a = alpha;
		this.renderer.material.color = tmpColor;
	}

}
