/*
 * Fills one scroll-menu row for a Floor: _Init casts the row's data to Floor, then builds stars,
 * diamonds, a card icon of the floor's monster and a ranking icon, picks a status badge and panel
 * type, and finally hands off to one of three content layouts (stage purchase, locked or normal).
 * The status property is the only writer of status_Sprite's image and heartbeat pulse, so badge
 * changes should go through it. The weekly hell floor helpers read the floor field rather than a
 * parameter, so they only work once _Init has assigned it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TOS;

public class ScrollMenuOptionWithMonsterIcon : ScrollMenuOption {
	public enum Status : int {
		NONE = 0,
		NEW  = 1,
		CLEAR = 2,
		EXTRA = 3,
		ELITE = 4,

		AWAKENING = 5,
    }

	/// <summary>
	/// Setting the status stops any running heartbeat first, so a switch such as NEW to CLEAR
	/// leaves no pulse behind; CLEAR is the one visible badge without a heartbeat, and NONE or any
	/// value outside the listed cases hides the renderer and stores NONE.
	/// </summary>
	public Status status {
		get {
			return _status;
		}
		set {
			PresetAnimation.GetHeartBeat.Stop(status_Sprite);
			switch (value) {
				case Status.CLEAR:
					_status = Status.CLEAR;
					status_Sprite.GetComponent<Renderer>().enabled = true;
					status_Sprite.spriteId = status_Sprite.GetSpriteIdByName(clear_SpriteName);
					break;

				case Status.NEW:
					_status = Status.NEW;
					PresetAnimation.GetHeartBeat.Start(status_Sprite);
					status_Sprite.GetComponent<Renderer>().enabled = true;
					status_Sprite.spriteId = status_Sprite.GetSpriteIdByName(new_SpriteName);
					break;

				case Status.EXTRA:
					_status = Status.EXTRA;
					PresetAnimation.GetHeartBeat.Start(status_Sprite);
					status_Sprite.GetComponent<Renderer>().enabled = true;
					status_Sprite.spriteId = status_Sprite.GetSpriteIdByName(extra_SpriteName);
					break;

				case Status.ELITE:
					_status = Status.ELITE;
					PresetAnimation.GetHeartBeat.Start(status_Sprite);
					status_Sprite.GetComponent<Renderer>().enabled = true;
					status_Sprite.spriteId = status_Sprite.GetSpriteIdByName(elite_SpriteName);
					break;

				case Status.AWAKENING:
					_status = Status.AWAKENING;
					PresetAnimation.GetHeartBeat.Start(status_Sprite);
					status_Sprite.GetComponent<Renderer>().enabled = true;
					status_Sprite.spriteId = status_Sprite.GetSpriteIdByName(awakening_SpriteName);
					break;

				default:
					_status = Status.NONE;
					status_Sprite.GetComponent<Renderer>().enabled = false;
					break;
			}
		}
	}

	public 	Transform 	freeText_T;
	public TextContent 		title_TC;
	public TextContent		stamina_TC;
	public TextContent 		waves_TC;

	public TextContent		itemRequire_TC;
	public tk2dSprite		itemRequire_Sprite;
	public GameObject		itemRequire_GO;

	public tk2dSprite 		canAccess_Sprite;
	public tk2dSprite 		limitation_Sprite;
	public tk2dSprite 		status_Sprite;
	public 	string			new_SpriteName;
	public 	string			clear_SpriteName;
	public string			extra_SpriteName;
	public string			elite_SpriteName;
	public string			awakening_SpriteName;
	public Transform    	starContainer;
	ScrollMenuOption_FreeTextBox 	 scrollMenuOptionFreeTextBox;

	public Transform        diamondContainer;

	public int storyItemIDForWeeklyHellFloor = 90;

	Status _status;
	/// <summary>
	/// Shared by _SetStars and _SetDiamonds; each of those calls appends status_Sprite to it before
	/// handing the array to SwapSpriteAnimation.
	/// </summary>
	List<tk2dSprite> state2Sprites = new List<tk2dSprite>();
	CardIcon cardIcon;
    Floor floor;
	Icon rankingIcon;
	int _isLimitedMember = 2;

	public GameObject rankingParticles;

	private FloorStars floorStars;
	private FloorDiamonds floorDiamonds;

    /// <summary>
    /// Local position given to the ranking icon when it is first created.
    /// </summary>
    private	Vector3		myFirstIconLocalPos = new Vector3(588f,-22f,-20f);
	private	Vector3		mySecondIconLocalPos = new Vector3(588f,-88f,-20f);


	protected override void _Init() {
		// The rest of _Init and every helper below reads this field, so it must be assigned first.
		floor = (Floor)data;

		_SetStars(floor);
		_SetDiamonds(floor);
		
		cardIcon = CardIcon.Create(new Card(floor.monsterId,0,1,0,0,0,0,false,0), null);
		// The ranking icon is created once and reused when the row is initialised again.
		if (rankingIcon == null) {
            rankingIcon = Icon.Create(transform, IconIndex.ICON146, IconAnchor.MiddleCenter).SetCameraScale(false).SetScale(0.65f);
            rankingIcon.transform.localPosition = myFirstIconLocalPos;
		}

		// Ranking visuals are hidden in multiplayer and guild PVE lists regardless of the floor's
		// ranking flag.
		if (MultiPlay_FloorList_View.isMultiPlay || GuildPVE_NewMission_View.isPVE) {
			rankingIcon.SetActive(false);
			rankingParticles.SetActive(false);
		} else {
			rankingIcon.SetActive(floor.isRankingAvailable);
			rankingParticles.SetActive(floor.isRankingAvailable);
		}

		cardIcon.Init(new Card(floor.monsterId, 0, 1, 0, 0, 0, 0, false, 0), -1, false);
		_panel.SetIcon(cardIcon.gameObject);
		cardIcon.CleanLongTap();
		cardIcon.passThrough = true;
		cardIcon.enableHover = false;

		// First match wins, so a floor that is both cleared and elite shows CLEAR, and a new
		// challenge floor shows EXTRA rather than NEW.
		if ( MultiPlay_FloorList_View.isMultiPlay || GuildPVE_NewMission_View.isPVE) {
			status = Status.NONE;
		} else if (floor.isCleared) {
			status = Status.CLEAR;
		} else if (floor.isEliteFloor) {
			status = Status.ELITE;
		} else if (floor.isChallengeFloor) {
			status = Status.EXTRA;
		} else if (floor.isNew) {
			status = Status.NEW;
		} else if(floor.isAwakeningFloor) {
			status = Status.AWAKENING;
		} else {
			status = Status.NONE;
		}

		// Awakening is checked before challenge; both get the TYPE_D panel and a white shining
		// border, while only awakening and limited floors switch the limitation sprite on.
		if (floor.isAwakeningFloor) {
			limitation_Sprite.gameObject.SetActive(true);
			_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_D;
			cardIcon.SetShinningBorder(true, Color.white);
		} else if (floor.isChallengeFloor) {
			_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_D;
			cardIcon.SetShinningBorder(true, Color.white);
		} else if (floor.haveLimitation) {
			limitation_Sprite.gameObject.SetActive(true);
			_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_B;
		} else {
			limitation_Sprite.gameObject.SetActive(false);
			_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_A;
		}

		// The purchase layout needs all five conditions: a purchase-zone floor, a purchase zone
		// currently open, a selected merchandise of type STAGE_PURCHASE, and that merchandise's
		// content, cast to int, equal to this floor's stageId; otherwise locked or normal is
		// chosen.
		if( floor.stage.zone.type == Zone.Type.STAGE_PURCHASE
			&& Game.runtimeData.currentZone.type == Zone.Type.STAGE_PURCHASE
			&& Game.runtimeData.selectedMerchandise != null
			&& Game.runtimeData.selectedMerchandise.merchandiseType == RewardType.STAGE_PURCHASE
			&& (int)Game.runtimeData.selectedMerchandise.merchandiseContent == floor.stageId)
		{
			_SetStagePurchaseFloor(floor);
		}
        else if(floor.isLocked) {
			_SetLockedFloor(floor);
		}
        else {
			_SetNormalFloor(floor);
		}
	}

	/// <summary>
	/// After the base exit handling, stops the text toggle animation on the stamina and waves
	/// labels.
	/// </summary>
	public override void OnExitDidFinish() {
		base.OnExitDidFinish();
		PresetAnimation.ScrollMenuOptionTextToggle.Stop(stamina_TC);
		PresetAnimation.ScrollMenuOptionTextToggle.Stop(waves_TC);
	}


	private void _SetStars(Floor floor)
	{
		// Created once under starContainer at its origin and reused, so repeated _Init calls only
		// rerun Setup.
		if (floorStars == null)
		{
			floorStars = FloorStars.Create();
			floorStars.transform.parent = starContainer.transform;
			floorStars.transform.localPosition = new Vector3(0, 0, 0);
		}

		floorStars.Setup(floor);
		state2Sprites.Add(status_Sprite);
        floorStars.SwapSpriteAnimation(floorStars.shownSprite, state2Sprites.ToArray());
	}

	private void _SetDiamonds(Floor floor)
	{
		if (floorDiamonds == null)
		{
			floorDiamonds = FloorDiamonds.Create();
			floorDiamonds.transform.parent = diamondContainer.transform;
			floorDiamonds.transform.localPosition = new Vector3(0, 0, 0);
		}

		floorDiamonds.Setup(floor);
		// The diamond sprite swap only happens when the user's conditionFloorStatus has an entry
		// for this floor id.
		if(Game.runtimeData.user.conditionFloorStatus.ContainsKey(floor.floorId)){
			state2Sprites.Add(status_Sprite);
            floorDiamonds.SwapSpriteAnimation(floorDiamonds.diamonds, state2Sprites.ToArray());
		}
	}
		
	private void _SetLockedFloor(Floor floor) {
		// Turning the collider off keeps a locked row from receiving taps; canAccess_Sprite marks
		// it as locked.
		collider.enabled = false;
		canAccess_Sprite.gameObject.SetActive(true);
		TextContent title = title_TC;
		List<string> rightStr = new List<string>();
		// Elite floors show only their name, with the weekly hell condition icon and free text
		// box; other floors get the name, the locked message in red and, for event stages, date
		// lines.
		if (floor.isEliteFloor) {
			rightStr.Add(floor.name);
			SetWeeklyHellFloorConditionBoxText();
			SetWeeklyHellFloorFreeText();
		} else {
            string name = floor.name;
            // In offline mode the name is wrapped by a localized label through the @floorName
            // placeholder.
            if (OfflineModeManager.GetInstance().isOfflineMode){
                name = Locale.t("LABEL_1697", new object[] { "@floorName", floor.name});
            }

			rightStr.Add(name);
			rightStr.Add(Common.ColorText(floor.lockedMessage, 255, 0, 0, 255));
			if (floor.stage != null) {
				if ((floor.stage.type == Stage.Type.EVENT_STAGE) || (floor.stage.type == Stage.Type.EVENT_SCORE)) {
					string eventDate = string.Empty;
					string eventTime = string.Empty;
					string expiredMsg = string.Empty;
					bool isExpired = false;
					
					// The date and time lines come from the floor's start timestamp, converted to
					// local time for display.
					System.DateTime dt = Common.getLocalDateTimeForDisPlay(floor.startTimeStamp);
					
					// An event counts as expired once its end time is earlier than the current UTC
					// time.
					if (floor.endTime < Common.UtcNow) {
						isExpired = true;
					}
					
					eventDate = Locale.t("DIALOG_402") + " " + Locale.t("LABEL_529", new object[]{ "@month", dt.Month, "@day", dt.Day});
					// Hour and minute are zero-padded, so a start at 9:05 is passed as "09" and
					// "05".
					eventTime = Locale.t("DIALOG_402") + " " + Locale.t("LABEL_863", new object[]{ "@hour", string.Format("{0:00}",dt.Hour), "@minute", string.Format("{0:00}",dt.Minute)});
					
					if (isExpired) {
						expiredMsg = Locale.t("LABEL_992");
						// The expired line is only added when the localized text is not empty.
						if (!string.IsNullOrEmpty(expiredMsg)) {
							rightStr.Add(expiredMsg);
						}
					} else {
						rightStr.Add(eventDate);
						rightStr.Add(eventTime);
					}
				}
			}
			
			
			// A trailing empty line is appended and the item requirement display is cleared for
			// non-elite locked floors.
			rightStr.Add(string.Empty);
			itemRequire_TC.Text = string.Empty;
			itemRequire_Sprite.gameObject.SetActive(false);
			itemRequire_GO.SetActive(false);
		}
		// Three empty strings are written to the stamina and waves labels so text from a previous
		// layout is cleared.
		string[] leftStr = new string[] {
			string.Empty,
			string.Empty,
			string.Empty
		};
		string[] leftStr2 = new string[] {
			string.Empty,
			string.Empty,
			string.Empty
		};
		
		Common.SetNormalText(title, rightStr.ToArray());
		Common.SetNormalText(stamina_TC, leftStr);
		Common.SetNormalText(waves_TC, leftStr2);
	}
	
	
	private void _SetNormalFloor(Floor floor) {
		collider.enabled = true;
		canAccess_Sprite.gameObject.SetActive(false);
		TextContent title = title_TC;

		bool isItemNeededForFloor = false;
		// An item requirement is shown only when both id and amount are positive; an amount of 3
		// displays "3" beside that item's sprite.
		if (floor.requiredItemId > 0 && floor.requiredItemAmount > 0) {
			itemRequire_TC.Text = floor.requiredItemAmount +"";
			itemRequire_Sprite.gameObject.SetActive(true);
			itemRequire_GO.SetActive(true);
			itemRequire_Sprite.SetSprite(StoryItem.GetSpriteName(floor.requiredItemId));
			isItemNeededForFloor = true;
		}else if (floor.isEliteFloor) {
			SetWeeklyHellFloorConditionBoxText();
			if(scrollMenuOptionFreeTextBox != null){
				scrollMenuOptionFreeTextBox.gameObject.SetActive(false);
			}

		}else {
			itemRequire_TC.Text = string.Empty;
			itemRequire_GO.SetActive(false);
			itemRequire_Sprite.gameObject.SetActive(false);
		}


		// Common.SetNormalFloor fills the three labels first; the title is then overwritten below
		// so the floor name, offline-wrapped when needed, is what stays shown.
		Common.SetNormalFloor(floor, title, stamina_TC, waves_TC, false, false);

        string name = floor.name;
        if (OfflineModeManager.GetInstance().isOfflineMode){
            name = Locale.t("LABEL_1697", new object[] { "@floorName", floor.name});
        }
        title.Text = name;
    }

	/// <summary>
	/// Shows price, remaining count and stamina for a floor that can be bought from the selected
	/// stage-purchase merchandise.
	/// </summary>
	private void _SetStagePurchaseFloor(Floor floor)
	{
		collider.enabled = true;
		canAccess_Sprite.gameObject.SetActive(false);
		TextContent titleTC = title_TC;
		List<string> titleTXTList = new List<string>();
		List<string> waveTxtList = new List<string>();
		List<string> staminaTxts = new List<string>();

		titleTXTList.Add(floor.name);

		// This local data is the stored purchase record for the stage and hides the row's
		// inherited data field within this method.
		GameJSON.PurchasedStageData data = Game.runtimeData.GetSpecificPurchasedStageData(floor.stageId);

		// Without a record, or when now is before its start or after its end, the row offers the
		// purchase: the price in yellow, plus the remaining count unless the stock is infinite.
		if ( data == null || ( data != null && (Common.getTimeStamp() < data.startTime || Common.getTimeStamp() > data.endTime)))
		{
			waveTxtList.Add(Common.ColorText(Locale.t("LABEL_17_1", new object[] {
				"@num",     Common.number(Game.runtimeData.selectedMerchandise.price)
			}), new Color(1f, 1f, 0f)));

			if (!Game.runtimeData.selectedMerchandise.isInfiniteAmount)
			{
				waveTxtList.Add(Common.ColorText(Locale.t("LABEL_1169", new object[]
				{
					"@num",	Game.runtimeData.selectedMerchandise.remaining
				}), new Color(1f, 1f, 0f)));
			}
		}
		else
		{
			// During an active purchase window the count shown is remaining plus the record's
			// enterCount, followed by the time left until the record's end time.
			waveTxtList.Add(Common.ColorText(Locale.t("LABEL_1169", new object[]
			{
				"@num",		Game.runtimeData.selectedMerchandise.remaining + data.enterCount
			}), new Color(1f, 1f, 0f)));
			waveTxtList.Add(Common.ColorText(Common.GetTimeLeftString(Common.timeDifference(Watchdog.GetDateTime(data.endTime), Common.UtcNow)), new Color(1f, 1f, 0f)));
		}

		staminaTxts.Add(Common.ColorText(Locale.t("LABEL_27_1", new object[]
		{
			"@num", floor.stamina
		}), 37, 240, 249));

		// Each label is written only when it is assigned, so a row without one of them skips that
		// text.
		if( titleTC != null)
			Common.SetNormalText(titleTC, titleTXTList.ToArray());

		if( waves_TC != null)
			Common.SetNormalText(waves_TC, waveTxtList.ToArray());

		if( stamina_TC != null)
			Common.SetNormalText(stamina_TC, staminaTxts.ToArray());

		bool isItemNeededForFloor = false;
		// Same item requirement rules as _SetNormalFloor.
		if (floor.requiredItemId > 0 && floor.requiredItemAmount > 0)
		{
			itemRequire_TC.Text = floor.requiredItemAmount +"";
			itemRequire_Sprite.gameObject.SetActive(true);
			itemRequire_GO.SetActive(true);
			itemRequire_Sprite.SetSprite(StoryItem.GetSpriteName(floor.requiredItemId));

			isItemNeededForFloor = true;
		}
		else if (floor.isEliteFloor)
		{
			SetWeeklyHellFloorConditionBoxText();
			if(scrollMenuOptionFreeTextBox != null){
				scrollMenuOptionFreeTextBox.gameObject.SetActive(false);
			}
		}
		else
		{
			itemRequire_TC.Text = string.Empty;
			itemRequire_GO.SetActive(false);
			itemRequire_Sprite.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Clears the count text and container, then shows the story item sprite for
	/// storyItemIDForWeeklyHellFloor only while the user has not collected the floor's required
	/// monster.
	/// </summary>
	private void SetWeeklyHellFloorConditionBoxText(){
		itemRequire_TC.Text = string.Empty;
		itemRequire_GO.SetActive(false);
		if(!floor.hasUserCollectedMonsterRequiredForWeeklyHellFloor()){
			itemRequire_Sprite.gameObject.SetActive(true);
			itemRequire_Sprite.SetSprite(StoryItem.GetSpriteName(storyItemIDForWeeklyHellFloor));
		}else{
			itemRequire_Sprite.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Loads the free text box on first use; the text names the first entry of challengeMonsterIds,
	/// so that list must hold at least one id.
	/// </summary>
	private void SetWeeklyHellFloorFreeText(){
		if(scrollMenuOptionFreeTextBox == null){
			LoadFreeTextBox();
		}
		scrollMenuOptionFreeTextBox.gameObject.SetActive(true);
		Monster monster = new Monster(floor.challengeMonsterIds[0]);
		string freeText = Locale.t("LABEL_933", new object[] {"@name", monster.name});
		scrollMenuOptionFreeTextBox.Setup(freeText);

	}

	private void LoadFreeTextBox() {
		// The box is parented to freeText_T at its local origin.
		scrollMenuOptionFreeTextBox = ResourcesManager.PrefabLoader.Load<ScrollMenuOption_FreeTextBox>(ResourcesManager.PrefabLoader.ID.ScrollMenuOption_FreeTextBox_Prefab, freeText_T, Vector3.zero);
	}
}
