using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Labyrinth members its pieces and the skills call and no piece declares: the damage prediction the
/// single-target choice works from, the "killer" marks, forced and locked attacks, gems eaten, the player's
/// round, enemies appearing, waves and extra waves, victory, game over and retry, and the battle screen's
/// effects.
/// </summary>
public partial class Labyrinth
{
	/// <summary>
	/// While above 0, the fire boss skills do no damage (skills add and take away 1).
	/// </summary>
	public int preventFireBossSkillDamage;

	private bool _victoryShown;

	#region damage prediction

	/// <summary>
	/// Every enemy starts the round with the HP it has now as its predicted HP.
	/// </summary>
	public static void InitBattleZoneEnemyPredict()
	{
		for (int i = 0; i < BattleZoneEnemy.Count; i++)
		{
			if (BattleZoneEnemy[i] != null && BattleZoneEnemy[i].mData != null)
			{
				BattleZoneEnemy[i].predictHP = Mathf.CeilToInt(BattleZoneEnemy[i].mData.mCurrentHP);
			}
		}
	}

	/// <summary>
	/// A hit of damage on its way to target: its predicted HP goes down by it (no target: nothing).
	/// </summary>
	public static void DoSingleAttackPredit(float damage, EnemyInstance target)
	{
		if (target == null || damage <= 0f)
		{
			return;
		}
		target.predictHP -= Mathf.CeilToInt(damage);
	}

	/// <summary>
	/// A hit of damage on every living enemy, each as its defence and element make it.
	/// </summary>
	public void DoFullAttackPredit(float damage, int element, PlayerMonsterInstance attacker, bool canZero, bool considerDefence, int attackType = 8)
	{
		for (int i = 0; i < BattleZoneEnemy.Count; i++)
		{
			EnemyInstance enemy = BattleZoneEnemy[i];
			if (enemy == null || enemy.isDead || enemy.hided)
			{
				continue;
			}
			float finalDamage = damage;
			CalculateDamage(enemy, attacker, ref finalDamage, element, canZero, !considerDefence, false, attackType);
			DoSingleAttackPredit(finalDamage, enemy);
		}
	}

	/// <summary>
	/// The damage damage does to enemy: the element bonus (unless ignoreElement), less its defence (unless
	/// skipDefence or the attacker ignores defences), at least 1 (0 when canZero).
	/// </summary>
	public void CalculateDamage(EnemyInstance enemy, PlayerMonsterInstance attacker, ref float damage, int element, bool canZero, bool skipDefence, bool ignoreElement, int attackType)
	{
		if (!ignoreElement)
		{
			damage = Element.CountElementEffectDamage(damage, element, enemy.mData.mElement);
		}
		bool considerDefence = !skipDefence && (attacker == null || attacker.considerEnemyDefence.isTrue) && !AttackType.IsAttackType(DamageOption.Option_IncreaseDamageIgnorePassiveSkill, attackType);
		if (considerDefence)
		{
			damage -= enemy.mData.mDefence;
		}
		if (damage < 1f)
		{
			damage = canZero ? Mathf.Max(0f, damage) : 1f;
		}
	}

	/// <summary>
	/// Marks the enemies whose attack next round would finish the player (enemyInstance: only that one).
	/// </summary>
	public static void CalculateDisplayKiller(EnemyInstance enemyInstance = null)
	{
		for (int i = 0; i < BattleZoneEnemy.Count; i++)
		{
			EnemyInstance enemy = BattleZoneEnemy[i];
			if (enemy == null || (enemyInstance != null && enemy != enemyInstance) || enemy.killerIconT == null)
			{
				continue;
			}
			bool killer = !enemy.isDead && !enemy.hided && enemy.mData != null && enemy.mData.mReadyRound <= 1 && enemy.mData.mAttack >= PlayerData.mCurrentHP;
			enemy.killerIconT.gameObject.SetActive(killer);
		}
	}

	#endregion

	#region attacks

