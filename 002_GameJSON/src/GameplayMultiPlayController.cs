/*
 * Tracks every player's progress in a multiplayer floor and drives the shared progress bar,
 * per-player effects and the bottom rank text. Activate, or ActivateFromRestore after loading
 * saved state, creates the ProgressController singleton and then runs Init. Init chooses the
 * player list, subscribes to SkillInstance events and starts a coroutine that redraws the bar
 * every 0.1 s once something has changed. Network-facing methods such as UpdateProgress,
 * SetOnlineStatus and DisplayComboEffect find players by uid. Index 0 of the list is treated as
 * the local player.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameplayMultiPlayController : FloorAttribute
{
    #region fields

    /// <summary>
    /// Set in Init and reset to null by ExitGameplayFunc, so callers get null outside a multiplayer
    /// floor.
    /// </summary>
    private static GameplayMultiPlayController _instance;
    public static GameplayMultiPlayController instance { get { return _instance; } }
	/// <summary>
	/// Entry 0 is read as the local player by UpdateExtraText, UpdateSelfProgress and
	/// DisplayExtraSkillEffect.
	/// </summary>
	public SingleMultiPlayerInstance[] _multiPlayerInstances;
    public int _selfUid;

    /// <summary>
    /// Set by UpdateProgress when any player's progress changes and cleared by
    /// ActualUpdateProgressBar, so the polling coroutine redraws only after a change.
    /// </summary>
    private bool _willUpdate;
    /// <summary>
    /// Each first win takes the current value and decrements it, so the first finisher gets rank
    /// 100, the next 99, and so on.
    /// </summary>
    private EmptyScript coRoutineObj; private int winCount = 100;
    /// <summary>
    /// Makes the red offline message appear only once per controller.
    /// </summary>
    private bool displayOffLineBottomText = true;

    #endregion

    #region override
    public override void Activate()
    {
        ProgressController.CreateSingleton();
        Init();
    }

    public override void ActivateFromRestore(int[] saveArray, ref int saveArrayCounter)
    {
        ProgressController.CreateSingleton();
        // The load must read the same values that Save writes, at the same position in saveArray.
        ProgressController.instance.Load(saveArray, ref saveArrayCounter);
        Init();
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        ProgressController.instance.Save(saveArray, ref saveArrayCounter);
    }

    #endregion

    #region public functions
    /// <summary>
    /// Averages only players who are online; with nobody online the count is 0 and the float division
    /// gives NaN.
    /// </summary>
    public float GetAverageProgres()
    {
        float average = 0f;
        int onlineCount = 0;
        for (int i = 0; i < _multiPlayerInstances.Length; i++)
        {
            if (_multiPlayerInstances[i].isOnline)
            {
                onlineCount++;
                average += _multiPlayerInstances[i].progress;
            }
        }

        return average / onlineCount;
    }
    #endregion

    #region private functions

    /// <summary>
    /// Registers this as the live instance and wires every gameplay event; ExitGameplayFunc clears
    /// _instance and removes the SkillInstance handlers.
    /// </summary>
    private void Init()
    {
        _instance = this;
        _selfUid = Game.runtimeData.user.uid;

        // Hosts the progress-bar coroutine; ExitGameplayFunc destroys its GameObject, which stops
        // the coroutine.
        coRoutineObj = new GameObject().AddComponent<EmptyScript>();

        // A player list prepared in MergeMonsterData takes priority; otherwise the list comes from
        // GameplayMultiPlayData.
        if (MergeMonsterData.singleMultiPlayerInstance != null)
        {
            _multiPlayerInstances = MergeMonsterData.singleMultiPlayerInstance;
        }
        else
        {
            _multiPlayerInstances = GameplayMultiPlayData.instance.GetDataInstances();
        }

        // With no players a single entry for the local user is used, so later reads of entry 0
        // still succeed.
        if (_multiPlayerInstances.Length == 0)
        {
            // this is for test
            _multiPlayerInstances = new[] {new SingleMultiPlayerInstance(Game.runtimeData.user.uid, 1, 0), };
        }

        ProgressBarController.CreateSingleton(_multiPlayerInstances);

        SkillInstance.exitGameplayEvent += ExitGameplayFunc;

        ProgressController.instance.updatedEvent += UpdateSelfProgress;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.gameOverEvent += this.GameOverFunc;
        SkillInstance.retrySuccessEvent += this.RetrySuccessFunc;
        SkillInstance.fingerUpEvent += this.FingerUpFunc;
        SkillInstance.endBattleZoneEvent += this.EndBattleZoneFunc;

        coRoutineObj.StartCoroutine(UpdateProgressBar());

        ExtraInfoHandler.instance.CreateText("000");
        // Draws the bar once immediately instead of waiting for the first 0.1 s tick.
        ActualUpdateProgressBar();

        // When restoring, a one-shot handler restarts every player's swap text on the first
        // battle-zone entry and then unsubscribes itself.
        if (RestoreGameplay.isRestoring)
            SkillInstance.enterBattleZoneEvent += EnterBattleZoneFunc_ForceFirstUpdate;

        SkillInstance.enterBattleZoneEvent += EnterBattleZoneEvent;
        Labyrinth.instance.DeActivateTopLeftIcons(this);
    }

    public void GameOverFunc()
    {
        SetPlayerDeadStatus(_selfUid, true);
    }

    public void RetrySuccessFunc()
    {
        SetPlayerDeadStatus(_selfUid, false);
    }

    public void FingerUpFunc()
    {
        // A finger lift that moved no gem triggers no effects.
        if (!Puzzle.protectedData.haveMoved)
            return;

        DisplayUIEffect();
    }

    private void EndBattleZoneFunc(ref bool a)
    {
        DisplayUIEffect();
    }

    private void DisplayUIEffect()
    {
        // Each player's text restarts; when no text effect starts, that player's last extra-skill
        // effect plays instead.
        for (int i = 0; i < _multiPlayerInstances.Length; i++)
        {
            _multiPlayerInstances[i].DisplayTextFromBeginning();
            var isTextDisplaying = _multiPlayerInstances[i].DisplayTextEffect();

            if (!isTextDisplaying)
                _multiPlayerInstances[i].PlayExtraSkillEffect();
        }

        // With enough border space, the text is refreshed on every bar redraw in
        // ActualUpdateProgressBar, so it is skipped here.
        if (ExtraInfoHandler.instance.hasEnoughBorderSpace)
            return;

        UpdateExtraText();
    }

    private void UpdateExtraText()
    {
        // While the local player is offline, only the one-time red message is shown and no rank
        // text is built.
        if (!_multiPlayerInstances[0].isOnline)
        {
            if (displayOffLineBottomText)
            {
                ExtraInfoHandler.instance.DisplayText("<color=#ff0000>" + Locale.t("LABEL_590") + "</color>");
                displayOffLineBottomText = false;
            }

            return;
        }
        SingleMultiPlayerInstance[] instances = ProgressBarController.instance.sortedMultiPlayerDatas;
        // rank is the local player's index in the sorted list, and @num is the count from that
        // index to the end: 4 players with rank 1 give 3.
        int rank = Array.IndexOf(instances, _multiPlayerInstances[0]);

        if (instances.Length <= 1)
        {
            ExtraInfoHandler.instance.DisplayText(String.Empty);
            return;
        }

        // At the last index the gap is between the last two entries; elsewhere it is to the next
        // entry. Each progress is truncated to whole percent before subtracting: 0.557 and 0.42
        // give 55 - 42 = 13.
        if (rank == instances.Length - 1)
        {
            ExtraInfoHandler.instance.DisplayText(Locale.t("DIALOG_356", "@num", instances.Length - rank, "@2num", (int)(instances[instances.Length - 1].progress * 100f) - (int)(instances[instances.Length - 2].progress * 100f)));
        }
        else
        {
            ExtraInfoHandler.instance.DisplayText(Locale.t("DIALOG_355", "@num", instances.Length - rank, "@2num", (int)(instances[rank + 1].progress * 100f) - (int)(instances[rank].progress * 100f)));
        }
    }

    public void UpdateProgress(int uid, float progress, float averageCombo = 0f, float selfHpPercent = 1f, float time = 0f, bool isWin = false, int waveCombo = 0)
    {
        // A win is ranked before progress is stored, so the win effect plays even when progress is
        // unchanged.
        if (isWin)
            FloorCompleted(uid);

        for (int i = 0; i < _multiPlayerInstances.Length; i++)
        {
            if (uid == _multiPlayerInstances[i].uid)
            {
                // Only a changed value stores progress and time and marks the bar for redraw; the
                // comparison is exact float equality.
                if (progress != _multiPlayerInstances[i].progress)
                {
                    _multiPlayerInstances[i].SetProgress(progress);
                    _multiPlayerInstances[i].lastUpdatedTime = time;
                    _willUpdate = true;
                }

                // HP is stored on every report, even when progress has not changed.
                _multiPlayerInstances[i].hpPercent = selfHpPercent;
            }
        }
    }

    public void FloorCompleted(int uid)
    {
        for (int i = 0; i < _multiPlayerInstances.Length; i++)
        {
            if (uid == _multiPlayerInstances[i].uid)
                Win(i);
        }
    }

    public void DisplayExtraSkillEffect(int uid, int skillId)
    {
        for (int i = 0; i < _multiPlayerInstances.Length; i++)
        {
            if (uid == _multiPlayerInstances[i].uid)
            {
                // The skill id is stored for every matching player. Only the local player's effect
                // plays at once; other players' effects play in DisplayUIEffect.
                _multiPlayerInstances[i].lastUsedExtraSkillId = skillId;
            }
        }

        if (_multiPlayerInstances[0].uid == uid)
        {
            _multiPlayerInstances[0].PlayExtraSkillEffect();
        }
    }

    public void DisplayComboEffect(int uid, int combo)
    {
        // Combos under 10 show no effect.
        if (combo < 10)
            return;

        for (int i = 0; i < _multiPlayerInstances.Length; i++)
        {
            if (uid == _multiPlayerInstances[i].uid)
            {
                _multiPlayerInstances[i].DisplayComboEffect(combo);
            }
        }
    }

    public void SetOnlineStatus(int uid, bool isOnline, bool isTemporary = false)
    {
        // Temporary status changes are ignored, so the call below always passes isTemporary as
        // false.
        if (isTemporary)
            return;
        
        for (int i = 0; i < _multiPlayerInstances.Length; i++)
        {
            if (uid == _multiPlayerInstances[i].uid)
                _multiPlayerInstances[i].SetOnlineStatus(isOnline, false, isTemporary, RestoreGameplay.isRestoring);
        }
    }

    public void SetPlayerDeadStatus(int uid, bool isDead)
    {
        for (int i = 0; i < _multiPlayerInstances.Length; i++)
        {
            if (uid == _multiPlayerInstances[i].uid)
                _multiPlayerInstances[i].SetIsDeadStatus(isDead);
        }
    }

    private int GetIndexFromUID(int uid)
    {
        for (int i = 0; i < _multiPlayerInstances.Length; i++)
        {
            if (uid == _multiPlayerInstances[i].uid)
                return i;
        }

        // Returns -1 when no player has the uid.
        return -1;
    }


    private void EndWholeRoundFunc()
    {
        ExtraInfoHandler.instance.UnDisplayText();
    }


    private void EnterBattleZoneFunc_ForceFirstUpdate()
    {
        SkillInstance.enterBattleZoneEvent -= EnterBattleZoneFunc_ForceFirstUpdate;

        for (int i = 0; i < _multiPlayerInstances.Length; i++)
        {
            _multiPlayerInstances[i].swapText.ReStart();
        }
    }

    private void EnterBattleZoneEvent()
    {
        ExtraInfoHandler.instance.UnDisplayText();
    }

    private void UpdateSelfProgress()
    {
        _multiPlayerInstances[0].averageCombo = RestoreGameplay.averageCombo;
        // Refreshes the local player's combo average and HP ratio whenever ProgressController
        // reports an update.
        _multiPlayerInstances[0].hpPercent = PlayerData.mCurrentHP / PlayerData.mMaxHP;
    }

    private void Win(int instanceIndex)
    {
        // A winRank above -1 marks a player who is already ranked, so repeated win reports keep
        // the first rank.
        if (_multiPlayerInstances[instanceIndex].winRank > -1)
            return;
        _multiPlayerInstances[instanceIndex].winRank = winCount--;
        _multiPlayerInstances[instanceIndex].DisplayWinEffect();
    }

    private IEnumerator UpdateProgressBar()
    {
        while (true)
        {
            // While gems are moving the redraw is skipped but _willUpdate stays set, so it happens
            // on the first tick after the move ends.
            yield return new WaitForSeconds(0.1f);
            if (_willUpdate && !Puzzle.duringMoveGem)
                ActualUpdateProgressBar();
        }
    }

    private void ActualUpdateProgressBar()
    {
        ProgressBarController.instance.UpdateProgress();

        // Records each player's drawn progress as lastUpdatedProgress after the bar controller has
        // read the new values.
        for (int i = 0; i < _multiPlayerInstances.Length; i++)
            _multiPlayerInstances[i].lastUpdatedProgress = _multiPlayerInstances[i].progress;

        if (ExtraInfoHandler.instance.hasEnoughBorderSpace)
            UpdateExtraText();

        _willUpdate = false;
    }

    /// <summary>
    /// Undoes Init: clears the instance, removes the SkillInstance handlers, destroys the coroutine
    /// host and restores the top-left icons that Init hid.
    /// </summary>
    private void ExitGameplayFunc(ref bool skipEnd)
    {
        _instance = null;
        
        SkillInstance.exitGameplayEvent -= ExitGameplayFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.gameOverEvent -= this.GameOverFunc;
        SkillInstance.retrySuccessEvent -= this.RetrySuccessFunc;
        SkillInstance.fingerUpEvent -= this.FingerUpFunc;
        SkillInstance.endBattleZoneEvent -= this.EndBattleZoneFunc;
        SkillInstance.enterBattleZoneEvent -= EnterBattleZoneFunc_ForceFirstUpdate;
        SkillInstance.enterBattleZoneEvent -= EnterBattleZoneEvent;

        if (coRoutineObj != null)
            UnityEngine.Object.Destroy(coRoutineObj.gameObject);

        Labyrinth.instance.ActivateTopLeftIcons(this);
    }

    #endregion
}
