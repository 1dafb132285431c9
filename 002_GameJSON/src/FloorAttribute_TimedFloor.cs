/*
 * Runs a countdown for a floor with a fixed allowed time, shows the remaining time and a
 * battle-zone counter, and forces game over when the time runs out. Activate or
 * ActivateFromRestore set the elapsed time and build the display through ActualActivate, and each
 * leads to StartTimer, which hooks MyUpdate into the per-frame event. MyUpdate recomputes the
 * elapsed time from actualStartTime on each frame, so any rebasing of actualStartTime shifts the
 * countdown; restore, resume after pause and UpdateTimer all rebase it. Outside guild war the
 * class also records per-wave enemy damage, which is saved after the elapsed time and handed over
 * at exit for score-by-kill stages. The static instance exposes the running timer.
 */
using UnityEngine;
using System.Collections;

public class FloorAttribute_TimedFloor : FloorAttribute
{
	public static FloorAttribute_TimedFloor instance;

	/// <summary>
	/// Hides a base-class member with the same name, so code holding a FloorAttribute reference
	/// reads the base field instead.
	/// </summary>
	public new bool firstTimeStart = true;

	public bool isDeadDueToTimeover = false;

	//time limit for a floor, regardless of interaction to the device
	readonly float allowedTime;

	float gameplayPassedTime = 0;
	int actualStartTime = 0;
	int startTime;

	TextMesh gameplayTimeText;
	TextContent gameplayTimeTC;
	DisplayText_Briviria battleRoundText;

	OBDEZA.MFloatArray[] enemiesDamageInEachWaves;

	public FloorAttribute_TimedFloor(int allowedTime)
	{
		this.allowedTime = allowedTime;
	}

	public float timeLeft
	{
		get
		{
			// Clamped at 0, so the value never goes negative after the time is up.
			return Mathf.Max(allowedTime - gameplayPassedTime, 0);
		}
	}

	public static float GameplayPassedTime
	{
		get
		{
			// Without a running timed floor, the getter returns 0 and the setter does nothing.
			if(instance == null)
				return 0;

			return instance.gameplayPassedTime;
		}
		set
		{
			if(instance == null)
				return;

			instance.gameplayPassedTime = value;
		}
	} 

	/// <summary>
	/// While any object is in this list, MyUpdate returns at once, with no display update and no
	/// timeout check. Elapsed time still comes from actualStartTime, so the blocked period counts
	/// once the list empties.
	/// </summary>
	public static System.Collections.Generic.List<System.Object> blockActivate = new System.Collections.Generic.List<System.Object>();

	public override void Activate()
	{
		gameplayPassedTime = 0;
		startTime = Watchdog.GetTimeStamp();
		isDeadDueToTimeover = false;

		RestoreGameplay.isDeadDueToTimeOver = 0;

		ActualActivate();

		// The countdown starts on entering the battle zone rather than on activation, and
		// StartTimer removes itself from this event.
		SkillInstance.enterBattleZoneEvent += StartTimer;
	}

	public override void ActivateFromRestore(int[] saveArray, ref int saveArrayCounter)
	{
		gameplayPassedTime = saveArray[saveArrayCounter++];
		// The start times are back-dated by the saved elapsed time so the count carries on; for
		// example, 40 saved and a stamp of 1000 give 960. firstTimeStart is cleared so that
		// StartTimer keeps this value.
		startTime = Watchdog.GetTimeStamp() - (int)gameplayPassedTime;
		actualStartTime = Watchdog.GetTimeStamp() - (int)gameplayPassedTime;

		isDeadDueToTimeover =  (RestoreGameplay.isDeadDueToTimeOver == 1) ? true: false;

		firstTimeStart = false;

		// in case the integrate/merge cause restart in the middle and used the time, refix the time used
		if (RestoreGameplay.isIntegratingOrMergingMonster || RestoreGameplay.isMergingMonster){
			// This overwrites the elapsed time after the start times were already computed from
			// the saved value.
			gameplayPassedTime = RestoreGameplay.integrateOrMergeMonsterStartTime;
		}
		
		ActualActivate();

		StartTimer();

		// resume guild war do not need enemy damage data
		if (!GuildWarController.GetInstance().isGuildWar)
			RestoreEnemyDamageData(saveArray, ref saveArrayCounter);
	}