	/// <summary>
	/// target is where attacker's next hit goes, whoever is selected: with predict the hit counts in its
	/// predicted HP (later single-target choices pass over an enemy it finishes). The hit itself is the
	/// caller's PlayerMonsterAttack, which every caller makes next (useAnimation is for that call; here it
	/// changes nothing).
	/// </summary>
	public void ForceLockedAttackTarget(EnemyInstance target, PlayerMonsterInstance attacker, float damage, int element, bool predict = true, bool ignoreDefence = false, bool ignoreElement = false, int attackType = 8, bool useAnimation = true)
	{
		if (target == null || target.isDead)
		{
			return;
		}
		if (predict)
		{
			float finalDamage = damage;
			CalculateDamage(target, attacker, ref finalDamage, element, false, ignoreDefence, ignoreElement, attackType);
			DoSingleAttackPredit(finalDamage, target);
		}
	}

	/// <summary>
	/// The enemy the player locked (selected) if the hit may still go there, else the single-target choice.
	/// With checkDie, an enemy predicted to die already is not kept.
	/// </summary>
	public EnemyInstance GetLockedAttackTarget(EnemyInstance lockedTarget, PlayerMonsterInstance attacker, float damage, int element, bool checkDie, bool explodeHPBar, bool decreaseBaseHurt, int attackType)
	{
		return LockedOrChosenTarget(lockedTarget, attacker, damage, element, true, false, checkDie, attackType);
	}

	/// <summary>
	/// As above, the defence and element rules given; ignoreAimPower: the attack's own power, not the power
	/// gathered, is what the target is chosen with.
	/// </summary>
	public EnemyInstance GetLockedAttackTarget(EnemyInstance lockedTarget, PlayerMonsterInstance attacker, float damage, int element, bool considerDefence, bool ignoreElement, bool ignoreAimPower, int attackType, bool checkDie = true)
	{
		float power = ignoreAimPower || attacker == null ? damage : Mathf.Max(damage, attacker.mData.mAimPower);
		return LockedOrChosenTarget(lockedTarget, attacker, power, element, considerDefence, ignoreElement, checkDie, attackType);
	}

	private EnemyInstance LockedOrChosenTarget(EnemyInstance lockedTarget, PlayerMonsterInstance attacker, float damage, int element, bool considerDefence, bool ignoreElement, bool checkDie, int attackType)
	{
		if (lockedTarget != null && !lockedTarget.isDead && !lockedTarget.hided && (!checkDie || lockedTarget.predictHP > 0))
		{
			float finalDamage = damage;
			CalculateDamage(lockedTarget, attacker, ref finalDamage, element, false, !considerDefence, ignoreElement, attackType);
			DoSingleAttackPredit(finalDamage, lockedTarget);
			return lockedTarget;
		}
		return GetPlayerMonsterSingleAttackTagert(attacker, damage, element, false, considerDefence, ignoreElement, attackType);
	}

	/// <summary>
	/// The hit effect of an element's attack.
	/// </summary>
	public GameObject GetEffect2(int element)
	{
		return EffectOf(BriviriaParticleBank.instance.effects2, element);
	}

	/// <summary>
	/// The small hit effect of an element (isSmall false: the middle one).
	/// </summary>
	public GameObject GetSmallEffect(int element, bool isSmall, bool isInGround = false)
	{
		return EffectOf(isSmall ? BriviriaParticleBank.instance.smallEffects : BriviriaParticleBank.instance.middleEffects, element);
	}

	private static GameObject EffectOf(GameObject[] effects, int element)
	{
		if (effects == null || effects.Length == 0)
		{
			return null;
		}
		return effects[Mathf.Clamp(element, 0, effects.Length - 1)];
	}

	#endregion

	#region gems

	/// <summary>
	/// A gem a skill put in place (its element and level set) counts as a forced drop, so the drop rules of
	/// the round leave it as it is.
	/// </summary>
	public static void AmendDropGem(PuzzleGem puzzleGem)
	{
		if (puzzleGem == null)
		{
			return;
		}
		SkillInstance.SetSupposeDropGemToMustDrop(puzzleGem);
	}

