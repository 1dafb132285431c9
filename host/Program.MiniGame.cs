// The floor's mini-game: the assets the mini-game loads by path, as a build holds them:
// the packed textures and materials (blank), and the prefabs with the components their readers get from them.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class MiniGameAssets
{
	public static void Put()
	{
		foreach (string sheet in new[] { "MiniGameBar_T512_RGBA4", "MS_T512_RGB4", "MS_T256_A8", "MultiPlaylIcon_T1024_RGB4",
			"MultiPlaylIcon_T512_A8", "Slicing_T1024_RGB4", "Slicing_T512_A8" })
			EngineHost.SetResource("PackedTexture/" + sheet, new Texture2D(2, 2));   // TexManager's sheets
		EngineHost.SetResource("BossResources/puzzleBoardDecorationMat", new Material((Shader)null));
		Prefab<ParticleSystem>("MiniGame/ChargeEnergyExplodePS");   // the burst at the button as the game starts
		Prefab<ParticleEmitter>("MiniGame/combo5PS");   // a board cell's spark
		Prefab<tk2dUIMask>("MiniGame/objMask");   // the board's masks as it opens and closes
	}

	static void Prefab<T>(string path) where T : Component
	{
		GameObject prefab = (GameObject)Resources.Load(path);
		if (prefab.GetComponent<T>() == null) prefab.AddComponent<T>();
	}
}

// What the host prints of the floor's mini-game: the fever bar as the moves fill it (and, once full, the screen point
// of its button), the mini-game's board as it stands (each cell's gem type, row by row, and the screen points of the
// cells), its score, and its end: the score and the tiers of the rune's fever skills it gives the battle.
public class MiniGameWatch
{
	string _bar, _board;
	int _score = -1;

	public void Check(int frame, Action<string> print)
	{
		MiniGame_FloorAttribute fever = MiniGame_FloorAttribute.instance;
		if (fever == null || Labyrinth.instance == null || fever.buttonT == null) return;
		string bar = "fever bar " + (int)fever.currectPoint + "/" + (int)fever.requiredPointToReady + " " + fever.currentButtonState;
		if (fever.currentButtonState == MiniGame_FloorAttribute.ButtonState.Ready)
			bar += ": the mini-game button at screen point " + Point(GUILibObject.guiCamera, fever.buttonT.position);
		if (fever.currentButtonState == MiniGame_FloorAttribute.ButtonState.NotReady && _score >= 0)
		{
			int tiers = fever.requiredScoresToActivateSkills.Count(s => fever.lastScore >= s);
			print("frame " + frame + ": mini-game over: score " + fever.lastScore + ", " + tiers + " tiers of the rune's fever skills act (fever statuses "
				+ Labyrinth.statusFeverCounter + ")");
			_score = -1;
			_board = null;
		}
		if (bar != _bar) print("frame " + frame + ": " + bar);
		_bar = bar;
		MiniGame game = (MiniGame)Field(typeof(MiniGameHandler), null, "currentMiniGame");
		if (fever.currentButtonState != MiniGame_FloorAttribute.ButtonState.Playing || game == null || !game.camControl.gameObject.activeInHierarchy) return;
		object puzzle = game.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
			.Where(f => typeof(MiniGame.MiniGamePuzzleParent).IsAssignableFrom(f.FieldType)).Select(f => f.GetValue(game)).FirstOrDefault();
		if (game.score != _score) print("frame " + frame + ": mini-game score " + game.score);
		_score = game.score;
		if (puzzle == null) return;
		MiniGame.PuzzleBlockM[] cells = (MiniGame.PuzzleBlockM[])Field(typeof(MiniGame.MiniGamePuzzleParent), puzzle, "puzzleBlock");
		int width = ((MiniGame.MiniGamePuzzleParent)puzzle).puzzleWidth;
		string board = string.Join(" ", cells.Select(c => c.puzzleGemM.gemType));
		if (board == _board) return;
		_board = board;
		Camera cam = game.camControl.cam;
		print("frame " + frame + ": mini-game board (" + width + " a row; cell 0 at screen point " + Point(cam, cells[0].myT.position)
			+ ", cell 1 at " + Point(cam, cells[1].myT.position) + ", cell " + width + " at " + Point(cam, cells[width].myT.position) + "): " + board);
	}

	static object Field(Type type, object target, string name)
	{
		return type.GetField(name, BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}

	static string Point(Camera camera, Vector3 world)
	{
		Vector3 p = camera.WorldToScreenPoint(world);
		return Mathf.Round(p.x) + "," + Mathf.Round(p.y);
	}
}
