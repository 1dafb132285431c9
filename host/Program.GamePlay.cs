// The battle's start.
// The "GamePlay" scene, built in code as the scene would hold it: the per-frame dispatcher (UpdateControl), the GUI
// camera with the battle's text prefabs (GUILib), the sound effects (Sound1), the shared materials (MaterialLib), the
// particle bank, the asset bank, the battle camera under its parent, Labyrinth with its inspector fields, the board
// (Puzzle, MovePuzzleGem, InactivatePuzzle) and the terrain; and the prefabs the battle loads by path
// ("Prefabs/Badge_Prefab", "TextureRender_Camera"). Art is blank (Placeholders); the texts' font has glyph data, so
// JText lays its letters out. Objects wake in the order built.
using System;
using System.Linq;
using UnityEngine;

public static class GamePlaySceneBuilder
{
	public static void Build()
	{
		Scene<UpdateControl>("UpdateControl", null);   // the per-frame dispatcher of the animations and the terrain's walk
		BuildGUI();
		Prefab<Badge>("Prefabs/Badge_Prefab");
		Prefab<RenderTextureController>("TextureRender_Camera");
		CoopModeController coop = Prefab<CoopModeController>("Prefabs/CoopMode/CoopModeController").GetComponent<CoopModeController>();   // a co-op battle's controller (CoopModeController.instance)
		if (coop.monsterBoards.Length == 0)
		{
			Placeholders.FillArray(coop, "monsterBoards", 6, coop.transform);   // one a monster slot, the combo texts' places of 2 and 3 players
			Placeholders.FillArray(coop, "twoPlayerComboTextPos", 2, coop.transform);
			Placeholders.FillArray(coop, "threePlayerComboTextPos", 3, coop.transform);
			coop.comboText_Prefab = Prefab<ComboText>("Prefabs/CoopMode/ComboText");
		}
		foreach (string banner in new[] { "Move_Prefab", "Standby_Prefab", "TargetSkill_Prefab" }) Prefab<Animation>(banner);   // the co-op turn's banners (played as "Warning")
		MiniGameAssets.Put();   // the floor's mini-game (host/Program.MiniGame.cs)
		foreach (Sound1.Sound1AudioClip clip in Enum.GetValues(typeof(Sound1.Sound1AudioClip)))
			EngineHost.SetResource("PreloadedSound1/" + clip, Resources.Load<AudioClip>("PreloadedSound1/" + clip));   // the battle's sound effects: blank clips
		Scene<Sound1>("Sound1", sound => sound.combo = Enumerable.Range(1, 10).Select(i => Resources.Load<AudioClip>("Sound1/combo" + i)).ToArray());   // the mini-games' combo clips: blank
		Scene<MaterialLib>("MaterialLib", lib => lib.puzzleMats = new Texture2D[4]);
		Scene<BriviriaParticleBank>("BriviriaParticleBank", bank => bank.demoBallEffect = Enumerable.Range(0, 7).Select(MagicBall).ToArray());
		Scene<AssetBankInit>("AssetBankInit", bank => {
			bank.playerHPBarGO = Prefab<GamePlayBar>("GamePlay/playerHPBar");
			bank.enemyHPBarGO = Prefab<GamePlayBar>("GamePlay/enemyHPBar");
			bank.comboParticle = new GameObject("comboParticle");
			bank.comboParticle.transform.parent = bank.transform;
			new GameObject("ComboParticleSystem").AddComponent<ParticleSystem>().transform.parent = bank.comboParticle.transform;
		});
		GameObject cameraParent = new GameObject("LabyrinthCameraParent");
		cameraParent.AddComponent<Animation>();   // the camera's shake (a boss comes, a heavy hit)
		Scene<LabyrinthCamera>("LabyrinthCamera", null, cameraParent.transform, typeof(Camera));
		Scene<SkillEffect>("SkillEffect", null);   // the skills' full-screen effects
		Scene<TextAni1>("TextAni1", null);   // the board's combo counter and the party bonus line (TextAni1.instanse)
		Scene<Labyrinth>("Labyrinth", lab => Placeholders.Fill(lab.WaveSkillIconBase.AddComponent<WaveSkillIconBase>(), lab.WaveSkillIconBase.transform));
		Scene<Puzzle>("Puzzle", puzzle => Drawn(puzzle.handTKPrefab.gameObject.AddComponent<tk2dSprite>().gameObject));   // the game guide's hand
		Scene<MovePuzzleGem>("MovePuzzleGem", move => move.enabled = false);   // on while gems fall
		Scene<InactivatePuzzle>("InactivatePuzzle", null);
		Scene<GrassTerrain>("Terrain", terrain => {
			foreach (Transform art in new[] { terrain.roadPrefab, terrain.towerPrefab, terrain.backGround1T, terrain.backGround2T,
				terrain.backGround3T, terrain.backGround4T, terrain.backGround5T })
				Drawn(art.gameObject);
		});
	}