	/// <summary>
	/// A combo of numEaten gems (numEatenLv2 of them strong) of element was eaten at pos: the eat event's
	/// handlers may change percent and the magnitude; moreThan4 (the combo is big enough) charges the element
	/// fully (its monsters attack every enemy); each monster of the element is charged by a magic ball with
	/// its attack times the magnitude (and the race gems' share), hearts heal the player instead.
	/// </summary>
	public void EatGem(int numEaten, int numEatenLv2, int element, Vector3 pos, bool moreThan4, float percent, float additonalPercentToMagnitude, bool countAsActualErased = true, int[] numOfRaceGems = null)
	{
		if (numEaten <= 0)
		{
			return;
		}
		if (SkillInstance.eatGemEvent != null)
		{
			SkillInstance.eatGemEvent(numEaten, numEatenLv2, element, pos, moreThan4, ref percent, ref additonalPercentToMagnitude, element, countAsActualErased);
		}
		if (moreThan4)
		{
			protectedData.fullCharge[element] = true;
		}
		if (countAsActualErased)
		{
			Puzzle.haveActualErasedEachRound[element] = true;
			Puzzle.haveActualErasedLv2EachRound[element] |= numEatenLv2 > 0;
		}
		float magnitude = GemMagnitude(numEaten, numEatenLv2, percent, additonalPercentToMagnitude);
		if (element == Element.HEART)
		{
			HealPlayer(PlayerData.mFinalHeal * magnitude);
			return;
		}
		for (int i = 0; i < LevelPlayerMonster.Count; i++)
		{
			PlayerMonsterInstance monster = LevelPlayerMonster[i];
			if (monster == null || monster.mData.mElement != element)
			{
				continue;
			}
			// co-op: a player's board charges its own monsters only (their slots' player, CoopModeController.monsterIndex; alone: all)
			float share = PlayerData.ValuePercent(monster);
			if (share <= 0f)
			{
				continue;
			}
			float power = monster.mData.mAttack * magnitude;
			if (numOfRaceGems != null && monster.mData.race >= 0 && monster.mData.race < numOfRaceGems.Length && numOfRaceGems[monster.mData.race] > 0)
			{
				power += monster.mData.mAttack * numOfRaceGems[monster.mData.race] * raceGemFactor;
			}
			power *= share;
			MagicBall ball = BriviriaParticleBank.instance.GetMagicBall(element).InitChargePlayer(monster.myT.position, pos, power, monster);
			chargesLandAt = Mathf.Max(chargesLandAt, Time.time + ball.aimFlyingTime);
		}
	}

	/// <summary>
	/// The magnitude of a combo: the gems eaten, counted in lines of the least that erase (3 gems: 1), as
	/// the eat event's handlers take the count for the magnitude (CanDamageWith5MoreGem); each strong gem
	/// adds lv2GemComboFactor; percent scales it and additonalPercentToMagnitude is added.
	/// </summary>
	public static float GemMagnitude(int numEaten, int numEatenLv2, float percent, float additonalPercentToMagnitude)
	{
		return ((float)numEaten / DummyData.DefaultMatchCount + numEatenLv2 * protectedData.lv2GemComboFactor) * percent + additonalPercentToMagnitude;
	}

	/// <summary>
	/// As EatGem, for gems that count as another element (attackElement) and were pushed into the combo; the
	/// gems at pushedGemIndexes count as eaten too.
	/// </summary>
	public void EatGem2(int numEaten, int numEatenLv2, int element, Vector3 pos, bool moreThan4, float percent, float additonalPercentToMagnitude, int attackElement, List<int> pushedGemIndexes, bool countAsActualErased)
	{
		int total = numEaten + (pushedGemIndexes == null ? 0 : pushedGemIndexes.Count);
		EatGem(total, numEatenLv2, attackElement, pos, moreThan4 || total > 4, percent, additonalPercentToMagnitude, countAsActualErased);
	}

	/// <summary>
	/// While any key holds it, the player may move gems freely within the move time.
	/// </summary>
	public void SetFreeToMoveWithinTime(object key, bool free)
	{
		if (free)
		{
			if (!freeToMoveWithinTimeKeyList.Contains(key))
			{
				freeToMoveWithinTimeKeyList.Add(key);
			}
		}
		else
		{
			freeToMoveWithinTimeKeyList.Remove(key);
		}
	}

	#endregion

	#region rounds

