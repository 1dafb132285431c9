/*
 * Builds and animates the party-mode main screen. Setup assembles the event-message text, the team
 * flag, the score bar and the per-team score labels from PartyModeManager data. OnEnter then sizes
 * the scrolling message panel and slides it in. Setup must run before OnEnter, because OnEnter
 * passes the accumulated eventMessageBuilder string to the ScrollMessage that Setup created.
 * OnEnter and OnExit each start the top bar, panel and sprite animations together and return the
 * longest duration. The top-bar buttons open floor selection, a countdown dialog or a page reload,
 * and the left menu button opens a dialog of the cards used in the current party.
 */
using UnityEngine;
using TOS;
using System;
using System.Linq;

public class PartyMode_Main_View : PartyMode_View
{
	public SinglePlayerPVE_Main_View_Top_Bar topBar;
	public GameObject eventMessagePanel_GO;
	public tk2dSprite myTeamSprite;
	private string myTeamSpriteName;

	public tk2dSprite teamInfoDisplaySprite;
	private string teamInfoSpriteName;

	public TextContent[] teamScores_TC;
	public TextContent[] teamRemainingBattle_TC;
	public TextContent eventMessageContainerTitle;
	public Transform eventMessage_T;
	/// <summary>
	/// Created in Setup and reparented under eventMessage_T with local position zero and unit scale
	/// in OnEnter.
	/// </summary>
	private ScrollMessage eventMessage_ScrollMessage;
	private float eventMessageWidth = 520f;
	/// <summary>
	/// Zero while Setup hands it to the scroll area; OnEnter later measures the real height from
	/// the bottom anchor and sets the scroll area again.
	/// </summary>
	private float eventMessageHeight;
	/// <summary>
	/// OnExit slides the panel to this local y, and OnEnter parks the panel this far below the
	/// safe-area bottom in world space before sliding it in.
	/// </summary>
	private float eventMessageStandByY = -2500f;
	private float eventMessageOnStageY;
	private float eventMessageAnimationDelay = 0.2f;
	private GameObject bottomAnchor_GO;
	/// <summary>
	/// Appended to with += in Setup, so a second Setup on the same instance adds to the earlier
	/// text instead of replacing it.
	/// </summary>
	private string eventMessageBuilder = string.Empty;

	/// <summary>
	/// Subtracted from the panel height to get the scroll height, so a panel height of 600 gives a
	/// scroll area of 515.
	/// </summary>
	private float panelBufferY = 85;