	// Prints each wave as it stands: the team's cards with their HP, the wave's enemies with their HP and count-down,
	// the board's gems (then each gem's element and level); and after each move, once the board is still, the combos,
	// the enemies' HP and count-down, the team's HP, and the board; and the result view's reward as it changes.
	public class BattleWatch
	{
		Labyrinth _battle;
		int _wave = -1;
		string _standing, _result;
		float[] _attacks = new float[0];
		bool _moving;
		int _resultSince;

		public void Check(int frame, Action<string> print)
		{
			WorldMap_GamePlayResult_Panel_Result panel = ViewController.currentView == null ? null
				: ViewController.currentView.GetComponentInChildren<WorldMap_GamePlayResult_Panel_Result>();
			string result = panel == null ? null : "result: " + panel.stage_TC.Text + " / " + panel.floor_TC.Text + ", " + panel.level_TC.Text
				+ " exp " + panel.exp_TC.Text + ", exp gained " + panel.expGain_TC.Text + ", coins gained " + panel.goldGain_TC.Text
				+ (panel.modeResult_TC == null || string.IsNullOrEmpty(panel.modeResult_TC.Text) ? "" : ", mode result \"" + panel.modeResult_TC.Text.Replace("\n", "|")
					+ "\"" + (panel.guildWarfareLeaders.Length == 0 ? "" : " (leading: group " + string.Join(", ", panel.guildWarfareLeaders) + ")"));   // a mode's own result (the guild warfare's scores)
			if (result != _result) _resultSince = frame;
			else if (result != null && frame == _resultSince + 30) print("frame " + frame + ": " + result);   // once it stays as counted up
			_result = result;
			// each card's attack of the round at its highest (as its digits show it, the skills' raises in)
			int cards = Labyrinth.instance != null ? Labyrinth.LevelPlayerMonster.Count : 0;
			if (_attacks.Length != cards) _attacks = new float[cards];
			for (int i = 0; i < _attacks.Length; i++) _attacks[i] = Math.Max(_attacks[i], Labyrinth.LevelPlayerMonster[i].mData.mAimPower);
			if (Labyrinth.instance == null || !Labyrinth.isDuringBattlePhase || Labyrinth.BattleZoneEnemy.Count == 0
				|| Labyrinth.BattleZoneEnemy.Exists(e => e == null)) return;   // no battle, or the enemies of one gone
			string standing = "team HP " + Labyrinth.playerHP_JText.text + " ("
				+ string.Join(", ", Labyrinth.LevelPlayerMonster.Select(m => "monster " + m.mData.mData.monsterId + " HP " + m.mData.mHP)) + "); enemies "
				+ string.Join(", ", Labyrinth.BattleZoneEnemy.Select(e => "monster " + e.mData.mData.monsterId + " HP " + e.mData.mCurrentHP + "/"
					+ e.mData.mMaxHP + " count-down " + e.roundLeft_JText.text));
			if (_battle == Labyrinth.instance && Game.runtimeData.currentWaveIndex == _wave)
			{
				// then the wave again each time a change settles (a move's round with its combos, a skill used), with the skills charged
				if (Puzzle.duringPuzzleRound || Puzzle.duringMoveGem) _moving = true;
				if (standing + Board() == _standing || !DetectGUIButton.instance.enabled || Puzzle.duringPuzzleRound || Puzzle.duringMoveGem) return;
				_standing = standing + Board();
				Attacks(frame, print);
				print("frame " + frame + ": " + (_moving ? "round: " + Puzzle.protectedData.comboTextCounter + " combos; " : "") + standing
					+ "; skills charged: " + string.Join(", ", Labyrinth.LevelPlayerMonster.Where(m => m.overrideActiveSkills.Length > 0
					&& m.mData.overrideActiveSkillCD[0] == 0).Select(m => "monster " + m.mData.mData.monsterId).DefaultIfEmpty("none")));
				print("frame " + frame + ": board " + Board());
				_moving = false;
				return;
			}
			_battle = Labyrinth.instance;
			_wave = Game.runtimeData.currentWaveIndex;
			_standing = standing + Board();
			_moving = false;
			Attacks(frame, print);
			print("frame " + frame + ": wave " + (_wave + 1) + "/" + Game.runtimeData.currentFloor.waves.Count + ": " + standing + "; board "
				+ Puzzle.instance.puzzleGems.Length + " gems");
			print("frame " + frame + ": board " + Board());
		}

