/*
 * Drives the post-battle result screen. Init copies the pre-battle snapshot and the floor-clear
 * response into fields, fills the result panel, and starts the step chain defined in the other
 * part of this class. Each step is an IEnumerator coroutine passed to AddAction, which either
 * starts it at once or parks it in nextAction until a tap on touchHandler reaches _NextAction.
 * _Leave then runs a fixed chain of dialogs and shares; each link takes an onComplete callback
 * that starts the next, and the chain ends by picking a destination view from the active game
 * mode. Setup wires the tap handler, and the helpers at the end animate counters with tick sounds
 * and compare star records.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using TOSProfiler;
using GameJSON;

/// <summary>
/// This class contains
///		1. Event listeners for the button(s) on the result panel
/// </summary>
public partial class WorldMap_GamePlayResult_Actions : iMonoBehaviour, TOSProfiler.IProfilingDelegate
{
	// Unity Inspector members
    public Button touchHandler;
	/// <summary>
	/// Setup calls each panel's own Setup, and Init then writes their labels. The loot panel
	/// receives masked cards only when the floor-clear response carries loot.
	/// </summary>
	public WorldMap_GamePlayResult_Panel_Result resultPanel_CO;
    public WorldMap_GamePlayResult_Panel_Loot lootPanel_CO;
    /// <summary>
    /// Copied from the runtime multiplay flag in Init, and only on the branch that is neither guild
    /// war nor party mode. _Leave reads it to return to the multiplay lobby instead of running the
    /// friend-point and destination steps.
    /// </summary>
    private bool isMultiPlay = false;
    /// <summary>
    /// Set together with isMultiPlay. While it is true, the walk-in step builds the ranking list
    /// first. The result panel walk-out clears it, so the second walk-in runs the normal score,
    /// gold and exp steps.
    /// </summary>
    private bool isMPDisPlay = false;

    /// <summary>
    /// The text and its two separators fade out together when the ranking confirmation is
    /// dismissed, and only if the text is active in the hierarchy at that moment.
    /// </summary>
    public TextContent noFinished_TC;
    public tk2dSprite noFinished_SeparatorBot;
    public tk2dSprite noFinished_SeparatorTop;

    public GameObject levelUpAnimation_Prefab;
    public GameObject stageClearAnimation_Prefab;
    public GameObject skillLvUpPrefab;
    public GameObject breakRecordAnimation_Prefab;

	// Stored data
	private GameJSON.FloorClear _floorClearData;
	/// <summary>
	/// Snapshot taken before gameplay. Soul, coin, team size and stamina gains are measured against
	/// it, and the exp step raises its level and accumulated exp as it plays each level-up.
	/// </summary>
	private Game.RuntimeData.DataBeforeGamePlay _storedStatus;
	/// <summary>
	/// Rebuilt in Init from the response's loot. Its count decides whether the result panel shrinks
	/// and the card panel walks in.
	/// </summary>
	private List<Loot> _lootItems;
	/// <summary>
	/// Soul gained in this run, clamped at zero in Init and read by the soul cutscene step.
	/// </summary>
	private int _soulGetCount;
	
	// Result params
	private List<int> _newMonstersId = new List<int>();
    /// <summary>
    /// Looked up in Init from the controller's current battle id whether or not guild war is
    /// active. It stays null when the controller has no entry, and each reader checks for that.
    /// </summary>
    private GuildWarBattleInfo _currentGuildWarBattleInfo;
    /// <summary>
    /// Locale key for the message shown above the input box in the guild war leave-message dialog.
    /// As a public field it can be set in the inspector.
    /// </summary>
    public string GuildWarLeaveMessageDialogTitle = "LABEL_792";
    private DialogBuilder dialogBuilderForLeavingMessage;
    private PopUpDialog _dialogForLeaveMessage;
    private string _GuildWarMessageText = string.Empty;
    /// <summary>
    /// Written to the static InputBox.MAXLENGTH just before the leave-message input box is added,
    /// as the limit for that box.
    /// </summary>
    private int GUILD_WAR_MESSAGE_MAX_LENGTH = 40;
    private string GuildWarMessageText { get { return _GuildWarMessageText; } set { _GuildWarMessageText = value;} }

	// Audio playing
	private int _audioPlayCount = 5;
	/// <summary>
	/// Value at which the last tick sound played. _ValueChange resets it to -1 so the first update
	/// of each tween ticks, and _PlayDataChangeAudio moves it forward in steps of one fifth of the
	/// range, since _audioPlayCount is 5.
	/// </summary>
	private float _lastAudioPlayedValue;

    /// <summary>
    /// The step the next tap will start. AddAction fills it and _NextAction starts and clears it.
    /// After a step that has a skip action, it holds _FastForward instead.
    /// </summary>
    private event IEnumeratorDelegate nextAction;
    
    //
    //  ADD ProfilerDataTransfer CALLBACK METHODS
    private TOSProfiler.TestScenario.Name myCurrentTestScenario;
    //  END ProfilerDataTransfer CALLBACK METHODS

    public void Setup()
    {
        // Taps drive the step chain from here on. _Leave removes these handlers with CleanEvents
        // before its closing dialogs run.
        touchHandler.onTap += _NextAction;
        resultPanel_CO.Setup();
        lootPanel_CO.Setup();
    }

	public void Init()
	{
        // Reads runtime data written by the finished gameplay, so it must run after the
        // floor-clear response is stored and before any step. Its last line starts the walk-in
        // step at once.
        _storedStatus = Game.runtimeData.dataBeforeGamePlay;
        _floorClearData = Game.runtimeData.clearFloorData;
        // Every guild war label below comes from this lookup. A null result takes the branch that
        // blanks the labels instead.
        _currentGuildWarBattleInfo = GuildWarController.GetInstance().GetBattleInfoWithBattleId(GuildWarController.GetInstance().currentBattleId);

        Watchdog.Log("WorldMap_GamePlayResult_Action : init() : Requesting Guild War Battle Information of Battle ID = " + GuildWarController.GetInstance().currentBattleId);

        if (GuildWarController.GetInstance().isGuildWar)
        {
            if (_currentGuildWarBattleInfo != null)
            {
                resultPanel_CO.SetStage(_currentGuildWarBattleInfo.GetFloor().name);
                resultPanel_CO.SetFloor(null);
                resultPanel_CO.SetGuildWarTimeRemaining(_currentGuildWarBattleInfo.GetEndTimestamp() - Common.getTimeStamp()); // set time remaining
                resultPanel_CO.SetGuildWarOwner(_currentGuildWarBattleInfo.GetOwnerName());

                if (GuildWarController.GetInstance().GetUserProfile().userBattleInfo != null)
                {
                    // Previous progress is reset to 0 when it is 100 or more, or when the user's
                    // own battle end timestamp minus now is zero or less; the log treats that
                    // value as left over from an earlier battle. Example: a previous progress of
                    // 100 resets, so the bar starts empty and the progress step animates up from
                    // 0.
                    if (_currentGuildWarBattleInfo.GetPrevProgress() >= 100 || GuildWarController.GetInstance().GetUserProfile().userBattleInfo.GetEndTimestamp() - Common.getTimeStamp() <= 0)
                    {
                        _currentGuildWarBattleInfo.SetPrevProgress(0);
                        Watchdog.Log("WorldMap_GamePlayResult_Action : init() : Previous progress was from previous battle, not current battle. Will reset current battle previous progress to 0.");
                    }
                }
                else
                {
                    Watchdog.LogError("WorldMap_GamePlayResult_Action : init() : GuildWarController.GetInstance().GetUserProfile().userBattleInfo is NULL.");
                }
                    
                // The bar starts at the previous progress out of 100.
                // _AutoAction_ResultPanel_ProgressGain later animates it to the current progress.
                resultPanel_CO.SetProgressBarProgress(_currentGuildWarBattleInfo.GetPrevProgress(), 100f); // guild war progress will be set in separate function.
                resultPanel_CO.SetProgressBarProgressGain(Mathf.RoundToInt(_currentGuildWarBattleInfo.GetPrevProgress()));
            }
            else
            {
                // Without battle info, each guild war field is blanked or zeroed so the panel can
                // still show. The later progress step logs an error and skips its animation.
                UnityEngine.Debug.LogError("WorldMap_GamePlayResult_Actions.cs : init() : GuildWarController.GetInstance().GetBattleInfoWithBattleId() is null. Cannot retrieve any battle information for current result.");
                resultPanel_CO.SetStage(string.Empty);
                resultPanel_CO.SetFloor(null);
                resultPanel_CO.SetGuildWarTimeRemaining(0); // set time remaining
                resultPanel_CO.SetGuildWarOwner(string.Empty);
                resultPanel_CO.SetProgressBarProgress(0f, 100f); // guild war progress will be set in separate function.
                resultPanel_CO.SetProgressBarProgressGain(0);
            }
        }
        else
        {
            // Party mode shows only the stage and floor names. The level and exp bar are filled
            // only on the regular branch below.
            if (PartyModeManager.GetInstance().isPartyModeGamePlay)
            {
                resultPanel_CO.SetStage(_storedStatus.stage.name);
                resultPanel_CO.SetFloor(_storedStatus.floor.name);
            }
            else
            {
                // The multiplay flags are set only here, so guild war and party runs never show
                // the multiplay ranking list.
                isMPDisPlay = isMultiPlay = Game.runtimeData.isMultiPlay;
                resultPanel_CO.SetStage(_storedStatus.stage.name);
                resultPanel_CO.SetFloor(_storedStatus.floor.name);
                resultPanel_CO.expBarNextLevel_T.gameObject.SetActive(true);
                resultPanel_CO.SetLevel(_storedStatus.user.level, 0);
                resultPanel_CO.SetExp(_storedStatus.user.currentLevelExp, _storedStatus.user.currentLevelMaxExp);
                // Multiplay switches the panel to its special look. The walk-out step calls
                // isNormal before the second walk-in.
                if (isMPDisPlay)
                {
                    resultPanel_CO.isSpecial();
                }
            }
        }
        Debug.Log("[Result Panel Action] Result panel setup finish.");

        _lootItems = new List<Loot>();
		// A missing response, missing data or an empty loot array each leave the list empty, and
		// no monster ids are gathered.
		if (_floorClearData != null && _floorClearData.data != null && _floorClearData.data.loots != null && _floorClearData.data.loots.Length > 0)
		{
            foreach (GameJSON.LootItem item in _floorClearData.data.loots)
            {
                _lootItems.Add(new Loot(item));
            }

			// A monster id counts as new when it is neither in the pre-battle collection nor
			// already listed, so a duplicate within one run is kept once. Example: loot ids 5, 5
			// and 7, with 7 already collected, give [5].
			foreach (Loot item in _lootItems)
			{
				if (item.type == Loot.Type.MONSTER)
				{
					int id = item.card.monsterId;
					if (!_newMonstersId.Contains(id) && !_storedStatus.collectedMonstersId.Contains(id))
						_newMonstersId.Add(id);
				}
				else if (item.type == Loot.Type.STACKABLEMONSTER)
				{
					int id = item.card.monsterId;
					if (!_newMonstersId.Contains(id) && !_storedStatus.collectedMonstersId.Contains(id))
						_newMonstersId.Add(id);
				}
			}
		}
				
		// Soul gained is the live total minus the stored total, floored at 0. Example: 120 now and
		// 100 before gives 20; 90 now gives 0, and the soul cutscene is then skipped.
		_soulGetCount = Game.runtimeData.user.soul - _storedStatus.user.soul;
        _soulGetCount = Mathf.Max (0, _soulGetCount);
        // The last stage id is recorded on every run except guild war, whose branch is left empty.
        if(GuildWarController.GetInstance().isGuildWar)
        {
        }
        else
        {
            Game.runtimeData.resultLastStageId = _storedStatus.stage.stageId;
        }
        // The hidden cards are set only when there is loot. The new-monster ids and the appeared
        // rune ids are passed with them.
        if (_lootItems.Count > 0)
		{
			lootPanel_CO.SetMaskedCard(_lootItems, _newMonstersId, Game.runtimeData.appearedRuneIds);
        }

        // The multiplay header is refreshed from the user's record on every run, not only in
        // multiplay.
        MenuLayerMultiPlayHeader.UpdateInfoText(Game.runtimeData.user.multiplayRecordData.scores.ToString(),
                                                Game.runtimeData.user.multiplayRecordData.wins.ToString(),
                                                Game.runtimeData.user.multiplayRecordData.currentStreak.ToString(),
                                                Game.runtimeData.user.multiplayGroup, Game.runtimeData.user.multiplaySubGroup);
		// Schedule actions
		AddAction(new StepAction(false, _AutoAction_ResultPanel_WalkIn));
	}

	/// <summary>
	/// Each call resets the time scale to 1, undoing any fast-forward. A press-to-start step waits
	/// in nextAction for the next tap; any other step starts at once. If the step has a skip
	/// action, the next tap runs _FastForward rather than that skip action. Example: gold gain is
	/// added with a skip action, so it starts now, and a tap while it counts doubles the speed and
	/// more.
	/// </summary>
	private void AddAction(StepAction stepAction)
	{
		Time.timeScale = 1.0f;
		if (stepAction._isPressToStart)
			nextAction = stepAction._autoPlayAction;
		else
		{
			// Start-now steps still go through nextAction, so _NextAction is the one place that
			// starts a step and clears the slot.
			nextAction = stepAction._autoPlayAction;
			_NextAction();

			// This runs after the new step has reached its first yield and _NextAction has cleared
			// the slot, so the fast-forward stays queued until the step schedules its successor.
			if (stepAction._pressSkipAction != null)
				nextAction = _FastForward;
		}
	}

	/// <summary>
	/// Runs on a tap during a skippable step. It clears the slot so further taps do nothing, and
	/// runs the game clock at 2.5 times speed until the next AddAction resets it to 1.
	/// </summary>
	private IEnumerator _FastForward()
	{
		nextAction = null;
		Time.timeScale = 2.5f;
		yield return null;
	}

	private void _NextAction()
	{

        if (nextAction != null)
		{
            // StartCoroutine runs the step up to its first yield before returning, so the slot is
            // cleared after that first part. Steps that begin with yield return null therefore
            // schedule their successor only after this clearing.
            StartCoroutine(nextAction());
			nextAction = null;
		}
	}

    /// <summary>
    /// Shows the restart button and its parent container when the panel has one, then waits for a
    /// tap before starting _Leave.
    /// </summary>
    private IEnumerator _ShowRetryBtn()
    {
        if(resultPanel_CO.restartBtn != null
            && resultPanel_CO.restartBtn.gameObject != null)
        {
            resultPanel_CO.restartBtn.SetActive(true);
            resultPanel_CO.restartBtn.gameObject.transform.parent.gameObject.SetActive(true);
        }

        yield return null;

        // Press-to-start, so _Leave runs only on the player's next tap.
        AddAction(new StepAction(true, _Leave));
    }

	/// <summary>
	/// Removes tap handling first so further taps cannot start steps during the closing dialogs.
	/// Each helper in the chain either shows a dialog or share and calls onComplete from it, or
	/// calls onComplete at once when it has nothing to show.
	/// </summary>
	private IEnumerator _Leave()
	{
        touchHandler.CleanEvents();
		yield return null;

        // Chain order: recording, guild war message, reward cards, stamina reward cards,
        // extra-clear share, all-star share, guild message share, stage-clear share, then the
        // multiplay lobby, or friend points followed by the destination.
        _RecordingFlow
            (
                () =>
                {
                    _GuildWarLeaveMessageDialog
                        (() =>
                        {
                            _ShowExtraCardCollected(() =>
                            {
                                _ShowStaminaRewardCard(() =>
                                {
                                    _ShareExtraClearProcess(() =>
                                    {
                                        _ShareClearWithAllAchievement(() =>
                                        {
                                            _ShareExtraMessageToGuild(() =>
                                            {
                                                _ShareStageClearProcess(() =>
                                                {
                                                    // Multiplay returns straight to the lobby and skips
                                                    // the friend-point dialog.
                                                    if (isMultiPlay)
                                                    {
                                                        BackToRoom();
                                                    }
                                                    else
                                                    {
                                                        _FriendPointProcess(() =>
                                                        {									
                                                            // Destinations are checked in priority order. Guild
                                                            // war comes before the mode managers, and the arena
                                                            // condition matches only arena gameplay. Anything
                                                            // left falls through to the world
                                                            // map.
                                                            if (GuildWarController.GetInstance().isGuildWar)
                                                            {
                                                                GuildWarController.GetInstance().UpdateGuildWarStatus(false);
                                                                _GotoGuildWarMainView();
                                                            }
                                                            else if (Game.runtimeData.currentStage.type == Stage.Type.UNLIMITED_LOOP)
                                                            {
                                                                // An unlimited-loop run that was not a victory goes
                                                                // to the world map. A victory asks whether to
                                                                // continue.
                                                                if(!Game.runtimeData.isUnlimitLoopVictory)
                                                                {
                                                                    _GotoWorldMap();
                                                                }
                                                                else
                                                                {
                                                                    DialogBuilder dialogBuilder = new DialogBuilder();

                                                                    dialogBuilder.SetTitle(Locale.t("DIALOG_456"));
                                                                    // Continue clears the guild war status and re-enters
                                                                    // the current floor behind a view switch. The
                                                                    // floor-enter callback resets the helper list
                                                                    // position and marks the gameplay data ready.
                                                                    dialogBuilder.AddButton(Locale.t("LABEL_OK"), () =>
                                                                    {
                                                                        GuildWarController.GetInstance().UpdateGuildWarStatus(false);
                                                                        ViewController.SwitchView(() =>
                                                                                                  {
                                                                                                        Game.runtimeData.enterGameplayLoadingFlag = true;
                                                                        
                                                                                                        Game.NetworkWaiting();
                                                                                                      
                                                                                                        // The ready flag is false from before the request
                                                                                                        // until its callback runs. GamePlayEnter is called
                                                                                                        // right after the request is sent, not from its
                                                                                                        // callback.
                                                                                                        Core.gamePlayDataReady = false;
                                                                                                  
                                                                                                        Game.EnterCurrentFloor
                                                                                                    (
                                                                                                        (GameJSON.FloorEnter.Data data) =>
                                                                                                        {
                                                                                                            WorldMap_HelperSelection_View._storedPosition = 0;
                                                                                                            Core.gamePlayDataReady = true;
                                                                                                        },
                                                                                                        Game.runtimeData.isEnteringMissionFloor,
                                                                                                        false,
                                                                                                        Game.runtimeData.isEnteringUltimateEvolveFloor
                                                                                                    );

                                                                                                    Core.GamePlayEnter();
                                                                       
                                                                                                  }
                                                                                                  );
                                                                    }, false);
                                                                    // Cancel closes the loop for the current floor and
                                                                    // goes to the world map on success. The failure
                                                                    // callback is empty, so a failed close leaves the
                                                                    // player on this screen.
                                                                    dialogBuilder.AddButton(Locale.t("LABEL_CANCEL"), () =>
                                                                    {
                                                                        Game.CloseUnlimitedLoop(
                                                                            () =>
                                                                            {
                                                                                _GotoWorldMap();
                                                                            },
                                                                            () =>
                                                                            {

                                                                            }
                                                                        , Game.runtimeData.currentFloor.floorId);
                                                                    }, false);
                                                                    dialogBuilder.Show();
                                                                }
                                                            }
                                                            else if (PartyModeManager.GetInstance().isPartyModeGamePlay)
                                                            {
                                                                PartyModeManager.GetInstance().EnterPartyModeMainView();
                                                            }
                                                            else if (GuildWarfareManager.GetInstance().isGuildWarfareGamePlay)
                                                            {
                                                                GuildWarfareManager.GetInstance().EnterGuildWarfareMainView();
                                                            }
                                                            else if (BudoBattleManager.GetInstance().isBudoGamePlay)
                                                            {
                                                                BudoBattleManager.GetInstance().EnterBuDoBattleTournamentMainView();
                                                            }
                                                            else if (ArenaManager.GetInstance().isArenaGamePlay ||
                                                                ArenaManager.GetInstance().isArenaDanGamePlay)
                                                            {
                                                                ArenaManager.GetInstance().EnterArenaMainView();
                                                            }
                                                            else
                                                            {
                                                                _GotoWorldMap();
                                                            }
                                                        }
                                                        );
                                                    }

                                                    // remove stack from game runtime data.
                                                    Game.runtimeData.floorScoreInfo = null;
                                                    // Both clears run as soon as BackToRoom or
                                                    // _FriendPointProcess returns, which can be before
                                                    // the friend dialog's buttons are pressed.
                                                    Game.runtimeData.floorScoreReachMessage = null;
                                                }
                                                );
                                            }
                                            );
                                        }
                                        );
                                    }
                                    );
                                }
                                );
                            }
                            );
                        }
                        );
                }
            );
	}

	/// <summary>
	/// Shows one dialog with all extra reward cards when either list has entries. Item ids are
	/// looked up in the inventory, and stackable monster ids become newly built cards. The OK
	/// button continues the chain.
	/// </summary>
	private void _ShowExtraCardCollected(System.Action onComplete)
	{
		if ((Game.runtimeData.rewardItemList != null && Game.runtimeData.rewardItemList.Count() > 0) ||
			(Game.runtimeData.rewardStackableMonsters != null && Game.runtimeData.rewardStackableMonsters.Count() > 0))
		{
            DialogBuilder dialogBuilder = new DialogBuilder();

            dialogBuilder.SetTitle(Game.runtimeData.rewardItemMessage);

            DialogCardIcon dialogCardIcon = DialogCardIcon.Create();

            List<Card> cardList = new List<Card>();

            if (Game.runtimeData.rewardItemList != null && Game.runtimeData.rewardItemList.Count() > 0)
            {
                List<int> tempIdList = Game.runtimeData.rewardItemList;
                // Zero ids are dropped before the inventory lookup. ToList builds a new list, so
                // the runtime list itself is not filtered.
                tempIdList = tempIdList.Where(m => m != 0).ToList();
                cardList.AddRange (Game.runtimeData.user.inventory.GetCards (tempIdList));
            }

		    if (Game.runtimeData.rewardStackableMonsters != null
			    && Game.runtimeData.rewardStackableMonsters.Count() > 0)
		    {
			    foreach (int monterId in Game.runtimeData.rewardStackableMonsters)
			    {
				    // Stackable rewards are shown as cards built from the monster id rather than
				    // as inventory cards.
				    cardList.Add (new Card(monterId, 1, 0, 0, 0, 0, 0, true));
				}
		    }
            
			dialogCardIcon.SetUp
		    (
			    cardList
		    );

			dialogBuilder.AddSubView(dialogCardIcon.gameObject);
			dialogBuilder.AddButton(Locale.t("LABEL_OK"), onComplete,false);

			dialogBuilder.Show();

			// Only the stackable list is cleared here, right after the dialog is shown.
			Game.runtimeData.rewardStackableMonsters = null;		
		}
        else
        {
            // With no rewards, the chain continues without a dialog.
            onComplete();
        }
	}

    /// <summary>
    /// Same flow as _ShowExtraCardCollected, for the stamina-spend rewards and with their own
    /// title. Only the stackable stamina list is cleared.
    /// </summary>
    private void _ShowStaminaRewardCard(System.Action onComplete)
    {
        if ((Game.runtimeData.staminaSpendRewardList != null && Game.runtimeData.staminaSpendRewardList.Count() > 0) ||
        (Game.runtimeData.staminaSpendRewardStackableMonsters != null && Game.runtimeData.staminaSpendRewardStackableMonsters.Count() > 0))
        {
            DialogBuilder dialogBuilder = new DialogBuilder();

            dialogBuilder.SetTitle(Game.runtimeData.staminaSpendRewardMessage);

            DialogCardIcon dialogCardIcon = DialogCardIcon.Create();

            List<Card> cardList = new List<Card>();

            if (Game.runtimeData.staminaSpendRewardList != null && Game.runtimeData.staminaSpendRewardList.Count() > 0)
            {
                List<int> tempIdList = Game.runtimeData.staminaSpendRewardList.ToList();
                tempIdList = tempIdList.Where(m => m != 0).ToList();

                cardList.AddRange(Game.runtimeData.user.inventory.GetCards(tempIdList));
            }

            if (Game.runtimeData.staminaSpendRewardStackableMonsters != null
                && Game.runtimeData.staminaSpendRewardStackableMonsters.Count() > 0)
            {
                foreach (int monterId in Game.runtimeData.staminaSpendRewardStackableMonsters)
                {
                    cardList.Add(new Card(monterId, 1, 0, 0, 0, 0, 0, true));
                }
            }
            
            dialogCardIcon.SetUp
            (
                cardList
            );

            dialogBuilder.AddSubView(dialogCardIcon.gameObject);
            dialogBuilder.AddButton(Locale.t("LABEL_OK"), onComplete, false);

            dialogBuilder.Show();

            Game.runtimeData.staminaSpendRewardStackableMonsters = null;
        }
        else
        {
            onComplete();
        }
    }

	/// <summary>
	/// Leaves the result screen for the multiplay lobby. _Leave calls it in place of the
	/// friend-point and destination steps.
	/// </summary>
	private void BackToRoom()
	{
		MPGameLogic.GetInstance().BackToLobby();
	}

    /// <summary>
    /// Passes straight through to onComplete; it is the first link of _Leave's chain.
    /// </summary>
    private void _RecordingFlow(System.Action onComplete)
    {
        onComplete();
    }

	/// <summary>
	/// Both checks read _floorClearData.data only after checking the response and its data for
	/// null.
	/// </summary>
	private void _ShareExtraClearProcess(System.Action onComplete)
	{
        if (this._storedStatus.floor != null && this._storedStatus.floor.isEliteFloor && this._floorClearData != null && this._floorClearData.data != null && this._floorClearData.data.firstExtraClear && this._floorClearData.data.shareIrc)
        {
            // An elite floor's first extra clear is shared as an elite clear. Any other floor with
            // the same response flags is shared as an extra clear below. The share callback
            // continues the chain.
            SocialSharing socialSharing = new SocialSharing(ChatManager.MessageType.ELITE_CLEAR, this._storedStatus.floor);
            socialSharing.Share(onComplete);
        } 
        else if (_floorClearData != null && _floorClearData.data != null && _floorClearData.data.firstExtraClear && _floorClearData.data.shareIrc)
		{
			SocialSharing socialSharing = new SocialSharing(ChatManager.MessageType.EXTRA_CLEAR, _storedStatus.floor);
			socialSharing.Share(onComplete);
		}
		else
			onComplete();
	}

    private void _ShareExtraMessageToGuild(System.Action onComplete)
    {
        // The guild message comes from runtime data. Null or empty skips the share.
        if (!string.IsNullOrEmpty(Game.runtimeData.floorCompleteMessageToGuild))
		{
            SocialSharing socialSharing = new SocialSharing(ChatManager.MessageType.FLOOR_COMPLETE_SEND_MESSAGE_TO_GUILD, Game.runtimeData.floorCompleteMessageToGuild);
			socialSharing.Share(onComplete);
		}
		else
			onComplete();
    }

    /// <summary>
    /// Posts an all-star achievement only when the star set changed in this battle. Each unlocked
    /// category calls Share, and onComplete runs once after all of those shares finish.
    /// </summary>
    private void _ShareClearWithAllAchievement(System.Action onComplete)
	{	
		if (!isLastRecordSameStars()){

			bool isExtraAllStarUnlocked = checkExtraFloorAllStarUnlocked(_storedStatus.floor.floorId);
			bool isHardAllStarUnlocked = checkHardFloorAllStarUnlocked(_storedStatus.floor.floorId);
			bool isStageAllStarUnlocked = this.isStageAllStarUnlocked(_storedStatus.floor.floorId);
			
			if (isExtraAllStarUnlocked || isHardAllStarUnlocked || isStageAllStarUnlocked)
			{
				// Counts the shares so that only the last callback continues the chain. Example:
				// the extra and stage flags true give 2; the first share callback drops the count
				// to 1, and the second drops it to 0 and runs onComplete.
				int pendingShares = (isExtraAllStarUnlocked ? 1 : 0) + (isHardAllStarUnlocked ? 1 : 0) + (isStageAllStarUnlocked ? 1 : 0);
				System.Action onShared = () => { if (--pendingShares == 0) onComplete(); };
				if (isExtraAllStarUnlocked)
				{
					SocialSharing extraClearAchievement = new SocialSharing(ChatManager.MessageType.EXTRA_CLEAR_WITH_ACHIEVEMENT, _storedStatus.floor);
					extraClearAchievement.Share(onShared);
				}
				
				if (isHardAllStarUnlocked)
				{
					SocialSharing extraClearAchievement = new SocialSharing(ChatManager.MessageType.HARD_CLEAR_WITH_ACHIEVEMENT, _storedStatus.floor);
					extraClearAchievement.Share(onShared);
				}
				
				if (isStageAllStarUnlocked)
				{
					SocialSharing _1starStageClear = new SocialSharing(ChatManager.MessageType.STAGE_CLEAR_WITH_ALL_ACHIEVEMENT, _storedStatus.floor);
					_1starStageClear.Share(onShared);
				}
			}
			else
			{
				onComplete();
			}
		} else {
			bool isExtraAllStarUnlocked = checkExtraFloorAllStarUnlocked(_storedStatus.floor.floorId);
			bool isHardAllStarUnlocked = checkHardFloorAllStarUnlocked(_storedStatus.floor.floorId);
			bool isStageAllStarUnlocked = this.isStageAllStarUnlocked(_storedStatus.floor.floorId);

			onComplete();

		}
	}

    private void _ShareStageClearProcess(System.Action onComplete)
    {
        if (Game.runtimeData.retryTime == 0 && _storedStatus.floor.isChallengeFloor)
        { }

        // Stage clear is shared only when the response reports it. Unlimited-loop stages continue
        // without sharing.
        if(_floorClearData != null && _floorClearData.data != null
			&& _floorClearData.data.stageClear)
        {
            if(Game.runtimeData.currentStage.type == Stage.Type.UNLIMITED_LOOP)
            {
                onComplete();
            }
            else
            {
                SocialSharing socialSharing = new SocialSharing(ChatManager.MessageType.STAGE_CLEAR, _storedStatus.floor);
                socialSharing.Share(onComplete);
            }
		}
        else
            onComplete();
    }

	private void _FriendPointProcess(System.Action onComplete)
    {
        // Friend points default to 0 when the response or its data is missing. That hides the
        // points title in the first dialog and rules out the second dialog.
        int earnedFriendPoints = 0;
        if (_floorClearData != null && _floorClearData.data != null)
        {
            earnedFriendPoints = _floorClearData.data.friendpoint;
        }

        // A helper that is not already a friend, not a rental or guild rental, and not used with
        // an override team or in offline mode gets the add-friend dialog. Other helpers only see
        // the points earned.
        if (_storedStatus.helper != null
            && !_storedStatus.helper.isFriend
            && !Game.Config.isUsingOverrideTeam
            && !_storedStatus.helper.isRentHelper
            && !_storedStatus.helper.isGuildRentHelper
            && !OfflineModeManager.GetInstance().isOfflineMode)
        {
            // Switches to the empty view first and builds the dialog in that switch's callback.
            ViewController.SwitchView(ViewIndex.EMPTY_VIEW, () =>
            {
                DialogBuilder dialogBuilder = new DialogBuilder();
                // The points title is added only for a positive amount. The add-friend message is
                // always set.
                if (earnedFriendPoints > 0)
                {
                    dialogBuilder.SetTitle(Locale.t("DIALOG_13", new object[] { "@num", earnedFriendPoints }));
                }
                dialogBuilder.SetMessage(Locale.t("DIALOG_15"));
                ScrollMenuOptionRequest option = ResourcesManager.PrefabLoader.Load<ScrollMenuOptionRequest>(ResourcesManager.PrefabLoader.ID.ScrollMenuOptionRequest_Prefab);
                option.Init
                    (
                        _storedStatus.helper
                        , false
                    );

                dialogBuilder.AddSubView(option.gameObject);
                dialogBuilder.AddButton(Locale.t("LABEL_OK"), () =>
                {
                    // With room in the friend list, the chain continues and then the request is
                    // sent in the background. With a full list, a preset dialog is shown and its
                    // callback continues the chain.
                    if (!Game.runtimeData.user.isFriendsFull)
                    {
                        onComplete();
                        Game.SendFriendRequestInBackground(_storedStatus.helper.uid);
                    }
                    else
                    {
                        PresetDialog.Create.BattleResult_AddFriendsFull(onComplete).Show();
                    }
                }, false);
                dialogBuilder.AddButton(Locale.t("LABEL_CANCEL"), onComplete, false);

                dialogBuilder.Show();
            });
        }
        else if (_storedStatus.helper != null && earnedFriendPoints > 0 && !Game.Config.isUsingOverrideTeam)
        {
            // Points-only dialog: the title shows the points earned and the message shows the
            // user's friend point total. OK continues the chain.
            ViewController.SwitchView(ViewIndex.EMPTY_VIEW, () =>
            {
                DialogBuilder dialogBuilder = new DialogBuilder();
                dialogBuilder.SetTitle(Locale.t("DIALOG_13", new object[] { "@num", earnedFriendPoints }));
                dialogBuilder.SetMessage(Locale.t("DIALOG_14", new object[] { "@num", Game.runtimeData.user.friendPoint }));
                ScrollMenuOptionRequest option = ResourcesManager.PrefabLoader.Load<ScrollMenuOptionRequest>(ResourcesManager.PrefabLoader.ID.ScrollMenuOptionRequest_Prefab);
                option.Init
                    (
                        _storedStatus.helper
                        , false
                    );

                dialogBuilder.AddSubView(option.gameObject);
                dialogBuilder.AddButton(Locale.t("LABEL_OK"), onComplete, false);

                dialogBuilder.Show();
            });
        }
        else
        {
            // Reached with no helper, with an override team, or when the add-friend case does not
            // apply and no points were earned.
            onComplete();
        }
	}

	private void _GotoWorldMap()
	{
		// Remote notification registration is requested before any view change when runtime data
		// asks for it.
		if(Game.runtimeData.askForNotification)
		{
			Game.RegisterForRemoteNotifcation();
		}

        // The zone decides the view. The checks run in order, so a story zone is handled before
        // the offline-mode check and the later ones.
        if (Game.runtimeData.currentZone.isStoryZone)
        {
			// Story-zone missions go through the guild mission lookup; other story floors go to
			// the floor list.
			if(_floorClearData != null && _floorClearData.data != null
				&& _floorClearData.data.isMission)
				_DoIfGuildMissionFloor();
			else
                ViewController.SwitchView(ViewIndex.WORLDMAP_FLOOR);
        }
        else if (Game.runtimeData.currentZone.type == Zone.Type.GUILD)
        {
            ViewController.SwitchView(ViewIndex.WORLDMAP_STAGE);
        }
        else if (Game.runtimeData.currentZone.type == Zone.Type.SINGLE_PLAYER_PVE)
        {
            ViewController.SwitchView(ViewIndex.SINGLE_PLAYER_PVE_NEW_MSSIONS);
        }
        else if (OfflineModeManager.GetInstance().isOfflineMode)
        {
            ViewController.SwitchView(ViewIndex.OFFLINE_MODE_MAIN);
        }
		else if (Game.runtimeData.currentZone.type == Zone.Type.STAGE_PURCHASE)
		{
			// Stage-purchase zones clear the selected merchandise, then fetch the purchase stage
			// list behind a view switch. Success opens the selling lobby; failure shows the
			// network dialog and then the merchant menu.
			Game.runtimeData.selectedMerchandise = null;

			ViewController.SwitchView
				(
					() =>
					{
						Game.GetPurchaseStageList
						(
							() =>
							{
								ViewController.SwitchView(ViewIndex.STAGESELLING_LOBBY_15_0);
							},	
							() =>
							{
								// error
								PresetDialog.Create.Network_Failed
									(
										() =>
										{
											ViewController.SwitchView(ViewIndex.SHOP_PURCHASEMERCHANT_MENU);
										}
									)
									.Show();
							}
						);
					}
				)
				;
		}
        else if (Game.runtimeData.currentZone.isBlackHoleZone)
        {
            ViewController.SwitchView(ViewIndex.BLACKHOLE_MAP);
        }
		else if(TutorialController.currentStep == TutorialController.Step.PHASE5_SELECT_SHOP)
		{
			// The tutorial shop step sets the step index to 45 before switching. Idle, failed,
			// begin, waiting and progressing patch states all run the survey check and then open
			// the patcher. Done or any other state loads the extra menu textures, if any are
			// listed, and opens the world map.
			TutorialController.currentStepIndex = 45;
            ViewController.SwitchView
            (
                () =>
                {
                    switch (ResourcesManager.PatchManager.status)
                    {
                        case ResourcesManager.PatchManager.Status.IDLE:
                        case ResourcesManager.PatchManager.Status.FAILED:
						ShouldShowSurveyDialog
						(
							() =>
							{
							    Patcher_MiniGame_View.overRideShowPatcher = false;
							    ViewController.SwitchView(ViewIndex.PATCHER);
							}
						);
                        break;
                        case ResourcesManager.PatchManager.Status.BEGIN:
                        case ResourcesManager.PatchManager.Status.WAITING:
                        case ResourcesManager.PatchManager.Status.PROGRESSING:
						ShouldShowSurveyDialog
						(
							() =>
							{
							    Patcher_MiniGame_View.overRideShowPatcher = false;
							    ViewController.SwitchView(ViewIndex.PATCHER);
							}
						);
                            break;
                        case ResourcesManager.PatchManager.Status.DONE:
                        default:
                            if(Boot_Prefab_Library.instance.MenuLayerExtraAssets != null && Boot_Prefab_Library.instance.MenuLayerExtraAssets.Length > 0)
                            {
                                ResourcesManager.TextureLoader.LoadUIMaterialsTextures(Boot_Prefab_Library.instance.MenuLayerExtraAssets);
                            }
                            ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
                            break;
                    }
                }
            );
		}
        else
		_DoIfGuildMissionFloor();
	}
    
    /// <summary>
    /// For guild war only. A completed battle is shared as a clear. An unfinished one asks for a
    /// short message for guild mates. The typing listener is added after Show and removed when
    /// either button is pressed.
    /// </summary>
    private void _GuildWarLeaveMessageDialog(System.Action onComplete)
    {
        if(!GuildWarController.GetInstance().isGuildWar)
        { 
            onComplete(); 
        }
        else
        {
            // Missing battle info logs an error and continues the chain with no dialog.
            if (_currentGuildWarBattleInfo == null)
            {
                UnityEngine.Debug.LogError("WorldMap_GamePlayResult_Action.cs : _GuildWarLeaveMessageDialog() : User guild war battle info is null. Will not show leave message dialog.");
                onComplete();
            }
            else
            { 
                // LEAVE MESSAGE DIALOG
                if (_currentGuildWarBattleInfo.IsCompleted())
                {
                    // A completed battle is shared with the PVE_CLEAR message type and skips the
                    // input box.
                    SocialSharing socialSharing = new SocialSharing(ChatManager.MessageType.PVE_CLEAR, _storedStatus.floor);
					socialSharing.Share(onComplete);    
                }
                else
                {
                    dialogBuilderForLeavingMessage = new DialogBuilder();
                    dialogBuilderForLeavingMessage.Message = Locale.t(GuildWarLeaveMessageDialogTitle);
                    dialogBuilderForLeavingMessage.AlignCenter = false;
                    dialogBuilderForLeavingMessage.AlignLeft = true;
                    string battleID = _currentGuildWarBattleInfo.GetBattleId();
                    // The text shown above the input comes from a fresh controller lookup of the
                    // same battle id.
                    dialogBuilderForLeavingMessage.SetScrollText_Bot(GuildWarController.GetInstance().GetBattleInfoWithBattleId(battleID).GetAttemptMessage(), true);
                    // Static limit, set before the input box is added so that it applies to this
                    // box.
                    InputBox.MAXLENGTH = GUILD_WAR_MESSAGE_MAX_LENGTH;
                    dialogBuilderForLeavingMessage.AddInputBox(string.Empty);
                    dialogBuilderForLeavingMessage.AddButton(Locale.t("LABEL_OK"), () =>
                    {	
                        // The typed text lives in the static DialogBuilder.inputString. It is
                        // copied here, and the static is reset to empty so the next input starts
                        // blank.
                        GuildWarMessageText = string.Copy(DialogBuilder.inputString);
                        DialogBuilder.inputString = string.Empty;
                        Watchdog.Log("WorldMap_GamePlayResult_Action : _GuildWarLeaveMessageDialog() : User has leave message : " + GuildWarMessageText);
                        // A non-empty message is posted with onComplete as both the success and
                        // the failure callback, so the chain continues either way. An empty
                        // message continues at once.
                        if (GuildWarMessageText.Length > 0)
                        {
                            Game.CommentGuildWarMission(onComplete, onComplete, GuildWarMessageText, _currentGuildWarBattleInfo.GetBattleId());
                            PopUpDialog.OnDialogInputBoxFinishTypingListener -= GuildWarLeaveMessageDialogHasFinishTyping;
                        }
                        else
                        {
                            Watchdog.Log("WorldMap_GamePlayResult_Action : _GuildWarLeaveMessageDialog() : User did not leave any message.");
                            PopUpDialog.OnDialogInputBoxFinishTypingListener -= GuildWarLeaveMessageDialogHasFinishTyping;
                            onComplete();
                        }
                    }, 
									    false, 
									    true, 
									    500f, 
									    false, 
									    0,
									    true);	
		    
                    dialogBuilderForLeavingMessage.AddButton(
									    Locale.t("LABEL_CANCEL"), 
                    () =>
                    {	
                        // Cancel discards the text, removes the typing listener and continues the
                        // chain.
                        GuildWarMessageText = string.Empty;
                        UnityEngine.Debug.Log("WorldMap_GamePlayResult_Action : _GuildWarLeaveMessageDialog() : User did not leave any message.");
                        PopUpDialog.OnDialogInputBoxFinishTypingListener -= GuildWarLeaveMessageDialogHasFinishTyping;
                        onComplete();
                    }, 
									    false, 
									    true, 
									    500f, 
									    true, 
									    3,
									    false,
									    false
								    );
			
                    dialogBuilderForLeavingMessage.Show();
                    // From here on, GuildWarLeaveMessageDialogHasFinishTyping updates button 0 as
                    // text is typed.
                    PopUpDialog.OnDialogInputBoxFinishTypingListener += GuildWarLeaveMessageDialogHasFinishTyping;
                }
            } 
        }

    }

	/// <summary>
	/// Offers the survey at most once per survey key. Keys already offered are kept as a
	/// comma-separated list in player prefs. Every path ends in Game.RunAction(onComplete).
	/// </summary>
	public void ShouldShowSurveyDialog(System.Action onComplete)
	{
		// If a cutscene or another dialog is showing, the survey is skipped and onComplete runs
		// at once.
		if(!CutsceneAnimationController.hasCutscene && DialogBuilder.currentDialog == null)
		{	
			if (!string.IsNullOrEmpty (Game.runtimeData.externalSurveyKey))
			{
				// Example: saved "A,B" with survey key "C" finds no match, becomes "A,B,C", and
				// the prompt shows. The next call with "C" finds the key and skips the prompt.
				string key = IMPlayerPrefManager.GetString("SURVEY_KEY", string.Empty);

				string[] keyList = MParser.ParseToStringArray(ref key, ',');

				bool containsSaveKey = false;

				foreach(string keys in keyList)
				{
					if(keys.Equals (Game.runtimeData.externalSurveyKey))
						containsSaveKey = true;
				}

				if (!containsSaveKey)
				{
					key = key + "," + Game.runtimeData.externalSurveyKey;
					IMPlayerPrefManager.SetString("SURVEY_KEY", key);

					// The key is saved before the dialog opens, so the prompt is not offered again
					// even when the player picks Cancel.
					MPlayerPrefManager.Save();
					
					DialogBuilder dialogBuilder = new DialogBuilder();
					dialogBuilder.SetTitle (Locale.t ("DIALOG_1043"));
					dialogBuilder.SetMessage (Locale.t ("DIALOG_1044"));
					dialogBuilder.AddButton (Locale.t ("LABEL_OK"), () =>	
					                         {
                        // OK initializes the survey SDK and presents it with the survey key before
                        // continuing.
                        NativePlugins.InitializeSurveySdk();
                        NativePlugins.PresentSurveySdk(0, Game.runtimeData.externalSurveyKey);

                        Game.RunAction(onComplete);
					});
					dialogBuilder.AddButton (Locale.t ("LABEL_CANCEL"), () => {
						Game.RunAction(onComplete);
					});
					dialogBuilder.Show ();
				}
				else 
				{
					Game.RunAction(onComplete);
				}
			}
			else
			{
				Game.RunAction(onComplete);
			}
		}
		else
		{
			Game.RunAction(onComplete);
		}
    }


    /// <summary>
    /// Called by PopUpDialog as the input box is typed in. It passes false to ModifyButton for
    /// button 0 when the text is anything other than empty or a single space, and true otherwise.
    /// </summary>
    private void GuildWarLeaveMessageDialogHasFinishTyping(string inputString)
    {
        if (inputString != string.Empty && inputString != " ")
        {
            PopUpDialog.ModifyButton(0, false);
        }
        else
        {
            PopUpDialog.ModifyButton(0, true);
        }
    }

    private void _GotoGuildWarMainView()
    {
        ViewController.SwitchView(ViewIndex.GUILD_PVE_MAIN);
    }

	/// <summary>
	/// Mission floors fetch the guild missions behind a view switch. Success opens the guild
	/// mission view; failure shows the no-guild message and then the guild main view. Any other
	/// floor opens the world map.
	/// </summary>
	private void _DoIfGuildMissionFloor()
	{
		if(_floorClearData != null && _floorClearData.data != null
			&& _floorClearData.data.isMission)
		{
			ViewController.SwitchView
				(
					() =>
					{
						Game.GuildSystem.GetMissions
							(
								() =>
								{
									ViewController.SwitchView(ViewIndex.GUILD_MISSION);
								}
								, () =>
								{
									// failed
									PresetDialog.Basic.MessageOK
									(
										Locale.t("LABEL_396") // You don't belong to any guild right now.
										, () =>
											{
												ViewController.SwitchView(ViewIndex.GUILD_MAIN);
											}
									)
										.Show();
								}
							);	
					}
				)
				;	
		}
		else
		{
            ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
        }
	}

	#region Utility
	/// <summary>
	/// Tweens a float from fromVal to toVal over 0.4 s with iTween on this object, calling onUpdate
	/// each update and onComplete at the end. Every call in these files passes null for both, so in
	/// practice it plays tick sounds while Common.iTweenTo drives the labels.
	/// </summary>
	private void _ValueChange(float fromVal, float toVal, bool playAudio, Action<float> onUpdate, Action onComplete = null, TOS.SfxId audioId = TOS.SfxId.DATA_CHANGE)
	{
		_lastAudioPlayedValue = -1f;
		iTween.ValueTo(gameObject, iTween.Hash("from", fromVal, "to", toVal, "time", 0.4f,
		                                       "onupdate", new Action<System.Object>((newVal) => 
		{ 
			if(onUpdate != null)
				onUpdate((float)newVal);

			if(playAudio)
			{
				// Ticks are measured from 0 to toVal, not from fromVal, so a tween that ends at 0
				// plays no tick.
				_PlayDataChangeAudio(0f, toVal, (float)newVal, audioId);
			}
		}),
		"oncomplete", new Action<System.Object>((newVal) =>
		{
			if(onComplete != null)
				onComplete();
		})));
	}
	
	/// <summary>
	/// Plays a tick on the first update and then each time the value has moved one fifth of the
	/// range past the last tick. Example: from 0 to 100 the step is 20; updates at 3, 21, 40, 63,
	/// 85 and 100 tick at 3, 40, 63 and 85.
	/// </summary>
	private void _PlayDataChangeAudio(float fromValue, float toValue, float currentValue, TOS.SfxId audioId = TOS.SfxId.DATA_CHANGE)
	{
		if(fromValue == toValue)
			return;
		
		// Absolute values make a negative range tick in the same way as a positive one.
		currentValue = Mathf.Abs(currentValue);
		fromValue = Mathf.Abs(fromValue);
		toValue = Mathf.Abs(toValue);
		
		float step = (toValue - fromValue) / _audioPlayCount;
		
		// play audio for the first time
		if(_lastAudioPlayedValue < fromValue)
		{
			_lastAudioPlayedValue = currentValue;
			_PlayDataChangeAduio(audioId);
		}
		
		// play audio during the changing
		if (_lastAudioPlayedValue + step <= currentValue)
		{
			_lastAudioPlayedValue = currentValue;
			_PlayDataChangeAduio(audioId);
		}
	}
	
	private void _PlayDataChangeAduio(TOS.SfxId audioId = TOS.SfxId.DATA_CHANGE)
	{
		AudioController.sfx.Play (audioId);
	}
	#endregion
	
	/// <summary>
	/// Called when the screen is leaving
	/// </summary>
	public void OnExit()
	{
		// Slides both panels to local x 1200 over one second. No callback is attached.
		iTween.MoveTo(resultPanel_CO.gameObject, iTween.Hash("x", 1200f, "islocal", true, "time", 1f));
        iTween.MoveTo(lootPanel_CO.gameObject, iTween.Hash("x", 1200f, "islocal", true, "time", 1f));
	}
	
	/// <summary>
	/// Checks the extra floor all star unlocked (challenge floor).
	/// </summary>
	/// <returns><c>true</c>, if extra floor all star unlocked was checked, <c>false</c> otherwise.</returns>
	/// <param name="floorId">Floor identifier.</param>
	public bool checkExtraFloorAllStarUnlocked(int floorId)
	{
		// Unknown floor ids return false. Only challenge floors go on to the star check.
		Floor floor = null;
		
		if(Game.database.floors.ContainsKey(floorId))
		{
			floor = Game.database.floors[floorId];
		}

		if (floor != null && floor.isChallengeFloor)
		{
			return isAllStarUnlocked(floorId);
		}
		return false;
	}
	
	/// <summary>
	/// Checks the hard floor all star unlocked.
	/// </summary>
	/// <returns><c>true</c>, if extra floor all star unlocked was checked, <c>false</c> otherwise.</returns>
	/// <param name="floorId">Floor identifier.</param>
	public bool checkHardFloorAllStarUnlocked(int floorId)
	{
		// Only floors whose floorIndex is 3 go on to the star check. The id is read with the
		// indexer directly, so it must exist in the floor table.
		Floor floor = Game.database.floors[floorId];

		Debug.Log("Current floor id is "+ floorId);

		if (floor != null)
		{
			Debug.Log ("Current floorIndex is "+floor.floorIndex);
			if (floor.floorIndex == 3)
			{
				return isAllStarUnlocked(floorId);
			}
		}
		return false;
	}
	
	/// <summary>
	/// Determines whether all star unlocked for the specified floorId.
	/// </summary>
	/// <returns><c>true</c> if this instance is all star unlocked floorId; otherwise, <c>false</c>.</returns>
	/// <param name="floorId">Floor identifier.</param>
	public bool isAllStarUnlocked(int floorId)
	{
		Debug.Log("CUrrent user star count is "+Game.runtimeData.user.userStars.Count());

		// True if any of the user's star records for this floor has all three stars. An empty list
		// returns false.
		if (Game.runtimeData.user.userStars.Count > 0)
		{
			foreach(GameJSON.UserStars star in Game.runtimeData.user.userStars)
			{
				if (star.floorId == floorId && star.haveStar1 && star.haveStar2 && star.haveStar3)
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Determines whether stage all star unlocked for the specified floorId.
	/// </summary>
	/// <returns><c>true</c> if this instance is stage all star unlocked the specified floorId; otherwise, <c>false</c>.</returns>
	/// <param name="floorId">Floor identifier.</param>
	public bool isStageAllStarUnlocked(int floorId)
	{
		// A stage counts as all-star only if every available floor passes isAllStarUnlocked. The
		// loop stops at the first floor that fails, and a stage with no floors gives false.
		// Example: floors A and B, with B missing its second star, give false.
		bool isStageAllStarUnlocked = false;

		Floor floor = Game.database.floors[floorId];

		if (floor != null)
		{
			int stageId = floor.stageId;
			
			// The stage is read with the indexer, so the floor's stage id must exist in the stage
			// table.
			Stage stage = Game.database.stages[stageId];
			
			if (stage != null && stage.availableFloors.Count > 0)
			{
				foreach (Floor availableFloor in stage.availableFloors)
				{
					isStageAllStarUnlocked = isAllStarUnlocked(availableFloor.floorId);
					
					if (!isStageAllStarUnlocked)
					{
						isStageAllStarUnlocked = false;
						break;
					}
					
					isStageAllStarUnlocked = true;
				}
			}
		}
		else
		{
		}
		
		return isStageAllStarUnlocked;
	}

	/// <summary>
	/// Determines whether is last record same stars.
	/// </summary>
	/// <returns><c>true</c> if is last record same stars; otherwise, <c>false</c>.</returns>
	public bool isLastRecordSameStars(){

		// True only when the star list after the battle matches the snapshot taken before it. The
		// counts must match, and each pair of records with the same floor id must agree on all
		// three stars. A record whose floor id has no match in the other list is not compared.
		if (Game.runtimeData.user.userStars.Count != Game.runtimeData.prevUserStars.Count) {
			Debug.Log ("Diff found size different!!!");
			return false;
		}

		foreach (GameJSON.UserStars newStar in Game.runtimeData.user.userStars) {

			foreach (GameJSON.UserStars oldStar in Game.runtimeData.prevUserStars) {
				if (newStar.floorId == oldStar.floorId) {
					if (newStar.haveStar1 != oldStar.haveStar1) {
						Debug.Log ("Diff in star1 found!! id = "+newStar.floorId);
						return false;
					}
					if (newStar.haveStar2 != oldStar.haveStar2) {
						Debug.Log ("Diff in star2 found!! id = "+newStar.floorId);
						return false;
					}
					if (newStar.haveStar3 != oldStar.haveStar3) {
						Debug.Log ("Diff in star3 found!! id = "+newStar.floorId);
						return false;
					}
				}
			}
		}

		Debug.Log ("Diff not found!!");
		return true;
	}

    //  ADD PROFILER DATA TRANSFER CALLBACK METHODS
    // IProfilingDelegate CALLBACK METHOD
    public TestScenario.Name GetCurrentTestScenario()
    {
        return myCurrentTestScenario;
    }

    public string GetSupplementaryInfoIfAvailable()
    {
        // Profiler info has the form "stage name/floor name", taken from the current runtime stage
        // and floor.
        return Game.runtimeData.currentStage.name + "/" + Game.runtimeData.currentFloor.name;
    }

    // IProfilingDelegate CALLBACK METHOD
    public void ResponseToProfiler()
    {
    }
    // END IProfilingDelegate

    //  END PROFILER DATA TRANSFER CALLBACK METHODS
}