	public override void Setup (View.ViewData data)
	{
		_titleName = Locale.t ("MENU_258");// "Festival Details";

		topBar.setLeftButtonText(Locale.t("MENU_259"));
		topBar.setRightButtonText(Locale.t("MENU_260"));

		// Both sprites start at zero scale so that OnEnter's ScaleTo can grow them to full size
		// over the base enter duration.
		myTeamSprite.gameObject.transform.localScale = Vector3.zero;
		teamInfoDisplaySprite.transform.localScale = Vector3.zero;

		eventMessageContainerTitle.Text = Locale.t ("LABEL_192"); //"Event Message";
		eventMessage_ScrollMessage = ScrollMessage.Create ();
		eventMessage_ScrollMessage.setBackgroundSpriteVisibility (false, 0.5f);
		eventMessage_ScrollMessage.setIsRichText (true);
		eventMessage_ScrollMessage.lineLength = eventMessageWidth;
		eventMessage_ScrollMessage.setScrollAreaWidth (eventMessageWidth);
		eventMessage_ScrollMessage.setScrollAreaHeight (eventMessageHeight);

		// add end time
		DateTime endTime = new DateTime();
		// The end time is shifted by eight hours before its date parts are formatted, but the
		// time-left figure below uses the unshifted value against UtcNow.
		endTime = Watchdog.GetDateTime(Game.runtimeData.partyMode.endTime);
		endTime = endTime.AddHours(8);
		// Month and day get a leading zero when below 10, so month 3 prints as "03", and the
		// string is followed by the short time.
		eventMessageBuilder += Locale.t("LABEL_1508", "@num1", Common.GetTimeLeftString(Common.timeDifference(Watchdog.GetDateTime(Game.runtimeData.partyMode.endTime), Common.UtcNow))
			, "@num2", (endTime.Year.ToString() + "-" + (endTime.Month < 10 ? "0" : string.Empty ) + endTime.Month.ToString() + "-" + (endTime.Day < 10 ? "0" : string.Empty) + endTime.Day.ToString() + " " + endTime.ToShortTimeString())
			, "@num3",Game.runtimeData.serverTimeZone.ToString()) + "\n";

		eventMessageBuilder += "=-=-=-=-=-=-=-=-=-=-=-=-=-=-=-=-=-=-=-=-=-\n";

		// add updateTime
		if (PartyModeManager.GetInstance().activityUpdateTime > -1)
		{
			DateTime updateTime = new DateTime();
			updateTime = Watchdog.GetDateTime(PartyModeManager.GetInstance().activityUpdateTime);
			updateTime = updateTime.AddHours(8);
			// Minute is padded to two digits with "00", but hour is not, so 9:05 prints as "9:05".
			eventMessageBuilder += Locale.t("LABEL_1505"
				, "@num1", (updateTime.Year.ToString() + "-" + (updateTime.Month < 10 ? "0" : string.Empty) + updateTime.Month.ToString() + "-" + (updateTime.Day < 10 ? "0" : string.Empty) + updateTime.Day.ToString() + " " + updateTime.Hour.ToString() + ":" + updateTime.Minute.ToString("00"))
				, "@num2", Game.runtimeData.serverTimeZone.ToString()) + "\n";
		}
		else
		{
			eventMessageBuilder += Locale.t("LABEL_1523") + "\n";
		}

		// activity message
		eventMessageBuilder += PartyModeManager.GetInstance().activityMsg + "\n";

		// History 
		if (PartyModeManager.GetInstance().activityHistoryList.Count > 0)
		{
			// Sums every history entry's score for the closing total line, so entries scoring 120
			// and 80 give a total of 200.
			int totalScore = 0;
			for (int i = 0; i < PartyModeManager.GetInstance().activityHistoryList.Count; i++)
			{
				totalScore += PartyModeManager.GetInstance().activityHistoryList[i].score;
				// floorId indexes Game.database.floors directly, so each history entry's floor
				// must exist there.
				Floor floor = Game.database.floors[PartyModeManager.GetInstance().activityHistoryList[i].floorId];
				eventMessageBuilder += Locale.t("LABEL_1506", "@num", (i + 1).ToString(), "@floorname", floor.name , "@score", PartyModeManager.GetInstance().activityHistoryList[i].score.ToString()  ) + "\n";
			}
			eventMessageBuilder += Locale.t("LABEL_1545", "@num", totalScore.ToString()) + "\n";
		}

		// gp rank
		if (PartyModeManager.GetInstance().activityGpTopList.Count > 0)
		{
			eventMessageBuilder += Locale.t("LABEL_1540") + "\n";
			for (int i = 0; i < PartyModeManager.GetInstance().activityGpTopList.Count; i++)
			{
				// The team label is appended with no newline, so it sits on the same line as that
				// entry's name, count and score.
				eventMessageBuilder += Locale.t("PARTY_TEAM_" + PartyModeManager.GetInstance().activityGpTopList[i].partyGpId.ToString());

				eventMessageBuilder += Locale.t("LABEL_1541", "@name", PartyModeManager.GetInstance().activityGpTopList[i].userName
					, "@num", +PartyModeManager.GetInstance().activityGpTopList[i].stageCompleteCount
					, "@score", PartyModeManager.GetInstance().activityGpTopList[i].score.ToString() ) + "\n";
			}
		}

		// show two empty line to make the last line align to the bottom
		for (int i = 0; i < 2; i++)
		{
			eventMessageBuilder += "\n";
		}

		// Any team value other than RED or BLUE falls back to the green flag.
		switch (PartyModeManager.GetInstance().myTeamColor)
		{
		case PartyModeManager.Team.RED:
			myTeamSpriteName = "MyRedFlag";
			break;
		case PartyModeManager.Team.BLUE:
			myTeamSpriteName = "MyBlueFlag";
			break;
		case PartyModeManager.Team.GREEN:
			myTeamSpriteName = "MyGreenFlag";
			break;
		default:
			myTeamSpriteName = "MyGreenFlag";
			break;
		}

		// Three or more teams select the three-team bar; otherwise, including zero or one team,
		// the two-team bar is used.
		teamInfoSpriteName = PartyModeManager.GetInstance().partyGpList.Count > 2  ? "Team3ScoreBar" : "Team2ScoreBar";

		teamInfoDisplaySprite.SetSprite(teamInfoSpriteName);
		myTeamSprite.SetSprite (myTeamSpriteName);

		// Labels are indexed by team position, so teamScores_TC and teamRemainingBattle_TC must
		// hold at least as many entries as partyGpList.
		for (int i = 0; i < PartyModeManager.GetInstance().partyGpList.Count; i++)
		{
			teamScores_TC [i].gameObject.SetActive (true);
			teamScores_TC [i].Text = PartyModeManager.GetInstance().partyGpList [i].score.ToString();

			teamRemainingBattle_TC [i].gameObject.SetActive (true);
			teamRemainingBattle_TC [i].Text = Locale.t("LABEL_1507", "@num1", PartyModeManager.GetInstance().partyGpList[i].validCount
				, "@num2", PartyModeManager.GetInstance().partyGpList[i].totalCount);
		}

		// The left button and its bonus label are set only when party mode is enabled, and before
		// base.Setup runs.
		if (PartyModeManager.GetInstance().isEnabled)
		{
			haveLeftButton = true;
			_leftBtnName = Locale.t("LABEL_1530", "@num", PartyModeManager.GetInstance().GetCurrentPartyBonus()); //Bonus #
		}

		base.Setup (data);

		topBar.PostSetup ();
	}

