// The mini-game of a floor, in a battle started as the program starts one (the path of tests/Battle): the team's
// leader carries the user's rune (a new user's team 2) (the server's "crafts" and "dragonList" lines), so the floor has the mini-game
// attribute (type 9); its button, pressed once the fever bar is full, starts the rune's mini-game, whose score gives
// the tiers of the rune's fever skills that then act in the battle.
using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

public class MiniGameTests
{
	// Floor 1 entered with the user's team (1: the card alone, 2: with the rune), until the first wave stands.
	static void Enter(LocalGameServer server, int team)
	{
		BattleStartTests.Enter(server, team);
	}

	static void Run(Action<LocalGameServer> body)
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "minigame-test-" + Guid.NewGuid().ToString("N")));
		TextWriter stderr = Console.Error;
		StringWriter logged = new StringWriter();
		Console.SetError(logged);
		try
		{
			using (LocalGameServer server = LocalGameServer.Start()) body(server);
		}
		finally { Console.SetError(stderr); }
		Assert.True(!logged.ToString().Contains("Exception"), logged.ToString());
	}

	// A finger down and up at a point of the camera's view, a frame (of dt seconds) each.
	static void Tap(Camera camera, Vector3 world, float dt = 0.02f)
	{
		Vector3 at = camera.WorldToScreenPoint(world);
		EngineHost.SetMouse(at, true);
		EngineHost.SetTouches(new Touch() { position = at, phase = TouchPhase.Began });
		EngineHost.Step(dt);
		EngineHost.SetMouse(at, false);
		EngineHost.SetTouches(new Touch() { position = at, phase = TouchPhase.Ended });
		EngineHost.Step(dt);
		EngineHost.SetTouches();
	}

	[Fact]
	public void FullBarButtonStartsTheMiniGameAndItsScoreActsInTheBattle()
	{
		Run(server =>
		{
			Enter(server, 2);
			MiniGame_FloorAttribute fever = MiniGame_FloorAttribute.instance;
			Assert.True(FloorAttributeController.Contains(9));
			Assert.Equal(MiniGame_FloorAttribute.ButtonState.NotReady, fever.currentButtonState);
			Assert.Equal(new[] { 2000, 4500, 7000 }, fever.requiredScoresToActivateSkills);   // the rune's fever skills' scores

			Tap(GUILibObject.guiCamera, fever.buttonT.position);   // not ready: nothing
			Assert.Equal(MiniGame_FloorAttribute.ButtonState.NotReady, fever.currentButtonState);
			Assert.Equal(3, fever.canUseTimeLeft);

			// the leader's attack charges the bar by its rune's pattern (8 an attack); the rest as further attacks would
			EnemyInstance enemy = Labyrinth.BattleZoneEnemy[0];
			float hp = enemy.mData.mCurrentHP;
			Labyrinth.PlayerMonsterAttack(enemy, Labyrinth.LevelPlayerMonster[0], 1f);
			Assert.Equal(8f, fever.currectPoint);
			for (int i = 0; i < 300 && enemy.mData.mCurrentHP == hp; i++) EngineHost.Step(0.02f);   // its hit lands
			Assert.True(enemy.mData.mCurrentHP < hp);
			fever.AddPoint(92f);
			Assert.Equal(MiniGame_FloorAttribute.ButtonState.Ready, fever.currentButtonState);
			Tap(GUILibObject.guiCamera, fever.buttonT.position);
			Assert.Equal(MiniGame_FloorAttribute.ButtonState.Playing, fever.currentButtonState);
			Assert.Equal(2, fever.canUseTimeLeft);

			EngineHost.RunFrames(150, 0.02f);   // the mini-game's start (2.25 s)
			Cam2DControl mini = (Cam2DControl)UnityEngine.Object.FindObjectOfType(typeof(Cam2DControl));
			Assert.True(mini.gameObject.activeInHierarchy);
			// the player taps the mini-game's board, cell by cell, until its time (15 s) is up
			GUI_Button[] cells = UnityEngine.Object.FindObjectsOfType<GUI_Button>().Where(b => b.transform.position.y < -5000f).ToArray();
			Assert.Equal(48, cells.Length);
			for (int round = 0; round < 100 && fever.currentButtonState == MiniGame_FloorAttribute.ButtonState.Playing; round++)
			{
				foreach (GUI_Button cell in cells)
				{
					if (cell != null && !GUILibObject.guiCamera.enabled) Tap(mini.cam, cell.transform.position, 0.01f);   // a quick finger, while the battle's camera is off
				}
				if (GUILibObject.guiCamera.enabled) EngineHost.RunFrames(10, 0.02f);   // the time up: no more taps, or the battle's board takes them
			}
			Assert.Equal(MiniGame_FloorAttribute.ButtonState.NotReady, fever.currentButtonState);
			Assert.True(fever.lastScore >= 2000, "score " + fever.lastScore);
			Assert.Equal(1, Labyrinth.statusFeverCounter);   // tier 1 of the rune: the team's attack up
			Assert.True(GUILibObject.guiCamera.enabled);
		});
	}

	[Fact]
	public void BattleEndTearsTheMiniGameDown()
	{
		Run(server =>
		{
			Enter(server, 2);
			Assert.NotNull(MiniGameHandler.miniGameUI);   // made as the attribute activated, with its camera (off until played)
			Labyrinth.instance.GiveUpRetry();   // the floor given up: the battle is left
			for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && Labyrinth.instance != null; ) EngineHost.Step(0.02f);
			EngineHost.RunFrames(10, 0.02f);
			Assert.Null(MiniGameHandler.miniGameUI);   // MiniGameHandler.DestroyAll ran as the battle was left
		});
	}

	[Fact]
	public void TeamWithoutRuneHasNoMiniGame()
	{
		Run(server =>
		{
			Enter(server, 1);
			Assert.False(FloorAttributeController.Contains(9));
			Assert.Null(GameObject.Find("MiniGameButton"));
		});
	}

	[Fact]
	public void ReboundAndDefenceFeverSkillRaisesRecoveryNotAttack()
	{
		// fever skill type 28 (rebound + defence): values[5] 50 -> defence (the recovery slot, as type 2) x1.5
		FeverSkill.ValuesArray(new FeverSkillObject(28, "0,0,0,0,50,20", 0));
		SO_IncreaseAbility up = (SO_IncreaseAbility)((GenericPlayerStatusFS)FeverSkill.FeverSkillInit(28, 0))._skillOutcome[0];
		Assert.Equal(1f, up._attackRate);
		Assert.Equal(1.5f, up._recoverRate);
	}
}
