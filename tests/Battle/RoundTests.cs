// The battle's round: logged in as the program does, a floor entered from its confirmed team, the
// finger drags a gem on the board (the puzzle's own touch input); the matches are eaten as combos, the team
// attacks, the enemies die or count down and attack, waves end; a floor won reports "floor/complete" and shows
// the reward, a team at 0 HP is offered the retry, and declining it ends the floor.
using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

public class RoundTests
{
	// monsterId|..|attribute (6th)|..|attackDuration (15th)|..|minCardHP|maxCardHP|minCardAttack|maxCardAttack|
	// minCardRecover|maxCardRecover|minEnemyHP|incEnemyHP|minEnemyAttack|incEnemyAttack|minEnemyDefense|incEnemyDefense
	internal static string Monster(int id, int attribute, int duration, int enemyHP, int enemyAttack)
	{
		return id + "|1|1|1|0|" + attribute + "|1|1|0|1|1|1|15|1|" + duration + "|0|1||100|10|50|5|10|2|0|300|900|120|360|40|120|"
			+ enemyHP + "|0|" + enemyAttack + "|0|10|0";
	}

	LocalGameServer _server;
	readonly StringWriter _logged = new StringWriter();

	// A water card (attack 120, HP 300) against the floor's waves ("floorId|monsterIds|level"), in the battle.
	void Enter(params string[] waves)
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "round-test-" + Guid.NewGuid().ToString("N")));
		Console.SetError(_logged);
		_server = LocalGameServer.Start();
		_server.SetData("monsters", Monster(1, 1, 2, 300, 60),
			Monster(201, 2, 3, 100, 60),       // fire, falls to one combo
			Monster(202, 1, 3, 100, 60),       // water
			Monster(203, 1, 1, 90000, 400),    // water, outlasts the team and hits harder than its HP
			Monster(204, 2, 3, 90000, 60),     // fire, outlasts a move
			Monster(205, 2, 1, 90000, 60));    // fire, outlasts moves and hits at each round's end
		_server.SetData("floors", "1|1|1|201|3|" + waves.Length + "||Round|99|0|0|0||||0|0|0||0|0|0|1|5||||0|0||0|0");
		_server.SetData("waves", waves);
		BattleStartTests.Login(_server);
		Floor floor = Game.database.floors[1];
		Game.SetCurrentZone(floor.stage.zoneId);
		Game.SetCurrentStage(floor.stage);
		Game.SetCurrentFloor(floor);
		Team team = new Team(1);
		team.cards[0] = Game.runtimeData.user.inventory.GetCard(1);
		Game.runtimeData.user.teams = new[] { team };
		// The card icon's prefab
		{ GameObject p = (GameObject)Resources.Load("Prefabs/CardIcon_Prefab"); Placeholders.Fill(p.AddComponent<CardIcon>(), p.transform); p.AddComponent<BoxCollider>(); }
		Game.SetCurrentTeamIndex(team.index, false);
		Labyrinth.BattleZoneEnemy.Clear();   // an earlier test's battle left in the battle's static lists
		Labyrinth.LevelPlayerMonster.Clear();
		Labyrinth.isDuringBattlePhase = false;
		Core.gamePlayDataReady = false;
		Game.EnterCurrentFloor(data => { Core.gamePlayDataReady = true; }, false, false, false);
		Core.GamePlayEnter();
		WaitForWave();
	}

	internal static void WaitForWave(int wave = 0)
	{
		for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && Game.runtimeData.currentWaveIndex < wave; ) EngineHost.Step(0.02f);
		for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && (Labyrinth.BattleZoneEnemy.Count == 0 || !Labyrinth.isDuringBattlePhase); ) EngineHost.Step(0.02f);
		EngineHost.RunFrames(60, 0.02f);
	}

	// A move that lines up three water gems in the first column: water on its two top cells and on the third row's
	// second cell, dragged left; the board around is light and dark in turns, a heart on the cell swapped, the new
	// gems dark and light in turns: nothing else matches.
	internal static void Move()
	{
		PuzzleGem[] gems = Puzzle.instance.puzzleGems;
		for (int i = 0; i < gems.Length; i++) gems[i].element = (i % Puzzle.NumOfCol + i / Puzzle.NumOfCol) % 2 == 0 ? 4 : 5;
		gems[0].element = gems[6].element = gems[13].element = Element.WATER;
		gems[12].element = Element.HEART;
		Puzzle.protectedData.fixedDropArray.Set(new[] { 4, 5 });
		Puzzle.instance.useFixedDrop = true;
		for (int i = 0; i < 300 && !DetectGUIButton.instance.enabled; i++) EngineHost.Step(0.02f);   // the board takes touches
		Drag(13, 12);
		for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && (Puzzle.duringPuzzleRound || Puzzle.duringMoveGem); ) EngineHost.Step(0.02f);
	}

	// The finger down on cell from, over the cells given, up on the last: a touch on the board's screen points.
	internal static void Drag(params int[] cells)
	{
		Camera camera = GUILibObject.guiCamera;
		for (int i = 0; i < cells.Length; i++)
		{
			Vector3 p = camera.WorldToScreenPoint(PuzzleGem.positions[cells[i]]);
			EngineHost.SetTouches(new Touch { position = p, phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved });
			EngineHost.Step(0.02f);
		}
		Vector3 last = camera.WorldToScreenPoint(PuzzleGem.positions[cells[cells.Length - 1]]);
		EngineHost.SetTouches(new Touch { position = last, phase = TouchPhase.Ended });
		EngineHost.Step(0.02f);
	}

	[Fact]
	public void FloorOfTwoWavesIsWonByMovesAndShowsTheReward()
	{
		Enter("1|201|1", "1|202|1");
		Move();
		WaitForWave(1);
		Assert.Equal(202, Labyrinth.BattleZoneEnemy.Single().mData.mData.monsterId);
		Move();
		// the reply of "floor/complete" comes over the network: waited for in real time, as a loaded machine is slow
		for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && !(ViewController.currentView != null && ViewController.currentView.viewIdentifier == ViewIndex.WORLDMAP_GAME_PLAY_RESULT); ) EngineHost.Step(0.02f);
		EngineHost.RunFrames(200, 0.02f);

		Assert.Contains("api/floor/complete", _server.Requests);
		Assert.Equal(30, Game.runtimeData.clearFloorData.data.expGain);    // 10 for each of the floor's 3 stamina
		Assert.Equal(100, Game.runtimeData.clearFloorData.data.coinGain);  // 50 for each of its 2 waves
		WorldMap_GamePlayResult_Panel_Result panel = ViewController.currentView.GetComponentInChildren<WorldMap_GamePlayResult_Panel_Result>();
		Assert.Equal("100", panel.goldGain_TC.Text);
		Done();
	}

	[Fact]
	public void TeamAtZeroHPIsOfferedTheRetryAndDecliningEndsTheFloor()
	{
		Enter("1|203|1");
		Move();
		for (int i = 0; i < 300 && !(PopUpDialog.isShowing() && PopUpDialog.instance.title == Locale.t("DIALOG_68", "@num", 0)); i++) EngineHost.Step(0.02f);

		Assert.Equal(0f, PlayerData.mCurrentHP);
		Assert.Equal(Locale.t("DIALOG_68", "@num", 0), PopUpDialog.instance.title);
		Tap(Locale.t("LABEL_CANCEL"));   // no retry
		Tap(Locale.t("LABEL_OK"));       // the floor is given up
		// the reply of "floor/fail" comes over the network: waited for in real time, as a loaded machine is slow
		for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && ViewController.currentView.viewIdentifier != ViewIndex.WORLDMAP_FLOOR; ) EngineHost.Step(0.02f);
		EngineHost.RunFrames(100, 0.02f);
		Assert.Contains("api/floor/fail", _server.Requests);
		Assert.Equal(ViewIndex.WORLDMAP_FLOOR, ViewController.currentView.viewIdentifier);
		Done();
	}

	// The rules the jobs rest on.

	[Fact]
	public void DragLiningUpThreeGemsErasesThemAsOneComboAndHurtsTheEnemy()
	{
		Enter("1|204|1");
		Move();

		Assert.Equal(1, Puzzle.protectedData.comboTextCounter);
		Assert.DoesNotContain(Element.WATER, Puzzle.instance.puzzleGems.Select(g => g.element));
		// the water card's 120 attack times the gems (3 of 3), the combo rate (1 + 0.25 for one combo), water on fire
		// (1.5), less the enemy's defence (10): 120 * 1 * 1.25 * 1.5 - 10 = 215
		Assert.Equal(90000f - 215f, Labyrinth.BattleZoneEnemy.Single().mData.mCurrentHP);
		// the hit counts in the run's figures the result sends ("au", "av")
		Assert.Equal(215f, Game.runtimeData.totalDamageToEnemy);
		Assert.Equal(1, Game.runtimeData.totalDamageCountToEnemy);
		Done();
	}

	[Fact]
	public void ElementBeatsTheOneItIsStrongAgainstAndLosesHalfToTheOther()
	{
		Enter("1|204|1");
		EnemyInstance fire = Labyrinth.BattleZoneEnemy.Single();
		Assert.Equal(140f, fire.Hurt(100f, Element.WATER));   // 100 * 1.5 - 10
		Assert.Equal(40f, fire.Hurt(100f, Element.GRASS));    // 100 / 2 - 10
		Assert.Equal(90f, fire.Hurt(100f, Element.FIRE));     // 100 - 10
		Done();
	}

	[Fact]
	public void WaveEndsWhenItsLastEnemyDiesAndTheNextComes()
	{
		Enter("1|201|1", "1|204|1");
		Labyrinth.instance.DamageAllEnemy(1000f, Element.WATER, Labyrinth.LevelPlayerMonster[0]);
		WaitForWave(1);

		Assert.Equal(1, Game.runtimeData.currentWaveIndex);
		Assert.Equal(204, Labyrinth.BattleZoneEnemy.Single().mData.mData.monsterId);
		Done();
	}

	// Passive skills and enemy attributes over a round.

	// Passive 1260 (2 gems of its member's element dropped into each column where 3 of its elements went) while the
	// team's HP is 90% or more: the round's hit leaves it at 80% as the round ends; the next round, at full HP again,
	// the column's line still brings the water card's drops.
	[Fact]
	public void ColumnDropPassiveWorksAgainAfterARoundThatEndedWithItsConditionFailed()
	{
		Enter("1|205|1");
		EraseColumnAmendDropGemPS_V4.ResetDropGemsList();
		new EraseColumnAmendDropGemPS_V4(1260, new[] { Element.WATER }, 3, true, false, new SC_HPHigherThanPercentage(0.9f, true))
			.Activate(Labyrinth.LevelPlayerMonster[0]);
		Move();
		Assert.Equal(240f, PlayerData.mCurrentHP);
		Assert.Null(EraseColumnAmendDropGemPS_V4._dropGemsList);   // the round's falling gems forgotten

		PlayerData.mCurrentHP = PlayerData.mMaxHP;
		Move();
		Assert.Equal(2, Puzzle.instance.puzzleGems.Count(g => g.element == Element.WATER));
		EraseColumnAmendDropGemPS_V4.ResetDropGemsList();
		Done();
	}

	// An enemy attack of x2 set to pass the damage cuts of active skills, on a team whose skill halves the damage:
	// the hit is the enemy's 60 x 2, not halved; the same by the older attribute of the kind.
	[Fact]
	public void EnemyAttackSetToIgnoreDamageCutsIsNotCut()
	{
		Enter("1|205|1");
		EnemyInstance enemy = Labyrinth.BattleZoneEnemy.Single();
		IncreaseAttackBasedOnSC attribute = new IncreaseAttackBasedOnSC(new GenericFloatInterface(() => 2f), false, true);
		attribute.Activate(enemy);
		new SO_PlayerDamageTakenRate(0.5f).Activate(null, Labyrinth.LevelPlayerMonster[0]);
		Move();
		Assert.Equal(300f - 120f, PlayerData.mCurrentHP);

		attribute.DeActivate();
		new IncreaseAttackEA(new GenericFloatInterface(() => 2f), false, true).Activate(enemy);
		Move();
		Assert.Equal(300f - 240f, PlayerData.mCurrentHP);
		Done();
	}

	// An enemy that hides gems as it dies (its trait ends with it), then the next wave's enemy hiding gems at once: when
	// that one's trait ends, no hide effect is left, and the board shows again.
	[Fact]
	public void GemsShowAgainWhenTheLastHideEffectEndsAfterOneThatHidAsItsEnemyDied()
	{
		Enter("1|201|1", "1|204|1");
		new PreEmptiveHideGemEA(15, isDieActive: true).Activate(Labyrinth.BattleZoneEnemy.Single());
		Labyrinth.instance.DamageAllEnemy(1000f, Element.WATER, Labyrinth.LevelPlayerMonster[0]);
		WaitForWave(1);
		PreEmptiveHideGemEA hide = new PreEmptiveHideGemEA(11, immidiateActive: true);
		hide.Activate(Labyrinth.BattleZoneEnemy.Single());
		Assert.Contains(Puzzle.instance.puzzleGems, g => g.IsAppearanceHided());
		hide.DeActivate();
		Assert.DoesNotContain(Puzzle.instance.puzzleGems, g => g.IsAppearanceHided());
		Done();
	}

	// Skill "random control" switched on with a sure chance (1): the next wave's enemy has its attack put off.
	[Fact]
	public void SureRandomControlPutsOffTheNextWavesEnemy()
	{
		Enter("1|201|1", "1|204|1");
		if (ActiveSkillControl.instance == null) new GameObject("ActiveSkillControl").AddComponent<ActiveSkillControl>();   // the scene's runner of skill steps
		RandomControl_OnOff skill = new RandomControl_OnOff(0, 1f, 2);
		skill.ForceActivateToOn(Labyrinth.LevelPlayerMonster[0]);
		Labyrinth.instance.DamageAllEnemy(1000f, Element.WATER, Labyrinth.LevelPlayerMonster[0]);
		WaitForWave(1);
		EnemyInstance enemy = Labyrinth.BattleZoneEnemy.Single();
		Assert.Contains(enemy.myStatus.Take(enemy.myStatusCounter), s => s is DelayEnemyAttackRoundStatus);
		Assert.Equal(3 + 2, enemy.mData.mReadyRound);   // its count-down of 3, put off by 2
		skill.ForceActivateToOff();
		Done();
	}

	static void Tap(string label)
	{
		PopUpDialog.instance.GetComponentsInChildren<SingleButton>().First(b => b.title_TM.text == label).Tap();
		EngineHost.RunFrames(30, 0.02f);
	}

	void Done()
	{
		Console.SetError(new StreamWriter(Console.OpenStandardError()) { AutoFlush = true });
		_server.Dispose();
		Assert.False(_logged.ToString().Contains("Exception"), _logged.ToString());
	}
}
