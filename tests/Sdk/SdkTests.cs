// Files brought in by the SDK stand-ins (tk2d, iTween): their own jobs, through their classes.
using UnityEngine;
using Xunit;

public class SdkTests
{
	static tk2dSprite Sprite(string name, tk2dSpriteCollectionData collection)
	{
		tk2dSprite s = new GameObject(name).AddComponent<tk2dSprite>();
		s.Collection = collection;
		return s;
	}

	// The co-op countdown shows its two digits as sprites, fires the end callback once when the
	// rounded time would reach 0, and shows the default status sprite then.
	[Fact]
	public void CoopCountdownShowsDigitsAndEndsOnce()
	{
		EngineHost.Reset();
		var collection = new GameObject("atlas").AddComponent<tk2dSpriteCollectionData>();
		var go = new GameObject("coop");
		go.SetActive(false);
		var ui = go.AddComponent<CoopStatusUI>();
		ui.button = go.AddComponent<GUI_Button>();
		ui.button_c = go.AddComponent<BoxCollider>();
		ui.button_tk2ds = Sprite("button", collection);
		ui.text_tk2ds = Sprite("text", collection);
		ui.text10_tk2ds = Sprite("tens", collection);
		ui.text01_tk2ds = Sprite("ones", collection);
		go.SetActive(true);

		int ended = 0;
		ui.StartCoutDown(12.4f, "ready", "multiplay_counter_button", false, () => ended++);
		Assert.Equal("1", ui.text10_tk2ds.CurrentSprite.name);
		Assert.Equal("2", ui.text01_tk2ds.CurrentSprite.name);
		Assert.Equal("ready", ui.text_tk2ds.CurrentSprite.name);
		Assert.False(ui.button_c.enabled);

		EngineHost.RunFrames(60, 0.1f);	// 12.4 - 6.0 = 6.4 left: shows 06
		Assert.Equal("0", ui.text10_tk2ds.CurrentSprite.name);
		Assert.Equal("6", ui.text01_tk2ds.CurrentSprite.name);
		Assert.Equal(0, ended);

		EngineHost.RunFrames(80, 0.1f);
		Assert.Equal(1, ended);
		Assert.False(ui.enabled);
		Assert.Equal("wait", ui.text_tk2ds.CurrentSprite.name);

		// An end callback that starts the next countdown: that one runs and fires its own callback.
		int chained = 0;
		ui.StartCoutDown(1f, "skip", "multiplay_counter_button", false,
			() => ui.StartCoutDown(2f, "OK", "multiplay_counter_button", false, () => chained++));
		EngineHost.RunFrames(10, 0.1f);
		Assert.True(ui.enabled);
		Assert.Equal("OK", ui.text_tk2ds.CurrentSprite.name);
		EngineHost.RunFrames(30, 0.1f);
		Assert.Equal(1, chained);
	}
}
