/*
 * Switches a card between effect types, each an index into VFX, VFXMaterial and cardEffectList.
 * SetUp hides the current VFX, shows every card background again, and then builds the chosen
 * type's extra objects. It builds them only when that type's cache slot is empty, and then shows
 * its VFX. Close hides the light and the current VFX but keeps _effectType, so the next SetUp
 * starts from that index.
 */
using UnityEngine;

public class CardVFXManager : MonoBehaviour {

	public GameObject[] VFX;
	public Material[] VFXMaterial;
	public GameObject[] cardBackground_GOs;

	private int _effectType;
	private GameObject[] cardEffectList;

	public GameObject light_GO;

	/// <summary>
	/// _effectType starts at 0, so a first call with 0 returns at once and sets up nothing while
	/// its effect is shown; after Close the same type is set up again.
	/// </summary>
	public void SetUp(int effectType)
	{
		if(_effectType == effectType && VFX[_effectType].activeSelf)
			return;
		
		// The cache is created on first use with one slot per VFX entry, and a filled slot means
		// that type is already built.
		if(cardEffectList == null)
		{
			cardEffectList = new GameObject[VFX.Length];
		}

		// With _effectType still 0 on the first call, this hides VFX[0].
		VFX[_effectType].SetActive(false);

		// Refine hides two backgrounds, so all of them are shown again first and that change does
		// not last into other types.
		foreach(GameObject cardBackground_GO in cardBackground_GOs)
		{
			cardBackground_GO.SetActive(true);
		}
			
		_effectType = effectType;
		switch(_effectType)
		{
			case (int)REFINE_TYPE.refine:
				if(cardEffectList[_effectType] == null)
				{
					foreach(GameObject cardBackground_GO in cardBackground_GOs)
					{
						if(cardBackground_GO.name == "GoldenFrameBot" || cardBackground_GO.name == "RefineBackground")
						{
							cardBackground_GO.SetActive(false);
						}
						else
						{
							// Each remaining background is copied under the refine VFX. The slot
							// below is overwritten on every pass, so it ends up holding the last
							// clone, which is enough to mark the type as built.
							GameObject clone = (GameObject)Instantiate(cardBackground_GO , VFX[_effectType].transform );

							// GetComponentsInChildren includes the clone itself. The name check
							// skips it, and any child with the same name, and removes the rest.
							foreach(Transform child in clone.GetComponentsInChildren<Transform>())
							{
								if(clone.transform.name == child.name)
									continue;
								Destroy(child.gameObject);
							}

							// The new material takes VFXMaterial's shader. It gets the source's
							// main texture, and its "_Alpha" comes from _MainTex for the
							// premultiplied tk2d shader and from _AlphaTex for any other.
							Material mant = new Material(VFXMaterial[_effectType]);
							Material oldDD = clone.GetComponent<MeshRenderer>().material;
							mant.mainTexture = oldDD.mainTexture;
							switch(oldDD.shader.name)
							{
								case "tk2d/PremulVertexColor":
									mant.SetTexture("_Alpha" , oldDD.GetTexture("_MainTex"));
									break;
								case "Sam/TexturesWithFadeAndAlpha":
								default:
									mant.SetTexture("_Alpha" , oldDD.GetTexture("_AlphaTex"));
									break;
							}
							clone.GetComponent<MeshRenderer>().material = mant;

							if(clone.GetComponent<tk2dSprite>() != null)
								clone.GetComponent<tk2dSprite>().isPrivateMaterial = true;
							else if(clone.GetComponent<tk2dSlicedSprite>() != null)
								clone.GetComponent<tk2dSlicedSprite>().isPrivateMaterial = true;

							cardEffectList[_effectType] = clone;

							// The copy sits one unit lower on z than the background it came from.
							clone.transform.position = new Vector3( cardBackground_GO.transform.position.x , cardBackground_GO.transform.position.y , cardBackground_GO.transform.position.z -1);

							// Instantiate appends "(Clone)" to names, which is why the cases carry
							// that suffix; an Overlay copy mirrors the active state of its source.
							switch(clone.name)
							{
								case "00. CardInfoBackground_Mesh(Clone)":
									break;
								case "Skill_Midpoint(Clone)":
									break;
								case "GoldenFrameBot(Clone)":
								case "RefineBackground(Clone)":
									clone.SetActive(false);
									break;
								case "Overlay(Clone)":
									clone.SetActive(cardBackground_GO.GetActive());
									break;								
							}
						}
					}
				}
				else
				{
					foreach(GameObject cardBackground_GO in cardBackground_GOs)
					{
						if(cardBackground_GO.name == "GoldenFrameBot" || cardBackground_GO.name == "RefineBackground")
						{
							cardBackground_GO.SetActive(false);
						}
					}
				}
				light_GO.SetActive(true);
				VFX[_effectType].SetActive(true);
				break;
			case (int)REFINE_TYPE.bloom:
				if(cardEffectList[_effectType] == null)
				{
					// Bloom copies only the first background, pushed 210 units further along z,
					// and gives it a fresh VFXMaterial material.
					cardEffectList[_effectType] = (GameObject)Instantiate(cardBackground_GOs[0] , VFX[_effectType].transform );
					cardEffectList[_effectType].transform.position = new Vector3(cardBackground_GOs[0].transform.position.x , cardBackground_GOs[0].transform.position.y , cardBackground_GOs[0].transform.position.z + 210);

					cardEffectList[_effectType].GetComponent<tk2dSlicedSprite>().isPrivateMaterial = true;
					cardEffectList[_effectType].GetComponent<MeshRenderer>().material = new Material(VFXMaterial[_effectType]);

					// Iterating a Transform visits direct children only, so deeper objects stay
					// inside the kept children.
					foreach(Transform child in cardEffectList[_effectType].transform)
					{
						if(cardEffectList[_effectType].transform.name == child.name)
							continue;
						Destroy(child.gameObject);
					}
				}

				light_GO.SetActive(true);
				VFX[_effectType].SetActive(true);

				break;
			case (int)REFINE_TYPE.stare:
				if(cardEffectList[_effectType] == null)
				{
					// Stare and original only need their slot filled so the check above passes
					// next time; light_GO is not changed for them.
					cardEffectList[_effectType] = (GameObject)Instantiate(new GameObject("placeHolder; SmokeEffect") , VFX[_effectType].transform );
				}
				VFX[_effectType].SetActive(true);
				break;
			case (int)REFINE_TYPE.original:
				if(cardEffectList[_effectType] == null)
				{
					cardEffectList[_effectType] = (GameObject)Instantiate(new GameObject("placeHolder; originalEffect") , VFX[_effectType].transform );
				}
				VFX[_effectType].SetActive(true);
				break;
			default:
				break;
		}
	}

	public void Close()
	{
		light_GO.SetActive(false);

		VFX[_effectType].SetActive(false);
	}
}
