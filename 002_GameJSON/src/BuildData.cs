/*
 * Holds one build's values on a component: locale and symbol strings, package path, output file
 * name, application name and namespace, a font and per-platform icon sets.
 */
using UnityEngine;

public class BuildData : MonoBehaviour
{
	public string simpleLocale;
	
	public string languageSymbol;
	
	public string unitypackagePath;
	
	public string builtFileName;
	
	public string languageForTheNewiBuild;
	
	public string applicationNameSpace;
	
	public string applicationName;
	
	public Font font;

	public Texture2D[] iosIconArray;
	
	public Texture2D[] androidIconArray;
}
