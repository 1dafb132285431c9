using System.Collections;
using UnityEngine;

/// <summary>
/// The battle's start and its per-frame part. Awake leaves the component off and sets this going; one frame
/// later every object of the scene has woken and started (the asset bank, the particle bank's pools, the
/// board, the terrain): the battle is reset, the team readied with its icons, the floor's attributes made (a resumed
/// battle's save loaded) and activated, and the first battle zone entered (StartGame).
/// </summary>
public partial class Labyrinth
{
	private IEnumerator StartBattle()
	{
		yield return null;
		RestoreGameplay.gameState = RestoreGameplay.GameState.WALK;   // a new battle, as StartGame2 starts one: the last one's end (victory, game over) is not kept
		Reset();
		ResetLab();
		ActiveSkill.InitActiveSkill();   // the skills' shared references: this battle and the scene's skill effect player
		for (int i = 0; i < enemyInstanceBank.Length; i++)
		{
			enemyInstanceBank[i] = gameObject.AddComponent<EnemyInstance>();   // the wave's enemies take these by slot
		}
		LevelPlayerMonster.Clear();   // SetTeam only adds: the team of an earlier battle is gone with its scene
		if (Game.runtimeData.isCoopMode)
		{
			CoopModeController.instance.Init();   // the co-op turns of the room's players (ReadyPlayer re-inits its events)
		}
		ReadyPlayer();
		SetIcon();
		FloorAttributeController.Init();   // the floor's attributes, of the floor and the team set above (its first rune)
		if (Game.runtimeData.passGameplayRestoreData)
		{
			// a battle resumed after a restart (BootLoader): its save back on the board and team, the zone's
			// enemies as saved when the zone is entered
			Game.runtimeData.passGameplayRestoreData = false;
			RestoreGameplay.LoadGame(Game.runtimeData.restoreGamePlayData);
		}
		FloorAttributeController.Activate();
		enabled = true;
		StartGame();
	}

	private void Update()
	{
		_UpdateFlashFactor();
	}
}