	public override bool ShouldEnterScene()
	{
		return base.ShouldEnterScene();
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
	}

	public override void LeftPressed()
	{
		// The collider stays off until the dialog's OK callback turns it back on, so the bonus
		// dialog cannot be opened twice.
		menuBtn_L.collider.enabled = false;

		// handle bonus
		string buildMessage = string.Empty;
		DialogBuilder builder = new DialogBuilder ();
		builder.SetTitle ( Locale.t("LABEL_1531"));
		buildMessage = Locale.t("LABEL_1532") ; //"Current Bonus: ";
		buildMessage += Locale.t("LABEL_1533", "@num", PartyModeManager.GetInstance().GetCurrentPartyBonus());
		builder.messagePosIndex = 1;
		builder.SetMessage (buildMessage);

		var cards = PartyModeManager.GetInstance ().GetCurrentPartyUsedMonsterIds ();
		// Reverses the list in place before layout, so icons appear in the opposite order from the
		// one returned.
		cards.Reverse ();

		GameObject cardIconParent_GO = new GameObject("Card Icon Parent");

		Vector3 tempPosition = Vector3.zero;
		float maxX = 0;

		// Positions are computed unscaled and then multiplied by scaleMultiplier, like the icons
		// themselves, so spacing shrinks in step with the 0.7 scale.
		int _itemPerLine = 6;
		int count = 0;
		float bufferX = 15f;
		float bufferY = 15f;
		float scaleMultiplier = 0.7f;

		tempPosition.y += bufferY;

		float cardSizeY = 0;

		cards.ForEach(delegate(Card card){
			// Cards with a monsterId of zero or less get no icon and do not advance count, so they
			// leave no gaps in the grid.
			if(card.monsterId > 0)
			{
				CardIcon cardIcon = CardIcon.Create (card);
				cardIcon.enable = false;

				cardSizeY = cardIcon.GetComponent<BoxCollider> ().size.y;

				// Wraps to a new row every sixth icon, so the seventh card (count 6) moves down by
				// the card height plus bufferY and returns to x = 0.
				if(count%_itemPerLine == 0 && count != 0)
				{
					tempPosition.y -= ( cardSizeY + bufferY );
					tempPosition.x = 0;
				}

				cardIcon.gameObject.transform.parent = cardIconParent_GO.transform;
				cardIcon.gameObject.transform.localScale = Vector3.one * scaleMultiplier;
				cardIcon.gameObject.transform.localPosition = new Vector3(tempPosition.x, tempPosition.y, 0) * scaleMultiplier;

				tempPosition.x += cardIcon.GetComponent<BoxCollider> ().size.x + bufferX;

				maxX = tempPosition.x > maxX ? tempPosition.x : maxX;

				count += 1;

				cardIcon.collider.enabled = false;
			}
		});

		// add collider for scroll
		BoxCollider linearSubView_Collider = cardIconParent_GO.AddComponent<BoxCollider>();
		// Row count comes from integer division, so with 7 icons the height is (7/6 + 1) * 80 =
		// 160 and the width is 475, giving a center of (237.5, -70).
		linearSubView_Collider.size = new Vector3(460 + bufferX, (Mathf.RoundToInt((count / _itemPerLine)) + 1) * 80);
		linearSubView_Collider.center = new Vector3(linearSubView_Collider.size.x / 2, - linearSubView_Collider.size.y / 2 + 10f);

		builder.AddLinearSubView_V(cardIconParent_GO);
	
		builder.AddButton (Locale.t("LABEL_OK"), 
		delegate(){
			menuBtn_L.collider.enabled = true;
		});

		builder.linearSubViewScrollTriggerHeight = 405f;
		builder.Show ();

		// Reads the parent that the grid has after Show, so Show must have parented it; the
		// parent's name selects a z of -35 or 35.
		if(cardIconParent_GO.transform.parent.name == "DialogBase")
		{
			cardIconParent_GO.transform.localPosition = new Vector3 (-linearSubView_Collider.center.x - 5f, cardIconParent_GO.transform.localPosition.y - bufferY, -35);
		}
		else
		{
			cardIconParent_GO.transform.localPosition = new Vector3 (-linearSubView_Collider.center.x - 5f, cardIconParent_GO.transform.localPosition.y - bufferY, 35);
		}
	}

