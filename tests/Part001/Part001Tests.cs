// Part 001 (OBDEZA library): one test per job, then the rules the jobs rest on.
using System.Collections.Generic;
using OBDEZA;
using UnityEngine;
using Xunit;

public class Part001Tests
{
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

	static void Near(float expected, float actual, float eps = 1e-3f)
	{
		Assert.InRange(actual, expected - eps, expected + eps);
	}

	[Fact]
	public void AniLibTweensReachTargetsAndEndWithTheirAction()
	{
		Boot();
		Transform pos = NewT(), scale = NewT(), rot = NewT(), color = NewT(), spring = NewT();
		color.gameObject.AddComponent<MeshRenderer>().material = new Material(Shader.Find("x"));
		var ended = new List<string>();
		AniLib.PositionOnce_ConstVelocity(pos, new Vector3(3, 0, 0), 0.5f).CreateEnd(AniEndAction.doNothing, t => ended.Add("pos"));
		AniLib.ScaleOnce_ConstVelocity(scale, new Vector3(2, 2, 2), 0.5f).CreateEnd(AniEndAction.disableGO, t => ended.Add("scale"));
		AniLib.RotateX_AniCurve(rot, new[] { new Keyframe(0, 0), new Keyframe(0.5f, 90) }).CreateEnd(1f, AniEndAction.destroyGO, t => ended.Add("rot"));
		AniLib.ColorOnce_ConstVelocity(color, 0f, 0.5f);
		float selfValue = -1;
		AniLib.Self_AniCurve((float v, ref bool stop) => selfValue = v, new[] { new Keyframe(0, 0), new Keyframe(1, 10) });
		AniLib.ScaleOnce_Spring(spring).CreateEnd(AniEndAction.disableR, t => ended.Add("spring"));
		spring.gameObject.AddComponent<MeshRenderer>();
		EngineHost.RunFrames(90);
		Assert.Equal(new Vector3(3, 0, 0), pos.position);
		Assert.Equal(new Vector3(2, 2, 2), scale.localScale);
		Assert.False(scale.gameObject.activeSelf);
		Assert.True(rot == null);
		Assert.Equal(0f, color.GetComponent<Renderer>().material.color.a);
		Assert.Equal(10f, selfValue);
		Assert.False(spring.GetComponent<Renderer>().enabled);
		Assert.Equal(new[] { "pos", "scale", "spring", "rot" }, ended.ToArray());
	}

	[Fact]
	public void AniPauseResumeAndCreateEndAfterSelfEnd()
	{
		Boot();
		Transform t = NewT();
		Ani ani = AniLib.PositionX_AniCurve(t, new[] { new Keyframe(0, 0), new Keyframe(1, 1) });
		int finished = 0;
		ani.CreateEnd(2f, AniEndAction.doNothing, x => finished++);
		EngineHost.RunFrames(30);
		ani.Pause();
		float x0 = t.position.x;
		EngineHost.RunFrames(30);
		Assert.Equal(x0, t.position.x);
		Assert.False(ani.isPlaying);
		ani.Resume();
		EngineHost.RunFrames(200);
		Assert.Equal(1f, t.position.x);
		// Ended at aimTime by itself; the later CreateEnd timer does not end it twice.
		Assert.Equal(1, finished);
	}

	// A font strip of two glyphs, "0" 10 px and "1" 20 px wide, 30 x 10 px in a 100 x 100 texture.
	static JFont Font(GameObject go)
	{
		JFont f = go.AddComponent<JFont>();
		f.templateString = "01";
		f.widthInPixel = new float[] { 0, 10, 30 };
		f.textureWidth = f.textureHeight = 100;
		f.stringWidth = 30;
		f.stringHeight = 10;
		f.centerX = 15;
		f.centerY = new float[] { 50 };
		f.text_Mat = new Material(Shader.Find("x"));
		return f;
	}

