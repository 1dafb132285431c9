// The host: does the engine's part for the game's scripts (see README). It sets the engine stand-in going,
// registers the scenes the program loads (built in code: scenes are not written), starts from the first
// scene, runs frames and prints what the program does. With GAME_SERVER_URL unset it starts the server stand-in
// (stubs/GameServer) in this process, its users kept beside the preferences. It is also the device: lines on
// standard input tap, drag, type and run frames (see Command).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
		// what the host prints goes to standard output; the program's own log goes with its errors to standard error
		Action<string> print = Console.Out.WriteLine;
		Console.SetOut(Console.Error);
		LocalServices.Start(print);
		Boot();
		Run(frames, print);
		string line;
		while (Console.IsInputRedirected && (line = Console.ReadLine()) != null)
		{
			Command(line, print);
		}
		Application.Quit();   // as the device closes the program: the preferences are written
	}

	// The first scene holds a Scene component, which loads BootLoader as it starts.
	public static void Boot()
	{
		EngineHost.Reset();
		EngineHost.RegisterScene("BootLoader", BuildBootLoaderScene);
		EngineHost.RegisterScene("GamePlay", GamePlaySceneBuilder.Build);
		new GameObject("Scene").AddComponent<Scene>();
		_watch = new Watch();
	}

	// The objects of the BootLoader scene: the boot, the per-frame dispatcher of the animations (UpdateControl), the
	// touch dispatcher (iTouch) on the camera that looks at the menus (x 0..640, y 0..-960, as the views place them).
	public static void BuildBootLoaderScene()
	{
		GameObject boot = new GameObject("BootLoader");
		boot.AddComponent<UpdateControl>();
		boot.AddComponent<BootLoader>();
		new GameObject("AndroidNoticaitonListener").AddComponent<AndroidNoticaitonListener>();   // the push plug-in's receiver
		// the debug console, in a build whose debug-console setting is on (GAME_DEBUG_CONSOLE names the report buttons it shows)
		if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_DEBUG_CONSOLE"))) new GameObject("DebugConsole").AddComponent<DebugConsole>();
		BootLoaderScene.Build(boot.GetComponent<BootLoader>());
		GameObject touch = new GameObject("iTouch");
		Camera camera = touch.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = Screen.height / 2;
		camera.farClipPlane = 200000f;
		touch.transform.position = new Vector3(Screen.width / 2, -Screen.height / 2, -100000f);
		touch.AddComponent<iTouch>();
		touch.tag = "MainCamera";   // the scene's main camera: the menus read finger points by it (SF.getRelativeVector)
		// the menus stay while the battle's scene is loaded: views and dialogs are shown over the battle, and the
		// battle's end switches back to them
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
			if (t.parent == null) UnityEngine.Object.DontDestroyOnLoad(t.gameObject);
	}

	static Watch _watch = new Watch();

	// Runs frames and prints each change the program makes to what is shown.
	public static void Run(int frames, Action<string> print)
	{
		for (int i = 0; i < frames; i++) _watch.Frame(print);
		print("ran " + frames + " frames");
	}

	// One input line: "tap <name>" (the Button of the object of that name, or showing that label), "drag <name or
	// x,y> <x,y> ..." (a finger down at the first point, moved through the others, up at the last), "type <text>"
	// (into the input box whose keyboard is open), "frames <n>", "view <ViewIndex>" (the screen a plain view's button
	// opens). A tap, drag or view runs 60 frames after, a typed text 10.
	public static void Command(string line, Action<string> print)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
		if (words[0].Length == 0) return;
		print("> " + line.Trim());
		switch (words[0])
		{
			case "tap":
				Vector3? at = Find(rest);
				if (at == null) { print("no button " + rest); return; }
				Finger(new[] { at.Value }, print);
				break;
			case "drag":
				List<Vector3> points = new List<Vector3>();
				foreach (string point in rest.Split(' ', StringSplitOptions.RemoveEmptyEntries))
				{
					string[] xy = point.Split(',');
					Vector3? p = xy.Length == 2 ? new Vector3(float.Parse(xy[0]), float.Parse(xy[1]), 0f) : points.Count == 0 ? Find(point) : null;
					if (p == null) { print("no point " + point); return; }
					points.Add(p.Value);
				}
				if (points.Count > 0) Finger(points, print);
				break;
			case "type":
				if (!EngineHost.Type(rest)) print("no input box open");
				for (int i = 0; i < 10; i++) _watch.Frame(print);
				break;
			case "frames":
				Run(int.Parse(rest), print);
				break;
			case "view":   // a screen a plain view's button opens (its button is wired in the prefab, which is not written)
				ViewController.SwitchView((ViewIndex)Enum.Parse(typeof(ViewIndex), rest));
				for (int i = 0; i < 60; i++) _watch.Frame(print);
				break;
			default:
				print("unknown input: " + line);
				break;
		}
	}

	// A finger down at the first screen point, moved through the others a frame each, and up.
	static void Finger(IList<Vector3> points, Action<string> print)
	{
		// the finger is a touch too, as on a device (the battle's board reads touches)
		EngineHost.SetMouse(points[0], true);
		EngineHost.SetTouches(new Touch { position = points[0], phase = TouchPhase.Began });
		_watch.Frame(print);
		foreach (Vector3 p in points.Skip(1))
		{
			EngineHost.SetMouse(p, true);
			EngineHost.SetTouches(new Touch { position = p, phase = TouchPhase.Moved });
			_watch.Frame(print);
		}
		EngineHost.SetMouse(points[points.Count - 1], false);
		EngineHost.SetTouches(new Touch { position = points[points.Count - 1], phase = TouchPhase.Ended });
		for (int i = 0; i < 60; i++) _watch.Frame(print);
	}

	// The screen point of a Button (one that takes touches, on a collider) on an object of that name or showing that
	// label, which a finger there reaches (no other button in front of it); of several, the newest (a dialog's
	// button before the view's behind it).
	static Vector3? Find(string name)
	{
		Camera camera = GameObject.Find("iTouch").GetComponent<Camera>();
		Vector3? found = null;
		foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
		{
			if (!button.enable || !button.gameObject.activeInHierarchy || button.GetComponent<Collider>() == null
				|| button.name != name && !button.GetComponentsInChildren<TextMesh>().Any(t => t.text == name)) continue;
			Vector3 at = camera.WorldToScreenPoint(button.GetComponent<Collider>().bounds.center);
			Button front = Physics.RaycastAll(camera.ScreenPointToRay(at), float.PositiveInfinity).OrderBy(hit => hit.distance)
				.Select(hit => hit.transform.GetComponent<Button>())
				.FirstOrDefault(b => b != null && b.enable && b.gameObject.activeInHierarchy && (b == button || !b.passThrough));
			if (front == button) found = at;
		}
		return found;
	}

	// What the program shows, watched frame by frame: the scene loaded, the boot's progress, the root that keeps the
	// managers, each view shown, each dialog's text, the card options shown, the footer's stamina and the header's coins,
	// the records listed and each exception logged.
	class Watch
	{
		int _frame;
		string _scene, _dialog, _options;
		bool _missionCompleted, _gameEntered, _root;
		readonly BootLoaderScene.ViewWatch _views = new BootLoaderScene.ViewWatch();
		readonly GamePlaySceneBuilder.BattleWatch _battle = new GamePlaySceneBuilder.BattleWatch();
		readonly MiniGameWatch _miniGame = new MiniGameWatch();
		readonly InventoryWatch _inventory = new InventoryWatch();
		readonly SlotMachineWatch _slotMachine = new SlotMachineWatch();
		readonly BudoWatch _budo = new BudoWatch();
		readonly PartyWatch _party = new PartyWatch();
		readonly ProgressWatch _progress = new ProgressWatch();
		readonly GuildWatch _guild = new GuildWatch();
		readonly Exceptions _exceptions = new Exceptions();

		public void Frame(Action<string> print)
		{
			int frame = ++_frame;
			TextWriter stderr = Console.Error;
			Console.SetError(_exceptions);
			try { EngineHost.Step(1f / 60f); }
			finally { Console.SetError(stderr); }
			foreach (string exception in _exceptions.Take()) print("frame " + frame + ": " + exception);
			_views.Check(frame, print);
			_battle.Check(frame, print);
			_miniGame.Check(frame, print);
			_inventory.Check(frame, print);
			_slotMachine.Check(frame, print);
			_budo.Check(frame, print);
			_party.Check(frame, print);
			_progress.Check(frame, print);
			_guild.Check(frame, print);
			LocalServices.Check(frame, print);
			if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != _scene)
			{
				_scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
				print("frame " + frame + ": scene " + _scene);
			}
			if (!_root && GameObject.Find("MainController") != null)
			{
				_root = true;
				print("frame " + frame + ": MainController root up");
			}
			if (BootLoader.missionCompleted != _missionCompleted)
			{
				_missionCompleted = BootLoader.missionCompleted;
				print("frame " + frame + ": BootLoader.missionCompleted = " + _missionCompleted);
			}
			if (BootLoader.gameEntered != _gameEntered)
			{
				_gameEntered = BootLoader.gameEntered;
				print("frame " + frame + ": BootLoader.gameEntered = " + _gameEntered);
			}
			string dialog = null;
			if (PopUpDialog.isShowing() && PopUpDialog.instance != null)
			{
				PopUpDialog d = PopUpDialog.instance;
				dialog = "dialog \"" + d.title + "\" \"" + d.message + "\"" + string.Concat(d.GetComponentsInChildren<SingleButton>()
					.Where(b => b.title_TM.text != "").Select(b => " [" + b.title_TM.text + "]"));
			}
			if (dialog != _dialog && dialog != null) print("frame " + frame + ": " + dialog);
			_dialog = dialog;
			// the card options shown (CardOptions_View.Prompt): their buttons' labels
			CardOptions_View cardOptions = ViewPrefabs.cardOptions;
			string options = cardOptions != null && cardOptions.gameObject.activeSelf ? string.Concat(cardOptions.optionsContainer_GO
				.GetComponentsInChildren<ScrollMenuOptionCardOption>().Select(o => " [" + o.title_TM.text + "]")) : null;
			if (options != _options && !string.IsNullOrEmpty(options)) print("frame " + frame + ": card options" + options);
			_options = options;
		}
	}

	// Standard error, passed on, with the first line of each exception logged (or error naming one) kept for the
	// watch to print.
	class Exceptions : StringWriter
	{
		readonly TextWriter _stderr = Console.Error;
		readonly List<string> _taken = new List<string>();

		public override void WriteLine(string value)
		{
			_stderr.WriteLine(value);
			if (value != null && (value.StartsWith("Exception:") || value.StartsWith("Error:") && value.Contains("Exception")))
				_taken.Add(value.Split('\n')[0]);
		}

		public List<string> Take()
		{
			List<string> taken = new List<string>(_taken);
			_taken.Clear();
			return taken;
		}
	}
}
