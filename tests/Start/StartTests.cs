using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
	[Fact]
	public void HostBootsFromFirstSceneThroughBootLoader()
	{
		BootLoader.missionCompleted = false;
		Program.Boot();
		List<string> printed = new List<string>();
		Program.Run(3, printed.Add);

		Assert.Equal("BootLoader", SceneManager.GetActiveScene().name);
		Assert.Null(GameObject.Find("Scene"));
		Assert.True(BootLoader.missionCompleted);
		GameObject root = GameObject.Find("MainController");
		Assert.NotNull(root);
		Assert.Same(root, MainController.GetInstance().GetRoot());
		Assert.Contains("frame 1: scene BootLoader", printed);
	}

	class Manager : IManager
	{
		public MainController.Flag flag;
		public int inits, saves, loads;
		public List<float> updates = new List<float>();
		public void Init() { inits++; }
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
		MainController.GetInstance().AddLogic(looped);
		MainController.GetInstance().AddLogic(idle);
		Assert.Equal(1, looped.inits);

		EngineHost.RunFrames(3, 0.02f);
		Assert.Equal(new[] { 0.02f, 0.02f, 0.02f }, looped.updates);
		Assert.Empty(idle.updates);

		EngineHost.SetApplicationPaused(true);
		Assert.Equal(new[] { 1, 1, 0 }, new[] { looped.saves, idle.saves, looped.loads });
		EngineHost.SetApplicationPaused(false);
		Assert.Equal(new[] { 1, 1 }, new[] { looped.loads, idle.loads });
		Application.Quit();
		Assert.Equal(2, looped.saves);
	}
}
