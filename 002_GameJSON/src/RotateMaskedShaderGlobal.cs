/*
 * Each frame, a prefab-loaded singleton writes a shared rotation time and its sine and cosine into
 * a list of materials.
 */
using UnityEngine;

public class RotateMaskedShaderGlobal : iMonoBehaviour {
    private static RotateMaskedShaderGlobal _instance = null;
	public Material[] sharedMat;
	
	private bool inited;
	private float setRotateTime = 0;

    /// <summary>
    /// Loads the prefab on the first call, detaches it from any parent, moves it to a distant
    /// position and names it. Later calls return the same object.
    /// </summary>
    public static RotateMaskedShaderGlobal GetInstance()
	{
		if (_instance == null)
		{
			_instance = ResourcesManager.PrefabLoader.Load<RotateMaskedShaderGlobal>(ResourcesManager.PrefabLoader.ID.RotateMaskedShaderGlobal_Prefab);
			_instance.transform.parent = null;
			_instance.transform.localPosition = new Vector3(10000,20000,30000);
			_instance.name = "[RotateMaskedShaderGlobal]";
    	}
		
		return _instance;
    }

	void Update(){
		// Time advances at a tenth of frame time and wraps at π. Because 12π is six whole turns,
		// the sine and cosine of 12 times it stay continuous across the wrap.
		this.setRotateTime += Time.deltaTime / 10;
		if(setRotateTime > Mathf.PI)
			setRotateTime -= Mathf.PI;
		
		float sinValue = Mathf.Sin (12 * setRotateTime);
		float cosValue = Mathf.Cos (12 * setRotateTime);
		
		foreach (Material mat in sharedMat) {
			mat.SetFloat("_RotaTime", setRotateTime);
			mat.SetFloat("_s", sinValue);
			mat.SetFloat("_c", cosValue);
		}
	}
}
