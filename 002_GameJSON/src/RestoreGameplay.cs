using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The saved-battle state: what a battle must keep to be restored after the app is closed
/// (game state, rounds, the random seed, the board's gems, the enemies' info, and the free-save
/// entries that skills and enemy attributes write through freeSaveEvent), the per-battle
/// statistics the result and the multiplayer report read, and the parents the battle's temporary
/// objects hang under (destroyed or disabled when the battle ends).
/// The save is comma-separated ints kept in the cache's gameplay data (Game.SetGamePlayData, the
/// key GAMEPLAY_DATA_ALL, committed with the wave at GAMEPLAY level); after a restart the boot
/// restores the cache and LoadGame reads it back in the same order.
/// </summary>
public static class RestoreGameplay
{
	/// <summary>Waves a floor may have; the per-wave statistics are sized to it.</summary>
	public const int MaxNumOfWave = 64;
	/// <summary>Room for the ints one save writes.</summary>
	public const int SaveArraySize = 8192;

	/// <summary>Values of gameState.</summary>
	public static class GameState
	{
		public const int WALK = 0;
		public const int ON_GAME = 0;
		public const int InLabyrinth = 0;
		public const int Battle = 4;
		public const int VICTORY = 1;
		public const int GAME_OVER = 2;
		public const int RETRY = 3;
		public const int MERGING = 5;
		public const int RANDOMMONSTERBATTLEZONE = 6;
		public const int Running_Wait_For_Coop = 7;
	}

	/// <summary>Values of guildWarState.</summary>
	public static class GUILDWarState
	{
		public const int NotGUILDWar = 0;
		public const int Restore = 1;
		public const int SecondEnterNotRestore = 2;
	}

	public static class GuildWar
	{
		public const int NONE = GUILDWarState.NotGUILDWar;
	}

	public static class GuildWarState
	{
		public const int NONE = GUILDWarState.NotGUILDWar;
	}

	/// <summary>Values of singlePlayerPVEState.</summary>
	public static class SinglePlayerPVEState
	{
		public const PVEGameState NONE = PVEGameState.SINGLE_NONE;
		public const PVEGameState PLAYING = PVEGameState.SINGLE_PLAYING;
	}

	/// <summary>Tags written before the saved data of a player status.</summary>
	public enum SaveType
	{
		eNone = 0,
		eBlockEnemeyAttributePlayerStatus = 1,
		eFreeMoveGem_Status = 2,
	}

	#region state
	public static bool isFirstTime = true;
	public static bool isIntegratingOrMergingMonster;
	public static bool isMergingMonster;
	public static bool isReady;
	public static bool isRestoring;
	public static bool reduceEnemyRound;
	public static bool useNewEnemy = true;

	public static int gameState;
	public static int guildWarState;
	public static PVEGameState singlePlayerPVEState;
	public static int isDeadDueToTimeOver;
	public static int randomSeed;
	public static int retryTime;
	public static int timeRestored;
	public static int numCalledSave;
	/// <summary>While above zero, SaveGame does nothing.</summary>
	public static int blockSave;

	public static TmpEnemyInfo[] tmpEnemyInfo = new TmpEnemyInfo[0];
	public static int[] tmpWaveSkillInfo;

	public static float integrateOrMergeMonsterStartTime;

	public static bool menuEnabled = true;
	public static bool gameplayCameraControlEnabled = true;

	/// <summary>Skills and attributes write their own entries ([id, length, data...]) here.</summary>
	public static event SaveDelegate freeSaveEvent;
	#endregion

	#region statistics
	public static int eatGemRound;
	public static int moveGemRound;
	public static int monsterAttackTime;
	public static int waveMovedTime;
	public static int maxCombo;
	public static float averageCombo;
	public static float gameplayTime;
	public static long maxPlayerAttack;
	public static long maxPlayerDamageToEnemyPerRound;
	public static int maxDamageTaken;
	public static int minDamageTaken = int.MaxValue;
	public static int totalDamageTaken;
	public static float maxRecoverHP;
	public static float minRecoverHP = float.MaxValue;
	public static float totalRecoverHP;
	public static float minHP = float.MaxValue;

	public static int[] enemyAttackRoundPerWave = new int[MaxNumOfWave];
	public static int[] maxEnemyAttackPerWave = new int[MaxNumOfWave];
	public static int[] maxComboPerWave = new int[MaxNumOfWave];
	public static float[] maxDamageTakenPerWave = new float[MaxNumOfWave];
	public static float[] maxPlayerDamageToEnemyPerRoundPerWave = new float[MaxNumOfWave];
	public static float[] minPlayerHPPerWave = new float[MaxNumOfWave];
	#endregion

