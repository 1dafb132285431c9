using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The trees of one forest tile: Setup gathers the trees and gives each a texture,
/// ChangeTexture swaps the textures (trunk set and leaf set alternate between the trees),
/// SetAlpha fades them out (true) or in, SetAlphaNow does it at once.
/// </summary>
public class FairyTailForestTreeCollection : MonoBehaviour
{
	public List<FairyTailForestTree> trees = new List<FairyTailForestTree>();
	public float fadedAlpha = 0.3f;

	public void Setup()
	{
		if (trees.Count == 0)
		{
			trees.AddRange(GetComponentsInChildren<FairyTailForestTree>());
		}
		SetAlphaNow(false);
	}

	public void ChangeTexture(Texture2D[] textures, Texture2D[] textures2)
	{
		for (int i = 0; i < trees.Count; i++)
		{
			Texture2D[] set = (i % 2 == 0 || textures2 == null || textures2.Length == 0) ? textures : textures2;
			if (set == null || set.Length == 0 || trees[i] == null) continue;
			trees[i].SetTexture(set[i % set.Length]);
		}
	}

	public void SetAlpha(bool faded)
	{
		for (int i = 0; i < trees.Count; i++)
		{
			if (trees[i] != null) trees[i].SetTargetAlpha(faded ? fadedAlpha : 1f, false);
		}
	}

	public void SetAlphaNow(bool faded)
	{
		for (int i = 0; i < trees.Count; i++)
		{
			if (trees[i] != null) trees[i].SetTargetAlpha(faded ? fadedAlpha : 1f, true);
		}
	}
}
