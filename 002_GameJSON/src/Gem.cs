/*
 * Abstract base for gem objects, holding a cached object, transform, renderer and mesh, with
 * overridable renderer show and hide.
 */
using UnityEngine;

public abstract class Gem : JO
{
	public bool 		isLockedFromEnableR;
	
	public GameObject 	myGO;

	public Transform	myT;

	public Renderer 	myR;
	
	public Mesh			mesh;
	
	public virtual void EnableR() {
		myR.enabled = true;
	}
	
	public virtual void DisableR() {
		myR.enabled = false;
	}
}