	#region object parents
	private static Transform _gameObjectDestoryEachGameT;
	private static Transform _gameObjectDisableEachGameT;
	private static Transform _groupItemT;
	private static Transform _skillEffectDestoryWhenDeactivateT;

	/// <summary>Parent of the battle's temporary objects; destroyed with them when the battle ends.</summary>
	public static Transform gameObjectDestoryEachGameT
	{
		get { return Parent(ref _gameObjectDestoryEachGameT, "GameObjectDestoryEachGame"); }
		set { _gameObjectDestoryEachGameT = value; }
	}

	/// <summary>Parent of objects switched off when the battle ends.</summary>
	public static Transform gameObjectDisableEachGameT
	{
		get { return Parent(ref _gameObjectDisableEachGameT, "GameObjectDisableEachGame"); }
		set { _gameObjectDisableEachGameT = value; }
	}

	public static Transform groupItemT
	{
		get { return Parent(ref _groupItemT, "GroupItem"); }
		set { _groupItemT = value; }
	}

	/// <summary>Parent of skill effects, destroyed when a skill deactivates or the battle ends.</summary>
	public static Transform skillEffectDestoryWhenDeactivateT
	{
		get { return Parent(ref _skillEffectDestoryWhenDeactivateT, "SkillEffectDestoryWhenDeactivate"); }
		set { _skillEffectDestoryWhenDeactivateT = value; }
	}

	private static Transform Parent(ref Transform field, string name)
	{
		if (field == null)
		{
			field = new GameObject(name).transform;
		}
		return field;
	}
	#endregion

	/// <summary>The anti-cheat store (the same one the board and the battle use).</summary>
	public static DummyData protectedData
	{
		get { return Labyrinth.protectedData; }
	}

	#region start and end
	/// <summary>A new battle starts: the statistics and flags go back to their start.</summary>
	public static void StartGame2()
	{
		gameState = GameState.WALK;
		isRestoring = false;
		useNewEnemy = true;
		reduceEnemyRound = false;
		isMergingMonster = false;
		isIntegratingOrMergingMonster = false;
		isDeadDueToTimeOver = 0;
		numCalledSave = 0;
		blockSave = 0;
		eatGemRound = 0;
		moveGemRound = 0;
		monsterAttackTime = 0;
		waveMovedTime = 0;
		maxCombo = 0;
		averageCombo = 0f;
		gameplayTime = 0f;
		maxPlayerAttack = 0;
		maxPlayerDamageToEnemyPerRound = 0;
		maxDamageTaken = 0;
		minDamageTaken = int.MaxValue;
		totalDamageTaken = 0;
		maxRecoverHP = 0f;
		minRecoverHP = float.MaxValue;
		totalRecoverHP = 0f;
		minHP = float.MaxValue;
		for (int i = 0; i < MaxNumOfWave; i++)
		{
			enemyAttackRoundPerWave[i] = 0;
			maxEnemyAttackPerWave[i] = 0;
			maxComboPerWave[i] = 0;
			maxDamageTakenPerWave[i] = 0f;
			maxPlayerDamageToEnemyPerRoundPerWave[i] = 0f;
			minPlayerHPPerWave[i] = float.MaxValue;
		}
		tmpEnemyInfo = new TmpEnemyInfo[0];
		tmpWaveSkillInfo = null;
		_freeSaveData = new int[0];
		randomSeed = UnityEngine.Random.Range(1, int.MaxValue);
		isFirstTime = false;
	}

	/// <summary>
	/// The battle is over: the save is deleted and (each when asked) the temporary objects are
	/// destroyed, the disabled objects switched off, and the menu given back.
	/// </summary>
	public static void End(bool destroyObjects = true, bool disableObjects = true, bool enableMenu = true)
	{
		Game.SetGamePlayData(string.Empty);
		GameStateManager.Commit(GameStateManager.CommitLevel.GAMEPLAY);
		isRestoring = false;
		_freeSaveData = new int[0];
		if (destroyObjects)
		{
			DestroyChildren(_gameObjectDestoryEachGameT);
			DestroyChildren(_skillEffectDestoryWhenDeactivateT);
			DestroyChildren(_groupItemT);
		}
		if (disableObjects && _gameObjectDisableEachGameT != null)
		{
			for (int i = 0; i < _gameObjectDisableEachGameT.childCount; i++)
			{
				_gameObjectDisableEachGameT.GetChild(i).gameObject.SetActive(false);
			}
		}
		if (enableMenu)
		{
			EnableMenu();
		}
	}

