// Part 001 (OBDEZA library): one test per job, then the rules the jobs rest on.
using System.Collections.Generic;
using OBDEZA;
using UnityEngine;
using Xunit;

/// <summary>
/// The tests share static state (the engine host, RandLib's cursors and override flag, CamControl's
/// input switch, the notification hub), so each test resets or restores what it reads before
/// asserting on it.
/// </summary>
public class Part001Tests
{
	/// <summary>
	/// Each call makes a fresh GameObject, so every tween below drives its own transform and no two
	/// share a target.
	/// </summary>
	static Transform NewT(string name = "t")
	{
		return new GameObject(name).transform;
	}

	// The boot scene's UpdateControl, which raises UpdateControl.myEvent each frame.
	static void Boot()
	{
		EngineHost.Reset();
		new GameObject("UpdateControl").AddComponent<UpdateControl>();
	}

	/// <summary>
	/// Passes when actual lies in the closed range expected ± eps; with the default 1e-3,
	/// Near(0.99f, 0.9905f) passes and Near(0.99f, 0.992f) fails.
	/// </summary>
	static void Near(float expected, float actual, float eps = 1e-3f)
	{
		Assert.InRange(actual, expected - eps, expected + eps);
	}

	[Fact]
	public void AniLibTweensReachTargetsAndEndWithTheirAction()
	{
		Boot();
		Transform pos = NewT(), scale = NewT(), rot = NewT(), color = NewT(), spring = NewT();
		// The color tween works on a renderer's material, so this target is given a MeshRenderer
		// with a material before the tween is made; its alpha is read back at the end.
		color.gameObject.AddComponent<MeshRenderer>().material = new Material(Shader.Find("x"));
		var ended = new List<string>();
		// The end callbacks append to one list, so the list records the order in which the end
		// actions ran, not the order the tweens were made.
		AniLib.PositionOnce_ConstVelocity(pos, new Vector3(3, 0, 0), 0.5f).CreateEnd(AniEndAction.doNothing, t => ended.Add("pos"));
		AniLib.ScaleOnce_ConstVelocity(scale, new Vector3(2, 2, 2), 0.5f).CreateEnd(AniEndAction.disableGO, t => ended.Add("scale"));
		// Unlike the others, this end takes a 1f argument before its action, and its destroyGO is
		// only checked after 30 more frames.
		AniLib.RotateX_AniCurve(rot, new[] { new Keyframe(0, 0), new Keyframe(0.5f, 90) }).CreateEnd(1f, AniEndAction.destroyGO, t => ended.Add("rot"));
		AniLib.ColorOnce_ConstVelocity(color, 0f, 0.5f);
		float selfValue = -1;
		// The callback gets the curve's value each frame; -1 marks that it never ran, and the last
		// key's 10 is expected once the curve is done.
		AniLib.Self_AniCurve((float v, ref bool stop) => selfValue = v, new[] { new Keyframe(0, 0), new Keyframe(0.5f, 10) });
		AniLib.ScaleOnce_Spring(spring).CreateEnd(AniEndAction.disableR, t => ended.Add("spring"));
		// The renderer is added after the tween is made but before any frame runs; the disableR
		// end must find it and switch it off.
		spring.gameObject.AddComponent<MeshRenderer>();
		Transform uvT = CreateRect.Create(1f, 1f, new Material(Shader.Find("x")), (Float4)null).transform;
		Vector2[] uv1 = { Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero }, uv2 = { Vector2.one, Vector2.one, Vector2.one, Vector2.one };
		Ani uvAni = AniLib.UVCont(uvT, uv1, uv2, 0.5f);
		EngineHost.Step(0.1f);
		// One 0.1 s step has not yet brought the UV tween to its end, so the mesh still holds the
		// start UVs.
		Assert.Equal(uv1, uvT.GetComponent<MeshFilter>().mesh.uv);
		EngineHost.RunFrames(44);
		// After 44 more frames the mesh holds the end UVs exactly.
		Assert.Equal(uv2, uvT.GetComponent<MeshFilter>().mesh.uv);
		uvAni.End();
		Near(90f, rot.eulerAngles.x, 0.01f);
		// Exact equality: the constant-velocity tween lands on its target, not merely near it.
		Assert.Equal(new Vector3(3, 0, 0), pos.position);
		Assert.Equal(new Vector3(2, 2, 2), scale.localScale);
		Assert.False(scale.gameObject.activeSelf);
		Assert.Equal(0f, color.GetComponent<Renderer>().material.color.a);
		Assert.Equal(10f, selfValue);
		Assert.False(spring.GetComponent<Renderer>().enabled);
		EngineHost.RunFrames(30);
		// Unity's overloaded == makes a destroyed object compare equal to null, which is how
		// destroyGO is seen here.
		Assert.True(rot == null);
		// spring ended first, then pos, scale and, last, rot.
		Assert.Equal(new[] { "spring", "pos", "scale", "rot" }, ended.ToArray());
	}

