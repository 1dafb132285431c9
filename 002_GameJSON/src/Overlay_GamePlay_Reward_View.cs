/*
 * Shows the loot collected so far in this battle as a dialog of icons, reached from the pause
 * menu. ShouldEnterScene builds a new DialogBuilder with the gold total and one icon per entry of
 * gamePlayLoot, and OnEnter shows it. Both the dialog's OK button and the back key return to the
 * gameplay main menu overlay.
 */
using UnityEngine;
using System.Linq;

public class Overlay_GamePlay_Reward_View : View
{
	/// <summary>
	/// Replaced by a new builder in every ShouldEnterScene, so icons from an earlier visit are not
	/// carried over; OnEnter shows whatever that call built.
	/// </summary>
	DialogBuilder db = new DialogBuilder();
	/// <summary>
	/// Monster ids listed here get the black icon, and ids in goldCardMonsters get the gold one,
	/// but only for the series rarities in the last case group. goldCardMonsters is empty, so that
	/// branch matches no id.
	/// </summary>
	private int[] blackCardMonsters = new int[] {1518, 1579, 1738}; //怪物ID
	private int[] goldCardMonsters = new int[] {}; //怪物ID

	public override void Setup (View.ViewData data = null)
	{
		base.Setup (data);
	}
	
	public override bool ShouldEnterScene ()
	{
		db = new DialogBuilder ();
		db.SetTitle (Locale.t ("DIALOG_78"));
		// The gold line is left out during guild war, so the dialog then has only a title and
		// icons.
		if (!GuildWarController.GetInstance().isGuildWar) {
			// 獲得 {@num} Gold
			db.SetMessage (Locale.t ("DIALOG_79_1", "@num", Labyrinth.totalGotMoney.ToString ()));
		}

		foreach (Loot loot in Game.runtimeData.gamePlayLoot) {
			MenuIcon cardIcon = null;
			if(loot.type == Loot.Type.MONSTER || loot.type == Loot.Type.STACKABLEMONSTER) {
				Monster.RareType rareType = loot.card.rare;
				// Stackable monsters take their rarity from the database entry for the card's
				// monsterId instead of from the card itself.
				if (loot.type == Loot.Type.STACKABLEMONSTER) {
					rareType = Game.database.monsters[loot.card.monsterId].rare;
				}
				switch (rareType) {
				case Monster.RareType.BRONZE:
					cardIcon = MenuIcon.Create (MenuIcon.IconType.CARD_BRONZE, null);
					break;
				case Monster.RareType.SILVER:
					cardIcon = MenuIcon.Create (MenuIcon.IconType.CARD_SILVER, null);
					break;
				case Monster.RareType.GOLD:
					cardIcon = MenuIcon.Create (MenuIcon.IconType.CARD_GOLD, null);
					break;
				case Monster.RareType.PLATINUM:
					cardIcon = MenuIcon.Create (MenuIcon.IconType.CARD_PLATINUM, null);
					break;
				case Monster.RareType.BLACK:
					cardIcon = MenuIcon.Create (MenuIcon.IconType.CARD_BLACK, null);
					break;
				case Monster.RareType.DISNEY:
					cardIcon = MenuIcon.Create (MenuIcon.IconType.LUCKYDRAW_DISNEY, null);
					break;
				case Monster.RareType.XYSWORD:
					cardIcon = MenuIcon.Create (MenuIcon.IconType.CARD_XYSWORD, null);
					break;
				case Monster.RareType.PALADIN:
					cardIcon = MenuIcon.Create (MenuIcon.IconType.CARD_PALADIN, null);
					break;
				case Monster.RareType.PINBALL:
					cardIcon = MenuIcon.Create (MenuIcon.IconType.CARD_PINBALL, null);
					break;
				case Monster.RareType.MONOPOLY:
					cardIcon = MenuIcon.Create (MenuIcon.IconType.CARD_MONOPOLY, null);
					break;
				case Monster.RareType.ZENTATIX:
					cardIcon = MenuIcon.Create (MenuIcon.IconType.CARD_ZENTATIX, null);
					break;
				case Monster.RareType.HxH:
					cardIcon = MenuIcon.Create (MenuIcon.IconType.CARD_HxH, null);
					break;
				case Monster.RareType.YUYUHAKUSHO:
				case Monster.RareType.YUYUHAKUSHO_V2:
					cardIcon = MenuIcon.Create (MenuIcon.IconType.CARD_YUYUHAKUSHO, null);
					break;
				case Monster.RareType.MUSICNOTEA: 
				case Monster.RareType.MUSICNOTEB:
				case Monster.RareType.MUSICNOTEC:
				case Monster.RareType.MUSICNOTED:
					cardIcon = MenuIcon.Create (MenuIcon.IconType.CARD_MUSICNOTE, null);
					break;
				case Monster.RareType.KONOSUBA:
					cardIcon = MenuIcon.Create (MenuIcon.IconType.CARD_KONOSUBA, null);
					break;
				case Monster.RareType.FAIRYTAIL:
				case Monster.RareType.FAIRYTAIL_NONDIAMOND:
					cardIcon = MenuIcon.Create (MenuIcon.IconType.CARD_FAIRYTAIL, null);
					break;
				case Monster.RareType.FALLEN:
				case Monster.RareType.THREEKINGDOM:
				case Monster.RareType.DAIWA:
				case Monster.RareType.ROUNDTABLEKNIGHT:
				case Monster.RareType.SENGOKU:
				case Monster.RareType.PILI:
				case Monster.RareType.ZODIAC_2017:
				case Monster.RareType.KOF:
				case Monster.RareType.FLOWERSPIRIT:
				case Monster.RareType.CTHULHU:
				case Monster.RareType.THREEKINGDOMVOL2:
				case Monster.RareType.EIGHTIMMORTALS:
				case Monster.RareType.CRASHFEVER:
				case Monster.RareType.INDIA:
				case Monster.RareType.THERIANTHROPY:
				case Monster.RareType.ANCIENTCELEBRITY:
					// Series rarities use the platinum icon unless the monster id is listed in one
					// of the two arrays above.
					if (Extensions.Contains (blackCardMonsters, loot.card.monsterId)) {
						cardIcon = MenuIcon.Create (MenuIcon.IconType.CARD_BLACK, null);
					} else if (Extensions.Contains (goldCardMonsters, loot.card.monsterId)) {
						cardIcon = MenuIcon.Create (MenuIcon.IconType.CARD_GOLD, null);
					} else {
						cardIcon = MenuIcon.Create (MenuIcon.IconType.CARD_PLATINUM, null);
					}
					break;
				default:
					cardIcon = MenuIcon.Create (MenuIcon.IconType.CARD_NORMAL, null);
					break;
				}
			} else if (loot.type == Loot.Type.ITEM) {
				// When dragonId is above 2000, the icon is looked up with the fixed id 2801
				// instead of the loot's itemId; gem loot follows the same rule.
				cardIcon = MenuIcon.Create (StoryItem.GetIconType (loot.dragonId>2000?2801:loot.itemId), transform);
			} else if (loot.type == Loot.Type.GEM) {
				cardIcon = MenuIcon.Create (StoryItem.GetIconType (loot.dragonId>2000?2801:loot.itemId), transform);
			}
			// Every icon goes into the dialog through AddSubView. Monster icons are created
			// without a parent, while item and gem icons start under this view's transform.
			db.AddSubView (cardIcon.gameObject);
		}

		db.AddButton(Locale.t("LABEL_OK"), () => {
			ViewController.SwitchView (ViewIndex.OVERLAY_GAMEPLAY_MAINMENU);
		});
		
		return base.ShouldEnterScene ();
	}
	
	public override float OnEnter ()
	{
		db.Show();

		return base.OnEnter ();
	}
	
	public override void OnExitDidFinish ()
	{
		base.OnExitDidFinish ();
	}
	
	public override void BackPressed ()
	{
		AudioController.sfx.Play (TOS.SfxId.BACK_PRESS);
		ViewController.SwitchView (ViewIndex.OVERLAY_GAMEPLAY_MAINMENU);
		base.BackPressed ();
	}
}
