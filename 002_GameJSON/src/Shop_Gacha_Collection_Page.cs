/*
 * Builds one page of the gacha shop screen and keeps a static, shared record of which banner
 * images have downloaded. The AddUrl overloads queue banner URLs, DownloadImage fetches them and
 * records each success in pic, and Setup later checks that record before it loads a page's banner
 * from disk. Setup picks one or two LuckydrawOption objects by page type, creates a tappable menu
 * entry for each, and fills the title, guarantee labels, special character icons and kuji pool
 * entry. Taps go through OnTap or OnTap2 to the draw calls, and the shared isFingerMoved flag
 * turns a drag into a non-tap.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Shop_Gacha_Collection_Page : MonoBehaviour
{
	/// <summary>
	/// Banner URLs to fetch, shared by every page; the AddUrl overloads keep null, empty and
	/// duplicate entries out of it.
	/// </summary>
	public static List<string> gachaUrl = new List<string>();

	/// <summary>
	/// Keyed by URL and holding an entry only for downloads that returned a texture. The stored
	/// value is a 1x1 texture that only marks success; Setup loads the real image from its file
	/// path. DownloadImage replaces the whole dictionary at the start of each round.
	/// </summary>
	private static Dictionary<string, Texture2D> pic = new Dictionary<string, Texture2D>();

	public static bool downLoadStarted = false;

	/// <summary>
	/// Set true when any download returns a texture, and this file only ever sets it true. Setup
	/// needs it together with a pic entry before it shows a banner.
	/// </summary>
	public static bool downloadComplete = false;

	/// <summary>
	/// Counts unfinished requests plus one guard that DownloadImage holds while it is still issuing
	/// requests.
	/// </summary>
	private static int pendingDownloads = 0;

	public TextContent title;

	public Transform iconTF;

	public Renderer banner;

	public Button bannerBtn;

	public Transform option1TF;

	public Transform option2TF;

	public GameObject specialCharPanel;

	public Transform kujiOptionTF;

	public Button kujiInfoBtn;

	public TextContent scLbl;

	public GachaPageType pageType;

	/// <summary>
	/// Draw option for the first slot (option1TF). Setup builds or picks it by page type, and OnTap
	/// draws with it.
	/// </summary>
	private LuckydrawOption option;

	/// <summary>
	/// Draw option for the second slot (option2TF), set only when a matching ten-draw option is
	/// found. When set, it also supplies the page's title, banner and special characters. Setup
	/// does not clear it.
	/// </summary>
	private LuckydrawOption option2;

	private Shop_Gacha_Collection_View view;

	private GameJSON.KujiDrawInfo kujiInfo;

	private GameJSON.KuJiDrawUser kujiUser;

	public GameObject guaranteeMaxCount_GO;

	public GameObject guaranteeMonsterName_GO;

	public TextContent guaranteeMaxCount_TC;

	public TextContent guaranteeMonsterName_TC;

	public float mipMapBias;

	/// <summary>
	/// Largest banner size in pixels. Setup divides both limits by 100 pixels per unit, giving 5.1
	/// by 2.7 world units.
	/// </summary>
	private float maxPanelWidth = 510f;

	private float maxPanelHeight = 270f;

	public float fineScale = 1f;

	/// <summary>
	/// Shared by every tap handler on this page. Any finger move sets it, and the next finger-up
	/// skips its action and clears it, so a drag never counts as a tap.
	/// </summary>
	private bool isFingerMoved;

	/// <summary>
	/// Adds each non-empty URL not already queued and keeps the order in which URLs first appear.
	/// </summary>
	public static void AddUrl(List<string> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			if (!string.IsNullOrEmpty(list[i]) && !gachaUrl.Contains(list[i]))
			{
				gachaUrl.Add(list[i]);
			}
		}
	}

	public static void AddUrl(string url)
	{
		if (!string.IsNullOrEmpty(url) && !gachaUrl.Contains(url))
		{
			gachaUrl.Add(url);
		}
	}

	/// <summary>
	/// Runs one download round over every queued URL. It does nothing while a round is running or
	/// when no URL is queued.
	/// </summary>
	public static void DownloadImage()
	{
		if (downLoadStarted || gachaUrl.Count <= 0)
		{
			return;
		}
		// Set before any request starts so a second call while downloads are pending returns
		// early; it is cleared once every download of this round has finished, so a later call
		// can start a new round.
		downLoadStarted = true;
		// Starting at 1 instead of 0 is the guard: a callback that fires before the loop ends
		// can't bring the count to zero and clear downLoadStarted early. With three URLs the count
		// peaks at 4, and only the last of the four decrements (three callbacks plus the one after
		// the loop) brings it to 0.
		pendingDownloads = 1;
		float expiredHours = 100f;
		int maxTriedTime = 5;
		bool isRefresh = true;
		// A fresh dictionary for each round, so earlier results are dropped and the ContainsKey
		// check below skips only keys added in this round.
		pic = new Dictionary<string, Texture2D>();
		for (int i = 0; i < gachaUrl.Count; i++)
		{
			if (string.IsNullOrEmpty(gachaUrl[i]) || pic.ContainsKey(gachaUrl[i]))
			{
				continue;
			}
			string url = gachaUrl[i];
			// The MD5 hash of the URL names the cached file, and Setup rebuilds the same name to
			// read the image back.
			string path = Crypto.MD5(url);
			// Each request gets its own GameObject carrying a SingleImageDownloader. The index i
			// comes back in the callback and is used to name the texture.
			GameObject bannerObject = new GameObject("Gacha Banner" + i);
			SingleImageDownloader downloader = bannerObject.AddComponent<SingleImageDownloader>();
			pendingDownloads++;
			downloader.Download(i, url, path, "GachaBanner", isRefresh, maxTriedTime, expiredHours, delegate(Texture2D returnTexture, int returnIndex)
			{
				// Counts down on every finish, with or without a texture, so a failed download
				// still lets the round end.
				_FinishPendingDownload();
				Debug.LogWarning("Finish download Gacha ads image");
				if (returnTexture != null)
				{
					returnTexture.name = "GachaBanner_" + returnIndex;
					// Only a 1x1 marker is stored. The downloaded texture is destroyed just below,
					// and Setup loads the image again from its file.
					pic.Add(url, new Texture2D(1, 1));
					downloadComplete = true;
				}
				UnityEngine.Object.Destroy(returnTexture);
				returnTexture = null;
			});
		}
		// Releases the guard taken before the loop. If every callback has already run, this call
		// is the one that clears downLoadStarted.
		_FinishPendingDownload();
	}

	/// <summary>
	/// Decrements the counter and, at zero or below, marks the round finished so DownloadImage may
	/// start another one.
	/// </summary>
	private static void _FinishPendingDownload()
	{
		pendingDownloads--;
		if (pendingDownloads <= 0)
		{
			downLoadStarted = false;
		}
	}

	/// <summary>
	/// Only kuji pages pass the reset to Game.KujiReset, using the info and user data stored by
	/// Setup. Other page types ignore the call.
	/// </summary>
	public void ResetKujiDraw(Action onSuccess, Action insufficient, Action exceedLimit)
	{
		if (pageType == GachaPageType.KUJI)
		{
			Game.KujiReset(kujiInfo, kujiUser, onSuccess, insufficient, exceedLimit);
		}
	}

	/// <summary>
	/// True only for a kuji page with user data whose reset count is below the allowed count. For
	/// example, 2 resets used of 3 allowed gives true, and 3 of 3 gives false.
	/// </summary>
	public bool CanResetKujiDraw()
	{
		if (pageType == GachaPageType.KUJI && kujiUser != null)
		{
			return kujiUser.kujiResetCount < kujiInfo.allowResetCount;
		}
		return false;
	}

	/// <summary>
	/// Shows a one-button dialog whose title includes the allowed reset count. It reads kujiInfo,
	/// so call it only after Setup on a kuji page.
	/// </summary>
	public void CannotResetKujiDraw()
	{
		DialogBuilder dialogBuilder = new DialogBuilder();
		dialogBuilder.SetTitle(Locale.t("DIALOG_1061", "@num", kujiInfo.allowResetCount));
		dialogBuilder.AddButton(Locale.t("LABEL_OK"));
		dialogBuilder.Show();
	}

	/// <summary>
	/// The switch sets option, and option2 where a second slot applies, and builds their menu
	/// entries. After that, the shown option decides the title, banner and special characters, and
	/// kuji pages get an extra pool entry. EVENT, ANCIENT_COIN and ANCIENT_COIN_CLOSED read
	/// drawOption directly and KUJI reads kuji directly, so callers must pass them for those types.
	/// </summary>
	public void Setup(GachaPageType type, Shop_Gacha_Collection_View view, LuckydrawOption drawOption = null, GameJSON.KujiDrawInfo kuji = null, GameJSON.KuJiDrawUser kujiUser = null)
	{
		scLbl.Text = Locale.t("LABEL_1385");
		this.view = view;
		pageType = type;
		option = drawOption;
		// Guarantee labels start hidden and are shown below only when guarantee data is found.
		if (guaranteeMaxCount_GO != null)
		{
			guaranteeMaxCount_GO.SetActive(false);
		}
		if (guaranteeMonsterName_GO != null)
		{
			guaranteeMonsterName_GO.SetActive(false);
		}
		switch (type)
		{
		case GachaPageType.EVENT:
		{
			ScrollMenuOptionWithIcon.Content content = new ScrollMenuOptionWithIcon.Content(option.title, option.menuIconType, option.bonus, option.adBonus, option.isSpecial, option.badgeCount);
			content.sparkEffect = drawOption.hasSparkEffect;
			CreateOption(content);
			break;
		}
		case GachaPageType.MAIN_A:
		{
			// The main diamond draw. Its image, display message and special characters are used
			// only while their schedules are current; otherwise they are empty or null.
			option = new LuckydrawOption(-1, LuckydrawOption.Type.DIAMOND, Locale.t("MENU_14"), Locale.t("DIALOG_7"), MenuIcon.IconType.LUCKYDRAW_DIAMOND, isSpecial: true, TOS.DrawMachineType.DIAMOND, Game.runtimeData.diamondLuckyDrawBonus, 0, null, isEnable: true, _IsOutOfTime(Game.runtimeData.luckyDrawImgUrl) ? string.Empty : Game.runtimeData.luckyDrawImgUrl.url, _IsOutOfTime(Game.runtimeData.luckyDrawDisplayMessage) ? string.Empty : Game.runtimeData.luckyDrawDisplayMessage.displayMessage, Game.runtimeData.luckyDrawMessage, _IsOutOfTime(Game.runtimeData.luckyDrawSpecialCharacter) ? null : Game.runtimeData.luckyDrawSpecialCharacter.specialCharacter, null, string.Empty, LuckydrawOption.luckyDrawConsume.DIAMOND);
			ScrollMenuOptionWithIcon.Content content = new ScrollMenuOptionWithIcon.Content(option.title, option.menuIconType, option.bonus, option.isSpecial);
			CreateOption(content);
			// The first in-period option with the DIAMOND_DRAW_TEN consume type fills the second
			// slot, and later matches are ignored.
			for (int optionIndex = 0; optionIndex < Game.runtimeData.eventLuckyDrawOptions.Count; optionIndex++)
			{
				LuckydrawOption eventOption = Game.runtimeData.eventLuckyDrawOptions[optionIndex];
				if (eventOption.bonus.isInPeriod && eventOption.consumeType == LuckydrawOption.luckyDrawConsume.DIAMOND_DRAW_TEN)
				{
					option2 = eventOption;
					ScrollMenuOptionWithIcon.Content tenDrawContent = new ScrollMenuOptionWithIcon.Content(option2.title, option2.menuIconType, option2.bonus, option2.adBonus, option2.isSpecial, option2.badgeCount);
					tenDrawContent.sparkEffect = option2.hasSparkEffect;
					CreateOption(tenDrawContent, isFirst: false);
					break;
				}
			}
			break;
		}
		case GachaPageType.MAIN_B:
		{
			// The first in-period B-pool single draw takes the first slot.
			for (int j = 0; j < Game.runtimeData.eventLuckyDrawOptions.Count; j++)
			{
				LuckydrawOption eventOption = Game.runtimeData.eventLuckyDrawOptions[j];
				if (eventOption.bonus.isInPeriod && eventOption.consumeType == LuckydrawOption.luckyDrawConsume.DIAMOND_B_POOL)
				{
					option = eventOption;
					ScrollMenuOptionWithIcon.Content content = new ScrollMenuOptionWithIcon.Content(option.title, option.menuIconType, option.bonus, option.adBonus, option.isSpecial, option.badgeCount);
					content.sparkEffect = option.hasSparkEffect;
					CreateOption(content);
					break;
				}
			}
			// The first in-period B-pool ten draw goes to the second slot when a single draw was
			// found. Otherwise it takes the first slot, so the page still has an option.
			for (int k = 0; k < Game.runtimeData.eventLuckyDrawOptions.Count; k++)
			{
				LuckydrawOption eventOption = Game.runtimeData.eventLuckyDrawOptions[k];
				if (!eventOption.bonus.isInPeriod || eventOption.consumeType != LuckydrawOption.luckyDrawConsume.DIAMOND_DRAW_TEN_B_POOL)
				{
					continue;
				}
				if (option != null)
				{
					option2 = eventOption;
					ScrollMenuOptionWithIcon.Content tenDrawContent = new ScrollMenuOptionWithIcon.Content(option2.title, option2.menuIconType, option2.bonus, option2.adBonus, option2.isSpecial, option2.badgeCount);
					tenDrawContent.sparkEffect = option2.hasSparkEffect;
					CreateOption(tenDrawContent, isFirst: false);
				}
				else
				{
					option = eventOption;
					ScrollMenuOptionWithIcon.Content content = new ScrollMenuOptionWithIcon.Content(option.title, option.menuIconType, option.bonus, option.adBonus, option.isSpecial, option.badgeCount);
					content.sparkEffect = option.hasSparkEffect;
					CreateOption(content);
				}
				break;
			}
			break;
		}
		case GachaPageType.FRIENDLY:
		{
			// The bonus image, messages and special characters come from friendDrawBonusData only
			// while it is in period.
			option = new LuckydrawOption(0, LuckydrawOption.Type.FRIEND_POINT, Locale.t("MENU_13"), Locale.t("DIALOG_8"), MenuIcon.IconType.LUCKYDRAW_FRIEND, isSpecial: false, TOS.DrawMachineType.NORMAL, Game.runtimeData.friendDrawBonus, Game.runtimeData.user.newLuckyDraw, null, isEnable: true, Game.runtimeData.friendDrawBonusData.isInPeriod ? Game.runtimeData.friendDrawBonusData.imageUrl : string.Empty, Game.runtimeData.friendDrawBonusData.isInPeriod ? Game.runtimeData.friendDrawBonusData.displayMessage : string.Empty, Game.runtimeData.friendDrawBonusData.isInPeriod ? Game.runtimeData.friendDrawBonusData.detailDescription : string.Empty, Game.runtimeData.friendDrawBonusData.isInPeriod ? Game.runtimeData.friendDrawBonusData.specialCharacter : null, null, string.Empty, LuckydrawOption.luckyDrawConsume.NONE);
			ScrollMenuOptionWithIcon.Content content = new ScrollMenuOptionWithIcon.Content(option.title, option.menuIconType, option.bonus, option.isSpecial, option.badgeCount);
			CreateOption(content);
			break;
		}
		case GachaPageType.ANCIENT_COIN:
		case GachaPageType.ANCIENT_COIN_CLOSED:
		{
			// The last argument is true when the draw's bonus is out of period.
			ScrollMenuOptionWithIcon.Content content = new ScrollMenuOptionWithIcon.Content(option.title, option.menuIconType, option.bonus, option.adBonus, option.isSpecial, option.badgeCount, ResourcesManager.PrefabLoader.ID.LuckyDrawTokenBox_Prefab, new Vector3(200f, 0f, 0f), !drawOption.bonus.isInPeriod);
			content.sparkEffect = option.hasSparkEffect;
			CreateOption(content);
			// When token exchange event info exists, a second entry is built in the second slot,
			// with a bonus spanning the event's start and end times.
			if (Game.runtimeData.tokenExchangeMonsterEventInfo != null)
			{
				LuckydrawOption luckydrawOption = option;
				Game.Bonus bonus = new Game.Bonus();
				bonus.startTime = Common.getDateTime(Game.runtimeData.tokenExchangeMonsterEventInfo.startTime);
				bonus.endTime = Common.getDateTime(Game.runtimeData.tokenExchangeMonsterEventInfo.endTime);
				bonus.displayMessage = Game.runtimeData.tokenExchangeMonsterEventInfo.displayMessage;
				bonus.messageList.Add(Game.runtimeData.tokenExchangeMonsterEventInfo.displayMessage);
				ScrollMenuOptionWithIcon.Content tokenExchangeContent = new ScrollMenuOptionWithIcon.Content(Locale.t("LABEL_1440"), MenuIcon.IconType.TOKEN_EXCHANGE, bonus, bonus, isSpecial: true, 0, ResourcesManager.PrefabLoader.ID.None, new Vector3(200f, 0f, 0f), !drawOption.bonus.isInPeriod);
				tokenExchangeContent.sparkEffect = luckydrawOption.hasSparkEffect;
				CreateOption(tokenExchangeContent, isFirst: false);
			}
			break;
		}
		case GachaPageType.KUJI:
		{
			// The kuji option shows the current kuji cost as colored text. The info and user data
			// are kept for reset checks and pool counts.
			option = new LuckydrawOption(kuji.id, LuckydrawOption.Type.KUJI, kuji.kujiDrawName, Common.ColorText(Locale.t("DIALOG_390", "@num", Game.runtimeData.consumeOption.kujiDrawCost), new Color(1f, 0.8f, 0f, 1f)), MenuIcon.IconType.LUCKYDRAW_KUJI, isSpecial: true, TOS.DrawMachineType.DIAMOND, new Game.Bonus(kuji.kujiDrawBonusMessage, kuji.startTime, kuji.endTime), 0, null, isEnable: true, kuji.imgUrl, kuji.displayMessage, kuji.kujiDrawDescription, null, null, string.Empty, LuckydrawOption.luckyDrawConsume.KUJI);
			ScrollMenuOptionWithIcon.Content content = new ScrollMenuOptionWithIcon.Content(option.title, option.menuIconType, option.bonus, option.isSpecial, 0);
			CreateOption(content);
			kujiInfo = kuji;
			this.kujiUser = kujiUser;
			break;
		}
		}
		LuckydrawOption shownOption;
		// The second option, when set, decides what the page shows.
		if (option2 != null)
		{
			shownOption = option2;
		}
		else
		{
			shownOption = option;
		}
		if (Game.runtimeData != null && Game.runtimeData.user != null)
		{
			// Guarantee data is looked up by the first option's id, even when option2 is the shown
			// option.
			GameJSON.GuaranteeDraw guaranteeDrawData = Game.runtimeData.user.GetGuaranteeDrawData(option.id);
			if (guaranteeDrawData != null && guaranteeDrawData.shouldDisplayGuarantee)
			{
				int monsterId = 0;
				GameJSON.GuaranteeEventLuckyDraw guarantee = new GameJSON.GuaranteeEventLuckyDraw();
				// TryGetValue replaces the new instance with the stored value, or with null when
				// the id is missing, so the null check below covers absent entries.
				Game.runtimeData.guaranteeEventLuckyDrawDict.TryGetValue(option.id, out guarantee);
				if (guarantee != null)
				{
					guaranteeMonsterName_GO.SetActive(true);
					guaranteeMaxCount_GO.SetActive(true);
					int drawCount = guaranteeDrawData.drawCount;
					int maxCount = guarantee.maxCount;
					// Shows the draws left before the guarantee: a max of 50 with 12 drawn shows
					// 38.
					guaranteeMaxCount_TC.Text = Locale.t("LABEL_1535", "@num", maxCount - drawCount);
					guaranteeMaxCount_TC.textmesh.characterSize = 15.3425f;
					monsterId = guarantee.monsterId;
					string monsterName = string.Empty;
					if (Game.database.monsters != null)
					{
						// Indexed directly by monster id, so the guaranteed monster must exist in
						// the database.
						monsterName = Game.database.monsters[monsterId].name;
					}
					guaranteeMonsterName_TC.Text = Locale.t("LABEL_1536", "@monster", monsterName);
					guaranteeMonsterName_TC.textmesh.characterSize = 20f;
				}
			}
		}
		title.Text = shownOption.displayMessage;
		string bannerUrl = shownOption.imageUrl;
		// An in-period ad bonus with a non-empty ad image URL replaces the normal banner.
		if (shownOption.adBonus != null && shownOption.adBonus.isInPeriod && !string.IsNullOrEmpty(shownOption.luckyDrawAdImgUrl))
		{
			bannerUrl = shownOption.luckyDrawAdImgUrl;
		}
		// The banner shows only when its URL has a pic entry, meaning it downloaded with a
		// texture, and downloadComplete is set.
		if (bannerUrl != null && bannerUrl != string.Empty && pic.ContainsKey(bannerUrl) && downloadComplete && pic[bannerUrl] != null)
		{
			banner.gameObject.SetActive(true);
			// Rebuilds the file path from the same folder name and MD5 hash that DownloadImage
			// passes to the downloader.
			string path = Application.persistentDataPath + "/" + "GachaBanner" + "/" + Crypto.MD5(bannerUrl) + ".png";
			Texture2D imageByPath = SingleImageDownloader.GetImageByPath(path);
			float pixelsPerUnit = 100f;
			// The banner is fitted into the panel and keeps its aspect ratio. For example, a
			// 1020x540 image is 10.2x5.4 units; the width limit of 5.1 halves both sides to
			// 5.1x2.7, and the height limit of 2.7 then leaves it unchanged.
			float width = (float)imageByPath.width / pixelsPerUnit;
			float height = (float)imageByPath.height / pixelsPerUnit;
			float maxWidth = maxPanelWidth / pixelsPerUnit;
			if (width > maxWidth)
			{
				float widthShrink = maxWidth / width;
				width = maxWidth;
				height *= widthShrink;
			}
			float maxHeight = maxPanelHeight / pixelsPerUnit;
			if (height > maxHeight)
			{
				float heightShrink = maxHeight / height;
				height = maxHeight;
				width *= heightShrink;
			}
			imageByPath.mipMapBias = mipMapBias;
			banner.material.mainTexture = imageByPath;
			// fineScale and the 1.08 factor are applied after the fit, so the final size can be
			// larger than the panel limits.
			banner.transform.localScale = new Vector3(width * fineScale * 1.08f, height * fineScale * 1.08f, 1f);
			// A tap without a move opens a dialog with the first option's message and detail text,
			// even when option2 is the shown option.
			bannerBtn.onFingerUp = delegate
			{
				if (!isFingerMoved)
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					DialogBuilder dialogBuilder = new DialogBuilder();
					dialogBuilder.SetTitle(option.displayMessage);
					dialogBuilder.AddButton(Locale.t("LABEL_OK"));
					dialogBuilder.SetScrollText(option.detailDescription);
					dialogBuilder.Show();
				}
				isFingerMoved = false;
			};
			bannerBtn.onFingerMove = delegate
			{
				isFingerMoved = true;
			};
		}
		else
		{
			banner.gameObject.SetActive(false);
		}
		int[] specialCharacter = shownOption.specialCharacter;
		// One icon per special character id, placed 90 units apart on x under iconTF at 0.8 scale.
		if (specialCharacter != null && specialCharacter.Length > 0)
		{
			specialCharPanel.gameObject.SetActive(true);
			for (int l = 0; l < specialCharacter.Length; l++)
			{
				Card card = new Card(specialCharacter[l], 99, 15);
				DataCardIcon data = new DataCardIcon(card, DataCardIcon.Type.GALLERY);
				data.SetInitAction((DataCardIcon _data, GridViewDataCardIcon prefab) => { });
				GridViewDataCardIcon icon = ResourcesManager.CachedCardIconManager.GetIcon(iconTF);
				// The icon's tap handlers are cleared and hover is turned off before it is set up
				// and initialized.
				icon.CleanTap();
				icon.passThrough = true;
				icon.enableHover = false;
				icon.transform.localPosition = new Vector3(90 * l, 0f);
				icon.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
				icon.Setup();
				icon.Init(data);
				icon.CloseInformation();
			}
		}
		else
		{
			specialCharPanel.gameObject.SetActive(false);
		}
		// Kuji pages get an extra entry under kujiOptionTF. Tapping it lists every pool card with
		// its remaining and starting counts. Other pages hide that slot and the info button.
		if (pageType == GachaPageType.KUJI)
		{
			kujiInfoBtn.gameObject.SetActive(false);
			ScrollMenuOptionWithIcon.Content kujiContent = new ScrollMenuOptionWithIcon.Content(Locale.t("LABEL_1478"), MenuIcon.IconType.LUCKYDRAW_KUJI, new Game.Bonus(Locale.t("LABEL_1479"), new System.DateTime(0L), new System.DateTime(3000, 1, 1)), false);
			ScrollMenuOptionWithIcon scrollMenuOptionWithIcon = ResourcesManager.PrefabLoader.Load<ScrollMenuOptionWithIcon>(ResourcesManager.PrefabLoader.ID.ScrollMenuOptionWithIcon_Prefab);
			scrollMenuOptionWithIcon.Init(kujiContent, pop_up: false);
			kujiOptionTF.gameObject.SetActive(true);
			scrollMenuOptionWithIcon.transform.SetParent(kujiOptionTF);
			scrollMenuOptionWithIcon.transform.localPosition = Vector3.zero;
			scrollMenuOptionWithIcon.gameObject.SetActive(true);
			scrollMenuOptionWithIcon.SetKujiInfoBtn();
			scrollMenuOptionWithIcon.onFingerUp = delegate
			{
				if (!isFingerMoved)
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					// Maps a card id to a Vector2 whose x is the count still in the pool and y is
					// the pool's starting count.
					Dictionary<int, Vector2> cardCounts = new Dictionary<int, Vector2>();
					int poolTotal = 0;
					int drawnTotal = 0;
					for (int poolIndex = 0; poolIndex < kujiInfo.poolList.Length; poolIndex++)
					{
						// Each pool entry is "id|count". A card id may appear only once, because
						// Dictionary.Add throws on a duplicate key.
						string[] poolEntry = kujiInfo.poolList[poolIndex].Split('|');
						int cardId = MParser.ArrayItemParseToInt(ref poolEntry, 0);
						int cardPoolCount = MParser.ArrayItemParseToInt(ref poolEntry, 1);
						cardCounts.Add(cardId, new Vector2(cardPoolCount, cardPoolCount));
						poolTotal += cardPoolCount;
					}
					if (kujiUser != null && kujiUser.drawInfo != null)
					{
						for (int drawIndex = 0; drawIndex < kujiUser.drawInfo.Length; drawIndex++)
						{
							string[] drawEntry = kujiUser.drawInfo[drawIndex].Split('|');
							int drawnCardId = MParser.ArrayItemParseToInt(ref drawEntry, 0);
							int cardDrawCount = MParser.ArrayItemParseToInt(ref drawEntry, 1);
							if (cardCounts.ContainsKey(drawnCardId))
							{
								Vector2 counts = cardCounts[drawnCardId];
								// Remaining is recomputed from the starting count: pool "101|5"
								// with drawn "101|2" gives x = 3, shown as 3/5. Drawn ids not in
								// the pool are ignored and don't add to drawnTotal.
								counts.x = counts.y - (float)cardDrawCount;
								cardCounts[drawnCardId] = counts;
								drawnTotal += cardDrawCount;
							}
						}
					}
					DialogBuilder dialogBuilder = new DialogBuilder();
					dialogBuilder.messagePosIndex = 1;
					dialogBuilder.overrideMaxSubView = 9999;
					dialogBuilder.linearSubViewScrollTriggerHeight = 500f;
					dialogBuilder.subviewScroll_bottom_padding = 15f;
					dialogBuilder.isSubviewScroll = true;
					// The title shows the cards left in the whole pool, poolTotal minus
					// drawnTotal.
					dialogBuilder.SetTitle(Locale.t("LABEL_1488", "@num", poolTotal - drawnTotal));
					if (cardCounts.Count > 0)
					{
						foreach (KeyValuePair<int, Vector2> item in cardCounts)
						{
							Card poolCard = new Card(item.Key, 99, 15);
							// A card with none left (x == 0) is dimmed.
							GameObject subView = _GetCardIconForDialog(poolCard, item.Value.x + "/" + item.Value.y, item.Value.x == 0f);
							dialogBuilder.AddSubView(subView);
						}
					}
					dialogBuilder.AddButton(Locale.t("LABEL_OK"));
					PopUpDialog popUpDialog = dialogBuilder.Show();
					// The scroll area background is made fully transparent.
					popUpDialog.scrollAreaBackground.color = new Color(1f, 1f, 1f, 0f);
				}
				isFingerMoved = false;
			};
			scrollMenuOptionWithIcon.onFingerMove = delegate
			{
				isFingerMoved = true;
			};
		}
		else
		{
			kujiOptionTF.gameObject.SetActive(false);
			kujiInfoBtn.gameObject.SetActive(false);
		}
		ChatBubbleController.Deactivate();
	}

	/// <summary>
	/// Loads a menu option prefab and parents it to the first or second slot. Its taps go to OnTap
	/// or OnTap2 to match that slot.
	/// </summary>
	private void CreateOption(ScrollMenuOptionWithIcon.Content content, bool isFirst = true)
	{
		ScrollMenuOptionWithIcon scrollMenuOptionWithIcon = ResourcesManager.PrefabLoader.Load<ScrollMenuOptionWithIcon>(ResourcesManager.PrefabLoader.ID.ScrollMenuOptionWithIcon_Prefab);
		scrollMenuOptionWithIcon.Init(content, pop_up: false);
		if (isFirst)
		{
			scrollMenuOptionWithIcon.transform.parent = option1TF;
		}
		else
		{
			scrollMenuOptionWithIcon.transform.parent = option2TF;
		}
		scrollMenuOptionWithIcon.transform.localPosition = Vector3.zero;
		scrollMenuOptionWithIcon.SetActive(true);
		scrollMenuOptionWithIcon.onFingerUp = delegate(Vector2 tmpPos)
		{
			if (!isFingerMoved)
			{
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				if (isFirst)
				{
					OnTap();
				}
				else
				{
					OnTap2();
				}
			}
			isFingerMoved = false;
		};
		scrollMenuOptionWithIcon.onFingerMove = delegate
		{
			isFingerMoved = true;
		};
	}

	/// <summary>
	/// Draws with the first slot's option. A full inventory shows InventoryRequire instead, whose
	/// callback switches to the shop menu. ANCIENT_COIN_CLOSED has no case here, so a tap on that
	/// page does nothing further.
	/// </summary>
	private void OnTap()
	{
		if (Game.runtimeData.user.inventory.isFull)
		{
			new InventoryRequire(delegate
			{
				ViewController.SwitchView(ViewIndex.SHOP_MENU);
			});
			return;
		}
		switch (pageType)
		{
		case GachaPageType.EVENT:
		case GachaPageType.ANCIENT_COIN:
		case GachaPageType.MAIN_A:
		case GachaPageType.MAIN_B:
			option.quantity = 1;
			Luckydraw.DiamondLuckyDraw(option, view.viewIdentifier);
			break;
		case GachaPageType.FRIENDLY:
			_FriendPointLuckyDrawSelection(option);
			break;
		case GachaPageType.KUJI:
		{
			// Pool and drawn totals are computed as in the kuji pool dialog, but with a List, so
			// repeated pool ids are allowed here. The draw receives the pool size and drawn count
			// through kujiTotal and kujiCount.
			List<int> poolCardIds = new List<int>();
			int poolTotal = 0;
			int drawnTotal = 0;
			for (int i = 0; i < kujiInfo.poolList.Length; i++)
			{
				string[] poolEntry = kujiInfo.poolList[i].Split('|');
				int cardId = MParser.ArrayItemParseToInt(ref poolEntry, 0);
				int cardPoolCount = MParser.ArrayItemParseToInt(ref poolEntry, 1);
				poolCardIds.Add(cardId);
				poolTotal += cardPoolCount;
			}
			if (kujiUser != null && kujiUser.drawInfo != null)
			{
				for (int j = 0; j < kujiUser.drawInfo.Length; j++)
				{
					string[] drawEntry = kujiUser.drawInfo[j].Split('|');
					int drawnCardId = MParser.ArrayItemParseToInt(ref drawEntry, 0);
					int cardDrawCount = MParser.ArrayItemParseToInt(ref drawEntry, 1);
					if (poolCardIds.Contains(drawnCardId))
					{
						drawnTotal += cardDrawCount;
					}
				}
			}
			option.quantity = 1;
			option.kujiTotal = poolTotal;
			option.kujiCount = drawnTotal;
			Luckydraw.DiamondLuckyDraw(option, view.viewIdentifier);
			break;
		}
		}
	}

	/// <summary>
	/// Acts for the second slot, with the same full-inventory check as OnTap. For ANCIENT_COIN the
	/// second slot is the token exchange entry: it opens the monster selection view while the first
	/// option's bonus is in period, and otherwise shows an explanatory dialog. KUJI and
	/// ANCIENT_COIN_CLOSED have no case.
	/// </summary>
	private void OnTap2()
	{
		if (Game.runtimeData.user.inventory.isFull)
		{
			new InventoryRequire(delegate
			{
				ViewController.SwitchView(ViewIndex.SHOP_MENU);
			});
			return;
		}
		switch (pageType)
		{
		case GachaPageType.EVENT:
		case GachaPageType.MAIN_A:
		case GachaPageType.MAIN_B:
			if (option2 != null)
			{
				option2.quantity = 1;
				Luckydraw.DiamondLuckyDraw(option2, view.viewIdentifier);
			}
			break;
		case GachaPageType.FRIENDLY:
			_FriendPointLuckyDrawSelection(option2);
			break;
		case GachaPageType.ANCIENT_COIN:
			if (option.bonus.isInPeriod)
			{
				ViewController.SwitchView(ViewIndex.TOKEN_SELECT_MONSTER);
				break;
			}
			{
				DialogBuilder dialogBuilder = new DialogBuilder();
				dialogBuilder.SetTitle(Locale.t("LABEL_1440"));
				dialogBuilder.SetMessage(Locale.t("DIALOG_530"));
				dialogBuilder.AddButton(Locale.t("LABEL_OK"));
				dialogBuilder.Show();
				break;
			}
		}
	}

	/// <summary>
	/// Lets the player pick one draw or the largest batch their friend points allow, capped at 10
	/// draws.
	/// </summary>
	private void _FriendPointLuckyDrawSelection(LuckydrawOption luckydrawOption)
	{
		int friendPointsPerDraw = 200;
		// At 200 points per draw, 950 points allow 4 draws and 2500 allow 12, clamped to 10. Under
		// 200 points allows 0, which shows the not-enough dialog and returns.
		int drawCount = Mathf.Clamp(Mathf.FloorToInt(Game.runtimeData.user.friendPoint / friendPointsPerDraw), 0, 10);
		if (drawCount == 0)
		{
			DialogBuilder dialogBuilder = new DialogBuilder();
			dialogBuilder.SetTitle(Locale.t("DIALOG_59"));
			dialogBuilder.AddSubView(MenuIcon.Create(MenuIcon.IconType.LUCKYDRAW_FRIEND).gameObject);
			dialogBuilder.AddButton(Locale.t("LABEL_OK"));
			dialogBuilder.Show();
			return;
		}
		LuckyDrawFriendOption optionSingle = ResourcesManager.PrefabLoader.Load<LuckyDrawFriendOption>(ResourcesManager.PrefabLoader.ID.LuckyDrawFriendOption_Prefab);
		LuckyDrawFriendOption optionMulti = ResourcesManager.PrefabLoader.Load<LuckyDrawFriendOption>(ResourcesManager.PrefabLoader.ID.LuckyDrawFriendOption_Prefab);
		// The single-draw entry starts selected, and its text shows the points left after one
		// draw.
		optionSingle.Init(MenuIcon.IconType.LUCKYDRAW_FRIEND, Locale.t("DIALOG_336", "@num", 1), Locale.t("DIALOG_337", "@num1", 1, "@num2", friendPointsPerDraw, "@num3", Game.runtimeData.user.friendPoint - friendPointsPerDraw));
		optionSingle.selected = true;
		optionMulti.Init(MenuIcon.IconType.LUCKYDRAW_FRIEND_MUILT, Locale.t("DIALOG_336_1", "@num", drawCount), Locale.t("DIALOG_337_1", "@num1", drawCount, "@num2", drawCount * friendPointsPerDraw, "@num3", Game.runtimeData.user.friendPoint - friendPointsPerDraw * drawCount));
		DialogBuilder selectionDialog = new DialogBuilder();
		selectionDialog.AddLinearSubView_V(optionSingle.gameObject, delegate
		{
			optionSingle.selected = true;
			optionMulti.selected = false;
		}, true);
		// The batch entry is offered only when more than one draw is affordable.
		if (drawCount > 1)
		{
			selectionDialog.AddLinearSubView_V(optionMulti.gameObject, delegate
			{
				optionSingle.selected = false;
				optionMulti.selected = true;
			}, false);
		}
		selectionDialog.SetTitle(Locale.t("DIALOG_14", "@num", Game.runtimeData.user.friendPoint));
		selectionDialog.AddButton(Locale.t("LABEL_OK"), delegate
		{
			// Index 1 is the batch entry and draws drawCount times. Any other index, including the
			// first entry, draws once.
			switch (Game.runtimeData.dialogLinearSubViewIndex)
			{
			default:
				luckydrawOption.quantity = 1;
				Luckydraw.FriendPointLuckyDraw(luckydrawOption, view.viewIdentifier);
				break;
			case 1:
				luckydrawOption.quantity = drawCount;
				Luckydraw.FriendPointLuckyDraw(luckydrawOption, view.viewIdentifier);
				break;
			}
		}, isNegativeButton: false, closeDialog: true, 500f);
		selectionDialog.AddButton(Locale.t("LABEL_CANCEL"));
		selectionDialog.Show();
	}

	/// <summary>
	/// True when the data is missing, when the start time is now or later, or when the end time is
	/// now or earlier. Content counts as current only strictly between start and end, and the other
	/// two overloads apply the same rule to their own types.
	/// </summary>
	public static bool _IsOutOfTime(GameJSON.ScheduledDisplay scheduledDisplay)
	{
		if (scheduledDisplay == null)
		{
			return true;
		}
		bool result = false;
		if (DateTime.Compare(Common.getDateTime(scheduledDisplay.startTime), Common.UtcNow) >= 0)
		{
			result = true;
		}
		else if (DateTime.Compare(Common.getDateTime(scheduledDisplay.endTime), Common.UtcNow) <= 0)
		{
			result = true;
		}
		return result;
	}

	public static bool _IsOutOfTime(GameJSON.LuckyDrawDisplayMessageData data)
	{
		if (data == null)
		{
			return true;
		}
		bool result = false;
		if (DateTime.Compare(Common.getDateTime(data.startTime), Common.UtcNow) >= 0)
		{
			result = true;
		}
		else if (DateTime.Compare(Common.getDateTime(data.endTime), Common.UtcNow) <= 0)
		{
			result = true;
		}
		return result;
	}

	public static bool _IsOutOfTime(GameJSON.LuckyDrawSpecialCharacterData data)
	{
		if (data == null)
		{
			return true;
		}
		bool result = false;
		if (DateTime.Compare(Common.getDateTime(data.startTime), Common.UtcNow) >= 0)
		{
			result = true;
		}
		else if (DateTime.Compare(Common.getDateTime(data.endTime), Common.UtcNow) <= 0)
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Builds a gallery card icon for the kuji dialog with msg as its bottom text, dimmed when
	/// isDim. Long-pressing it opens the card view.
	/// </summary>
	private GameObject _GetCardIconForDialog(Card card, string msg, bool isDim = false)
	{
		GridViewDataCardIcon gridViewDataCardIcon = ResourcesManager.PrefabLoader.Load<GridViewDataCardIcon>(ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab);
		gridViewDataCardIcon.transform.localScale = Vector3.one;
		gridViewDataCardIcon.Setup();
		DataCardIcon dataCardIcon = new DataCardIcon(DataCardIcon.Type.GALLERY, card.monsterId);
		// The init action captures msg and isDim and applies them when the icon is initialized
		// with this data.
		dataCardIcon.SetInitAction(delegate(DataCardIcon data, GridViewDataCardIcon prefab)
		{
			List<string> botTextList = new List<string> { msg };
			prefab.SetBotTextForMask(botTextList.ToArray());
			prefab.Dim(isDim);
		});
		gridViewDataCardIcon.Init(dataCardIcon);
		// The card icon's long-tap handlers are cleared before onLongTap is set below.
		gridViewDataCardIcon.cardIcon.CleanLongTap();
		gridViewDataCardIcon.onLongTap = delegate
		{
			if (PopUpDialog.instance != null)
			{
				// Moves the open dialog to a different z while the card view is up, and the close
				// callback moves it to another z value.
				PopUpDialog.instance.transform.localPosition = new Vector3(PopUpDialog.instance.transform.localPosition.x, PopUpDialog.instance.transform.localPosition.y, -7800f);
			}
			CardView cardView = CardViewController.PopUp(card, gridViewDataCardIcon, delegate
			{
			}, delegate
			{
				if (PopUpDialog.instance != null)
				{
					PopUpDialog.instance.transform.localPosition = new Vector3(PopUpDialog.instance.transform.localPosition.x, PopUpDialog.instance.transform.localPosition.y, -9500f);
				}
			});
			// The card view's tap detection is moved 1000 units back on z.
			cardView.tapDetection.transform.localPosition -= new Vector3(0f, 0f, 1000f);
		};
		return gridViewDataCardIcon.gameObject;
	}
}
