using System.Collections.Generic;
using System;
using UnityEngine;

public class ScrollMenuOptionStage : ScrollMenuOption
{
	public TextContent title_TC;
	
	/// <summary>
	/// Kept because title has only a setter; isLocked reuses it to stop and restart the title
	/// toggle animation.
	/// </summary>
	string _title;	
	public string title	{
		set {
			_title = value;
			title_TC.Text = value;
		}
	}

	public TextContent timeLimit_TC;
	public TextContent bonusRequest_TC;
	/// <summary>
	/// Created fresh in each _Init call. Request entries carry their text in message,
	/// StageRemainingTime entries carry theirs in remainingTimeString, and Bonus entries use both.
	/// </summary>
	private List<BonusAndRequestMessage> listOfBonusAndRequestMessage;

	/// <summary>
	/// One line of content for the two text boxes: message (coloured with messageColor) goes to the
	/// bonus/request box and remainingTimeString goes to the time box.
	/// </summary>
	public struct BonusAndRequestMessage
	{
		public enum MessageType
		{
			Bonus,
			Request,
			StageRemainingTime,
		}

		public string message;
		public string remainingTimeString;
		public Color messageColor;
		public MessageType messageType;

		public BonusAndRequestMessage(string m, string rTs, Color c, MessageType t) 
		{
			message = m;
			remainingTimeString = rTs;
			messageColor = c;
			messageType = t;
		}
	}

	/// <summary>
	/// Stops any running title toggle first, so the plain title is restored before a new toggle
	/// starts. _title must already be set, as _Init does by assigning title before isLocked. When
	/// locked, the title alternates with a red localized notice, using a different key for
	/// RELATED_FLOORS_CLEARED and EVENT_STAGE stages, and the access sprite is shown.
	/// </summary>
	public bool isLocked {
		set {
			PresetAnimation.TextToggle.Stop(title_TC, _title);
			if (!value) {
				canAccess_Sprite.GetComponent<Renderer>().enabled = false;
			} else {
				string access_message = "LABEL_117";
				if (stage.type == Stage.Type.RELATED_FLOORS_CLEARED || stage.type == Stage.Type.EVENT_STAGE)
				{
					access_message = "LABEL_530";
				}
				PresetAnimation.TextToggle.Start(title_TC, _title, Common.ColorText(Locale.t(access_message), 255, 0, 0, 255));
				canAccess_Sprite.GetComponent<Renderer>().enabled = true;
			}
		}
	}

	public GameObject timeLeftConcaveBox_GO;
	public tk2dSlicedSprite timeLeft_ConcaveBox_Sprite;
	public tk2dSlicedSprite bonusAndRequestConcaveBox_Sprite;
	
	public tk2dSprite limitation_Sprite;
	public tk2dSprite canAccess_Sprite;
	
	public tk2dSprite status_Sprite;

	public string new_SpriteName;
	public string clear_SpriteName;
	public string extra_SpriteName;
	public string elite_SpriteName;
	public string complete_SpriteName;	

	public tk2dSpriteCollectionData translation_SpriteData;
	public tk2dSpriteCollectionData menulayer_SpriteData;

	public Transform stoneLessContainer_T;

	public enum Status
	{
		NONE = 0,
		NEW,
		CLEAR,
		EXTRA,
		ELITE,
		COMPLETE,
	}
	
	/// <summary>
	/// Stops the heartbeat first so only NEW keeps it running. COMPLETE and ELITE take their sprite
	/// from menulayer_SpriteData, the others from translation_SpriteData. The collection is
	/// switched before GetSpriteIdByName so the name resolves in that collection. NONE and any
	/// unlisted value hide the badge.
	/// </summary>
	public Status status {
		set {
			PresetAnimation.GetHeartBeat.Stop(status_Sprite);
			switch (value) {
			case Status.COMPLETE:
				status_Sprite.GetComponent<Renderer>().enabled = true;
				status_Sprite.Collection = menulayer_SpriteData;
				status_Sprite.spriteId = status_Sprite.GetSpriteIdByName(complete_SpriteName);
				break;
			case Status.ELITE:
				status_Sprite.GetComponent<Renderer>().enabled = true;
				status_Sprite.Collection = menulayer_SpriteData;
				status_Sprite.spriteId = status_Sprite.GetSpriteIdByName(elite_SpriteName);
				break;
			case Status.EXTRA:
				status_Sprite.GetComponent<Renderer>().enabled = true;
				status_Sprite.Collection = translation_SpriteData;
				status_Sprite.spriteId = status_Sprite.GetSpriteIdByName(extra_SpriteName);
				break;
			case Status.CLEAR:
				status_Sprite.GetComponent<Renderer>().enabled = true;
				status_Sprite.Collection = translation_SpriteData;
				status_Sprite.spriteId = status_Sprite.GetSpriteIdByName(clear_SpriteName);
				break;
			case Status.NEW:
				PresetAnimation.GetHeartBeat.Start(status_Sprite);
				status_Sprite.GetComponent<Renderer>().enabled = true;
				status_Sprite.Collection = translation_SpriteData;
				status_Sprite.spriteId = status_Sprite.GetSpriteIdByName(new_SpriteName);
				break;
			default:
				status_Sprite.GetComponent<Renderer>().enabled = false;
				break;
			}
		}
	}