	[Fact]
	public void JTextLaysOutOneQuadPerLetterWithTheFontWidths()
	{
		EngineHost.Reset();
		GameObject go = new GameObject("text");
		go.SetActive(false);
		go.AddComponent<MeshFilter>();
		JText jt = go.AddComponent<JText>();
		jt.myR = go.AddComponent<MeshRenderer>();
		jt.jFont = new[] { Font(go) };
		jt.textAnchor = TextAnchor.MiddleCenter;
		go.SetActive(true);
		jt.Init();
		jt.letterHalfHeight = 0.5f;
		jt.text = "1x0";
		// Widths: uv width x (0.5 * 2 * 30 / 10) x widthScale 1.1; "x" is not in the font: width 0.
		Near(0.99f, jt.wWidth);
		Vector3[] v = jt.mesh.vertices;
		Near(-0.495f, v[0].x); Near(0.5f, v[1].y); Near(0.165f, v[2].x);
		Near(0.165f, v[8].x); Near(0.495f, v[10].x);
		Assert.Equal(new Vector2(0.1f, 0.45f), jt.mesh.uv[0]);
		Assert.Equal(new Vector2(0.3f, 0.55f), jt.mesh.uv[2]);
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
		js.Init();
		js.letterHalfHeight = 0.5f;
		js.text = "10";
		Assert.Equal(2, go.transform.childCount);
		Near(0.3f, js.letter_T[0].localPosition.x);
		Near(0.75f, js.letter_T[1].localPosition.x);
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
		dt.textAnchor = TextAnchor.MiddleCenter;
		dt.letter_T = new Transform[0];
		dt.ChangeText("10");
		Assert.Equal(2, dgo.transform.childCount);
		Near(-0.1f, dt.letter_T[0].localPosition.x);
		Near(5.2f, dt.letter_T[1].position.x);
		Near(0.2f, dt.letter_Mesh[0].vertices[2].x);
		Assert.Equal(new Vector2(0.3f, 1f), dt.letter_Mesh[0].uv[2]);
	}

