/*
 * Base for camera image effects: disables itself if effects or its shader are unsupported, builds
 * a hidden material on demand and destroys it on disable.
 */
using UnityEngine;

[RequireComponent (typeof(Camera))]
[AddComponentMenu("")]
public class ImageEffectBase : MonoBehaviour {
	public Shader shader;
	
	protected virtual void Start ()
	{
		if(!SystemInfo.supportsImageEffects)
		{
			enabled = false;
			return;	
		}
		if (!shader || !shader.isSupported)
			enabled = false;
	}
	
	Material m_Material;	
	protected Material material {
		get {
			// Created on first access; after OnDisable destroys it, this check is true again and
			// the next access builds a new one.
			if (m_Material == null) {
				m_Material = new Material (shader);
				m_Material.hideFlags = HideFlags.HideAndDontSave;					
			}			
			return m_Material;
		}
	}	

	protected virtual void OnDisable() {		
		if (m_Material) {
			DestroyImmediate(m_Material);			
		}
	}
}
