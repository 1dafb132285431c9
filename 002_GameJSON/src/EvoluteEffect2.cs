using UnityEngine;

/// <summary>
/// The evolution animation's stage: the monster being evolved (monster_GO, scaled from
/// scaleBaseMonster_T by its height), the evolved card, the glow, and the food (ingredient) cards
/// flying in; animation plays the sequence.
/// </summary>
public class EvoluteEffect2 : MonoBehaviour
{
	public GameObject monster_GO;
	public Transform scaleBaseMonster_T;
	public GameObject evoulteCard_GO;
	public Renderer light_R;
	public new Animation animation;
	// Card backs by rarity (Monster.RareType order), applied through the second UV set.
	public Texture2D[] cardRareTextures = new Texture2D[0];
	public GameObject[] food_GOs = new GameObject[0];

	// The evolved monster's height (the model's scale follows it).
	public float heigth;

	private int _foodCount;

	/// <summary>
	/// How many ingredient cards fly in; the food objects beyond that are hidden.
	/// </summary>
	public void GetFoodData(int count)
	{
		_foodCount = Mathf.Max(0, count);
		for (int i = 0; i < food_GOs.Length; i++)
		{
			if (food_GOs[i] != null)
			{
				food_GOs[i].SetActive(i < _foodCount);
			}
		}
		if (scaleBaseMonster_T != null && heigth > 0f)
		{
			scaleBaseMonster_T.localScale = Vector3.one * (heigth / 100f);
		}
	}

	/// <summary>
	/// Gives the card the back of its rarity.
	/// </summary>
	public void SetCardRareUv2(int rare, GameObject card)
	{
		if (card == null || rare < 0 || rare >= cardRareTextures.Length || cardRareTextures[rare] == null)
		{
			return;
		}
		Renderer renderer = card.GetComponent<Renderer>();
		if (renderer != null)
		{
			renderer.material.mainTexture = cardRareTextures[rare];
		}
	}

	/// <summary>
	/// The food objects show the ingredient cards' icons (one per card, in order).
	/// </summary>
	public void Setfood_GORender(CardIcon[] cardIcons)
	{
		int count = cardIcons != null ? cardIcons.Length : 0;
		GetFoodData(count);
		for (int i = 0; i < count && i < food_GOs.Length; i++)
		{
			if (cardIcons[i] != null && food_GOs[i] != null)
			{
				cardIcons[i].transform.parent = food_GOs[i].transform;
				cardIcons[i].transform.localPosition = Vector3.zero;
			}
		}
	}
}
