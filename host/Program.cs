// The host: does the engine's part for the game's scripts (see README). It sets the engine stand-in going,
// registers the scenes the program loads (built in code: scenes are not written), starts from the first
// scene, runs frames and prints what the program does. With GAME_SERVER_URL unset it starts the server stand-in
// (stubs/GameServer) in this process, its users kept beside the preferences.
using System;
using System.IO;
using GameServer;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 120;
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(LocalGameServer.UrlVariable)))
		{
			LocalGameServer server = LocalGameServer.Start(Path.Combine(Path.GetDirectoryName(Application.persistentDataPath), "LocalGameServer.users.json"));
			Environment.SetEnvironmentVariable(LocalGameServer.UrlVariable, server.BaseURL);
		}
		Boot();
		Run(frames, Console.WriteLine);
	}

	// The first scene holds a Scene component, which loads BootLoader as it starts.
	public static void Boot()
	{
		EngineHost.Reset();
		EngineHost.RegisterScene("BootLoader", BuildBootLoaderScene);
		new GameObject("Scene").AddComponent<Scene>();
	}

	// The objects of the BootLoader scene: the boot, and the per-frame dispatcher of the animations (UpdateControl).
	public static void BuildBootLoaderScene()
	{
		GameObject boot = new GameObject("BootLoader");
		boot.AddComponent<UpdateControl>();
		boot.AddComponent<BootLoader>();
		new GameObject("DebugConsole").AddComponent<DebugConsole>();   // its report buttons are off unless GAME_DEBUG_CONSOLE names them
		BootLoaderScene.Build(boot.GetComponent<BootLoader>());
	}

	// Runs frames and prints each change the program makes to what is shown: the scene loaded, the boot's
	// progress, the root that keeps the managers.
	public static void Run(int frames, Action<string> print)
	{
		string scene = null;
		bool missionCompleted = false, gameEntered = false, root = false;
		BootLoaderScene.ViewWatch views = new BootLoaderScene.ViewWatch();
		for (int frame = 1; frame <= frames; frame++)
		{
			EngineHost.Step(1f / 60f);
			views.Check(frame, print);
			if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != scene)
			{
				scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
				print("frame " + frame + ": scene " + scene);
			}
			if (!root && GameObject.Find("MainController") != null)
			{
				root = true;
				print("frame " + frame + ": MainController root up");
			}
			if (BootLoader.missionCompleted != missionCompleted)
			{
				missionCompleted = BootLoader.missionCompleted;
				print("frame " + frame + ": BootLoader.missionCompleted = " + missionCompleted);
			}
			if (BootLoader.gameEntered != gameEntered)
			{
				gameEntered = BootLoader.gameEntered;
				print("frame " + frame + ": BootLoader.gameEntered = " + gameEntered);
			}
		}
		print("ran " + frames + " frames");
	}
}