	void ActualActivate()
	{
		instance = this;


		GameObject roundTextObject = (GameObject) GameObject.Instantiate(
			Resources.Load("GameplayResources/BattleRoundText"), 
			new Vector3(2.113729f, -0.024f, GUILib.getLayerZPos(GUIDepthLayer.textLayer)),
			Quaternion.identity);
		roundTextObject.transform.localScale = new Vector3(0.18f, 0.18f, 0.18f);
		roundTextObject.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;

		battleRoundText = roundTextObject.GetComponent<DisplayText_Briviria>();
		
		string waveStr = string.Empty;
		
		if (Game.runtimeData.currentStage.type == Stage.Type.GAIN_SCORE_BY_MONSTER_KILL)
		{
			// The counter is zero-padded: index 3 gives "03", and for other stage types with 12
			// zones it gives "03'12".
			waveStr = (Labyrinth.protectedData.currentBattleZoneIndex < 10 ? "0" : string.Empty) + Labyrinth.protectedData.currentBattleZoneIndex.ToString();
		}
		else
		{
			waveStr = (Labyrinth.protectedData.currentBattleZoneIndex < 10 ? "0" : string.Empty) + Labyrinth.protectedData.currentBattleZoneIndex.ToString() + 
				'\'' + (Labyrinth.protectedData.totalBattleZone < 10 ? "0" : string.Empty) + Labyrinth.protectedData.totalBattleZone.ToString();
		}
		battleRoundText.changeText(waveStr);

		GUILib.addText(0.011f, 0.273f, 0.14f, 0.022f, ToTimeString(allowedTime - gameplayPassedTime), 0.025f, TextAnchor.MiddleLeft, null);
		GUILibObject.tmpT.position = new Vector3(GUILibObject.tmpT.position.x, GUILibObject.tmpT.position.y, GUILib.getLayerZPos(GUIDepthLayer.textLayer));
		gameplayTimeText = GUILibObject.tmpTextMesh;
		gameplayTimeTC = gameplayTimeText.gameObject.GetComponent<TextContent>();
		gameplayTimeTC.hasShadow = true;
		gameplayTimeTC.autoLineBreak = false;
		gameplayTimeTC.Text = ToTimeString(allowedTime - gameplayPassedTime);
		gameplayTimeTC.Commit();
		if (gameplayTimeTC.shadowText != null)
		{
			gameplayTimeTC.shadowText.transform.localPosition = new Vector3(-0.011f, -0.011f, gameplayTimeTC.shadowText.transform.localPosition.z);
		}

		GUILibObject.tmpT.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;

		if (!GuildWarController.GetInstance().isGuildWar)
		{
			SetupEnemyDamagaDataArray();

			SkillInstance.getHurtDamage2Event += GetHurtEvent;
			SkillInstance.actualExitGameplayEvent += ActualExitGameplayEvent;
		}

		// The delegate is created once and kept in a static field; when gameplay exits it clears
		// instance.
		if (exitGameplayEventDelegate == null)
			exitGameplayEventDelegate = delegate(ref bool skipEnd) {
				instance = null;
			};
		SkillInstance.exitGameplayEvent += exitGameplayEventDelegate;
		
		// On resume both start times are rebased so that time spent paused does not count; for
		// example, 50 elapsed and a stamp of 1000 on resume give 950.
		UpdateControl.applicationPauseEvent += delegate(bool isPause) {
			Debug.LogWarning("Floor attribute Timed floor applicatoin pause event entered " + isPause);
			if(!isPause) {
				actualStartTime = Watchdog.GetTimeStamp() - (int)gameplayPassedTime;
				startTime =  Watchdog.GetTimeStamp() - (int)gameplayPassedTime;
			}
		};
	}

	private static VoidDelegateRefBool exitGameplayEventDelegate; 

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		// Elapsed time is stored truncated to a whole number and is the first value
		// ActivateFromRestore reads back.
		saveArray[saveArrayCounter++] = (int)gameplayPassedTime;

