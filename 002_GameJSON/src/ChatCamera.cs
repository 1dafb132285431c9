/*
 * Builds the chat camera once from a prefab, detaches it to the scene root and keeps it in a
 * static field. It also loads the chat UI textures and sets a viewport that pillarboxes narrow
 * screens. Setup and GetCamera both recompute the same viewport rectangle, so it follows
 * Common.ratio whenever either is called.
 */
using UnityEngine;

public class ChatCamera : iMonoBehaviour
{
	public static ChatCamera instance;

	public Transform dialogRoot;
	public ResourcesManager.TextureLoader.LiquidableAssets[] bundleAssets;

	public static ChatCamera GetInstance()
	{
		if (instance == null)
		{
			// Created lazily on the first call; later calls return the cached instance without
			// redoing any setup.
			instance = ResourcesManager.PrefabLoader.Load<ChatCamera>(ResourcesManager.PrefabLoader.ID.ChatCam_Prefab);
			instance.transform.parent = null; // Single instance - never be the children of any

			// Chat has independent setup  -  since it has no parent!
			instance.Setup();

			// Below a 1.5 ratio the viewport narrows to ratio*2/3 of the screen width and is
			// centred. For example, ratio 1.2 gives width 0.8 and x 0.1. At ratio 1.5 the width
			// reaches 1, so the two branches join without a jump.
			if (Common.ratio < 1.5f)
			{
				float vp_width = 640f / (960f / Common.ratio);
				instance.camera.rect = new Rect((1f - vp_width) / 2, 0, vp_width, 1);
			}
			else
				instance.camera.rect = new Rect(0, 0, 1, 1);

			// Half-height of 480 gives a view 960 units tall, matching the 960 used in the width
			// formula.
			GetCamera().orthographicSize = 480;
		}
		return instance;
	}

	public void Setup()
	{
		// Moves the chat rig far from the origin, away from other scene content.
		transform.position = new Vector3(-30000, -30000, -30000);

		_CheckAssets();

		// When called from GetInstance, instance is already assigned, so the viewport is set here
		// as well.
		if (instance != null)
		{
			if (Common.ratio < 1.5f)
			{
				float vp_width = 640f / (960f / Common.ratio);
				instance.camera.rect = new Rect((1f - vp_width) / 2, 0, vp_width, 1);
			}
			else
				instance.camera.rect = new Rect(0, 0, 1, 1);
		}
	}

	public static Camera GetCamera()
	{
		// Returns null until GetInstance has created the camera; it does not create one.
		if (instance == null)
			return null;

		if (Common.ratio < 1.5f)
		{
			float vp_width = 640f / (960f / Common.ratio);
			instance.camera.rect = new Rect((1f - vp_width) / 2, 0, vp_width, 1);
		}
		else
			instance.camera.rect = new Rect(0, 0, 1, 1);

		return instance.GetComponent<Camera>();
	}

	void _CheckAssets()
	{
		ResourcesManager.TextureLoader.LoadUIMaterialsTextures(bundleAssets, false);
	}
}
