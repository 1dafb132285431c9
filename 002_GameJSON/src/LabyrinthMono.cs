/*
 * Builds the on-screen enemy row for the current wave and routes player damage to those enemies.
 * FormEnemy takes enemy data either from saved restore info or fresh. It places a sprite and an
 * invisible button for each entry and writes position and size into the static BattleZoneEnemy
 * list. For restores and guild-war re-entry it then reapplies saved HP, statuses and loot,
 * activates attributes and saves the game. The damage methods call Hurt on enemies and block
 * input, through blockEndWholeRoundCounter during puzzle rounds or DisableGUIButton otherwise,
 * until a delayed coroutine removes dying enemies. InitJamesPart builds status icons once per
 * session, and the status helpers find their slots by searching the status array.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Linq;
using UnityEngine;

public partial class Labyrinth : MonoBehaviour, TOSProfiler.IProfilingDelegate
{
	void FormEnemy()
	{
		// Reset before the ready call so the centering below reads only the width gathered for
		// this wave.
		totalEnemyWidth = 0f;

		// Evaluates to layer -12, so every sprite and button created below lands on that GUI
		// layer.
		GUILibObject.currentGUILayer = -7 + -5;

		EnemyData[] currentEnemyData;
		// Restoring and not switching to new enemies means the wave is rebuilt from saved
		// per-enemy info; the same test recurs throughout and picks saved startX values over
		// computed ones.
		if (RestoreGameplay.isRestoring && !RestoreGameplay.useNewEnemy)
		{
			currentEnemyData = ReadyEnemyInstanceFromRestore();
		}
		else
		{
			currentEnemyData = ReadyEnemyInstance();
		}

		// Centers the row on 0.5: if the enemies together span 0.6, the first starts at 0.5 - 0.3
		// = 0.2.
		currentEnemyStartPos = 0.5f - (totalEnemyWidth / 2f);

		// Stays true only when every enemy's guildWarHp is 0; then no enemy is skipped below and
		// all are later revived with 1 HP.
		bool allZero = true;
		for (int i = 0; i < totalBattleZoneEnemy; i++)
		{
			if (currentEnemyData[i].mData.guildWarHp != 0)
			{
				allZero = false; break;
			}
		}

		EnemyInstance main = null;
		float mainW = 0;
		float mainH = 0;
		int mainIndex = -1;

		hadMainEnemy = false;
		// Finds the first Main enemy; Menus entries borrow its width, height and UV portions, and
		// its presence stops the start position from advancing.
		foreach (EnemyData e in currentEnemyData)
		{
			if (e.positionType == EnemyPositionType.Main)
			{
				hadMainEnemy = true;
				mainW = e.width;
				mainH = e.height;
				mainIndex = Array.IndexOf(currentEnemyData, e);
				break;
			}
		}

		for (int i = 0; i < totalBattleZoneEnemy; i++)
		{
			// On a guild-war re-entry that is not a restore, enemies already at 0 HP get no sprite
			// or ReInit, but their width is still added so survivors keep their slots.
			if (RestoreGameplay.guildWarState == RestoreGameplay.GUILDWarState.SecondEnterNotRestore && (!allZero && currentEnemyData[i].mData.guildWarHp == 0))
			{
				currentEnemyStartPos += currentEnemyData[i].width; continue;
			}

			Texture monsterTex = GetMonsterTex(currentEnemyData[i].mData.monsterId);

			// Higher enemies sit higher on screen: heightPortion 2 gives 0.625 - 0.15625 / 0.44444
			// ≈ 0.273. Negative results and Menus entries are pinned to 0.
			float tempVerticalPos = 0.625f - (currentEnemyData[i].heightPortion * 0.078125f / 0.44444f);
            if(tempVerticalPos < 0f || currentEnemyData[i].positionType == EnemyPositionType.Menus)
            {
				tempVerticalPos = 0f;
            }

			Transform monsterT;
			Transform tempModifyT = null;

			if (RestoreGameplay.isRestoring && !RestoreGameplay.useNewEnemy)
			{
				monsterT = GUI3DLib.addPic(RestoreGameplay.tmpEnemyInfo[i].startX,
										   tempVerticalPos,
										   currentEnemyData[i].positionType != EnemyPositionType.Menus ? currentEnemyData[i].width : mainW,
										   (currentEnemyData[i].positionType != EnemyPositionType.Menus ? currentEnemyData[i].height : mainH) * GUI3DLib.widthToHeight,
										   monsterTex,
										   currentEnemyData[i].GetUVGamePlay(monsterTex,
																			 currentEnemyData[i].positionType != EnemyPositionType.Menus ? currentEnemyData[i].widthPortion : currentEnemyData[mainIndex].widthPortion,
																			 currentEnemyData[i].positionType != EnemyPositionType.Menus ? currentEnemyData[i].heightPortion : currentEnemyData[mainIndex].heightPortion));

				if (currentEnemyData[i].positionType == EnemyPositionType.Menus)
				{
					// Menus entries get an extra empty object at their offset center, parented to
					// the sprite and passed to ReInit as tempModifyT.
					tempModifyT = GUI3DLib.addGO(RestoreGameplay.tmpEnemyInfo[i].startX + (currentEnemyData[i].positionType == EnemyPositionType.Menus ? currentEnemyData[i].offSetX : 0)
													+ currentEnemyData[i].width / 2,
													tempVerticalPos + currentEnemyData[i].offSetY
													+ (currentEnemyData[i].height) / 2f,
													new GameObject().transform);
					tempModifyT.parent = monsterT;
				}

				// In the restore path the button is stored by the saved monsterIndex, not by loop
				// index.
				enemyButtonT[RestoreGameplay.tmpEnemyInfo[i].monsterIndex] = GUILib.addButton(RestoreGameplay.tmpEnemyInfo[i].startX + (currentEnemyData[i].positionType == EnemyPositionType.Menus ? currentEnemyData[i].offSetX : 0),
																								(tempVerticalPos + RestoreGameplay.tmpEnemyInfo[i].offSetY) * 0.44444f,
																								 currentEnemyData[i].width,
																								(currentEnemyData[i].height) * GUI3DLib.widthToHeight * 0.44444f,
																								 null, EnemyButtonDown, null, EnemyButtonOver);
				// Removing the renderer leaves the button as an invisible hit area; parenting it
				// to the sprite makes it follow the enemy.
				Destroy(enemyButtonT[RestoreGameplay.tmpEnemyInfo[i].monsterIndex].GetComponent<Renderer>());

				enemyButtonT[RestoreGameplay.tmpEnemyInfo[i].monsterIndex].parent = monsterT;
				if (currentEnemyData[i].positionType == EnemyPositionType.Menus)
				{
					// Menus buttons are shifted 0.1 toward negative z relative to the sprite they
					// belong to.
					enemyButtonT[RestoreGameplay.tmpEnemyInfo[i].monsterIndex].localPosition += new Vector3(0, 0, -0.1f);
				}
			}
			else
			{
				monsterT = GUI3DLib.addPic(currentEnemyStartPos,
										   tempVerticalPos,
										   currentEnemyData[i].positionType != EnemyPositionType.Menus ? currentEnemyData[i].width : mainW,
										   (currentEnemyData[i].positionType != EnemyPositionType.Menus ? currentEnemyData[i].height : mainH) * GUI3DLib.widthToHeight,
										   monsterTex,
										   currentEnemyData[i].GetUVGamePlay(monsterTex,
																			 currentEnemyData[i].positionType != EnemyPositionType.Menus ? currentEnemyData[i].widthPortion : currentEnemyData[mainIndex].widthPortion,
																			 currentEnemyData[i].positionType != EnemyPositionType.Menus ? currentEnemyData[i].heightPortion : currentEnemyData[mainIndex].heightPortion));

				if (currentEnemyData[i].positionType == EnemyPositionType.Menus)
				{
					tempModifyT = GUI3DLib.addGO(currentEnemyStartPos + (currentEnemyData[i].positionType == EnemyPositionType.Menus ? currentEnemyData[i].offSetX : 0)
													+ currentEnemyData[i].width / 2,
													tempVerticalPos + currentEnemyData[i].offSetY
													+ (currentEnemyData[i].height) / 2f,
													new GameObject().transform);
					tempModifyT.parent = monsterT;
				}

				enemyButtonT[i] = GUILib.addButton(currentEnemyStartPos + (currentEnemyData[i].positionType == EnemyPositionType.Menus ? currentEnemyData[i].offSetX : 0),
													(tempVerticalPos + currentEnemyData[i].offSetY) * 0.44444f,
													currentEnemyData[i].width,
													(currentEnemyData[i].height) * GUI3DLib.widthToHeight * 0.44444f,
													null, EnemyButtonDown, null, EnemyButtonOver);
				Destroy(enemyButtonT[i].GetComponent<Renderer>());

				enemyButtonT[i].parent = monsterT;
				if (currentEnemyData[i].positionType == EnemyPositionType.Menus)
				{
					enemyButtonT[i].localPosition += new Vector3(0, 0, -0.1f);
				}
			}
			
			// tmpGO is read right after addButton, so the enemy reference is attached to the
			// object that call left there.
			GUILibObject.tmpGO.AddComponent<EnemyInstanceReference>().enemyInstance = BattleZoneEnemy[i];

			BattleZoneEnemy[i].normalisedWidth = currentEnemyData[i].width;

			BattleZoneEnemy[i].normalisedHeightRelateToWidth = currentEnemyData[i].height;
			BattleZoneEnemy[i].normalisedHeight = currentEnemyData[i].height * GUI3DLib.widthToHeight;

			if (RestoreGameplay.isRestoring && !RestoreGameplay.useNewEnemy)
			{
				BattleZoneEnemy[i].x = RestoreGameplay.tmpEnemyInfo[i].startX;
			}
			else
			{
				// The loop index and BattleZoneEnemy index are assumed to match; BattleZoneEnemy
				// must hold at least totalBattleZoneEnemy entries.
				BattleZoneEnemy[i].x = currentEnemyStartPos;
			}

			BattleZoneEnemy[i].y = tempVerticalPos;
			BattleZoneEnemy[i].yRelateToWidth = BattleZoneEnemy[i].y * GUILibObject.heightToWidth;
			if (currentEnemyData[i].positionType == EnemyPositionType.Menus)
			{
				// Menus centers include the horizontal offset and use the entry's own height, not
				// the main enemy's size used for the sprite.
				BattleZoneEnemy[i].centerX = BattleZoneEnemy[i].x + currentEnemyData[i].offSetX + currentEnemyData[i].width / 2f;
				BattleZoneEnemy[i].centerY = BattleZoneEnemy[i].y + (currentEnemyData[i].height) * GUI3DLib.widthToHeight / 2f;
			}
			else
			{
				BattleZoneEnemy[i].centerX = (BattleZoneEnemy[i].x + BattleZoneEnemy[i].normalisedWidth / 2f);
				BattleZoneEnemy[i].centerY = BattleZoneEnemy[i].y + BattleZoneEnemy[i].normalisedHeight / 2f;
			}
			BattleZoneEnemy[i].centerYRelateToWidth = BattleZoneEnemy[i].centerY * GUILibObject.heightToWidth;

			// World width comes from the rendered bounds, measured along x or z depending on which
			// way the labyrinth camera faces.
			Vector3 v = monsterT.GetComponent<Renderer>().bounds.size;
			if (LabyrinthCamera.cameraDirection == 1 || LabyrinthCamera.cameraDirection == 3)
			{
				BattleZoneEnemy[i].width = v.x;
			}
			else
			{
				BattleZoneEnemy[i].width = v.z;
			}

			BattleZoneEnemy[i].height = v.y;

			if (RestoreGameplay.isRestoring && !RestoreGameplay.useNewEnemy)
			{
				BattleZoneEnemy[i].ReInit(currentEnemyData[i], monsterT, RestoreGameplay.tmpEnemyInfo[i].startX, tempModifyT);
			}
			else
			{
				BattleZoneEnemy[i].ReInit(currentEnemyData[i], monsterT, currentEnemyStartPos, tempModifyT);
			}
			// Subscribes the round-text color update once, on the last enemy; with zero enemies it
			// is never subscribed.
			if (i == totalBattleZoneEnemy - 1)
			{
				UpdateControl.myEvent += UpdateRoundTextColor;
			}

			// With a Main enemy present the start never advances, so every sprite shares the same
			// starting x.
			if (mainIndex == -1)
			{
				currentEnemyStartPos += currentEnemyData[i].width;
			}
		}

		bool needToReInit = false;
		if (RestoreGameplay.isRestoring && !RestoreGameplay.useNewEnemy)
		{
			for (int i = 0; i < totalBattleZoneEnemy; i++)
			{
				// Copies saved per-enemy state back onto the rebuilt instances; saved
				// personal-dialog flags are matched by index, so their counts must line up.
				BattleZoneEnemy[i].mData.offSetY = RestoreGameplay.tmpEnemyInfo[i].offSetY;
				BattleZoneEnemy[i].RestoreAdditionalHPBar(RestoreGameplay.tmpEnemyInfo[i].numHPBarLeft);

				BattleZoneEnemy[i].mData.mCurrentHP = RestoreGameplay.tmpEnemyInfo[i].currentHP;
				BattleZoneEnemy[i].mData.mCurrentEscapeTurn = RestoreGameplay.tmpEnemyInfo[i].currentEscapeTurn;
				BattleZoneEnemy[i].isEscaped = RestoreGameplay.tmpEnemyInfo[i].isEscaped;
				BattleZoneEnemy[i].escapedThisTurn = RestoreGameplay.tmpEnemyInfo[i].escapedThisTurn;

				for (int p = 0; p < BattleZoneEnemy[i].mData.PersonalDialogs.Count; p++)
				{
					BattleZoneEnemy[i].mData.PersonalDialogs[p].triggered = RestoreGameplay.tmpEnemyInfo[i].personalContentTriggered[p];
				}

				// Clamps the bar ratio: 1 HP of 100 gives 0.01, shown as 0.02 so a living enemy
				// keeps a visible sliver; 0 stays 0 and overshoot caps at 1.
				float hpRatio = RestoreGameplay.tmpEnemyInfo[i].currentHP / BattleZoneEnemy[i].mData.mMaxHP;
				if (hpRatio < 0.02f && hpRatio > 0) { hpRatio = 0.02f; }
				if (hpRatio > 1) { hpRatio = 1; }

				BattleZoneEnemy[i].enemyHPBar.ChangeTo(hpRatio, 0.1f);

				BattleZoneEnemy[i].mData.mReadyRound = RestoreGameplay.tmpEnemyInfo[i].readyRound;
				BattleZoneEnemy[i].UpdateRoundDisplay();

				for (int j = 0; j < RestoreGameplay.tmpEnemyInfo[i].numOfStatus; j++)
				{
					// Saved statuses are applied through coroutines, so they take effect after
					// this setup returns.
					StartCoroutine(BattleZoneEnemy[i].DelayAddStatus(RestoreGameplay.tmpEnemyInfo[i].enemyStatus[j]));
				}
			}
			needToReInit = true;
		}
		else if (RestoreGameplay.guildWarState == RestoreGameplay.GUILDWarState.SecondEnterNotRestore)
		{
			// Drops entries with no data; the i-- keeps the loop from skipping the element that
			// slides into the removed slot.
			for (int i = 0; i < BattleZoneEnemy.Count; i++)
			{
				if (BattleZoneEnemy[i].mData == null)
				{
					BattleZoneEnemy.RemoveAt(i); i--;
				}
			}

			// The count is refreshed so later loops use the trimmed list length.
			totalBattleZoneEnemy = BattleZoneEnemy.Count;
			for (int i = 0; i < BattleZoneEnemy.Count; i++)
			{
				if (allZero)
				{
					// If every guild-war HP was 0, all enemies are revived with 1 HP rather than
					// left at 0.
					BattleZoneEnemy[i].mData.mCurrentHP = 1;
					BattleZoneEnemy[i].enemyHPBar.ChangeTo((float)BattleZoneEnemy[i].mData.mCurrentHP / BattleZoneEnemy[i].mData.mMaxHP, 0.1f);
				}
				else if (BattleZoneEnemy[i].mData.mData.guildWarHp != -1)
				{
					BattleZoneEnemy[i].mData.mCurrentHP = BattleZoneEnemy[i].mData.mData.guildWarHp;
					BattleZoneEnemy[i].enemyHPBar.ChangeTo((float)BattleZoneEnemy[i].mData.mCurrentHP / BattleZoneEnemy[i].mData.mMaxHP, 0.1f);
				}
			}
			needToReInit = true;
		}

		// If several enemies are Main, the last one found wins.
		for (int i = 0; i < BattleZoneEnemy.Count; i++)
		{
			if (BattleZoneEnemy[i].mData.positionType == EnemyPositionType.Main)
			{
				main = BattleZoneEnemy[i];
			}
		}
		if (main != null)
		{
			for (int i = 0; i < BattleZoneEnemy.Count; i++)
			{
				if (BattleZoneEnemy[i].mData.positionType == EnemyPositionType.Menus)
				{
					// Menus faces become children of the main face, placed 0.001 toward negative z
					// so they draw with it.
					BattleZoneEnemy[i].monsterFaceT.parent = main.monsterFaceT;
					BattleZoneEnemy[i].monsterFaceT.localPosition = new Vector3(0, 0, -0.001f);
				}
			}
		}

		if (needToReInit)
		{
			// Re-creates the loot of dead enemies at the horizontal middle of their slot, because
			// no death animation will run to drop it.
			float[] xPos = EnemyData.GetEnemyXPosS();

			for (int i = 0; i < Game.runtimeData.currentWave.enemies.Count; i++)
			{
				if (EnemyIsDeadofRestore(i))
				{
					if (Game.runtimeData.currentWave.enemies[i].lootItem == null) { continue; }
					switch (Game.runtimeData.currentWave.enemies[i].lootItem.type)
					{
						case Loot.Type.COIN:
							reCreateTreasure(xPos[i] + Game.runtimeData.currentWave.enemies[i].width * 0.1171875f / 2 * GUILibObject.width, Game.runtimeData.currentWave.enemies[i].lootItem.amount); break;
						case Loot.Type.MONSTER:
							reCreateCard(xPos[i] + Game.runtimeData.currentWave.enemies[i].width * 0.1171875f / 2 * GUILibObject.width, Game.runtimeData.currentWave.enemies[i].lootItem.card.rare, Game.runtimeData.currentWave.enemies[i].lootItem.card.cardId); break;
						case Loot.Type.STACKABLEMONSTER:
							reCreateCard(xPos[i] + Game.runtimeData.currentWave.enemies[i].width * 0.1171875f / 2 * GUILibObject.width, Game.runtimeData.currentWave.enemies[i].lootItem.card.rare, Game.runtimeData.currentWave.enemies[i].lootItem.card.cardId); break;
						case Loot.Type.ITEM:
							reCreateOtherItem(xPos[i] + Game.runtimeData.currentWave.enemies[i].width * 0.1171875f / 2 * GUILibObject.width, Game.runtimeData.currentWave.enemies[i].lootItem.itemId, string.Empty); break;
						case Loot.Type.GEM:
							// Gem loot picks one of two resources depending on whether dragonId is
							// above 2000.
							reCreateOtherItem(xPos[i] + Game.runtimeData.currentWave.enemies[i].width * 0.1171875f / 2 * GUILibObject.width, Game.runtimeData.currentWave.enemies[i].lootItem.itemId, Game.runtimeData.currentWave.enemies[i].dragonId > 2000 ? "Dargon_Resource" : "Stone_ball"); break;
						case Loot.Type.SOUL:
							reCreateSoul(xPos[i] + Game.runtimeData.currentWave.enemies[i].width * 0.1171875f / 2 * GUILibObject.width, Game.runtimeData.currentWave.enemies[i].lootItem.index); break;
						default: break;
					}
				}
			}
		}
		
		for (int i = 0; i < BattleZoneEnemy.Count; i++)
		{
			// Multiple-HP bosses keep their restored attribute state and skip fresh attribute
			// setup.
			if (BattleZoneEnemy[i].mData.isMultipleHPBoss
				&& RestoreGameplay.isRestoring && !RestoreGameplay.useNewEnemy)
			{ continue; }

			BattleZoneEnemy[i].mData.enemyAttribute = EnemyAttribute.SkillInit(BattleZoneEnemy[i].mData.mData.characteristic);

			// Only icon ids from 1 to 393 are shown as a boss icon.
			if (BattleZoneEnemy[i].mData.mData.iconId > 0 && BattleZoneEnemy[i].mData.mData.iconId < 394)
			{
				BattleZoneEnemy[i].DisplayBossIcon((IconIndex)BattleZoneEnemy[i].mData.mData.iconId);
            }

			if (BattleZoneEnemy[i].mData.enemyAttribute != null)
			{
				BattleZoneEnemy[i].mData.enemyAttribute.Activate(BattleZoneEnemy[i]);
			}
		}

		if (RestoreGameplay.isRestoring && !RestoreGameplay.useNewEnemy)
		{
			for (int i = 0; i < Game.runtimeData.currentWave.enemies.Count; i++)
			{
				// Enemies of the wave with a characteristic who are no longer alive still get
				// their attribute's ActivateForOther, through a freshly built attribute.
				if (Game.runtimeData.currentWave.enemies[i].characteristic != 0)
				{
					if (!haveThisIndexAlive(i))
					{
						EnemyAttribute.SkillInit(Game.runtimeData.currentWave.enemies[i].characteristic).ActivateForOther();
					}
				}
			}
			for (int i = 0; i < BattleZoneEnemy.Count; i++)
			{
				if (BattleZoneEnemy[i].mData.enemyAttribute != null)
				{
					BattleZoneEnemy[i].mData.enemyAttribute.Load(RestoreGameplay.tmpEnemyInfo[i].enemyAttribute);
				}
				if (RestoreGameplay.tmpEnemyInfo[i].enemyTrait != null)
				{
					// Traits are rebuilt from a factory table keyed by the first saved value, then
					// given the whole saved array.
					BattleZoneEnemy[i].trait = EnemyTrait.initEnemyTrait[RestoreGameplay.tmpEnemyInfo[i].enemyTrait[0]]();

					Debug.Log(BattleZoneEnemy[i].trait == null);

					BattleZoneEnemy[i].trait.Load(RestoreGameplay.tmpEnemyInfo[i].enemyTrait, BattleZoneEnemy[i]);
				}
				// Enemies restored at 0 HP or less are marked dead and removed at once through
				// InstantTmpDie.
				if (BattleZoneEnemy[i].mData.mCurrentHP <= 0)
				{
					BattleZoneEnemy[i].isDead = true;
					BattleZoneEnemy[i].InstantTmpDie();
				}
			}
		}

		if (RestoreGameplay.useNewEnemy)
		{
			// A new wave advances the protected wave counter and records the player's HP for that
			// wave.
			RestoreGameplay.protectedData.currentWaveIndex1++;
			RestoreGameplay.minPlayerHPPerWave[RestoreGameplay.protectedData.currentWaveIndex1] = PlayerData.mCurrentHP;

			// On the last wave of the floor, and not with fake enemies, enemies flagged to remain
			// after defeat get a WillNotDisappearTrait.
			if (Game.runtimeData.currentWaveIndex == Game.runtimeData.currentFloor.waves.Count - 1 && !usingFakeEnemy)
			{
				for (int i = 0; i < BattleZoneEnemy.Count; i++)
				{
					if (BattleZoneEnemy[i].mData.mData.remainAfterDefeat)
                    {
						BattleZoneEnemy[i].trait = new WillNotDisappearTrait();
						((WillNotDisappearTrait)BattleZoneEnemy[i].trait).Activate(BattleZoneEnemy[i]);
                    }
				}
			}
		}
		
		// Any guild-war state becomes Restore here, so the SecondEnterNotRestore branches do not
		// run on a later call.
		if (RestoreGameplay.guildWarState != RestoreGameplay.GUILDWarState.NotGUILDWar)
		{
			RestoreGameplay.guildWarState = RestoreGameplay.GUILDWarState.Restore;
		}

		if (!RestoreGameplay.isRestoring)
		{
			// Progress is saved only for freshly built waves; restoring does not overwrite the
			// save it came from.
			RestoreGameplay.SaveGame(false);
		}

		SkillInstance.AfterRestoreEvent();
	}

	/// <summary>
	/// Reports whether wave enemy i died before the restore, which decides whether its loot is
	/// re-created.
	/// </summary>
	bool EnemyIsDeadofRestore(int i)
	{
		// On guild-war re-entry, death means a stored guildWarHp of 0.
		if (RestoreGameplay.guildWarState == RestoreGameplay.GUILDWarState.SecondEnterNotRestore)
		{
			if (Game.runtimeData.currentWave.enemies[i].guildWarHp == 0)
			{
				return true;
			}
			return false;
		}

		// Returns false on the first saved entry that matches i or is marked escaped, and true
		// only when no saved entry does.
		for (int j = 0; j < RestoreGameplay.tmpEnemyInfo.Length; j++)
		{
			if (RestoreGameplay.tmpEnemyInfo[j].monsterIndex == i || RestoreGameplay.tmpEnemyInfo[j].isEscaped)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Searches BattleZoneEnemy for an entry whose data has the given monster index.
	/// </summary>
	public static bool haveThisIndexAlive(int monsterIndex)
	{
		for (int i = 0; i < BattleZoneEnemy.Count; i++)
		{
			if (BattleZoneEnemy[i].mData.monsterIndex == monsterIndex)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Hurts every enemy not already dead or dying with the same damage and element; each Hurt
	/// result goes to DoSingleAttackPredit.
	/// </summary>
	public void DamageAllEnemy(float damage,
							   int element,
							   PlayerMonsterInstance attacker,
							   bool considerDefence = true,
							   bool canZero = false,
							   bool ignoreElement = false,
							   bool checkDie = true,
							   int attackType = 8)
	{
		for (int i = 0; i < BattleZoneEnemy.Count; i++)
		{
			if (BattleZoneEnemy[i].isDead || BattleZoneEnemy[i].waitingToDie) continue;
			DoSingleAttackPredit(BattleZoneEnemy[i].Hurt(damage, element, attacker, considerDefence, null, true, ignoreElement, canZero, false, attackType, true), BattleZoneEnemy[i]);
		}
		// The record uses the raw damage argument even when no enemy was hit.
		if (damage > RestoreGameplay.maxPlayerAttack)
		{
			RestoreGameplay.maxPlayerAttack = (long)damage;
		}
		
		// During a puzzle round the round-end block counter is raised; otherwise GUI buttons are
		// disabled. Either way, dying enemies are cleared a second later.
		if (checkDie)
		{
			if (Puzzle.duringPuzzleRound)
			{
				blockEndWholeRoundCounter++;
			}
			else
			{
				GUILibObject.DisableGUIButton();
			}

			StartCoroutine(checkIfHaveEnemyDieV2(1f));
		}
	}

	/// <summary>
	/// Single-target form of the all-enemy path, calling Hurt with attack type 32 and its final
	/// flag false; dead or dying enemies take no hit, but the record and death check still run.
	/// </summary>
	public void EscapeEnemy(EnemyInstance enemy, float damage,
				 					 			   int element,
							   					   PlayerMonsterInstance attacker,
							   					   bool considerDefence = true,
							   					   bool canZero = false,
							   					   bool ignoreElement = false,
							   					   bool checkDie = true)
	{
		if (!enemy.isDead && !enemy.waitingToDie)
		{
			DoSingleAttackPredit(enemy.Hurt(damage, element, attacker, considerDefence, null, true, ignoreElement, canZero, false, 32, false), enemy);
		}

		if (damage > RestoreGameplay.maxPlayerAttack)
		{
			RestoreGameplay.maxPlayerAttack = (long)damage;
		}

		if (checkDie)
		{
			if (Puzzle.duringPuzzleRound)
			{
				blockEndWholeRoundCounter++;
			}
			else
			{
				GUILibObject.DisableGUIButton();
			}

			StartCoroutine(checkIfHaveEnemyDieV2(1f));
		}
	}

	/// <summary>
	/// Per-enemy damage: damage[i] goes to BattleZoneEnemy[i], so the array needs at least Count
	/// entries; only damage to enemies actually hit updates the record.
	/// </summary>
	public void DamageAllEnemy(float[] damage,
							   int element,
							   PlayerMonsterInstance attacker,
							   bool considerDefence = true,
							   bool canZero = false,
							   bool ignoreElement = false,
							   bool checkDie = true,
							   int attackType = 8)
	{
		for (int i = 0; i < BattleZoneEnemy.Count; i++)
		{
			if (BattleZoneEnemy[i].isDead || BattleZoneEnemy[i].waitingToDie) continue;
			if (damage[i] > RestoreGameplay.maxPlayerAttack)
			{
				RestoreGameplay.maxPlayerAttack = (long)damage[i];
			}
			DoSingleAttackPredit(BattleZoneEnemy[i].Hurt((float)damage[i], element, attacker, considerDefence, null, true, ignoreElement, canZero, false, attackType, true), BattleZoneEnemy[i]);
		}

		if (checkDie)
		{
			if (Puzzle.duringPuzzleRound)
			{
				blockEndWholeRoundCounter++;
			}
			else
			{
				GUILibObject.DisableGUIButton();
			}

			StartCoroutine(checkIfHaveEnemyDieV2(1f));
		}
	}

	/// <summary>
	/// Target order: specificEnemy, then currentSelectedTarget, then
	/// GetPlayerMonsterSingleAttackTagert, then a random enemy. Returns the Hurt result of the
	/// chosen target, or 0 when no enemy exists.
	/// </summary>
	public float DamageSingleEnemy(float damage, PlayerMonsterInstance playerMonster, GameObject effect = null, bool considerDefense = true, bool ignoreElement = false, int element = -1, EnemyInstance specificEnemy = null)
	{
		float averageDamage = 0;

		int theElement = element;
		// An element of -1 means the attacker's own element.
		if (theElement == -1)
        {
			theElement = playerMonster.mData.mElement;
		}

		if (specificEnemy != null)
        {
			EnemyInstance tempMono = specificEnemy;
			averageDamage = specificEnemy.Hurt(damage, theElement, playerMonster, considerDefense, effect, true, ignoreElement, false, true, 8, true);

			DoSingleAttackPredit(averageDamage, tempMono);

			// A target left waiting to die starts its own one-second Die coroutine.
			if (tempMono.waitingToDie)
			{
				StartCoroutine(tempMono.Die(1f));
			}
		}
		else if (currentSelectedTarget != null)
		{
			EnemyInstance tempMono = currentSelectedTarget;
			averageDamage = currentSelectedTarget.Hurt(damage, theElement, playerMonster, considerDefense, effect, true, ignoreElement, false, true, 8, true);

			DoSingleAttackPredit(averageDamage, tempMono);

			if (tempMono.waitingToDie)
			{
				StartCoroutine(tempMono.Die(1f));
			}
		}
		else
		{
			EnemyInstance itemToKill = GetPlayerMonsterSingleAttackTagert(playerMonster, damage, theElement, considerDefense, ignoreElement, false, 8);
			// The random fallback runs only when the picker returns null and at least one enemy
			// exists; this path does not call DoSingleAttackPredit.
			if (itemToKill == null && BattleZoneEnemy.Count > 0) { itemToKill = BattleZoneEnemy[RandLib.Range(0, BattleZoneEnemy.Count, 4)]; }

			if (itemToKill != null)
			{
				averageDamage = itemToKill.Hurt(damage, theElement, playerMonster, considerDefense, effect, true, ignoreElement, false, true, 8, true);

				if (itemToKill.waitingToDie)
				{
					StartCoroutine(itemToKill.Die(1f));
				}
			}
		}

		if (Puzzle.duringPuzzleRound)
		{
			blockEndWholeRoundCounter++;
		}
		else
		{
			GUILibObject.DisableGUIButton();
		}

		// Buttons are re-enabled after one second through the shared CoroutineControl instance.
		CoroutineControl.instance.StartCoroutine(GUILibObject.EnableGUIButtonWithCheck(1f));

		return averageDamage;
	}

	/// <summary>
	/// After the delay, kills waiting enemies only outside puzzle rounds, then lowers
	/// blockEndWholeRoundCounter.
	/// </summary>
	public IEnumerator checkIfHaveEnemyDie(float time)
	{
		yield return new WaitForSeconds(time);

		bool haveSurvive = false;
		for (int i = 0; i < BattleZoneEnemy.Count; i++)
		{
			if (BattleZoneEnemy[i].waitingToDie == true)
			{
				if (!Puzzle.duringPuzzleRound)
				{
					BattleZoneEnemy[i].Die();
				}
			}
			else
			{
				haveSurvive = true;
			}
		}

		blockEndWholeRoundCounter--;
	}

	/// <summary>
	/// After the delay, kills every waiting enemy regardless of puzzle round, then re-enables GUI
	/// buttons with a check.
	/// </summary>
	public IEnumerator checkIfHaveEnemyDieV2(float time)
	{
		yield return new WaitForSeconds(time);

		for (int i = 0; i < BattleZoneEnemy.Count; i++)
		{
			if (BattleZoneEnemy[i].waitingToDie == true)
			{
				BattleZoneEnemy[i].Die();
			}
		}

		CoroutineControl.instance.StartCoroutine(GUILibObject.EnableGUIButtonWithCheck(0f));
	}

	/// <summary>
	/// Destroys the skill-limitation icon that InitJamesPart creates only when
	/// activeSkillLimitation is 1.
	/// </summary>
	public void destoryNoSkillIcon()
	{
		Destroy(_levelimatedIconT.gameObject);
	}

	public void InitJamesPart()
	{
		if (Game.runtimeData.currentFloor.activeSkillLimitation == 1)
		{
			levelLimatedIconKIcon = Icon.Create(null, IconIndex.NONE, IconAnchor.MiddleCenter).SetPresetScale(IconPresetScaleType.GAMEPLAY_LEVEL_LIMATED);
			_levelimatedIconT = levelLimatedIconKIcon.transform;
			_levelimatedIconGO = levelLimatedIconKIcon.gameObject;
			// Parenting under the per-game root ties the icon's lifetime to that object.
			_levelimatedIconT.parent = RestoreGameplay.gameObjectDestoryEachGameT;
			// The later SetPosition call sets the final spot, leaving the icon at x 2300.
			levelLimatedIconKIcon.SetPosition(104, -448, GUILib.getLayerZPos(GUIDepthLayer.currentGem) - 1f);
			levelLimatedIconKIcon.SetPosition(2300, -448, GUILib.getLayerZPos(GUIDepthLayer.currentGem) - 1f);
			levelLimatedIconKIcon.SetIcon(IconIndex.ICON283);
		}

		// Icons, texts and target marks are built only the first time; later calls only reset
		// positions.
		if (RestoreGameplay.isFirstTime)
		{
			GUILibObject.currentGUILayer = 5;

			for (int i = 0; i < 4; ++i)
			{
				statusIconKIcon[i] = Icon.Create(null, IconIndex.NONE, IconAnchor.MiddleCenter).SetPresetScale(IconPresetScaleType.GAMEPLAY_PLAYER_STATUS);
				_statusIconT[i] = statusIconKIcon[i].transform;
				_statusIconGO[i] = statusIconKIcon[i].gameObject;
				_statusIconT[i].parent = RestoreGameplay.groupItemT;
				// Good-status icons stack downward 159 units apart. The matching text rows follow
				// 0.07 + 0.062 * i, so i = 2 gives 0.194.
				statusIconKIcon[i].SetPosition(104, -448 - i * 159, GUILib.getLayerZPos(GUIDepthLayer.currentGem) - 1f);
				// _statusIconOriOriPos keeps the untouched base so every call can undo an earlier
				// multiplayer shift.
				_statusIconOriOriPos[i] = _statusIconOriPos[i] = _statusIconT[i].position;
				GUILib.addJText(0.073f, (0.07f + 0.062f * i) * GUILibObject.widthToHeight + 0.055f, 0.05f, "0", 0.025f, TextAnchor.MiddleLeft);
				_statusTurnLeftText[i] = GUILibObject.tmpJText;
				GUILibObject.tmpT.parent = _statusIconT[i];
				
				// Status icons start hidden until a status fills the slot.
				_statusIconGO[i].SetActive(false);

				_statusMono[i] = _statusIconGO[i].AddComponent<StatusMono>();

				// Bad-status icons continue the same column at rows 4 to 7, and their meshes are
				// kept for later changes.
				_statusBadIconT[i] = GUILib.addPicRelateToWidth(0.011f, 0.07f + 0.062f * (i + 4), 0.06f, MaterialLib.iconMat, new Float4(0f, 0f, 1f, 1f));
				_statusBadIconOriPos[i] = _statusBadIconT[i].position;
				_statusBadIconGO[i] = GUILibObject.tmpGO;
				GUILib.addJText(0.073f, (0.07f + 0.062f * (i + 4)) * GUILibObject.widthToHeight + 0.007f, 0.05f, "0", 0.025f, TextAnchor.MiddleLeft);
				_statusBadTurnLeftText[i] = GUILibObject.tmpJText;
				GUILibObject.tmpT.parent = _statusBadIconT[i];

				_statusBadIconGO[i].SetActive(false);

				_statusBadIconMesh[i] = _statusBadIconGO[i].GetComponent<MeshFilter>().mesh;
				_statusBadMono[i] = _statusBadIconGO[i].AddComponent<StatusMono>();
			}
			// Resets the slot counter that bounds the status searches below.
			statusCounter = 0;

			GUILibObject.currentGUILayer = -2;

			// At most three target marks are created, fewer if the asset bank holds fewer.
			int targetMarkCount = AssetBank.logOnTargetT.Length < 3 ? AssetBank.logOnTargetT.Length : 3;
			for (int i = 0; i < targetMarkCount; i++)
			{
				targetMarkT[i] = Instantiate<Transform>(AssetBank.logOnTargetT[i]);
				targetMarkT[i].position = new Vector3(0, 0, GUILib.getLayerZPos(GUIDepthLayer.scaledTextLayer));
				targetMarkGO[i] = targetMarkT[i].gameObject;
				if (i == 0)
				{
					// Only the first mark's text renderer is cached.
					firstTargetTextR = targetMarkGO[0].GetComponentInChildren<tk2dTextMesh>().GetComponent<Renderer>();
				}
				targetMarkGO[i].SetActive(false);
			}
		}

		// Each call first restores the base position, then in multiplayer lowers icon and text by
		// 0.1 so the shift never accumulates.
		for (int i = 0; i < 4; ++i)
		{
			_statusIconT[i].position = _statusIconOriPos[i] = _statusIconOriOriPos[i];

			if (Game.runtimeData.isMultiPlay)
			{
				_statusIconOriPos[i].y -= 0.1f;

				_statusIconT[i].position = _statusIconOriPos[i];
				_statusTurnLeftText[i].myT.position = new Vector3(_statusTurnLeftText[i].myT.position.x, _statusIconOriPos[i].y, _statusTurnLeftText[i].myT.position.z);
			}
		}
	}

	public static int playerMonsterStatusCount
	{
		// Counts non-null slots with LINQ rather than reading statusCounter.
		get { return playerMonsterStatus.Count(s => s != null); }
	}

	/// <summary>
	/// Linear search over the first statusCounter slots; null when the status has no icon.
	/// </summary>
	public static Transform GetStatusIconT(PlayerStatus playerStatus)
	{
		for (int i = 0; i < statusCounter; i++)
		{
			if (status[i] == playerStatus)
			{
				 return _statusIconT[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Same search returning the slot index, or -1 when absent.
	/// </summary>
	public static int GetStatusIconIndex(PlayerStatus playerStatus)
	{
		for (int i = 0; i < statusCounter; i++)
		{
			if (status[i] == playerStatus)
			{
				return i;
			}
		}
		return -1;
	}

	public static void AddAdditionalEffectToStatusIcon(PlayerStatus playerStatus, Transform t, Vector3 offSet)
	{
		int index = GetStatusIconIndex(playerStatus);

		// The first effect for a slot is stored as its anchor with its offset; later effects are
		// parented under that anchor.
		if(index != -1)
        {
			t.position = _statusIconT[index].position + offSet;
			if(additionalIconEffectT[index] == null)
            {
				additionalIconEffectT[index] = t;
				additionalEffectOffset[index] = offSet;
			}
			else
            {
				t.parent = additionalIconEffectT[index];
            }
        }
		else
        {
			// When the status has no slot yet, the same arguments go to a coroutine instead.
			CoroutineControl.instance.StartCoroutine(_AddAdditionalEffectToStatusIcon(playerStatus, t, offSet));
        }
	}
}