	private static void DestroyChildren(Transform parent)
	{
		if (parent == null)
		{
			return;
		}
		for (int i = parent.childCount - 1; i >= 0; i--)
		{
			UnityEngine.Object.Destroy(parent.GetChild(i).gameObject);
		}
	}

	public static void EnableMenu()
	{
		menuEnabled = true;
	}

	public static void DisableMenu()
	{
		menuEnabled = false;
	}

	public static void EnableGameplayCameraControl()
	{
		gameplayCameraControlEnabled = true;
	}

	public static void DisableGameplayCameraControl()
	{
		gameplayCameraControlEnabled = false;
	}
	#endregion

	#region save
	private static int[] _freeSaveData = new int[0];

	/// <summary>
	/// Writes the battle to the save: state, rounds, seed, the board's gems (element, level), the
	/// team's HP and skill cooldowns, the wave skill, the enemies standing in the battle zone (none
	/// while the team walks: the next zone's enemies are new), then the free-save entries. Nothing
	/// is written while blockSave is up or while restoring.
	/// </summary>
	public static void SaveGame(bool ignoreCountdown = false, bool ifOnlyInLevel = false, bool saveGameCallback = true)
	{
		// Nothing settles ifOnlyInLevel / saveGameCallback.
		if (blockSave > 0 || isRestoring)
		{
			return;
		}
		numCalledSave++;
		int[] saveArray = new int[SaveArraySize];
		int counter = 0;
		saveArray[counter++] = gameState;
		saveArray[counter++] = eatGemRound;
		saveArray[counter++] = moveGemRound;
		saveArray[counter++] = randomSeed;
		saveArray[counter++] = retryTime;
		saveArray[counter++] = guildWarState;
		saveArray[counter++] = (int)singlePlayerPVEState;
		saveArray[counter++] = isDeadDueToTimeOver;
		saveArray[counter++] = ignoreCountdown ? 1 : 0;
		PuzzleGem[] gems = Puzzle.instance != null ? Puzzle.instance.puzzleGems : new PuzzleGem[0];
		saveArray[counter++] = gems.Length;
		for (int i = 0; i < gems.Length; i++)
		{
			saveArray[counter++] = gems[i] != null ? gems[i].element : 0;
			saveArray[counter++] = gems[i] != null ? gems[i].gemLv : 1;
		}
		saveArray[counter++] = Bits(PlayerData.mCurrentHP);
		saveArray[counter++] = protectedData.currentWaveIndex1;
		saveArray[counter++] = Labyrinth.LevelPlayerMonster.Count;
		foreach (PlayerMonsterInstance monster in Labyrinth.LevelPlayerMonster)
		{
			int[] cd = monster != null && monster.mData.overrideActiveSkillCD != null ? monster.mData.overrideActiveSkillCD : new int[0];
			saveArray[counter++] = cd.Length;
			for (int i = 0; i < cd.Length; i++)
			{
				saveArray[counter++] = cd[i];
			}
		}
		SaveEntry(saveArray, ref counter, Labyrinth.CurrentWaveSkill != null ? (SaveDelegate)Labyrinth.CurrentWaveSkill.Save : null);
		int enemies = Labyrinth.isDuringBattlePhase ? Labyrinth.BattleZoneEnemy.Count : 0;
		saveArray[counter++] = enemies;
		for (int i = 0; i < enemies; i++)
		{
			EnemyInstance enemy = Labyrinth.BattleZoneEnemy[i];
			saveArray[counter++] = enemy.mData.monsterIndex;
			saveArray[counter++] = enemy.evolved;
			saveArray[counter++] = Bits(enemy.mData.mCurrentHP);
			saveArray[counter++] = enemy.mData.mReadyRound;
			saveArray[counter++] = Bits(enemy.x);
			saveArray[counter++] = Bits(enemy.mData.offSetY);
			saveArray[counter++] = enemy.additionalHPBar != null ? enemy.additionalHPBar.Length : 0;
			saveArray[counter++] = enemy.mData.mCurrentEscapeTurn;
			saveArray[counter++] = enemy.isEscaped ? 1 : 0;
			saveArray[counter++] = enemy.escapedThisTurn ? 1 : 0;
			saveArray[counter++] = enemy.mData.PersonalDialogs.Count;
			foreach (EnemyData.PersonalDialog dialog in enemy.mData.PersonalDialogs)
			{
				saveArray[counter++] = dialog.triggered ? 1 : 0;
			}
			SaveEntry(saveArray, ref counter, enemy.mData.enemyAttribute != null ? (SaveDelegate)enemy.mData.enemyAttribute.Save : null);
			SaveEntry(saveArray, ref counter, enemy.trait != null ? (SaveDelegate)enemy.trait.Save : null);
			// An enemy's statuses are not kept: EnemyStatus writes itself (Save) but nothing in the
			// code builds a status back from what it wrote; the restored enemy starts without them.
			saveArray[counter++] = 0;
		}
		int freeStart = counter;
		if (freeSaveEvent != null)
		{
			freeSaveEvent(saveArray, ref counter);
		}
		_freeSaveData = new int[counter - freeStart];
		Array.Copy(saveArray, freeStart, _freeSaveData, 0, _freeSaveData.Length);
		string[] parts = new string[counter];
		for (int i = 0; i < counter; i++)
		{
			parts[i] = saveArray[i].ToString();
		}
		Game.SetGamePlayData(string.Join(",", parts));
		Game.SetCurrentWaveIndex(Game.runtimeData.currentWaveIndex);
		GameStateManager.Commit(GameStateManager.CommitLevel.GAMEPLAY);
	}

