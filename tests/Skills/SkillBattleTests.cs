// Skills in a battle started as the program starts one (the path of tests/Battle/BattleStartTests.cs): a card's
// skill used by a tap on the card once charged, a leader skill on the team's HP, an enemy's attribute from the
// floor data acting at the round's end; and the rules they rest on (the charge, the leader skill's condition).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

public class SkillBattleTests
{
	// monsterId|series|levelType|race|ingredient|attribute|star|rare|size|width|height|displaySize|maxLevel|expType|
	// attackDuration|leaderSkillId|normalSkillId|normalSkillId2|... (size 0: the team cost table is not shipped)
	static string Monster(int id, int race, int attribute, int leaderSkill, int normalSkill)
	{
		return id + "|1|1|" + race + "|0|" + attribute + "|2|1|0|1|1|1|15|1|2|" + leaderSkill + "|" + normalSkill
			+ "||100|10|50|5|10|2|0|300|900|120|360|40|120|300|30|60|4|10|2";
	}

	// Logged in as the program does, floor 1 entered with the user's card as the team, until the first wave stands.
	static void Enter(LocalGameServer server, string card, params string[] waves)
	{
		server.SetData("monsters", card, Monster(101, 1, 1, 0, 0), Monster(105, 1, 2, 0, 0), Monster(109, 1, 3, 0, 0));
		// skillId|minCoolDown|maxCoolDown|maxLevel|skillType|mpMin|mpMax: charged after one round
		server.SetData("normalSkills", "1|1|1|1|0|0|0", "5|1|1|1|0|0|0");
		if (waves.Length > 0) server.SetData("waves", waves);
		BattleStartTests.Enter(server);
	}

