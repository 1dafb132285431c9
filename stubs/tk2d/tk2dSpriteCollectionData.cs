// Stands in for 2D Toolkit's tk2dSpriteCollectionData (a sprite atlas: the list of sprite definitions). The art is not loaded: a name the collection does not know yet is added as a blank
// definition (missing art is a blank placeholder), so ids and names stay consistent both ways.
using System.Collections.Generic;
using UnityEngine;

public partial class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	public int GetSpriteIdByName(string name)
	{
		for (int i = 0; i < spriteDefinitions.Length; i++)
		{
			if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name)
				return i;
		}
		List<tk2dSpriteDefinition> defs = new List<tk2dSpriteDefinition>(spriteDefinitions);
		tk2dSpriteDefinition def = new tk2dSpriteDefinition();
		def.name = name;
		defs.Add(def);
		spriteDefinitions = defs.ToArray();
		return spriteDefinitions.Length - 1;
	}

	public bool IsValidSpriteId(int id)
	{
		return id >= 0 && id < spriteDefinitions.Length;
	}
}

// Stands in for 2D Toolkit's tk2dSpriteDefinition: one sprite of a collection, known by its name.
public partial class tk2dSpriteDefinition
{
	public string name;
}