		if (!GuildWarController.GetInstance().isGuildWar)
			SaveEnemyDamageData(saveArray, ref saveArrayCounter);
	}

	public void UpdateBattleRoundText()
	{
		if (battleRoundText == null)
			return;

	
		string waveStr = string.Empty;

		if (Game.runtimeData.currentStage.type == Stage.Type.GAIN_SCORE_BY_MONSTER_KILL)
		{
			waveStr = (Labyrinth.protectedData.currentBattleZoneIndex < 10 ? "0" : string.Empty) + Labyrinth.protectedData.currentBattleZoneIndex.ToString();
		}
		else
		{
			waveStr = (Labyrinth.protectedData.currentBattleZoneIndex < 10 ? "0" : string.Empty) + Labyrinth.protectedData.currentBattleZoneIndex.ToString() + 
				'\'' + (Labyrinth.protectedData.totalBattleZone < 10 ? "0" : string.Empty) + Labyrinth.protectedData.totalBattleZone.ToString();
		}
		battleRoundText.changeText(waveStr);
	}
	
	public void UpdateTimer()
	{
		// Restarts the count, so on the next frame the elapsed time is about 0.
		startTime = Watchdog.GetTimeStamp();
		actualStartTime = startTime;
	}

	#region private function

	void StartTimer()
	{
		SkillInstance.enterBattleZoneEvent -= StartTimer;
		UpdateControl.myEvent += MyUpdate;
		
		// Only a fresh start records the start stamp; after a restore firstTimeStart is false, so
		// the back-dated value stays.
		if (firstTimeStart)
		{
			firstTimeStart = false;
			actualStartTime = Watchdog.GetTimeStamp();
		}
	}

	void MyUpdate()
	{
		if(blockActivate.Count > 0)
			return;
			
		// While a monster integrate or merge is in progress, the elapsed time and its display are
		// not refreshed.
		if (!RestoreGameplay.isIntegratingOrMergingMonster)
			gameplayPassedTime = Watchdog.GetTimeStamp() - actualStartTime;

		// A destroyed text object ends the per-frame updates.
		if (gameplayTimeText == null)
		{
			UpdateControl.myEvent -= MyUpdate;
			return;
		}
		
		if (!RestoreGameplay.isIntegratingOrMergingMonster)
		{
			gameplayTimeText.text = ToTimeString(allowedTime - gameplayPassedTime);
			gameplayTimeTC.Text = ToTimeString(allowedTime - gameplayPassedTime);
		}
		
		if (gameplayPassedTime >= allowedTime)
		{
			UpdateControl.myEvent -= MyUpdate;
			if (RestoreGameplay.gameState == RestoreGameplay.GameState.ON_GAME)
			{
				// Game over happens at once only outside a puzzle round and with neither block
				// flag set. Otherwise it waits for the end of a skill use, the end of a round, or
				// a merged monster followed by a round end.
				if (!Puzzle.duringPuzzleRound && !FloorAttribute.blockForceGameOver && !FloorAttribute.blockForceGameOverForCutIn)
				{
					isDeadDueToTimeover = true;
					RestoreGameplay.isDeadDueToTimeOver = 1;

					ForceGameOver(-1f);
				}
				else
				{
					SkillInstance.endUseSkillEvent += EndUseSkill_ForceGameOver;
					SkillInstance.endWholeRoundEvent += ForceGameOverWhenEndRound;
					SkillInstance.AddMergedMonsterEvent(this, MergeMonsterFunc);
				}
			}
		}
	}

	void EndUseSkill_ForceGameOver(ActiveSkill activeSkill, PlayerMonsterInstance PMI)
	{
		ForceGameOverWhenEndRound();
	}

	void MergeMonsterFunc()
	{
		SkillInstance.endWholeRoundEvent += ForceGameOverWhenEndRound;
		// The handler removes itself, so one merge sets up only one round-end wait.
		SkillInstance.RemoveMergedMonsterEvent(this, MergeMonsterFunc);
	}

	void ForceGameOverWhenEndRound()
	{
		// Both hooks are removed first, so the coroutine starts once whichever event fires.
		SkillInstance.endUseSkillEvent -= EndUseSkill_ForceGameOver;
		SkillInstance.endWholeRoundEvent -= ForceGameOverWhenEndRound;
		CoroutineControl.instance.StartCoroutine(ForceGameOverWhenEndRound2());
	}
	
	IEnumerator ForceGameOverWhenEndRound2()
	{
		// When every enemy is dead on the last wave, the coroutine waits 4 seconds plus two more
		// yields. The game state is checked again afterwards because it may have left ON_GAME by
		// then.
		if (Labyrinth.IsAllEnemyDead() && RestoreGameplay.protectedData.currentWaveIndex1 + 1 == Labyrinth.protectedData.totalBattleZone)
		{
			//last wave, waiting enemy death animation finish
			yield return new WaitForSeconds(4f);

			yield return CoroutineControl.wait0;
			yield return CoroutineControl.wait0;
		}

		if (RestoreGameplay.gameState == RestoreGameplay.GameState.ON_GAME)
		{
			isDeadDueToTimeover = true;
			RestoreGameplay.isDeadDueToTimeOver = 1;

			ForceGameOver(-1f);
		}
	}

	string ToTimeString(float seconds)
	{
		if (seconds < 0)
			seconds = 0;

		// For example, 125.7 seconds gives 2 minutes and 5 seconds, shown as "02:05"; minutes
		// above 99 show more than two digits.
		int allMinutes = (int)seconds / 60;
		int restSeconds = (int)seconds % 60;
		return (allMinutes < 10 ? '0' + allMinutes.ToString() : allMinutes.ToString()) + ':' + (restSeconds < 10 ? '0' + restSeconds.ToString() : restSeconds.ToString());
	}

	void SetupEnemyDamagaDataArray()
	{
		enemiesDamageInEachWaves = new OBDEZA.MFloatArray[Game.runtimeData.currentFloor.waves.Count];

		for (int wIdx = 0; wIdx < Game.runtimeData.currentFloor.waves.Count; wIdx++)
		{
			enemiesDamageInEachWaves[wIdx] = new OBDEZA.MFloatArray(Game.runtimeData.currentFloor.waves[wIdx].enemies.Count);
		}
	}

	void SaveEnemyDamageData(int[] saveArray, ref int saveArrayCounter)
	{
		for (int wIdx = 0; wIdx < enemiesDamageInEachWaves.Length; wIdx++)
		{
			for (int eIdx = 0; eIdx < enemiesDamageInEachWaves[wIdx].Length; eIdx++)
			{
				// Damage is rounded up to whole numbers in wave-then-enemy order, which is the
				// order RestoreEnemyDamageData reads it back.
				saveArray[saveArrayCounter++] = Mathf.CeilToInt(enemiesDamageInEachWaves[wIdx][eIdx]);
			}
		}
	}

	void RestoreEnemyDamageData(int[] saveArray, ref int saveArrayCounter)
	{
		for (int wIdx = 0; wIdx < enemiesDamageInEachWaves.Length; wIdx++)
		{
			for (int eIdx = 0; eIdx < enemiesDamageInEachWaves[wIdx].Length; eIdx++)
			{
				enemiesDamageInEachWaves[wIdx][eIdx] = (float)saveArray[saveArrayCounter++];
			}
		}
	}

	void GetHurtEvent(EnemyInstance enemyInstance, float damage, int element)
	{
		// The entry is indexed by the current wave index and the enemy's monsterIndex.
		enemiesDamageInEachWaves[RestoreGameplay.protectedData.currentWaveIndex1][enemyInstance.mData.monsterIndex] += damage;
	}

	void ActualExitGameplayEvent()
	{
		if (Game.runtimeData.currentStage.type == Stage.Type.GAIN_SCORE_BY_MONSTER_KILL)
		{
			bool hmndead = false;
			// Only score-by-kill stages report damage, and the hmndead result is not read
			// afterwards.
			SinglePlayerPVEController.getInstance().setEndGameWaveInfo(enemiesDamageInEachWaves, RestoreGameplay.protectedData.currentWaveIndex1, ref hmndead);
		}
	}

	#endregion
}