	[Fact]
	public void SwapObjectShrinksTheOriginalShowsTheCopyAndSwapsBack()
	{
		Boot();
		Transform ori = NewT("ori"), copy = CreateRect.Create(1f, 1f, new Material(Shader.Find("x")), (Float4)null).transform;
		Animate_SwapObject swap = new Animate_SwapObject();
		// The swap is given the object to shrink and the copy to show in its place.
		swap.Init(ori, copy);
		Vector2[] uv = { Vector2.zero, Vector2.up, Vector2.one, Vector2.right };
		swap.Play(uv);
		EngineHost.RunFrames(60);
		Assert.True(copy.gameObject.activeSelf);
		Assert.Equal(0f, ori.localScale.x);
		Assert.Equal(1f, copy.localScale.x);
		Assert.Equal(uv, copy.GetComponent<MeshFilter>().sharedMesh.uv);
		// Played again while running: the first swap is ended and a new one starts over.
		swap.Play(uv);
		// The restarted swap runs to its end: after 200 frames the copy is hidden again and the
		// original's scale x is back near 1, within 0.02.
		EngineHost.RunFrames(200);
		Assert.False(copy.gameObject.activeSelf);
		Near(1f, ori.localScale.x, 0.02f);
	}

	// A font strip of two glyphs, "0" 10 px and "1" 20 px wide, 30 x 10 px in a 100 x 100 texture.
	static JFont Font(GameObject go)
	{
		JFont f = go.AddComponent<JFont>();
		f.templateString = "01";
		// Each entry is a glyph's left edge and the next entry its right edge in pixels: "0" spans
		// 0 to 10, "1" spans 10 to 30, i.e. uv x 0.1 to 0.3 for "1" in the 100 px texture.
		f.widthInPixel = new float[] { 0, 10, 30 };
		f.textureWidth = f.textureHeight = 100;
		f.stringWidth = 30;
		f.stringHeight = 10;
		f.centerX = 15;
		// One row centred at y 50; with stringHeight 10 a glyph's uv y runs from (50 - 5) / 100 =
		// 0.45 to 0.55, as the uv asserts below expect.
		f.centerY = new float[] { 50 };
		f.text_Mat = new Material(Shader.Find("x"));
		return f;
	}

	[Fact]
	public void JTextLaysOutOneQuadPerLetterWithTheFontWidths()
	{
		EngineHost.Reset();
		GameObject go = new GameObject("text");
		// The components are added while the object is inactive, so Unity runs JText's Awake and
		// OnEnable only on activation, after its renderer, font and anchor are set.
		go.SetActive(false);
		go.AddComponent<MeshFilter>();
		JText jt = go.AddComponent<JText>();
		jt.myR = go.AddComponent<MeshRenderer>();
		jt.jFont = new[] { Font(go) };
		jt.textAnchor = TextAnchor.MiddleCenter;
		go.SetActive(true);
		jt.Init();
		jt.letterHalfHeight = 0.5f;
		// The mesh is read right after this assignment, so setting text lays it out.
		jt.text = "1x0";
		// Widths: uv width x (0.5 * 2 * 30 / 10) x widthScale 1.1; "x" is not in the font: width 0.
		Near(0.99f, jt.wWidth);
		Vector3[] v = jt.mesh.vertices;
		// Worked: "1" is 0.2 × 3 × 1.1 = 0.66 wide, "x" 0, "0" 0.1 × 3 × 1.1 = 0.33; total 0.99
		// centred gives -0.495 to 0.165 for "1", the zero-width "x" at 0.165, and "0" from 0.165
		// to 0.495.
		Near(-0.495f, v[0].x); Near(0.5f, v[1].y); Near(0.165f, v[2].x);
		Near(0.165f, v[8].x); Near(0.495f, v[10].x);
		Assert.Equal(new Vector2(0.1f, 0.45f), jt.mesh.uv[0]);
		Assert.Equal(new Vector2(0.3f, 0.55f), jt.mesh.uv[2]);
		// The "x" quad, absent from the font, gets zero uv; vertices past the three letters stay
		// at zero.
		Assert.Equal(Vector2.zero, jt.mesh.uv[6]);
		Assert.Equal(Vector3.zero, v[12]);
	}

