/*
 * Copies the prefab references set in the inspector into GUILibObject's static fields, then
 * removes itself. InitGUILib calls Init before GUILib.Init.
 */
using UnityEngine;

public class InitGUIPrefab : MonoBehaviour {
	public GameObject textPrefab;
	public tk2dTextMesh TKTextMesh;
	public Texture dialogTexture;
	public Texture dialogTexture2;
	public Shader dialogBoxBackgroundShader;
	public Texture innerBoxTexture;
	public Texture buttonTexture;
	public Texture scrollBarInnerTex;
	public Texture scrollBarOutterTex;
	public tk2dTextMesh dialogBoxText;
	public tk2dTextMesh tkSpecialText;
	public JText jText;
	public JTextSeparate jTextSeparate;

	public InitGUIPrefab instance;

	/// <summary>
	/// Only textPrefab is instantiated, as an inactive copy whose TextMesh and Renderer are cached.
	/// The JText prefabs are stored as given and initialised in place.
	/// </summary>
	public void Init(){
		GUILibObject.textPrefab = Instantiate(textPrefab);
		GUILibObject.textPrefab.active = false;
		GUILibObject.textMesh = GUILibObject.textPrefab.GetComponent<TextMesh>();
		GUILibObject.textRenderer = GUILibObject.textPrefab.GetComponent<Renderer>();
		
		GUILibObject.jTextPrefab = jText;
		GUILibObject.jTextPrefab.Init();

		GUILibObject.jTextSeparatePrefab = jTextSeparate;
		GUILibObject.jTextSeparatePrefab.Init();

		Destroy(this);
	}
}
