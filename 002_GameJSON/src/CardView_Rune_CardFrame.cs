using UnityEngine;

/// <summary>
/// The info panel of a rune's card view: the rune's id name, name, type and charging type, and one star per
/// star of the rune (the star sprites beyond it hidden).
/// </summary>
public class CardView_Rune_CardFrame : MonoBehaviour {

	public TextContent runeID_TC;
	public TextContent name_TC;
	public TextContent type_TC;
	public TextContent chargingType_TC;
	public tk2dSprite[] star_Sprites;

	public void Setup(Rune rune) {
		if (rune == null) {
			return;
		}
		if (runeID_TC != null) runeID_TC.Text = rune.feverIdName;
		if (name_TC != null) name_TC.Text = rune.name;
		if (type_TC != null) type_TC.Text = rune.typeName;
		if (chargingType_TC != null) chargingType_TC.Text = rune.chargingTypeName;
		if (star_Sprites != null) {
			for (int i = 0; i < star_Sprites.Length; i++) {
				if (star_Sprites[i] != null) {
					star_Sprites[i].gameObject.SetActive(i < rune.star);
				}
			}
		}
	}
}