	static void Run(Action body)
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "skill-test-" + Guid.NewGuid().ToString("N")));
		TextWriter stderr = Console.Error;
		StringWriter logged = new StringWriter();
		Console.SetError(logged);
		try { body(); }
		finally { Console.SetError(stderr); }
		Assert.True(!logged.ToString().Contains("Exception"), logged.ToString());
	}

	// A board with no three of one element in a line, and no heart (elements 1-5 by (x + 2y) % 5).
	static void Unmatched()
	{
		PuzzleGem[] gems = Puzzle.instance.puzzleGems;
		for (int i = 0; i < gems.Length; i++) gems[i].changeElement(1 + (i % 6 + 2 * (i / 6)) % 5);
	}

	static void Finger(Vector3 screen, TouchPhase phase)
	{
		EngineHost.SetTouches(new Touch() { position = screen, phase = phase });
		EngineHost.Step(0.02f);
	}

	// A move as the tutorial scripts one (the board's own entry points for a finger's down and move): the gem of the
	// bottom row's first cell moved onto the next (no line made on the Unmatched board); no finger left, the board
	// ends the move; then frames until the round is over.
	static void Move()
	{
		Puzzle.instance.buttonDownFunctionFromTutorial(Puzzle.instance.puzzleGems[24].myT);
		Puzzle.instance.buttonOverFunctionFromTutorial(1, 4);
		EngineHost.RunFrames(400, 0.02f);
	}

	static void Tap(PlayerMonsterInstance card)
	{
		Vector3 at = GUILib.worldToScreenPos(card.myT.position);
		Finger(at, TouchPhase.Began);
		Finger(at, TouchPhase.Ended);
		EngineHost.SetTouches();
		EngineHost.RunFrames(10, 0.02f);
	}

	static int Count(int element)
	{
		return Puzzle.instance.puzzleGems.Count(g => g.element == element);
	}

	[Fact]
	public void ChargedCardTappedTurnsHeartsIntoFire()
	{
		Run(() =>
		{
			using (LocalGameServer server = LocalGameServer.Start())
			{
				// card 1: skill 1, up to 6 hearts turned into fire gems
				Enter(server, Monster(1, 1, 1, 0, 1));
				PlayerMonsterInstance card = Labyrinth.LevelPlayerMonster[0];   // the leader (the helper is the same card)
				Assert.IsType<ChangeAmountElementGemSkill>(card.overrideActiveSkills.Single());

				Unmatched();
				Move();
				Assert.Equal(0, card.mData.overrideActiveSkillCD[0]);   // charged by the round

				Unmatched();
				foreach (int cell in new[] { 0, 7, 14, 21 }) Puzzle.instance.puzzleGems[cell].changeElement(6);
				int fire = Count(2);
				Tap(card);

				Assert.Equal(0, Count(6));
				Assert.Equal(fire + 4, Count(2));
				Assert.Equal(1, card.mData.overrideActiveSkillCD[0]);   // spent: the full count-down again
			}
		});
	}

	[Fact]
	public void ChargedCardTappedHitsEveryEnemy()
	{
		Run(() =>
		{
			using (LocalGameServer server = LocalGameServer.Start())
			{
				// card 1 (water, attack 120): skill 5, 5 x its attack on every enemy, once charged by a round
				Enter(server, Monster(1, 1, 1, 0, 5), "1|101,105,109|1", "1|101|1");
				PlayerMonsterInstance card = Labyrinth.LevelPlayerMonster[0];
				Unmatched();
				Move();
				Tap(card);
				EngineHost.RunFrames(100, 0.02f);
				// 600 of water on each (defence 10): the water and fire enemies (300 HP) both fall and leave, the earth
				// enemy 109 takes half: 300 - (600 x 0.5 - 10) = 10
				Assert.Equal(new[] { "109 10" }, Labyrinth.BattleZoneEnemy.Select(e => e.mData.mData.monsterId + " " + e.mData.mCurrentHP).ToArray());
			}
		});
	}

	[Fact]
	public void CardNotChargedDoesNothingWhenTapped()
	{
		Run(() =>
		{
			using (LocalGameServer server = LocalGameServer.Start())
			{
				Enter(server, Monster(1, 1, 1, 0, 1));
				PlayerMonsterInstance card = Labyrinth.LevelPlayerMonster[0];   // the leader (the helper is the same card)
				Unmatched();
				Puzzle.instance.puzzleGems[0].changeElement(6);
				Tap(card);

				Assert.Equal(1, Count(6));
				Assert.Equal(1, card.mData.overrideActiveSkillCD[0]);
			}
		});
	}

	[Fact]
	public void MoveTimeSkillAddsTimeOnlyWhileActive()
	{
		Run(() =>
		{
			using (LocalGameServer server = LocalGameServer.Start())
			{
				Enter(server, Monster(1, 1, 1, 0, 1));
				PlayerMonsterInstance card = Labyrinth.LevelPlayerMonster[0];
				Unmatched();
				Move();
				float plain = Puzzle.protectedData.timeBarCountDownTime;
				// attack x1, 3 s more to move gems while active
				AddAttack_moveGemTime skill = new AddAttack_moveGemTime(1f, 3f);
				skill.Activate(card);
				Unmatched();
				Move();
				Assert.Equal(plain + 3f, Puzzle.protectedData.timeBarCountDownTime);
				skill.DeActivate(card);
				Unmatched();
				Move();
				Assert.Equal(plain, Puzzle.protectedData.timeBarCountDownTime);
			}
		});
	}

	// A passive that biases the gem drops (two more fire entries in a drop list of twenty), turned off as an enemy's
	// attribute turns the passives off (PassiveSkill2.DeactivatePassiveSkill): the drop list is the plain one again.
	[Fact]
	public void DropBiasPassiveTurnedOffLeavesThePlainDropList()
	{
		Run(() =>
		{
			using (LocalGameServer server = LocalGameServer.Start())
			{
				Enter(server, Monster(1, 1, 1, 0, 1));
				PlayerMonsterInstance card = Labyrinth.LevelPlayerMonster[0];
				AddDropSpecificElementChanceAndAttack skill = new AddDropSpecificElementChanceAndAttack(2, 1.5f, 4);
				skill.Activate(card);
				EngineHost.RunFrames(2, 0.02f);
				Assert.Equal(20, Puzzle.protectedData.canOnlyHaveThisElement.Length);
				skill.DeActivate(card);
				EngineHost.RunFrames(2, 0.02f);
				Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, Puzzle.protectedData.canOnlyHaveThisElement.GetArray());
			}
		});
	}

	// A heal of half the max HP at 570 of 600 (the floor's poison took 30): the HP is full (the 270 over go to the
	// enemies), not lowered.
	[Fact]
	public void HealSkillNearFullHPFillsTheHP()
	{
		Run(() =>
		{
			using (LocalGameServer server = LocalGameServer.Start())
			{
				Enter(server, Monster(1, 1, 1, 0, 1), "1|101:10205|1", "1|105|1");
				Unmatched();
				Move();
				Assert.Equal(570f, PlayerData.mCurrentHP);
				new HealAndAreaDamageSkill(0.5f).Activate(Labyrinth.LevelPlayerMonster[0]);
				EngineHost.RunFrames(100, 0.02f);
				Assert.Equal(600f, PlayerData.mCurrentHP);
			}
		});
	}

	// Team skill 57 (type 0: the attack of the data's first monster id copied onto the second's) on a team of monsters
	// 1, 105 and 109 (cards 1, 2 and 3) naming 1 and 109: monster 109 takes monster 1's attack,
	// monster 105 keeps its own.
	[Fact]
	public void CopyAttackTeamSkillCopiesOntoTheNamedMonster()
	{
		VoidDelegate before = SkillInstance.performPlayerAttack2Event;
		Run(() =>
		{
			using (LocalGameServer server = LocalGameServer.Start())
			{
				server.SetData("monsters", Monster(1, 1, 1, 0, 1), Monster(101, 1, 1, 0, 0), Monster(105, 1, 2, 0, 0), Monster(109, 1, 3, 0, 0));
				server.SetData("userCards", "2|105|0|1|1|0", "3|109|0|1|1|0");
				// cards 2 and 3 in team 1's member slots, as the team screens leave them
				BattleStartTests.Enter(server, 1, () =>
				{
					Game.runtimeData.user.teams[0].cards[1] = Game.runtimeData.user.inventory.cards[2];
					Game.runtimeData.user.teams[0].cards[2] = Game.runtimeData.user.inventory.cards[3];
				});
				List<PlayerMonsterInstance> team = Labyrinth.LevelPlayerMonster;
				Assert.Equal(new[] { 1, 105, 109, 1 }, team.Select(m => m.mData.id).ToArray());
				try
				{
					SkillInstance.performPlayerAttack2Event = null;
					TeamSkill data = new TeamSkill(new GameJSON.TeamSkill() { skillId = 1, type = 0, typeValue = new[] { "1", "109" }, skillType = 57 });
					PartySkill.SkillInit(57).Activate(2, new List<int>() { 1, 2, 3 }, 57, data);
					team[0].mData.mAimPower = 500f;
					team[1].mData.mAimPower = 100f;
					team[2].mData.mAimPower = 100f;
					SkillInstance.performPlayerAttack2Event();
					Assert.Equal(100f, team[1].mData.mAimPower);
					Assert.Equal(500f, team[2].mData.mAimPower);
				}
				finally
				{
					SkillInstance.performPlayerAttack2Event = before;
					Labyrinth.delayPlayerAttack = false;
				}
			}
		});
	}

	[Fact]
	public void LeaderSkillDoublesTheTeamsHP()
	{
		Run(() =>
		{
			using (LocalGameServer server = LocalGameServer.Start())
			{
				// leader skill 1545: a team not only of race 10 gets attack, recovery and HP x2; the leader's and the
				// helper's (the same card, 300 HP each) both work: 600 x 2 x 2
				Enter(server, Monster(1, 1, 1, 1545, 1));
				Assert.Equal(2400f, PlayerData.mMaxHP);
				Assert.Equal("2400/2400", Labyrinth.playerHP_JText.text);
			}
		});
	}

	[Fact]
	public void LeaderSkillConditionNotMetLeavesTheHP()
	{
		Run(() =>
		{
			using (LocalGameServer server = LocalGameServer.Start())
			{
				Enter(server, Monster(1, 10, 1, 1545, 1));
				Assert.Equal(600f, PlayerData.mMaxHP);
			}
		});
	}

	[Fact]
	public void EnemyAttributeFromTheFloorHurtsAtTheRoundsEnd()
	{
		Run(() =>
		{
			using (LocalGameServer server = LocalGameServer.Start())
			{
				// floor 1's first enemy has characteristic 10205: 5% of the team's max HP lost each round with a move
				Enter(server, Monster(1, 1, 1, 0, 1), "1|101:10205|1", "1|105|1");
				Assert.IsType<PoisonAccumWaveSkillEA>(Labyrinth.BattleZoneEnemy.Single().mData.enemyAttribute);
				Unmatched();
				Move();
				Assert.Equal(570f, PlayerData.mCurrentHP);   // 5% of 600
			}
		});
	}

	// A card's strike-back outcome on while the enemies attack (their count-down of 2 ends with the second
	// move): each hit is struck back, and the round still ends.
	[Fact]
	public void StrikeBackOnEnemyHitsLetsTheRoundEnd()
	{
		Run(() =>
		{
			using (LocalGameServer server = LocalGameServer.Start())
			{
				Enter(server, Monster(1, 1, 1, 0, 1));
				SO_RetributeOne strikeBack = new SO_RetributeOne(Element.WATER, 1f, false);
				strikeBack.Activate(null, Labyrinth.LevelPlayerMonster[0]);
				try
				{
					Unmatched();
					Move();
					Unmatched();
					Move();
					Assert.True(PlayerData.mCurrentHP < 600f);   // the enemies did attack
					Assert.Equal(0, Labyrinth.blockEndWholeRoundCounter);
					Assert.False(Puzzle.duringPuzzleRound);
				}
				finally
				{
					strikeBack.DeActivate();
				}
			}
		});
	}

	// The HP bar's flash when a heal fills the team's HP (AddBlood, EraseGemAndDamage_V3, CreateOrChangeGemSkill): the
	// bar's sprites step through the colours with the curve the callers name (one that keeps no drift), without an
	// exception in any frame.
	[Fact]
	public void FullHPFlashStepsTheBarsColours()
	{
		Run(() =>
		{
			EngineHost.Reset();
			GameObject bar = new GameObject("newHPBar");
			tk2dSprite sprite = new GameObject("sprite").AddComponent<tk2dSprite>();
			sprite.transform.parent = bar.transform;
			Color[] colors = { new Color(1, 1, 1, 1), new Color(1, 1, 1, 0.5f), new Color(1, 1, 1, 1) };
			bar.AddComponent<Animate_TKSpriteColor>().init(colors, 0.5f, CurveMode.SinCurve);
			EngineHost.RunFrames(40);
			Assert.Equal(colors[1], sprite.color);
		});
	}

	[Fact]
	public void SurvivePassiveKeepsItsLimitAndIgnoresPreviews()
	{
		VoidDelegateRefFloatMB1 kept = SkillInstance.alterToPlayerDamage3Event;
		SkillInstance.alterToPlayerDamage3Event = null;
		try
		{
			PlayerData.mMaxHP = 1000f;
			PlayerData.mCurrentHP = 600f;
			new CanSurviveWhenHPOver_V2(0.5f, surviveTime: 1).Activate(null);
			// two previews of a lethal hit: each leaves 1 HP, and a preview uses up no survival
			for (int i = 0; i < 2; i++)
			{
				float damage = -700f;
				SkillInstance.alterToPlayerDamage3Event(ref damage, null, 1, false, 0, false, false, true);
				Assert.Equal(-599f, damage);
			}
		}
		finally
		{
			SkillInstance.alterToPlayerDamage3Event = kept;
		}
	}

	// A card's pattern-45 skill with its six gems all on the bottom row: the centre is on the bottom row, so
	// the gems gather upward from it (the centre and one beside it on the row, four in the two rows above), none off
	// the board.
	[Fact]
	public void PatternSkillWithItsCentreOnTheBottomRowGathersUpward()
	{
		Run(() =>
		{
			using (LocalGameServer server = LocalGameServer.Start())
			{
				Enter(server, Monster(1, 1, 1, 0, 1));
				Unmatched();
				for (int cell = 24; cell < 30; cell++) Puzzle.instance.puzzleGems[cell].changeElement(6);
				new ChangeElementWithPatternAS(6, 45, false, new ElectricGemStatus()).Activate(Labyrinth.LevelPlayerMonster[0]);

				Assert.Equal(6, Count(6));
				Assert.Equal(4, Puzzle.instance.puzzleGems.Take(24).Count(g => g.element == 6));
			}
		});
	}

	// A passive shared by its group on the leader and the helper, turned off in the order it was
	// turned on (as PassiveSkill2.DeActivatePassiveSkill does): no handler of either copy stays.
	[Fact]
	public void GroupPassiveOnLeaderAndHelperLeavesNoHandlerWhenTurnedOff()
	{
		PassiveSkill2 leaderBefore = Labyrinth.leaderPassiveSkill, helperBefore = Labyrinth.helperPassiveSkill;
		VoidDelegate attackBefore = SkillInstance.performPlayerAttackEvent;
		VoidDelegateIntIntIntV3 eatBefore = SkillInstance.eatComboEvent;
		try
		{
			foreach (var pair in new[] {
				new PassiveSkill2[] { new CriticalHitByAteElementGem(0.2f, 2f, 1), new CriticalHitByAteElementGem(0.2f, 2f, 1) },
				new PassiveSkill2[] { new RecoverByGem(1f, 1, 0), new RecoverByGem(1f, 1, 0) } })
			{
				Labyrinth.leaderPassiveSkill = pair[0];
				Labyrinth.helperPassiveSkill = pair[1];
				PassiveSkill2.activeAndRepeat[(int)pair[0].groupId] = 0;
				pair[0].Activate(null);
				pair[1].Activate(null);
				pair[0].DeActivate(null);
				pair[1].DeActivate(null);
			}
			Assert.Equal(attackBefore, SkillInstance.performPlayerAttackEvent);
			Assert.Equal(eatBefore, SkillInstance.eatComboEvent);
		}
		finally
		{
			Labyrinth.leaderPassiveSkill = leaderBefore;
			Labyrinth.helperPassiveSkill = helperBefore;
			SkillInstance.performPlayerAttackEvent = attackBefore;
			SkillInstance.eatComboEvent = eatBefore;
		}
	}

	// A leader skill choosing its outcome when the finger lifts (DiffTimeDiffAbility): a whole round that ends before
	// any lift since it started (the zone ended by a card's skill: Labyrinth.EndBattleZone) has nothing to undo.
	[Fact]
	public void TimeBarSkillRoundEndedWithoutAMove()
	{
		VoidDelegate others = SkillInstance.endWholeRoundEvent;
		SkillInstance.endWholeRoundEvent = null;
		DiffTimeDiffAbility skill = new DiffTimeDiffAbility(new SkillOutcome[6]);
		try
		{
			skill.Activate(null);
			SkillInstance.EndWholeRoundEvent();
		}
		finally
		{
			skill.DeActivate(null);
			SkillInstance.endWholeRoundEvent = others;
		}
	}

	[Fact]
	public void ColumnDropTeamSkillWithNoColumnLeavesOtherForcedDrops()
	{
		// team skill 375 (water drops for erased columns): no column erased this move, while another skill already
		// forces 3 fire drops
		EraseColumnAmendDropGem_TS skill = new EraseColumnAmendDropGem_TS(null, 1, 5, true, false, 1, 5);
		VoidDelegate before = SkillInstance.eventCalledBeforeNewGemMoveDown;
		SkillInstance.eventCalledBeforeNewGemMoveDown = null;
		int[] drops = Puzzle.protectedData.mustDropNumOfLv1.GetArray();
		try
		{
			skill.Activate(0, null, 375, null);
			Puzzle.protectedData.mustDropNumOfLv1.Set(new int[drops.Length]);
			Puzzle.protectedData.mustDropNumOfLv1[2] = 3;
			SkillInstance.eventCalledBeforeNewGemMoveDown();
			Assert.Equal(0, Puzzle.protectedData.mustDropNumOfLv1[1]);
			Assert.Equal(3, Puzzle.protectedData.mustDropNumOfLv1[2]);
		}
		finally
		{
			skill.DeActivate();
			SkillInstance.eventCalledBeforeNewGemMoveDown = before;
			Puzzle.protectedData.mustDropNumOfLv1.Set(drops);
		}
	}

	// Two cards' combo-table skills, the shorter first: the second folds the shorter shared table into its own
	// (running totals {0.1, 0.2} and {0.2, 0.4, 0.6} give {0.3, 0.6, 0.6}).
	[Fact]
	public void ComboTableSkillLongerThanTheSharedTableFoldsItIn()
	{
		Puzzle before = Puzzle.instance;
		GameObject board = new GameObject("Puzzle");
		board.AddComponent<Puzzle>();
		try
		{
			new SO_AugmentComboEffectBaseOnCombo(new[] { 0.1f, 0.1f }).Activate();
			new SO_AugmentComboEffectBaseOnCombo(new[] { 0.2f, 0.2f, 0.2f }).Activate();
			OBDEZA.MFloatArray table = Puzzle.instance.extraComboMultiplier;
			Assert.Equal(3, table.Length);
			Assert.Equal(0.3f, table[0], 4);
			Assert.Equal(0.6f, table[1], 4);
			Assert.Equal(0.6f, table[2], 4);
		}
		finally
		{
			UnityEngine.Object.DestroyImmediate(board);
			Puzzle.instance = before;
		}
	}
}
