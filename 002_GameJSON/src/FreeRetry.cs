/*
 * Runs a countdown that retries the current labyrinth floor automatically, with a wait that grows
 * after each retry whose dialog is shown, up to a cap. ActualActivate reads the minimum, increment
 * and maximum from runtime data and registers cleanup for gameplay exit. StartRetryFlow hooks
 * ProcessingRetry into the per-frame update event and starts a coroutine that shows a countdown
 * dialog after two seconds. Each whole second of countdown saves the game and refreshes the dialog
 * text, and at zero the dialog hides and the labyrinth retry fires.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FreeRetry : FloorAttribute
{
    private TextContent textContent;
    private static FreeRetry _instance;
    private int _waitSeconds;

    private int _maxWaitSeconds;

    private int _waitSecondsIncrement;

    private float _timeLeftUntilRetry;

    private bool isRestoring;

    private bool isProcessingRetry;

    private int nextTargetUpdatePoint;

    public static FreeRetry instance => _instance;

    /// <summary>
    /// The wait set here is replaced when ActualActivate runs.
    /// </summary>
    public FreeRetry(int waitSeconds)
    {
        _waitSeconds = 10;
        _waitSeconds += 2;
    }

    public override void Activate()
    {
        ActualActivate();
    }

    public override void ActivateFromRestore(int[] saveArray, ref int saveArrayCounter)
    {
        ActualActivate();
        // Time is stored in hundredths, so 350 restores as 3.5 seconds, then is raised to at least
        // 2. Reads must follow Save's order.
        _timeLeftUntilRetry = (float)saveArray[saveArrayCounter++] / 100f;
        _waitSeconds = saveArray[saveArrayCounter++];
        if (_timeLeftUntilRetry < 2f)
        {
            _timeLeftUntilRetry = 2f;
        }
        // StartRetryFlow then keeps the restored time instead of resetting it to the full wait.
        if (RestoreGameplay.gameState == 2)
        {
            isRestoring = true;
        }
    }

    public void ActualActivate()
    {
        _waitSeconds = Game.runtimeData.multiplayRetryMinSec + 2;
        _waitSecondsIncrement = Game.runtimeData.multiplayRetryIncrement;
        _maxWaitSeconds = Game.runtimeData.multiplayRetryMaxSec + 2;
        _timeLeftUntilRetry = _waitSeconds;
        _instance = this;
        SkillInstance.exitGameplayEvent += Destroy;
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = (int)(_timeLeftUntilRetry * 100f);
        saveArray[saveArrayCounter++] = _waitSeconds;
    }

    public void StartRetryFlow()
    {
        if (isRestoring)
        {
            isRestoring = false;
        }
        else
        {
            _timeLeftUntilRetry = _waitSeconds;
        }
        // With 12.0 seconds left the target is 11; when time reaches 11 the game saves and the
        // label shows 10.
        nextTargetUpdatePoint = (int)(_timeLeftUntilRetry - 1f);
        isProcessingRetry = true;
        // Removing first keeps the handler from being registered twice.
        UpdateControl.myEvent -= ProcessingRetry;
        UpdateControl.myEvent += ProcessingRetry;
        CoroutineControl.instance.StartCoroutine(DisplayDialog(2f));
    }

    private void ProcessingRetry()
    {
        _timeLeftUntilRetry -= Time.deltaTime;
        if (_timeLeftUntilRetry <= (float)nextTargetUpdatePoint)
        {
            RestoreGameplay.SaveGame(ignoreCountdown: false);
            nextTargetUpdatePoint--;
            if (textContent != null)
            {
                textContent.Text = Locale.t("LABEL_595") + " " + Mathf.Max(0, nextTargetUpdatePoint);
            }
        }
        if (_timeLeftUntilRetry <= 0f)
        {
            UpdateControl.myEvent -= ProcessingRetry;
            _timeLeftUntilRetry = _waitSeconds;
            if (PopUpDialog.instance != null)
            {
                PopUpDialog.instance.Hide();
            }
            Labyrinth.instance.RetrySuccess();
            isProcessingRetry = false;
        }
    }

    private IEnumerator DisplayDialog(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        // If the countdown already ended or Destroy ran during the wait, no dialog is shown and
        // the wait does not grow.
        if (!isProcessingRetry)
        {
            yield break;
        }
        DialogBuilder dialogBuilder = new DialogBuilder();
        textContent = SubDialogObject.AddText(Locale.t("LABEL_595") + " " + Mathf.Max(0, nextTargetUpdatePoint), 1f, 1.1f);
        dialogBuilder.AddLinearSubView_V(SubDialogObject.GetResultAndClear(autoSetContentSizeFitter: true).gameObject, null, false, true, false, null, false);
        dialogBuilder.AddLoadingImage();
        dialogBuilder.Show();
        _waitSeconds += _waitSecondsIncrement;
        if (_waitSeconds > _maxWaitSeconds)
        {
            _waitSeconds = _maxWaitSeconds;
        }
    }

    /// <summary>
    /// Unhooks both events and clears the static instance so no countdown keeps ticking after
    /// gameplay exits.
    /// </summary>
    private void Destroy(ref bool skipEnd)
    {
        _instance = null;
        isProcessingRetry = false;
        UpdateControl.myEvent -= ProcessingRetry;
        SkillInstance.exitGameplayEvent -= Destroy;
    }
}
