/*
 * Builds the floor list for the current stage, plus the left and right title-bar buttons and the
 * dialogs behind them, all from the shared Game.runtimeData. Setup runs first: its helpers pick
 * which buttons appear and what they are called, and build the star and reward text kept in
 * _starConditions. ShouldEnterScene then gives each available floor an adapter entry whose tap
 * either shows a block message or enters the floor, reverses the list and hands it to the list
 * prefab. LeftPressed and RightPressed open dialogs from the text and flags Setup stored.
 * OnEnterDidFinish runs the story-zone owl dialogs and the animated item counter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ResourcesManager;
using UnityEngine;

public class WorldMap_Floor_View : ListView
{
	/// <summary>
	/// Static, so every instance of this view shares it. It is passed to listPrefab.Setup as the
	/// start position, and the list's position callback sets it back to 0.
	/// </summary>
	private static float _storedPosition = 0;
	/// <summary>
	/// Instantiated by _PlayNewItemAnimation at a fixed local position beside the item counter,
	/// just before the counter tween starts.
	/// </summary>
	public GameObject newItem_Prefab;
	/// <summary>
	/// Created in ShouldEnterScene only for guild zones or stages with requiredItemCollectLimit
	/// above 0, and null otherwise; OnExitDidFinish checks it for null before moving it.
	/// </summary>
	MenuTitleBarSize _titleSize;
	/// <summary>
	/// Item count before the latest result's new items, set as itemCollected minus
	/// resultNewItemCount: 10 collected with 3 new gives 7, and the tween later counts from 7 up to
	/// 10.
	/// </summary>
	int resultNewItemCurrentCount;
	/// <summary>
	/// Non-null only when AttachStagePromotionBanner created a banner; OnEnter and OnExit check it
	/// before playing its animations.
	/// </summary>
	StageScrollMenuBanner stagePromotionBanner;
	/// <summary>
	/// Set by ShowFloorScore when the stage appears in eventStageLists; it makes RightPressed fetch
	/// or show the floor score history.
	/// </summary>
	public bool needUpdateScoreFromServer = false;

	List<Floor> _staredfloors = new List<Floor>();
	/// <summary>
	/// FloorStarSetup appends to this text, so it grows again if Setup runs twice on the same
	/// instance; RightPressed shows it for stages that are not EVENT_SCORE.
	/// </summary>
	String _starConditions = String.Empty;
	/// <summary>
	/// Message of the matching EventStage entry; LeftPressed shows it in a scroll dialog when it is
	/// non-empty.
	/// </summary>
	public string scoreHistoryMsg = String.Empty;

	public override void OnItemTapped (object data, ScrollMenuOption listOption)
	{
		
	}
	/// <summary>
	/// The helpers run before base.Setup, and later ones overwrite button names set by earlier
	/// ones. For the left button, MENU_171 from the team-skill helper is replaced by MENU_200 on a
	/// RECHALLENGE stage, then by LABEL_1125 on an EVENT_SCORE stage, and finally by LABEL_959 when
	/// ShowFloorScore finds an event entry. The right button name follows the same last-writer-wins
	/// order.
	/// </summary>
	public override void Setup (ViewData data)
	{
		SetupDesignatedTeamSkillUI();
		SetupNonrepeatableMonsterUI();
		FloorStarSetup ();
		ShowFloorScore();
		FloorConditionSetup ();

		base.Setup (data);
		// myData is stored after base.Setup; BackPressed and the new-item flow read backViewIndex
		// and params from it.
		myData = data;

		// Inside the multiplayer lobby the footer is blocked and the view type switches to
		// MULTIPLAY.
		if(Game.runtimeData.isInMultiPlayLobby)
		{
			blockFooter = true;
			viewType = ViewType.MULTIPLAY;
		}
		
		// Runs last, after the button flags are final; it decides from the zone and floor count
		// whether the info button is visible.
		SetupInfoBtn();
	
	}

    private void SetupNonrepeatableMonsterUI()
    {
        // Only RECHALLENGE stages get both buttons here: LeftPressed then opens the non-repeatable
        // monster dialog and RightPressed the reward dialog.
        if (Game.runtimeData.currentStage.type == Stage.Type.RECHALLENGE)
        {
            haveLeftButton = true;
            _leftBtnName = Locale.t("MENU_200");

            haveRightButton = true;
            _rightBtnName = Locale.t("MENU_43");
        }
    }

    void SetupDesignatedTeamSkillUI()
    {
        // The superscript icon and centre alignment are applied straight to the shared
        // ViewController.menuBtn_Left, not through _leftBtnName.
        if (Game.runtimeData.currentStage.isDesignatedTeamSkillAvailable)
        {
            haveLeftButton = true;
            _leftBtnName = Locale.t("MENU_171");
            ViewController.menuBtn_Left.SetUpSuperscriptIcon(IconIndex.ICON250);
            ViewController.menuBtn_Left.SetTextAlignment(TextAlignment.Center);
        }
    }

	/// <summary>
	/// For stages that are not EVENT_SCORE, each floor is matched against the floorStars entries.
	/// Each match appends the floor name, an optional require-all line and every star condition
	/// whose time window is open, and shown stars the user holds are added to starCount. The stage
	/// reward tiers and the per-floor score tiers are then judged against that count or score and
	/// placed in front under a header.
	/// </summary>
	private void FloorStarSetup()
	{
		// Total of held stars across all floors of the stage, counting only conditions shown in
		// the dialog. One floor showing stars 1 and 3 as held and another showing star 2 as held
		// gives 3, which is later compared with each tier's diamondRequire.
		int starCount = 0;
		if (Game.runtimeData.currentStage.type != Stage.Type.EVENT_SCORE)
		{
			foreach (Floor floor in Game.runtimeData.currentStage.floors.Values.ToList())
			{
				// Holds floor ids already written for this floor, so a second floorStars entry
				// with the same floorId adds no second block of text.
				List<int> stars = new List<int>();

				if (Game.runtimeData.floorStars != null)
				{
					foreach (GameJSON.FloorStars fs in Game.runtimeData.floorStars)
					{
						// Rebuilt for each floorStars entry by scanning all of the user's star
						// records. If several records share the floorId, the last one wins; if
						// none match, all three stay false and the stars count as not held.
						bool[] userStar = new bool[3];

						foreach (GameJSON.UserStars us in Game.runtimeData.user.userStars)
						{
							if (us.floorId == fs.floorId)
							{
								userStar[0] = us.haveStar1;
								userStar[1] = us.haveStar2;
								userStar[2] = us.haveStar3;
							}
						}

						if (fs.floorId == floor.floorId && !stars.Contains(fs.floorId))
						{
							stars.Add(fs.floorId);
							_staredfloors.Add(floor);

										// Any floor with star data sets the right label to
										// LABEL_664; haveRightButton itself is set only by the
										// time-window checks below.
										_rightBtnName = Locale.t("LABEL_664");
										_starConditions = _starConditions + Common.ColorText(floor.name.ToString(), new Color(0f, 200f, 255f)) + "\n";

							// Adds one extra red line when the entry requires all conditions to be
							// complete.
							if(fs.requireAllComplete)
							{
								_starConditions = _starConditions + Common.ColorText(Locale.t("LABEL_686"), new Color(255f/255f, 0.2f, 0.2f, 255f/255f)) + "\n";
							}
							// cond1 is true when there is no start time (0 or less). Otherwise it
							// is true only while Common.Now lies in [start, end), with both ends
							// shifted by the user's timeZone hours. A display time of 01:00 with
							// timeZone 8 is compared as 09:00.
							bool cond1 = false;
							if(fs.condition1StartTime > 0)
							{
								if(Common.Now >= Common.getDateTimeForDisplay (fs.condition1StartTime).AddHours(Game.runtimeData.user.timeZone))
								{
									if(Common.Now < Common.getDateTimeForDisplay (fs.condition1EndTime).AddHours(Game.runtimeData.user.timeZone))
									{
										haveRightButton = true;
										cond1 = true;
									}
									else
									{
										cond1 = false;
									}
								}
								else
								{
									cond1 = false;
								}
							}
							else
							{
								haveRightButton = true;
								cond1 = true;
							}

							// Same window rule as cond1, using the condition 2 times.
							bool cond2 = false;

							if(fs.condition2StartTime > 0)
							{
								if(Common.Now >= Common.getDateTimeForDisplay (fs.condition2StartTime).AddHours(Game.runtimeData.user.timeZone))
								{
									if(Common.Now < Common.getDateTimeForDisplay (fs.condition2EndTime).AddHours(Game.runtimeData.user.timeZone))
									{
										haveRightButton = true;
										cond2 = true;
									}
									else
									{
										cond2 = false;
									}
								}
								else
								{
									cond2 = false;
								}
							}
							else
							{
								haveRightButton = true;
								cond2 = true;
							}

							// Same window rule as cond1, using the condition 3 times.
							bool cond3 = false;

							if(fs.condition3StartTime > 0)
							{
								if(Common.Now >= Common.getDateTimeForDisplay (fs.condition3StartTime).AddHours(Game.runtimeData.user.timeZone))
								{
									if(Common.Now < Common.getDateTimeForDisplay (fs.condition3EndTime).AddHours(Game.runtimeData.user.timeZone))
									{
										haveRightButton = true;
										cond3 = true;
									}
									else
									{
										cond3 = false;
									}
								}
								else
								{
									cond3 = false;
								}
							}
							else
							{
								haveRightButton = true;
								cond3 = true;
							}

							string status = String.Empty;
							// Prefix placed before each date-range line below.
							string datePrefix = Locale.t("DIALOG_402");

							// A condition is listed only when its text is non-empty and its window
							// is open. A held star is shown with LABEL_662 in colour, an unheld
							// one with LABEL_663 in plain text, and only a listed, held star
							// raises starCount.
							if (!string.IsNullOrEmpty(fs.condition_1) && cond1)
							{
										_starConditions = _starConditions + (userStar[0] ? Common.ColorText(Locale.t("LABEL_662") + " " + fs.condition_1, new Color(255f, 200f, 0f))
								: Locale.t("LABEL_663") + " " + fs.condition_1) + "\n";

                                string strStartDate = string.Empty;
                                string strEndDate = string.Empty;
                                // Only timed conditions get a start–end date line; conditions with
                                // no start time show none.
                                if(fs.condition1StartTime > 0)
                                {
                                    strStartDate = Locale.t("LABEL_529", "@month", Common.GetDateTimeString_Month(Common.getDateTimeForDisplay(fs.condition1StartTime).AddHours(Game.runtimeData.user.timeZone)), "@day", Common.GetDateTimeString_Day(Common.getDateTimeForDisplay(fs.condition1StartTime).AddHours(Game.runtimeData.user.timeZone)));
                                    strEndDate = Locale.t("LABEL_529", "@month", Common.GetDateTimeString_Month(Common.getDateTimeForDisplay(fs.condition1EndTime).AddHours(Game.runtimeData.user.timeZone)), "@day", Common.GetDateTimeString_Day(Common.getDateTimeForDisplay(fs.condition1EndTime).AddHours(Game.runtimeData.user.timeZone)));
                                    _starConditions += Common.ColorText(datePrefix + strStartDate + " - " + strEndDate + "\n",255,160,0);
                                }

								if (userStar[0])
								{
									starCount++; 
								} 
							}

							// Condition 2 follows the same listing, date-line and counting rules
							// as condition 1, using userStar[1].
							if (!string.IsNullOrEmpty(fs.condition_2) && cond2)
							{
								_starConditions = _starConditions + (userStar[1] ? Common.ColorText(Locale.t("LABEL_662") + " " + fs.condition_2, new Color(255f, 200f, 0f)) 
								: Locale.t("LABEL_663") + " " + fs.condition_2) + "\n";

								string strStartDate = string.Empty;
								string strEndDate = string.Empty;
								if(fs.condition2StartTime > 0)
								{
									strStartDate = Locale.t("LABEL_529", "@month", Common.GetDateTimeString_Month(Common.getDateTimeForDisplay(fs.condition2StartTime).AddHours(Game.runtimeData.user.timeZone)), "@day", Common.GetDateTimeString_Day(Common.getDateTimeForDisplay(fs.condition2StartTime).AddHours(Game.runtimeData.user.timeZone)));
									strEndDate = Locale.t("LABEL_529", "@month", Common.GetDateTimeString_Month(Common.getDateTimeForDisplay(fs.condition2EndTime).AddHours(Game.runtimeData.user.timeZone)), "@day", Common.GetDateTimeString_Day(Common.getDateTimeForDisplay(fs.condition2EndTime).AddHours(Game.runtimeData.user.timeZone)));
									_starConditions += Common.ColorText(datePrefix + strStartDate + " - " + strEndDate + "\n",255,160,0);
								}

								if (userStar[1]) 
								{
									starCount++;
								}
							}

							// Condition 3 follows the same rules as condition 1, using
							// userStar[2].
							if (!string.IsNullOrEmpty(fs.condition_3) && cond3)
							{
								_starConditions = _starConditions + (userStar[2] ? Common.ColorText(Locale.t("LABEL_662") + " " + fs.condition_3, new Color(255f, 200f, 0f)) 
								: Locale.t("LABEL_663") + " " + fs.condition_3) + "\n";

								string strStartDate = string.Empty;
								string strEndDate = string.Empty;
								if(fs.condition3StartTime > 0)
								{
									strStartDate = Locale.t("LABEL_529", "@month", Common.GetDateTimeString_Month(Common.getDateTimeForDisplay(fs.condition3StartTime).AddHours(Game.runtimeData.user.timeZone)), "@day", Common.GetDateTimeString_Day(Common.getDateTimeForDisplay(fs.condition3StartTime).AddHours(Game.runtimeData.user.timeZone)));
									strEndDate = Locale.t("LABEL_529", "@month", Common.GetDateTimeString_Month(Common.getDateTimeForDisplay(fs.condition3EndTime).AddHours(Game.runtimeData.user.timeZone)), "@day", Common.GetDateTimeString_Day(Common.getDateTimeForDisplay(fs.condition3EndTime).AddHours(Game.runtimeData.user.timeZone)));
									_starConditions += Common.ColorText(datePrefix + strStartDate + " - " + strEndDate + "\n",255,160,0);
								}

								if (userStar[2]) 
								{
									starCount++; 
								}
							}

							// Blank line separating one floor's block from the next.
							_starConditions += "\n";
							_starConditions += String.Empty;
						}
					}

					// Checked once per floor while floorStars is non-null; the right button is
					// enabled whenever the stage has a reward message.
					if(!string.IsNullOrEmpty(Game.runtimeData.currentStage.rewardMessage))
					{
						haveRightButton = true;
						_rightBtnName = Locale.t("LABEL_664");
					}
				}
			}
		}

		// EVENT_SCORE stages skip the star loop above and get both buttons, with the reward
		// message appended to the text.
		if(Game.runtimeData.currentStage.type == Stage.Type.EVENT_SCORE)
		{
			haveRightButton = true;
			haveLeftButton = true;

			_rightBtnName = Locale.t("LABEL_1124");
			_leftBtnName = Locale.t("LABEL_1125");
			_starConditions += Game.runtimeData.currentStage.rewardMessage;
			_starConditions += "\n";
		}
		else if(!string.IsNullOrEmpty(Game.runtimeData.currentStage.rewardMessage))
		{
			// Other stages with a reward message get LABEL_1112 as the right label, replacing
			// LABEL_664 set in the loop.
			haveRightButton = true;
			_rightBtnName = Locale.t("LABEL_1112");
			_starConditions += Game.runtimeData.currentStage.rewardMessage;
			_starConditions += "\n";
		}


						string starRequirements = String.Empty;

						List<GameJSON.StageStars> stageStarObjs = new List<GameJSON.StageStars>();

						// Looked up by stageId; when the stage has no entry, the whole tier block,
						// including its trailing blank line, is skipped.
						if(Game.runtimeData.stageRewards.TryGetValue(Game.runtimeData.currentStage.stageId, out stageStarObjs))
						{
							string starcountStatus = String.Empty;
							foreach(GameJSON.StageStars ssObjs in stageStarObjs)
							{
									// A tier needs text and a diamondRequire above 0. startTime 0
									// shows it at all times; otherwise it shows only inside its
									// timeZone-shifted window. With starCount 4 and tiers needing
									// 3 and 6, the first is coloured as reached and the second
									// stays plain.
									if(!string.IsNullOrEmpty(ssObjs.rewardInformation) && ssObjs.diamondRequire > 0)
									{
										if(ssObjs.startTime == 0)
										{
											starcountStatus = ssObjs.rewardInformation;
											starRequirements += (starCount < ssObjs.diamondRequire ? starcountStatus : Common.ColorText(starcountStatus, new Color(255f, 200f, 0f))) + "\n";
										}
										else
										{
											if(Common.Now >= Common.getDateTimeForDisplay (ssObjs.startTime).AddHours(Game.runtimeData.user.timeZone))
											{
												if(Common.Now < Common.getDateTimeForDisplay (ssObjs.endTime).AddHours(Game.runtimeData.user.timeZone))
												{
													starcountStatus = ssObjs.rewardInformation;
													starRequirements += (starCount < ssObjs.diamondRequire ? starcountStatus : Common.ColorText(starcountStatus, new Color(255f, 200f, 0f))) + "\n";
												}
											}
										}
									}
							}

							starRequirements += "\n";
						}

						// Floors listed in floorScoreReward get a score-tier section, which also
						// sets the right button to LABEL_1112.
						foreach(Floor floor in Game.runtimeData.currentStage.floors.Values.ToList())
						{
							int fsid = floor.floorId;
					if(Game.runtimeData.floorScoreReward.ContainsKey(fsid))
					{
							// Score of the last matching entry in userFloorScoreList, or 0 when
							// the floor has none.
							int eventScore = 0;
							foreach(GameJSON.FloorScoreObject fso in Game.runtimeData.userFloorScoreList)
							{
								if(fsid == fso.floorId)
								{
									eventScore = fso.score;
								}
							}

							haveRightButton = true;
							_rightBtnName = Locale.t("LABEL_1112");
							List<Game.FloorScoreRewardDetails> details = Game.runtimeData.floorScoreReward[fsid];

							starRequirements += Locale.t("LABEL_1145");
							starRequirements += "\n";
							foreach(Game.FloorScoreRewardDetails score in details)
							{
								// A tier counts as reached when its score is at or below the
								// user's score: with a score of 1500, a 1000 tier is coloured and
								// a 2000 tier is plain.
								if(score.score <= eventScore)	
								{
									starRequirements += Common.ColorText(score.rewardInfo, new Color(255, 200, 000));
								}
								else
								{
									starRequirements += score.rewardInfo;
								}
								
								starRequirements += "\n";
							}
						}
					}

						// Runs for every stage type, so after it the text always holds at least
						// the LABEL_667 header and a newline.
						_starConditions = Common.ColorText(Locale.t("LABEL_667"), new Color(0f, 200f, 255f)) + "\n" + starRequirements + _starConditions;
	}

	void FloorConditionSetup()
	{
		foreach (Floor floor in Game.runtimeData.currentStage.floors.Values.ToList())
		{
			if(Game.runtimeData.user.conditionFloorStatus != null && Game.runtimeData.user.conditionFloorStatus.ContainsKey(floor.floorId))
			{
				break;
			}
		}
	}

	/// <summary>
	/// The info button shows only in STORY zones whose stage has 5 or more floors. A tap plays a
	/// click sound, opens a back-button dialog and reports ViewController.InfoPressed; every other
	/// zone hides the button.
	/// </summary>
	public void SetupInfoBtn()
	{
		Zone.Type zoneType = Game.runtimeData.currentStage.zone.type;

		switch (zoneType) 
		{
		case Zone.Type.STORY:
			if (Game.runtimeData.currentStage.floors.Count >= 5) 
			{
				infoBtn.SetActive (true);
				infoBtn.onTap += delegate {
					AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);
					DialogBuilder _builder = new DialogBuilder ();
					_builder.AddBackButton ();
					_builder.SetTitle (Locale.t ("DIALOG_1027"));
					_builder.SetMessage (Locale.t ("DIALOG_1028"));
					PopUpDialog _popup = PopUpDialog.Create (_builder);
					_popup.Show (false);
					ViewController.InfoPressed ();
				};
			}
			else
			{
				infoBtn.SetActive(false);
			}
			break;
		default :
			infoBtn.SetActive (false);
			break;
		}
	}

	/// <summary>
	/// The LIST button is added only when at least one floor produced an option; its label depends
	/// on whether the stage is RECHALLENGE, and both labels open the same card sorting prompt.
	/// </summary>
	public override void SetupTitleBar()
	{
		base.SetupTitleBar();
		List<SortingOptions.Option> options = _CreateSortingOptions();
		SortingOptions.Setup(options);
		if (options.Count > 0) 
		{
			if (Game.runtimeData.currentStage.type == Stage.Type.RECHALLENGE) 
			{   //Non-repeatable monster list
				titleBar.EnableButton (Locale.t ("MENU_201"), MenuTitleBar.ButtonType.LIST, () =>
					{
						SortingOptions.Prompt (false, null, null, FilterObject.Type.CARD);
					});
			}
			else {
				titleBar.EnableButton(Locale.t("MENU_65"), MenuTitleBar.ButtonType.LIST, () =>
					{
						SortingOptions.Prompt(false, null, null, FilterObject.Type.CARD);
					});
			}
		}
	}
	/// <summary>
	/// Floors are sorted by floorIndex in descending order (CompareTo times -1), so indices 1, 2, 3
	/// become 3, 2, 1. A floor with ranking available opens the social ranking list. A RECHALLENGE
	/// floor without ranking fetches its records and then opens the record view. Any other floor
	/// gets no option.
	/// </summary>
	List<SortingOptions.Option> _CreateSortingOptions()
	{
		List<SortingOptions.Option> options = new List<SortingOptions.Option>();
		List<Floor> floors = Game.runtimeData.currentStage.floors.Values.ToList();
		floors.Sort(delegate(Floor x, Floor y)
		{
			return x.floorIndex.CompareTo(y.floorIndex) * -1;
		});
		floors.ForEach(delegate(Floor floor)
		{
			Floor _floor = floor;
			if (_floor.isRankingAvailable)
			{
				options.Add(new SortingOptions.Option(_floor.name, delegate
				{
					// Set before switching so the ranking view starts with the copy button flag
					// on.
					Game.runtimeData.shouldShowCopyBtn = true;
					View.ViewData nextViewData = new View.ViewData();
					nextViewData.setParamObject("KEY_FLOOR", new RankingFloor(_floor));
					nextViewData.backViewIndex = viewIdentifier;
					ViewController.SwitchView(ViewIndex.SOCIAL_RANKING_LIST, nextViewData);       
				}, 10));
			}
			else if (Game.runtimeData.currentStage.type == Stage.Type.RECHALLENGE) 
			{//Non-repeatable monster ranking
				options.Add(new SortingOptions.Option(_floor.name, delegate
					{
						ViewData nextViewData = new ViewData();
						// Made when the option is tapped and filled only by the success callback
						// of Game.ReChallengeRecord.
						List<RankingRecord> rankingRecordList = new List<RankingRecord> ();
						Game.ReChallengeRecord(_floor.floorId, 
							delegate
							{/* ReChallengeRecord Success */
							GameJSON.RechallengeRecordList rChallengeRecord = _floor.rechallengeRecordList;
							// If any level of the record data is null, the record view still opens
							// with an empty list.
							if(rChallengeRecord != null && rChallengeRecord.data != null && rChallengeRecord.data.record != null)
							{
								foreach (GameJSON.RankingRecord record in rChallengeRecord.data.record)
								{
									rankingRecordList.Add (new RankingRecord(record, true));
								}
							}

							nextViewData.setParamObject("KEY_RECHALLENGE_RECORD", rankingRecordList);
							nextViewData.setParamObject ("KEY_FLOOR", new RankingFloor (_floor));

							nextViewData.backViewIndex = viewIdentifier;
							ViewController.SwitchView(ViewIndex.WORLDMAP_FLOOR_RECORD, nextViewData);
							},
							delegate
							{
								// A failed fetch shows the LABEL_463 message with an OK button and
								// stays on this view.
								DialogBuilder _builder = new DialogBuilder();
								_builder.SetMessage(Locale.t("LABEL_463"));
								_builder.AddButton(Locale.t("LABEL_OK"), delegate
								{
								});
								_builder.Show(false);
							});
					}, 10));
			}
		});

		return options;
	}

	public void OpenRanking(Floor floor, Action<string> onSuccess)
	{

	}

	/// <summary>
	/// The three entering flags are cleared each time before anything else. When any inventory is
	/// full, InventoryRequire is shown with a callback that switches back to this view, and false
	/// stops the entry. Otherwise the title, adapter, counters, banner and list are built, and the
	/// base result is returned.
	/// </summary>
	public override bool ShouldEnterScene()
	{
		Game.runtimeData.isEnteringRefineFloor = false;
		Game.runtimeData.isEnteringUltimateEvolveFloor = false;
		Game.runtimeData.isEnteringMissionFloor = false;
		if (Game.runtimeData.user.inventory.isAnyOneFull)
		{
			new InventoryRequire(delegate
			{
				ViewController.SwitchView(viewIdentifier);
			});
			return false;
		}

		if (Game.tutorialMode)
		{
			SetupTutorial();
		}

		_titleName = Locale.t("MENU_49");
		ListViewAdapter adapter = new ListViewAdapter();
		// Each floor gets at most one entry, and the first matching check decides whether it
		// blocks or enters. A STORY awakening floor whose sibling floors are not all complete gets
		// no entry at all.
		foreach (Floor floor in Game.runtimeData.currentStage.availableFloors)
		{
			Floor _floor = floor;

			// Guild floors need at least requiredItemAmount keys: requiring 3 while holding 2
			// gives an entry that only shows a block message.
			if (_floor.stage.zone.type == Zone.Type.GUILD && _floor.requiredItemAmount > Game.runtimeData.user.inventory.ItemCount(Core.Config.GuildSetting.keyItemIndex))
			{
				adapter.Add(_floor, delegate
				{
					BlockMessage(Locale.t("LABEL_384"));
				}, string.Empty);
				continue;
			}

			// A purchase-stage floor is blocked only when every condition holds: the current zone
			// is a purchase zone, the selected merchandise is a PURCHASE_STAGE item for this
			// stage, coins are below its price and the stage has not been purchased. Otherwise the
			// floor falls through to the checks below.
			if (_floor.stage.zone.type == Zone.Type.STAGE_PURCHASE)
			{
				if (Game.runtimeData.currentZone.type == Zone.Type.STAGE_PURCHASE)
				{
					if (Game.runtimeData.selectedMerchandise != null)
					{
						if (Game.runtimeData.selectedMerchandise.merchantType == Merchandise.MerchantType.PURCHASE_STAGE)
						{
							if ((int)Game.runtimeData.selectedMerchandise.merchandiseContent == _floor.stageId)
							{
								if (Game.runtimeData.user.coin < Game.runtimeData.selectedMerchandise.price)
								{
									if (Game.runtimeData.GetSpecificPurchasedStageData(_floor.stageId) == null)
									{
										adapter.Add(_floor, delegate
										{
											BlockMessage(Locale.t("LABEL_349"));
										}, string.Empty);
										continue;
									}
								}
							}
						}
					}
				}
			}

			if (_floor.stage.zone.type == Zone.Type.STORY)
			{
				if (_floor.isAwakeningFloor)
				{
					// Stays true only if every other floor of the stage is in completedFloorIds;
					// the awakening floor itself is not checked.
					bool clear = true;

					foreach (KeyValuePair<int,Floor> f in _floor.stage.floors)
					{
						if (f.Value.floorId != _floor.floorId && !Game.runtimeData.completedFloorIds.Contains(f.Value.floorId))
						{
							clear = false;
						}
					}

					if (clear)
					{
						// Once the other floors are clear, an item lock still blocks the floor;
						// without a lock the entry enters the floor.
						if (_floor.unlockByItem && !_floor.unlocked)
						{
							adapter.Add(_floor, delegate
							{
								BlockMessage(Locale.t("DIALOG_276", "@name", Common.ItemId2Name(floor.requiredItemId)));
							}, string.Empty);
							continue;
						}
						else
						{
							adapter.Add(_floor, delegate
							{
								if (Game.runtimeData.suggestedTeamList.ContainsKey(_floor.floorId))
								{
									Flow.EnterSuggestTeamFloor(_floor, viewIdentifier);
								}
								else
								{
									Flow.EnterFloor(_floor, viewIdentifier);
								}
							}, string.Empty);
							continue;
						}
					}
					// Awakening floors skip the generic lock checks below, whether or not they
					// were added.
					continue;
				}
			}
			// The remaining checks apply in order: item lock, elite lock, then no re-entries left
			// today (0 or fewer).
			if (_floor.unlockByItem && !_floor.unlocked)
			{
				adapter.Add(_floor, delegate {
					BlockMessage(Locale.t("DIALOG_276", "@name", Common.ItemId2Name(floor.requiredItemId)));
				}, string.Empty);
				continue;
			}
			else if (_floor.isEliteFloor && !_floor.unlocked)
			{
				adapter.Add(_floor, delegate {
					BlockMessage(Locale.t("LABEL_384"));
				}, string.Empty);
				continue;
			}
			else if (_floor.todayRemainingReEntryAvailable <= 0)
			{
				adapter.Add(_floor, delegate {
					BlockMessage(Locale.t("DIALOG_488"));
				}, string.Empty);
				continue;
			}

			// A playable floor with an entry in suggestedTeamList enters through the
			// suggested-team flow, and any other playable floor through the normal one.
			adapter.Add(_floor, delegate {
				if (Game.runtimeData.suggestedTeamList.ContainsKey(_floor.floorId))
				{
					Flow.EnterSuggestTeamFloor(_floor, viewIdentifier);
				}
				else
				{
					Flow.EnterFloor(_floor, viewIdentifier);
				}
			}, string.Empty);
		}

		// Entries were added in availableFloors order; the list shows them reversed.
		adapter.Reverse();

		listPrefab = ListPrefab.Create(transform, delegate (float position)
		{
			_storedPosition = 0;
		});

		// Guild zones narrow the scroll area to make room for a counter showing keys held against
		// the stage's collect limit. A tap on the counter plays the key animation with an owl
		// dialog and removes the animation when the dialog closes.
		if (Game.runtimeData.currentZone.type == Zone.Type.GUILD)
		{
			listPrefab.scrollAreaRect = new Rect(0, 260, 640, 490);
			
			_titleSize = PrefabLoader.Load<MenuTitleBarSize>(PrefabLoader.ID.MenuTitleBarSize_Prefab, titleBar.transform, new Vector3(-250, -85, -30));
			_titleSize.Setup(Common.number(Game.runtimeData.user.inventory.ItemCount(Core.Config.GuildSetting.keyItemIndex)) + "/" + Common.number(Game.runtimeData.currentStage.requiredItemCollectLimit), "blackCaveKey", true);
			_titleSize.button.onTap += delegate {
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				AudioController.bgm.FadeOut();
				StoryItem_Animation storyItem = PrefabLoader.Load<StoryItem_Animation>(PrefabLoader.ID.StoryItem_Animation_Prefab);
				storyItem.transform.parent = transform;
				storyItem.transform.localPosition = new Vector3(320, -480, -3000);
				storyItem.transform.localScale = Vector3.one;
				storyItem.Setup(MenuIcon.IconType.GUILD_BLACK_KEY);
				
				_CreateOwlDialog(Locale.t("LABEL_376"), false, new Rect(320, 480, 0, 0), true, delegate {
					AudioController.bgm.FadeIn();
					Destroy(storyItem.gameObject);
				});
			};
			
		}
		else if (Game.runtimeData.currentStage.requiredItemCollectLimit > 0)
		{
			// Stages with a collect limit get the same layout and a counter for the required item;
			// its text is set below by _SetNewItemText.
			listPrefab.scrollAreaRect = new Rect(0, 260, 640, 490);
			
			_titleSize = PrefabLoader.Load<MenuTitleBarSize>(PrefabLoader.ID.MenuTitleBarSize_Prefab, titleBar.transform, new Vector3(-250, -85, -30));
			_titleSize.Setup(string.Empty, StoryItem.GetSpriteName(Game.runtimeData.currentStage.requiredItemId), true);
			_titleSize.button.onTap += delegate {
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				AudioController.bgm.FadeOut();
				StoryItem_Animation storyItem = PrefabLoader.Load<StoryItem_Animation>(PrefabLoader.ID.StoryItem_Animation_Prefab);
				storyItem.transform.parent = transform;
				storyItem.transform.localPosition = new Vector3(320, -480, -3000);
				storyItem.transform.localScale = Vector3.one;
				storyItem.Setup(Game.runtimeData.currentStage.requiredItemId);
				
				string str = String.Empty;
				// The dialog names the first challenge floor when the stage has any, and otherwise
				// uses a text that names only the item.
				if (Game.runtimeData.currentStage.challengeFloors != null && Game.runtimeData.currentStage.challengeFloors.Count > 0)
				{
					str = Locale.t("DIALOG_309", "@name1", Common.ItemId2Name(Game.runtimeData.currentStage.requiredItemId), "@name2", Game.runtimeData.currentStage.challengeFloors.First().name);
				}
				else
				{
					str = Locale.t("DIALOG_311", "@name1", Common.ItemId2Name(Game.runtimeData.currentStage.requiredItemId));
				}
				_CreateOwlDialog(str, false, new Rect(320, 480, 0, 0), true, delegate {
					AudioController.bgm.FadeIn();
					Destroy(storyItem.gameObject);
				});
			};

			// When the last result came from this stage and brought new items, the counter starts
			// at the earlier count so _PlayNewItemAnimation can count it up; otherwise it shows
			// the full collected count.
			if (Game.runtimeData.resultNewItemCount > 0 && Game.runtimeData.resultLastStageId > 0 && Game.runtimeData.resultLastStageId == Game.runtimeData.currentStage.stageId)
			{
				resultNewItemCurrentCount = Game.runtimeData.currentStage.itemCollected - Game.runtimeData.resultNewItemCount;
                _SetNewItemText(resultNewItemCurrentCount);
			}
			else
			{
                _SetNewItemText(Game.runtimeData.currentStage.itemCollected);
			}
		}

		// The banner is attached before listPrefab.Setup, and its rects replace the scroll area
		// set above.
		if(ScrollMenuBannerStore.keyToKeyOfPics.ContainsKey(Game.runtimeData.currentStage.stageId.ToString()))
		{
			AttachStagePromotionBanner();
		}

		listPrefab.Setup(adapter, PrefabLoader.ID.ScrollMenuOptionFloor_Prefab, _storedPosition);
		return base.ShouldEnterScene();
	}

    /// <summary>
    /// Writes "current/limit", for example 7/20; _titleSize must already exist.
    /// </summary>
    void _SetNewItemText(int current)
    {
        _titleSize.Text = current + "/" + Game.runtimeData.currentStage.requiredItemCollectLimit;
    }

	/// <summary>
	/// Builds a card icon whose bottom text is LABEL_47 with the monster id. A long tap moves any
	/// open PopUpDialog to z -7800 while the card view is up and to -9500 when it closes, and
	/// shifts the card view's tap detection by -1000 on z.
	/// </summary>
	GameObject _GetCardIconForDialog(Card card)
	{
		GridViewDataCardIcon gvdci = PrefabLoader.Load<GridViewDataCardIcon>(PrefabLoader.ID.GridViewDataCardIcon_Prefab);
		gvdci.transform.localScale = Vector3.one;
		gvdci.Setup();
		DataCardIcon iconData = new DataCardIcon(card);
		iconData.SetInitAction (delegate(DataCardIcon data, GridViewDataCardIcon prefab) {
			List<string> ss = new List<string>();
			ss.Add(Locale.t("LABEL_47", "@num", data.card.monsterId));
			prefab.SetBotTextForMask(ss.ToArray());
		});
		gvdci.Init(iconData);

		gvdci.cardIcon.CleanLongTap();
		gvdci.onLongTap = delegate {

			if(PopUpDialog.instance != null)
			{
				//temporary hack to up 
				PopUpDialog.instance.transform.localPosition = new Vector3(PopUpDialog.instance.transform.localPosition.x
					,PopUpDialog.instance.transform.localPosition.y,-7800);
			}
			
			CardView descView = CardViewController.PopUp(card, gvdci, delegate {
			}, delegate {
				if(PopUpDialog.instance != null)
				{
					//temporary hack to up 
					PopUpDialog.instance.transform.localPosition = new Vector3(PopUpDialog.instance.transform.localPosition.x
					                                                           ,PopUpDialog.instance.transform.localPosition.y,-9500);
				}
			});	
			descView.tapDetection.transform.localPosition -= new Vector3(0, 0, 1000);
		};
		return gvdci.gameObject;
	}

	/// <summary>
	/// Plays the block sound, creates the owl, and shows a dialog whose single button kills the owl
	/// instance when pressed.
	/// </summary>
	void BlockMessage(string message)
	{
		AudioController.sfx.Play(TOS.SfxId.MENUITEM_BLOCK);
		Owl.Create();
		DialogBuilder builder = new DialogBuilder();
		builder.SetMessage(message);
		builder.AddButton(string.Empty, delegate {
			Owl.instance.Kill();
		}, false, true, 500);
		builder.Show(true);
	}

	public override void LeftPressed()
	{
	
				// Nothing happens while ViewController.dialogBlock is set. Otherwise each matching
				// case below opens its own dialog or action, so one press can trigger several.
				if (ViewController.dialogBlock == false)
				{
			if(Game.runtimeData.specialEventSkill != null && Game.runtimeData.specialEventSkill.ContainsKey(Game.runtimeData.currentStage.stageId))
			{

				DialogBuilder builder = new DialogBuilder();
				builder.SetTitle(Locale.t("MENU_171"));
				builder.AddButton(Locale.t("LABEL_OK"), null);

				if(Game.runtimeData.specialEventSkill.ContainsKey(Game.runtimeData.currentStage.stageId))
				{
					List<GameJSON.SpecialEventSkill> specillEventSkillObjs = new List<GameJSON.SpecialEventSkill>();
					Game.runtimeData.specialEventSkill.TryGetValue(Game.runtimeData.currentStage.stageId, out specillEventSkillObjs);
					if(specillEventSkillObjs != null && specillEventSkillObjs.Count() > 0)
					{
						List<int> conditionValues = new List<int>();
						foreach(GameJSON.SpecialEventSkill specialEventSkillObj in specillEventSkillObjs)
						{
							// Only skills whose raw timestamp window [startTime, endTime) contains
							// the current time add a UI group. The dialog is still shown, with its
							// title and OK button, when none are active.
							if(specialEventSkillObj.startTime <= Common.getTimeStamp() && specialEventSkillObj.endTime > Common.getTimeStamp() )
							{
								TeamSkill hasSpecialEvenTeamSkill = new TeamSkill(specialEventSkillObj);
								hasSpecialEvenTeamSkill.isSpecialEventSkill = true;
								// Each condition string is parsed to an int, and the second
								// argument 0 is passed as the fallback.
								conditionValues = specialEventSkillObj.conditionValue.Select(x => MParser.ParseToInt(ref x, 0)).ToList();
								DesignatedTeamSkillConditionUIGroup designatedTeamSkillConditionUI = PrefabLoader.Load<DesignatedTeamSkillConditionUIGroup>(PrefabLoader.ID.DesignatedTeamSkillUIGroup);
								designatedTeamSkillConditionUI.Setup(new DesignatedTeamSkillConditionUIGroup.DesignatedTeamSkillUIModel(hasSpecialEvenTeamSkill, conditionValues.ToArray()));
								builder.AddLinearSubView_V(designatedTeamSkillConditionUI.gameObject);
							}
						}
					}

				}
			
				builder.linearSubViewScrollTriggerHeight = 400;
				builder.Show();


			}

			if(!string.IsNullOrEmpty(scoreHistoryMsg))
			{
				DialogBuilder _builder = new DialogBuilder();
				_builder.AddButton(Locale.t("LABEL_OK"), null);
				_builder.SetScrollText(scoreHistoryMsg, true, 0, 0, DialogBuilder.ScrollTextAlign.Center);
				_builder.Show();
			}

            if (Game.runtimeData.currentStage.type == Stage.Type.RECHALLENGE) //condition for nonrepeatable monster
            {
                ShowNonRepeatableMonsterDialog();
            }

			if(Game.runtimeData.currentStage.type == Stage.Type.EVENT_SCORE) //stage event button
			{
				// Opens eventScoreUrl with the stage id added: for stage 1234 the query part is
				// "?&stageId=1234".
				string url = Game.runtimeData.eventScoreUrl + "?&stageId=" + Game.runtimeData.currentStage.stageId;
				Application.OpenURL(url);
			}

			// The back press closes the dialog once and then clears its own handler.
			ViewController.SetDialogBackPress(delegate
                                              {
				                                  DialogBuilder.Hide();
				                                  ViewController.SetDialogBackPress(null);
			                                  });
			base.LeftPressed();
		}
	}

	/// <summary>
	/// Shows _starConditions for stages that are not EVENT_SCORE, then the score history when
	/// needed. A fresh fetch runs only once Watchdog time reaches nextUpdateStageScore, and a
	/// success sets the next allowed fetch to now plus the interval: 1000 plus 300 gives 1300.
	/// Before that time the cached history is shown. Both score paths share nextUpdateStageScore,
	/// and their failure callbacks show nothing.
	/// </summary>
	public override void RightPressed()
	{
		if (ViewController.dialogBlock == false)
		{
			if(!string.IsNullOrEmpty(_starConditions) && Game.runtimeData.currentStage.type != Stage.Type.EVENT_SCORE)
			{
				DialogBuilder _builder = new DialogBuilder();
				string s = _starConditions;
				_builder.SetScrollText(s, true, 0, 0, DialogBuilder.ScrollTextAlign.Left);
				_builder.AddButton(Locale.t("LABEL_OK"), delegate
					{
				});
				_builder.Show();
			}
			
			if(needUpdateScoreFromServer)
			{
				if(Watchdog.GetTimeStamp() >= Game.runtimeData.nextUpdateStageScore)
				{
					Game.GetFloorScore(Game.runtimeData.currentStage.stageId, 
					                   delegate
			        {
						Game.runtimeData.nextUpdateStageScore = (Int64)Watchdog.GetTimeStamp() + Game.runtimeData.eventStageScoreTime;

						DialogBuilder _builder = new DialogBuilder();
						_builder.SetScrollText(Game.runtimeData.TGSScoreHistory, true, 0, 0, DialogBuilder.ScrollTextAlign.Center);
						_builder.AddButton(Locale.t("LABEL_OK"), null);
						_builder.Show();
			            
					}, delegate {});
				}
				else
				{
					DialogBuilder _builder = new DialogBuilder();
					_builder.SetScrollText(Game.runtimeData.TGSScoreHistory, true, 0, 0, DialogBuilder.ScrollTextAlign.Center);
					_builder.AddButton(Locale.t("LABEL_OK"), null);
					_builder.Show();
				}
				
			}

			// RECHALLENGE stages also get the reward dialog.
			if(Game.runtimeData.currentStage.type == Stage.Type.RECHALLENGE) 
			{
				ShowRewardDialog();
            }

			if(Game.runtimeData.currentStage.type == Stage.Type.EVENT_SCORE) 
			{
				if(Watchdog.GetTimeStamp() >= Game.runtimeData.nextUpdateStageScore)
				{
					Game.GetEventStageScore(
						delegate
						{
						Game.runtimeData.nextUpdateStageScore = (Int64)Watchdog.GetTimeStamp() + Game.runtimeData.eventScoreRefreshTime;

						DialogBuilder _builder = new DialogBuilder();
						_builder.SetScrollText(Game.runtimeData.eventScoreHistory, true, 0, 0, DialogBuilder.ScrollTextAlign.Center);
						_builder.AddButton(Locale.t("LABEL_OK"), null);
						_builder.Show();
					},delegate{}, Game.runtimeData.currentStage.stageId);
				}
				else
				{
					DialogBuilder _builder = new DialogBuilder();
					_builder.SetScrollText(Game.runtimeData.eventScoreHistory, true, 0, 0, DialogBuilder.ScrollTextAlign.Center);
					_builder.AddButton(Locale.t("LABEL_OK"), null);
					_builder.Show();
				}
			}
			
			base.RightPressed();
		}
		// Set whether or not dialogBlock was on.
		ViewController.SetDialogBackPress(delegate
		{
			DialogBuilder.Hide();
			ViewController.SetDialogBackPress(null);
		});
	}
	
	public override void BackPressed()
	{
		// An explicit backViewIndex wins. A purchase zone reloads the purchase stage list before
		// returning to the lobby, and on failure shows a network dialog that leads to the merchant
		// menu. Any other case goes back to the stage map.
		if (myData.backViewIndex != ViewIndex.INVALID)
		{
			ViewController.SwitchView(myData.backViewIndex);
		}
		else if (Game.runtimeData.currentZone.type == Zone.Type.STAGE_PURCHASE)
		{
			ViewController.SwitchView(delegate {
				Game.GetPurchaseStageList(delegate {
					ViewController.SwitchView(ViewIndex.STAGESELLING_LOBBY_15_0, myData);		
				}, delegate {
					PresetDialog.Create.Network_Failed(delegate {
						ViewController.SwitchView(ViewIndex.SHOP_PURCHASEMERCHANT_MENU);		
					}).Show();
				});
			});
		}
		else
		{
			ViewController.SwitchView(ViewIndex.WORLDMAP_STAGE);
		}

		DialogBuilder.Hide();
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		
		base.BackPressed();
	}

	/// <summary>
	/// StageScrollMenuBanner.Create can return null, and then the layout is left as it was. With a
	/// banner height of 120, the canvas becomes (0, 100, 640, 660) and the scroll area (0, 340,
	/// 640, 420).
	/// </summary>
	public void AttachStagePromotionBanner() {
		stagePromotionBanner = StageScrollMenuBanner.Create(transform,Game.runtimeData.currentStage.stageId);
		if(stagePromotionBanner != null){
			Vector2 bannerRT = stagePromotionBanner.GetStageBannerTextureRect(Game.runtimeData.currentStage.stageId);
			listPrefab.canvasAreaRect = new Rect(0, 100, 640, 780 - 1*bannerRT.y);
			listPrefab.scrollAreaRect = new Rect (0, 220 + bannerRT.y, 640, 540 - bannerRT.y);
			stagePromotionBanner.transform.parent = listPrefab.transform;
			stagePromotionBanner.transform.localPosition = new Vector3(0,0, -50);
			listPrefab.RefreshScrollArea();
		}
	}
	
	public override float OnEnter()
	{
		if (stagePromotionBanner != null) {
			stagePromotionBanner.EnterAnim ();
		}

		return base.OnEnter ();
	}

	/// <summary>
	/// Also clears the dialog back-press handler set by LeftPressed and RightPressed.
	/// </summary>
	public override float OnExit()
	{
		if (stagePromotionBanner != null) {
			stagePromotionBanner.ExitAnim ();
		}
		ViewController.SetDialogBackPress(null);
		return base.OnExit ();
	}
	
	public override void OnEnterDidFinish()
	{
		base.OnEnterDidFinish ();
		// Only STORY zones run this. On the first visit the owl chain runs before the item
		// animation. After flow 01 but before flow 03, the item animation runs first and the owl
		// chain follows. Later visits only run the animation. Each seen flag is set in the last
		// callback of its chain.
		if(Game.runtimeData.currentStage.zone.type == Zone.Type.STORY)
		{
			if(Game.runtimeData.isSeenNewItemFlow01 == false)
			{
				_CreateOwlDialog(Locale.t("DIALOG_300"), false,new Rect(415, 192, 200, 60), false, delegate {
					_ContinueOwlDialog(Locale.t("DIALOG_301"), false, delegate {
						MenuLayer.KillTutorMask();
						// After the second dialog the tutor mask is replaced by a game menu mask
						// over the list area (y 260, height 120).
						Common.CreateGameMenuMask(new Rect(0, 260, 640, 120), false);
						_ContinueOwlDialog (Locale.t("DIALOG_302"), false, delegate {
							_ContinueOwlDialog (Locale.t("DIALOG_303"), true, delegate {
								Game.runtimeData.isSeenNewItemFlow01 = true;
								StartCoroutine(_PlayNewItemAnimation());
							});
						});
					});
				});
			}
			else if (Game.runtimeData.isSeenNewItemFlow03 == false)
			{
				StartCoroutine(_PlayNewItemAnimation(delegate {
					_CreateOwlDialog(Locale.t("DIALOG_306"), false, new Rect(0, 260, 640, 120), false, delegate {
						_ContinueOwlDialog (Locale.t("DIALOG_307"), false, delegate {
							_ContinueOwlDialog (Locale.t("DIALOG_308"), true, delegate {
								Game.runtimeData.isSeenNewItemFlow03 = true;
								// The awakening param asks for the info dialog, which is opened by
								// tapping the info button.
								if(myData.paramInt("AwakeningShowInfoDialog") == 1)
								{
									ViewController.infoBtn.Tap();
								}
							});
						});
					});
				}));
			}
			else 
			{
				StartCoroutine(_PlayNewItemAnimation());
			}
		}
	}

	/// <summary>
	/// Waits one frame first. When the last result belongs to this stage with new items, the
	/// new-item count is cleared so the effect plays only once, and input stays off until the tween
	/// completes. The counter then tweens over 0.4 s with values rounded up and kept at 0 or more,
	/// so 7 to 10 shows 8, 9 and 10. In the other case the count is also cleared, onComplete runs,
	/// and the info dialog opens when the awakening param is 1.
	/// </summary>
	IEnumerator _PlayNewItemAnimation(Action onComplete = null)
	{
		yield return null;
		if (Game.runtimeData.resultNewItemCount > 0 && Game.runtimeData.resultLastStageId > 0 && Game.runtimeData.resultLastStageId == Game.runtimeData.currentStage.stageId)
		{
			Game.runtimeData.resultNewItemCount = 0;
			iTouch.enable = false;
			// The first time, an owl dialog opens and the effect waits 0.5 s more before starting.
			if(Game.runtimeData.isSeenNewItemFlow02 == false)
			{
				_CreateOwlDialog(Locale.t("DIALOG_304"), false,new Rect(415, 192, 200, 60), false, delegate {
					_ContinueOwlDialog (Locale.t("DIALOG_305"), true, delegate {
						Game.runtimeData.isSeenNewItemFlow02 = true;
					});
				});
				yield return new WaitForSeconds(0.5f);
			}

			GameObject newItemPS_GO = Instantiate(newItem_Prefab);
			newItemPS_GO.transform.parent = transform;
			newItemPS_GO.transform.localPosition = new Vector3(475, -220, -200);
			newItemPS_GO.transform.localScale = Vector3.one;
			// One second passes after the effect appears before the counter starts moving.
			yield return new WaitForSeconds(1f);
			iTween.ValueTo (this.gameObject, iTween.Hash (
				"from"              , resultNewItemCurrentCount,
				"to"                , Game.runtimeData.currentStage.itemCollected,
				"time"              , 0.4f,
				"onstart"           , delegate (object newVal) {
			},
				"onupdate"          , delegate (object newVal) {
					_SetNewItemText(Mathf.Max(0, Mathf.CeilToInt((float)newVal)));
			},
				"oncomplete"        , delegate (object newVal) {
					iTouch.enable = true;
					if(onComplete != null)
					{
						onComplete();
					}
			}));

		}
		else
		{
			Game.runtimeData.resultNewItemCount = 0;

			if(onComplete != null)
			{
				onComplete();
			}

			if(myData.paramInt("AwakeningShowInfoDialog") == 1)
			{
				ViewController.infoBtn.Tap();
			}
		}
	}

	public override bool ShouldExitScene()
	{
		// Removes the tutorial arrow created by SetupTutorial, if any.
		if (Arrow.instance != null)
		{
			Arrow.instance.Kill();
		}

		return base.ShouldExitScene ();
	}

	public override void OnExitDidFinish()
	{
		// The counter was loaded under titleBar.transform; it is moved under this view before the
		// base exit finishes.
		if (_titleSize != null)
		{
			_titleSize.transform.parent = transform;
		}
		
		base.OnExitDidFinish ();
	}

	public override void SetupTutorial()
	{
		// Only the two floor-select tutorial steps are handled. The mask and arrow offset depend
		// on the screen ratio string, and any unmatched ratio, including "default", uses the 4:3
		// values.
		switch (TutorialController.currentStep)
		{
		case TutorialController.Step.PHASE2_SELECT_FLOOR:
		case TutorialController.Step.PHASE4_SELECT_FLOOR:
			switch(Common.RATIO)
			{
			case "19.5:9":
				Common.CreateGameMenuMask(new Rect(0, 170, 600, 130));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(250, -300, -200), Arrow.direction.UP);
				break;
			case "19:9":
			case "18.5:9":
				Common.CreateGameMenuMask(new Rect(0, 200, 600, 130));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(280, -320, -200), Arrow.direction.UP);
				break;
			case "2:1":
				Common.CreateGameMenuMask(new Rect(0, 220, 600, 130));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(300, -330, -200), Arrow.direction.UP);
				break;
			case "4:3":
				Common.CreateGameMenuMask(new Rect(0, 270, 600, 130));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(300, -330, -200), Arrow.direction.UP);
				break;
			case "16:9":
				Common.CreateGameMenuMask(new Rect(0, 250, 600, 130));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(300, -330, -200), Arrow.direction.UP);
				break;
			case "16:10":
				Common.CreateGameMenuMask(new Rect(0, 250, 600, 130));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(300, -300, -200), Arrow.direction.UP);
				break;
			case "default":
			default:
				Common.CreateGameMenuMask(new Rect(0, 270, 600, 130));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(300, -330, -200), Arrow.direction.UP);
				break;
			}
			
			// When the view switches, the tutorial mask is removed and ViewController.waiting is
			// cleared.
			onSwitchingView += delegate {
				MenuLayer.KillTutorMask();
				ViewController.waiting = false;
			};
			Arrow.instance.PlayAnimation();
			TutorialController.Continue();
			break;
		}
	}

    void ShowFloorScore()
    {
        List<Floor> floors = Game.runtimeData.currentStage.floors.Values.ToList();

		// For each eventStageLists entry matching the stage, both buttons are enabled and the
		// server score flag is set; with several matches, the last entry's msg is kept.
		if (Game.runtimeData != null && Game.runtimeData.eventStageLists != null)
		{
			foreach (GameJSON.EventStage es in Game.runtimeData.eventStageLists)
			{
				if (es.stageId == Game.runtimeData.currentStage.stageId)
				{
					haveLeftButton = true;
					scoreHistoryMsg = es.msg;
					_leftBtnName = Locale.t("LABEL_959");
					ViewController.menuBtn_Left.SetTextAlignment(TextAlignment.Center);

                    haveRightButton = true;
					_rightBtnName = Locale.t("LABEL_960");
					needUpdateScoreFromServer = true;
				}
			}
		}
    }

	private void ShowRewardDialog()
	{
		// Shows only for RECHALLENGE stages with reChallengeInfo, formatting completeCount and the
		// reward message into LABEL_1088.
		if(Game.runtimeData.currentStage.type == Stage.Type.RECHALLENGE)
		{
			GameJSON.ReChallengeInfo reChallengeInfo = Game.runtimeData.currentStage.reChallengeInfo;
			if(reChallengeInfo != null)
			{
				DialogBuilder _builder = new DialogBuilder();
				_builder.SetScrollText(Locale.t("LABEL_1088", "@num", reChallengeInfo.completeCount, "@item_name", Game.runtimeData.currentStage.rewardMessage)
				                       , true, 0, 0, DialogBuilder.ScrollTextAlign.Center);
				_builder.AddButton(Locale.t("LABEL_OK"), null);
				_builder.Show();
			}
		}
	}

    /*
     * Show that in this stage, there are few monsters has restriction on repeatable
     */
    private void ShowNonRepeatableMonsterDialog()
    {
        GameJSON.ReChallengeInfo reChallengeInfo = Game.runtimeData.currentStage.reChallengeInfo;

        DialogBuilder _builder = new DialogBuilder();
        _builder.messagePosIndex = 1;
        _builder.overrideMaxSubView = 9999;
        _builder.linearSubViewScrollTriggerHeight = 250;
        _builder.subviewScroll_bottom_padding = 15;
        _builder.isSubviewScroll = true; //scroll up/ down

        // Adds one card icon sub-view per monster id. A null reChallengeInfo or an empty id array
        // shows the LABEL_1100 sub-message instead.
        if (reChallengeInfo != null && reChallengeInfo.monsterIds.Length > 0)
        {
            for (int i = 0; i < reChallengeInfo.monsterIds.Length; i++)
            {
                Card card = new Card(reChallengeInfo.monsterIds[i], 1, 1, 0, 0, 0, 0, false, 0);
                GameObject gvdci = _GetCardIconForDialog(card);
                _builder.AddSubView(gvdci);
            }
        }
        else
        {
            _builder.SetSubMessage(Locale.t("LABEL_1100"), 0f, 0.1f); //Can obtain all monsters
        }

        _builder.SetMessage(Locale.t("DIALOG_452"));
        _builder.AddButton(Locale.t("LABEL_OK"), null);
        _builder.Show();
    }
} 
