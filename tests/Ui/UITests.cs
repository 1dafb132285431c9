// The program's UI base: Button through the touch dispatcher, TextContent laying out its text.
using UnityEngine;
using Xunit;

public class UITests
{
	[Fact]
	public void ButtonFiresItsHandlersOnAPressThroughTheRay()
	{
		EngineHost.Reset();
		GameObject camGo = new GameObject("GUICamera");
		Camera cam = camGo.AddComponent<Camera>();
		cam.orthographic = true;
		camGo.transform.position = new Vector3(0, 0, -10);
		camGo.AddComponent<iTouch>();
		Button button = new GameObject("button").AddComponent<Button>();
		button.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 2, 1);
		int taps = 0, downs = 0, leaves = 0;
		button.onTap = () => taps++;
		button.onFingerDown = p => downs++;
		button.onLeave = () => leaves++;
		Vector3 centre = cam.WorldToScreenPoint(Vector3.zero);
		EngineHost.SetMouse(centre, true); EngineHost.Step(0.02f);
		EngineHost.SetMouse(centre, false); EngineHost.Step(0.02f);
		Assert.Equal(1, downs); Assert.Equal(1, taps);
		// slid off before release: leave, no tap
		EngineHost.SetMouse(centre, true); EngineHost.Step(0.02f);
		EngineHost.SetMouse(cam.WorldToScreenPoint(new Vector3(4, 4, 0)), true); EngineHost.Step(0.02f);
		EngineHost.SetMouse(cam.WorldToScreenPoint(new Vector3(4, 4, 0)), false); EngineHost.Step(0.02f);
		Assert.Equal(1, taps); Assert.Equal(1, leaves);
		// held: long tap instead of tap
		int longTaps = 0; button.onLongTap = () => longTaps++;
		EngineHost.SetMouse(centre, true); EngineHost.RunFrames(40, 0.02f);
		EngineHost.SetMouse(centre, false); EngineHost.Step(0.02f);
		Assert.Equal(1, longTaps); Assert.Equal(1, taps);
		// touches off: nothing
		iTouch.enable = false;
		EngineHost.SetMouse(centre, true); EngineHost.Step(0.02f);
		EngineHost.SetMouse(centre, false); EngineHost.Step(0.02f);
		iTouch.enable = true;
		Assert.Equal(3, downs);
	}

	[Fact]
	public void TextContentBreaksLinesAndFitsInside()
	{
		EngineHost.Reset();
		GameObject go = new GameObject("text");
		TextMesh tm = go.AddComponent<TextMesh>();
		tm.characterSize = 10f; // full width 32, half 16
		TextContent tc = go.AddComponent<TextContent>();
		tc.lineLength = 100f;
		tc.Text = "abcdefghij";
		Assert.Equal("abcdef\nghij", tm.text);
		Assert.Equal(2, tc.lineNum);
		Assert.Equal(96f, tc.GetTextWidth(), 3);
		tc.breakByWords = true;
		tc.Text = "<color=#fff>ab</color> cd ghi";
		Assert.Equal("<color=#fff>ab</color> cd\nghi", tm.text);
		tc.autoLineBreak = false; tc.scaleInside = 80f;
		tc.Text = "abcdefghij";
		Assert.Equal(0.5f, go.transform.localScale.x, 3);
		tc.Text = "abcd"; // fits: back to its own scale
		Assert.Equal(1f, go.transform.localScale.x, 3);
		tc.hasShadow = true;
		Assert.Equal("abcd", tc.shadowText.textmesh.text);
	}

	[Fact]
	public void ContainerObjectSlidesInAndOut()
	{
		EngineHost.Reset();
		ContainerObject panel = new GameObject("panel").AddComponent<ContainerObject>();
		panel.ORIGIN_X = 640f; panel.TARGET_X = 0;
		bool entered = false;
		panel.OnEnter(() => entered = true);
		Assert.Equal(640f, panel.transform.localPosition.x, 3);
		EngineHost.RunFrames(30, 0.02f);
		Assert.True(entered);
		Assert.Equal(0f, panel.transform.localPosition.x, 3);
		panel.OnExit(0.1f, 0f, 0f, 0f);
		EngineHost.RunFrames(3, 0.02f);
		Assert.Equal(0f, panel.transform.localPosition.x, 3); // still waiting out the delay
		panel.ForceOut();
		Assert.Equal(640f, panel.transform.localPosition.x, 3);
		EngineHost.RunFrames(30, 0.02f);
		Assert.Equal(640f, panel.transform.localPosition.x, 3); // the stopped slide does not come back
	}
}
