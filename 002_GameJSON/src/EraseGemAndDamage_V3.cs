/*
 * Erases a chosen set of puzzle gems, then optionally damages every battle-zone enemy and/or heals
 * the player in proportion to what was erased, and finally refills the erased cells and drops the
 * board. A gem qualifies by element, gem status, board position or a numbered team-based pattern,
 * chosen by which constructor built the skill. Activate builds the index list and erases, then
 * chains coroutines: StartAttack (if attacking) leads to StartRecover or StartMoveGemDown,
 * StartRecover leads to StartMoveGemDown, and StartMoveGemDown re-enables the GUI that Activate
 * disabled. _damagePercent and _eraseGemIndex are shared state passed along that chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using OBDEZA;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Gem-erasing active skill whose per-gem selection rule is fixed by the constructor used, with the
/// drop settings applied when the cleared cells are refilled.
/// </summary>
public class EraseGemAndDamage_V3 : EraseGemBase {

	public enum EraseMode {
		ELEMENTS = 0,
		PATTERNS = 1,
		GEM_STATUS = 2,
		SPECIFIC_POS = 3,
	}

	/// <summary>
	/// Selects which branch of CanErase decides eligibility; each constructor sets it once.
	/// </summary>
	private EraseMode _eraseMode;
	private int[] _elementsToErase;
	private GemStatusType[] _gemStatusToErase;
	private int _patternNumber;
	/// <summary>
	/// Upper bound on erased gems; when more qualify, GenerateEraseGemIndices cuts the list down to
	/// this many via RandLib.Shuffle.
	/// </summary>
	private int _maxEraseNum;
	/// <summary>
	/// The three drop arrays are handed to changeRandomElement for each refilled gem; null
	/// constructor arguments become level 1, elements 1 to 6 and race gem 0.
	/// </summary>
	private int[] _dropLv;
	private int[] _dropElement;
	private int[] _dropRaceGem;
	private bool _shouldIgnoreFloorLimitation;
	private bool _willAttack;
	private int _damageElement;
	private bool _willRecover;
	/// <summary>
	/// Added once per erased gem (Lv2 rate for gemLv 2, Lv1 rate otherwise) into _damagePercent,
	/// which scales both attack and healing.
	/// </summary>
	private float _ratePerEraseLv1Gem;
	private float _ratePerEraseLv2Gem;
	/// <summary>
	/// Reset to 0 on each Activate and summed in EraseGem; e.g. with the 0.5/1.5 defaults, four
	/// level-1 gems and one level-2 gem give 3.5.
	/// </summary>
	private float _damagePercent;
	private SkillCondition _SC_ToActivate;
	private ActiveSkill _AS_BeforeErase;
	private ActiveSkill _AS_AfterNewGemDown;

	/// <summary>
	/// Indices into Puzzle.protectedInstance.puzzleGems, rebuilt by GenerateEraseGemIndices and
	/// consumed by EraseGem and StartMoveGemDown.
	/// </summary>
	private List<int> _eraseGemIndex = new List<int>();
	/// <summary>
	/// Team indices picked by SelectionForPatternEraseMode; in pattern mode CanErase compares them
	/// with each gem's colIndex.
	/// </summary>
	private List<int> argsForPattern = new List<int>();
	private List<int> _specficPos = new List<int>();

	/// <summary>
	/// Element mode: a gem qualifies when its element is in elementsToErase and it is not flagged
	/// as unerasable.
	/// </summary>
	public EraseGemAndDamage_V3(
		
		int[] elementsToErase, 
		int maxEraseNum,
		
		int[] dropLv = null, 
		int[] dropElement = null, 
		int[] dropRaceGem = null,
		bool shouldIgnoreFloorLimitation = false,
		
		bool willAttack = false,
		
		int damageElement = 0,

		bool willRecover = false,

		float ratePerEraseLv1Gem = 0.5f,
		float ratePerEraseLv2Gem = 1.5f,

        SkillCondition SC_ToActivate = null,
        ActiveSkill AS_BeforeErase = null,

        // ActiveSkill After Erase the Gem and New Gem Move Down
        ActiveSkill AS_AfterNewGemDown = null
	) {

		// Pattern and status lists are emptied so only the element test applies.
		_eraseMode = EraseMode.ELEMENTS;
		_patternNumber = 0;
		_gemStatusToErase = new GemStatusType[0];

        _elementsToErase = elementsToErase;
        _maxEraseNum = maxEraseNum;
        _dropLv = dropLv ?? new int[6] { 1, 1, 1, 1, 1, 1 };
        _dropElement = dropElement ?? new int[6] { 1, 2, 3, 4, 5, 6 };
        _dropRaceGem = dropRaceGem ?? new int[6] { 0, 0, 0, 0, 0, 0 };
        _shouldIgnoreFloorLimitation = shouldIgnoreFloorLimitation;

        _willAttack = willAttack;
        _damageElement = damageElement;

        _willRecover = willRecover;
        _ratePerEraseLv1Gem = ratePerEraseLv1Gem;
        _ratePerEraseLv2Gem = ratePerEraseLv2Gem;

        _SC_ToActivate = SC_ToActivate;
        _AS_BeforeErase = AS_BeforeErase;
        _AS_AfterNewGemDown = AS_AfterNewGemDown;

        // Loads the effects used later in EraseGem, which indexes puzzleEffect by gem element.
        LoadEffect();
	}
    
    // Use this for specific patterns
    public EraseGemAndDamage_V3(
        
        int patternNumber,
        int maxEraseNum,

        int[] dropLv = null, 
        int[] dropElement = null, 
		int[] dropRaceGem = null,
        bool shouldIgnoreFloorLimitation = false,

		bool willAttack = false,

		int damageElement = 0, 

		bool willRecover = false,

		float ratePerEraseLv1Gem = 0.5f,
		float ratePerEraseLv2Gem = 1.5f,

        SkillCondition SC_ToActivate = null,
        ActiveSkill AS_BeforeErase = null,
        ActiveSkill AS_AfterNewGemDown = null
    ) {

		// Pattern mode: eligibility is decided by _patternNumber and the team list built at
		// selection time.
		_eraseMode = EraseMode.PATTERNS;
		_elementsToErase = new int[0];
		_gemStatusToErase = new GemStatusType[0];
		_patternNumber = patternNumber;
		_maxEraseNum = maxEraseNum;
		_dropLv = dropLv ?? new int[6]{ 1, 1, 1, 1, 1, 1 };
		_dropElement = dropElement ?? new int[6]{ 1, 2, 3, 4, 5, 6 };
		_dropRaceGem = dropRaceGem ?? new int[6]{ 0, 0, 0, 0, 0, 0 };
		_shouldIgnoreFloorLimitation = shouldIgnoreFloorLimitation;

		_willAttack = willAttack;
		_damageElement = damageElement;

		_willRecover = willRecover;
		_ratePerEraseLv1Gem = ratePerEraseLv1Gem;
		_ratePerEraseLv2Gem = ratePerEraseLv2Gem;

		_SC_ToActivate = SC_ToActivate;
		_AS_BeforeErase = AS_BeforeErase;
		_AS_AfterNewGemDown = AS_AfterNewGemDown;

        LoadEffect();
    }

    public EraseGemAndDamage_V3(
        
        GemStatusType[] gemStatusToErase,
        int[] elementsToErase,
        int maxEraseNum,

        int[] dropLv = null,
        int[] dropElement = null,
        int[] dropRaceGem = null,
        bool shouldIgnoreFloorLimitation = false,

        bool willAttack = false,

        int damageElement = 0,

        bool willRecover = false,

        float ratePerEraseLv1Gem = 0.5f,
        float ratePerEraseLv2Gem = 1.5f,

        SkillCondition SC_ToActivate = null,
        ActiveSkill AS_BeforeErase = null,
        ActiveSkill AS_AfterNewGemDown = null
    ) {

        // Status mode: a gem qualifies when it carries any of the listed statuses; the element
        // list is stored but this mode's check does not read it.
        _eraseMode = EraseMode.GEM_STATUS;
        _patternNumber = 0;
        _gemStatusToErase = gemStatusToErase;
        _elementsToErase = elementsToErase;
        _maxEraseNum = maxEraseNum;
        _dropLv = dropLv ?? new int[6] { 1, 1, 1, 1, 1, 1 };
        _dropElement = dropElement ?? new int[6] { 1, 2, 3, 4, 5, 6 };
        _dropRaceGem = dropRaceGem ?? new int[6] { 0, 0, 0, 0, 0, 0 };
        _shouldIgnoreFloorLimitation = shouldIgnoreFloorLimitation;

        _willAttack = willAttack;
        _damageElement = damageElement;

        _willRecover = willRecover;
        _ratePerEraseLv1Gem = ratePerEraseLv1Gem;
        _ratePerEraseLv2Gem = ratePerEraseLv2Gem;

        _SC_ToActivate = SC_ToActivate;
        _AS_BeforeErase = AS_BeforeErase;
        _AS_AfterNewGemDown = AS_AfterNewGemDown;

        LoadEffect();
    }

    public EraseGemAndDamage_V3(
        
        int[] specificPos,
        int[] elementsToErase,
        int maxEraseNum,

        int[] dropLv = null,
        int[] dropElement = null,
        int[] dropRaceGem = null,
        bool shouldIgnoreFloorLimitation = false,

        bool willAttack = false,

        int damageElement = 0,

        bool willRecover = false,

        float ratePerEraseLv1Gem = 0.5f,
        float ratePerEraseLv2Gem = 1.5f,

        SkillCondition SC_ToActivate = null,
        ActiveSkill AS_BeforeErase = null,
        ActiveSkill AS_AfterNewGemDown = null
    ) {
        // Position mode: a gem qualifies when its pos value is in specificPos and it is not
        // flagged as unerasable.
        _eraseMode = EraseMode.SPECIFIC_POS;
        _patternNumber = 0;
        _specficPos = specificPos.ToList();

        _elementsToErase = elementsToErase;
        _maxEraseNum = maxEraseNum;
        _dropLv = dropLv ?? new int[6] { 1, 1, 1, 1, 1, 1 };
        _dropElement = dropElement ?? new int[6] { 1, 2, 3, 4, 5, 6 };
        _dropRaceGem = dropRaceGem ?? new int[6] { 0, 0, 0, 0, 0, 0 };
        _shouldIgnoreFloorLimitation = shouldIgnoreFloorLimitation;

        _willAttack = willAttack;
        _damageElement = damageElement;

        _willRecover = willRecover;
        _ratePerEraseLv1Gem = ratePerEraseLv1Gem;
        _ratePerEraseLv2Gem = ratePerEraseLv2Gem;

        _SC_ToActivate = SC_ToActivate;
        _AS_BeforeErase = AS_BeforeErase;
        _AS_AfterNewGemDown = AS_AfterNewGemDown;

        LoadEffect();
    }

	/// <summary>
	/// Rebuilds the selection as a side effect; in pattern mode random picks are rerolled, and
	/// Activate rebuilds again, so the gems erased may differ from those checked here.
	/// </summary>
	public override bool CheckCanUse() {
		GenerateEraseGemIndices();

		return _eraseGemIndex.Count > 0;
	}

	private void GenerateEraseGemIndices() {
		_eraseGemIndex.Clear();

		// Pattern selection must run before the scan, because CanErase reads argsForPattern.
		if (_eraseMode == EraseMode.PATTERNS) {
			SelectionForPatternEraseMode();
		}

		for (int i = 0; i < Puzzle.protectedInstance.puzzleGems.Length; i++) {

			PuzzleGem gem = Puzzle.protectedInstance.puzzleGems[i];
			if (CanErase(gem)) {
				_eraseGemIndex.Add(i);
			}
		}

		// Only trims when the candidate count exceeds the cap; Random.Range(0, 8) gives an integer
		// 0 to 7 as the last argument.
		if (_eraseGemIndex.Count > _maxEraseNum) {
			_eraseGemIndex = RandLib.Shuffle(MIntArray.ConvertFromIntArray(_eraseGemIndex.ToArray()), _eraseGemIndex.Count, _maxEraseNum, Random.Range(0, 8)).ToIntArray().ToList();
		}
	}

	/// <summary>
	/// Fills argsForPattern with team indices for the current pattern; case 0 and unknown numbers
	/// leave it empty.
	/// </summary>
	private void SelectionForPatternEraseMode() {
		argsForPattern.Clear();

		GetPlayersObj getBfmObj = null;

		switch (_patternNumber) {

		case 0:
			return;
			
		case 1: // FIRE_FORCE: Randomly choose 3 teammate to erase
			getBfmObj = new GetPlayersObj(PlayerMonsterGetType.BASE_ON_RACE, new int[] { 5 }, _defaultPlayerMonsterInstance);

			// Shuffles the returned monsters by ordering on a random key and keeps at most three.
			List<PlayerMonsterInstance> alivePlayerMonster1 = (from m in getBfmObj.Value orderby Random.value select m).Take(3).ToList();
			argsForPattern = alivePlayerMonster1.Select(m => m._team).ToList();
			break;

		case 2: // CHARIOT_LHOO: Erase all gems
			// Lists 30 indices, but CanErase returns true for pattern 2 without reading this list.
			argsForPattern = Enumerable.Range(0, 30).ToList();
			break;

		case 3: // IMMANI: Save leader and Teammate with same element and race of leader
			// Always includes the acting monster's team, then at most one random other monster
			// from each of the two queries, so at most three teams.
			argsForPattern.Add(_defaultPlayerMonsterInstance._team);

			PlayerMonsterInstance[] bfms = new GetPlayersObj(PlayerMonsterGetType.BASE_ON_ELEMENT_AND_RACE, new int[] { 2, 2 }, _defaultPlayerMonsterInstance)
                .Value.Where(m => m != _defaultPlayerMonsterInstance).ToArray();

			
			if (bfms.Length > 0) {
				argsForPattern.Add(bfms[Random.Range(0, bfms.Length)]._team);
			}

			bfms = new GetPlayersObj(PlayerMonsterGetType.BASE_ON_ELEMENT_AND_RACE, new int[] { 3, 2 }, _defaultPlayerMonsterInstance)
                .Value.Where(m => m != _defaultPlayerMonsterInstance).ToArray();

			if (bfms.Length > 0) {
				argsForPattern.Add(bfms[Random.Range(0, bfms.Length)]._team);
			}

			break;

		case 4: // ARE_VON_LEO: Erase entire fixed race gems
			getBfmObj = new GetPlayersObj(PlayerMonsterGetType.BASE_ON_RACE, new int[] { 2 }, _defaultPlayerMonsterInstance);
			
			PlayerMonsterInstance[] alivePlayerMonster4 = getBfmObj.Value;
			for (int b = 0; b < alivePlayerMonster4.Length; b++) {
				argsForPattern.Add(alivePlayerMonster4[b]._team);
			}
			break;

		case 5: // NEVA : Erase entire fixed race gems or fixed element gems
			getBfmObj = new GetPlayersObj(PlayerMonsterGetType.BASE_ON_ELEMENT_OR_RACE, new int[] { 2, 4 }, _defaultPlayerMonsterInstance);

			PlayerMonsterInstance[] alivePlayerMonster5 = getBfmObj.Value;
			for (int b = 0; b < alivePlayerMonster5.Length; b++) {
				argsForPattern.Add(alivePlayerMonster5[b]._team);
			}
			break;

		case 6: // LAADAN : Erase Leader and Helper gems
			getBfmObj = new GetPlayersObj(PlayerMonsterGetType.LEADER_AND_HELPER, null, _defaultPlayerMonsterInstance);

			PlayerMonsterInstance[] alivePlayerMonster6 = getBfmObj.Value;
			for (int b = 0; b < alivePlayerMonster6.Length; b++) {
				argsForPattern.Add(alivePlayerMonster6[b]._team);
			}
			break;

		case 7:  // HERMILE exclusive: Erase 3 gems based on the highest ATK of teammate
			getBfmObj = new GetPlayersObj(PlayerMonsterGetType.BASE_ON_RACE, new int[] { 10 }, null);

			PlayerMonsterInstance[] alivePlayerMonster7 = getBfmObj.Value;
			// Keeps the teams of the three monsters with the highest mAttack, or fewer if fewer
			// are returned.
			argsForPattern.AddRange((from m in alivePlayerMonster7 orderby m.mData.mAttack descending select m._team).Take(3).ToArray<int>());

			break;

		default:
			return;
		}
	}

	/// <summary>
	/// Gem eligibility test for the current mode; pattern modes match gem.colIndex against the team
	/// list, so a team's column is selected as a whole.
	/// </summary>
	private bool CanErase(PuzzleGem gem) {
		switch (_eraseMode) {

		case EraseMode.ELEMENTS:
			return gem.cannotBeErased.isFalse && Array.IndexOf(_elementsToErase, gem.element) != -1;

		case EraseMode.GEM_STATUS:
			// Returns on the first matching status; the unerasable flag is not consulted in this
			// branch.
			foreach (GemStatusType gst in _gemStatusToErase) {
				if (SkillInstance.CheckGemHasStatus(gem, gst)) {
					return true;
				}
			}
			return false;

		case EraseMode.PATTERNS:
			if(gem.cannotBeErased.isTrue) {
				return false;
			}

			switch (_patternNumber) {

			// Pattern 0 accepts every gem not flagged as unerasable, leaving the max-erase cap to
			// limit the count.
			case 0:
				return true;

			case 1: // FIRE_FORCE: Randomly choose 3 teammate to erase
				return argsForPattern.Contains(gem.colIndex);

			case 2: // CHARIOT_LHOO: Erase all gems
				return true;

			case 3: // IMMANI: Save leader and Teammate with same element and race of leader
				return argsForPattern.Contains(gem.colIndex);

			case 4: // ARE_VON_LEO: Erase entire fixed race gems
				return argsForPattern.Contains(gem.colIndex);
				
			case 5: // NEVA : Erase entire fixed race gems or fixed element gems
				return argsForPattern.Contains(gem.colIndex);
				
			case 6: // LAADAN : Erase Leader and Helper gems
				return argsForPattern.Contains(gem.colIndex);

			case 7:  // HERMILE exclusive: Erase 3 gems based on the highest ATK of teammate
				return argsForPattern.Contains(gem.colIndex);

			default:
				return false;

			}
		case EraseMode.SPECIFIC_POS:
			return gem.cannotBeErased.isFalse && _specficPos.Contains(gem.pos);

		default:
			return false;
		}
	}

	/// <summary>
	/// Order matters: helper skills are bound to the caster, _damagePercent is reset, and the
	/// selection is rebuilt before anything is erased.
	/// </summary>
	public override void Activate(PlayerMonsterInstance playerMonster) {
		if (_SC_ToActivate != null) {
			_SC_ToActivate.Activate(playerMonster);
		}

		if (_AS_BeforeErase != null) {
			_AS_BeforeErase.SetDefaultPlayerMonsterInstance(playerMonster);
		}
        if(_AS_AfterNewGemDown != null){
            _AS_AfterNewGemDown.SetDefaultPlayerMonsterInstance(playerMonster);
        }

		_defaultPlayerMonsterInstance = playerMonster;
		_damagePercent = 0f;

		GenerateEraseGemIndices();

		// Returning here happens before the GUI is disabled, so no re-enable is needed.
		if (_eraseGemIndex.Count <= 0) {
			return;
		}
		
		GUILibObject.DisableGUIButton();

		if (_AS_BeforeErase != null && _AS_BeforeErase.CheckCanUse()) {
			_AS_BeforeErase.Activate(playerMonster);
		}

		EraseGem();

		// Attack takes priority; StartAttack itself goes on to recovery when _willRecover is set,
		// so both effects can happen in one activation.
		if (_willAttack) {
			ActiveSkillControl.instance.StartCoroutine(StartAttack());
		} else if (_willRecover) {
			ActiveSkillControl.instance.StartCoroutine(StartRecover());
		} else {
			ActiveSkillControl.instance.StartCoroutine(StartMoveGemDown());
		}
	}

	/// <summary>
	/// Waits for the erase animation, refills each erased cell with a new gem, drops the board,
	/// then runs the optional follow-up skill and re-enables the GUI.
	/// </summary>
	public override IEnumerator StartMoveGemDown() {
		yield return new WaitForSeconds(0.5f);

		// Shuffles the whole list in place of trimming it, which randomizes which cells count as
		// the first six for pattern 5.
		_eraseGemIndex = RandLib.Shuffle(MIntArray.ConvertFromIntArray(_eraseGemIndex.ToArray()), _eraseGemIndex.Count, _eraseGemIndex.Count, Random.Range(0, 8)).ToIntArray().ToList();

		for (int i = 0; i < _eraseGemIndex.Count; i++) {
			PuzzleGem gem = Puzzle.protectedInstance.puzzleGems[_eraseGemIndex[i]];

			// Each gem starts from copies of the configured drop settings, which the pattern cases
			// below may replace for that gem only.
			int[] dropLv = (int[])_dropLv.Clone();
			int[] dropElement = (int[])_dropElement.Clone();
			int[] dropRaceGem = (int[])_dropRaceGem.Clone();

			bool shouldIgnoreFloorLimitation = _shouldIgnoreFloorLimitation;

			// Finds the level monster whose team index equals the gem's column, or null if none
			// does.
			List<PlayerMonsterInstance> bfms = Labyrinth.LevelPlayerMonster.Where(m => m._team == gem.colIndex).ToList();
			PlayerMonsterInstance bfm = (bfms.Count > 0) ? bfms[0] : null;

			switch (_eraseMode) {

			case EraseMode.PATTERNS:
				switch (_patternNumber) {

				case 1:
					// After activating the skill, the next gems that drop will be the same element as the gems that erase
					dropElement = new int[] { bfm.mData.mElement };

					break;

				case 2:
					// After activating the skill, the next gems that drop will be the same element and level as the gems that erase, dependent on race
					dropLv = (bfm != null && bfm.mData.race == 2) ? new int[] { 1 } : new int[] { 1, 1, 1, 1, 1, 1 };
					dropRaceGem = (bfm != null && bfm.mData.race == 2) ? new int[] { 0 } : new int[] { 0, 0, 0, 0, 0, 0 };
					dropElement = (bfm != null && bfm.mData.race == 2) ? new int[] { bfm.mData.mElement } : dropElement;

					shouldIgnoreFloorLimitation = (bfm != null && bfm.mData.race == 2);

					break;

				case 3:
					break;

				case 4:
					break;

				case 5:
					// After activating the skill, the first six gems that drop will be level 2 gems of element 2
					if (i < 6) {
						dropLv = new int[] { 2 };
						dropRaceGem = new int[] { 0 };
						dropElement = new int[] { 2 };

						shouldIgnoreFloorLimitation = true;
					}

					break;

				case 6:
					break;

				case 7:
					// After activating the skill, the next gem hill drop will be the same element as the gems that erase
					dropElement = new int[] { bfm.mData.mElement };
					break;

				default:
					break;
				}
				break;

			default:
				break;
			}

			// The floor flag is inverted: true when the floor limitation should apply.
			gem.changeRandomElement(8, -1, -1, dropElement, dropLv, !shouldIgnoreFloorLimitation, dropRaceGem);

			gem.myR.enabled = true;

			SetPuzzleGemChildrenActive(gem);

			Labyrinth.AmendDropGem(gem);
		}

		RestoreGameplay.SaveGame(false);
		// Cleared before MoveGemDown is triggered.
		MovePuzzleGem.checkDetectWhenFinish = false;
		Puzzle.MoveGemDown();

        // Change the active skill record here, if it contains basic skill ( S.A.G does not interact with this, so the record must be recovered)
        SkillInstance.EndUseChangeElementSkillEvent(this, _defaultPlayerMonsterInstance);

        // With a follow-up skill the GUI is re-enabled 0.9s after the drop starts; otherwise after
        // 0.5s.
        if (_AS_AfterNewGemDown != null && _AS_AfterNewGemDown.CheckCanUse()) {
            yield return new WaitForSeconds(0.7f);
            _AS_AfterNewGemDown.Activate(_defaultPlayerMonsterInstance);
            yield return new WaitForSeconds(0.2f);
            GUILibObject.EnableGUIButton();
        } else {
            yield return new WaitForSeconds(0.5f);
            GUILibObject.EnableGUIButton();
        }

		
	}

	/// <summary>
	/// Plays one sound for the whole batch, accumulates _damagePercent from each gem's level, and
	/// starts a destroy coroutine and a short-lived effect per gem.
	/// </summary>
	private void EraseGem () {
		if (_eraseGemIndex.Count > 0) {
			AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_freeze), true, false);
		}

		for (int i = 0; i < _eraseGemIndex.Count; i++) {
			PuzzleGem gem = Puzzle.protectedInstance.puzzleGems[_eraseGemIndex[i]];
			if (_willAttack || _willRecover) {
				_damagePercent += (gem.gemLv == 2) ? _ratePerEraseLv2Gem : _ratePerEraseLv1Gem;
			}
			
			CoroutineControl.instance.StartCoroutine(DestoryPuzzle(_eraseGemIndex[i]));
			// The effect is placed one unit closer on z and removed after 0.5s.
			Object.Destroy(Object.Instantiate(puzzleEffect[gem.element], gem.myT.position + new Vector3(0f, 0f, -1f), Quaternion.identity), 0.5f);
		}
	}

	/// <summary>
	/// Hits every enemy in the battle zone for caster attack times _damagePercent, e.g. 1000 attack
	/// at 3.5 gives 3500 before Hurt applies its own rules.
	/// </summary>
	private IEnumerator StartAttack () {
		yield return new WaitForSeconds(0.5f);

		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++) {
			// -1 means use the caster's element.
			if (_damageElement == -1) {
				_damageElement = _defaultPlayerMonsterInstance.mData.mElement;
			}

			Labyrinth.DoSingleAttackPredit(Labyrinth.BattleZoneEnemy[i].Hurt(
				                             _defaultPlayerMonsterInstance.mData.mAttack * _damagePercent,
				                             _damageElement,
				                             _defaultPlayerMonsterInstance,
				                             true,
				                             SkillInstance.lab.GetEffect2(_damageElement),
				                             true,
				                             false,
				                             false,
				                             true,
				                             8,
				                             true), Labyrinth.BattleZoneEnemy[i]);

			// Enemies flagged by Hurt as waiting to die start their death coroutine here.
			if (Labyrinth.BattleZoneEnemy[i].waitingToDie) {
				CoroutineControl.instance.StartCoroutine(Labyrinth.BattleZoneEnemy[i].Die());
			}
		}

		if (_willRecover) {
			ActiveSkillControl.instance.StartCoroutine(StartRecover());
		} else {
			ActiveSkillControl.instance.StartCoroutine(StartMoveGemDown());
		}
	}

	/// <summary>
	/// Heals only when HP is not full, choosing the amount by _damagePercent, then always continues
	/// to StartMoveGemDown.
	/// </summary>
	private IEnumerator StartRecover () {
		yield return new WaitForSeconds(0.5f);

		float _addHPMultiplier = _damagePercent;

        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_recoverHP), true, false);

		if (PlayerData.mMaxHP != PlayerData.mCurrentHP) {
			// Above 1000 the heal is exactly the missing HP; below 1 it is that fraction of max
			// HP, e.g. 0.5 heals half of max HP; otherwise caster recovery times the multiplier.
			if (_addHPMultiplier > 1000) {
				Labyrinth.playerHealingDisplayHandler.GetHeal(PlayerData.mMaxHP - PlayerData.mCurrentHP);
				CoroutineControl.instance.StartCoroutine(HPRecover(PlayerData.mMaxHP - PlayerData.mCurrentHP + 0.1f));
			} else if (_addHPMultiplier < 1f) {
				Labyrinth.playerHealingDisplayHandler.GetHeal(PlayerData.mMaxHP * _addHPMultiplier);
				CoroutineControl.instance.StartCoroutine(HPRecover(PlayerData.mMaxHP * _addHPMultiplier));
			} else {
				float recover = _defaultPlayerMonsterInstance.mData.mRecover * _addHPMultiplier;
				Labyrinth.playerHealingDisplayHandler.GetHeal(recover);
				CoroutineControl.instance.StartCoroutine(_HPRecover(recover));
			}

			// Flashes the HP bar when the recovery-based amount would cover all missing HP, tested
			// regardless of which branch above ran.
			if (_defaultPlayerMonsterInstance.mData.mRecover * _addHPMultiplier >= PlayerData.mMaxHP - PlayerData.mCurrentHP) {
				CoroutineControl.instance.StartCoroutine(_FullHPRecover());
			}
		}

		ActiveSkillControl.instance.StartCoroutine(StartMoveGemDown());
	}

	/// <summary>
	/// Applies the heal after 0.6s, closes the heal display and saves the game.
	/// </summary>
	private IEnumerator _HPRecover (float hpr) {
		yield return new WaitForSeconds(0.6f);

		SkillInstance.lab.HpERcoverEffectPlay();
		SkillInstance.lab.ApplyEffectToPlayer(hpr);
		yield return new WaitForSeconds(0.1f);

		Labyrinth.playerHealingDisplayHandler.EndDisplay();

		RestoreGameplay.SaveGame(false);
	}

	private IEnumerator _FullHPRecover () {
		yield return new WaitForSeconds(0.7f);

		Color[] aimFlashList2 = new Color[3] {
			new Color(1f, 1f, 1f, 1f),
			new Color(1f, 1f, 1f, 0.5f),
			new Color(1f, 1f, 1f, 1f)
		};
		// Pulses the HP bar alpha 1 to 0.5 to 1 once over 0.5s, then removes the animation
		// component.
		Labyrinth.newHPBarT.gameObject.AddComponent<Animate_TKSpriteColor>().init(aimFlashList2, 0.5f, Curve.linear, 1, AniEndAction.DestroyComponent);
	}

	
}
