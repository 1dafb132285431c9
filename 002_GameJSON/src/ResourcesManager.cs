/*
 * Holds the scene's shared UI prefabs, fonts, material and texture asset lists behind a static
 * instance, and offers a debug button that dumps the loaded textures to a file.
 * Boot_Prefab_Library sets the static instance in Awake, so the static getters and any other code
 * that reads instance work only after that Awake has run. Boot_Prefab_PrintTexture draws an
 * on-screen button whose click writes a sorted texture list to a numbered file under the
 * persistent data path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Boot_Prefab_Library : MonoBehaviour
{
	public static Boot_Prefab_Library instance;

	public static string str = string.Empty;

	public GameObject p_OverlayObject;

	public GameObject Dialog;

	public GameObject Dialog_Owl;

	public GameObject Dialog_Progress;

	public GameObject Dialog_AVG;

	public GameObject DialogTextMesh;

	public GameObject Name_AVG;

	public GameObject p_InformationDialog;

	public GameObject ScrollBarDialog;

	public GameObject ScrollBar;

	public GameObject ScrollMessage;

	public GameObject p_LoadingImage;

	public GameObject p_ProgressPart;

	public GameObject p_AutoResizeTextField;

	public GameObject p_InputBox;

	public GameObject p_CaptchaImage;

	public GameObject p_NotificationBar;

	public GameObject p_TestingPrefab;

	public GameObject p_TestingPrefab2;

	public GameObject p_SingleButton;

	public TextureCollectionController textureCollectionController;

	public Font font_Arial;

	public Font font_Special;

	public Material scrollTextMaterial;

	public ResourcesManager.TextureLoader.LiquidableAssets[] StoryItemAssets;

	public ResourcesManager.TextureLoader.LiquidableAssets[] EnemyPersonalDialogAssets;

	public ResourcesManager.TextureLoader.LiquidableAssets[] AVGFullScreenDialogAssets;

	public ResourcesManager.TextureLoader.LiquidableAssets[] WaveSkillIconAssets;

	public ResourcesManager.TextureLoader.LiquidableAssets[] MenuLayerExtraAssets;

	/// <summary>
	/// Each read instantiates a fresh copy of the prefab, so two reads give two separate objects.
	/// </summary>
	public static GameObject loadingImage
	{
		get
		{
			return UnityEngine.Object.Instantiate(instance.p_LoadingImage);
		}
	}

	public static GameObject progressPart
	{
		get
		{
			return UnityEngine.Object.Instantiate(instance.p_ProgressPart);
		}
	}

	private void Awake()
	{
		Common.SetRatio();
		instance = this;
		// A new TextureCollectionController is instantiated from Resources on each Awake and
		// replaces any value assigned in the inspector.
		textureCollectionController = UnityEngine.Object.Instantiate(Resources.Load<TextureCollectionController>("Prefabs/TextureCollectionController"));
		// Skips loading when the array is null or empty.
		if (MenuLayerExtraAssets != null && MenuLayerExtraAssets.Length > 0)
		{
			ResourcesManager.TextureLoader.LoadUIMaterialsTextures(MenuLayerExtraAssets, false);
		}
	}
}
public class Boot_Prefab_PrintTexture : MonoBehaviour
{
	public struct TextureInfo
	{
		public int width, height;
		public string name;
	}

	public static int NUM_PRINT = 0;

	private void OnGUI()
	{
		if (GUI.Button(new Rect(300f, 300f, 100f, 100f), "Print\nTextures"))
		{
			PrintTextures();
		}
	}

	public void PrintTextures()
	{
		// Unloading unused assets first keeps textures that nothing references out of the dump.
		Resources.UnloadUnusedAssets();
		List<TextureInfo> list = new List<TextureInfo>();
		UnityEngine.Object[] allTextures = Resources.FindObjectsOfTypeAll(typeof(Texture));
		Texture texture = null;
		foreach (UnityEngine.Object element in allTextures)
		{
			texture = (Texture)element;
			// Only textures larger than 32 on both sides are listed; e.g. a 64x32 texture is
			// skipped.
			if (texture.width > 32 && texture.height > 32)
			{
				list.Add(new TextureInfo
				{
					width = texture.width,
					height = texture.height,
					name = texture.name
				});
			}
		}
		// Largest area first: 256x256 (65536) comes before 512x64 (32768).
		IOrderedEnumerable<TextureInfo> source = from tex in list
			orderby tex.width * tex.height descending
			select tex;
		list = source.ToList();
		// Each dump goes to sw<NUM_PRINT>.txt, e.g. sw0.txt and then sw1.txt, because the static
		// counter rises after every write.
		System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(Application.persistentDataPath + "/sw" + NUM_PRINT + ".txt");
		foreach (TextureInfo item in list)
		{
			streamWriter.WriteLine(item.width + "\t" + item.height + "\t" + item.name);
		}
		streamWriter.Close();
		NUM_PRINT++;
	}
}
