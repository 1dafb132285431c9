/*
 * Runs dialogs around the final battle of a floor. showTutorial is a step-driven state machine: it
 * waits for the last wave, shows numDialogBeforeBoss dialogs with controls blocked, and after
 * victory shows numDialogAfterBoss more before calling Labyrinth.instance.Victory2. Set must run
 * first. After that, the enter-zone and victory hooks registered through eventHandler drive the
 * later calls. With isDisplayInFirstWave set, the dialogs instead play when the first zones are
 * entered.
 */
using UnityEngine;

public class BossTutorial : Tutorial {
	protected int numDialogBeforeBoss, numDialogAfterBoss;
	private bool isDisplayInFirstWave;
	private bool isBeforeBoss = true;
	private SkillInstanceEventHandler eventHandler = new SkillInstanceEventHandler ();
	private void Awake() {
		instance = this;
		this.enabled = false;
		step = 0;
	}	
	
	private bool AllEnemyFullBlood() {
		return true;
	}
	
	public void Set(int numDialogBeforeBoss, int numDialogAfterBoss, string[] helpString, bool isDisplayInFirstWave = false) {
		SkippedDialog = false;
		SkillInstance.AddMergedMonsterEvent(this, eventHandler.ReAddAll);
		// In the last zone without a new enemy, the before-boss dialogs are skipped. Their count
		// is zeroed and helpStringCounter is moved past them, so the after-boss dialogs start at
		// the right string.
		if (Labyrinth.protectedData.currentBattleZoneIndex < Game.runtimeData.currentFloor.waves.Count - 1 
			// not the last battle zone
			|| RestoreGameplay.useNewEnemy) {
			this.numDialogBeforeBoss = numDialogBeforeBoss;
		}
		else {
			this.numDialogBeforeBoss = 0;
			helpStringCounter = numDialogBeforeBoss;
		}
		this.numDialogAfterBoss = numDialogAfterBoss;
		this.helpStrings = helpString;
		this.isDisplayInFirstWave = isDisplayInFirstWave;
			// A restored game already at Victory jumps straight to the after-boss phase. The
			// counter steps back one string and one extra after-boss dialog is allowed.
			if (RestoreGameplay.gameState == GameState.Victory) {
				isBeforeBoss = false;
				step = 1000;
				eventHandler.AddVictoryEvent (_AfterBoss);
				this.helpStringCounter--;
				this.numDialogAfterBoss++;
			}
	}
	
	protected void _BeforeBoss() {
		// Acts only when the displayed wave is the last one, the game is playing and it is not
		// restoring.
		if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave 
			&& RestoreGameplay.gameState == GameState.Playing
			&& !RestoreGameplay.isRestoring) {
			if (numDialogBeforeBoss > 0) {
				showTutorial();
			}
			else {
				isBeforeBoss = false;
				step = 1000;
				eventHandler.AddVictoryEvent (_AfterBoss);
			}
		}
	}
	
	/// <summary>
	/// Holds back the end of the battle zone and advances into the after-boss branch of
	/// showTutorial.
	/// </summary>
	protected void _AfterBoss(ref bool skipEndBattleZone) {
		skipEndBattleZone = true;
		step++;
		showTutorial();
	}
	
	/// <summary>
	/// Each dialog call decrements the count before checking it, so a count of N shows N dialogs
	/// and the next call ends the phase. For example, a count of 2 shows dialogs at 1 and 0 and
	/// finishes at -1. A skip forces the count to -1.
	/// </summary>
	public override void showTutorial() {
		if (isDisplayInFirstWave) {
			if (Labyrinth.protectedData.currentBattleZoneIndex > 1) {
				return;
			}
			if (step == 0) {
				GUILibObject.blockControlMaskC.enabled = true;
				eventHandler.AddEnterBattleZoneEvent (showTutorial);
				step = 1;
			}
			else if (step == 1) {
				eventHandler.RemoveEnterBattleZoneEvent (showTutorial);
				CoroutineControl.instance.StartCoroutine(NextStep(0.1f, KeepStep: false));
			}
			else {
				if (SkippedDialog) {
					numDialogBeforeBoss = -1;
				}
				RestoreGameplay.EnableMenu();
				numDialogBeforeBoss--;
				if (numDialogBeforeBoss >= 0) {
					ShowDialogWithPossibleIcon();
				}
				else {
					DestroyObjects(true);
					GUILibObject.blockControlMaskC.enabled = false;
					RestoreGameplay.DisableMenu();
				}
			}
		}
		else if (step == 0) {
			eventHandler.AddEnterBattleZoneEvent (_BeforeBoss);
			step = 1;
		}
		else if (step == 1) {
			GUILibObject.blockControlMaskC.enabled = true;
			CoroutineControl.instance.StartCoroutine (NextStep (1f, KeepStep: false));
		}
		else if (step == 2) {
			// A skip at step 2 tears the tutorial down at once, without registering _AfterBoss.
			if (SkippedDialog) {
				numDialogBeforeBoss = -1;
				DestroyObjects(true);
				GUILibObject.blockControlMaskC.enabled = false;
				RestoreGameplay.DisableMenu();
				return;
			}
			RestoreGameplay.EnableMenu();
			numDialogBeforeBoss--;
			if (numDialogBeforeBoss >= 0 && !SkippedDialog) {
				ShowDialogWithPossibleIcon();
			}
		}
		else if (isBeforeBoss) {
			if (SkippedDialog) {
				numDialogBeforeBoss = -1;
			}
			numDialogBeforeBoss--;
			
			if (numDialogBeforeBoss >= 0 && !SkippedDialog) {
				ShowDialogWithPossibleIcon();
			}
			else {
				// The before-boss phase is over: controls are unblocked and the victory hook takes
				// over.
				isBeforeBoss = false;
				DestroyObjects(true);
				GUILibObject.blockControlMaskC.enabled = false;
				eventHandler.AddVictoryEvent (_AfterBoss);
				RestoreGameplay.DisableMenu();
			}
		}
		else {
			if (SkippedDialog) {
				numDialogBeforeBoss = -1;
			}
			if (!GUILibObject.blockControlMaskC.enabled) {
				GUILibObject.blockControlMaskC.enabled = true;
				RestoreGameplay.EnableMenu();
			}
			numDialogAfterBoss--;
			
			if (numDialogAfterBoss >= 0 && !SkippedDialog) {
				ShowDialogWithPossibleIcon();
			}
			else {
				// The after-boss phase is over: this object is destroyed and Victory2 is
				// triggered.
				GUILibObject.blockControlMaskC.enabled = false;
				DestroyObjects(true);
				Destroy(this.gameObject);
				Labyrinth.instance.Victory2();
			}
		}
	}
}
