using UnityEngine;

/// <summary>
/// One star of a card's rarity row (CardViewRareStar_Prefab): SetRare gives it the look of the card's rarity
/// (sprite "rareStar" + rarity; 0 is an unlit star, which plays no effects); the flash and bright particles
/// play when it is lit (their start delays are set by the frame so the stars light one after another).
/// </summary>
public class RareStarIcon : MonoBehaviour {

	public ParticleSystem effectFlash_PS;
	public ParticleSystem effectBright_PS;

	public void SetRare(int rare) {
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		if (sprite != null) {
			sprite.SetSprite(rare > 0 ? "rareStar" + rare : "rareStar0");
		}
		if (rare > 0) {
			if (effectFlash_PS != null) effectFlash_PS.Play();
			if (effectBright_PS != null) effectBright_PS.Play();
		} else {
			if (effectFlash_PS != null) { effectFlash_PS.Stop(); effectFlash_PS.Clear(); }
			if (effectBright_PS != null) { effectBright_PS.Stop(); effectBright_PS.Clear(); }
		}
	}
}
