// The host's part of issue 20 (the floor's mini-game): the assets the mini-game loads by path, as a build holds them:
// the packed textures and materials (blank), and the prefabs with the components their readers get from them.
using UnityEngine;

public static class MiniGameAssets
{
	public static void Put()
	{
		foreach (string sheet in new[] { "MiniGameBar_T512_RGBA4", "MS_T512_RGB4", "MS_T256_A8", "MultiPlaylIcon_T1024_RGB4",
			"MultiPlaylIcon_T512_A8", "Slicing_T1024_RGB4", "Slicing_T512_A8" })
			EngineHost.SetResource("PackedTexture/" + sheet, new Texture2D(2, 2));   // TexManager's sheets
		EngineHost.SetResource("BossResources/puzzleBoardDecorationMat", new Material((Shader)null));
		Prefab<ParticleSystem>("MiniGame/ChargeEnergyExplodePS");   // the burst at the button as the game starts
		Prefab<ParticleEmitter>("MiniGame/combo5PS");   // a board cell's spark
		Prefab<tk2dUIMask>("MiniGame/objMask");   // the board's masks as it opens and closes
	}

	static void Prefab<T>(string path) where T : Component
	{
		GameObject prefab = (GameObject)Resources.Load(path);
		if (prefab.GetComponent<T>() == null) prefab.AddComponent<T>();
	}
}
