using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The menus' shared looping animations, all on one clock so that everything that beats, blinks or swaps does
/// it together: texts that take turns (TextToggle), objects that beat (HeartBeat, GetHeartBeat, WorldMapIcon),
/// glows (EnergyCrystal), sets of sprites (and texts) that swap in turns, colour changes, and the shared
/// materials whose colour beats (redBeatText_M ...) and the turning aura angles. A hidden object drives them
/// each frame; `enable` false pauses them all. alphaForDetect is the beat's current strength (0..1) and
/// updateVal changes sign at every beat, so a caller can do something once per beat.
/// </summary>
public class PresetAnimation : MonoBehaviour {

	/// <summary>Marks a widget that swaps or alternates its sprites' colours through PresetAnimation.</summary>
	public interface ICanAlternatingColor {
	}

	public const float BEAT_TIME = 1f;			// one beat (heart beats, beating colours)
	public const float TOGGLE_TIME = 2f;		// each text / set shows this long
	public const float AURA_DEGREE_PER_SECOND = 90f;

	public static bool enable = true;
	public static float alphaForDetect;
	public static int updateVal = 1;
	public static Vector3 selectedAura_V3 = Vector3.zero;
	public static Vector3 chatAura_V3 = Vector3.zero;

	static float _clock;
	static PresetAnimation _runner;
	static readonly Dictionary<string, Material> _materials = new Dictionary<string, Material>();

	static void EnsureRunner() {
		if (_runner == null) {
			GameObject go = new GameObject("[PresetAnimation]");
			DontDestroyOnLoad(go);
			_runner = go.AddComponent<PresetAnimation>();
		}
	}

	/// <summary>0 at the start of each beat, 1 at its middle, back to 0 at its end.</summary>
	public static float Beat {
		get { return 0.5f - 0.5f * Mathf.Cos(_clock / BEAT_TIME * Mathf.PI * 2f); }
	}

	/// <summary>Which of n turns is showing now.</summary>
	static int Turn(int n) {
		return n <= 0 ? 0 : (int)(_clock / TOGGLE_TIME) % n;
	}

	void Update() {
		if (!enable) {
			return;
		}
		_clock += Time.deltaTime;
		alphaForDetect = Beat;
		if ((int)((_clock - Time.deltaTime) / BEAT_TIME) != (int)(_clock / BEAT_TIME)) {
			updateVal = -updateVal;
		}
		selectedAura_V3 = new Vector3(0f, 0f, (_clock * AURA_DEGREE_PER_SECOND) % 360f);
		chatAura_V3 = new Vector3(0f, 0f, -(_clock * AURA_DEGREE_PER_SECOND) % 360f);
		UpdateMaterials();
		TextToggle.Tick();
		ScrollMenuOptionTextToggle.Tick();
		HeartBeat.Tick();
		GetHeartBeat.Tick();
		WorldMapIcon.Tick();
		WorldMapNextIcon.Tick();
		EnergyCrystal.Tick();
		MultiSpriteSwaps.Tick();
		MultiSpriteNTextSwaps.Tick();
		SpriteShareColor.Tick();
		TextColorChange.Tick();
		AlternatingGO.Tick();
	}

	///////////////////////////////////////////////////////////////
	// shared materials
	///////////////////////////////////////////////////////////////

	static Material SharedMaterial(string name, Color color) {
		EnsureRunner();
		Material m;
		if (!_materials.TryGetValue(name, out m) || m == null) {
			m = new Material(Shader.Find("Unlit/Transparent Colored"));
			m.name = name;
			m.color = color;
			_materials[name] = m;
		}
		return m;
	}

	public static Material redBeatText_M { get { return SharedMaterial("redBeatText", Color.red); } }
	public static Material greenBeatText_M { get { return SharedMaterial("greenBeatText", Color.green); } }
	public static Material blueYellowBeatText_M { get { return SharedMaterial("blueYellowBeatText", new Color(0.3f, 0.6f, 1f, 1f)); } }
	public static Material heartBeatText_M { get { return SharedMaterial("heartBeatText", Color.white); } }
	public static Material pairSwapText01_M { get { return SharedMaterial("pairSwapText01", Color.white); } }
	public static Material pairSwapText02_M { get { return SharedMaterial("pairSwapText02", new Color(1f, 1f, 1f, 0f)); } }

