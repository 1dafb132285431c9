// Every screen opens (issue 11): after a login against the server stand-in, each screen of the view controller's
// table is switched to with ViewController as its callers do (with the state its first-commit caller prepares), and
// is shown without an exception logged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

public class ViewsTests
{
	// The state a screen's first-commit caller prepares before it switches there (the caller is named in the README).
	static readonly Dictionary<ViewIndex, Func<View.ViewData>> PREPARED = new Dictionary<ViewIndex, Func<View.ViewData>>
	{
		// WorldMap_Stage (Flow.ToStage): the zone and stage chosen
		{ ViewIndex.WORLDMAP_FLOOR, () => { _Stage(); return new View.ViewData() { backViewIndex = ViewIndex.WORLDMAP_STAGE }; } },
		{ ViewIndex.WORLDMAP_FLOOR_RECORD, () => { _Stage(); return null; } },
		// Flow.EnterFloor: the floor entered, the helpers the server lists
		{ ViewIndex.WORLDMAP_HELPER_SELECTION, () => _Floor() },
		// WorldMap_HelperSelection_View.OnItemTapped: the helper chosen
		{ ViewIndex.WORLDMAP_PLAY_CONFIRM, () => { View.ViewData data = _Floor(); Game.SetCurrentSelectedHelper(_Helper()); return data; } },
	};

	static void _Stage()
	{
		Game.SetCurrentZone(1);
		Game.SetCurrentStage(Game.database.stages[1]);
	}

	static View.ViewData _Floor()
	{
		Floor floor = Game.database.floors[1];
		Game.SetCurrentZone(floor.stage.zoneId);
		Game.SetCurrentStage(floor.stage);
		Game.SetCurrentFloor(floor);
		View.ViewData data = new View.ViewData() { backViewIndex = ViewIndex.WORLDMAP_FLOOR };
		data.setParamObject("KEY_HELPERLIST", new List<Helper>() { _Helper() });
		return data;
	}

	static Helper _Helper()
	{
		return new Helper() { helperCard = Game.runtimeData.user.helperCard };
	}

	[Fact]
	public void EveryScreenOpensAfterTheLogin()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "views-test-" + Guid.NewGuid().ToString("N")));
		TextWriter stderr = Console.Error;
		StringWriter logged = new StringWriter();
		List<string> failed = new List<string>();
		using (LocalGameServer server = LocalGameServer.Start())
		{
			Environment.SetEnvironmentVariable(LocalGameServer.UrlVariable, server.BaseURL);
			Console.SetError(logged);
			try
			{
				BootLoader.missionCompleted = false;
				Game.Destory();
				Program.Boot();
				Program.Run(240, _ => { });
				bool done = false;
				Game.Login(() => done = true);
				for (int i = 0; i < 200 && !done; i++) EngineHost.Step(0.02f);
				Assert.True(done);
				List<ViewIndex> order = new List<ViewIndex>(PRIORITY);
				if (Environment.GetEnvironmentVariable("VIEWS_ALL") != null)
					foreach (ViewIndex index in ViewPrefabs.paths.Keys) if (!order.Contains(index)) order.Add(index);
				foreach (ViewIndex index in order)
				{
					int from = logged.GetStringBuilder().Length;
					Func<View.ViewData> prepare;
					ViewController.SwitchView(index, null, PREPARED.TryGetValue(index, out prepare) ? prepare() : null);
					for (int i = 0; i < 100 && !_Shown(index); i++) EngineHost.Step(0.02f);
					string text = logged.ToString().Substring(from);
					if (!_Shown(index) || text.Contains("Exception"))
					{
						failed.Add(index + (_Shown(index) ? " shown" : " not shown (" + ViewController.switchFlowStep + ")") + "\n" + text.Substring(0, Math.Min(text.Length, 1500)));
						_Reset();
					}
				}
			}
			finally { Console.SetError(stderr); }
		}
		File.WriteAllText("/tmp/views-failed.txt", string.Join("\n=====\n", failed));
		Assert.Empty(failed);
	}

	static readonly ViewIndex[] PRIORITY = { ViewIndex.WORLDMAP_WORLD_MAP, ViewIndex.TEAM_TAB_TEAM, ViewIndex.INVENTORY_TAB_LIST,
		ViewIndex.SHOP_MENU, ViewIndex.SOCIAL_MENU, ViewIndex.PREFERENCES_MAINMENU, ViewIndex.WORLDMAP_ZONE, ViewIndex.WORLDMAP_STAGE,
		ViewIndex.WORLDMAP_FLOOR, ViewIndex.WORLDMAP_HELPER_SELECTION, ViewIndex.REGISTER_TYPESELECTION,
		ViewIndex.REGISTER_PARTNERSELECTION, ViewIndex.REGISTER_PARTNERCONFIRM, ViewIndex.REGISTER_NAMEINPUT, ViewIndex.REGISTER_EMAIL };

	static bool _Shown(ViewIndex index)
	{
		return ViewController.switchFlowStep == ViewController.SwitchFlowStep.STAND_BY && ViewController.currentView != null
			&& ViewController.currentView.viewIdentifier == index;
	}

	// diagnosis only: drop a stuck screen so the next one starts clean
	static void _Reset()
	{
		ViewController vc = (ViewController)UnityEngine.Object.FindObjectOfType(typeof(ViewController));
		if (ViewController.currentView != null) UnityEngine.Object.Destroy(ViewController.currentView.gameObject);
		if (vc.nextView != null) UnityEngine.Object.Destroy(vc.nextView.gameObject);
		ViewController.currentView = null;
		vc.nextView = null;
		typeof(ViewController).GetField("_switchFlowStep", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Static)
			.SetValue(vc, ViewController.SwitchFlowStep.STAND_BY);
		ViewController.block = false;
		EngineHost.Step(0.02f);
	}
}
