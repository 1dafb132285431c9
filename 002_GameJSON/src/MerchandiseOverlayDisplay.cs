using TOS;
using UnityEngine;

/// <summary>
/// Makes the icon that shows a merchandise on a menu row or a gift-pack line, under the owner: a card's icon
/// for a card or a monster skin (the skin's picture), a rune's for a dragon craft, and the menu icon of the
/// merchandise for the rest (items, packs, keys, coins...).
/// </summary>
public class MerchandiseOverlayDisplay {

	public void InitScrollMenuOptionMerchandiseIcon(Component owner, out Button icon, Merchandise merchandise) {
		icon = null;
		if (merchandise == null) {
			return;
		}
		Transform parent = owner != null ? owner.transform : null;
		switch (merchandise.merchandiseType) {
			case RewardType.CARD:
				icon = CardIcon.Create((Card)merchandise.merchandiseContent, parent);
				break;
			case RewardType.MONSTER_SKIN:
				MonsterSkinInfo skin = (MonsterSkinInfo)merchandise.merchandiseContent;
				icon = CardIcon.Create(new Card(skin.monsterId, 1, 1, 0, 0, skin.skinUid), parent);
				break;
			case RewardType.DRAGON_CRAFT:
				Fever fever = (Fever)merchandise.merchandiseContent;
				icon = RuneIcon.Create(new Rune(fever.feverId), parent);
				break;
			default:
				icon = MenuIcon.Create(merchandise, parent);
				break;
		}
	}
}
