/*
 * Tracks how far the player is through a labyrinth run as a fraction up to 1, from the battle
 * zones already passed plus the share of enemy HP removed in the current zone. CreateSingleton
 * builds the one instance, which seeds the HP totals from the current wave and hooks SkillInstance
 * events. Round ends, skill uses, victories and retries then recompute the value and raise
 * updatedEvent. Entering a battle zone resets the HP baseline and the static wave count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProgressController
{

	public static int numOfWave;
	private static ProgressController _instance;
	private float totalEnemyHP;
	private int currentEnemyHP;
	/// <summary>
	/// Lowest remaining enemy HP seen since the last zone entry; progress uses it instead of the
	/// current HP, so enemy healing never moves the value backwards.
	/// </summary>
	private int minEnemyHP = -1;
	private float _progress;
	private ProgressController() { }
	public static ProgressController instance { get { return _instance;} }
	public float progress { get { return _progress;} }
	public event VoidDelegate updatedEvent;
	
	public static void CreateSingleton () {
		if (_instance == null) {
			_instance = new ProgressController();
			_instance.Init();
		}
	}
	
	public void Destroy (ref bool skipEnd)
	{
		_instance = null;
		SkillInstance.endWholeRoundEvent -= RecalculateProgress;
		SkillInstance.endUseSkillEvent -= RecalculateProgress;
		SkillInstance.exitGameplayEvent -= ExitGameplayFunc;
		SkillInstance.enterBattleZoneEvent -= EnterBattleZoneFunc;
		SkillInstance.victoryEvent -= EnterBattleZoneFunc;
		SkillInstance.victoryEvent -= RecalculateProgress;
		SkillInstance.retrySuccessEvent -= RecalculateProgress;
		SkillInstance.getAlterPlayerHPEvent -= AlterPlayerHPEvent;
	}
	/// <summary>
	/// Writes two slots, minEnemyHP then currentEnemyHP, which Load must read in the same order;
	/// totalEnemyHP is not stored.
	/// </summary>
	public void Save(int[] saveArray, ref int saveCounter) {
		saveArray[saveCounter++] = minEnemyHP;
		saveArray[saveCounter++] = currentEnemyHP;
	}
	
	public void Load(int[] saveArray, ref int saveCounter) {
		minEnemyHP = saveArray[saveCounter++];
		currentEnemyHP = saveArray[saveCounter++];
	}
	
	private void Init()
	{
		totalEnemyHP = currentEnemyHP = minEnemyHP = GetTotalEnemyHP();
		
		SkillInstance.endWholeRoundEvent += RecalculateProgress;
		SkillInstance.endUseSkillEvent += RecalculateProgress;
		SkillInstance.exitGameplayEvent += Destroy;
		SkillInstance.enterBattleZoneEvent += EnterBattleZoneFunc;
		SkillInstance.victoryEvent += EnterBattleZoneFunc;
		SkillInstance.victoryEvent += RecalculateProgress;
		SkillInstance.retrySuccessEvent += RecalculateProgress;
		SkillInstance.getAlterPlayerHPEvent += AlterPlayerHPEvent;
	
	}
	
	/// <summary>
	/// Only the shown percentage of the first player instance changes, clamped between 1 HP and the
	/// maximum: 50 HP, magnitude -80 and max 100 give 0.01.
	/// </summary>
	private void AlterPlayerHPEvent (float magnitude) {
		var afterHP = PlayerData.mCurrentHP + magnitude;
		if (afterHP < 1) {
			afterHP = 1;
		} else if (afterHP > PlayerData.mMaxHP) {
			afterHP = PlayerData.mMaxHP;
		}
		GameplayMultiPlayController.instance._multiPlayerInstances[0].hpPercent = (float)afterHP / PlayerData.mMaxHP;
	}
	

	/// <summary>
	/// The ref bool and skill overloads only match event signatures and ignore their arguments.
	/// </summary>
	private void EnterBattleZoneFunc (ref bool a) {
		EnterBattleZoneFunc();
	}

	private void EnterBattleZoneFunc()
	{
		minEnemyHP = currentEnemyHP = GetCurrentEnemyHP();
		totalEnemyHP = GetTotalEnemyHP();
		numOfWave = Labyrinth.protectedData.totalBattleZone;
		RecalculateProgress();
	}

	private void RecalculateProgress (ref bool a) {
		RecalculateProgress();
	}
	
	private void RecalculateProgress(ActiveSkill activeSkill, PlayerMonsterInstance caster)
	{
		RecalculateProgress();
	}
	
	private void RecalculateProgress()
	{
		currentEnemyHP = GetCurrentEnemyHP();
		if (currentEnemyHP < minEnemyHP)
		{
			minEnemyHP = currentEnemyHP;
		}
		// Each passed zone adds 1/numOfWave, plus the removed share of this zone: zone 2 of 4 with
		// 300 of 1200 HP left gives 0.25 + 0.75/4 = 0.4375.
		_progress = (float)(Labyrinth.protectedData.currentBattleZoneIndex - 1) / (float)numOfWave + (1 - (float)minEnemyHP / totalEnemyHP) / numOfWave;
		if (_progress > 1) _progress = 1;
		updatedEvent();
	}
	
	private void ExitGameplayFunc(ref bool skipEnd)
	{
		_instance = null;
	}

	private int GetTotalEnemyHP()
	{
		int total = 0;
		List<Enemy> currentWaveEnemyList =  Game.runtimeData.currentWave.enemies;
		for (int i = 0; i < currentWaveEnemyList.Count; i++)
		{
			total += GetSingleEnemyHP(currentWaveEnemyList[i]);
		}
		return total;
	}
	
	private int GetCurrentEnemyHP()
	{
		int total = 0;
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			total += GetSingleEnemyHP(Labyrinth.BattleZoneEnemy[i].mData);
		}
		return total;
	}
	
	/// <summary>
	/// Adds the HP of every enemy down the child chain: 100 with a child of 50 whose child has 20
	/// gives 170.
	/// </summary>
	private int GetSingleEnemyHP(Enemy enemy)
	{
		int hp = enemy.HP;
		Enemy pointer = enemy;
		do {
			if (pointer.child != null)
			{
				hp += pointer.child.HP;
			}
			pointer = pointer.child;
		} while (pointer != null);
		return hp;
	}
	
	private int GetSingleEnemyHP(EnemyData enemyData)
	{
		// Live HP floored at 0 for the spawned enemy, plus base HP for each child in its data
		// chain.
		int hp = (int)enemyData.mCurrentHP;
		if (hp < 0) hp = 0;
		Enemy pointer = enemyData.mData;
		do {
			if (pointer.child != null)
			{
				hp += pointer.child.HP;
			}
			pointer = pointer.child;
		} while (pointer != null);
		return hp;
	}
}
