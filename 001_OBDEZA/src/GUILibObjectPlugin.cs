/*
 * Holds the shader that CreateRect's Texture overloads assign.
 */
using UnityEngine;

public class GUILibObjectPlugin : PluginMonoBehaviour
{
	public static Shader currentGUIShader;
}
