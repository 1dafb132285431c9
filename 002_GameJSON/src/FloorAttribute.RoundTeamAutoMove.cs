/*
 * Four floor attributes a floor turns on for a battle, each hooking SkillInstance events when
 * activated and storing state in the battle save. LimitedRoundFA counts down rounds in which gems
 * moved, flashes its counter red at 3 or fewer, adds rounds at the end of a battle zone, and at
 * zero applies an effect of -1000000000 to the player unless the floor is cleared.
 * ChangeTeamMemberFA shows a button after a round with a move that opens a chain of dialogs:
 * choose a team member, choose a replacement, confirm. AutoMoveGem shows a hint arrow through an
 * AutoMoveGemController, after an idle delay or on a touch, and removes it on most board and round
 * events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LimitedRoundFA : FloorAttribute
{
	private JText _movedGemTimeLeft_JText;

	private JText _rd_JText;

	/// <summary>
	/// Backing store for _movedGemTimeLeft; it is read and written only through that property.
	/// </summary>
	private OBDEZA.MIntParam  __movedGemTimeLeft = new OBDEZA.MIntParam();

	private OBDEZA.MIntParam  __addTimeLeft = new OBDEZA.MIntParam();

	/// <summary>
	/// Setting this also copies the value into moveGemTimeLeft when it is zero or more, so a
	/// negative count is stored here while moveGemTimeLeft keeps its last non-negative value.
	/// </summary>
	private int _movedGemTimeLeft
	{
		get
		{
			return __movedGemTimeLeft.Value;
		}
		set
		{
			__movedGemTimeLeft.Value = value;
			if (value >= 0)
			{
				moveGemTimeLeft = value;
			}
		}
	}

	private int _addTimeLeft
	{
		get
		{
			return __addTimeLeft.Value;
		}
		set
		{
			__addTimeLeft.Value = value;
		}
	}

	/// <summary>
	/// Set once UpdateRoundDisplay has been added to UpdateControl.myEvent; every place that adds
	/// the handler checks it first, so the handler is not added twice.
	/// </summary>
	private bool addedFlashTextEvent = false;

	/// <summary>
	/// maxMoveGemTime is the starting round count; addTimeLeft is the number of rounds added at
	/// each battle zone end, and 0 turns off both the adding and the enemy check in
	/// EndWholeRoundFunc.
	/// </summary>
	public LimitedRoundFA(int maxMoveGemTime, int addTimeLeft)
	{
		_movedGemTimeLeft = maxMoveGemTime;
		_addTimeLeft = addTimeLeft;
	}

	public override void Activate()
	{
		ActualActivate();
	}

	/// <summary>
	/// Shared by Activate and ActivateFromRestore, so the texts are built and the three events
	/// hooked once per activation, on either path.
	/// </summary>
	private void ActualActivate()
	{
		// The layer is set directly rather than through startGUILayer, so the endGUILayer below
		// restores whatever the layer stack holds, or 0 when it is empty.
		GUILibObject.currentGUILayer = -1;
		GUILib.addJText(0.011f, 0.273f, 0.14f, 0.022f, "RD", 0.025f, TextAnchor.MiddleLeft);
		_rd_JText = GUILibObject.tmpJText;
		_rd_JText.myR.sharedMaterial = MaterialLib.gamePlayMat;
		_rd_JText.myT.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
		GUILib.addJText(0.08f, 0.273f, 0.14f, 0.022f, _movedGemTimeLeft.ToString(), 0.025f, TextAnchor.MiddleLeft);
		_movedGemTimeLeft_JText = GUILibObject.tmpJText;
		_movedGemTimeLeft_JText.myR.sharedMaterial = MaterialLib.gamePlayMat;
		_movedGemTimeLeft_JText.myT.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
		GUILib.endGUILayer();
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		SkillInstance.endBattleZoneEvent += AddRoundFunc;
		SkillInstance.retrySuccessEvent += RetrySuccessFunc;
		// Uses the same condition under which AddRoundFunc starts AddTurnEffectProcess, which
		// draws through valueDisplayInstance.
		if (_addTimeLeft != 0)
		{
			ValueDisplayInit();
		}
	}

	/// <summary>
	/// Writes one int; ActivateFromRestore reads exactly one, so the two must stay in step with the
	/// other attributes' save order.
	/// </summary>
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = _movedGemTimeLeft;
	}

	public override void ActivateFromRestore(int[] saveArray, ref int saveArrayCounter)
	{
		_movedGemTimeLeft = saveArray[saveArrayCounter++];
		ActualActivate();
		// The shader swap and the update handler are not saved, so a restored count of 3 or fewer
		// starts the flashing again.
		if (_movedGemTimeLeft <= 3 && !addedFlashTextEvent)
		{
			addedFlashTextEvent = true;
			_rd_JText.myR.material.shader = ShaderLib.normalShader;
			_movedGemTimeLeft_JText.myR.material.shader = ShaderLib.normalShader;
			UpdateControl.myEvent += UpdateRoundDisplay;
		}
		// A restore with no rounds left ends the game when gameState is neither 3 nor 1 and
		// enemies remain in the zone or a later battle zone follows (currentWaveIndex1 + 1 below
		// totalBattleZone).
		if (_movedGemTimeLeft <= 0 && RestoreGameplay.gameState != 3 && RestoreGameplay.gameState != 1 && (RestoreGameplay.tmpEnemyInfo.Length > 0 || RestoreGameplay.protectedData.currentWaveIndex1 + 1 < Labyrinth.protectedData.totalBattleZone))
		{
			ForceGameOver();
		}
	}

	private void EndWholeRoundFunc()
	{
		// Only rounds in which gems were moved, or reduceEnemyRound is set, use up a round.
		if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound)
		{
			_movedGemTimeLeft--;
			_movedGemTimeLeft_JText.text = _movedGemTimeLeft.ToString();
			// Flashing starts exactly when the count reaches 3; for example 4 becomes 3, the
			// shader is swapped, the handler added, and the method returns at the next check.
			if (_movedGemTimeLeft == 3 && !addedFlashTextEvent)
			{
				addedFlashTextEvent = true;
				_rd_JText.myR.material.shader = ShaderLib.normalShader;
				_movedGemTimeLeft_JText.myR.material.shader = ShaderLib.normalShader;
				UpdateControl.myEvent += UpdateRoundDisplay;
			}
			if (_movedGemTimeLeft > 0)
			{
				return;
			}
			// With adds turned on, the penalty is skipped for this round as soon as any enemy in
			// the zone is down: HP at 0, no evolution this update and no extra HP bars.
			if (_addTimeLeft != 0)
			{
				for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
				{
					if (!(0f < Labyrinth.BattleZoneEnemy[i].mData.mCurrentHP || EnemyInstance.haveEvolveThisUpdate || (Labyrinth.BattleZoneEnemy[i].additionalHPBar != null && 0 < Labyrinth.BattleZoneEnemy[i].additionalHPBar.Length)))
					{
						return;
					}
				}
			}
			// The count has run out, so the flash stops and both texts go back to white before the
			// penalty check.
			_rd_JText.myR.material.color = Color.white;
			_movedGemTimeLeft_JText.myR.material.color = Color.white;
			UpdateControl.myEvent -= UpdateRoundDisplay;
			// The floor counts as cleared only when every enemy is down and currentBattleZoneIndex
			// has reached totalBattleZone; anything else applies the effect.
			bool floorCleared = true;
			for (int j = 0; j < Labyrinth.BattleZoneEnemy.Count; j++)
			{
				if (0f < Labyrinth.BattleZoneEnemy[j].mData.mCurrentHP || EnemyInstance.haveEvolveThisUpdate || (Labyrinth.BattleZoneEnemy[j].additionalHPBar != null && 0 < Labyrinth.BattleZoneEnemy[j].additionalHPBar.Length))
				{
					floorCleared = false;
				}
			}
			if (Labyrinth.protectedData.currentBattleZoneIndex < Labyrinth.protectedData.totalBattleZone)
			{
				floorCleared = false;
			}
			if (!floorCleared)
			{
				Labyrinth.instance.ApplyEffectToPlayer(-1000000000f, false);
			}
		}
	}

	private void RetrySuccessFunc()
	{
		// Acts only after the rounds have run out.
		if (_movedGemTimeLeft > 0)
		{
			return;
		}
		_movedGemTimeLeft = 2;
		_addTimeLeft = 2;
		_movedGemTimeLeft_JText.text = _movedGemTimeLeft.ToString();
		if (_movedGemTimeLeft == 3 && !addedFlashTextEvent)
		{
			addedFlashTextEvent = true;
			_rd_JText.myR.material.shader = ShaderLib.normalShader;
			_movedGemTimeLeft_JText.myR.material.shader = ShaderLib.normalShader;
			UpdateControl.myEvent += UpdateRoundDisplay;
		}
		// Saves at once so a restore reads the new count of 2 instead of the spent one.
		RestoreGameplay.SaveGame(false);
	}

	private void AddRoundFunc(ref bool isSkip)
	{
		// Skipped zones get nothing, and neither does the last displayed wave. The count rises at
		// once; the text follows after the effect, for example 2 left plus 3 gives 5, shown 0.8 s
		// later with the flash stopped because 5 is above 3.
		if (!isSkip && _addTimeLeft != 0 && Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] < Labyrinth.instance.displayTotalWave)
		{
			_movedGemTimeLeft += _addTimeLeft;
			CoroutineControl.instance.StartCoroutine(AddTurnEffectProcess());
		}
	}

	// Round增加效果 协程
	private IEnumerator AddTurnEffectProcess()
	{

		// Shows the added rounds as "+N" at the counter's position for 0.8 s before the new number
		// is written.
		valueDisplayInstance.Display("Add_rd", "+" + _addTimeLeft, _movedGemTimeLeft_JText.myT.position);
		yield return new WaitForSeconds(0.8f);
		_movedGemTimeLeft_JText.text = _movedGemTimeLeft.ToString();
		if (_movedGemTimeLeft <= 3 && !addedFlashTextEvent)
		{
			addedFlashTextEvent = true;
			_rd_JText.myR.material.shader = ShaderLib.normalShader;
			_movedGemTimeLeft_JText.myR.material.shader = ShaderLib.normalShader;
			UpdateControl.myEvent += UpdateRoundDisplay;
		}
		else if (_movedGemTimeLeft > 3 && addedFlashTextEvent)
		{
			_rd_JText.myR.material.color = Color.white;
			_movedGemTimeLeft_JText.myR.material.color = Color.white;
			UpdateControl.myEvent -= UpdateRoundDisplay;
		}
		valueDisplayInstance.UnDisplay();

	}

	private void UpdateRoundDisplay()
	{
		// Pulses between red and white with a speed set by 4 - count: 1 at 3 rounds left, 3 at 1
		// round left, so the flash quickens as rounds run out.
		Color color = Color.Lerp(Color.red, Color.white, Mathf.Abs(Mathf.Sin(Labyrinth.flashFactor * 3.14f * (4 - _movedGemTimeLeft))));
		if (_rd_JText != null)
		{
			_rd_JText.myR.material.color = color;
		}
		if (_movedGemTimeLeft_JText != null)
		{
			_movedGemTimeLeft_JText.myR.material.color = color;
		}
	}
}
/// <summary>
/// Saves no ints, so its restore reads none and the save array counter is not moved.
/// </summary>
public class EnemyNotDisappearWhenDeadFA : FloorAttribute
{
	public EnemyNotDisappearWhenDeadFA(int args)
	{
	}

	public override void Activate()
	{
		ActualActivate();
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
	}

	public override void ActivateFromRestore(int[] saveArray, ref int saveArrayCounter)
	{
		ActualActivate();
	}

	private void ActualActivate()
	{
	}
}

/// <summary>
/// round counts rounds with a gem move since activation or the last change; the save holds it so a
/// restored battle keeps the button timing.
/// </summary>
public class ChangeTeamMemberFA : FloorAttribute
{
	private int round;

	private Transform buttonT;

	private Transform selectedIndexHintT;

	private int sourceIconID;

	private int targetIconID;

	/// <summary>
	/// With 1, the button shows after the first round with a gem move.
	/// </summary>
	private int canActiveRound = 1;

	public ChangeTeamMemberFA(int args)
	{
	}

	public override void Activate()
	{
		round = 0;
		ActualActivate();
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = round;
	}

	public override void ActivateFromRestore(int[] saveArray, ref int saveArrayCounter)
	{
		round = saveArray[saveArrayCounter++];
		ActualActivate();
	}

	private void ActualActivate()
	{
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		GUILib.startGUILayer(-1);
		// The button uses the puzzle board's texture and starts hidden until EndWholeRoundFunc
		// shows it.
		buttonT = GUILib.addButton(0.86f, 0.265f, 0.14f, 0.1f, Puzzle.boardT_Renderer.sharedMaterial.mainTexture, ChangeMemberButtonClicked, null, null);
		GUILib.endGUILayer();
		buttonT.gameObject.SetActive(value: false);
	}

	private void EndWholeRoundFunc()
	{
		if (Puzzle.protectedData.haveMoved)
		{
			round++;
			if (round >= canActiveRound)
			{
				DisplayCanChangeMemberButton();
			}
		}
	}

	private bool _HaveThisCardIDInCurrentTeam(int cardID)
	{
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			if (Labyrinth.LevelPlayerMonster[i].mData.mData.cardId == cardID)
			{
				return true;
			}
		}
		return false;
	}

	private void DisplayCanChangeMemberButton()
	{
		buttonT.gameObject.SetActive(value: true);
	}

	private void UnDisplayCanChangeMemberButton()
	{
		buttonT.gameObject.SetActive(value: false);
	}

	private void ChangeMemberButtonClicked(Transform t)
	{
		// Needs at least two members; icons are made only for members 1 to Count-2, so for 6
		// members the icons are members 1 to 4 at iconT[0] to iconT[3], and for 2 members the list
		// is empty.
		if (Labyrinth.LevelPlayerMonster.Count < 2)
		{
			return;
		}
		GUILibObject.DisableGUIButton();
		Transform[] iconT = new Transform[Labyrinth.LevelPlayerMonster.Count - 2];
		for (int i = 1; i < Labyrinth.LevelPlayerMonster.Count - 1; i++)
		{
			iconT[i - 1] = PlayerMonsterInstance.CreateGameplayMonsterIcon(Labyrinth.LevelPlayerMonster[i].mData.mData);
			iconT[i - 1].localScale *= 130f;
			// Each tap handler keeps its own copy of the index; the for loop variable is shared by
			// all closures and would end at its last value.
			int tmpIndex = i;
			iconT[i - 1].gameObject.AddComponent<Button>().onTap = delegate
			{
				sourceIconID = tmpIndex;
				// The hint is made on the first tap: two copies of one prefab, the second rotated
				// 90 degrees and placed 100.5 below the first, all at scale 0.45.
				if (selectedIndexHintT == null)
				{
					selectedIndexHintT = ResourcesManager.PrefabLoader.Load<iMonoBehaviour>(ResourcesManager.PrefabLoader.ID.GuildMission_SubmitCardExpTips_Prefab).transform;
					iMonoBehaviour rotatedTip = ResourcesManager.PrefabLoader.Load<iMonoBehaviour>(ResourcesManager.PrefabLoader.ID.GuildMission_SubmitCardExpTips_Prefab);
					rotatedTip.transform.parent = selectedIndexHintT;
					rotatedTip.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
					rotatedTip.transform.localPosition = new Vector3(0f, -100.5f, 0f);
					selectedIndexHintT.localScale = new Vector3(0.45f, 0.45f, 0.45f);
					PopUpDialog.ModifyButton(0, isEnable: false);
				}
				selectedIndexHintT.position = iconT[tmpIndex - 1].position + new Vector3(-22.4f, 23f, 0f);
			};
			iconT[i - 1].gameObject.AddComponent<BoxCollider>();
		}
		SubDialogObject.AddText("sdkjfhskdf hlkjsdfh lksafkladh kshadf klshfkjshfklshf kjlsdhfksf kd", 1.4f, 1.1f, -1);
		SubDialogObject.AddYSpace(17f);
		SubDialogObject.AddGO(iconT, 7f);
		SubDialogObject.AddYSpace(11f);
		DialogBuilder dialogBuilder = new DialogBuilder();
		dialogBuilder.AddLinearSubView_V(SubDialogObject.GetResultAndClear(autoSetContentSizeFitter: true).gameObject, null, false, true, true, null, false);
		dialogBuilder.AddButton(Locale.t("LABEL_OK"), ChangeMemberSelected, matchParentSize: false, leftAlign: true, 500f, isLoadEmpty: false, 0, autoCancel: true, autoDestroy: false);
		dialogBuilder.AddButton(Locale.t("LABEL_CANCEL"), CancelChangeMemberSelected, matchParentSize: false, leftAlign: true, 500f);
		dialogBuilder.Show();
		// isEnable is the blocked state: OK waits until a member is tapped
		PopUpDialog.ModifyButton(0, isEnable: true);
	}

	/// <summary>
	/// Moves the hint far off screen so it can be reused, then lists the monsterId of every card in
	/// all of the user's teams whose cardId is not in the current team; a card in two teams is
	/// listed twice.
	/// </summary>
	private void ChangeMemberSelected()
	{
		selectedIndexHintT.position = new Vector3(0f, 10000f, 0f);
		List<int> monsterIds = new List<int>();
		monsterIds.Capacity = 100;
		for (int i = 0; i < Game.runtimeData.user.teams.Length; i++)
		{
			Card[] teamCards = Game.runtimeData.user.teams[i].cards.Values.ToArray();
			for (int j = 0; j < teamCards.Length; j++)
			{
				if (teamCards[j] != null && !_HaveThisCardIDInCurrentTeam(teamCards[j].cardId))
				{
					monsterIds.Add(teamCards[j].monsterId);
				}
			}
		}
		Transform[] iconT = new Transform[monsterIds.Count];
		for (int k = 0; k < monsterIds.Count; k++)
		{
			iconT[k] = PlayerMonsterInstance.CreateGameplayMonsterIcon(new Card(monsterIds[k], 1, 1, 0, 0, 0, 0, isLocked: false, 0));
			iconT[k].localScale *= 130f;
			int tmpIndex = k;
			iconT[k].gameObject.AddComponent<Button>().onTap = delegate
			{
				// targetIconID is an index into monsterIds, not a monster id.
				targetIconID = tmpIndex;
				selectedIndexHintT.position = iconT[tmpIndex].position + new Vector3(-22.4f, 23f, 0f);
				PopUpDialog.ModifyButton(0, isEnable: false);
			};
			iconT[k].gameObject.AddComponent<BoxCollider>();
		}
		SubDialogObject.AddText("sdkjfhskdf hlkjsdfh lksafkladh kshadf klshfkjshfklshf kjlsdhfksf kd", 1.4f, 1.1f, -1);
		SubDialogObject.AddYSpace(17f);
		SubDialogObject.AddGO(iconT, 7f, 5);
		SubDialogObject.AddYSpace(11f);
		DialogBuilder dialogBuilder = new DialogBuilder();
		dialogBuilder.AddLinearSubView_V(SubDialogObject.GetResultAndClear(autoSetContentSizeFitter: true).gameObject, null, false, true, true, null, false);
		dialogBuilder.AddButton(Locale.t("LABEL_OK"), ConfirmChangeMember, matchParentSize: false, leftAlign: true, 500f, isLoadEmpty: false, 0, autoCancel: true, autoDestroy: false);
		dialogBuilder.AddButton(Locale.t("LABEL_CANCEL"), CancelChangeMemberSelected, matchParentSize: false, leftAlign: true, 500f);
		dialogBuilder.Show();
	}

	/// <summary>
	/// Unity's null check treats a destroyed object as null, so after a cancel the next member tap
	/// makes a new hint.
	/// </summary>
	private void CancelChangeMemberSelected()
	{
		GUILibObject.EnableGUIButton();
		if (selectedIndexHintT != null)
		{
			UnityEngine.Object.Destroy(selectedIndexHintT.gameObject);
		}
	}

	/// <summary>
	/// Removes the hint and opens the last dialog; its OK runs ChangeMember and its cancel goes
	/// back through CancelChangeMemberSelected.
	/// </summary>
	private void ConfirmChangeMember()
	{
		UnityEngine.Object.Destroy(selectedIndexHintT.gameObject);
		DialogBuilder dialogBuilder = new DialogBuilder();
		dialogBuilder.SetTitle(Locale.t(""));
		dialogBuilder.AddButton(Locale.t("LABEL_OK"), ChangeMember, matchParentSize: false, leftAlign: true, 500f, isLoadEmpty: false, 0, autoCancel: false, autoDestroy: false);
		dialogBuilder.AddButton(Locale.t("LABEL_CANCEL"), CancelChangeMemberSelected, matchParentSize: false, leftAlign: true, 500f);
		dialogBuilder.Show();
	}

	private void ChangeMember()
	{
		GUILibObject.EnableGUIButton();
		// Starting the count again hides the button until the next round with a gem move.
		round = 0;
		UnDisplayCanChangeMemberButton();
	}
}

public class AutoMoveGem : FloorAttribute
{
	private bool isHintArrowOn;

	private AutoMoveGemController genPath;

	private readonly float _timeBeforeDisplayHint;

	private readonly bool _displayWhenTouched;

	private readonly bool _displayWhenTimePassed;

	/// <summary>
	/// Set by a finger down and cleared by a round with gem moves; while set, MyUpdate and the
	/// delayed hint leave the board alone.
	/// </summary>
	private bool blockAutoDisplay;

	private EmptyScript coroutineInstance;

	private bool coroutineStarted;

	/// <summary>
	/// lastX of -1 means no hint is on show; fingerDownFunc rebuilds only when the touched cell
	/// differs from the last one.
	/// </summary>
	private int lastX = -1;

	private int lastY = -1;

	public AutoMoveGem(bool displayWhenTouched, bool displayWhenTimePassed, float timeBeforeDisplayHint)
	{
		_timeBeforeDisplayHint = timeBeforeDisplayHint;
		_displayWhenTouched = displayWhenTouched;
		_displayWhenTimePassed = displayWhenTimePassed;
	}

	public override void Activate()
	{
		ActualActivate();
	}

	public override void ActivateFromRestore(int[] saveArray, ref int saveArrayCounter)
	{
		ActualActivate();
	}

	/// <summary>
	/// Nothing is saved, so both activation paths build a new controller and take the tips setting
	/// fresh from the config.
	/// </summary>
	public void ActualActivate()
	{
		genPath = new GameObject().AddComponent<AutoMoveGemController>();
		genPath.Init();
		isHintArrowOn = Game.Config.puzzleTipsOn;
		// Removing before adding keeps a single subscription when the attribute is activated
		// again.
		Game.Config.onGameConfigChanged -= ShowArrowSettingChanged;
		Game.Config.onGameConfigChanged += ShowArrowSettingChanged;
		SkillInstance.startMoveGemEvent += StartMoveGemFun;
		SkillInstance.startProcessPlayerRoundEvent += DestroyArrow;
		SkillInstance.endBattleZoneEvent += DestroyArrow;
		SkillInstance.eventCalledBeforeNewGemMoveDown += DestroyArrow;
		SkillInstance.eatComboEvent += DestroyArrow;
		SkillInstance.gameOverEvent += DestroyArrow;
		SkillInstance.exitGameplayEvent += ExitGameplayFunc;
		SkillInstance.changePuzzleGemEvent += ChangePuzzleGemFunc;
		if (_displayWhenTouched)
		{
			SkillInstance.fingerDownEvent += fingerDownFunc;
		}
		if (_displayWhenTimePassed)
		{
			// The coroutine host, MyUpdate and the round and zone hooks exist only for time-based
			// display; the methods that use coroutineInstance without a null check are reached
			// only through these hooks.
			coroutineInstance = new GameObject().AddComponent<EmptyScript>();
			coroutineInstance.transform.parent = RestoreGameplay.gameObjectDestoryEachGameT;
			SkillInstance.enterBattleZoneEvent += EnterBattleZoneFunc;
			SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
			UpdateControl.myEvent += this.MyUpdate;
		}
	}

	private void ShowArrowSettingChanged()
	{
		bool puzzleTipsOn;
		// A change of the tips setting is applied when control returns to gameplay; removing
		// before adding keeps one pending handler however often the setting changes.
		if (isHintArrowOn != (puzzleTipsOn = Game.Config.puzzleTipsOn))
		{
			isHintArrowOn = puzzleTipsOn;
			SkillInstance.returnControlToGameplayEvent -= new VoidDelegate(ReturnControlToGameplayFunc);
			SkillInstance.returnControlToGameplayEvent += new VoidDelegate(ReturnControlToGameplayFunc);
		}
	}

	private void ReturnControlToGameplayFunc()
	{
		// Unsubscribes itself so it runs once per setting change; with tips on it schedules a hint
		// through EndWholeRoundFunc, otherwise it removes the arrow.
		SkillInstance.returnControlToGameplayEvent -= new VoidDelegate(ReturnControlToGameplayFunc);
		if (isHintArrowOn)
		{
			EndWholeRoundFunc();
		}
		else
		{
			DestroyArrow();
		}
	}

	public void ExitGameplayFunc(ref bool skipEnd)
	{
		UpdateControl.myEvent -= this.MyUpdate;
		Game.Config.onGameConfigChanged -= ShowArrowSettingChanged;
		if (coroutineInstance != null)
		{
			UnityEngine.Object.Destroy(coroutineInstance.gameObject);
		}
		genPath.DestroyAll();
		for (int i = 0; i < Puzzle.numOfPuzzleGem; i++)
		{
			Puzzle.instance.puzzleGems[i].myR.sharedMaterial = MaterialLib.puzzleMat;
		}
	}

	public void DestroyArrow()
	{
		// Resetting lastX lets the next touch on any cell, the same one included, build a hint
		// again.
		lastX = -1;
		genPath.DestroyArrow();
		for (int i = 0; i < Puzzle.numOfPuzzleGem; i++)
		{
			Puzzle.instance.puzzleGems[i].myR.sharedMaterial = MaterialLib.puzzleMat;
		}
	}

	/// <summary>
	/// These overloads fit the event signatures and ignore their arguments.
	/// </summary>
	protected void DestroyArrow(int a, int b, int c, Vector3 pos, PuzzleGem[] g, ref float percent, ref float additonalPercentToMagnitude)
	{
		DestroyArrow();
	}

	protected void DestroyArrow(ref bool a)
	{
		DestroyArrow();
	}

	protected void StartMoveGemFun()
	{
		genPath.UnFlash();
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
	}

	private void ChangePuzzleGemFunc(PuzzleGem gem, int type)
	{
		DestroyArrow();
		if (coroutineInstance != null)
		{
			// A board change removes the arrow and, with time-based display on, waits again before
			// the next hint.
			coroutineInstance.StartCoroutine(EndWholeRoundFunc2());
		}
	}

	private void EndCoroutine(ref bool s)
	{
		EndCoroutine();
	}

	private void EndCoroutine()
	{
		coroutineInstance.StopAllCoroutines();
		coroutineStarted = false;
	}

	/// <summary>
	/// While a delayed hint is pending and not blocked, a touch, the end of the battle phase or
	/// disabled GUI buttons (counter below 0) cancel the wait, except during reduceEnemyRound; in
	/// battle outside a puzzle round the wait starts over, so each touch pushes the hint back.
	/// </summary>
	private void MyUpdate()
	{
		if (coroutineStarted && !blockAutoDisplay && (Input.touchCount > 0 || !Labyrinth.isDuringBattlePhase || GUILibObject._enableGUIButtonCounter < 0) && !RestoreGameplay.reduceEnemyRound)
		{
			EndCoroutine();
			if (!Puzzle.duringPuzzleRound && Labyrinth.isDuringBattlePhase)
			{
				coroutineInstance.StartCoroutine(EndWholeRoundFunc2());
			}
		}
	}

	public void EnterBattleZoneFunc()
	{
		EndCoroutine();
		coroutineInstance.StartCoroutine(EndWholeRoundFunc2());
	}

	public void EndWholeRoundFunc()
	{
		if (Puzzle.protectedData.haveMoved)
		{
			blockAutoDisplay = false;
		}
		// A new wait starts only when no path is on show.
		if (!genPath.havePath && coroutineInstance != null)
		{
			EndCoroutine();
			coroutineInstance.StartCoroutine(EndWholeRoundFunc2());
		}
	}

	private IEnumerator EndWholeRoundFunc2()
	{
		if (Puzzle.duringPuzzleRound || !Labyrinth.isDuringBattlePhase)
		{
			yield break;
		}
		// Boards with more than 5 rows get no hint, here and in fingerDownFunc.
		if (Puzzle.vertLineCount > 5)
		{
			yield break;
		}
		coroutineStarted = true;
		yield return new WaitForSeconds(_timeBeforeDisplayHint);
		if (!Puzzle.duringPuzzleRound && Labyrinth.isDuringBattlePhase && !blockAutoDisplay && !genPath.havePath)
		{
			// Random.Range with ints leaves out the top value, so the column is 0 to 5 and the row
			// 0 to vertLineCount - 1.
			lastX = UnityEngine.Random.Range(0, 6);
			lastY = UnityEngine.Random.Range(0, Puzzle.vertLineCount);
			genPath.DestroyArrow();
			if (isHintArrowOn)
			{
				genPath.CreateHint(lastX, lastY);
			}
			coroutineStarted = false;
		}
	}

	public void fingerDownFunc(int x, int y)
	{
		blockAutoDisplay = true;
		if (x != lastX || y != lastY)
		{
			// No hint while gems can be moved freely within the time, or on boards taller than 5
			// rows.
			if (!Puzzle.protectedData.isFreeToMoveWithinTime && Puzzle.vertLineCount <= 5)
			{
				lastX = x;
				lastY = y;
				genPath.DestroyArrow();
				if (isHintArrowOn)
				{
					genPath.CreateHint(x, y);
				}
			}
		}
	}
}