	static void UpdateMaterials() {
		float b = Beat;
		Material m;
		if (_materials.TryGetValue("redBeatText", out m) && m != null) m.color = Color.Lerp(Color.white, Color.red, b);
		if (_materials.TryGetValue("greenBeatText", out m) && m != null) m.color = Color.Lerp(Color.white, Color.green, b);
		if (_materials.TryGetValue("blueYellowBeatText", out m) && m != null) m.color = Color.Lerp(new Color(0.3f, 0.6f, 1f, 1f), Color.yellow, b);
		if (_materials.TryGetValue("heartBeatText", out m) && m != null) m.color = new Color(1f, 1f, 1f, 0.4f + 0.6f * (1f - b));
		// The pair takes turns: one shows while the other is hidden.
		bool first = Turn(2) == 0;
		if (_materials.TryGetValue("pairSwapText01", out m) && m != null) m.color = new Color(1f, 1f, 1f, first ? 1f : 0f);
		if (_materials.TryGetValue("pairSwapText02", out m) && m != null) m.color = new Color(1f, 1f, 1f, first ? 0f : 1f);
	}

	static readonly Dictionary<string, Material> _cardBackgrounds = new Dictionary<string, Material>();

	/// <summary>
	/// The card icon background for a rarity, star count, element and supreme evolution: one shared material per
	/// kind, tinted by the element, brighter for rarer cards.
	/// </summary>
	public static Material GetCardIconBackgroundMaterial(Monster.RareType rare, int star, Element.ID element, int supremeEvolveRate) {
		return CardBackground("bg", rare, star, element, supremeEvolveRate, 1f);
	}

	/// <summary>The shine laid over that background (same kinds, translucent).</summary>
	public static Material GetCardIconBackgroundMaterialOverlay(Monster.RareType rare, int star, Element.ID element, int supremeEvolveRate) {
		return CardBackground("overlay", rare, star, element, supremeEvolveRate, 0.5f);
	}

	static Material CardBackground(string kind, Monster.RareType rare, int star, Element.ID element, int supremeEvolveRate, float alpha) {
		string key = kind + "_" + (int)rare + "_" + star + "_" + (int)element + "_" + supremeEvolveRate;
		Material m;
		if (!_cardBackgrounds.TryGetValue(key, out m) || m == null) {
			Color c;
			switch (element) {
				case Element.ID.WATER: c = new Color(0.3f, 0.5f, 1f); break;
				case Element.ID.FIRE: c = new Color(1f, 0.35f, 0.25f); break;
				default: c = new Color(0.8f, 0.8f, 0.8f); break;
			}
			int level = Mathf.Clamp(Mathf.Max((int)rare, star) + (supremeEvolveRate > 0 ? 1 : 0), 1, 8);
			float bright = 0.5f + 0.5f * level / 8f;
			m = new Material(Shader.Find("Unlit/Transparent Colored"));
			m.name = "CardIconBackground_" + key;
			m.color = new Color(c.r * bright, c.g * bright, c.b * bright, alpha);
			_cardBackgrounds[key] = m;
		}
		return m;
	}

	///////////////////////////////////////////////////////////////
	// texts taking turns
	///////////////////////////////////////////////////////////////

	/// <summary>The texts take turns on the TextContent, TOGGLE_TIME each; Stop ends it (and shows the given text).</summary>
	public static class TextToggle {
		internal static readonly Dictionary<TextContent, string[]> items = new Dictionary<TextContent, string[]>();
		static readonly Dictionary<TextContent, int> shown = new Dictionary<TextContent, int>();

		public static void Start(TextContent tc, params string[] texts) {
			if (tc == null) {
				return;
			}
			EnsureRunner();
			items[tc] = texts ?? new string[0];
			shown[tc] = -1;
			Show(tc);
		}

		public static void Start(TextContent tc, List<string> texts) {
			Start(tc, texts == null ? null : texts.ToArray());
		}

		public static void Stop(TextContent tc, string text = null) {
			if (tc == null) {
				return;
			}
			items.Remove(tc);
			shown.Remove(tc);
			if (text != null) {
				tc.Text = text;
			}
		}

		static void Show(TextContent tc) {
			string[] texts = items[tc];
			if (texts.Length == 0) {
				return;
			}
			int turn = Turn(texts.Length);
			if (shown[tc] != turn) {
				shown[tc] = turn;
				tc.Text = texts[turn];
			}
		}

		internal static void Tick() {
			foreach (TextContent tc in new List<TextContent>(items.Keys)) {
				if (tc == null) {
					items.Remove(tc);
					shown.Remove(tc);
					continue;
				}
				Show(tc);
			}
		}
	}

	/// <summary>TextToggle for the scroll menu options (their own set, stopped with them).</summary>
	public static class ScrollMenuOptionTextToggle {
		static readonly HashSet<TextContent> mine = new HashSet<TextContent>();

		public static void Start(TextContent tc, params string[] texts) {
			mine.Add(tc);
			TextToggle.Start(tc, texts);
		}

		public static void Stop(TextContent tc) {
			mine.Remove(tc);
			TextToggle.Stop(tc);
		}