	/// <summary>What save writes, after its length (0 and nothing when there is nothing to save).</summary>
	private static void SaveEntry(int[] saveArray, ref int counter, SaveDelegate save)
	{
		int lengthAt = counter++;
		if (save != null)
		{
			save(saveArray, ref counter);
		}
		saveArray[lengthAt] = counter - lengthAt - 1;
	}

	/// <summary>A float kept exactly in one int of the save.</summary>
	private static int Bits(float value)
	{
		return BitConverter.SingleToInt32Bits(value);
	}

	private static float Float(int bits)
	{
		return BitConverter.Int32BitsToSingle(bits);
	}

	private static int[] _savedGems = new int[0];
	private static float _savedPlayerHP;
	private static int[][] _savedSkillCD = new int[0][];

	/// <summary>
	/// Reads a save back (the battle a restart resumes), in the order SaveGame writes it: the state
	/// and statistics it keeps, the board's gems, the team's HP and skill cooldowns (set on the
	/// board and team now standing), the wave skill's data (tmpWaveSkillInfo), the enemies
	/// (tmpEnemyInfo; with none saved the zone's enemies are new: useNewEnemy), the free-save
	/// entries. isRestoring stays up until the battle zone is entered (Labyrinth.EnterBattleZone).
	/// </summary>
	public static void LoadGame(string data)
	{
		string[] parts = data.Split(',');
		int[] a = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			a[i] = int.Parse(parts[i]);
		}
		int counter = 0;
		gameState = a[counter++];
		eatGemRound = a[counter++];
		moveGemRound = a[counter++];
		randomSeed = a[counter++];
		retryTime = a[counter++];
		guildWarState = a[counter++];
		singlePlayerPVEState = (PVEGameState)a[counter++];
		isDeadDueToTimeOver = a[counter++];
		// ignoreCountdown: no caller saves with it set, and no reader says what it changes.
		counter++;
		_savedGems = new int[a[counter++] * 2];
		Array.Copy(a, counter, _savedGems, 0, _savedGems.Length);
		counter += _savedGems.Length;
		_savedPlayerHP = Float(a[counter++]);
		protectedData.currentWaveIndex1 = a[counter++];
		_savedSkillCD = new int[a[counter++]][];
		for (int i = 0; i < _savedSkillCD.Length; i++)
		{
			_savedSkillCD[i] = LoadEntry(a, ref counter);
		}
		tmpWaveSkillInfo = LoadEntry(a, ref counter);
		if (tmpWaveSkillInfo.Length == 0)
		{
			tmpWaveSkillInfo = null;
		}
		tmpEnemyInfo = new TmpEnemyInfo[a[counter++]];
		for (int i = 0; i < tmpEnemyInfo.Length; i++)
		{
			TmpEnemyInfo info = new TmpEnemyInfo();
			info.monsterIndex = a[counter++];
			info.evolved = a[counter++];
			info.currentHP = Float(a[counter++]);
			info.readyRound = a[counter++];
			info.startX = Float(a[counter++]);
			info.offSetY = Float(a[counter++]);
			info.numHPBarLeft = a[counter++];
			info.currentEscapeTurn = a[counter++];
			info.isEscaped = a[counter++] == 1;
			info.escapedThisTurn = a[counter++] == 1;
			info.personalContentTriggered = new bool[a[counter++]];
			for (int p = 0; p < info.personalContentTriggered.Length; p++)
			{
				info.personalContentTriggered[p] = a[counter++] == 1;
			}
			info.enemyAttribute = LoadEntry(a, ref counter);
			info.enemyTrait = LoadEntry(a, ref counter);
			if (info.enemyTrait.Length == 0)
			{
				info.enemyTrait = null;
			}
			info.numOfStatus = a[counter++];
			info.enemyStatus = new EnemyStatus[info.numOfStatus];
			tmpEnemyInfo[i] = info;
		}
		useNewEnemy = tmpEnemyInfo.Length == 0;
		_freeSaveData = new int[a.Length - counter];
		Array.Copy(a, counter, _freeSaveData, 0, _freeSaveData.Length);
		isRestoring = true;
		ApplyToBoardAndTeam();
	}

	private static int[] LoadEntry(int[] a, ref int counter)
	{
		int[] entry = new int[a[counter++]];
		Array.Copy(a, counter, entry, 0, entry.Length);
		counter += entry.Length;
		return entry;
	}

	/// <summary>The saved gems, team HP and skill cooldowns on the board and team standing.</summary>
	private static void ApplyToBoardAndTeam()
	{
		PuzzleGem[] gems = Puzzle.instance.puzzleGems;
		for (int i = 0; i < gems.Length && i * 2 + 1 < _savedGems.Length; i++)
		{
			gems[i].Init(i, _savedGems[i * 2], _savedGems[i * 2 + 1]);
		}
		Labyrinth.instance.OverwriteCurrentHP(_savedPlayerHP);
		for (int i = 0; i < _savedSkillCD.Length && i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			PlayerMonsterInstance monster = Labyrinth.LevelPlayerMonster[i];
			if (monster != null && monster.mData.overrideActiveSkillCD != null && monster.mData.overrideActiveSkillCD.Length == _savedSkillCD[i].Length)
			{
				Array.Copy(_savedSkillCD[i], monster.mData.overrideActiveSkillCD, _savedSkillCD[i].Length);
				monster.ResetSkillDisplay();
			}
		}
	}

	/// <summary>
	/// The data of every free-save entry written under the id (each entry is [id, length,
	/// data...] with length counting the two header ints); null when there is none.
	/// </summary>
	public static int[][] GetFreeSaveDatas(UniqueFreeSaveID id)
	{
		List<int[]> result = new List<int[]>();
		int i = 0;
		while (i + 1 < _freeSaveData.Length)
		{
			int entryId = _freeSaveData[i];
			int length = _freeSaveData[i + 1];
			if (length < 2 || i + length > _freeSaveData.Length)
			{
				break;
			}
			if (entryId == (int)id)
			{
				int[] data = new int[length - 2];
				Array.Copy(_freeSaveData, i + 2, data, 0, data.Length);
				result.Add(data);
			}
			i += length;
		}
		return result.Count > 0 ? result.ToArray() : null;
	}

	/// <summary>The free-save entries have been loaded; they are not handed out again.</summary>
	public static void FreeLoadEvent()
	{
		_freeSaveData = new int[0];
	}
	#endregion

	#region anti-cheat
	private static int _checkedBattleZoneIndex = -1;
	private static int _checkedTotalBattleZone = -1;
	private static float _checkedOriTimeBarCountDownTime = -1f;

	/// <summary>Error code written when a checked value changed outside the game.</summary>
	public const int AntiCheatErrorCode = 1;

	/// <summary>Remembers the values the checks compare with later.</summary>
	public static void SetAntiCheatingData()
	{
		DummyData data = protectedData;
		if (data == null)
		{
			return;
		}
		_checkedBattleZoneIndex = data.currentBattleZoneIndex;
		_checkedTotalBattleZone = data.totalBattleZone;
		_checkedOriTimeBarCountDownTime = data.oriTimeBarCountDownTime;
	}

	/// <summary>The battle zone may only move forward by one, and the zone count stays.</summary>
	public static void CheckAntiCheatDuringEnterBattleZone()
	{
		DummyData data = protectedData;
		if (data == null || _checkedBattleZoneIndex < 0)
		{
			return;
		}
		if (data.totalBattleZone != _checkedTotalBattleZone || data.currentBattleZoneIndex < _checkedBattleZoneIndex || data.currentBattleZoneIndex > _checkedBattleZoneIndex + 1)
		{
			data.errorCode = AntiCheatErrorCode;
		}
		_checkedBattleZoneIndex = data.currentBattleZoneIndex;
	}

	/// <summary>The base move time may not change during a battle.</summary>
	public static void CheckAntiCheatDuringEndWholeRound()
	{
		DummyData data = protectedData;
		if (data == null || _checkedOriTimeBarCountDownTime < 0f)
		{
			return;
		}
		if (!Mathf.Approximately(data.oriTimeBarCountDownTime, _checkedOriTimeBarCountDownTime))
		{
			data.errorCode = AntiCheatErrorCode;
		}
	}
	#endregion
}
