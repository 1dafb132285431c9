/*
 * Checks the program's start-up and its manager loop. The first test boots the host from its first
 * scene for 240 frames, capturing stderr and the printed lines, then checks the scene, controller,
 * view and flags it reached. The second registers stub managers with MainController and checks
 * which of them get per-frame updates, saves and loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
	// The host's path: the first scene's Scene object loads BootLoader, which sets the game and its views going up
	// to the first view, the landing screen, without an exception on the way.
	[Fact]
	public void HostBootsFromFirstSceneThroughBootLoaderToTheLandingView()
	{
		BootLoader.missionCompleted = false;
		BootLoader.gameEntered = false;
		// stderr is redirected so any exception the boot logs is captured, and finally restores it
		// even if the boot throws.
		System.IO.TextWriter stderr = System.Console.Error;
		System.IO.StringWriter logged = new System.IO.StringWriter();
		System.Console.SetError(logged);
		List<string> printed = new List<string>();
		try
		{
			Game.Destory();   // a fresh Game: no menu handlers of an earlier test's scene on its events
			Program.Boot();
			Program.Run(240, printed.Add);
		}
		finally { System.Console.SetError(stderr); }

		Assert.Equal("BootLoader", SceneManager.GetActiveScene().name);
		// The first scene's Scene object is gone once BootLoader is active.
		Assert.Null(GameObject.Find("Scene"));
		Assert.Same(GameObject.Find("MainController"), MainController.GetInstance().GetRoot());
		Assert.Equal(ViewIndex.LANDING_START, ViewController.currentView.viewIdentifier);
		// STAND_BY means no view switch is still under way.
		Assert.Equal(ViewController.SwitchFlowStep.STAND_BY, ViewController.switchFlowStep);
		Assert.Contains(printed, line => line.EndsWith(": view LANDING_START shown"));
		Assert.True(BootLoader.missionCompleted);
		Assert.True(BootLoader.gameEntered);
		Assert.DoesNotContain("Exception:", logged.ToString());
	}

	class Manager : IManager
	{
		public MainController.Flag flag;
		public int saves, loads;
		public List<float> updates = new List<float>();
		public void Init() { }
		public void MUpdate(float deltaTime) { updates.Add(deltaTime); }
		public void SaveAllToDisk() { saves++; }
		public void LoadAllFromDisk() { loads++; }
		public MainController.Flag GetFlag() { return flag; }
		public System.Type ClassType() { return GetType(); }
	}

	[Fact]
	public void ManagersAreUpdatedEachFrameAndSavedOnPauseAndQuit()
	{
		EngineHost.Reset();
		Manager looped = new Manager { flag = MainController.Flag.kFlag_UpdateLoop };
		Manager idle = new Manager { flag = MainController.Flag.kFlag_None };
		MainController.GetInstance().AddLogic(looped);
		// looped is added twice yet gets one update per frame, so a repeated AddLogic has no
		// effect.
		MainController.GetInstance().AddLogic(looped);
		MainController.GetInstance().AddLogic(idle);

		EngineHost.RunFrames(3, 0.02f);
		Assert.Equal(new[] { 0.02f, 0.02f, 0.02f }, looped.updates);
		// Only managers flagged kFlag_UpdateLoop get MUpdate, each time with the frame's delta.
		Assert.Empty(idle.updates);

		EngineHost.SetApplicationPaused(true);
		// Pausing saves every manager, whatever its flag, and loads none; resuming loads each
		// once.
		Assert.Equal(new[] { 1, 1, 0 }, new[] { looped.saves, idle.saves, looped.loads });
		EngineHost.SetApplicationPaused(false);
		Assert.Equal(new[] { 1, 1 }, new[] { looped.loads, idle.loads });
		Application.Quit();
		// Quitting saves every manager again.
		Assert.Equal(2, looped.saves);
	}
}
