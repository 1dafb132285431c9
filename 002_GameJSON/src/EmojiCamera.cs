/*
 * Lazily creates a single emoji camera from a prefab, detaches it to the scene root, moves it far
 * from the origin and loads its listed UI textures. DeActivate clears the static reference before
 * destroying the camera, so the next GetInstance loads a new one.
 */
using UnityEngine;

public class EmojiCamera : iMonoBehaviour {

    public static EmojiCamera instance;
    public Transform dialogRoot;

    public ResourcesManager.TextureLoader.LiquidableAssets[] bundleAssets;

    public static EmojiCamera GetInstance() {
        if(instance == null) {
            instance = ResourcesManager.PrefabLoader.Load<EmojiCamera>(ResourcesManager.PrefabLoader.ID.EmojiCamera_Prefab);
            instance.transform.parent = null;
            instance.Setup();
        }
        return instance;
    }

    public void Setup() {
        this.transform.position = new Vector3(-30000, -30000, -30000);
        _CheckAssets();
    }

    /// <summary>
    /// Unlike GetInstance, returns null instead of creating the camera.
    /// </summary>
    public static Camera GetCamera() {
        if(instance == null) {return null;}
        return instance.GetComponent<Camera>();
    }
	
    public void DeActivate() {
        instance = null;
        Destroy(gameObject);
    }

    private void _CheckAssets() {
        ResourcesManager.TextureLoader.LoadUIMaterialsTextures(bundleAssets, false);
    }
}