		internal static void Tick() {
			mine.RemoveWhere(tc => tc == null || !TextToggle.items.ContainsKey(tc));
		}
	}

	///////////////////////////////////////////////////////////////
	// beats
	///////////////////////////////////////////////////////////////

	/// <summary>Scales registered transforms by 1 + amount x beat, back to their own scale on Stop.</summary>
	class Beater {
		readonly float amount;
		readonly Dictionary<Transform, Vector3> items = new Dictionary<Transform, Vector3>();
		readonly Dictionary<Transform, Action> onBeat = new Dictionary<Transform, Action>();

		public Beater(float amount) {
			this.amount = amount;
		}

		public void Start(Transform t, Action everyBeat = null) {
			if (t == null) {
				return;
			}
			EnsureRunner();
			if (!items.ContainsKey(t)) {
				items[t] = t.localScale;
			}
			if (everyBeat != null) {
				onBeat[t] = everyBeat;
			}
		}

		public void Stop(Transform t) {
			Vector3 s;
			if (t != null && items.TryGetValue(t, out s)) {
				t.localScale = s;
			}
			items.Remove(t);
			onBeat.Remove(t);
		}

		public void Tick() {
			bool newBeat = (int)((_clock - Time.deltaTime) / BEAT_TIME) != (int)(_clock / BEAT_TIME);
			foreach (Transform t in new List<Transform>(items.Keys)) {
				if (t == null) {
					items.Remove(t);
					onBeat.Remove(t);
					continue;
				}
				t.localScale = items[t] * (1f + amount * Beat);
				Action a;
				if (newBeat && onBeat.TryGetValue(t, out a)) {
					a();
				}
			}
		}
	}

	public static class HeartBeat {
		static readonly Beater beater = new Beater(0.1f);
		public static void Start(GameObject go) { if (go != null) beater.Start(go.transform); }
		public static void Stop(GameObject go) { if (go != null) beater.Stop(go.transform); }
		internal static void Tick() { beater.Tick(); }
	}

	public static class GetHeartBeat {
		static readonly Beater beater = new Beater(0.15f);
		public static void Start(tk2dSprite sprite) { if (sprite != null) beater.Start(sprite.transform); }
		public static void Stop(tk2dSprite sprite) { if (sprite != null) beater.Stop(sprite.transform); }
		internal static void Tick() { beater.Tick(); }
	}

	/// <summary>The world map's badges beat until they are gone.</summary>
	public static class WorldMapIcon {
		static readonly Beater beater = new Beater(0.2f);
		public static void Start(tk2dSprite sprite) { if (sprite != null) beater.Start(sprite.transform); }
		internal static void Tick() { beater.Tick(); }
	}

	/// <summary>The world map's "next" marker beats and calls back at every beat.</summary>
	public static class WorldMapNextIcon {
		static readonly Beater beater = new Beater(0.2f);
		public static void Start(tk2dSprite sprite, Action everyBeat) { if (sprite != null) beater.Start(sprite.transform, everyBeat); }
		internal static void Tick() { beater.Tick(); }
	}

	/// <summary>The sprite glows: its alpha goes with the beat; Stop gives it its colour back.</summary>
	public static class EnergyCrystal {
		static readonly Dictionary<tk2dSprite, Color> items = new Dictionary<tk2dSprite, Color>();

		public static void Start(tk2dSprite sprite) {
			if (sprite == null) {
				return;
			}
			EnsureRunner();
			if (!items.ContainsKey(sprite)) {
				items[sprite] = sprite.color;
			}
		}

		public static void Stop(tk2dSprite sprite) {
			Color c;
			if (sprite != null && items.TryGetValue(sprite, out c)) {
				sprite.color = c;
			}
			items.Remove(sprite);
		}

		internal static void Tick() {
			foreach (tk2dSprite s in new List<tk2dSprite>(items.Keys)) {
				if (s == null) {
					items.Remove(s);
					continue;
				}
				Color c = items[s];
				c.a = items[s].a * (0.3f + 0.7f * Beat);
				s.color = c;
			}
		}
	}

	///////////////////////////////////////////////////////////////
	// sets taking turns
	///////////////////////////////////////////////////////////////

	static void ShowAll(Component[] parts, bool show) {
		if (parts == null) {
			return;
		}
		foreach (Component c in parts) {
			if (c != null) {
				c.gameObject.SetActive(show);
			}
		}
	}

	/// <summary>Two sets of sprites take turns to show; Stop leaves the first set showing.</summary>
	public static class MultiSpriteSwaps {
		static readonly List<KeyValuePair<tk2dSprite[], tk2dSprite[]>> items = new List<KeyValuePair<tk2dSprite[], tk2dSprite[]>>();