	/// <summary>
	/// The board has settled: the team attacks with the power it gathered, the enemies it finished die, the
	/// others count down and those at 0 attack; then the whole round ends and the wave's end is checked.
	/// </summary>
	public void ProcessPlayerRound()
	{
		StartCoroutine(PlayerRound());
	}

	private static void Raise(VoidDelegate roundEvent)
	{
		if (roundEvent != null)
		{
			roundEvent();
		}
	}

	/// <summary>
	/// The combo rate: 1 plus GetComboDamageRate of the round's combos and extra combos, as the heal's combo
	/// bonus counts them (SO_RecoverUp: 1 + multiplier * (combos + extra combos)), plus the entry of a
	/// skill's combo table (extraComboMultiplier: running totals, entry n-1 for n combos, the last beyond).
	/// </summary>
	public static float ComboRate()
	{
		int combo = protectedData.comboTextCounter;
		float rate = 1f + GetComboDamageRate(combo, Puzzle.instance.extraCombo);
		OBDEZA.MFloatArray table = Puzzle.instance.extraComboMultiplier;
		int all = combo + Puzzle.instance.extraCombo;
		if (table != null && table.Length > 0 && all > 0)
		{
			rate += table[Mathf.Min(all, table.Length) - 1];
		}
		return rate;
	}

	// When the last charge flying to a monster lands (MagicBall.EndChargePlayerMonster gives it its power).
	private float chargesLandAt;

