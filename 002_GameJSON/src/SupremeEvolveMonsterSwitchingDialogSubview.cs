/*
 * Lays out a panel comparing a card with its supreme-evolve switch. The current card's icon sits
 * at x 0, and an icon for a new card built from supremeEvolveSwitch[0] (which must exist) sits at
 * the right edge. That new card keeps the same level, skill level, soul, refine level and skill
 * exp. The label is centered between them, and the background is PanelWidth wide by
 * PanelTopPadding plus the icon height, for example 425 by 40 + 100 = 140.
 */
using UnityEngine;

public class SupremeEvolveMonsterSwitchingDialogSubview : iMonoBehaviour
{
	public tk2dSlicedSprite Background;
	public TextContent labelSupremeEvolveSwitching;
	public float PanelTopPadding = 40f;
	public float PanelWidth = 425f;

	private CardIcon cardIconCurrentCard = null;
	private CardIcon cardIconSwitchingCard = null;

	public void Setup(Card currentCard)
	{
		float yPosition = PanelTopPadding;

		cardIconCurrentCard = CardIcon.Create(currentCard, gameObject.transform);
		cardIconCurrentCard.gameObject.transform.localPosition = new Vector3(0, 0, -10);

		cardIconSwitchingCard = CardIcon.Create(new Card(currentCard.supremeEvolveSwitch[0], currentCard.level, currentCard.skillLevel, currentCard.soul, currentCard.refineLevel, 0, currentCard.skillExp), gameObject.transform);
		cardIconSwitchingCard.gameObject.transform.localPosition = new Vector3(PanelWidth - cardIconSwitchingCard.frame_Sprite.GetBounds().size.y, 0, -10);

		yPosition += cardIconSwitchingCard.frame_Sprite.GetBounds().size.y;

		labelSupremeEvolveSwitching.gameObject.transform.localPosition = new Vector3(PanelWidth / 2, (-1 * cardIconSwitchingCard.frame_Sprite.GetBounds().size.y / 2), 0);
		labelSupremeEvolveSwitching.Text = "MENU_175";
		Background.dimensions = new Vector2(PanelWidth, yPosition);
	}
}
