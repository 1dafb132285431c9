/*
 * Scrolls the _MaskTex offset of the shared material at xOffSetSpeed per second, jumping to -1
 * once it passes 1. A static flag lets only one instance run; later ones destroy themselves.
 */
using UnityEngine;

public class MoveMatOffSet : iMonoBehaviour {
	public float xOffSetSpeed=2;
	private Material mat;
	private static bool inited=false;
	
	void Awake(){
		if(!inited){
			inited=true;
			mat=renderer.sharedMaterial;		
		}else{
			enabled=false;
			Destroy(this);
		}
	}
	void OnDestroy(){
		// Only the instance that holds the material clears the flag.
		if(mat!=null) inited=false;
	}
	void Update(){
		Vector2 offSet=mat.GetTextureOffset("_MaskTex");
		offSet+=new Vector2(xOffSetSpeed*Time.deltaTime,0);
		
		if(offSet.x>1) offSet=new Vector2(-1,offSet.y);
		mat.SetTextureOffset("_MaskTex",offSet);		
	}	
}
