// A battle resumed after a restart: a floor of two waves entered as the program does (BattleStartTests'
// path), wave 1 won by a move, a move in wave 2, the program closed; the next start on the same preferences (a fresh
// Game, the boot) restores the cache, loads the gameplay scene and stands in wave 2 with the enemies' HP, the team's
// HP and the board as they were; a move then wins the floor ("floor/complete") and shows the reward; the floor entered
// again begins at its first wave.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

public class RestoreTests
{
	[Fact]
	public void BattleStoppedAfterAMoveGoesOnAfterARestart()
	{
		string prefs = Path.Combine(Path.GetTempPath(), "restore-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", prefs);
		TextWriter stderr = Console.Error;
		StringWriter logged = new StringWriter();
		Console.SetError(logged);
		using (LocalGameServer server = LocalGameServer.Start())
		{
			// the water card and the helper's (the data set's helpers line) against a fire enemy that falls to one move,
			// then one that outlasts a move (600 - 2 x 215 HP)
			server.SetData("monsters", RoundTests.Monster(1, 1, 2, 300, 60), RoundTests.Monster(201, 2, 3, 100, 60), RoundTests.Monster(205, 2, 3, 600, 60));
			server.SetData("floors", "1|1|1|201|3|2||Restore|99|0|0|0||||0|0|0||0|0|0|1|5||||0|0||0|0");
			server.SetData("waves", "1|201|1", "1|205|1");
			string wave, teamHP, enemies, board;
			try
			{
				Restart(false);
				BattleStartTests.Login(server);
				// stage 1's floor 1 chosen, the first helper the server offers (the helper selection's steps), the floor
				// entered with the user's first team (the play-confirm view's)
				Floor floor = Game.database.floors[1];
				Game.SetCurrentZone(floor.stage.zoneId);
				Game.SetCurrentStage(floor.stage);
				Game.SetCurrentFloor(floor);
				bool chosen = false;
				Game.GetHelperList(floor.floorId, helpers => { Game.SetCurrentSelectedHelper(helpers[0]); chosen = true; }, null);
				Until(() => chosen);
				Game.SetCurrentTeamIndex(1, false);
				Core.gamePlayDataReady = false;
				Game.EnterCurrentFloor(data => { Core.gamePlayDataReady = true; }, false, false, false);
				Core.GamePlayEnter();
				Until(() => Core.gamePlayDataReady);
				RoundTests.WaitForWave(0);
				RoundTests.Move();   // wave 1 won
				RoundTests.WaitForWave(1);
				RoundTests.Move();   // the wave 2 enemy hurt
				Program.Run(60, _ => { });
				wave = ": wave " + (Game.runtimeData.currentWaveIndex + 1) + "/2: ";
				teamHP = "team HP " + Labyrinth.playerHP_JText.text + " (";
				enemies = string.Join(", ", Labyrinth.BattleZoneEnemy.Select(e => "monster " + e.mData.mData.monsterId + " HP " + e.mData.mCurrentHP + "/" + e.mData.mMaxHP));
				board = string.Join(" ", Puzzle.instance.puzzleGems.Select(g => g.element + "." + g.gemLv));   // as the host prints it
				Application.Quit();
			}
			finally { Console.SetError(stderr); }
			Assert.True(!logged.ToString().Contains("Exception"), logged.ToString());
			Assert.Equal(": wave 2/2: ", wave);
			Assert.Equal("monster 205 HP 170/600", enemies);
			Assert.Equal("team HP 600/600 (", teamHP);   // the card and the helper's

			// the next start on the same preferences: the program's state as at launch, the boot
			Restart(false);
			List<string> printed = new List<string>();
			Console.SetError(logged);
			try
			{
				Program.Boot();
				Program.Run(300, printed.Add);
				string waveLine = printed.FirstOrDefault(line => line.Contains(": wave "));
				Assert.True(waveLine != null, string.Join("\n", printed));
				Assert.Contains(wave + teamHP, waveLine);
				Assert.Contains("; enemies " + enemies + ";", System.Text.RegularExpressions.Regex.Replace(waveLine, " count-down \\d+", ""));
				Assert.Contains(printed, line => line.EndsWith(": board " + board));
				Assert.DoesNotContain(printed, line => line.Contains("view LANDING_START shown"));
				// played on: a move finishes the enemy, the floor is won
				RoundTests.Move();
				Until(() => ViewController.currentView != null && ViewController.currentView.viewIdentifier == ViewIndex.WORLDMAP_GAME_PLAY_RESULT);
				EngineHost.RunFrames(200, 0.02f);
				Assert.Contains("api/floor/complete", server.Requests);
				Assert.Equal(100, Game.runtimeData.clearFloorData.data.coinGain);   // 50 for each of the floor's 2 waves
				Assert.Equal("100", ViewController.currentView.GetComponentInChildren<WorldMap_GamePlayResult_Panel_Result>().goldGain_TC.Text);
				// the floor entered again begins at its first wave, not at the resumed battle's
				Core.gamePlayDataReady = false;
				Game.EnterCurrentFloor(data => { Core.gamePlayDataReady = true; }, false, false, false);
				Core.GamePlayEnter();
				Until(() => Core.gamePlayDataReady);
				RoundTests.WaitForWave(0);
				Assert.Equal(0, Game.runtimeData.currentWaveIndex);
				Assert.Equal(201, Labyrinth.BattleZoneEnemy.Single().mData.mData.monsterId);
			}
			finally { Console.SetError(stderr); }
			Assert.True(!logged.ToString().Contains("Exception"), logged.ToString());
		}
		// the next test goes on in this process (its start is over) without this one's battle and preferences (a test
		// may keep the preferences' folder set)
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "restore-test-" + Guid.NewGuid().ToString("N")));
		EngineHost.Reset();
		Restart(true);
	}

	// A card's pending attack-up (its team's flag, set when a listed card used its skill) is saved as it stands and is
	// still pending after the save (the battle saves after every skill and round).
	[Fact]
	public void PendingAttackUpIsSavedAndKept()
	{
		AttackUpAfterActivatedActiveSkillForMonsterIds skill = new AttackUpAfterActivatedActiveSkillForMonsterIds(new[] { -1 }, 1.5f);
		int counter = 0;
		skill.Load(new[] { 0, 1, 0, 0, 0, 0 }, ref counter);
		int[] saved = new int[6], again = new int[6];
		counter = 0;
		skill.Save(saved, ref counter);
		counter = 0;
		skill.Save(again, ref counter);
		Assert.Equal(new[] { 0, 1, 0, 0, 0, 0 }, saved);
		Assert.Equal(saved, again);
	}

	// A party skill's state (here the gem change's turns left and gems changed, an outcome of skill 463's kind) is
	// saved as it stands: the record the battle's save gives back is the one it was loaded from.
	[Fact]
	public void PartySkillStateIsSavedAndKept()
	{
		GenericPartySkill_V2 skill = new GenericPartySkill_V2(new SkillCondition[1], new SkillOutcome[] { new SO_ChangeGemDuringMoveGem(new[] { 6 }, 4, true, 999, -1, 9999999, false, true) }, 1);
		PartySkill[] before = PlayerData.partySkills;
		PlayerData.partySkills = new PartySkill[] { skill };
		try
		{
			skill.Activate(0, new List<int>(), 463, new TeamSkill(new GameJSON.TeamSkill() { skillId = 463, typeValue = new string[0] }));
			// one record: id, condition type, no type values, no members, 2 fields (3 turns left, 5 gems changed)
			int[] record = { 1, 463, (int)TeamSkill.Type.ALL_ID, 0, 0, 2, 3, 5 };
			int counter = 0;
			PartySkill.Load(record, ref counter);
			int[] saved = new int[record.Length];
			counter = 0;
			PartySkill.Save(saved, ref counter);
			Assert.Equal(record, saved);
		}
		finally
		{
			skill.DeActivate();
			PlayerData.partySkills = before;
		}
	}

	// A player status saved with the battle (its Save) and built back from what it wrote (its save constructor, past
	// the type tag, as a restore reads it) acts as the saved one did: on a player attack at half HP it raises the
	// team's attack (100 each) alike.
	[Fact]
	public void StatusesBuiltBackFromTheirSaveActAsSaved()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "restore-test-" + Guid.NewGuid().ToString("N")));
		TextWriter stderr = Console.Error;
		StringWriter logged = new StringWriter();
		Console.SetError(logged);
		try
		{
			using (LocalGameServer server = LocalGameServer.Start())
			{
				BattleStartTests.Enter(server);
				PlayerMonsterInstance card = Labyrinth.LevelPlayerMonster[0];   // then the helper, the same card
				PlayerData.mCurrentHP = PlayerData.mMaxHP / 2;
				// less HP, more attack: 1x at full HP to 3x at none, on the square of the HP lost
				Check(new LessBloodMoreAbilityStatus(card, 1f, 3f, 2f, 3, 1, 0, new[] { 7 }, false, IconIndex.None),
					a => { int c = 1; return new LessBloodMoreAbilityStatus(a, ref c); });
				Check(new LessBloodMoreAttackStatus_V2(card, 1f, 3f, 2f, 3, 1, 0, new[] { 7 }, false, IconIndex.NONE, null),
					a => { int c = 1; return new LessBloodMoreAttackStatus_V2(a, ref c); });
				// the card and its neighbour of its race and of another element: the helper, of the card's element, is none
				Check(new NearMonsterAttackUpStatus(new[] { 7 }, IconIndex.NONE, card, true, 1.5f, 3, 1, new[] { card.mData.race }, new[] { card.mData.mElement % 5 + 1 }, false, 1, -1, true),
					a => { int c = 1; return new NearMonsterAttackUpStatus(a, ref c); });
				// team skill 508's challenge (2 gems marked, the team's attack up once they are cleared) marks the board
				// as the saved one does, and a player attack before the marked gems are cleared leaves it waiting
				RemoveGem_Status gems = new RemoveGem_Status(card, 999, 508, new PowerGemStatus3(), 2, 1,
					new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, 1.8f, 1.8f), null);
				int[] array = new int[64];
				int counter = 0;
				gems.Save(array, ref counter);
				counter = 1;
				Assert.Equal(2, Marked(gems));
				Assert.Equal(2, Marked(new RemoveGem_Status(array, ref counter)));
			}
		}
		finally { Console.SetError(stderr); }
		Assert.True(!logged.ToString().Contains("Exception"), logged.ToString());
	}

	// The gems the status marked when activated, a player attack then made (its handler before the attack), the marks
	// taken off again.
	static int Marked(PlayerStatus status)
	{
		VoidDelegate others = SkillInstance.beforePerformPlayerAttackEvent;
		SkillInstance.beforePerformPlayerAttackEvent = null;
		try
		{
			status.Activate();
			int marked = Puzzle.allPuzzleGems.Count(gem => gem.HaveStatus<PowerGemStatus3>());
			SkillInstance.beforePerformPlayerAttackEvent();
			status.DeActivate();
			foreach (PuzzleGem gem in Puzzle.allPuzzleGems) gem.RemoveStatus<PowerGemStatus3>();
			return marked;
		}
		finally { SkillInstance.beforePerformPlayerAttackEvent = others; }
	}

	static void Check(PlayerStatus saved, Func<int[], PlayerStatus> load)
	{
		int[] array = new int[64];
		int counter = 0;
		saved.Save(array, ref counter);
		Assert.Equal(Attack(saved), Attack(load(array)));
	}

	// The team's attack after the status alone raised it on a player attack (as the player's round raises it).
	static float[] Attack(PlayerStatus status)
	{
		VoidDelegate others = SkillInstance.performPlayerAttackEvent;
		SkillInstance.performPlayerAttackEvent = null;
		try
		{
			foreach (PlayerMonsterInstance monster in Labyrinth.LevelPlayerMonster) monster.mData.mAimPower = 100f;
			status.Activate();
			SkillInstance.performPlayerAttackEvent();
			status.DeActivate();
			return Labyrinth.LevelPlayerMonster.Select(monster => monster.mData.mAimPower).ToArray();
		}
		finally { SkillInstance.performPlayerAttackEvent = others; }
	}

	// Frames until done, waited for in real time: the server's replies come over the network (a loaded machine is slow).
	static void Until(Func<bool> done)
	{
		for (DateTime end = DateTime.Now.AddSeconds(60); !done() && DateTime.Now < end; ) EngineHost.Step(0.02f);
	}

	// A new process (started: its boot has run): the preferences read back from their file (the engine's reset, at the
	// boot), the cache's, the boot's and the battle's static state as at launch (an earlier test's left behind).
	static void Restart(bool started)
	{
		MPlayerPrefManager.ReleaseInstance();
		typeof(BootLoader).GetField("_resumeChecked", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, started);
		((Dictionary<string, string>)typeof(GameStateManager).GetField("_cacheStrings", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		typeof(GameStateManager).GetField("_restoreOnResume", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1);
		Labyrinth.BattleZoneEnemy.Clear();
		Labyrinth.LevelPlayerMonster.Clear();
		Labyrinth.isDuringBattlePhase = false;
		BootLoader.missionCompleted = BootLoader.gameEntered = false;
		Core.gamePlayDataReady = false;
		Game.Destory();
	}
}
