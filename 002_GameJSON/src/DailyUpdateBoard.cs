/*
 * Shows a singleton daily-announcement dialog. DownloadImage turns server announcement records
 * into static AnnouncementInfo entries and starts their banner downloads. Setup then builds the ad
 * slide panel, calls ChatBubbleController.DeactivateUnable and polls once a second through Waiting
 * until every counted download has reported or the wait runs out. _Show fills a
 * DailyUpdateListAdapter with one DailyUpdateItem.Content per entry and hands it to a
 * DailyUpdateListPrefab built with DailyUpdateItem rows, which size their own banner, text and
 * colliders. A tap reaching OnButtonClicked toggles that entry's Extra and copies the heights the
 * row measured back into the adapter. The static fields outlive any one board, so DownloadImage
 * must run before Setup or the board closes at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DailyUpdateBoard : iMonoBehaviour {
	/// <summary>
	/// Singleton reference; GetInstance fills it lazily and _Destroy or ForceDestory destroy its
	/// GameObject.
	/// </summary>
	public static DailyUpdateBoard instance = null;

	public GameObject root;
	public GameObject container;
	public GameObject slideContainer;
	public Button btn_Close;
	public TextContent tc_Title;
	public TextContent tc_InviteCode;
	public Button btn_OpenMoreInformation;
	/// <summary>
	/// Where the close tween switches to when no onClosed callback is given; ViewIndex.NONE falls
	/// back to the world map.
	/// </summary>
	private ViewIndex backViewIndex;
	private Action onClosed;
	DailyUpdateListPrefab listPrefab;
	/// <summary>
	/// _Show replaces this with a fresh adapter, and _Close walks whichever adapter is current to
	/// destroy banner textures, so before _Show it is empty and _Close frees nothing.
	/// </summary>
	DailyUpdateListAdapter adapter = new DailyUpdateListAdapter();
	public DailyUpdateNewUserTextButton dailyUpdateNewUserText_GO;
	public ResourcesManager.TextureLoader.LiquidableAssets[] liquidableAssets;

	public GameObject dailyBoardMaskTop;
	public GameObject dailyBoardMaskBot;

	private DailyUpdateAdsSlidePanel adsSlidePanel = null;

	/// <summary>
	/// Loads the prefab only when no instance exists; once the board's GameObject is destroyed,
	/// Unity's null comparison makes the next call load a fresh one.
	/// </summary>
	public static DailyUpdateBoard GetInstance() {
		if (instance == null) {
			instance = ResourcesManager.PrefabLoader.Load<DailyUpdateBoard>( ResourcesManager.PrefabLoader.ID.DailyUpdateBoard_Prefab );
		}

		return instance;
	}

	/// <summary>
	/// Resets the shared download state, then builds one AnnouncementInfo per record, in order,
	/// into itemInfoList; SetInfo starts a download for each record with a non-empty imgUrl. A null
	/// or empty array returns early and leaves the previous list and flags untouched.
	/// </summary>
	public static void DownloadImage(GameJSON.AnnouncementInformation[] announcementInfo) {
		if (announcementInfo == null || announcementInfo.Length <= 0) {
			return;
		}

		needDownloadCount = 0;
		// Captured by every callback from this call, so completions are counted per call while
		// needDownloadCount is the shared target.
		int downloadCompletedCount = 0;

		// Cleared first, so a second call replaces the list rather than appending to it.
		DailyUpdateBoard.itemInfoList.Clear();

		DailyUpdateBoard.downloadCompleted = false;

		for(int i = 0; i < announcementInfo.Length; i++) {

			if (!string.IsNullOrEmpty(announcementInfo[i].imgUrl)) {
				needDownloadCount++;
			}

			// needDownloadCount is a running total here and is final only on the last entry. With
			// no image URLs at all, downloadCompleted is set to true there, so Waiting shows
			// the board on its first tick.
			if (i == announcementInfo.Length - 1 && needDownloadCount <= 0) {
				DailyUpdateBoard.downloadCompleted = true;
			}

			DailyUpdateItem.AnnouncementInfo itemInfo = new DailyUpdateItem.AnnouncementInfo();
			itemInfo.SetInfo(i, announcementInfo[i].type, announcementInfo[i].eventStartTime, announcementInfo[i].eventEndTime, announcementInfo[i].title, announcementInfo[i].info, announcementInfo[i].imgUrl, (type) => {
				// Runs once per started download and counts it even when no texture came back, so
				// a failed image still lets the board open.
				downloadCompletedCount++;

				// Example: three records with URLs give needDownloadCount 3, and the third
				// callback, in whatever order they arrive, sets downloadCompleted. Records without
				// a URL never call back, because SetInfo returns before downloading.
				if(downloadCompletedCount >= needDownloadCount) {
					DailyUpdateBoard.downloadCompleted = true;

					Debug.Log("ALL Download Completed...");
				}
			});
			DailyUpdateBoard.itemInfoList.Add(itemInfo);
		}
	}

	/// <summary>
	/// Stores the return target and callback on the singleton, prepares the ad panel and overlays,
	/// then shows the busy indicator and polls Waiting; an empty itemInfoList closes the board
	/// straight away.
	/// </summary>
	public void Setup(ViewIndex backViewIndex, Action onClosed = null){
		if(instance != null) {
			instance.backViewIndex = backViewIndex;
			instance.onClosed = onClosed;
		}

		// Paired with ChatBubbleController.ActivateEnable in _Destroy and ForceDestory.
		ChatBubbleController.DeactivateUnable();

		_CheckAssets();

		adsSlidePanel = DailyUpdateAdsSlidePanel.Create(transform);
		slideContainer = adsSlidePanel.gameObject;
		// Placed at the safe-area centre x and world y 430; _Show later resets its local position
		// and scale.
		slideContainer.transform.position = new Vector3(Common.SCREEN_SAFE_AREA_CENTER_X, 430.0f, slideContainer.transform.position.z);

		if(dailyUpdateNewUserText_GO != null) {
			// The text starts fully transparent (alpha 0) before its animation begins.
			dailyUpdateNewUserText_GO.GetComponent <Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			dailyUpdateNewUserText_GO.StartAnimation();
		}

		//daily_update_head
		if(dailyBoardMaskTop != null) {
			// Adds the offset to the current position, so each Setup call on the same board shifts
			// the mask again.
			dailyBoardMaskTop.transform.localPosition = new Vector3(dailyBoardMaskTop.transform.localPosition.x, dailyBoardMaskTop.transform.localPosition.y + Common.DAILYUPDATE_BOARD_TOP_MASK_Y, dailyBoardMaskTop.transform.localPosition.z);
		}

		//daily_update_footer
		if(dailyBoardMaskBot != null) {
			dailyBoardMaskBot.transform.localPosition = new Vector3(dailyBoardMaskBot.transform.localPosition.x, dailyBoardMaskBot.transform.localPosition.y + Common.DAILYUPDATE_BOARD_BOT_MASK_Y, dailyBoardMaskBot.transform.localPosition.z);
		}

		if(adsSlidePanel != null) {
			//wait for next loading time	
		} else {
			listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionWithIcon_Prefab, _storedPosition);
		}

		// An empty list means DownloadImage was not called or received no records.
		if(itemInfoList.Count > 0) {			
			Game.NetworkWaiting();

			StartCoroutine(Waiting(16));
		} else {
			_Close();
		}

	}

	private void _CheckAssets() {
		ResourcesManager.TextureLoader.LoadUIMaterialsTextures(liquidableAssets);
	}

	/// <summary>
	/// Polls once a second by starting a new coroutine with one second less. Waiting(16) checks at
	/// 1, 2, ... 17 seconds and shows the board at the first check where downloadCompleted is set,
	/// or at the 17th when seconds has reached 0. A timeout forces downloadCompleted true, so the
	/// flag matches the shown board.
	/// </summary>
	public IEnumerator Waiting(float seconds) {
		//wait for generating image...
		yield return new WaitForSeconds(1);

		if (seconds <= 0 || downloadCompleted) {
			downloadCompleted = true;
			Game.NetworkCompleted();
			_Show();
		} else {
			seconds--;
			StartCoroutine(Waiting(seconds));
		}
	}

	/// <summary>
	/// Builds the list from itemInfoList and animates the dialog in; it checks the list again, so
	/// an empty list still closes.
	/// </summary>
	private void _Show()  {

		if(itemInfoList.Count > 0) {
			tc_Title.Text = Locale.t("DIALOG_401");

			tc_InviteCode.Text = Locale.t("LABEL_1305") + " " + Game.runtimeData.user.authCode;

			adapter = new DailyUpdateListAdapter();

			for(int i = 0; i < itemInfoList.Count; i++) {
				// Content.Create reads each banner from the file cache keyed by the MD5 of the
				// entry's url.
				adapter.Add(DailyUpdateItem.Content.Create(itemInfoList[i].type, itemInfoList[i].startTime, itemInfoList[i].endTime, itemInfoList[i].title, itemInfoList[i].info, itemInfoList[i].url, itemInfoList[i].imgTexture));
			}

			// The scroll position starts at the top on each show; the list's callback keeps it
			// updated as the user scrolls.
			_storedPosition = 0f;
			listPrefab = DailyUpdateListPrefab.Create(root.transform, (float position) => _storedPosition = position);
			listPrefab.scrollAreaRect = new Rect(0f, 530, 605, 540);
			listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.DailyUpdateItem_Prefab, _storedPosition);
			listPrefab.onButtonClicked = OnButtonClicked;

			transform.parent = MenuLayer.dialogLayer_T;
			transform.localPosition = new Vector3(0, 0, 100);
			// Starts at zero scale so the tween grows the dialog after a 0.2 s delay, over 0.25 s.
			container.transform.localScale = Vector3.zero;

			iTween.ScaleTo(container, iTween.Hash("scale", Vector3.one, "delay", 0.2f, "time", 0.25f));

			if(slideContainer != null) {
				slideContainer.transform.localScale = Vector3.zero;
				slideContainer.transform.localPosition = new Vector3(0, 0, -240.0f);
				iTween.ScaleTo(slideContainer, iTween.Hash("scale", Vector3.one, "delay", 0.2f, "time", 0.25f));
			}


			btn_Close.onTap = _Close;
			btn_OpenMoreInformation.onTap = _OpenMoreInformation;

			// Lets input through again and makes the back key close the dialog.
			ViewController.block = false;
			ViewController.SetDialogBackPress(_Close);

			transform.localScale = Vector3.one;
		} else {
			_Close();
		}
	}

	bool buttonWait = false;
	/// <summary>
	/// Finds the row whose Content is the same object as data, toggles its expanded flag, lets the
	/// item lay itself out again and copies the measured heights into the adapter before refreshing
	/// the list.
	/// </summary>
	public void OnButtonClicked(object data, ScrollMenuOption listOption) {
		if(buttonWait) {
			return;
		}

		buttonWait = true;
		// Debounce: taps within 0.2 s of the last accepted one are dropped until ButtonEnable
		// clears the flag.
		Invoke("ButtonEnable", 0.2f);

		DailyUpdateItem.Content content = data as DailyUpdateItem.Content;
		DailyUpdateItem item = listOption as DailyUpdateItem;

		for(int i = 0; i < adapter.Count; i++) {
			DailyUpdateItem.Content innerContent = adapter.GetData(i) as DailyUpdateItem.Content;
			
			// Reference equality, so only the tapped row matches even when two entries hold equal
			// text.
			if(innerContent == content) {
				adapter.SetExpanded(i);
				
				if(adapter.GetExpanded(i)) {
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					adapter.SetExpandedHeight(i, item.ShowDetails(true));
					// Only an expanding row scrolls into view; collapsing keeps the current scroll
					// position.
					listPrefab.GoToPosition(-item.transform.localPosition.y + 5, null);
				} else {
					AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
					adapter.SetExpandedHeight(i, item.HideDetails(false));
				}
			}
		}
		
		listPrefab.Refresh(adapter);
	}

	void ButtonEnable() {
		buttonWait = false;
	}
	 
	public void OnItemTapped(object data, ScrollMenuOption listOption){
	}

	private void _OpenMoreInformation() {
		int time = 3;
		NativePlugins.OpenUrl(Game.runtimeData.externalSocialUrl, () => {}, Core.Config.WEBVIEW_CLOSE_BUTTON_DELAY, time);
	}

	/// <summary>
	/// Closes in two steps: immediate cleanup of textures and the ad panel, then a 0.25 s shrink
	/// whose completion picks the next view and destroys the board. onClosed takes priority over
	/// backViewIndex, and with neither the world map opens.
	/// </summary>
	private void _Close(){
		AudioController.sfx.Play( TOS.SfxId.BACK_PRESS ); //For buzz effect

		Debug.Log("Closed");

		// Forces full scale first so the shrink tween runs from 1 to 0 even if the open tween had
		// not finished.
		container.transform.localScale = Vector3.one;
		if(slideContainer != null) {
			slideContainer.transform.localScale = Vector3.one;
			iTween.ScaleTo(slideContainer, iTween.Hash("scale", Vector3.zero, "time", 0.25f, "oncomplete", (Action<object>)((newVal) => {
			})));	
		}

		//clean Assets
		for(int i = 0; i < adapter.Count; i++) {
			// Each Content loaded its banner in _Show, and the textures are destroyed here as the
			// board goes away.
			DailyUpdateItem.Content innerContent = adapter.GetData(i) as DailyUpdateItem.Content;
			Destroy(innerContent.bannerTexture);
		}

		if(adsSlidePanel != null) {
			adsSlidePanel.CleanImageTexture();
		}

		iTween.ScaleTo(container, iTween.Hash("scale", Vector3.zero, "time", 0.25f, "oncomplete", (Action<object>)((newVal) => {
			if(onClosed != null) {
				onClosed();
			} else if(backViewIndex != ViewIndex.NONE) {

				ViewController.SwitchView(backViewIndex);
			} else {
				ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
			}

			_Destroy();
		})));

	}

	/// <summary>
	/// The same teardown as _Destroy, without the close animation or view switch.
	/// </summary>
	public void ForceDestory() {
		if(DailyUpdateBoard.instance != null) {
			ChatBubbleController.ActivateEnable();
			Destroy(DailyUpdateBoard.instance.gameObject);
		}
	}

	private void _Destroy() {
		if(DailyUpdateBoard.instance != null) {
			ChatBubbleController.ActivateEnable();
			Destroy(DailyUpdateBoard.instance.gameObject);
		}
	}

	/// <summary>
	/// Builds 16 fake announcements; the incoming array is ignored and replaced.
	/// </summary>
	public static GameJSON.AnnouncementInformation[] SetTesting(GameJSON.AnnouncementInformation[] announcementInfo) {
		
		announcementInfo = new GameJSON.AnnouncementInformation[16];

		//test by real image
		const bool TEST_USING_IMAGE = false;
		// With the flag false the URL array is empty, so every imgUrl below is empty and
		// DownloadImage marks downloads complete at once.
		string[] TEST_IMAGE_URL_ARRAY = TEST_USING_IMAGE ? Core.Config.TEST_IMAGE_URL_ARRAY : new string[] {};

		string debugContent = string.Empty;

		debugContent += "Android 9.31 版本已經推出了，召喚師可自行下載更新。如召喚師在進行遊戲時出現以下異常情況，可盡快進行更新，以確保遊戲正常運作。\n";
		debugContent += "《神魔之塔》 Android 9.31 版本已修復問題 ：\n";
		debugContent += "- 主動技能「因念成劍 ‧ 水」追打效果出現異常。\n";
		debugContent += "- 當敵人技能為消除指定數目符石時，符石盤上有機會留下符石消除的殘影。\n";
		debugContent += "- 任命副會長時，系統訊息圖示顯示異常。\n";
		debugContent += Common.ColorText("- 「星辰之翼 ‧ 梅塔特隆」與「碎羽墮落者」合體後主動技能觸發條件錯誤。\n", 255, 160, 000);
		debugContent += "- 發動技能「芒星法陣」時同時使用主動技能「界限突破」，有機會出現卡機情況。\n";
		debugContent += "- 當敵人技能為消除指定數目符石時，於同一回合消除太多指定屬性符石時有機會出現卡機情況。 \n";

		for (int i = 0; i < announcementInfo.Length; i++) {
			
			announcementInfo[i] = new GameJSON.AnnouncementInformation();

			// Each entry's text grows by one sentence, so later entries are longer; the last entry
			// is reset to that single sentence.
			debugContent += "This is a daily update announcement testing information only. ";
			if(i == announcementInfo.Length-1) {
				debugContent = "This is a daily update announcement testing information only. ";
			}
			announcementInfo[i].type = "Test Type - " + i;
			announcementInfo[i].eventStartTime = Common.getTimeStamp();
			// Integer Random.Range excludes the upper bound, so the end falls 0 to 7 days after
			// now; 0 days yields a single-date time string.
			announcementInfo[i].eventEndTime = Common.getTimeStamp() + (86400 * UnityEngine.Random.Range(0, 8));
			announcementInfo[i].title = "[" + i + "]  【《神魔之塔》 Android 9.31 版本更新公告】";
			announcementInfo[i].info = debugContent;
			announcementInfo[i].imgUrl = i < TEST_IMAGE_URL_ARRAY.Length ? TEST_IMAGE_URL_ARRAY[i] : string.Empty;

		}

		return announcementInfo;
	}

	//liquid_ui use
	private static float _storedPosition = 0f;
	/// <summary>
	/// Filled by DownloadImage and read by Setup and _Show; shared by every board instance.
	/// </summary>
	public static List<DailyUpdateItem.AnnouncementInfo> itemInfoList = new List<DailyUpdateItem.AnnouncementInfo>();
	/// <summary>
	/// Number of records with an image URL in the latest DownloadImage call.
	/// </summary>
	public static int needDownloadCount = 0;
	/// <summary>
	/// Set when every counted download has reported, when there were none, or when Waiting times
	/// out.
	/// </summary>
	public static bool downloadCompleted = false;
}

/// <summary>
/// One list row: banner, type, date range and title, plus the detail text when expanded; it
/// measures itself and reports heights through its Extra.
/// </summary>
public class DailyUpdateItem : ScrollMenuOption {
	public class Content {
		public string typeTitle;
		public string timeString;
		public string title;
		public string detail;
		public Texture2D bannerTexture;

		public Content() {

		}

		/// <summary>
		/// The banner comes from persistentDataPath/AnnouncementInfo/&lt;MD5 of url&gt;.png, built
		/// from the same folder name and hash that SetInfo passes to SingleImageDownloader.
		/// </summary>
		public static Content Create(string type, int startTime, int endTime, string title, string detail, string url, Texture2D texture = null) {			
			Content newContent = new Content();
			newContent.typeTitle = type;
			newContent.timeString = _GetTimeString(startTime, endTime);
			newContent.title = title;
			newContent.detail = detail;

			string localPath = Application.persistentDataPath + "/AnnouncementInfo/" + Crypto.MD5(url) + ".png";
			Texture2D texture2D = SingleImageDownloader.GetImageByPath(localPath);
			newContent.bannerTexture = texture2D;

			return newContent; 
		}

		/// <summary>
		/// Formats the range in the user's time zone. The same month and day give one date;
		/// otherwise a start before the end gives "start - end", and anything else gives the fixed
		/// text "Contradict Time".
		/// </summary>
		private static string _GetTimeString(int startTime, int endTime) {

            DateTime startTimeDuringYears = Common.getDateTimeForDisplay(startTime).AddHours(Game.runtimeData.user.timeZone);
            DateTime endTimeDuringYears = Common.getDateTimeForDisplay(endTime).AddHours(Game.runtimeData.user.timeZone);
            string timeString = string.Empty;

            // The year is not compared, so dates exactly a year apart also collapse to one date.
            if (startTimeDuringYears.Month == endTimeDuringYears.Month && startTimeDuringYears.Day == endTimeDuringYears.Day) {
                return Locale.t("LABEL_529", new object[] { "@month", Common.GetDateTimeString_Month(startTimeDuringYears), "@day", Common.GetDateTimeString_Day(startTimeDuringYears) });
            }

            // Compares raw timestamps; both got the same time-zone shift, so their order is
            // unchanged. Example: 5 March to 8 March gives two LABEL_529 dates joined by " - ".
            if (startTime < endTime) {
                return Locale.t("LABEL_529", new object[] { "@month", Common.GetDateTimeString_Month(startTimeDuringYears), "@day", Common.GetDateTimeString_Day(startTimeDuringYears) }) + " - " + Locale.t("LABEL_529", new object[] { "@month", Common.GetDateTimeString_Month(endTimeDuringYears), "@day", Common.GetDateTimeString_Day(endTimeDuringYears) });
            } else {
				timeString = "Contradict Time";
			}
			
			return timeString;
		}

		/// <summary>
		/// Takes one character of the localized LABEL_897 string at the DayOfWeek index (Sunday is
		/// 0), so that string needs at least seven characters.
		/// </summary>
		private static string _GetDayOfWeekString(DateTime dateTime) {
			int dayOfWeek = (int)dateTime.DayOfWeek;
			string dayOfWeekString = string.Empty;

			dayOfWeekString = " (" + Locale.t("LABEL_897").Substring(dayOfWeek, 1) + ")";

			return dayOfWeekString;
		}

		/// <summary>
		/// Maps a GameData.AnnoucementType value to its localized label; any other value gives
		/// "Test Type - " plus the number.
		/// </summary>
		private static string _GetTypeTitle(int type) {
			
			string typeTitle = string.Empty;
			
			switch(type) {
			case (int)GameData.AnnoucementType.NONE  :
				typeTitle = Locale.t("LABEL_887");
				break;
			case (int)GameData.AnnoucementType.OP  :
				typeTitle = Locale.t("LABEL_888");
				break;
			case (int)GameData.AnnoucementType.ACTIVITY  :
				typeTitle = Locale.t("LABEL_889");
				break;
			case (int)GameData.AnnoucementType.NEWS  :
				typeTitle = Locale.t("LABEL_890");
				break;
			case (int)GameData.AnnoucementType.COMEBACK  :
				typeTitle = Locale.t("LABEL_891");
				break;
			case (int)GameData.AnnoucementType.SEARCH  :
				typeTitle = Locale.t("LABEL_892");
				break;
			case (int)GameData.AnnoucementType.DRAW  :
				typeTitle = Locale.t("LABEL_893");
				break;
			case (int)GameData.AnnoucementType.WORLD  :
				typeTitle = Locale.t("LABEL_894");
				break;
			case (int)GameData.AnnoucementType.EVENT  :
				typeTitle = Locale.t("LABEL_895");
				break;
			case (int)GameData.AnnoucementType.PURCHASE  :
				typeTitle = Locale.t("LABEL_896");
				break;
			default:
				typeTitle = "Test Type - " + type;
				break;
			}

			return typeTitle;
		}
	}

	//local layout helper class
	public class AnnouncementInfo {
		/// <summary>
		/// Holds one announcement record and its downloaded banner; SetInfo fills it and starts the
		/// download.
		/// </summary>
		public string type = string.Empty;
		public int startTime;
		public int endTime;
		public string title = string.Empty;
		public string info = string.Empty;
		public string externalUrl = string.Empty;
		public string url = string.Empty;
		public Texture2D imgTexture;
		
		public AnnouncementInfo() {
			
		}

		/// <summary>
		/// Copies the fields and, only for a non-empty url, starts a SingleImageDownloader on a new
		/// GameObject with up to 5 retries, a 15-second limit and logging on. onCompleted receives
		/// the index passed in here.
		/// </summary>
		public void SetInfo(int index, string type, int startTime, int endTime, string title, string info, string url = "", System.Action<int> onCompleted = null, string extUrl = "") {
			this.type = type;
			this.startTime = startTime;
			this.endTime = endTime;
			this.title = title;
			this.info = info;
			this.externalUrl = extUrl;
			this.url = url;

			// With no URL there is no download and no onCompleted call, matching DownloadImage,
			// which counts only records that have a URL.
			if (string.IsNullOrEmpty(url)) {
				return;
			}

			const float MAX_DELAY_SECONDS_TO_DOWNLOAD = 15;
			const int MAX_RETRY_TIMES = 5;
			const bool LOGGING_DEBUG = true;
			
			GameObject go = new GameObject("[AnnouncementInfo]");
			string md5 = Crypto.MD5(url);
			SingleImageDownloader downloader = go.AddComponent<SingleImageDownloader>();
			downloader.Download(index, url, md5, "AnnouncementInfo",
				                             LOGGING_DEBUG, MAX_RETRY_TIMES, MAX_DELAY_SECONDS_TO_DOWNLOAD, 
				                             (returnTexture, returnIndex) => {

					if(returnTexture != null) {
						returnTexture.name = "AnnouncementInfo_" + returnIndex;

						// A negative mip bias makes the texture sample sharper mip levels when
						// drawn small.
						float miniMapBias = -0.5f;
						returnTexture.mipMapBias = miniMapBias;
						imgTexture = returnTexture;
					}
					
					// Called whether or not a texture arrived.
					if(onCompleted != null) {
						onCompleted(returnIndex);
					}

					returnTexture = null;
					Destroy(returnTexture);
					Destroy(imgTexture);
			}, null);

		}
	}

	public TextContent tc_Type;
	public TextContent tc_Time;
	public TextContent tc_Title;
	public Transform extra_T;
	public Transform itemSeparator_T;

	public TextContent tc_Detail;

	ScrollMessage scrollMessage;

	public Renderer renderer_Banner;
	public Button btn_Expand;

	private Content _content;
	private DailyUpdateListAdapter.DataWithAction.Extra _extra;

	/// <summary>
	/// Layout constants: pixel sizes divided by refSize (100) give world units, the banner width is
	/// capped at 480 px (4.8 units), maxPanelHeight (160) also pads the expanded height, and
	/// fineScale enlarges the banner by 8 percent.
	/// </summary>
	float bottomPadding = 220;
	float maxPanelWidth = 480;
	float maxPanelHeight = 160;
	float refSize = 100;
	float fineScale = 1.08f;

	public GameObject cardIconShinning_Prefab;
	public GameObject cardIconBorderShinning_Prefab;

	public BoxCollider itemCollider;
	public BoxCollider btnCollider;

	public Content GetContent() {
		return _content;
	}

	/// <summary>
	/// Binds data and extra from the base class, then restores the expanded or collapsed layout
	/// from the Extra without animation, so a rebuilt row keeps its state.
	/// </summary>
	protected override void _Init() {
		_content = data as Content;
		_extra = extra;

		_SetBanner(_content.bannerTexture);

		tc_Type.Text = _content.typeTitle;
		tc_Time.Text = _content.timeString;

		// Places the title 30 units below the banner's bottom edge, so _SetBanner must run first.
		tc_Title.transform.localPosition = new Vector3(tc_Title.transform.localPosition.x, renderer_Banner.transform.localPosition.y - renderer_Banner.bounds.size.y / 2 - 30, tc_Title.transform.localPosition.z);
		tc_Title.Text = _content.title;

		if(_extra.expanded) {
			ShowDetails(false);
		} else {
			HideDetails(false);
		}

		btn_Expand.CleanTap();
		// Expand taps go through the Extra's onButtonClicked, not through a handler on the item.
		btn_Expand.onTap = () => {
			_extra.onButtonClicked();
		};

		PlayAnimationShinning();
	}

	/// <summary>
	/// Scales a banner wider than 4.8 units down, keeping its aspect ratio. Example: 960x320 px
	/// gives 9.6x3.2, halved to 4.8x1.6, then times 1.08 gives 5.184x1.728. Its y becomes -110 -
	/// (172.8 - 160) / 2 = -116.4.
	/// </summary>
	private void _SetBanner(Texture2D texture) {
		Vector3 renderPosition = renderer_Banner.transform.localPosition;
		float originalHeight = -110;

		// For a missing texture, zero scale puts y at -110 - (0 - 160) / 2 = -30, and the banner
		// is hidden.
		if(texture == null) {
			renderer_Banner.transform.localScale = Vector2.zero;
			renderer_Banner.transform.localPosition = new Vector3(renderPosition.x, originalHeight - (renderer_Banner.transform.localScale.y * refSize - maxPanelHeight)/ 2, renderPosition.z);
			renderer_Banner.gameObject.SetActive(false);

			return;
		}

		renderer_Banner.gameObject.SetActive(true);
		float bannerWidth = texture.width / refSize;
		float bannerHeight = texture.height / refSize;
		float bannerScrollHeight = maxPanelWidth / refSize;

		if (bannerWidth > bannerScrollHeight) {
			float scale = bannerScrollHeight / bannerWidth;
			bannerWidth = bannerScrollHeight;
			bannerHeight *= scale;
		}

		renderer_Banner.material.mainTexture = texture;
		renderer_Banner.transform.localScale = new Vector3(bannerWidth * fineScale, bannerHeight * fineScale, 1);
		renderer_Banner.transform.localPosition = new Vector3(renderPosition.x, originalHeight - (renderer_Banner.transform.localScale.y * refSize - maxPanelHeight)/ 2, renderPosition.z);
	}
	
	/// <summary>
	/// Shows and measures the detail text: height is its bounds plus 20, and fullHeight is the
	/// laid-out size plus 160. Example: a 750 layout gives 910. Returns the Extra so
	/// OnButtonClicked can copy both heights.
	/// </summary>
	public DailyUpdateListAdapter.DataWithAction.Extra ShowDetails(bool animation = false) {
		btn_Expand.GetComponent<tk2dSprite>().SetSprite("ELEMENT_SHRINK");
		tc_Detail.Text = _content.detail;
		tc_Detail.SetActive(true);
		
		_extra.height = Common.GetAccurateBoundHeight(tc_Detail.textmesh) + 20;

		_extra.fullHeight = _SetColliderAndPositions(animation) + maxPanelHeight;

		return _extra;
	}
	
	/// <summary>
	/// Empties and hides the detail and sets height to 0 so the separator goes back to y 0;
	/// fullHeight is the bare laid-out size.
	/// </summary>
	public DailyUpdateListAdapter.DataWithAction.Extra HideDetails(bool animation = false) {
		btn_Expand.GetComponent<tk2dSprite>().SetSprite("ELEMENT_NEW");
		tc_Detail.Text = string.Empty;
		tc_Detail.SetActive(false);
		_extra.height = 0;
		
		_extra.fullHeight = _SetColliderAndPositions(animation);
		
		return _extra;
	}

	/// <summary>
	/// The row size is the distance from the pivot to 40 below the title's bottom, plus, with the
	/// detail shown, its height plus 320 (bottomPadding 220 and 100). Example: a title at y -150
	/// that is 40 tall gives 230, and a 200-tall detail makes 750. Also moves extra_T and the
	/// separator and resizes both colliders.
	/// </summary>
	private float _SetColliderAndPositions(bool animation = false) {
		float size = 0f;

		//Position
		size += Mathf.Abs(tc_Title.transform.localPosition.y - tc_Title.renderer.bounds.size.y - 40);

		if (tc_Detail.gameObject.activeSelf) {
			size += tc_Detail.renderer.bounds.size.y + bottomPadding + 100;
		}

		extra_T.localPosition = new Vector3(extra_T.localPosition.x, tc_Title.transform.localPosition.y - tc_Title.renderer.bounds.size.y - 40, extra_T.localPosition.z);

		// Stops a running separator tween so a quick second toggle does not compete with the
		// first.
		iTween.Stop(itemSeparator_T.gameObject);

		if (animation) {
			_TweenMoveTo(itemSeparator_T.gameObject, new Vector3(5f, -_extra.height, 0f));

		} else {
			itemSeparator_T.localPosition = new Vector3(5f, -_extra.height, 0f);
		}

		//Collider
		if(itemCollider != null) {
			itemCollider.size = new Vector3(itemCollider.size.x, size, itemCollider.size.z);
			// The centre at minus half the height makes the box extend from the pivot downward
			// over the whole row.
			itemCollider.center = new Vector3(itemCollider.center.x, itemCollider.size.y / -2, 0);
		}
		
		if(btnCollider != null) {
			// Spans from the type label to the title's bottom plus the detail height, so the
			// button collider grows with the expanded text.
			float y = Mathf.Abs(tc_Type.transform.localPosition.y - tc_Title.transform.localPosition.y) + tc_Title.renderer.bounds.size.y + _extra.height;
			btnCollider.size = new Vector3(btnCollider.size.x, y, btnCollider.size.z);
			btnCollider.center = new Vector3(btnCollider.center.x, y/ -2, 0);
		}
		
		return size;
	}

	/// <summary>
	/// Moves in local space over 0.3 s; both callbacks are empty.
	/// </summary>
	private void _TweenMoveTo(GameObject target_GO, Vector3 targetPos) {
		iTween.MoveTo(target_GO, iTween.Hash("position", targetPos, "time", 0.3f, "islocal", true, "onupdate", (System.Action<object>)((newVal) => {
		}), "oncomplete", (System.Action<object>)((newVal) => {
		})));
	}

	bool _isPlaying = false;
	/// <summary>
	/// The guard keeps one looping coroutine per item however many times _Init runs.
	/// </summary>
	public void PlayAnimationShinning() {
		
		if (_isPlaying) return;
		_isPlaying = true;

		StartCoroutine (_PlayAnimationShinning ());
	}
	
	/// <summary>
	/// Every 2.5 seconds it spawns a new pair of shine effects under the expand button at local
	/// (13, -13, -5), scale 0.25, then restarts itself as a new coroutine.
	/// </summary>
	IEnumerator _PlayAnimationShinning () {
		yield return new WaitForSeconds(0.5f);
		
		GameObject cardIconShinning = Instantiate(cardIconShinning_Prefab, new Vector3(9999f, 9999f, 9999f), Quaternion.identity) as GameObject;
		cardIconShinning.transform.parent = btn_Expand.transform;
		cardIconShinning.transform.localScale = new Vector3(0.25f, 0.25f, 1f);
		cardIconShinning.transform.localPosition = new Vector3(13f, -13f, -5f);
		
		GameObject cardIconBorderShinning = Instantiate(cardIconBorderShinning_Prefab, new Vector3(9999f, 9999f, 9999f), Quaternion.identity) as GameObject;
		cardIconBorderShinning.transform.parent = btn_Expand.transform;
		cardIconBorderShinning.transform.localScale = new Vector3(0.25f, 0.25f, 1f);		
		cardIconBorderShinning.transform.localPosition = new Vector3(13f, -13f, -5f);
		
		yield return new WaitForSeconds(2f);
		StartCoroutine (_PlayAnimationShinning ());
	}

	/// <summary>
	/// Sets the text to white at fromAlpha, then tweens alpha to toAlpha over 0.5 s, rewriting the
	/// material colour on each update.
	/// </summary>
	private void _Detail_FadeAnim(TextContent tc, float fromAlpha, float toAlpha) {
		tc.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, fromAlpha);
		
		iTween.ValueTo(tc.gameObject, iTween.Hash("from", fromAlpha, "to", toAlpha, "time", 0.5f,
		                      "onupdate", (System.Action<object>)((newVal) => {
		                              tc.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, (float)newVal);
		                      }), 
		                      "oncomplete", (System.Action<object>)((newVal) => {
		       }))
		);
	}
}

/// <summary>
/// One DataWithAction per accepted entry, each owning an Extra that keeps the expanded state and
/// measured heights while rows are rebuilt.
/// </summary>
public class DailyUpdateListAdapter {

	List<DataWithAction> dataList;

	public DailyUpdateListAdapter(){
		dataList = new List<DataWithAction>();
	}

	public int ExpandedItemCount {
		get {
			int count = 0;
			for(int i = 0; i < dataList.Count; i++) {
				if(dataList[i].extra.expanded) {
					count++;
				}
			}

			return count;
		}
	}

	/// <summary>
	/// Toggles rather than sets, so two calls restore the original state.
	/// </summary>
	public void SetExpanded(int index){
		dataList[index].extra.expanded = !dataList[index].extra.expanded;
	}
	
	/// <summary>
	/// Copies the values, not the reference, so the stored Extra keeps its own onButtonClicked.
	/// </summary>
	public void SetExpandedHeight(int index, DailyUpdateListAdapter.DataWithAction.Extra extra) {
		dataList[index].extra.height = extra.height;
		dataList[index].extra.fullHeight = extra.fullHeight;
	}

	/// <summary>
	/// Zero until the row has measured itself through ShowDetails or HideDetails and the heights
	/// were copied in.
	/// </summary>
	public float GetItemHeight(int index){
		return dataList[index].extra.fullHeight;
	}

	public bool GetExpanded(int index){
		return dataList[index].extra.expanded;
	}

	/// <summary>
	/// Adds the entry unless features names a real feature key that FeaturesComm reports as
	/// filtered; an empty string or the NONE define always adds.
	/// </summary>
	public void Add(object data, System.Action tapAction, string features = ""){
		
		bool isFiltered = false;
		
		if(!string.IsNullOrEmpty(features) && string.Compare(features, FeaturesComm.NONE_FEATURES_DEFINE_STRING) != 0) {			
			isFiltered = FeaturesComm.isFeaturesFiltered(features);
		}
		
		if(!isFiltered) {
			dataList.Add(new DataWithAction(data, tapAction));
		}
	}
	
	/// <summary>
	/// Uses the same filter, with a no-op tap action so a stored entry never has a null action.
	/// </summary>
	public void Add(object data, string features = ""){
		
		bool isFiltered = false;
		
		if(!string.IsNullOrEmpty(features) && string.Compare(features, FeaturesComm.NONE_FEATURES_DEFINE_STRING) != 0) {			
			isFiltered = FeaturesComm.isFeaturesFiltered(features);
		}
		
		if(!isFiltered) {
			dataList.Add(new DataWithAction(data, () => {}));
		}
	}
	
	/// <summary>
	/// An index at or past Count returns null; a negative index is not checked here.
	/// </summary>
	public object GetData(int index){
		if (dataList == null) {
			return null;
		}

		if(index >= dataList.Count) {
			return null;
		}
		
		return dataList[index].data;
	}
	
	public DataWithAction.Extra GetExtra(int index){
		if (dataList == null) {
			return null;
		}

		if(index >= dataList.Count) {
			return null;
		}
		
		return dataList[index].extra;
	}

	public System.Action GetAction(int index){
		if (dataList == null) {
			return null;
		}

		if(index >= dataList.Count) {
			return null;
		}

		return dataList[index].tapAction;
	}
	
	public int Count{
		get{return dataList.Count;}
	}
	
	/// <summary>
	/// Reverses in place; each Extra moves with its entry.
	/// </summary>
	public void Reverse(){
		dataList.Reverse();
	}

	public class DataWithAction {
		public object data;
		public System.Action tapAction;
		public Extra extra;

		/// <summary>
		/// Each entry starts collapsed with zero heights.
		/// </summary>
		public DataWithAction(object data, System.Action tapAction){
			this.data = data;
			this.tapAction = tapAction;
			
			extra = new Extra();
			extra.expanded = false;
			extra.height = 0;
			extra.fullHeight = 0;
		}

		public class Extra {
			public bool expanded;
			public float fullHeight;
			/// <summary>
			/// height is the detail's share (0 when collapsed); fullHeight is the whole row height
			/// returned by GetItemHeight.
			/// </summary>
			public float height;
			public System.Action onButtonClicked;
		}
	}
}
