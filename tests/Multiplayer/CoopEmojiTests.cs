// The co-op emoji setting: the emoji a device chose before (CoopPlay_Emoji_Setting_View.SaveSettings keeps them in the
// preferences) are what the login gives the setting screen, which the co-op menu opens; a device with none saved has the
// preset nine (the views test's).
using System;
using System.Collections.Generic;
using GameServer;
using UnityEngine;
using Xunit;

public class CoopEmojiTests
{
	[Fact]
	public void TheEmojiSavedOnTheDeviceAreTheSettingScreensSelection()
	{
		List<string> printed = new List<string>();
		using (LocalGameServer server = LoginTests._Start(printed, true))
		{
			IMPlayerPrefManager.SetString("RUNTIME_EMOJI_SETTING", "13,12,11,10,9,8,7,6,5");
			bool done = false;
			Game.Login(() => done = true);
			for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && !done; ) EngineHost.Step(0.02f);

			LoginTests._Input(printed, "view COOPPLAY_NORMALMENU", "tap MENU_199");

			Assert.Contains(printed, line => line.EndsWith(": view COOPPLAY_EMOJI_SETTING shown"));
			Assert.Equal(new[] { 14, 13, 12, 11, 10, 9, 8, 7, 6 }, Game.runtimeData.selectionGridView.selectedIds);   // ids + 1
			LoginTests._Input(printed, "tap OK");   // all nine chosen: saved as they are, back to the co-op menu
			Assert.EndsWith(": view COOPPLAY_NORMALMENU shown", printed.FindLast(line => line.Contains(": view ")));
			Assert.Equal("13,12,11,10,9,8,7,6,5", IMPlayerPrefManager.GetString("RUNTIME_EMOJI_SETTING", string.Empty));
			Assert.DoesNotContain(printed, line => line.Contains("Exception"));
		}
	}

	// Fewer than nine chosen and the fill-up confirmed, with no other collected emoji to fill with (the
	// stand-in's login gives none): the chosen ones are saved as they are, nothing thrown.
	[Fact]
	public void FewerThanNineChosenAreSavedWhenNothingIsLeftToFillWith()
	{
		List<string> printed = new List<string>();
		using (LocalGameServer server = LoginTests._Start(printed, true))
		{
			IMPlayerPrefManager.SetString("RUNTIME_EMOJI_SETTING", "3,2");
			bool done = false;
			Game.Login(() => done = true);
			for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && !done; ) EngineHost.Step(0.02f);

			LoginTests._Input(printed, "view COOPPLAY_NORMALMENU", "tap MENU_199", "tap OK", "tap OK");
			Assert.EndsWith(": view COOPPLAY_NORMALMENU shown", printed.FindLast(line => line.Contains(": view ")));
			Assert.Equal("3,2", IMPlayerPrefManager.GetString("RUNTIME_EMOJI_SETTING", string.Empty));
			Assert.DoesNotContain(printed, line => line.Contains("Exception"));
		}
	}
}