	private IEnumerator PlayerRound()
	{
		while (Time.time <= chargesLandAt)
		{
			yield return null;
		}
		yield return null;
		InitBattleZoneEnemyPredict();
		Raise(SkillInstance.startProcessPlayerRoundEvent);
		float comboRate = ComboRate();
		for (int i = 0; i < LevelPlayerMonster.Count; i++)
		{
			if (LevelPlayerMonster[i] != null && LevelPlayerMonster[i].mData.mAimPower > 0.1f)
			{
				LevelPlayerMonster[i].mData.mAimPower *= comboRate;
				LevelPlayerMonster[i].JumpDigital();
			}
		}
		Raise(SkillInstance.calculatePlayerAttackEvent);
		Raise(SkillInstance.beforePerformPlayerAttackEvent);
		Raise(SkillInstance.performPlayerAttackEvent);
		if (Game.runtimeData.isCoopMode)
		{
			// co-op: this player's attacks (by team slot) go to the others; once every player has had the others'
			// (AttackSynced), each monster attacks with all players' attacks on its slot added up (coopPlayerDamage)
			int[] atkValue = new int[6];
			foreach (PlayerMonsterInstance monster in LevelPlayerMonster)
			{
				atkValue[monster._team] = Mathf.RoundToInt(monster.mData.mAimPower);
			}
			CoopModeController.instance.SetCoopPlayerAtkValue(atkValue);
			// (a player synced may have ended its round, EndWholeRound, before this program looks: both statuses came at once)
			while (!CoopModeController.instance.IsAllCoopPlayerReady(MPGame.CoopPlayerStatus.AttackSynced)
				&& !System.Linq.Enumerable.All(MPGameLogic.GetInstance().gameRoom.GetPlayerList(), p => p.coopPlayerStatus == MPGame.CoopPlayerStatus.AttackSynced || p.coopPlayerStatus == MPGame.CoopPlayerStatus.EndWholeRound))
			{
				yield return null;
			}
			foreach (PlayerMonsterInstance monster in LevelPlayerMonster)
			{
				monster.mData.mAimPower = CoopModeController.instance.coopPlayerDamage[monster._team];
			}
			Raise(SkillInstance.performPlayerAttackAfterSyncEvent);
			Raise(SkillInstance.performPlayerAttackAfterSync1Event);
			Raise(SkillInstance.performPlayerAttackAfterSync2Event);
			Raise(SkillInstance.performPlayerAttackAfterSync3Event);
		}
		if (delayPlayerAttack)
		{
			// a skill changed the power: its number is shown a moment before the attack (the pause is chosen)
			delayPlayerAttack = false;
			yield return new WaitForSeconds(0.5f);
		}
		for (int i = 0; i < LevelPlayerMonster.Count && blockPerformPlayerAttackCounter <= 0; i++)
		{
			PlayerMonsterInstance monster = LevelPlayerMonster[i];
			if (monster == null || monster.blockAttackThisRound || monster.mData.mAimPower <= 0.1f)
			{
				continue;
			}
			int element = monster.mData.mElement;
			if (monster.mData.mAimPower > RestoreGameplay.maxPlayerAttack)
			{
				RestoreGameplay.maxPlayerAttack = (long)monster.mData.mAimPower;
			}
			// all enemies: a full charge of the element that is not virtual, or the monster or a status says so (AugmentDamageWhenSingleEnemy)
			if (monster.isAlwaysFullAttack || protectedData.forceAttackAllEnemy > 0 || (protectedData.fullCharge[element] && !protectedData.isVirtualFullCharge[element]))
			{
				PlayerMonsterFullAttack(monster, AttackType.normalAttack);
			}
			else
			{
				EnemyInstance target = currentSelectedTarget != null && !currentSelectedTarget.isDead ? currentSelectedTarget : GetPlayerMonsterSingleAttackTagert(monster, monster.mData.mAimPower, element);
				if (target != null)
				{
					PlayerMonsterAttack(target, monster, monster.mData.mAimPower);
				}
			}
			// the monsters attack one after another (the pause is chosen)
			yield return new WaitForSeconds(0.15f);
		}
		while (AttackingBall.Count > 0)
		{
			yield return null;
		}
		Raise(SkillInstance.afterPerformPlayerAttackEvent);
		// the enemies the attack finished die now (LabyrinthMono: during the round dying waits for this)
		foreach (EnemyInstance enemy in BattleZoneEnemy.ToArray())
		{
			if (enemy != null && enemy.waitingToDie)
			{
				yield return enemy.CheckDie(0f);
			}
		}
		Raise(SkillInstance.startProcessEnemyRoundEvent);
		Raise(SkillInstance.performEnemyAttackEvent);
		if (waitToPerformEnemyAttackTime > 0f)
		{
			yield return new WaitForSeconds(waitToPerformEnemyAttackTime);
		}
		foreach (EnemyInstance enemy in BattleZoneEnemy.ToArray())
		{
			if (enemy == null || enemy.isDead || enemy.waitingToDie || enemy.hided)
			{
				continue;
			}
			float statusDelay = enemy.StatusEnemyRound();
			if (statusDelay > 0f)
			{
				yield return new WaitForSeconds(statusDelay);
			}
			if (enemy.isDead || enemy.waitingToDie || PlayerData.mCurrentHP <= 0f)
			{
				continue;
			}
			enemy.mData.mReadyRound--;
			if (enemy.mData.mReadyRound <= 0)
			{
				yield return new WaitForSeconds(EnemyStartAttack(enemy));
				enemy.mData.mReadyRound = enemy.mData.mTotalReadyRound;
			}
			enemy.UpdateRoundDisplay();
		}
		// the round ends when the hits are shown and nothing holds it (EnemyStartAttack, LabyrinthMono)
		while (Time.time < cannotEndRoundUntil || blockEndWholeRoundCounter > 0)
		{
			yield return null;
		}
		Raise(SkillInstance.afterEnemyAttackEvent);
		if (Game.runtimeData.isCoopMode)
		{
			// co-op: this player's round is over (the turn passed on while enemies stand); the whole round ends when every
			// player's is, or when another's whole round end started the next round (this player's status is Ready then)
			MPGameLogic.GetInstance().CoopPlayerStatusUpdate(MPGame.CoopPlayerStatus.EndWholeRound);
			if (BattleZoneEnemy.Count > 0)
			{
				CoopModeController.instance.ShouldStartRound();
			}
			MPRoomPlayer self = MPGameLogic.GetInstance().gameRoom.GetPlayerByUid(Game.runtimeData.user.uid);
			while (!CoopModeController.instance.IsAllCoopPlayerReady(MPGame.CoopPlayerStatus.EndWholeRound) && self.coopPlayerStatus == MPGame.CoopPlayerStatus.EndWholeRound)
			{
				yield return null;
			}
		}
		Puzzle.endWholeRound();   // co-op: the next round starts for all (CoopModeController.EndWholeRoundFunction)
		CalculateDisplayKiller();
		RestoreGameplay.SaveGame(false);   // the round as it ended: a restart resumes from here
		CheckEndBattleZone();
	}