	[Fact]
	public void JTextSeparateAndDisplayTextPlaceOneRectPerLetter()
	{
		EngineHost.Reset();
		GameObject go = new GameObject("sep");
		JTextSeparate js = go.AddComponent<JTextSeparate>();
		js.jFont = new[] { Font(go) };
		js.myT = go.transform;
		js.letter_T = new Transform[0];
		js.textAnchor = TextAnchor.MiddleCenter;
		js.Init();
		js.letterHalfHeight = 0.5f;
		js.text = "10";
		Assert.Equal(2, go.transform.childCount);
		// Here the widths carry no 1.1: "1" is 0.6 and "0" 0.3, 0.9 in all centred from -0.45, so
		// "1" centres at -0.15 and "0" at 0.3, each quad centred on its own transform (half-widths
		// 0.3 and 0.15).
		Near(-0.15f, js.letter_T[0].localPosition.x);
		Near(0.3f, js.letter_T[1].localPosition.x);
		Near(0.3f, js.letter_Mesh[0].vertices[2].x);
		Near(0.15f, js.letter_Mesh[1].vertices[2].x);

		GameObject dgo = new GameObject("display");
		dgo.transform.position = new Vector3(5, 0, 0);
		DisplayText dt = dgo.AddComponent<DisplayText>();
		dt.templateString = "01";
		dt.texture = new Texture2D(100, 50);
		dt.letterStartX = new float[] { 0, 0.1f, 0.3f };
		dt.letterHalfHeight = 0.5f;
		dt.textMaterial = new Material(Shader.Find("x"));
		dt.textAnchor = TextAnchor.LowerLeft;
		dt.letter_T = new Transform[0];
		dt.ChangeText("10");
		Assert.Equal(2, dgo.transform.childCount);
		// With the lower-left anchor, "1" is 0.4 wide (centre 0.2) and "0" 0.2 wide (centre 0.5),
		// so in world space "0" sits at 5 + 0.5 = 5.5.
		Near(0.2f, dt.letter_T[0].localPosition.x);
		Near(5.5f, dt.letter_T[1].position.x);
		Near(0.2f, dt.letter_Mesh[0].vertices[2].x);
		// one template row of the six: 8 of the texture's 50 px
		Assert.Equal(new Vector2(0.3f, 0.16f), dt.letter_Mesh[0].uv[2]);
		dt.UpdateText();
		// After UpdateText the upper-left corner of "1" reads its left edge 0.1 at the same top
		// 0.16.
		Assert.Equal(new Vector2(0.1f, 0.16f), dt.letter_Mesh[0].uv[1]);
		// a character absent from the template (a space) is centred over, hidden and changed past
		dt.textAnchor = TextAnchor.MiddleCenter;
		dt.ChangeText("1 0");
		// The space takes no width: "1" (0.4) and "0" (0.2) make 0.6 centred from -0.3, so "1"
		// centres at -0.1 and "0", the third letter, at 0.2.
		Near(-0.1f, dt.letter_T[0].localPosition.x);
		Near(0.2f, dt.letter_T[2].localPosition.x);
		dt.rendererEnabled = false;
		Assert.False(dt.letter_R[2].enabled);
		dt.ChangeText("0");
		// The leftover letter objects are gone only after a frame, as Unity's Destroy is deferred
		// to the frame's end.
		EngineHost.Step(0.1f);
		Assert.Equal(1, dgo.transform.childCount);
	}