		public static void Start(tk2dSprite[] set1, tk2dSprite[] set2) {
			EnsureRunner();
			items.Add(new KeyValuePair<tk2dSprite[], tk2dSprite[]>(set1, set2));
			Tick();
		}

		public static void Stop(tk2dSprite[] set1, tk2dSprite[] set2) {
			items.RemoveAll(p => p.Key == set1 && p.Value == set2);
			ShowAll(set1, true);
			ShowAll(set2, false);
		}

		internal static void Tick() {
			bool first = Turn(2) == 0;
			foreach (KeyValuePair<tk2dSprite[], tk2dSprite[]> p in items) {
				ShowAll(p.Key, first);
				ShowAll(p.Value, !first);
			}
		}
	}

	/// <summary>A set of sprites and a set of texts take turns to show; Stop leaves the sprites showing.</summary>
	public static class MultiSpriteNTextSwaps {
		static readonly List<KeyValuePair<tk2dSprite[], TextContent[]>> items = new List<KeyValuePair<tk2dSprite[], TextContent[]>>();

		public static void Start(tk2dSprite[] sprites, TextContent[] texts) {
			EnsureRunner();
			items.Add(new KeyValuePair<tk2dSprite[], TextContent[]>(sprites, texts));
			Tick();
		}

		public static void Stop(tk2dSprite[] sprites, TextContent[] texts) {
			items.RemoveAll(p => p.Key == sprites && p.Value == texts);
			ShowAll(sprites, true);
			ShowAll(texts, false);
		}

		internal static void Tick() {
			bool first = Turn(2) == 0;
			foreach (KeyValuePair<tk2dSprite[], TextContent[]> p in items) {
				ShowAll(p.Key, first);
				ShowAll(p.Value, !first);
			}
		}
	}

	/// <summary>Single objects taking turns in groups; Stop takes the object's group out and shows the object.</summary>
	public static class AlternatingGO {
		static readonly List<GameObject[]> groups = new List<GameObject[]>();

		public static void Start(params GameObject[] gos) {
			EnsureRunner();
			groups.Add(gos);
			Tick();
		}

		public static void Stop(GameObject go) {
			groups.RemoveAll(g => Array.IndexOf(g, go) >= 0);
			if (go != null) {
				go.SetActive(true);
			}
		}

		internal static void Tick() {
			foreach (GameObject[] g in groups) {
				int turn = Turn(g.Length);
				for (int i = 0; i < g.Length; i++) {
					if (g[i] != null) {
						g[i].SetActive(i == turn);
					}
				}
			}
		}
	}

	///////////////////////////////////////////////////////////////
	// colours
	///////////////////////////////////////////////////////////////

	/// <summary>The sprites of set 1 share one colour that fades in and out with the turns; Remove gives one its colour back.</summary>
	public static class SpriteShareColor {
		static readonly Dictionary<tk2dSprite, Color> set1 = new Dictionary<tk2dSprite, Color>();

		public static void AddToSet1(tk2dSprite sprite) {
			if (sprite == null) {
				return;
			}
			EnsureRunner();
			if (!set1.ContainsKey(sprite)) {
				set1[sprite] = sprite.color;
			}
		}

		public static void Remove(tk2dSprite sprite) {
			Color c;
			if (sprite != null && set1.TryGetValue(sprite, out c)) {
				sprite.color = c;
			}
			set1.Remove(sprite);
		}

		internal static void Tick() {
			float a = Turn(2) == 0 ? 1f : 0f;
			foreach (tk2dSprite s in new List<tk2dSprite>(set1.Keys)) {
				if (s == null) {
					set1.Remove(s);
					continue;
				}
				Color c = set1[s];
				c.a *= a;
				s.color = c;
			}
		}
	}

	/// <summary>The text's colour goes from one colour to the other and back with the beat; Stop gives the first back.</summary>
	public static class TextColorChange {
		static readonly Dictionary<TextContent, Color[]> items = new Dictionary<TextContent, Color[]>();

		public static void Start(TextContent tc, Color from, Color to) {
			if (tc == null) {
				return;
			}
			EnsureRunner();
			items[tc] = new Color[] { from, to };
		}

		public static void Stop(TextContent tc) {
			Color[] c;
			if (tc != null && items.TryGetValue(tc, out c)) {
				tc.color = c[0];
			}
			items.Remove(tc);
		}

		internal static void Tick() {
			foreach (TextContent tc in new List<TextContent>(items.Keys)) {
				if (tc == null) {
					items.Remove(tc);
					continue;
				}
				tc.color = Color.Lerp(items[tc][0], items[tc][1], Beat);
			}
		}
	}
}