	public override void SetupTitleBar ()
	{
		base.SetupTitleBar ();
	}

	private void ReloadPage()
	{
		PartyModeManager.GetInstance().EnterPartyModeMainView();
	}

	public override void WillEnter ()
	{
		_CheckAssets ();

		base.WillEnter ();
	}

	public override float OnEnter ()
	{
		// Set up Bottom anchor
		bottomAnchor_GO = new GameObject("bottomAnchor");
		// The anchor gets a world position first and is then parented to the panel, so its local y
		// becomes the distance from the panel to the bottom above the footer.
		bottomAnchor_GO.transform.position = new Vector3(Common.SCREEN_SAFE_AREA_CENTER_X, Common.SCREEN_SAFE_AREA_BOTTOM_ABOVE_FOOTER, -6420f); 
		bottomAnchor_GO.transform.parent = eventMessagePanel_GO.transform;

		// The absolute local offset becomes both the panel's sliced-sprite height and, minus
		// panelBufferY, the scroll height.
		eventMessageHeight = Math.Abs(bottomAnchor_GO.transform.localPosition.y);

		eventMessage_ScrollMessage.setScrollAreaHeight (eventMessageHeight - panelBufferY);
		eventMessage_ScrollMessage.Setup (eventMessageBuilder
			, DialogBuilder.ScrollTextAlign.Left
			, false
			, true
			, true
			, -1
			, 1
			, 1
			, false
			, true);

		// Captured before the panel is moved off-screen below, so that the fade-in returns it to
		// its laid-out local y.
		eventMessageOnStageY = eventMessagePanel_GO.transform.localPosition.y;

		eventMessage_ScrollMessage.gameObject.transform.parent = eventMessage_T;
		eventMessage_ScrollMessage.gameObject.transform.localPosition = Vector3.zero;
		eventMessage_ScrollMessage.gameObject.transform.localScale = Vector3.one;

		// Parks the panel well below the safe-area bottom in world space so that
		// OnEventMessageFadeIn can slide it up.
		eventMessagePanel_GO.transform.position = new Vector3 (eventMessagePanel_GO.transform.position.x, Common.SCREEN_SAFE_AREA_BOTTOM + eventMessageStandByY, eventMessagePanel_GO.transform.position.z);

		eventMessagePanel_GO.GetComponent<tk2dSlicedSprite>().borderTop = 0.5f;
		eventMessagePanel_GO.GetComponent<tk2dSlicedSprite>().borderBottom = 0.5f;
		eventMessagePanel_GO.GetComponent<tk2dSlicedSprite>().borderLeft = 0.5f;
		eventMessagePanel_GO.GetComponent<tk2dSlicedSprite>().borderRight = 0.5f;
		eventMessagePanel_GO.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(eventMessagePanel_GO.GetComponent<tk2dSlicedSprite> ().dimensions.x, eventMessageHeight);

		float topBarDuration = topBar.OnEnter ();
		float eventMessageDuration = OnEventMessageFadeIn ();
		// The base duration also drives the sprite scale tweens, and the returned maximum tells
		// the caller when every animation has ended.
		float maxDuration = base.OnEnter ();

		iTween.ScaleTo (myTeamSprite.gameObject, Vector3.one, maxDuration);
		iTween.ScaleTo (teamInfoDisplaySprite.gameObject, Vector3.one, maxDuration);

		return Mathf.Max (new float[] { topBarDuration, eventMessageDuration, maxDuration });
	}

