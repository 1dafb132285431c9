/*
 * Loads an icon button from a prefab and puts the given texture on its renderer. The parented
 * overload also reparents it and zeroes its local position, but leaves its scale unchanged.
 */
using UnityEngine;

public class IMIcon : Button {
	public Renderer userTex_Renderer;
	
	public static IMIcon Create(Texture2D tex) {
		IMIcon item = ResourcesManager.PrefabLoader.Load<IMIcon>(ResourcesManager.PrefabLoader.ID.IMIcon_Prefab);
		item.init(tex);
		return item;
	}
	
	public static IMIcon Create(Texture2D tex, Transform parent) {
		IMIcon item = IMIcon.Create(tex);
		item.transform.parent = parent;
		item.transform.localPosition = Vector3.zero;
		return item;
	}
	
	public void init(Texture2D tex) {
		// Renderer.material gives this renderer its own material instance, so the texture change
		// stays on this icon.
		userTex_Renderer.material.mainTexture = tex;
	}
}