	[Fact]
	public void ModifyMeshAndCreateRectBuildTheRightVerticesAndUv()
	{
		EngineHost.Reset();
		Material mat = new Material(Shader.Find("x"));
		Transform quad = CreateRect.Create(1f, 0.5f, mat, new Float4(0.5f, 0f, 0.25f, 0.5f), BSGlobal.directionYpositiveAs64).transform;
		Mesh mesh = quad.GetComponent<MeshFilter>().sharedMesh;
		// Both size arguments are half-extents: 1 gives x ±1 and 0.5 gives y ±0.5; vertices run
		// lower-left, upper-left, upper-right, lower-right.
		Assert.Equal(new[] { new Vector3(-1, -0.5f, 0), new Vector3(-1, 0.5f, 0), new Vector3(1, 0.5f, 0), new Vector3(1, -0.5f, 0) }, mesh.vertices);
		// The Float4 is an origin (0.5, 0) and size (0.25, 0.5) in uv, so u runs 0.5 to 0.75 and v
		// 0 to 0.5.
		Assert.Equal(new[] { new Vector2(0.5f, 0), new Vector2(0.5f, 0.5f), new Vector2(0.75f, 0.5f), new Vector2(0.75f, 0) }, mesh.uv);
		Mesh flat = CreateRect.Create(1f, 0.5f, mat, (Float4)null, BSGlobal.directionXpositiveAs8).GetComponent<MeshFilter>().sharedMesh;
		// With this direction the rect lies in the x-z plane: its height goes into z and y is 0.
		Assert.Equal(new Vector3(1, 0, 0.5f), flat.vertices[2]);

		Transform[] pieces = ModifyMesh.Split(quad, 2, 2, mat);
		Assert.Equal(4, pieces.Length);
		Mesh p0 = pieces[0].GetComponent<MeshFilter>().sharedMesh, p3 = pieces[3].GetComponent<MeshFilter>().sharedMesh;
		// The split pieces sit at z -1, not the source's z 0.
		Assert.Equal(new Vector3(-1, -0.5f, -1), p0.vertices[0]);
		Assert.Equal(new Vector3(1, 0.5f, -1), p3.vertices[2]);
		// Neighbouring pieces meet at the rect's centre: the first piece's upper-right is the last
		// piece's lower-left.
		Assert.Equal(p0.vertices[2], p3.vertices[0]);
		Assert.Equal(new Vector2(0.75f, 0.5f), p3.uv[2]);

		// The returned vector is the offset applied: moving the pivot to the lower-left corner
		// shifts every vertex by (1, 0.5), so upper-right (1, 0.5) becomes (2, 1).
		Assert.Equal(new Vector3(1, 0.5f, 0), ModifyMesh.ChangePivotPoint(mesh, TextAnchor.LowerLeft));
		Assert.Equal(new Vector3(2, 1, 0), mesh.vertices[2]);
		ModifyMesh.FlipHorizontal(mesh);
		// Flipping swaps the u range within 0.5 to 0.75: lower-left now reads 0.75 and upper-right
		// 0.5.
		Assert.Equal(new Vector2(0.75f, 0), mesh.uv[0]);
		Assert.Equal(new Vector2(0.5f, 0.5f), mesh.uv[2]);

		// TrimMesh keeps only the triangles whose texture samples are all opaque: the right half.
		Texture2D tex = new Texture2D(4, 4);
		// Columns 0 and 1 are fully transparent and columns 2 and 3 opaque, so the kept geometry
		// must lie at x ≥ 0.
		for (int x = 0; x < 4; x++) for (int y = 0; y < 4; y++) tex.SetPixel(x, y, new Color(1, 1, 1, x < 2 ? 0 : 1));
		tex.Apply();
		Transform trim = CreateRect.Create(1f, 1f, new Material(Shader.Find("x")) { mainTexture = tex }, (Float4)null).transform;
		ModifyMesh.TrimMesh(trim, 2, 2);
		Mesh trimmed = trim.GetComponent<MeshFilter>().mesh;
		Assert.True(trimmed.vertices.Length > 0 && trimmed.vertices.Length < 48);
		foreach (Vector3 p in trimmed.vertices) Assert.True(p.x >= 0);
	}

