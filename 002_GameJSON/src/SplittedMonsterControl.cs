/*
 * Breaks an object into a grid of mesh pieces and animates them drifting apart under a volumetric
 * light effect. Init copies the object's material, tints it black and splits the mesh with
 * ModifyMesh.Split. It gathers the pieces into one DisplayMeshes and builds the light effect from
 * the same meshes around a new light source, with everything parented under RestoreGameplay's
 * skill effect transform and hidden. Play shows both and hooks MyUpdate into UpdateControl's
 * event; Destroy unhooks it and removes the objects.
 */
using UnityEngine;

public class SplittedMonsterControl {
	
	DisplayMeshes pieceDisplayMesh;
	VolumetricLightEffectControlV2 volumetricLightControl;
	Material pieceMaterial;
	Transform lightSourceT;
	public void Init(Transform t,int widthPortion=10,int heightPortion=10) {
        // Copying the shared material keeps the black tint and shader off the original object.
        pieceMaterial = new Material(t.GetComponent<Renderer>().sharedMaterial);
		pieceMaterial.shader=Shader.Find("Eltator/LerpColor2Side");
		pieceMaterial.color=Color.black;
		Transform[] pieceT=ModifyMesh.Split(t,widthPortion,heightPortion,pieceMaterial);
		pieceDisplayMesh=new DisplayMeshes(pieceT,pieceMaterial);
		// The separate piece objects go once their meshes are held by DisplayMeshes.
		for(int i=0;i<pieceT.Length;i++) {
			GameObject.Destroy(pieceT[i].gameObject);
		}
		
		Material material2=new Material(Shader.Find("Eltator/VertexColor2Side"));
		
		lightSourceT=new GameObject().transform;
		lightSourceT.position=t.position;
		
		volumetricLightControl=new VolumetricLightEffectControlV2(pieceDisplayMesh.myMeshes,material2,lightSourceT);
		volumetricLightControl.displayMeshes.myR.enabled=false;
		volumetricLightControl.displayMeshes.myT.parent=RestoreGameplay.skillEffectDestoryWhenDeactivateT;
		
		pieceDisplayMesh.myT.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
		pieceDisplayMesh.myR.enabled=false;
		
		
		lightSourceT.parent=RestoreGameplay.skillEffectDestoryWhenDeactivateT;
		
		// The first geometry is built with the light at the object's position; the source then
		// moves to the world origin.
		pieceDisplayMesh.UpdateVerticesAndColor();
		volumetricLightControl.Update();
		lightSourceT.position=new Vector3(0,0,0);
	}
	
	public void Play() {
		pieceDisplayMesh.myR.enabled=true;
		volumetricLightControl.displayMeshes.myR.enabled=true;
		// Subscribes to the update event; Destroy unsubscribes before it nulls the fields
		// MyUpdate reads.
		UpdateControl.myEvent+=MyUpdate;
	}
	
	public void Destroy() {
		UpdateControl.myEvent-=MyUpdate;
		GameObject.Destroy(volumetricLightControl.displayMeshes.myGO);
		GameObject.Destroy(pieceDisplayMesh.myGO);
		
		pieceDisplayMesh=null;
		volumetricLightControl=null;
	}
	
	void MyUpdate() {
		for(int i=0;i<pieceDisplayMesh.myMeshes.Length;i++) {
			// Random.value is in 0 to 1, so each frame pieces only move toward positive x, y and
			// z, grow, and turn one way.
			pieceDisplayMesh.myMeshes[i].position+=new Vector3(Random.value,Random.value,Random.value)*Time.deltaTime;
			pieceDisplayMesh.myMeshes[i].scale+=new Vector3(Random.value,Random.value,Random.value)*Time.deltaTime;
			pieceDisplayMesh.myMeshes[i].eulerAngles+=new Vector3(Random.value,Random.value,Random.value)*Time.deltaTime;
		}
		
		volumetricLightControl.ChangeDeltaAlpha(-0*Time.deltaTime);
		
		// The light lengthens by 10 units per second.
		volumetricLightControl.lightLength+=10*Time.deltaTime;
		lightSourceT.Translate(Vector3.forward*0);
		
		// Both meshes are rebuilt each frame after the pieces change.
		pieceDisplayMesh.UpdateVerticesAndColor();
		volumetricLightControl.Update();
	}

}
