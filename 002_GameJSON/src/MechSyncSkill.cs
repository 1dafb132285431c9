/*
 * Tracks a sync percentage for each of six slots (indexed by a monster's _team) for race 10
 * monsters, raises it as matching gems are eaten, and turns it into an attack multiplier and, when
 * _id is 459, extra skill outcomes. _Activate subscribes handlers to static SkillInstance events
 * and builds one percentage label per race 10 monster. Eaten combos raise the percentages and
 * animate the labels. The first gem drop of a round, or the end of a round where the player moved,
 * freezes them into this turn's attack rates, which the attack event applies to aim power. The six
 * slot values plus the half and full flags form the saved state, shared by _Save, _Load and the
 * static snapshot taken before a merge or integration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MechSyncSkill : PartySkill
{
	/// <summary>
	/// Snapshot in the same eight-value layout as _Save, written by
	/// MonsterStartMergeOrIntegrationFunc and read by _Activate when
	/// RestoreGameplay.isMergingMonster is set. Being static, it outlives the instance that
	/// DeActivate shuts down.
	/// </summary>
	private static int[] _savedSyncPercentageForMergeAndIntegration = null;

	/// <summary>
	/// Indexed by _team. The Where(p =&gt; p != -1).All(...) tier checks skip -1 slots, so
	/// thresholds are judged only over tracked slots, and with no tracked slots All returns true.
	/// </summary>
	private int[]		_currentPercentages;				// Value of -1 = non-mech monster, otherwise 0-100
	/// <summary>
	/// Index 0 is the lower (half) threshold and index 1 the upper (full) threshold used by every
	/// tier check; only the _id 459 branch of the constructor sets them.
	/// </summary>
	private int[]		_requirePercentageToActivateSkillOutcome;
	/// <summary>
	/// CheckAttackConditions activates outcome 0 at the lower tier and outcomes 0 and 1 at the
	/// upper tier.
	/// </summary>
	private SkillOutcome[] _skillOutcome;
	private int			_percentageUpPerGemEaten;
	/// <summary>
	/// Rate per percent point; e.g. a slot at 60 with 0.01 gives a rate of 0.6, so
	/// PerformPlayerAttackFunc multiplies aim power by 1.6.
	/// </summary>
	private float		_attackUpPerPercentage;
	private int 		_id;
	/// <summary>
	/// Frozen by CheckAttackConditions and read at attack time, so percentage changes after
	/// freezing only count once rates are frozen again.
	/// </summary>
	private float[]		_attackUpRateThisTurn;


	/// <summary>
	/// Six entries indexed by _team, null for slots without a race 10 monster; rebuilt on every
	/// _Activate and _Load.
	/// </summary>
	private List<GameObject>					_syncIcons;
	private List<GameObject>					_fullSyncEffect;
	/// <summary>
	/// These flags make the sync sound play once per tier and the full-sync music and effects start
	/// once; only _Load can set them back to false.
	/// </summary>
	private bool								_synedHalf = false;
	private bool								_synedFull = false;
	/// <summary>
	/// Set by the first gem drop of a round and cleared at the end of a moved round. While it is
	/// set, EatComboFunc ignores combos, so percentages stay fixed once this turn's rates are
	/// frozen.
	/// </summary>
	private bool								_firstDetected = false;

	/// <summary>
	/// One label count coroutine per slot, kept so that a new count can stop the previous one;
	/// created lazily on first use.
	/// </summary>
	private IEnumerator[]						_coroutine;

	/// <summary>
	/// Set true by _Load when restored state reaches full sync; nothing in this class reads or
	/// resets it.
	/// </summary>
	public static bool RestoreIsMechSync = false;


	/// <summary>
	/// Every slot starts at -1 (untracked), and _Activate sets the slots of race 10 monsters to 0.
	/// Only _id 459 gets thresholds, outcomes and the accumulated-multiplier runtime info type.
	/// </summary>
	public MechSyncSkill(int percentageUpPerGemEaten, float attackUpPerPercentage, int id)
	{
		_id = id;
		_attackUpPerPercentage = attackUpPerPercentage;
		_percentageUpPerGemEaten = percentageUpPerGemEaten;
		_currentPercentages = new int[] {-1, -1, -1, -1, -1, -1};
		_attackUpRateThisTurn = new float[6];

		if(_id == 459)
		{
			SetRuntimeInfoType(SkillInstance.RuntimeInfoType.ACCUMULATED_MULTIPLIER);		
			_requirePercentageToActivateSkillOutcome = new int[] {50, 100};
			_skillOutcome = new SkillOutcome[2];

			// CheckAttackConditions replaces this outcome's per-element percentages before each
			// activation.
			_skillOutcome[0] = new SO_ElmentGemExtraPercent(null, 0.1f, false, false, false);
			_skillOutcome[1] = new SO_ExtraAttackV2(5, 0, true, new GetPlayersObj(PlayerMonsterGetType.BASE_ON_RACE, new int[] { 10 }) , true, null, 0.25f);
		}
	}
	
	/// <summary>
	/// Raises each given monster's slot to at least input and never lowers it; e.g. a slot at 30
	/// with input 50 passes an increase of 20 to IncreaseSyncForMonsters, which clamps the result
	/// and ignores -1 slots.
	/// </summary>
	public void IncreaseMechSyncToSpecificValue(PlayerMonsterInstance[] playerMonsters, int input)
	{
		for(int x = 0; x < playerMonsters.Length; x++)
		{
			if(_currentPercentages[playerMonsters[x]._team] >= input)
				continue;

			IncreaseSyncForMonsters(new PlayerMonsterInstance[] {playerMonsters[x]}, input - _currentPercentages[playerMonsters[x]._team]);
		}
	}

	/// <summary>
	/// Counts the label one point per step from from toward the slot value read at start, waiting
	/// one deltaTime and committing after each step; e.g. from 20 to 25 shows 21% through 25%. It
	/// stops early if the label object is destroyed, and a later change needs a new coroutine.
	/// </summary>
	private IEnumerator ChangeTextToAmount(tk2dTextMesh text, int from, int teamIndex)
	{
		int amount = _currentPercentages[teamIndex];
		int change = 0;

		if(from > amount)
			change = -1;
		else
			change = 1;

		while(from != amount && text != null)
		{
			from += change;
			text.text = from + "%";
			yield return new WaitForSeconds(Time.deltaTime); 

			text.Commit();
		}
	}

	/// <summary>
	/// Adds amount to the tracked slots of field monsters found in playerMonsters, clamps each to
	/// 0..100, and restarts their label counts. It then recolours every race 10 label by tier,
	/// playing the tier sound, music and effects on first entry.
	/// </summary>
	public void IncreaseSyncForMonsters(PlayerMonsterInstance[] playerMonsters, int amount)
	{
		if(playerMonsters == null || playerMonsters.Length < 1)
			return;

		for(int m = 0; m < Labyrinth.LevelPlayerMonster.Count; m++)
		{
			if(_currentPercentages[Labyrinth.LevelPlayerMonster[m]._team] != -1 && playerMonsters.Contains(Labyrinth.LevelPlayerMonster[m]))
			{
				int oldPercentage = _currentPercentages[Labyrinth.LevelPlayerMonster[m]._team];

				_currentPercentages[Labyrinth.LevelPlayerMonster[m]._team] += amount;
				_currentPercentages[Labyrinth.LevelPlayerMonster[m]._team] = Mathf.Clamp(_currentPercentages[Labyrinth.LevelPlayerMonster[m]._team], 0, 100);
				
				if(_coroutine == null)
					_coroutine = new IEnumerator[6];

				// Stopping the old count first keeps two coroutines from writing the same label.
				if(_coroutine[Labyrinth.LevelPlayerMonster[m]._team] != null)
					CoroutineControl.instance.StopCoroutine(_coroutine[Labyrinth.LevelPlayerMonster[m]._team]);

				_coroutine[Labyrinth.LevelPlayerMonster[m]._team] = ChangeTextToAmount(_syncIcons[Labyrinth.LevelPlayerMonster[m]._team].GetComponentInChildren<tk2dTextMesh>(), oldPercentage, Labyrinth.LevelPlayerMonster[m]._team);
				CoroutineControl.instance.StartCoroutine(_coroutine[Labyrinth.LevelPlayerMonster[m]._team]);
			}
		}

		for(int m = 0; m < Labyrinth.LevelPlayerMonster.Count; m++)
		{
			//Set Visual Here
			if(Labyrinth.LevelPlayerMonster[m] != null && Labyrinth.LevelPlayerMonster[m].mData.race == 10) 
			{
				// Full tier needs every tracked slot at 100, half tier needs 50; e.g. slots 100,
				// 60 and -1 give the half tier.
				if(_currentPercentages.Where(p => p != -1).All(p => p >= _requirePercentageToActivateSkillOutcome[1])) 
				{
					//Start Full Mechsync
					if(!_synedFull)
					{
						// Both flags are set so that a later half-tier pass does not replay the
						// half sound.
						_synedFull = true;
						_synedHalf = true;

						AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.MECH_SYNC));

						// Music comes from the first field monster's data, with MECH_FULL_SYNC
						// used when that id is 0.
						if(Labyrinth.LevelPlayerMonster[0].mData.mData.monsterBgmId != 0)
							AudioController.bgm.Play(Labyrinth.LevelPlayerMonster[0].mData.mData.monsterBgmId);
						else
							AudioController.bgm.Play(TOS.BgmId.MECH_FULL_SYNC);

						for(int x = 0; x < Labyrinth.LevelPlayerMonster.Count; x++)
						{	
							if(Labyrinth.LevelPlayerMonster[x].mData.race == 10) 
							{
								// The effect prefab is picked by the monster's element as a name
								// suffix, placed at z 15 and parented to the monster so it follows
								// it.
								GameObject effect = UnityEngine.Object.Instantiate(Resources.Load("CardIconEffect_MechFullSync_" + Labyrinth.LevelPlayerMonster[x].mData.mElement.ToString())) as GameObject;
								
								effect.transform.position = new Vector3(Labyrinth.LevelPlayerMonster[x].myT.transform.position.x, Labyrinth.LevelPlayerMonster[x].myT.transform.position.y, 15);
								effect.transform.parent = Labyrinth.LevelPlayerMonster[x].myT;

								_fullSyncEffect.Add(effect);
							}
						}
					}

					// Label colour shows the tier: red-orange for full, yellow for half, white
					// below.
					_syncIcons[Labyrinth.LevelPlayerMonster[m]._team].GetComponentInChildren<tk2dTextMesh>().color = new ColorInt(255, 34, 0, 180).color;
				}
				else if(_currentPercentages.Where(p => p != -1).All(p => p >= _requirePercentageToActivateSkillOutcome[0])) 
				{
					if(!_synedHalf)
					{
						AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.MECH_SYNC));
						_synedHalf = true;
					}

					_syncIcons[Labyrinth.LevelPlayerMonster[m]._team].GetComponentInChildren<tk2dTextMesh>().color = new ColorInt(241, 255, 0, 180).color;
				}
				else
				{
					_syncIcons[Labyrinth.LevelPlayerMonster[m]._team].GetComponentInChildren<tk2dTextMesh>().color =new ColorInt(255, 255, 255, 180).color;
				}
				
				_syncIcons[Labyrinth.LevelPlayerMonster[m]._team].GetComponentInChildren<tk2dTextMesh>().Commit();
			}
		}
	}

	public override bool HasRuntimeInfoWithPlayer(PlayerMonsterInstance playerMonster)
	{
		// Adds to the base rule that the slot is tracked and the monster is race 10.
		return base.HasRuntimeInfoWithPlayer(playerMonster) && _currentPercentages[playerMonster._team] != -1 && playerMonster.mData.race == 10;
	}

	public override string GetRuntimeInfoWithPlayer(PlayerMonsterInstance playerMonster)
	{
		// Text is 1 + percent / 100; e.g. 40 gives "1.4". Other ids get an empty string.
		if(_id == 459)
			return (1f + (float)(_currentPercentages[playerMonster._team] / 100f)).ToString();

		return string.Empty;
	}

	public int GetCurrentPercentages(PlayerMonsterInstance playerMonster)
	{
		// Other ids get 0 even for tracked slots; for 459 an untracked slot returns -1.
		if(_id == 459)
			return _currentPercentages[playerMonster._team];

		return 0;
	}

	/// <summary>
	/// Freezes this turn's rates from the percentages and, for 459, resets and reactivates the
	/// outcomes that match the tier reached. Called on the first gem drop of a round, at the end of
	/// a moved round, and after a load.
	/// </summary>
	private void CheckAttackConditions()
	{
		for(int k = 0; k < _currentPercentages.Length; k++)
		{
			_currentPercentages[k] = Mathf.Clamp(_currentPercentages[k], -1, 100);
		}

		_attackUpRateThisTurn = new float[_currentPercentages.Length];

		for(int k = 0; k < _attackUpRateThisTurn.Length; k++)
		{
			// Slots at 0 or -1 get rate 0, so untracked slots never boost.
			if(_currentPercentages[k] > 0)
				_attackUpRateThisTurn[k] = _currentPercentages[k] * _attackUpPerPercentage;
			else
				_attackUpRateThisTurn[k] = 0;
		}
		
		if(_id == 459)
		{
			// Both outcomes are switched off first, so after a tier drop only what the new tier
			// activates stays on.
			_skillOutcome[0].DeActivate();
			_skillOutcome[1].DeActivate();

			if(_currentPercentages.Where(p => p != -1).All(p => p >= _requirePercentageToActivateSkillOutcome[1]))
			{
				Dictionary<int, float> elementPercentPair = new Dictionary<int, float>();
				
				// Keys 0 to 6 are filled in advance so the += below finds its key; each race 10
				// monster adds 0.1 to its element, e.g. two of element 2 give 0.2.
				for(int e = 0; e < 7; e++)
				{
					elementPercentPair.Add(e, 0);
				}
				
				for(int k = 0; k < Labyrinth.LevelPlayerMonster.Count; k++)
				{
					if(Labyrinth.LevelPlayerMonster[k].mData.race == 10)
						elementPercentPair[Labyrinth.LevelPlayerMonster[k].mData.mElement]+= 0.1f;
				}
				
				((SO_ElmentGemExtraPercent)_skillOutcome[0])._percentPerElement = elementPercentPair;
				_skillOutcome[0].Activate();
				_skillOutcome[1].Activate();
			}
			else if(_currentPercentages.Where(p => p != -1).All(p => p >= _requirePercentageToActivateSkillOutcome[0]))
			{
				Dictionary<int, float> elementPercentPair = new Dictionary<int, float>();
				
				for(int e = 0; e < 7; e++)
				{
					elementPercentPair.Add(e, 0);
				}
				
				for(int k = 0; k < Labyrinth.LevelPlayerMonster.Count; k++)
				{
					if(Labyrinth.LevelPlayerMonster[k].mData.race == 10)
						elementPercentPair[Labyrinth.LevelPlayerMonster[k].mData.mElement]+= 0.1f;
				}
				
				((SO_ElmentGemExtraPercent)_skillOutcome[0])._percentPerElement = elementPercentPair;
				_skillOutcome[0].Activate();
			}
		}
	}

	private void EndWholeRoundFunc()
	{
		// Only rounds with a move unlock combos again and refreeze rates, and the save follows so
		// it holds the refrozen state.
		if(Puzzle.protectedData.haveMoved)
		{
			_firstDetected = false;
			CheckAttackConditions();

			RestoreGameplay.SaveGame(false);
		}
	}

	/// <summary>
	/// For each monster with a positive rate and aim power above 0.1, multiplies aim power by 1 +
	/// rate and plays its digit jump and passive skill. If any was boosted, it delays the player
	/// attack and plays one sound.
	/// </summary>
	private void PerformPlayerAttackFunc ()
	{
		bool played = false;

		for(int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			if(Labyrinth.LevelPlayerMonster[i] != null && _attackUpRateThisTurn[Labyrinth.LevelPlayerMonster[i]._team] > 0 && Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
			{
				Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= (1 + _attackUpRateThisTurn[Labyrinth.LevelPlayerMonster[i]._team]);
				Labyrinth.LevelPlayerMonster[i].JumpDigital();

				Labyrinth.LevelPlayerMonster[i].UsePassiveSkill();
				played = true;
			}
		}

		if(played)
		{
			Labyrinth.delayPlayerAttack = true;
			AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage));
		}
	}

	private void MonsterStartMergeOrIntegrationFunc()
	{
		// Same layout as _Save; the next _Activate loads it back when a merge is under way.
		MechSyncSkill._savedSyncPercentageForMergeAndIntegration =	
			new int[] 
			{
				this._currentPercentages[0], 
				this._currentPercentages[1], 
				this._currentPercentages[2], 
				this._currentPercentages[3], 
				this._currentPercentages[4], 
				this._currentPercentages[5], 
				_synedHalf ? 1 : 0, 
				_synedFull ? 1 : 0
			};

		DeActivate();
	}

	/// <summary>
	/// Subscribes the same six handlers that DeActivate removes. Labels and effects left from
	/// earlier are destroyed before the lists are rebuilt, so reactivation leaves no duplicates.
	/// </summary>
	protected override void _Activate()
	{
		SkillInstance.startDropGemEvent += 		StartDropGemFunc;
		SkillInstance.eatComboEvent += 			EatComboFunc;
		SkillInstance.endWholeRoundEvent += 	EndWholeRoundFunc;
		SkillInstance.performPlayerAttackEvent +=	PerformPlayerAttackFunc;
		SkillInstance.monsterStartMergeOrIntegrationEvent +=	MonsterStartMergeOrIntegrationFunc;
		SkillInstance.startProcessPlayerRoundEvent += 			StartProcessPlayerRountFunc;

		if(_syncIcons != null)
		{
			for(int a = 0; a < _syncIcons.Count; a++)
			{
				if(_syncIcons[a] != null) 
					UnityEngine.Object.Destroy(_syncIcons[a]);
			}
		}

		if(_fullSyncEffect != null)
		{
			for(int a = 0; a < _fullSyncEffect.Count; a++)
			{
				if(_fullSyncEffect[a] != null) 
					UnityEngine.Object.Destroy(_fullSyncEffect[a]);
			}
		}

		_fullSyncEffect = new List<GameObject>();
		_syncIcons = new List<GameObject>(new GameObject[6]);

		// When merging, _Load rebuilds everything from the static snapshot. Otherwise race 10
		// slots reset to 0 unless an integration or merge is under way, and their labels are built
		// here.
		if(RestoreGameplay.isMergingMonster)
			_Load(_savedSyncPercentageForMergeAndIntegration);
		else
		{
			for(int a = 0; a < Labyrinth.LevelPlayerMonster.Count; a++)
			{
				//Set Sync Mech Here
				if(Labyrinth.LevelPlayerMonster[a] != null && Labyrinth.LevelPlayerMonster[a].mData.race == 10) 
				{
					if(!RestoreGameplay.isIntegratingOrMergingMonster)
						_currentPercentages[Labyrinth.LevelPlayerMonster[a]._team] = 0;

					_syncIcons[Labyrinth.LevelPlayerMonster[a]._team] = UnityEngine.Object.Instantiate(Resources.Load("CardIconEffect_MechSyncNumber")) as GameObject;

					BoxCollider boxCollder = Labyrinth.LevelPlayerMonster[a].myT.GetComponent<BoxCollider>();

					// Places the label at the box collider's top-right corner (half its size added
					// to its position), at 17 less on z than the monster.
					_syncIcons[Labyrinth.LevelPlayerMonster[a]._team].transform.position = (new Vector3(boxCollder.transform.position.x + boxCollder.size.x / 2, boxCollder.transform.position.y + boxCollder.size.y / 2, boxCollder.gameObject.transform.position.z - 17));
					_syncIcons[Labyrinth.LevelPlayerMonster[a]._team].transform.parent = Labyrinth.LevelPlayerMonster[a].myT;
					_syncIcons[Labyrinth.LevelPlayerMonster[a]._team].GetComponentInChildren<tk2dTextMesh>().text = _currentPercentages[Labyrinth.LevelPlayerMonster[a]._team] + "%";

					if(_currentPercentages.Where(p => p != -1).All(p => p >= _requirePercentageToActivateSkillOutcome[1])) 
						_syncIcons[Labyrinth.LevelPlayerMonster[a]._team].GetComponentInChildren<tk2dTextMesh>().color = new ColorInt(255, 34, 0, 180).color;
					else if(_currentPercentages.Where(p => p != -1).All(p => p >= _requirePercentageToActivateSkillOutcome[0]))
						_syncIcons[Labyrinth.LevelPlayerMonster[a]._team].GetComponentInChildren<tk2dTextMesh>().color = new ColorInt(241, 255, 0, 180).color;
					else
						_syncIcons[Labyrinth.LevelPlayerMonster[a]._team].GetComponentInChildren<tk2dTextMesh>().color = new ColorInt(255, 255, 255, 180).color;
				
					_syncIcons[Labyrinth.LevelPlayerMonster[a]._team].GetComponentInChildren<tk2dTextMesh>().Commit();
				}
			}
		}
	}

	/// <summary>
	/// Brings each race 10 label in line with its slot at the start of the player round, so a label
	/// left partway through a count shows the final value. The label text must parse as an integer
	/// once % is removed.
	/// </summary>
	private void StartProcessPlayerRountFunc()
	{
		for(int a = 0; a < Labyrinth.LevelPlayerMonster.Count; a++)
		{
			//Set Sync Mech Here
			if(Labyrinth.LevelPlayerMonster[a] != null && Labyrinth.LevelPlayerMonster[a].mData.race == 10) 
			{
				string currentPercentageStr = _syncIcons[Labyrinth.LevelPlayerMonster[a]._team].GetComponentInChildren<tk2dTextMesh>().text.Replace("%", string.Empty);
				int currentPercentage = int.Parse(currentPercentageStr);

				if(currentPercentage != _currentPercentages[Labyrinth.LevelPlayerMonster[a]._team])
				{
					_syncIcons[Labyrinth.LevelPlayerMonster[a]._team].GetComponentInChildren<tk2dTextMesh>().text = _currentPercentages[Labyrinth.LevelPlayerMonster[a]._team] + "%";
					_syncIcons[Labyrinth.LevelPlayerMonster[a]._team].GetComponentInChildren<tk2dTextMesh>().Commit();
				}
			}
		}
	}

	private void StartDropGemFunc()
	{
		// Only the first drop of a round acts; EndWholeRoundFunc clears the flag.
		if(_firstDetected)
			return;

		_firstDetected = true;
		CheckAttackConditions();
	}

	/// <summary>
	/// Removes the six handlers, destroys labels and effects, and for 459 turns off both outcomes.
	/// Percentages and flags are kept, so _Save and the snapshot still see them.
	/// </summary>
	public override void DeActivate()
	{
		SkillInstance.startDropGemEvent -= 		StartDropGemFunc;
		SkillInstance.eatComboEvent -= 			EatComboFunc;
		SkillInstance.endWholeRoundEvent -= 	EndWholeRoundFunc;
		SkillInstance.performPlayerAttackEvent -=	PerformPlayerAttackFunc;
		SkillInstance.monsterStartMergeOrIntegrationEvent -=	MonsterStartMergeOrIntegrationFunc;
		SkillInstance.startProcessPlayerRoundEvent -= StartProcessPlayerRountFunc;

		if(_syncIcons != null)
		{
			for(int a = 0; a < _syncIcons.Count; a++)
			{
				if(_syncIcons[a] != null) 
					UnityEngine.Object.Destroy(_syncIcons[a]);
			}
		}

		if(_fullSyncEffect != null)
		{
			for(int a = 0; a < _fullSyncEffect.Count; a++)
			{
				if(_fullSyncEffect[a] != null) 
					UnityEngine.Object.Destroy(_fullSyncEffect[a]);
			}
		}

		if(_id == 459)
		{
			_skillOutcome[0].DeActivate();
			_skillOutcome[1].DeActivate();
		}
	}

	/// <summary>
	/// Raises sync only for race 10 monsters whose element matches the combo, or for an element 6
	/// combo, at _percentageUpPerGemEaten per gem, halved by integer division for element 6. For
	/// example, 5 per gem and 4 gems gives 20, or 2 * 4 = 8 for element 6. The ref percent values
	/// are left unchanged.
	/// </summary>
	private void EatComboFunc(int numEaten, int numEatenLv2, int element, UnityEngine.Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		if(_firstDetected)
			return;

		for(int k = 0; k < Labyrinth.LevelPlayerMonster.Count; k++)
		{
			int oldPercentage = 0;

			if(Labyrinth.LevelPlayerMonster[k] != null && (Labyrinth.LevelPlayerMonster[k].mData.mElement == element || element == 6 /*Heart*/)) 
			{
				if(Labyrinth.LevelPlayerMonster[k].mData.race == 10) 
				{
					oldPercentage = _currentPercentages[Labyrinth.LevelPlayerMonster[k]._team];
					_currentPercentages[Labyrinth.LevelPlayerMonster[k]._team] += (element == 6 /*Heart*/ ? _percentageUpPerGemEaten/2 : _percentageUpPerGemEaten)* numEaten;
					_currentPercentages[Labyrinth.LevelPlayerMonster[k]._team] = Mathf.Clamp(_currentPercentages[Labyrinth.LevelPlayerMonster[k]._team], 0, 100);
					
					if(_coroutine == null)
						_coroutine = new IEnumerator[6];

					if(_coroutine[Labyrinth.LevelPlayerMonster[k]._team] != null)
						CoroutineControl.instance.StopCoroutine(_coroutine[Labyrinth.LevelPlayerMonster[k]._team]);

					_coroutine[Labyrinth.LevelPlayerMonster[k]._team] = ChangeTextToAmount(_syncIcons[Labyrinth.LevelPlayerMonster[k]._team].GetComponentInChildren<tk2dTextMesh>(), oldPercentage, Labyrinth.LevelPlayerMonster[k]._team);
					CoroutineControl.instance.StartCoroutine(_coroutine[Labyrinth.LevelPlayerMonster[k]._team]);
				}
			}
		}

		for(int k = 0; k < Labyrinth.LevelPlayerMonster.Count; k++)
		{
			//Set Visual Here
			if(Labyrinth.LevelPlayerMonster[k] != null && Labyrinth.LevelPlayerMonster[k].mData.race == 10) 
			{
				if(_currentPercentages.Where(p => p != -1).All(p => p >= _requirePercentageToActivateSkillOutcome[1])) 
				{
					//Start Full Mechsync
					if(!_synedFull)
					{
						_synedFull = true;
						_synedHalf = true;

						AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.MECH_SYNC));

						if(Labyrinth.LevelPlayerMonster[0].mData.mData.monsterBgmId != 0)
							AudioController.bgm.Play(Labyrinth.LevelPlayerMonster[0].mData.mData.monsterBgmId);
						else
							AudioController.bgm.Play(TOS.BgmId.MECH_FULL_SYNC);

						for(int x = 0; x < Labyrinth.LevelPlayerMonster.Count; x++)
						{	
							if(Labyrinth.LevelPlayerMonster[x].mData.race == 10) 
							{
								GameObject effect = UnityEngine.Object.Instantiate(Resources.Load("CardIconEffect_MechFullSync_" + Labyrinth.LevelPlayerMonster[x].mData.mElement.ToString())) as GameObject;

								effect.transform.position = new Vector3(Labyrinth.LevelPlayerMonster[x].myT.transform.position.x, Labyrinth.LevelPlayerMonster[x].myT.transform.position.y, 15);
								effect.transform.parent = Labyrinth.LevelPlayerMonster[x].myT;

								_fullSyncEffect.Add(effect);
							}
						}
					}

					_syncIcons[Labyrinth.LevelPlayerMonster[k]._team].GetComponentInChildren<tk2dTextMesh>().color = new ColorInt(255, 34, 0, 180).color;
				}
				else if(_currentPercentages.Where(p => p != -1).All(p => p >= _requirePercentageToActivateSkillOutcome[0])) 
				{
					if(!_synedHalf)
					{
						AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.MECH_SYNC));
						_synedHalf = true;
					}

					_syncIcons[Labyrinth.LevelPlayerMonster[k]._team].GetComponentInChildren<tk2dTextMesh>().color = new ColorInt(241, 255, 0, 180).color;
				}
				else
				{
					_syncIcons[Labyrinth.LevelPlayerMonster[k]._team].GetComponentInChildren<tk2dTextMesh>().color =new ColorInt(255, 255, 255, 180).color;
				}

				_syncIcons[Labyrinth.LevelPlayerMonster[k]._team].GetComponentInChildren<tk2dTextMesh>().Commit();
			}
		}
	}

	/// <summary>
	/// Layout: six slot values, then the half and full flags as 1 or 0.
	/// </summary>
	protected override int[] _Save()
	{
		if(_currentPercentages == null)
			return null;

		int[] returnArray = new int[] {_currentPercentages[0], _currentPercentages[1], _currentPercentages[2], _currentPercentages[3], _currentPercentages[4], _currentPercentages[5], _synedHalf ? 1 : 0, _synedFull ? 1 : 0};
		return returnArray;
	}

	/// <summary>
	/// Restores slots and flags, clamps them to -1..100, rebuilds labels and full-sync effects,
	/// then refreezes rates. A non-empty array needs at least eight entries.
	/// </summary>
	protected override void _Load(int[] saveArray)
	{
		if(saveArray == null || saveArray.Length == 0)
			return;

		_currentPercentages = new int[] { saveArray[0], saveArray[1], saveArray[2], saveArray[3], saveArray[4], saveArray[5] };
		_synedHalf = saveArray[6] == 1 ? true : false;
		_synedFull = saveArray[7] == 1 ? true : false;

		for(int k = 0; k < _currentPercentages.Length; k++)
		{
			_currentPercentages[k] = Mathf.Clamp(_currentPercentages[k], -1, 100);
		}

		if(_syncIcons != null)
		{
			for(int a = 0; a < _syncIcons.Count; a++)
			{
				if(_syncIcons[a] != null) 
					UnityEngine.Object.Destroy(_syncIcons[a]);
			}
		}

		if(_fullSyncEffect != null)
		{
			for(int a = 0; a < _fullSyncEffect.Count; a++)
			{
				if(_fullSyncEffect[a] != null) 
					UnityEngine.Object.Destroy(_fullSyncEffect[a]);
			}
		}

		_fullSyncEffect = new List<GameObject>();
		_syncIcons = new List<GameObject>(new GameObject[6]);

		for(int a = 0; a < Labyrinth.LevelPlayerMonster.Count; a++)
		{
			//Set Sync Mech Here
			if(Labyrinth.LevelPlayerMonster[a] != null && Labyrinth.LevelPlayerMonster[a].mData.race == 10) 
			{
				_syncIcons[Labyrinth.LevelPlayerMonster[a]._team] = UnityEngine.Object.Instantiate(Resources.Load("CardIconEffect_MechSyncNumber")) as GameObject;

				BoxCollider boxCollder = Labyrinth.LevelPlayerMonster[a].myT.GetComponent<BoxCollider>();

				_syncIcons[Labyrinth.LevelPlayerMonster[a]._team].transform.position = (new Vector3(boxCollder.transform.position.x + boxCollder.size.x / 2, boxCollder.transform.position.y + boxCollder.size.y / 2, boxCollder.gameObject.transform.position.z - 17));
				_syncIcons[Labyrinth.LevelPlayerMonster[a]._team].transform.parent = Labyrinth.LevelPlayerMonster[a].myT;
					
				// Race 10 slots are raised to at least 0, so a restored -1 becomes tracked.
				_currentPercentages[Labyrinth.LevelPlayerMonster[a]._team] = Mathf.Clamp(_currentPercentages[Labyrinth.LevelPlayerMonster[a]._team], 0, 100);

				// A merged monster without a card icon spans monsterPicSize slots starting at its
				// _team. Its tracked slots are averaged into the first slot with rounding up and
				// the rest become -1; e.g. 40 and 55 give ceil(47.5) = 48.
				if(Labyrinth.LevelPlayerMonster[a].cardIcon == null && RestoreGameplay.isMergingMonster && Labyrinth.LevelPlayerMonster[a].monsterPicSize > 1)
				{
					int totalPercentage = 0;
					float monsterCounted = 0;
					for(int m = 0; m < Labyrinth.LevelPlayerMonster[a].monsterPicSize; m++)
					{
						if(_currentPercentages[Labyrinth.LevelPlayerMonster[a]._team + m] > -1)
						{
							totalPercentage += _currentPercentages[Labyrinth.LevelPlayerMonster[a]._team + m];
							_currentPercentages[Labyrinth.LevelPlayerMonster[a]._team + m] = -1;
							monsterCounted++;
						}
					}
					
					_currentPercentages[Labyrinth.LevelPlayerMonster[a]._team] = (int)Mathf.Ceil(totalPercentage / monsterCounted);
				}

				_syncIcons[Labyrinth.LevelPlayerMonster[a]._team].GetComponentInChildren<tk2dTextMesh>().text = _currentPercentages[Labyrinth.LevelPlayerMonster[a]._team] + "%";

				// At full tier the music restarts and each race 10 monster gets its effect as the
				// loop reaches it; the sync sound is not replayed.
				if(_currentPercentages.Where(p => p != -1).All(p => p >= _requirePercentageToActivateSkillOutcome[1])) 
				{
					_syncIcons[Labyrinth.LevelPlayerMonster[a]._team].GetComponentInChildren<tk2dTextMesh>().color = new ColorInt(255, 34, 0, 180).color;

					//Start Full Mechsync
					if(Labyrinth.LevelPlayerMonster[0].mData.mData.monsterBgmId != 0)
						AudioController.bgm.Play(Labyrinth.LevelPlayerMonster[0].mData.mData.monsterBgmId);
					else
						AudioController.bgm.Play(TOS.BgmId.MECH_FULL_SYNC);

					// Raised here and never cleared in this class.
					MechSyncSkill.RestoreIsMechSync = true;
					GameObject effect = UnityEngine.Object.Instantiate(Resources.Load("CardIconEffect_MechFullSync_" + Labyrinth.LevelPlayerMonster[a].mData.mElement.ToString())) as GameObject;
								
					effect.transform.position = new Vector3(Labyrinth.LevelPlayerMonster[a].myT.transform.position.x, Labyrinth.LevelPlayerMonster[a].myT.transform.position.y, 15);
					effect.transform.parent = Labyrinth.LevelPlayerMonster[a].myT;

					_fullSyncEffect.Add(effect);
				}
				else if(_currentPercentages.Where(p => p != -1).All(p => p >= _requirePercentageToActivateSkillOutcome[0])) 
				{
					_syncIcons[Labyrinth.LevelPlayerMonster[a]._team].GetComponentInChildren<tk2dTextMesh>().color = new ColorInt(241, 255, 0, 180).color;
				}
				else
				{
					_syncIcons[Labyrinth.LevelPlayerMonster[a]._team].GetComponentInChildren<tk2dTextMesh>().color = new ColorInt(255, 255, 255, 180).color;
				}

				_syncIcons[Labyrinth.LevelPlayerMonster[a]._team].GetComponentInChildren<tk2dTextMesh>().Commit();
			}
			else if(Labyrinth.LevelPlayerMonster[a] != null)
				_currentPercentages[Labyrinth.LevelPlayerMonster[a]._team] = -1;
		}

		// Applies the loaded values to this turn's rates and outcomes.
		CheckAttackConditions();
	}
}