	[Fact]
	public void RandLibPicksAndShufflesFollowTheTable()
	{
		// The flag is static and another test leaves it true, so it is cleared first or every draw
		// below would move the override cursor instead.
		RandLib.isOverride = false;
		RandLib.SetSeedForAll(2);
		Assert.Equal(new[] { 22, 43, 85, 148 }, new[] { RandLib._additionalSeed[0], RandLib._additionalSeed[1], RandLib._additionalSeed[2], RandLib._additionalSeed[3] });
		// The cursor advances before reading: entry 23 is 0.7971159.
		Assert.Equal(7, RandLib.Range(0, 10, RandLib.parrySequence));
		Assert.Equal(23, RandLib._additionalSeed[0]);
		int[] from = { 1, 2, 3, 4, 5 };
		int[] picked = RandLib.Shuffle(from, 5, 5, RandLib.misc);
		// Picking all five returns a permutation of the source, and the source keeps its order.
		Assert.Equal(from, picked.OrderForTest());
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, from);
		MIntArray mFrom = new MIntArray(new[] { 7, 8, 9 });
		MIntArray mPicked = RandLib.Shuffle(mFrom, 3, 2, RandLib.misc);
		Assert.Equal(2, mPicked.Length);
		Assert.NotEqual(mPicked[0], mPicked[1]);
		Assert.Equal(new[] { 7, 8, 9 }, new List<int>(mFrom).ToArray());
		// RandArray returns the very array it is given.
		Assert.Same(from, RandLib.RandArray(from, 5, RandLib.misc));
		int[] two = RandLib.Rand2Num(0, 5, RandLib.puzzle);
		Assert.NotEqual(two[0], two[1]);
		// While overriding, every sequence reads the override cursor.
		RandLib.isOverride = true;
		int before = RandLib._additionalSeed[RandLib.overrideSequence];
		RandLib.Range(0, 10, RandLib.parrySequence);
		RandLib.isOverride = false;
		Assert.Equal(before + 1, RandLib._additionalSeed[RandLib.overrideSequence]);
		// The override draw leaves the parry cursor untouched.
		Assert.Equal(23, RandLib._additionalSeed[0]);
	}

	[Fact]
	public void RandLibOverrideSeedReadsTheOverrideCursorWhileOverriding()
	{
		// Co-op refills draw with a seed: while overriding, each draw takes the next override entry (23, then 24).
		RandLib.isOverride = true;
		RandLib.SetOverrideSequenceIndex(22);
		// The cursor is set to 22, so this draw reads entry 23 and gives the same 7 as the parry
		// draw; the float draw then reads entry 24, whose 2.577491 in [0, 10) is that entry times
		// 10.
		int first = RandLib.RangeWithOverrideSeed(0, 10, 3);
		float second = RandLib.RangeWithOverrideSeed(0f, 10f, 3);
		RandLib.isOverride = false;
		Assert.Equal(7, first);
		Near(2.577491f, second);
		Assert.Equal(24, RandLib._additionalSeed[RandLib.overrideSequence]);
	}

	[Fact]
	public void ManagedFloatAndBoolCombineKeyedModifiers()
	{
		ManagedFloat mulFirst = new ManagedFloat(10), addFirst = new ManagedFloat(10, true);
		foreach (ManagedFloat m in new[] { mulFirst, addFirst }) { m.Add(2, "a"); m.Add(3, "a"); m.Multiply(2, "b"); }
		// Adds under one key sum (2 + 3 = 5): the default multiplies first, 10 × 2 + 5 = 25; the
		// true flag adds first, (10 + 5) × 2 = 30.
		Assert.Equal(25f, mulFirst.Value);
		Assert.Equal(30f, addFirst.Value);
		mulFirst.SetAbs(7, 1, "c");
		mulFirst.SetAbs(9, 2, "d");
		mulFirst.SetAbs(8, 2, "e");
		// The absolute value at level 2 outranks the one at level 1; of the two at level 2, 9
		// shows.
		Assert.Equal(9f, mulFirst.Value);
		Assert.Equal(25f, mulFirst.GetIgnoringAbsValKeyValue());
		mulFirst.Remove("d");
		// With "d" gone, "e" (8, level 2) still outranks "c" (7, level 1).
		Assert.Equal(8f, mulFirst.Value);
		mulFirst.Remove("e"); mulFirst.Remove("c"); mulFirst.Remove("b");
		// With every absolute value and the multiplier removed, only the adds remain: 10 + 5 = 15.
		Assert.Equal(15f, mulFirst.Value);
		ManagedBool mb = new ManagedBool(false);
		Assert.True(mb.SetTrue("a"));
		// SetTrue reports false when the key is already set.
		Assert.False(mb.SetTrue("a"));
		mb.SetTrue("b");
		mb.SetFalse("a");
		// The bool stays true while any key holds it; it turns false only when "b", the last key,
		// is cleared.
		Assert.True(mb.isTrue);
		mb.SetFalse("b");
		Assert.True(mb.isFalse);
	}

	class Observer : IMNotificationObserver
	{
		public List<string> got = new List<string>();
		/// <summary>
		/// Records id and userInfo; a null userInfo leaves nothing after the colon.
		/// </summary>
		public void HandleNotification(MNotificationIndex id, object sender = null, object userInfo = null) { got.Add(id + ":" + userInfo); }
	}

	[Fact]
	public void NotificationControllerDeliversToRegisteredObservers()
	{
		MNotificationController hub = MNotificationController.Instance();
		Observer a = new Observer(), b = new Observer();
		hub.RegisterObserver(a, MNotificationIndex.GamePlay_EnterGame);
		hub.RegisterObserver(b, MNotificationIndex.GamePlay_EnterGame);
		hub.RegisterObserver(b, MNotificationIndex.CardIcon_SkinChange);
		hub.PostNotification(MNotificationIndex.GamePlay_EnterGame, this, "x");
		// One call removes b from every index it was registered for: b gets neither the second
		// EnterGame nor SkinChange.
		hub.UnregisterObserver(b);
		hub.PostNotification(MNotificationIndex.GamePlay_EnterGame);
		hub.PostNotification(MNotificationIndex.CardIcon_SkinChange);
		// The hub comes from Instance() and is shared, so a is removed too before the asserts.
		hub.UnregisterObserver(a);
		Assert.Equal(new[] { "GamePlay_EnterGame:x", "GamePlay_EnterGame:" }, a.got.ToArray());
		Assert.Equal(new[] { "GamePlay_EnterGame:x" }, b.got.ToArray());
	}

	static void TouchAt(Vector2 pos, TouchPhase phase)
	{
		// One touch is set and one 1/60 s step is run, so the detector sees exactly that phase in
		// exactly one frame.
		EngineHost.SetTouches(new Touch { position = pos, phase = phase });
		EngineHost.Step(1f / 60f);
	}

	[Fact]
	public void ButtonDetectionFiresDownAndUpOnARayHit()
	{
		EngineHost.Reset();
		GameObject cam = new GameObject("cam");
		cam.transform.position = new Vector3(0, 0, -10);
		cam.AddComponent<Camera>().orthographic = true;
		ButtonDetection detection = cam.AddComponent<ButtonDetection>();
		GameObject button = new GameObject("button");
		button.layer = 8;
		button.AddComponent<BoxCollider>();
		GUI_Button gui = button.AddComponent<GUI_Button>();
		var log = new List<string>();
		gui.buttonDownEvent += t => log.Add("down " + t.name);
		gui.buttonDownWithFingerPosEvent += p => log.Add("pos " + p.x);
		gui.buttonUpEvent += (t, i) => log.Add("up " + i);
		detection.globalMouseUpEvent += () => log.Add("global up");
		Vector2 center = new Vector2(Screen.width / 2f, Screen.height / 2f);
		TouchAt(center, TouchPhase.Began);
		TouchAt(center, TouchPhase.Ended);
		TouchAt(Vector2.zero, TouchPhase.Began);
		detection.Disable("dialog");
		TouchAt(center, TouchPhase.Began);
		Assert.False(detection.enabled);
		// The release logs the global up before the button's up, and the button's up passes -1;
		// the press off the button and the press while disabled add nothing.
		Assert.Equal(new[] { "down button", "pos 0", "global up", "up -1" }, log.ToArray());
	}

	[Fact]
	public void ButtonDetectionAndCamControlIgnoreStaleAndBlockedPresses()
	{
		EngineHost.Reset();
		GameObject cam = new GameObject("cam");
		cam.transform.position = new Vector3(0, 0, -10);
		cam.AddComponent<Camera>().orthographic = true;
		cam.AddComponent<ButtonDetection>();
		GameObject button = new GameObject("button");
		button.layer = 8;
		button.AddComponent<BoxCollider>();
		int ups = 0;
		button.AddComponent<GUI_Button>().buttonUpEvent += (t, i) => ups++;
		Vector2 center = new Vector2(Screen.width / 2f, Screen.height / 2f);
		// Pressed on the button and released off it, then pressed on empty space and released over it: no click.
		TouchAt(center, TouchPhase.Began);
		TouchAt(Vector2.zero, TouchPhase.Ended);
		TouchAt(Vector2.zero, TouchPhase.Began);
		TouchAt(center, TouchPhase.Ended);
		Assert.Equal(0, ups);

		// A camera set up while all input is off gets its detector off too, until input comes back.
		CamControl.DisableAllInput("dialog");
		GameObject late = new GameObject("late");
		late.AddComponent<Camera>();
		ButtonDetection lateDetection = late.AddComponent<ButtonDetection>();
		TestCam lateCam = late.AddComponent<TestCam>();
		lateCam.Init();
		Assert.False(lateDetection.enabled);
		CamControl.EnableAllInput("dialog");
		Assert.True(lateDetection.enabled);
		lateCam.Destroy();
	}

	class TestCam : CamControl
	{
		/// <summary>
		/// These fixed sizes replace what the camera would measure, so the edges CamControl derives
		/// from them can be checked by hand.
		/// </summary>
		protected override void _Init() { width = 10; height = 20; wholeScreenWidth = 12; wholeScreenHeight = 20; widthInPixel = 500; }
	}

	[Fact]
	public void CamControlMeasuresFromTheCameraAndSwitchesInput()
	{
		EngineHost.Reset();
		GameObject go = new GameObject("cam");
		go.AddComponent<Camera>();
		ButtonDetection detection = go.AddComponent<ButtonDetection>();
		TestCam cam = go.AddComponent<TestCam>();
		go.transform.position = new Vector3(2, 3, -10);
		cam.Init();
		// Worked from (2, 3): top 3 + 20/2 = 13, bottom -7, left 2 - 10/2 = -3, right 7,
		// whole-screen left 2 - 12/2 = -4, pixel-to-world 10 / 500 = 0.02.
		Assert.Equal(new[] { 13f, -7f, -3f, 7f, -4f, 0.02f }, new[] { cam.top, cam.bottom, cam.left, cam.right, cam.wholeScreenLeft, cam.pixelToWorldPos });
		go.transform.position = new Vector3(0, 0, -10);
		cam.Init();
		Assert.Equal(10f, cam.top);
		Assert.Same(detection, cam.buttonDetection);
		CamControl.DisableAllInput("a");
		CamControl.DisableAllInput("b");
		CamControl.EnableAllInput("a");
		// Input is switched by key: it stays off while "b" still holds it and comes back when the
		// last key is released.
		Assert.False(detection.enabled);
		CamControl.EnableAllInput("b");
		Assert.True(detection.enabled);
		cam.Destroy();
	}
}

static class TestOrder
{
	/// <summary>
	/// Sorts a copy, so a shuffled result can be compared with its source regardless of order while
	/// the result itself stays as drawn.
	/// </summary>
	public static int[] OrderForTest(this int[] a) { int[] c = (int[])a.Clone(); System.Array.Sort(c); return c; }
}
