/*
 * Holds shared shaders. Awake stores the instance, copies the inspector-assigned monster shader
 * into a static field and looks up the other statics by name. Code reading these statics depends
 * on this Awake having run first.
 */
using UnityEngine;

public class ShaderLib : MonoBehaviour {

	public static ShaderLib instance;

	public static Shader pureCoverShader;
	public static Shader monsterDieShader;
	public static Shader normalShader;
	public static Shader monsterFlashShader;
	public Shader greyShader;
	public Shader normal2SideShader;
	public static Shader inverseShader;
	public static Shader monsterShader;
	public Shader Tex2WithAlphaMap;
	public Shader Tex2WithAlphaMapWithColor;
	public Shader Tex2WithAlphaMapWithLerpShape;
	public Shader Tex2WithAlphaMapShape;
	public Shader shapeShader;
	public Shader tex_A_Shader;
	public Shader tex_noA_Shader;
	public Shader bg_Shader;
	public Shader bossAppearShader;
	public Shader vertexTex2Side;
	public Shader particleAdditiveShader;
	public Shader monsterShader_;
	public Shader additive_Shader;
	void Awake(){
		instance=this;
		monsterShader=monsterShader_;
		// Shader.Find returns null when no shader with that name is available, so a missing shader
		// leaves its field null.
		pureCoverShader=Shader.Find("Sam/PureCover");
		monsterFlashShader=Shader.Find("Sam/Monster");
		// One looked-up shader is assigned to both the normal and the monster-die fields.
		monsterDieShader=normalShader=Shader.Find("Sam/Jem");
		inverseShader=Shader.Find("Sam/InverseColor");
	}

}