	/// <summary>
	/// Adds a white, message-less time entry. Null or empty strings are dropped, so an expired time
	/// from GetStageRemainingTimeString adds nothing.
	/// </summary>
	public void SetStageTimeLimitDisplay(string remainingTimeString)
	{
		if (!string.IsNullOrEmpty(remainingTimeString))
		{
			listOfBonusAndRequestMessage.Add(new BonusAndRequestMessage(string.Empty, remainingTimeString, new Color(1.0f, 1.0f, 1.0f, 1.0f), BonusAndRequestMessage.MessageType.StageRemainingTime));
		}
	}

	/// <summary>
	/// Sets the gift icon on every call, so when several bonuses are added in a row the last call
	/// decides whether it shows.
	/// </summary>
	public void SetStageBonusTypeDisplay(string bonusDescription, Color colorOfBonusDescription, string bonusRemainingTimeString, bool showGiftIcon = false)
	{
		giftIcon_GO.SetActive(showGiftIcon);
		listOfBonusAndRequestMessage.Add(new BonusAndRequestMessage(bonusDescription, bonusRemainingTimeString, colorOfBonusDescription, BonusAndRequestMessage.MessageType.Bonus));
	}

	/// <summary>
	/// Maps a bonus type to a localized label, always in the same gold colour (1, 0.77, 0). The
	/// gift icon is cleared first and turned on only for REWARD. Types not listed add no entry.
	/// </summary>
	public void SetStageBonusTypeDisplay(StageBonus.BonusType bonusType, string bonusRemainingTimeString)
	{
		giftIcon_GO.SetActive(false);
		switch (bonusType)
		{
		case StageBonus.BonusType.EXP:
			listOfBonusAndRequestMessage.Add(new BonusAndRequestMessage(Locale.t("MENU_54"), bonusRemainingTimeString, new Color(1.0f, 0.77f, 0.0f, 1.0f), BonusAndRequestMessage.MessageType.Bonus));
			break;
		case StageBonus.BonusType.LOOT:
			listOfBonusAndRequestMessage.Add(new BonusAndRequestMessage(Locale.t("MENU_52"), bonusRemainingTimeString, new Color(1.0f, 0.77f, 0.0f, 1.0f), BonusAndRequestMessage.MessageType.Bonus));
			break;
		case StageBonus.BonusType.STAMINA:
			listOfBonusAndRequestMessage.Add(new BonusAndRequestMessage(Locale.t("MENU_51"), bonusRemainingTimeString, new Color(1.0f, 0.77f, 0.0f, 1.0f), BonusAndRequestMessage.MessageType.Bonus));
			break;
		case StageBonus.BonusType.RARE_APPEAR:
			listOfBonusAndRequestMessage.Add(new BonusAndRequestMessage(Locale.t("LABEL_136"), bonusRemainingTimeString, new Color(1.0f, 0.77f, 0.0f, 1.0f), BonusAndRequestMessage.MessageType.Bonus));
			break;
		case StageBonus.BonusType.FRAGMENT:
			listOfBonusAndRequestMessage.Add(new BonusAndRequestMessage(Locale.t("LABEL_166"), bonusRemainingTimeString, new Color(1.0f, 0.77f, 0.0f, 1.0f), BonusAndRequestMessage.MessageType.Bonus));
			break;
		case StageBonus.BonusType.REWARD:
			listOfBonusAndRequestMessage.Add(new BonusAndRequestMessage(Locale.t("LABEL_182"), bonusRemainingTimeString, new Color(1.0f, 0.77f, 0.0f, 1.0f), BonusAndRequestMessage.MessageType.Bonus));
			giftIcon_GO.SetActive(true);
			break;
		case StageBonus.BonusType.ULTIMATE_EVOLUE:
			listOfBonusAndRequestMessage.Add(new BonusAndRequestMessage(Locale.t("LABEL_678"), bonusRemainingTimeString, new Color(1.0f, 0.77f, 0.0f, 1.0f), BonusAndRequestMessage.MessageType.Bonus));
			break;
		case StageBonus.BonusType.RARE_MONSTER_RAIDS_RATE_UP:
			listOfBonusAndRequestMessage.Add(new BonusAndRequestMessage(Locale.t("MENU_167"), bonusRemainingTimeString, new Color(1.0f, 0.77f, 0.0f, 1.0f), BonusAndRequestMessage.MessageType.Bonus));
			break;
		case StageBonus.BonusType.ADVANCED_LEVEL_WILL_OFFER_RARE_CARD:
			listOfBonusAndRequestMessage.Add(new BonusAndRequestMessage(Locale.t("MENU_168"), bonusRemainingTimeString, new Color(1.0f, 0.77f, 0.0f, 1.0f), BonusAndRequestMessage.MessageType.Bonus));
			break;
		case StageBonus.BonusType.RARE_MONSTER_CARD_GET_RATE_UP:
			listOfBonusAndRequestMessage.Add(new BonusAndRequestMessage(Locale.t("MENU_169"), bonusRemainingTimeString, new Color(1.0f, 0.77f, 0.0f, 1.0f), BonusAndRequestMessage.MessageType.Bonus));
			break;
		case StageBonus.BonusType.SELECTED_MONSTER_CARD_GET_RATE_UP:
			listOfBonusAndRequestMessage.Add(new BonusAndRequestMessage(Locale.t("MENU_170"), bonusRemainingTimeString, new Color(1.0f, 0.77f, 0.0f, 1.0f), BonusAndRequestMessage.MessageType.Bonus));
			break;
		case StageBonus.BonusType.RARE_MONSTER_APPEAR_RATE_UP:
			listOfBonusAndRequestMessage.Add(new BonusAndRequestMessage(Locale.t("MENU_167"), bonusRemainingTimeString, new Color(1.0f, 0.77f, 0.0f, 1.0f), BonusAndRequestMessage.MessageType.Bonus));
			break;
		case StageBonus.BonusType.DUMMY_TYPE_1:
			listOfBonusAndRequestMessage.Add(new BonusAndRequestMessage(Locale.t("MENU_176"), bonusRemainingTimeString, new Color(1.0f, 0.77f, 0.0f, 1.0f), BonusAndRequestMessage.MessageType.Bonus));
			break;
		case StageBonus.BonusType.DUMMY_TYPE_2:
			listOfBonusAndRequestMessage.Add(new BonusAndRequestMessage(Locale.t("MENU_177"), bonusRemainingTimeString, new Color(1.0f, 0.77f, 0.0f, 1.0f), BonusAndRequestMessage.MessageType.Bonus));
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Drops only Bonus entries; request and time entries stay in the list.
	/// </summary>
	public void ResetStageBonusTypeDisplay()
	{
		giftIcon_GO.SetActive(false);
		listOfBonusAndRequestMessage.RemoveAll((_message) => _message.messageType == BonusAndRequestMessage.MessageType.Bonus);
	}

	/// <summary>
	/// Returns true only when the bonus/request box was widened to the large size, which _Init uses
	/// to shrink and shift the time box. An empty list clears and hides the bonus/request box and
	/// returns false at once.
	/// </summary>
	private bool RedrawBonusAndRequestMessageUI()
	{
		bool showTwoMessageTBox = false;
		if (listOfBonusAndRequestMessage.Count > 0)
		{
			// If every entry is a time entry, there is no bonus or request text, so the
			// bonus/request box is hidden.
			bool allMessageAreTimeLimitMessage = true;
			foreach (var message in listOfBonusAndRequestMessage)
			{
				if (message.messageType != BonusAndRequestMessage.MessageType.StageRemainingTime)
				{
					allMessageAreTimeLimitMessage = false;
					break;
				}
			}

			if (allMessageAreTimeLimitMessage)
			{
				bonusRequest_TC.Text = string.Empty;
				bonusAndRequestConcaveBox_Sprite.GetComponent<Renderer>().enabled = false;
			}
			else
			{
				bonusAndRequestConcaveBox_Sprite.GetComponent<Renderer>().enabled = true;
			}
		}
		else
		{
			bonusRequest_TC.Text = string.Empty;
			bonusAndRequestConcaveBox_Sprite.GetComponent<Renderer>().enabled = false;
			return false;
		}

		// Width check against LHSConcaveBoxWillExtendBeyond picks 400 or 280 for the box width.
		if (isBonusMessageOrRequestMessageRequierExtraLargeBox(listOfBonusAndRequestMessage, LHSConcaveBoxWillExtendBeyond))
		{
			showTwoMessageTBox = true;
			bonusAndRequestConcaveBox_Sprite.dimensions = myConcaveBoxLargeDimension;
		}
		else
		{
			bonusAndRequestConcaveBox_Sprite.dimensions = myConcaveBoxNormalDimension;
		}

		if (listOfBonusAndRequestMessage.Count > 0)
		{
			// With exactly one entry, its time string is shown as static text. With more, the time
			// strings of Bonus and StageRemainingTime entries are cycled, and Request entries are
			// skipped.
			if (listOfBonusAndRequestMessage.Count == 1)
			{
				timeLimit_TC.Text = listOfBonusAndRequestMessage[0].remainingTimeString;
				PresetAnimation.TextToggle.Stop(timeLimit_TC, null);
			}
			else
			{
				List<string> timeLimitString = new List<string>();
				for (int i = 0; i < listOfBonusAndRequestMessage.Count; ++i)
				{
					if (listOfBonusAndRequestMessage[i].messageType == BonusAndRequestMessage.MessageType.Bonus ||
					    listOfBonusAndRequestMessage[i].messageType == BonusAndRequestMessage.MessageType.StageRemainingTime)
					{
						timeLimitString.Add(listOfBonusAndRequestMessage[i].remainingTimeString);
					}
				}

				PresetAnimation.TextToggle.Start(timeLimit_TC, timeLimitString.ToArray());
			}
		}
		else
		{
			timeLimit_TC.Text = string.Empty;
			timeLeft_ConcaveBox_Sprite.GetComponent<Renderer>().enabled = false;
		}

		// Bonus/request text: a single entry is shown statically and coloured. Otherwise the first
		// Request entry wins and is shown alone, uncoloured. With no Request entry, every entry's
		// coloured message is cycled.
		if (listOfBonusAndRequestMessage.Count == 1)
		{
			bonusRequest_TC.Text = Common.ColorText(listOfBonusAndRequestMessage[0].message, listOfBonusAndRequestMessage[0].messageColor);
			PresetAnimation.TextToggle.Stop(bonusRequest_TC, null);
		}
		else
		{
			for (int i = 0; i < listOfBonusAndRequestMessage.Count; ++i)
			{
				if (listOfBonusAndRequestMessage[i].messageType == BonusAndRequestMessage.MessageType.Request)
				{
					bonusRequest_TC.Text = listOfBonusAndRequestMessage[i].message;
					PresetAnimation.TextToggle.Stop(bonusRequest_TC, null);
					return showTwoMessageTBox;
				}
			}

			var timeLimitString = new string[listOfBonusAndRequestMessage.Count];
			for (int i = 0; i < listOfBonusAndRequestMessage.Count; ++i)
			{
				timeLimitString[i] = Common.ColorText(listOfBonusAndRequestMessage[i].message, listOfBonusAndRequestMessage[i].messageColor);
			}

			PresetAnimation.TextToggle.Start(bonusRequest_TC, timeLimitString);
		}

		return showTwoMessageTBox;
	}

	/// <summary>
	/// Measures non-Bonus messages glyph by glyph as width × characterSize / 10 and returns true as
	/// soon as one reaches the limit. Example: glyph width 20 and characterSize 10 give 20 per
	/// character, so ten characters reach the default limit of 200. Entries are walked in list
	/// order, so a Bonus entry reached first sets scaleInside to 187 and returns false, even if a
	/// later request message is long.
	/// </summary>
	private bool isBonusMessageOrRequestMessageRequierExtraLargeBox(List<BonusAndRequestMessage> listOfMessage, float limit)
	{
		CharacterInfo _charInfo = new CharacterInfo();
		char replacementChar = '永';
		bonusRequest_TC.textmesh.font.GetCharacterInfo(replacementChar, out _charInfo, (int)bonusRequest_TC.textmesh.fontSize, bonusRequest_TC.textmesh.fontStyle);
		// Fallback width per character: the width of the replacement glyph, used when a glyph is
		// missing or reports zero width.
		float length = _charInfo.width*bonusRequest_TC.textmesh.characterSize/10;

		for (int i = 0; i < listOfMessage.Count; ++i)
		{
			float messageTotalWidth = 0.0f;
			if (listOfMessage[i].messageType == BonusAndRequestMessage.MessageType.Bonus)
			{
				bonusRequest_TC.scaleInside = 187f;
				return false;
			}
			else
			{
				char _currentChar;
				foreach (char _char in listOfMessage[i].message)
				{
					_currentChar = _char;
					// GetCharacterInfo returns false when the font has no info for the character;
					// that case and a zero width both count as the fallback width.
					if (bonusRequest_TC.textmesh.font.GetCharacterInfo(_currentChar, out _charInfo, (int)bonusRequest_TC.textmesh.fontSize, bonusRequest_TC.textmesh.fontStyle))
					{
						if (_charInfo.width > 0)
						{
							messageTotalWidth += _charInfo.width*bonusRequest_TC.textmesh.characterSize/10;
						}
						else
						{
							messageTotalWidth += length;
						}
					}
					else
					{
						messageTotalWidth += length;
					}
				}
				
				if (limit <= messageTotalWidth)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Cycles the title with stage.bonusMessage in white.
	/// </summary>
	private void SetTitleSecondMessage(string secondMessage)
	{
		PresetAnimation.TextToggle.Start(title_TC, _title, Common.ColorText(stage.bonusMessage, 255, 255, 255, 255));
	}

	/// <summary>
	/// Picks the coarsest whole unit, truncating toward zero. For example, 30 h gives arg 30 ≥ 24,
	/// so TotalDays 1.25 becomes 1; 5 h 30 m gives 5 hours; 45 min gives arg 0, so 45 minutes are
	/// used. A negative span returns null, which SetStageTimeLimitDisplay ignores.
	/// </summary>
	public string GetStageRemainingTimeString(TimeSpan timeRemaining)
	{
		int arg;
		if (timeRemaining.TotalSeconds >= 0)
		{
			arg = (int)timeRemaining.TotalHours;
			
			if (arg >= 24)
			{
				return Locale.plural((int)timeRemaining.TotalDays, "LABEL_82", "LABEL_82_1");
			}
			else if (arg >= 1)
			{
				return Locale.plural(arg, "LABEL_81", "LABEL_81_1");
			}
			else
			{
				return Locale.plural((int)timeRemaining.TotalMinutes, "LABEL_80", "LABEL_80_1");
			}
		}

		return null;
	}

	/// <summary>
	/// Re-run for each bind of data. It clears earlier texts, animations and stone icons before
	/// rebuilding, so the display keeps nothing from a previous stage.
	/// </summary>
	protected override void _Init()
	{
		// Runs before the list is created; it only touches the text components and box renderers.
		ResetAllBonusMessageAndTimeLimitMessage();
		listOfBonusAndRequestMessage = new List<BonusAndRequestMessage>();	

		rankingParticles.SetActive(false);	
		designatedTeamSkillParticles.SetActive(false);

		// Stone icons are laid out leftwards from stoneLessX, so the start position is reset
		// together with removing the old icons.
		stoneLessX = 0f;
		foreach (Transform _T in stoneLessContainer_T)	GameObject.Destroy(_T.gameObject);
	
		// The cast throws if data is not a Stage.
		stage = (Stage)data;
		title = stage.name;

		if (!isFake) {
			isLocked = stage.isLocked;
			status_Sprite.gameObject.SetActive(true);
			// Order matters: NEW wins over everything, and COMPLETE wins over the challenge and
			// elite states. A stage meeting none of these shows no status badge.
			if (stage.isNew)	status = Status.NEW;
			else if (stage.isNormalFloorCleared && stage.isStarsCleared)	status = Status.COMPLETE;
			else if (stage.isNormalFloorCleared && stage.isChallengeAvailable && !stage.isChallengeFloorCleared)	status = Status.EXTRA;
			else if (stage.isNormalFloorCleared && stage.isChallengeAvailable && stage.isChallengeFloorCleared && !stage.isEliteFloorCleared)	status = Status.ELITE;
			else if (stage.isNormalFloorCleared && (!stage.isChallengeAvailable || (stage.isChallengeAvailable && stage.isChallengeFloorCleared)))	status = Status.CLEAR;
			else	status = Status.NONE;

			// Adds one gold Bonus entry per description line of every active bonus for this stage,
			// each with that bonus's time left. The gift icon follows the REWARD flag of the last
			// line added.
			if (stage.isBonus)
			{
				var stageBonusArray = Game.runtimeData.stageBonusList.GetBonusForStageId(stage.stageId);
				foreach (var stageBonus in stageBonusArray)
				{
					var stringBuilder = stageBonus.description;
					foreach (var message in stringBuilder)
					{
						SetStageBonusTypeDisplay(message
							, new Color(1.0f, 0.77f, 0.0f, 1.0f)
							, Common.GetTimeLeftString(Common.timeDifference(Watchdog.GetDateTime(stageBonus.endTime), Common.UtcNow))
						    , stageBonus.bonusType == StageBonus.BonusType.REWARD);
					}
				}
			}
			else
			{
				ResetStageBonusTypeDisplay();
			}

			if (!String.IsNullOrEmpty(stage.bonusMessage))
			{
				SetTitleSecondMessage(stage.bonusMessage);
			}

			if (stage.type == Stage.Type.RELATED_FLOORS_CLEARED)
			{
				_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_D;

				listOfBonusAndRequestMessage.Add(new BonusAndRequestMessage(stage.RequestContent, string.Empty, new Color(255, 255, 255, 255), BonusAndRequestMessage.MessageType.Request));

				if (String.IsNullOrEmpty(stage.bonusMessage))
					isLocked = stage.isLocked;
				// Dims the panel to 0.3 grey when the request is unmet or the stage is locked,
				// unless it is already that dark. Then a met request on an unlocked stage forces
				// it back to white.
				if (_panel.panel_Sprite.color.r > 0.3f)
				{
					if (!stage.RequestMatch || stage.isLocked)
						_panel.panel_Sprite.color = new Color(0.3f, 0.3f, 0.3f, 1.0f);
				}
				if (stage.RequestMatch && !stage.isLocked)
					_panel.panel_Sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

				// Shifts the stone row 100 units further left for this layout; _AddStone continues
				// from here.
				stoneLessX -= 100f;
				// A locked stage with an open date shows the date and hour as two cycling time
				// entries; empty ones are dropped.
				if (stage.isLocked && stage.OpenDate != string.Empty)
				{
					SetStageTimeLimitDisplay(stage.OpenDate);
					SetStageTimeLimitDisplay(stage.OpenHour);
				}
			}
			else if (stage.type == Stage.Type.EVENT_STAGE || stage.type == Stage.Type.EVENT_SCORE)
			{
				_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_D;
				
				listOfBonusAndRequestMessage.Add(new BonusAndRequestMessage(stage.RequestContent, string.Empty, new Color(255, 255, 255, 255), BonusAndRequestMessage.MessageType.Request));

				_panel.panel_Sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				limitation_Sprite.GetComponent<Renderer>().enabled = true;
				if (String.IsNullOrEmpty(stage.bonusMessage))
					isLocked = stage.isLocked;
				stoneLessX -= 100f;

				// Builds the opening date and hour from startTimestamp in local time. Hour and
				// minute are zero-padded, so 9:05 becomes "09" and "05".
				if (stage.isLocked)
				{
					string openDateMessage = string.Empty;
					string openHourMessage = string.Empty;
					DateTime localTime = Common.getLocalDateTimeForDisPlay(stage.startTimestamp);
					openDateMessage = Locale.t("LABEL_529", new object[] {"@month", localTime.Month, "@day", localTime.Day});
					openHourMessage = Locale.t("LABEL_863", new object[] { "@hour", string.Format("{0:00}", localTime.Hour), "@minute" ,string.Format("{0:00}", localTime.Minute)});
					if (!string.IsNullOrEmpty(openDateMessage))
					{
						SetStageTimeLimitDisplay(openDateMessage);
					}
					if (!string.IsNullOrEmpty(openHourMessage))
					{
						SetStageTimeLimitDisplay(openHourMessage);
					}
				}
			}
			else if (stage.type == Stage.Type.PURCHASE || stage.type == Stage.Type.GUILD_PURCHASE)
			{
				_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_C;
				_panel.panel_Sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				if (stage.type == Stage.Type.GUILD_PURCHASE)
				{
					_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_G;
				}

				// enterCount stays 0 if no purchase matches this stage. Each match also adds its
				// remaining time, which is skipped once expired.
				int enterCount = 0;
				foreach (GameJSON.PurchasedStageData _purchaseStage in Game.runtimeData.userPurchasedStage)
				{
					if (_purchaseStage.stageId == stage.stageId)
					{
						enterCount = _purchaseStage.enterCount;
						SetStageTimeLimitDisplay(GetStageRemainingTimeString(Common.timeDifference(Watchdog.GetDateTime(_purchaseStage.endTime), Common.UtcNow)));
					}
				}

				string message = Locale.t("LABEL_1169", new object[] {"@num", enterCount});
				// The enter-count label goes in the time slot. RequestContent goes in message,
				// typed as a time entry.
				listOfBonusAndRequestMessage.Add(new BonusAndRequestMessage(stage.RequestContent, message, new Color(255, 255, 255, 255), BonusAndRequestMessage.MessageType.StageRemainingTime));
			}
			else
			{
				// Restores a panel that an earlier bind may have dimmed.
				if (_panel.panel_Sprite.color.r < 1.0f)
				{
					_panel.panel_Sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				}

				limitation_Sprite.GetComponent<Renderer>().enabled = false;
				// colorIndex 0 and any value outside 0–4 fall back to TYPE_A.
				switch (stage.colorIndex) {
				case 0:
					_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_A;
					break;
				case 1:
					_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_L;
					break;
				case 2:
					_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_J;
					break;
				case 3:
					_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_K;
					break;
				case 4:
					_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_N;
					break;
				default:
					_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_A;
					break;
				}

				listOfBonusAndRequestMessage.ForEach((_message) => {
					if (_message.messageType == BonusAndRequestMessage.MessageType.Request)
						listOfBonusAndRequestMessage.Remove(_message);
				});
			}

			// Chooses a localized period label per stage type. Types not listed leave it empty,
			// and the UNLIMITED types may also add a re-entry count when one remains.
			if (stage.type != Stage.Type.NORMAL)
			{
				var remainingTimeString = string.Empty;
				var multiRemainingTimesString = string.Empty;
				switch (stage.type) {
				case Stage.Type.DAILY:
					remainingTimeString = Locale.t("LABEL_132");
					break;
				case Stage.Type.UNLIMITED:
					remainingTimeString = Locale.t("LABEL_134");
					if (stage.multipleReentryRemain > 0)
					{
						multiRemainingTimesString = Locale.t("LABEL_1129",new object[] {"@num", stage.multipleReentryRemain});
					}
					break;
				case Stage.Type.URGENT:
					remainingTimeString = Locale.t("LABEL_135");
					break;
				case Stage.Type.WEEKDAY:
					remainingTimeString = Locale.t("LABEL_132");
					break;
				case Stage.Type.WEEKLY:
					remainingTimeString = Locale.t("LABEL_133");
					break;
				case Stage.Type.WEEKEND:
					remainingTimeString = Locale.t("LABEL_131");
					break;
				case Stage.Type.ONEOFF:
					remainingTimeString = Locale.t("LABEL_159");
					break;
				case Stage.Type.TIME_LIMIT:
				case Stage.Type.UNLOCK_SOON:
					remainingTimeString = Locale.t("LABEL_160");
					break;
				case Stage.Type.RELATED_FLOORS_CLEARED:
					remainingTimeString = Locale.t("LABEL_531");
					break;
				case Stage.Type.EVENT_STAGE:
					remainingTimeString = Locale.t("LABEL_988");
					break;
				case Stage.Type.EVENT_SCORE:
					remainingTimeString = Locale.t("LABEL_1126");
					break;
				case Stage.Type.RECHALLENGE:
					remainingTimeString = Locale.t("LABEL_1089");
					break;
				case Stage.Type.UNLIMITED_LOOP:
					remainingTimeString = Locale.t("LABEL_1090");
					Debug.Log("[ScrollMenuOptionStage] Stage = " + stage.name + " multipleReentryRemain = " + stage.multipleReentryRemain);
					if (stage.multipleReentryRemain > 0)
					{
						multiRemainingTimesString = Locale.t("LABEL_1129", new object[] {"@num", stage.multipleReentryRemain});
					}
					break;
				case Stage.Type.PURCHASE:
					remainingTimeString = Locale.t("LABEL_1168");
					break;
				case Stage.Type.GUILD_PURCHASE:
					remainingTimeString = Locale.t("LABEL_1308");
					break;
				}
				
				// While the time difference to displayTime is non-negative, the label, the
				// remaining time and the optional re-entry count are added in that order and the
				// time box is shown. Otherwise only the label is added, and the box is shown only
				// if the label is non-empty.
				if (Common.timeDifference(stage.displayTime, Common.UtcNow).TotalSeconds >= 0)
				{
					if (remainingTimeString != string.Empty)
					{
						SetStageTimeLimitDisplay(remainingTimeString);
						SetStageTimeLimitDisplay(GetStageRemainingTimeString(Common.timeDifference(stage.displayTime, Common.UtcNow)));
						if (multiRemainingTimesString != string.Empty)
						{
							SetStageTimeLimitDisplay(multiRemainingTimesString);
						}
					}
				
					timeLeft_ConcaveBox_Sprite.GetComponent<Renderer>().enabled = true;
				}
				else
				{
					SetStageTimeLimitDisplay(remainingTimeString);
					if (remainingTimeString.Length > 0)
					{
						timeLeft_ConcaveBox_Sprite.GetComponent<Renderer>().enabled = true;
					}
				}

			} // if (stage.type != Stage.Type.NORMAL)
			else
			{
				// NORMAL stages start with both text boxes cleared and hidden; the redraw below
				// still runs on whatever entries the list holds.
				ResetAllBonusMessageAndTimeLimitMessage();
			}

			// A widened bonus/request box (true) leaves room only for a 160-wide time box at x 60.
			// Otherwise it is 280 wide at x −30. The time text sits 9 units right of the box.
			var bR = RedrawBonusAndRequestMessageUI();
			if (bR)
			{
				timeLeft_ConcaveBox_Sprite.dimensions = myConcaveBoxSmallDimension;
				timeLeftConcaveBox_GO.transform.localPosition = myRHSConcaveBoxLocalPosInSmallDimen;
				timeLimit_TC.transform.localPosition = new Vector3(myRHSConcaveBoxLocalPosInSmallDimen.x + 9.0f, -35f, -10f);
			}
			else
			{
				timeLeft_ConcaveBox_Sprite.dimensions = myConcaveBoxNormalDimension;
				timeLeftConcaveBox_GO.transform.localPosition = myRHSConcaveBoxLocalPosInNormalDimen;
				timeLimit_TC.transform.localPosition = new Vector3(myRHSConcaveBoxLocalPosInNormalDimen.x + 9.0f, -35f, -10f);
			}

			// Icons are created once and reused by later binds; only their visibility and position
			// change.
			if (rankingIcon == null)
			{
				rankingIcon = Icon.Create(transform, IconIndex.ICON146, IconAnchor.MiddleCenter).SetCameraScale(false).SetScale(0.65f);
				rankingIcon.transform.localPosition = myFirstIconLocalPos;
			}
			
			rankingIcon.SetActive(stage.isRankingAvailable);
			rankingParticles.SetActive(stage.isRankingAvailable);


			if (designatedTeamSkillIcon == null)
			{
				designatedTeamSkillIcon = Icon.Create(transform, IconIndex.ICON250, IconAnchor.MiddleLeft).SetCameraScale(false).SetScale(0.75f);
			}
			
			designatedTeamSkillIcon.SetActive(stage.isDesignatedTeamSkillAvailable);
			designatedTeamSkillParticles.SetActive(stage.isDesignatedTeamSkillAvailable);

			// The team-skill icon takes the second slot when the ranking icon is visible,
			// otherwise the first. Its particles copy its x and y at z −40.
			designatedTeamSkillIcon.transform.localPosition = rankingIcon.IsActive() ? mySecondIconLocalPos : myFirstIconLocalPos;
			designatedTeamSkillParticles.transform.localPosition = new Vector3(designatedTeamSkillIcon.transform.localPosition.x, designatedTeamSkillIcon.transform.localPosition.y, -40f);
		} else {
			/// fake stage
			isLocked = false;
			status_Sprite.gameObject.SetActive(false);
			ResetStageBonusTypeDisplay();
		}

		// Each restriction adds one or two stone icons 40 units apart. For example, an event stage
		// with NoLightAndDark places them at −100 and −140.
		switch (stage.stoneType) {
		case Stage.StoneType.NoHeart:
			_AddStone("heal-less");
			break;
			case Stage.StoneType.NoGrassAndFire:
			_AddStone("fire-less");
			_AddStone("earth-less");
			break;
		case Stage.StoneType.NoWaterAndGrass:
			_AddStone("earth-less");
			_AddStone("water-less");
			break;
		case Stage.StoneType.NoWaterAndFire:
			_AddStone("fire-less");
			_AddStone("water-less");
			break;
		case Stage.StoneType.NoLight:
			_AddStone("light-less");
			break;
		case Stage.StoneType.NoDark:
			_AddStone("dark-less");
			break;
		case Stage.StoneType.NoLightAndDark:
			_AddStone("dark-less");
			_AddStone("light-less");
			break;
		case Stage.StoneType.NoFire:
			_AddStone("fire-less");
			break;
		case Stage.StoneType.NoGrass:
			_AddStone("earth-less");
			break;
		case Stage.StoneType.NoWater:
			_AddStone("water-less");
		break;
		}

		// Adds one "no-skill" stone for every floor with activeSkillLimitation 1, so several such
		// floors add several stones.
		foreach (Floor _floor in stage.floors.Values)
		{
			if (_floor.activeSkillLimitation == 1)
			{
				_AddStone("no-skill");
			}
		}	


		// NORMAL and RELATED_FLOORS_CLEARED stages stay tappable; every other type is tappable
		// only when unlocked.
		collider.enabled = true;
		if (stage.type != Stage.Type.NORMAL)
		{
			if (stage.type != Stage.Type.RELATED_FLOORS_CLEARED)
			{
				collider.enabled = !stage.isLocked;
			}
			if (stage.type == Stage.Type.EVENT_STAGE || stage.type == Stage.Type.EVENT_SCORE)
			{
				collider.enabled = !stage.isLocked;
			}
		}

		var bStorySystem = false;

		// Shows the story item counter as collected/limit, for example "3/10". It needs a required
		// item, a story zone, and either an available challenge or at least one collected item.
		if (stage.requiredItemId > 0 && (stage.isChallengeAvailable || stage.itemCollected > 0) && stage.zone.isStoryZone)
		{
			item.container_GO.SetActive(true);
			item.icon_Sprite.SetSprite(StoryItem.GetSpriteName(stage.requiredItemId));
			item.count_TC.Text = stage.itemCollected + "/" + stage.requiredItemCollectLimit;
			bStorySystem = true;
		}
		else
		{
			item.container_GO.SetActive(false);
		}

		// Only RELATED_FLOORS_CLEARED stages show the cleared-floor counter, with
		// RequestMatchCount as its text.
		if (stage.type == Stage.Type.RELATED_FLOORS_CLEARED)
		{
			clearFloor.container_GO.SetActive(true);
			clearFloor.count_TC.Text = stage.RequestMatchCount;
			bStorySystem = true;
		}
		else
		{
			clearFloor.container_GO.SetActive(false);
		}
		
		title = stage.name;

		// Runs last, so the REGULAR display type's panel override wins over the panel type chosen
		// earlier.
		_SetStageTypeBadge();
	}


	public Item item;
	public Item clearFloor;

	/// <summary>
	/// Serializable so its references can be assigned in the inspector as a nested group.
	/// </summary>
	[Serializable]
	public class Item
	{
		public GameObject container_GO;
		public tk2dSprite icon_Sprite;
		public TextContent count_TC;
	}


	public GameObject giftIcon_GO;
	public tk2dSprite stageTypeBadge_Sprite;

	Stage stage;
	Icon rankingIcon;

	public GameObject rankingParticles;
	Icon designatedTeamSkillIcon;
	public GameObject designatedTeamSkillParticles;

	public bool isFake = false;

	/// <summary>
	/// Running x position for the next stone icon; each _AddStone moves it 40 units left.
	/// </summary>
	float stoneLessX;

	public GameObject stoneLessSpritePrefab;

	/// <summary>
	/// Box widths used for both boxes: small 160, normal 280, large 400, all 44 high.
	/// </summary>
	private Vector2 myConcaveBoxSmallDimension = new Vector2(160f, 44f);
	private Vector2 myConcaveBoxNormalDimension = new Vector2(280f, 44f);
	private Vector2 myConcaveBoxLargeDimension = new Vector2(400f, 44f);
	private Vector3 myRHSConcaveBoxLocalPosInSmallDimen = new Vector3(60f, -7f, -1f);
	private Vector3 myRHSConcaveBoxLocalPosInNormalDimen = new Vector3(-30f, -7f, -1f);
	/// <summary>
	/// Width a non-bonus message may reach before the bonus/request box is widened to the large
	/// size.
	/// </summary>
	public float LHSConcaveBoxWillExtendBeyond = 200f;
	/// <summary>
	/// Icon slots: the first and second are 66 units apart vertically at the same x.
	/// </summary>
	private Vector3 myFirstIconLocalPos = new Vector3(588f, -22f, -45f);
	private Vector3 mySecondIconLocalPos = new Vector3(588f, -88f, -45f);

	/// <summary>
	/// Instantiates a stone from the prefab, selects spriteName from its sprite collection, parents
	/// it at unit scale under the stone container at stoneLessX, then steps left by 40.
	/// </summary>
	void _AddStone(string spriteName)
	{
		tk2dSprite _Sprite = (Instantiate(stoneLessSpritePrefab) as GameObject).GetComponent<tk2dSprite>();
		_Sprite.spriteId = _Sprite.GetSpriteIdByName(spriteName);
		_Sprite.transform.parent = stoneLessContainer_T;
		_Sprite.transform.localPosition = new Vector3(stoneLessX, 0f, 0f);
		_Sprite.transform.localScale = Vector3.one;
		stoneLessX -= 40f;
	}

	/// <summary>
	/// Clears both text boxes, hides their boxes and stops their toggle animations; the message
	/// list is left unchanged.
	/// </summary>
	private void ResetAllBonusMessageAndTimeLimitMessage()
	{
		bonusRequest_TC.Text = string.Empty;
		this.bonusAndRequestConcaveBox_Sprite.GetComponent<Renderer>().enabled = false;
		PresetAnimation.TextToggle.Stop(bonusRequest_TC, null);
		
		timeLimit_TC.Text = string.Empty;
		this.timeLeft_ConcaveBox_Sprite.GetComponent<Renderer>().enabled = false;
		PresetAnimation.TextToggle.Stop(timeLimit_TC, null);
	}

	/// <summary>
	/// Shows the badge at 0.9 scale for known display types; NONE and any other value hide it.
	/// </summary>
	private void _SetStageTypeBadge()
	{
		stageTypeBadge_Sprite.gameObject.SetActive(true);
		stageTypeBadge_Sprite.scale = new Vector3(0.9f, 0.9f, 1.0f);

		switch (stage.displayType) {
		case Stage.DisplayType.ULTIMATE:
			stageTypeBadge_Sprite.SetSprite("menuOptionBadge-Ultimate");
			break;
		case Stage.DisplayType.WEEKLY:
			stageTypeBadge_Sprite.SetSprite("menuOptionBadge-Weekly");
			break;
		case Stage.DisplayType.SPECIAL:
			stageTypeBadge_Sprite.SetSprite("menuOptionBadge-Special");
			break;
		case Stage.DisplayType.GUILD:
			stageTypeBadge_Sprite.SetSprite("menuOptionBadge-Guild");
			break;
		case Stage.DisplayType.EVENT:
			stageTypeBadge_Sprite.SetSprite("menuOptionBadge-Event");
			break;
		case Stage.DisplayType.REGULAR:
			stageTypeBadge_Sprite.SetSprite("menuOptionBadge-Regular");
			_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_N;
			break;
		case Stage.DisplayType.NONE:
		default:
			stageTypeBadge_Sprite.gameObject.SetActive(false);
			break;
		}
	}
}