	[Fact]
	public void ModifyMeshAndCreateRectBuildTheRightVerticesAndUv()
	{
		EngineHost.Reset();
		Material mat = new Material(Shader.Find("x"));
		Transform quad = CreateRect.Create(1f, 0.5f, mat, new Float4(0.5f, 0f, 0.25f, 0.5f), BSGlobal.directionYpositiveAs64).transform;
		Mesh mesh = quad.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(new[] { new Vector3(-1, -0.5f, 0), new Vector3(-1, 0.5f, 0), new Vector3(1, 0.5f, 0), new Vector3(1, -0.5f, 0) }, mesh.vertices);
		Assert.Equal(new[] { new Vector2(0.5f, 0), new Vector2(0.5f, 0.5f), new Vector2(0.75f, 0.5f), new Vector2(0.75f, 0) }, mesh.uv);
		Mesh flat = CreateRect.Create(1f, 0.5f, mat, (Float4)null, BSGlobal.directionXpositiveAs8).GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(new Vector3(1, 0, 0.5f), flat.vertices[2]);

		Transform[] pieces = ModifyMesh.Split(quad, 2, 2, mat);
		Assert.Equal(4, pieces.Length);
		Mesh p0 = pieces[0].GetComponent<MeshFilter>().sharedMesh, p3 = pieces[3].GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(new Vector3(-1, -0.5f, -1), p0.vertices[0]);
		Assert.Equal(new Vector3(1, 0.5f, -1), p3.vertices[2]);
		Assert.Equal(p0.vertices[2], p3.vertices[0]);
		Assert.Equal(new Vector2(0.75f, 0.5f), p3.uv[2]);

		Assert.Equal(new Vector3(1, 0.5f, 0), ModifyMesh.ChangePivotPoint(mesh, TextAnchor.LowerLeft));
		Assert.Equal(new Vector3(2, 1, 0), mesh.vertices[2]);
		ModifyMesh.FlipHorizontal(mesh);
		Assert.Equal(new Vector2(0.75f, 0), mesh.uv[0]);
		Assert.Equal(new Vector2(0.5f, 0.5f), mesh.uv[2]);

		// TrimMesh keeps only the triangles whose texture samples are all opaque: the right half.
		Texture2D tex = new Texture2D(4, 4);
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
		RandLib.isOverride = false;
		RandLib.SetSeedForAll(2);
		Assert.Equal(new[] { 22, 43, 85, 148 }, new[] { RandLib._additionalSeed[0], RandLib._additionalSeed[1], RandLib._additionalSeed[2], RandLib._additionalSeed[3] });
		// The cursor advances before reading: entry 23 is 0.7971159.
		Assert.Equal(7, RandLib.Range(0, 10, RandLib.parrySequence));
		Assert.Equal(23, RandLib._additionalSeed[0]);
		int[] from = { 1, 2, 3, 4, 5 };
		int[] picked = RandLib.Shuffle(from, 5, 5, RandLib.misc);
		Assert.Equal(from, picked.OrderForTest());
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, from);
		MIntArray mFrom = new MIntArray(new[] { 7, 8, 9 });
		MIntArray mPicked = RandLib.Shuffle(mFrom, 3, 2, RandLib.misc);
		Assert.Equal(2, mPicked.Length);
		Assert.NotEqual(mPicked[0], mPicked[1]);
		Assert.Equal(new[] { 7, 8, 9 }, new List<int>(mFrom).ToArray());
		Assert.Same(from, RandLib.RandArray(from, 5, RandLib.misc));
		int[] two = RandLib.Rand2Num(0, 5, RandLib.puzzle);
		Assert.NotEqual(two[0], two[1]);
		// While overriding, every sequence reads the override cursor.
		RandLib.isOverride = true;
		int before = RandLib._additionalSeed[RandLib.overrideSequence];
		RandLib.Range(0, 10, RandLib.parrySequence);
		RandLib.isOverride = false;
		Assert.Equal(before + 1, RandLib._additionalSeed[RandLib.overrideSequence]);
		Assert.Equal(23, RandLib._additionalSeed[0]);
	}

	[Fact]
	public void ObfuscatedValuesReadBackWhatWasWritten()
	{
		MIntParam i = new MIntParam(-5);
		Assert.Equal(-5, i.Value);
		i.Value = int.MaxValue;
		Assert.Equal(int.MaxValue, (int)i);
		MFloatParam f = new MFloatParam(1.25f);
		f.Value = -3.5f;
		Assert.Equal(-3.5f, f.Value);
		MBoolParam b = new MBoolParam(true);
		Assert.True(b.Value);
		b.Value = false;
		Assert.False(b.Value);
		MFloatArray fa = new MFloatArray(new float[] { 1, 2 });
		fa[1] = 4.5f;
		fa.Add(6);
		Assert.Equal(new float[] { 1, 4.5f, 6 }, new[] { fa[0], fa[1], fa[2] });
		MBoolArray ba = new MBoolArray(new[] { true, false });
		ba[1] = true;
		Assert.True(ba[0] && ba[1]);
		MIntArray ia = new MIntArray(3);
		ia[2] = 42;
		MIntArray clone = ia.Clone();
		clone[2] = 1;
		Assert.Equal(42, ia[2]);
		Assert.Equal(2, MIntArray.IndexOf(ia, 42));
		MxByte4 cell = MSyvoriaPool.Instance().Acquire();
		Assert.Equal(0, cell.getInt());
		cell.setFloat(0.5f);
		Assert.Equal(0.5f, cell.getFloat());
		Assert.Equal(0x3F800000, MxByte4.FloatToInt(1f));
		MSyvoriaPool.Instance().Release(cell);
	}

	[Fact]
	public void ManagedFloatAndBoolCombineKeyedModifiers()
	{
		ManagedFloat mulFirst = new ManagedFloat(10), addFirst = new ManagedFloat(10, true);
		foreach (ManagedFloat m in new[] { mulFirst, addFirst }) { m.Add(2, "a"); m.Add(3, "a"); m.Multiply(2, "b"); }
		Assert.Equal(25f, mulFirst.Value);
		Assert.Equal(30f, addFirst.Value);
		mulFirst.SetAbs(7, 1, "c");
		mulFirst.SetAbs(9, 2, "d");
		mulFirst.SetAbs(8, 2, "e");
		Assert.Equal(9f, mulFirst.Value);
		Assert.Equal(25f, mulFirst.GetIgnoringAbsValKeyValue());
		mulFirst.Remove("d");
		Assert.Equal(8f, mulFirst.Value);
		mulFirst.Remove("e"); mulFirst.Remove("c"); mulFirst.Remove("b");
		Assert.Equal(15f, mulFirst.Value);
		ManagedBool mb = new ManagedBool(false);
		Assert.True(mb.SetTrue("a"));
		Assert.False(mb.SetTrue("a"));
		mb.SetTrue("b");
		mb.SetFalse("a");
		Assert.True(mb.isTrue);
		mb.SetFalse("b");
		Assert.True(mb.isFalse);
	}

	class Observer : IMNotificationObserver
	{
		public List<string> got = new List<string>();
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
		hub.UnregisterObserver(b);
		hub.PostNotification(MNotificationIndex.GamePlay_EnterGame);
		hub.PostNotification(MNotificationIndex.CardIcon_SkinChange);
		hub.UnregisterObserver(a);
		Assert.Equal(new[] { "GamePlay_EnterGame:x", "GamePlay_EnterGame:" }, a.got.ToArray());
		Assert.Equal(new[] { "GamePlay_EnterGame:x" }, b.got.ToArray());
	}

	[System.Serializable]
	class Save { public int level; public List<string> items = new List<string>(); }

	[Fact]
	public void DeepCloneReturnsAnEqualSeparateObject()
	{
		Save s = new Save { level = 3 };
		s.items.Add("gem");
		Save c = UnsortedLib.DeepClone(s);
		Assert.NotSame(s, c);
		Assert.NotSame(s.items, c.items);
		Assert.Equal(3, c.level);
		Assert.Equal(s.items, c.items);
	}
}

static class TestOrder
{
	public static int[] OrderForTest(this int[] a) { int[] c = (int[])a.Clone(); System.Array.Sort(c); return c; }
}