	public override void OnEnterDidFinish ()
	{
		// Registered only after entry finishes, and WillExit removes the same pair of handlers.
		topBar.SetTopBarButtonOnClickListener (OnLeftButtonTap, OnRightButtonTap);

		Debug.Log ("Common.SCREEN_SAFE_AREA_BOTTOM: " + Common.SCREEN_SAFE_AREA_BOTTOM);
		Debug.Log ("Common.SCREEN_SAFE_AREA_CENTER_Y: " + Common.SCREEN_SAFE_AREA_CENTER_Y);
		Debug.Log ("Common.SCREEN_SAFE_AREA_BOTTOM_ABOVE_FOOTER: " + Common.SCREEN_SAFE_AREA_BOTTOM_ABOVE_FOOTER);
		Debug.Log ("eventMessagePanel_GO position y: " + eventMessagePanel_GO.transform.position.y);

		base.OnEnterDidFinish ();
	}

	public override void WillExit ()
	{
		topBar.RemoveTopBarButtonOnClickListener (OnLeftButtonTap, OnRightButtonTap);

		base.WillExit ();
	}

	public override float OnExit ()
	{
		float topBarDuration = topBar.OnExit ();
		float eventMessageDuration = OnEventMessageFadeOut ();
		float maxDuration = base.OnExit ();

		iTween.ScaleTo (myTeamSprite.gameObject, Vector3.zero, maxDuration);
		iTween.ScaleTo (teamInfoDisplaySprite.gameObject, Vector3.zero, maxDuration);

		return Mathf.Max (new float[] { topBarDuration, eventMessageDuration, maxDuration });
	}

	private float OnEventMessageFadeIn ()
	{
		// fade in event message panel
		iTween.MoveTo (eventMessagePanel_GO.gameObject, iTween.Hash ("delay", eventMessageAnimationDelay, "y", eventMessageOnStageY, "islocal", true, "time", 0.5f));

		// Delay plus move time, 0.2 + 0.5 = 0.7 seconds, so OnEnter can wait for the slide to end.
		return eventMessageAnimationDelay + 0.5f;
	}

	private float OnEventMessageFadeOut ()
	{
		// fade out event message panel
		iTween.MoveTo (eventMessagePanel_GO.gameObject, iTween.Hash ("delay", 0, "y", eventMessageStandByY, "islocal", true, "time", 0.5f));

		// No delay on exit, so only the 0.5-second move counts toward OnExit's maximum.
		return 0.5f;
	}

	private void OnLeftButtonTap()
	{
		AudioController.sfx.Play (SfxId.MENUOPTION_CLICK);

		System.DateTime battleStartTime = Common.getDateTime (Game.runtimeData.partyMode.battleStartTime);
		System.DateTime nowTime = Common.getDateTime (Common.getTimeStamp ());

		// After battle start the floor-select view opens with this view as its back target; before
		// it, a dialog shows the time remaining.
		if (Common.timeAfterDateTime (battleStartTime, nowTime))
		{
			fgf.backViewIndex = ViewIndex.PARTY_MODE_MAIN;
			ViewController.SwitchView (ViewIndex.PARTY_MODE_FLOOR_SELECT, fgf);
		}
		else
		{
			int differenceTime = Game.runtimeData.partyMode.battleStartTime - Common.getTimeStamp ();
			TimeSpan diff = new TimeSpan (0, 0, differenceTime);

			// Differences under 61 seconds display as 60, so 30 seconds left shows as 60 seconds,
			// while 61 stays 61.
			if (differenceTime < 61)
			{
				diff = new TimeSpan(0, 0, 60);
			}

			string strTiem =  Common.GetTimeLeftString(diff);

			DialogBuilder dialog = new DialogBuilder ();
			dialog.SetTitle (Locale.t ("LABEL_1612")); //Tip
			dialog.SetMessage (Locale.t ("LABEL_1613", "@time", strTiem)); //The level will be available at "@time".
			dialog.AddButton (Locale.t ("LABEL_OK"));

			dialog.Show ();
		}
	}

	private void OnRightButtonTap()
	{
		AudioController.sfx.Play (SfxId.MENUOPTION_CLICK);
		ReloadPage ();
	}

	/// <summary>
	/// Hands liquidableAssets to ViewController to be unloaded on the world map view; WillExit does
	/// not release them.
	/// </summary>
	private void OnDestroy()
	{
		_UnloadAssets ();
	}

	private void _CheckAssets ()
	{
		ResourcesManager.TextureLoader.LoadUIMaterialsTextures (liquidableAssets);
	}

	private void _UnloadAssets ()
	{
		ViewController.SetLiquidableAssetsToUnloadOnView (ViewIndex.WORLDMAP_WORLD_MAP, liquidableAssets);
	}
}