	/// <summary>
	/// The enemies of the wave come into view one after another; then the skills hear they appeared.
	/// </summary>
	public IEnumerator ProcessEnemyAppear()
	{
		for (int i = 0; i < BattleZoneEnemy.Count; i++)
		{
			if (BattleZoneEnemy[i] != null && !BattleZoneEnemy[i].isDead)
			{
				yield return BattleZoneEnemy[i].ShowMonster();
			}
		}
		SkillInstance.EnemyAppearedEvent(0.5f);
	}

	/// <summary>
	/// Each frame: an enemy's count-down shows red when it attacks next round.
	/// </summary>
	public void UpdateRoundTextColor()
	{
		for (int i = 0; i < BattleZoneEnemy.Count; i++)
		{
			EnemyInstance enemy = BattleZoneEnemy[i];
			if (enemy == null || enemy.mData == null || enemy.roundLeft_JText == null || enemy.roundLeft_JText.myR == null)
			{
				continue;
			}
			enemy.roundLeft_JText.myR.material.color = enemy.mData.mReadyRound <= 1 ? Color.red : Color.white;
		}
	}

	#endregion

	#region waves

	/// <summary>
	/// The music of the enemies on the field that bring their own (NONE: none).
	/// </summary>
	public TOS.BgmId CheckEnemyMonsterBGM()
	{
		for (int i = 0; i < BattleZoneEnemy.Count; i++)
		{
			EnemyInstance enemy = BattleZoneEnemy[i];
			if (enemy != null && !enemy.isDead && enemy.mData != null && enemy.mData.mData.monsterBgmId != TOS.BgmId.NONE)
			{
				return enemy.mData.mData.monsterBgmId;
			}
		}
		return TOS.BgmId.NONE;
	}

	public void EnabledWaveEffect()
	{
		SetWaveEffect(true);
	}

	public void DisabledWaveEffect()
	{
		SetWaveEffect(false);
	}

	/// <summary>
	/// The effect of the current wave (its effect number) on or off; the others off.
	/// </summary>
	private void SetWaveEffect(bool on)
	{
		int effect = (on && Game.runtimeData.currentWave != null) ? Game.runtimeData.currentWave.effect : -1;
		if (waveEffect_GO != null)
		{
			waveEffect_GO.SetActive(effect > 0);
		}
		if (waveEffects == null)
		{
			return;
		}
		for (int i = 0; i < waveEffects.Length; i++)
		{
			if (waveEffects[i] != null)
			{
				waveEffects[i].SetActive(i == effect);
			}
		}
	}

	/// <summary>
	/// When the next wave is an extra one and the player was not asked yet, it is announced and entered after
	/// the announcement (isExtraWave: the extra wave is being handled, the caller stops).
	/// </summary>
	public bool HaveExtraWave(bool askedForExtra, ref bool isExtraWave)
	{
		isExtraWave = false;
		if (askedForExtra || Game.runtimeData.currentWave == null || !Game.runtimeData.currentWave.isExtra)
		{
			return false;
		}
		isExtraWave = true;
		StartCoroutine(EnterExtraWave());
		return true;
	}

	private IEnumerator EnterExtraWave()
	{
		if (extraEffect != null)
		{
			Destroy(Instantiate(extraEffect), 2f);
		}
		yield return new WaitForSeconds(1.5f);
		NextBattleZone(true);
	}

	/// <summary>
	/// The team walks over the terrain to the next battle zone; the terrain begins it when the walk stops.
	/// </summary>
	public void NextBattleZone2()
	{
		MyTerrain.instance.MoveToNextPoint();
	}

	#endregion

	#region end of the battle

	/// <summary>
	/// Every wave is cleared: the battle is won (once).
	/// </summary>
	public void Victory()
	{
		if (_victoryShown)
		{
			return;
		}
		_victoryShown = true;
		RestoreGameplay.gameState = 1;
		isDuringBattlePhase = false;
		UpdateControl.myEvent -= UpdateRoundTextColor;
		DisabledWaveEffect();
		GUILibObject.DisableGUIButton();
		RestoreGameplay.SaveGame(false);
		StartCoroutine(VictoryAfter(1.5f));
	}