		void Attacks(int frame, Action<string> print)
		{
			if (_attacks.All(a => a <= 0f)) return;
			print("frame " + frame + ": the round's attacks: " + string.Join(", ", Labyrinth.LevelPlayerMonster.Select((m, i) => "monster "
				+ m.mData.mData.monsterId + " " + Mathf.Round(_attacks[i]))));
			_attacks = new float[_attacks.Length];
		}

		// The board's gems, row by row: element and level of each ("4.1 5.1 ...").
		static string Board()
		{
			return string.Join(" ", Puzzle.instance.puzzleGems.Select(g => g.element + "." + g.gemLv));
		}
	}

	// The GUI camera (GUILibObject.guiCamera) with the text prefabs, set up as InitGUILib's Start does, before the
	// battle's objects wake: they lay their texts out with it.
	static void BuildGUI()
	{
		GameObject go = new GameObject("GUICamera");
		go.SetActive(false);
		Camera camera = go.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 1f;
		go.AddComponent<DetectGUIButton>();
		go.AddComponent<DetectGUIButton1>();
		GUILib lib = go.AddComponent<GUILib>();
		InitGUIPrefab prefabs = go.AddComponent<InitGUIPrefab>();
		prefabs.textPrefab = Prefab<TextMesh>("GUI/textPrefab");
		prefabs.textPrefab.AddComponent<TextContent>();   // the texts are set through it
		prefabs.jText = Prefab<JText>("GUI/jText").GetComponent<JText>();
		prefabs.jTextSeparate = Prefab<JTextSeparate>("GUI/jTextSeparate").GetComponent<JTextSeparate>();
		prefabs.jText.jFont = prefabs.jTextSeparate.jFont = new[] { Font() };
		prefabs.jText.myR = prefabs.jText.GetComponent<Renderer>();
		go.SetActive(true);
		prefabs.Init();
		lib.Init();
	}

	// The digits' font: ten glyphs of 20 pixels on a 256 x 256 sheet, one row per colour (white, yellow, red,
	// green, blue, and the elements' up to 6).
	static JFont Font()
	{
		JFont font = ((GameObject)Resources.Load("GUI/JFont")).AddComponent<JFont>();
		font.text_Mat = new Material((Shader)null);
		font.textureWidth = font.textureHeight = 256f;
		font.widthInPixel = new float[11];
		for (int i = 0; i < 11; i++) font.widthInPixel[i] = i * 20f;
		font.stringWidth = 200f;
		font.stringHeight = 20f;
		font.centerX = 100f;
		font.centerY = new float[7];
		for (int i = 0; i < 7; i++) font.centerY[i] = 10f + i * 20f;
		return font;
	}

	// A scene object holding T, its references blank, set by wire before it wakes.
	static T Scene<T>(string name, Action<T> wire, Transform parent = null, params Type[] with) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.parent = parent;
		foreach (Type type in with) go.AddComponent(type);
		T component = go.AddComponent<T>();
		BlankArt(component);
		Placeholders.Fill(component, go.transform);
		if (wire != null) wire(component);
		go.SetActive(true);
		return component;
	}

	// A prefab loaded by path (Resources.Load(path)) holding T, its references blank.
	static GameObject Prefab<T>(string path) where T : Component
	{
		GameObject prefab = (GameObject)Resources.Load(path);
		if (prefab.GetComponent<T>() == null)
		{
			if (typeof(T) == typeof(JText) || typeof(T) == typeof(TextMesh)) prefab.AddComponent<MeshFilter>();
			if (typeof(T) == typeof(JText) || typeof(T) == typeof(TextMesh)) prefab.AddComponent<MeshRenderer>();
			Placeholders.Fill(prefab.AddComponent<T>(), prefab.transform);
		}
		return prefab;
	}

	// The magic ball's prefab of an element (0 none, 1 water ... 6 heart), which the bank pools: its references are
	// the flight's (set as it flies), none is the prefab's.
	static GameObject MagicBall(int element)
	{
		GameObject prefab = (GameObject)Resources.Load("GamePlay/demoBallEffect" + element);
		if (prefab.GetComponent<MagicBall>() == null) prefab.AddComponent<MagicBall>();
		return prefab;
	}

	// Blank materials and textures for the component's own material and texture references left empty.
	static void BlankArt(Component component)
	{
		foreach (System.Reflection.FieldInfo field in component.GetType().GetFields())
		{
			if (field.IsStatic || field.GetValue(component) != null) continue;
			if (field.FieldType == typeof(Material)) field.SetValue(component, new Material((Shader)null));
			else if (field.FieldType == typeof(Texture) || field.FieldType == typeof(Texture2D)) field.SetValue(component, new Texture2D(2, 2));
		}
	}

	// A piece of scenery: a blank mesh drawn with a blank material.
	static void Drawn(GameObject go)
	{
		go.AddComponent<MeshFilter>().mesh = new Mesh();
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
	}
}
