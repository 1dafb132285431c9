/*
 * Drives a set of VolumetricLightEffectV2 shells for one light. The constructor builds one effect
 * per piece mesh and hands their output meshes, in the same order, to a single DisplayMeshes with
 * the shared material. Update moves every shell against lightPosT's current position, then has
 * DisplayMeshes refresh vertices and colors.
 */
using UnityEngine;

public class VolumetricLightEffectControlV2 {
	public VolumetricLightEffectV2[] lightEffect;
	public DisplayMeshes displayMeshes;
	public Transform lightPosT;
	float _lightLength;
	public float lightLength {
		get {
			return _lightLength;
		}
		// Setting lightLength copies the value into every effect's scale; until then the getter
		// returns 0, while each effect keeps its own default scale of 1.
		set {
			_lightLength = value;
			for (int i = 0; i < lightEffect.Length; i++)
			{
				lightEffect[i].scale = _lightLength;
			}
		}
	}
	
	public VolumetricLightEffectControlV2 (MyMesh[] pieceMeshes_in, Material mat, Transform lightPosT_in)
	{
		lightEffect = new VolumetricLightEffectV2[pieceMeshes_in.Length];
		MyMesh [] newMyMeshes = new MyMesh[pieceMeshes_in.Length];
		for (int i = 0; i < pieceMeshes_in.Length; i++)
		{
			lightEffect[i] = new VolumetricLightEffectV2(pieceMeshes_in[i], mat);
			newMyMeshes[i] = lightEffect[i].newMesh;
		}
		displayMeshes = new DisplayMeshes(newMyMeshes, mat);
		lightPosT = lightPosT_in;
	}
	
	public void Update()
	{
		for (int i = 0; i < lightEffect.Length; i++)
		{
			lightEffect[i].Update(lightPosT.position);
		}
		displayMeshes.UpdateVerticesAndColor();
	}
	
	/// <summary>
	/// Forwards the alpha change to each effect's output mesh.
	/// </summary>
	public void ChangeDeltaAlpha(float deltaAlpha)
	{
		for (int i = 0; i < lightEffect.Length; i++)
		{
			lightEffect[i].newMesh.ChangeDeltaAlpha(deltaAlpha);
		}
	}
	
}