	private IEnumerator VictoryAfter(float time)
	{
		yield return new WaitForSeconds(time);
		Victory2();
	}

	/// <summary>
	/// The battle ends in victory: the server is told the floor is won ("floor/complete"; its rewards are kept
	/// in clearFloorData), then the battle is left for the result view.
	/// </summary>
	public void Victory2()
	{
		RestoreGameplay.gameState = 1;
		if (Game.runtimeData.isMultiPlay)
		{
			// a multiplay floor is won with its room: "multiplay/complete" with the room's players, whose reply shows the result
			MPGameLogic.GetInstance().GameVictory();
			MPGameLogic.GetInstance().GameCompletedAndReportToServer();
			LeaveBattle(null);
			return;
		}
		Game.ClearCurrentFloor(() => LeaveBattle(ViewIndex.WORLDMAP_GAME_PLAY_RESULT));
	}

	/// <summary>
	/// The player fell: the battle stops and, after a moment, a retry is offered.
	/// </summary>
	public IEnumerator GameOver()
	{
		if (RestoreGameplay.gameState != 3)
		{
			RestoreGameplay.gameState = 2;
		}
		isDuringBattlePhase = false;
		GUILibObject.DisableGUIButton();
		RestoreGameplay.SaveGame(false);
		yield return new WaitForSeconds(1f);
		AskRetry();
	}

	/// <summary>
	/// The player gives up after falling: the server is told the floor is lost ("floor/fail"), then the battle
	/// is left for the floors of the world map; a multiplay floor is reported with its room and left for its menu, a
	/// guild warfare floor left for the war map.
	/// </summary>
	public void GiveUpRetry()
	{
		RestoreGameplay.gameState = 2;
		isDuringBattlePhase = false;
		UpdateControl.myEvent -= UpdateRoundTextColor;
		if (Game.runtimeData.isMultiPlay)
		{
			// "multiplay/fail" with the room's players; BackToLobby: the co-op menu (a co-op room is left)
			MPGameLogic.GetInstance().GameFailedAndReportToServer();
			LeaveBattle(null);
			MPGameLogic.GetInstance().BackToLobby();
			return;
		}
		if (GuildWarfareManager.GetInstance().isGuildWarfareGamePlay)
		{
			// "floor/fail"; back to the war map, as its result leaves (WorldMap_GamePlayResult_Actions)
			Game.FailCurrentFloor(() => { LeaveBattle(null); GuildWarfareManager.GetInstance().EnterGuildWarfareMainView(); });
			return;
		}
		Game.FailCurrentFloor(() => LeaveBattle(ViewIndex.WORLDMAP_FLOOR));
	}

	/// <summary>
	/// The retry went through: the player is back with full HP and no bad statuses, and the battle goes on.
	/// </summary>
	public void RetrySuccess()
	{
		RestoreGameplay.gameState = 0;
		FloorAttribute.cannotRetry = false;
		enabled = true;
		DeActivateAllBadStatus();
		OverwriteCurrentHP(PlayerData.mMaxHP);
		isDuringBattlePhase = BattleZoneEnemy.Count > 0;
		GUILibObject.EnableGUIButton();
		RestoreGameplay.SaveGame(false);
		CheckEndBattleZoneFromRetry();
	}

	/// <summary>
	/// The battle is over: the saved battle is dropped, the skills and floor attributes hear the gameplay is left, and the menus
	/// switch to view (none: the multiplay report switches them).
	/// </summary>
	private void LeaveBattle(ViewIndex? view)
	{
		GUILibObject.DisableGUIButton();
		RestoreGameplay.End();
		bool skipEnd = false;   // none of its handlers sets it
		if (SkillInstance.exitGameplayEvent != null) SkillInstance.exitGameplayEvent(ref skipEnd);
		Raise(SkillInstance.actualExitGameplayEvent);
		DeActivateAllFeverStatus();   // the mini-game's fever skills end with their battle
		LevelPlayerMonster.Clear();
		BattleZoneEnemy.Clear();
		if (view != null) ViewController.SwitchView(view.Value);
		Destroy(gameObject);
	}

