// The rune furnace's merge: three runes chosen on its selection screen (its OK, the title bar's right button) and
// merged by Game.MergeCraft through the server stand-in: the materials gone, the merge's rune with the user, also in
// the users file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using GameServer;
using UnityEngine;
using Xunit;

public class FurnaceTests
{
	// a finger on the button of that object (where the host's blank layout put it)
	static string On(Component part)
	{
		Collider collider = part.GetComponentInChildren<Button>().GetComponent<Collider>();
		Vector3 at = GameObject.Find("iTouch").GetComponent<Camera>().WorldToScreenPoint(collider.bounds.center);
		return "drag " + at.x + "," + at.y;
	}

	static Component Field(object view, string name)
	{
		object value = view.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(view);
		return value is Array ? (Component)((Array)value).GetValue(0) : (Component)value;
	}

	[Fact]
	public void ThreeRunesChosenAndMergedLeaveTheUserAndItsNewRuneIsKept()
	{
		List<string> printed = new List<string>();
		string users;
		using (LocalGameServer server = LoginTests._KnownDevice(printed, out users))
		{
			// the furnace's first slot, runes as materials: the selection; its first three runes, its OK
			LoginTests._Input(printed, "tap TouchStart", "frames 60", "view RUNE_FURNACE_NEW", "frames 60");
			View furnace = ViewController.currentView;
			LoginTests._Input(printed, On(Field(furnace, "materialSlots_Icon")), "frames 30", On(Field(furnace, "useRuneAsMaterial_MenuIcon")), "frames 60");
			Assert.Equal(ViewIndex.RUNES_UPGRADE_SELECTION_MULTI_VIEW, ViewController.currentView.viewIdentifier);
			LoginTests._Input(printed, ((GridView)ViewController.currentView).gridPrefab.GetItems().Take(3).Select(cell => On(cell)).ToArray());
			LoginTests._Input(printed, On(ViewController.menuBtn_Right), "frames 60");
			Assert.Equal(ViewIndex.RUNE_FURNACE_NEW, ViewController.currentView.viewIdentifier);
			int[] chosen = Game.runtimeData.idForRuneFurnaceMaterials.ToArray();
			Assert.Equal(3, chosen.Count(id => id > 0));
			int made = 0;
			Game.MergeCraft(0, (int)Game.runtimeData.targetRuneFuranceRare, new int[3], chosen, (id, type) => made = id, null);
			for (int i = 0; i < 100 && made == 0; i++) EngineHost.Step(0.02f);

			Assert.NotNull(Game.runtimeData.user.runesInventory.GetRune(made));
			Assert.All(chosen, id => Assert.Null(Game.runtimeData.user.runesInventory.GetRune(id)));
			string[] kept = JsonDocument.Parse(File.ReadAllText(users)).RootElement.GetProperty("Crafts").GetProperty("1")
				.EnumerateArray().Select(line => line.GetString().Split('#')[0]).ToArray();
			Assert.Contains(made.ToString(), kept);
			Assert.All(chosen, id => Assert.DoesNotContain(id.ToString(), kept));
			Assert.DoesNotContain(printed, line => line.Contains("Exception:"));
		}
	}
}
