/*
 * Shows one ranked monster row from a Game.UserExpressDetail: a gallery card icon, the name,
 * element, race and star sprites, and a placement line with the rank movement. The displayed card
 * is built from the monster id with fixed constructor values, and the name and sprites are read
 * back from that card.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using Array = System.Array;
using Helper = global::Helper;
using User = global::User;
using LitJson;
public class ScrollMenuOptionExpress : ScrollMenuOption
{
	private GridViewDataCardIcon gvdci;
	private DataCardIcon dci;

	public TextContent title_TC;
	public CardView_MonsterName nameScrollText;
	public TextContent placement_TC;
	public tk2dSprite attributeSprite;
	public tk2dSprite typeSprite;
	public tk2dSprite raritySprite;
	public tk2dSprite newSprite;
	
	private Game.UserExpressDetail monster;
	private GameObject _iconObject;
	string tempPlacementString = string.Empty;
	protected override void _Init ()
	{
		gameObject.transform.localScale = Vector3.one;
		monster = (Game.UserExpressDetail)data;

		// The pooled icon is fetched once and re-inited on later inits. OnDestroy returns it to the pool.
		if (gvdci == null) {
			gvdci = ResourcesManager.CachedCardIconManager.GetIcon();
		}
		// The card uses the monster id with constant values, not user data.
		dci = new DataCardIcon (new Card(monster.monsterId, 99, 15, 0, 4, 0, 0, false, 0));
		dci.type = DataCardIcon.Type.GALLERY;
		gvdci.Init (dci);
		gvdci.addOn.BotText_TC.SetActive (true);
		gvdci.SetBotText (dci.card.monsterIdName);
		_panel.SetIcon (gvdci.gameObject);
		// The panel background is made fully transparent and its border hidden.
		_panel.panel_Sprite.color = new Color(0f,0f,0f,0f);
		_panel.cardIconBorder.gameObject.SetActive (false);
		
		gvdci.CleanLongTap ();
		gvdci.passThrough = true;
		gvdci.enableHover = false;
		
		title_TC.Text = gvdci.cardIcon.card.name;
		
		// prevRank -1 marks a new entry: the new sprite is shown and there is no movement text.
		// Otherwise the sign of rank minus prevRank picks LABEL_1511 or LABEL_1510 with the
		// absolute difference. For example, rank 3 from 7 gives -4, so LABEL_1510 with 4; an
		// unchanged rank gives an empty string.
		if (monster.prevRank != -1) {
			newSprite.gameObject.SetActive(false);
			if (monster.rank - monster.prevRank > 0) {
				tempPlacementString = Locale.t ("LABEL_1511", "@num", Mathf.Abs (monster.rank - monster.prevRank));
			} else if (monster.rank - monster.prevRank < 0) {
				tempPlacementString = Locale.t ("LABEL_1510", "@num", Mathf.Abs(monster.rank - monster.prevRank));
			} else {
				tempPlacementString = string.Empty;
			}
		} else {
			newSprite.gameObject.SetActive(true);
			tempPlacementString = string.Empty;
		}
		
		// The tab stays even when the movement text is empty, and is followed by the rank text.
		placement_TC.Text = tempPlacementString + "\t" + Locale.t ("LABEL_1512", "@num", monster.rank);
		placement_TC.gameObject.SetActive (true);
		
		attributeSprite.SetSprite(Common.Element2Sprite(gvdci.cardIcon.card.element));
		typeSprite.SetSprite(Common.Race2Sprite(gvdci.cardIcon.card.type,false));
		raritySprite.SetSprite(Common.Star2Sprite(gvdci.cardIcon.card.star));
	}

	void OnDestroy() {
		if (gvdci != null) {
			ResourcesManager.CachedCardIconManager.ReleaseIcon(gvdci);
		}
	}
}