	#endregion

	#region screen

	/// <summary>
	/// Where the player's HP bar heart is (heal particles fly there).
	/// </summary>
	public Vector3 HpIconPos()
	{
		if (newHPBar != null && newHPBar.heartIconT != null)
		{
			return newHPBar.heartIconT.position;
		}
		return HPRecoverEffect != null ? HPRecoverEffect.transform.position : Vector3.zero;
	}

	public void HpERcoverEffectPlay()
	{
		PlayIfSet(HPRecoverEffect, true);
		PlayIfSet(HPRecoverEffect1, true);
		PlayIfSet(HPRecoverEffect2, true);
	}

	public void HpERcoverEffectStop()
	{
		PlayIfSet(HPRecoverEffect, false);
		PlayIfSet(HPRecoverEffect1, false);
		PlayIfSet(HPRecoverEffect2, false);
	}

	private static void PlayIfSet(ParticleSystem effect, bool play)
	{
		if (effect == null)
		{
			return;
		}
		if (play)
		{
			effect.Play();
		}
		else
		{
			effect.Stop();
		}
	}

	/// <summary>
	/// The status icons at the top left come back when no key holds them away any more.
	/// </summary>
	public void ActivateTopLeftIcons(object key)
	{
		isTopLeftIconDisable.SetFalse(key);
		SetTopLeftIconsActive(isTopLeftIconDisable.isFalse);
	}

	/// <summary>
	/// The status icons at the top left go away while key holds them away.
	/// </summary>
	public void DeActivateTopLeftIcons(object key)
	{
		isTopLeftIconDisable.SetTrue(key);
		SetTopLeftIconsActive(false);
	}

	private static void SetTopLeftIconsActive(bool active)
	{
		for (int i = 0; i < _statusIconGO.Length; i++)
		{
			if (_statusIconGO[i] != null)
			{
				_statusIconGO[i].SetActive(active && i < statusCounter);
			}
		}
		for (int i = 0; i < _statusBadIconGO.Length; i++)
		{
			if (_statusBadIconGO[i] != null)
			{
				_statusBadIconGO[i].SetActive(active && i < statusBadCounter);
			}
		}
	}

	#endregion
}

/// <summary>
/// PlayerMonsterAttack and DamageAllEnemy (one damage for all, or one per enemy) as SingleMultipleDamageSkill and
/// UseHPToDamageSkill name them (extensions, so calls naming or placing canZero / checkDie keep binding to Labyrinth's
/// own). isCriticalHit: a hit here has no critical form (criticals are the passives' doing: they raise the aim power in
/// the player-attack event before the hit), so nothing settles it (callers pass false); canZero stays false.
/// considerHaving2TimesHit: true on the cast's last strike only; then the deaths are checked (the same
/// last-strike flag UseHPToDamageSkill_V3 passes as checkDie).
/// </summary>
public static class LabyrinthCallForms
{
	extension(Labyrinth)
	{
		public static void PlayerMonsterAttack(EnemyInstance aimEnemy, PlayerMonsterInstance attacker, float damage, bool considerDefence, bool isCriticalHit, bool ignoreElement, int element, int attackType)
		{
			Labyrinth.PlayerMonsterAttack(aimEnemy, attacker, damage, considerDefence, false, ignoreElement, element, attackType);
		}
	}

	public static void DamageAllEnemy(this Labyrinth lab, float damage, int element, PlayerMonsterInstance attacker, bool considerDefence, bool isCriticalHit, bool ignoreElement, bool considerHaving2TimesHit, int attackType = 8)
	{
		lab.DamageAllEnemy(damage, element, attacker, considerDefence, false, ignoreElement, considerHaving2TimesHit, attackType);
	}

	public static void DamageAllEnemy(this Labyrinth lab, float[] damage, int element, PlayerMonsterInstance attacker, bool considerDefence, bool isCriticalHit, bool ignoreElement, bool considerHaving2TimesHit, int attackType = 8)
	{
		lab.DamageAllEnemy(damage, element, attacker, considerDefence, false, ignoreElement, considerHaving2TimesHit, attackType);
	}
}
