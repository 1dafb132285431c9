/*
 * A passive skill that waits for the board to settle after a drop, then erases gems of chosen
 * elements or at chosen indices, refills those slots, and raises a damage multiplier for each gem
 * erased. Activate subscribes handlers to SkillInstance events and raises
 * Puzzle.preventEndWholeRound. The prevent-end event calls ActualActivate, which either erases at
 * once or, in optional mode, opens a board-selection UI whose callback is SelectBoard. A
 * successful erase starts StartMoveGemDown and counts one erase pass; a failed one calls EndErase,
 * which releases the round. PerformPlayerAttackFunc later applies the built-up multiplier to the
 * targeted monsters' mAimPower.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EraseGemAfterDropGemStopPS : EraseGemBasePS
{
    /// <summary>
    /// Monster that activated the skill. Activate and DeActivate both test it against the group and
    /// leader rule, and target monsters are chosen relative to it.
    /// </summary>
    private PlayerMonsterInstance _caster;
    private SkillCondition[] _skillCondition;
    private readonly PlayerMonsterGetType _type;
    private readonly int[] _args;

    /// <summary>
    /// Monsters whose mAimPower is scaled by the multiplier. Set fills this array from _type and
    /// _args relative to the caster.
    /// </summary>
    protected PlayerMonsterInstance[] availablePlayerMonsterInstance;
    protected PlayerMonsterInstance[] oriAvailablePlayerMonsterInstance;

    /// <summary>
    /// Set by EatComboFunc whenever a combo is eaten. EndErase reads it to let Puzzle.detect run,
    /// then clears it.
    /// </summary>
    private bool _gemEatenBeforeDrop = false;

    /// <summary>
    /// When true, ActualActivate asks the player to pick on the board instead of erasing at once.
    /// </summary>
    private bool _optionalErase = false;
    /// <summary>
    /// When true, an erased gem raises the multiplier only once the running count for that pass
    /// reaches _minNumOfErase.
    /// </summary>
    private bool _isNeedMinEraseForPercentage;

    /// <summary>
    /// Elements to erase. The single-element constructor wraps _eraseElement in a one-item array.
    /// </summary>
    private int[] _eraseElements;

    /// <summary>
    /// Each numeric setting below keeps its value in an OBDEZA param object and is read and written
    /// only through that object's Value property.
    /// </summary>
    private OBDEZA.MIntParam _e_eraseElement = new OBDEZA.MIntParam();

    private int _eraseElement
    {
        get { return _e_eraseElement.Value; }
        set { _e_eraseElement.Value = value; }
    }

    /// <summary>
    /// Amount added to _actualPercent for each erase that counts.
    /// </summary>
    private OBDEZA.MFloatParam _e_eachErasePercentage = new OBDEZA.MFloatParam(1);
    private float _percentagePerErase
    {
        get { return _e_eachErasePercentage.Value; }
        set { _e_eachErasePercentage.Value = value; }
    }

    /// <summary>
    /// Upper bound that _actualPercent is clamped to.
    /// </summary>
    private OBDEZA.MFloatParam _e_maxPercentage = new OBDEZA.MFloatParam(1);
    private float _maxPercentage
    {
        get { return _e_maxPercentage.Value; }
        set { _e_maxPercentage.Value = value; }
    }

    /// <summary>
    /// Number of erase passes done in the current chain. It is reset when a player round starts.
    /// </summary>
    private OBDEZA.MIntParam _e_currentEraseTime = new OBDEZA.MIntParam();
    private int _currentEraseTime
    {
        get { return _e_currentEraseTime.Value; }
        set { _e_currentEraseTime.Value = value; }
    }

    private OBDEZA.MIntParam _e_minNumOfErase = new OBDEZA.MIntParam();
    private int _minNumOfErase
    {
        get { return _e_minNumOfErase.Value; }
        set { _e_minNumOfErase.Value = value; }
    }

    /// <summary>
    /// Cap on erase passes per round. A value of -1 means there is no cap.
    /// </summary>
    private OBDEZA.MIntParam _e_maxOfEraseTime = new OBDEZA.MIntParam();
    private int _maxOfEraseTime
    {
        get { return _e_maxOfEraseTime.Value; }
        set { _e_maxOfEraseTime.Value = value; }
    }

    /// <summary>
    /// Damage multiplier built up by erasing. At exactly 1, PerformPlayerAttackFunc leaves attack
    /// power unchanged.
    /// </summary>
    private OBDEZA.MFloatParam _e_actualPercent = new OBDEZA.MFloatParam(1);
    private float _actualPercent
    {
        get { return _e_actualPercent.Value; }
        set { _e_actualPercent.Value = value; }
    }

    /// <summary>
    /// Seconds the optional-erase selection stays open before EndErase runs. Both constructors set
    /// it to 2.
    /// </summary>
    private OBDEZA.MFloatParam _e_chooseRowTime = new OBDEZA.MFloatParam(0);
    private float _chooseRowTime
    {
        get { return _e_chooseRowTime.Value; }
        set { _e_chooseRowTime.Value = value; }
    }

    private List<PlayerMonsterInstance> playerMonsterInstances = new List<PlayerMonsterInstance>();

    /// <summary>
    /// Stores the settings, sets Puzzle.hasEraseGemAfterDropGemStopPS, assigns the group id and
    /// loads effects. Both constructors build the same state, except for how the elements are
    /// given.
    /// </summary>
    public EraseGemAfterDropGemStopPS(PlayerMonsterGetType type, int[] args, int eraseElement, float percentagePerErase, float maxPercentage, int maxOfEraseTime = 1, SkillCondition[] skillCondition = null, bool isRecover = false, bool doNothing = false, int eraseType = 0, bool optionalErase = false, bool isNeedMinEraseForPercentage = false, int minNumOfErase = 0)
    {
        Puzzle.hasEraseGemAfterDropGemStopPS = true;
        _optionalErase = optionalErase;
        _type = type;
        _args = args;
        _percentagePerErase = percentagePerErase;
        _maxPercentage = maxPercentage;
        _maxOfEraseTime = maxOfEraseTime;
        _skillCondition = skillCondition;
        _isRecover = isRecover;
        _doNothing = doNothing;
        _eraseType = eraseType;

        groupId = PassiveSkill2.GroupId.EraseGemAfterDropGemStopPS;
        LoadEffect();
        _chooseRowTime = 2;
        _isNeedMinEraseForPercentage = isNeedMinEraseForPercentage;
        _minNumOfErase = minNumOfErase;

        _eraseElement = eraseElement;
        // _eraseElement must be assigned before this line, because the array is built from its
        // getter.
        _eraseElements = new int[] { _eraseElement };
    }

    /// <summary>
    /// 多属性消除 完全扫描消除  等力消除
    /// </summary>
    public EraseGemAfterDropGemStopPS(PlayerMonsterGetType type, int[] args, int[] eraseElements, float percentagePerErase, float maxPercentage, int maxOfEraseTime = 1, SkillCondition[] skillCondition = null, bool isRecover = false, bool doNothing = false, int eraseType = 0, bool optionalErase = false, bool isNeedMinEraseForPercentage = false, int minNumOfErase = 0)
    {
        Puzzle.hasEraseGemAfterDropGemStopPS = true;
        _optionalErase = optionalErase;
        _type = type;
        _args = args;
        _eraseElements = eraseElements;
        _percentagePerErase = percentagePerErase;
        _maxPercentage = maxPercentage;
        _maxOfEraseTime = maxOfEraseTime;
        _skillCondition = skillCondition;
        _isRecover = isRecover;
        _doNothing = doNothing;
        _eraseType = eraseType;

        groupId = PassiveSkill2.GroupId.EraseGemAfterDropGemStopPS;
        LoadEffect();
        _chooseRowTime = 2;
        _isNeedMinEraseForPercentage = isNeedMinEraseForPercentage;
        _minNumOfErase = minNumOfErase;
    }

    /// <summary>
    /// Set and SetOri run the same target query. Activate calls both, so the two arrays start with
    /// the same monsters.
    /// </summary>
    protected void Set(PlayerMonsterInstance playerMonsterInstance)
    {
        availablePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType(_type, _args, playerMonsterInstance, GetPlayersOption.None);
    }

    protected void SetOri(PlayerMonsterInstance playerMonsterInstance)
    {
        oriAvailablePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType(_type, _args, playerMonsterInstance, GetPlayersOption.None);
    }

    /// <summary>
    /// Reports whether any erasable gem exists right now. A gem qualifies if it sits at a generated
    /// index, has _eraseElement or the extra erase element, and is not marked cannotBeErased.
    /// </summary>
    public bool CheckCanUse()
    {
        // A recovery variant is unusable at full HP.
        if (_isRecover && PlayerData.mCurrentHP == PlayerData.mMaxHP)
            return false;

        if (_eraseType > 0)
            GenEraseGemIndice();
        // Only indices 0 to 29 are scanned here, and only against the single _eraseElement, not
        // every entry of _eraseElements.
        for (int i = 0; i < 30; i++)
        {
            if ((_eraseGemIndice.Contains(i) || Puzzle.protectedInstance.puzzleGems[i].element == _eraseElement || Puzzle.protectedInstance.puzzleGems[i].element == Puzzle.eraseGemAfterDropGemStopPSExtraEraseElement)
                && Puzzle.protectedInstance.puzzleGems[i].cannotBeErased.isFalse)
            {
                return true;
            }
        }
        return false;
    }


    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        _caster = playerMonster;
        // Setup runs only when isHaveSameGroupId(_caster, this) is false or the caster is the
        // leader. DeActivate uses the same test, so subscribing and unsubscribing stay paired.
        if (!isHaveSameGroupId(_caster,this) || _caster == Labyrinth.playerLeader)
        {
            Set(_caster);
            SetOri(_caster);

            // Each activation starts with no erase passes and a neutral multiplier of 1.
            _currentEraseTime = 0;
            _actualPercent = 1;

            // Raised here and again at each player round start; EndErase lowers it.
            Puzzle.preventEndWholeRound = true;

            if (_skillCondition != null)
            {
                for (int i = 0; i < _skillCondition.Length; i++)
                {
                    if (_skillCondition[i] != null)
                        _skillCondition[i].Activate(_caster);
                }
            }

            // PreventEndWholeRoundFunc drives ActualActivate. EatComboFunc,
            // StartProcessPlayerRoundFunc and EndWholeRoundFunc keep the per-round state.
            SkillInstance.preventEndWholeRoundEvent += PreventEndWholeRoundFunc;
            SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
            SkillInstance.startProcessPlayerRoundEvent += StartProcessPlayerRoundFunc;
            SkillInstance.eatComboEvent += EatComboFunc;
            // A do-nothing or recovery variant never scales attack power, so the attack handler is
            // not subscribed for it.
            if (!_doNothing && !_isRecover)
                SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
            // Erase type 6 also listens before new gems fall and before the attack, and it starts
            // counting eaten combos from zero.
            if (_eraseType == 6)
            {
                SkillInstance.eventCalledBeforeNewGemMoveDown += EventCalledBeforeNewGemMoveDown;
                SkillInstance.beforePerformPlayerAttackEvent += BeforeAttackCheckFunc;
                beforEndWholeRound = false;
                _isFirstDetect = true;
                _eraseMaxNum = 0;
            }
        }
    }
    /// <summary>
    /// Closes the first-detection window for type 6. After this, combos eaten once new gems start
    /// falling no longer add to _eraseMaxNum.
    /// </summary>
    private void EventCalledBeforeNewGemMoveDown()
    {
        if (_eraseType == 6)
        {
            _isFirstDetect = false;
        }
    }
    /// <summary>
    /// Records that a combo was eaten. For type 6, it also adds one erase slot per combo event
    /// while the first-detection window is open. The ref parameters are left unchanged.
    /// </summary>
    private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        _gemEatenBeforeDrop = true;
        if (_eraseType == 6 && _isFirstDetect)
            _eraseMaxNum += 1;
    }

    /// <summary>
    /// Undoes Activate under the same group and leader test and lowers preventEndWholeRound.
    /// </summary>
    public override void DeActivate(PlayerMonsterInstance playerMonster)
    {
        if (!isHaveSameGroupId(_caster,this) || _caster == Labyrinth.playerLeader)
        {
            Puzzle.preventEndWholeRound = false;
            SkillInstance.preventEndWholeRoundEvent -= PreventEndWholeRoundFunc;
            SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
            SkillInstance.eatComboEvent -= EatComboFunc;
            SkillInstance.startProcessPlayerRoundEvent -= StartProcessPlayerRoundFunc;
            SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
            SkillInstance.beforePerformPlayerAttackEvent -= BeforeAttackCheckFunc;    
        }
    }

    /// <summary>
    /// Multiplies each target's mAimPower by the multiplier and shows the number jump. Targets at
    /// or below 0.1 are skipped. Example: mAimPower 2 with _actualPercent 1.3 becomes 2.6.
    /// </summary>
    private void PerformPlayerAttackFunc()
    {
        if (_actualPercent != 1)
        {
            for (int i = 0; i < availablePlayerMonsterInstance.Length; i++)
            {
                if (availablePlayerMonsterInstance[i].mData.mAimPower > 0.1f)
                {
                    availablePlayerMonsterInstance[i].mData.mAimPower = availablePlayerMonsterInstance[i].mData.mAimPower * _actualPercent;
                    availablePlayerMonsterInstance[i].JumpDigital();
                }
            }
        }
    }

    /// <summary>
    /// For type 6, runs the erase just before the attack with beforEndWholeRound set, so
    /// ActualActivate does not bail out and EndErase ends the round. It then reopens the
    /// combo-count window with a count of zero.
    /// </summary>
    private void BeforeAttackCheckFunc()
    {
        if (_eraseType == 6)
        {
            beforEndWholeRound = true;
            ActualActivate();
            _isFirstDetect = true;
            _eraseMaxNum = 0;
        }
    }

    private void EndWholeRoundFunc()
    {
        //在转头下头的时候会结算 用来取消
        if (Puzzle.protectedData.haveMoved)
        {
            // Runs only when the board was moved, so a settle without a move keeps the count and
            // multiplier built up so far.
            _currentEraseTime = 0;
            _actualPercent = 1;
        }
    }

    private void StartProcessPlayerRoundFunc()
    {
        //转珠之前不会结束转珠回合
        Puzzle.preventEndWholeRound = true;

        // Each player round starts with a fresh erase count and no gem erased yet. The multiplier
        // is not reset here.
        _currentEraseTime = 0;
        _hasEraseGemThisTurn = false;
    }

    private void PreventEndWholeRoundFunc()
    {
        // Every prevent-end event starts one erase pass.
        ActualActivate();
    }

    /// <summary>
    /// True once any gem has been erased this turn, and EndErase reads it. With no cap (-1), it is
    /// cleared at the start of each pass.
    /// </summary>
    bool _hasEraseGemThisTurn = false;

    /// <summary>
    /// Type 6 only: true while the pass was started from BeforeAttackCheckFunc.
    /// </summary>
    bool beforEndWholeRound = false;
    /// <summary>
    /// Type 6 only: true from Activate or the pre-attack check until new gems begin falling.
    /// </summary>
    bool _isFirstDetect = false;
    /// <summary>
    /// Type 6 only: number of combo events counted while the window was open. It is the most gems
    /// one pass may erase.
    /// </summary>
    int _eraseMaxNum = 0;
    /// <summary>
    /// Runs one erase pass, with checks in this order. Type 6 outside the pre-attack call ends at
    /// once. Any pending selection timer is stopped. Any invalid skill condition ends the pass, and
    /// so does reaching the pass cap. Otherwise gems are erased, or the player is asked to choose.
    /// Success schedules StartMoveGemDown; failure calls EndErase.
    /// </summary>
    public void ActualActivate()
    {
        if (_eraseType == 6)
        {
            if (!beforEndWholeRound)
            {
                EndErase();
                return;
            }
        }

        // Type 5 regenerates its target indices on every pass, not only in CheckCanUse.
        if (_eraseType == 5) GenEraseGemIndice();

        // Stops a selection timer left over from an earlier optional pass, so it cannot end this
        // one.
        if (endEraseCoroutine != null)
        {
            CoroutineControl.instance.StopCoroutine(endEraseCoroutine);
            endEraseCoroutine = null;
        }


        if (_skillCondition != null)
        {
            for (int i = 0; i < _skillCondition.Length; i++)
            {
                if (_skillCondition[i] != null)
                {
                    if (!_skillCondition[i].IsValid())
                    {
                        EndErase();
                        return;
                    }
                }
            }
        }

        // Example: with a cap of 2, passes run while _currentEraseTime is 0 or 1, and at 2 the
        // chain ends. A cap of -1 never ends the chain here.
        if (_maxOfEraseTime != -1 && _currentEraseTime >= _maxOfEraseTime)
        {
            EndErase();
            return;
        }
        else if (_maxOfEraseTime == -1)
        {
            _hasEraseGemThisTurn = false;
        }


        if (!_optionalErase)
        {
            bool detected = false;
            int count = 0;

            List<int> tempEraseGemIndice = new List<int>();
            // Type 6 erases only generated indices, trimmed to _eraseMaxNum. Example: 10 indices
            // with _eraseMaxNum 4 keeps the first 4. A count of 0 removes them all, so nothing is
            // detected and EndErase runs.
            if (_eraseType == 6)
            {
                //如果是完全扫描 则需要重新判断
                GenEraseGemIndice();

                //移除不需要的行 列
                if (_eraseGemIndice.Count > _eraseMaxNum)
                {
                    _eraseGemIndice.RemoveRange(_eraseMaxNum, _eraseGemIndice.Count - _eraseMaxNum);
                }
                for (int i = 0; i < _eraseGemIndice.Count; i++)
                {
                    if (tempEraseGemIndice.Count >= _eraseMaxNum)
                        break;
                    if ((Puzzle.protectedInstance.puzzleGems[_eraseGemIndice[i]].cannotBeErased.isFalse))
                    {
                        // Before a weakened gem is erased, its WeakenGemStatus is removed and any
                        // HurtByRecoveryStatus is deactivated without dealing its hurt.
                        if (Puzzle.protectedInstance.puzzleGems[_eraseGemIndice[i]].HaveStatus<WeakenGemStatus>())
                        {//魔法消除 会对被减少回复量的珠子进行消除宝珠消除
                            PuzzleGem gem = Puzzle.protectedInstance.puzzleGems[_eraseGemIndice[i]];
                            if(gem.gemStatus!=null)
                                for (int j = 0; j < gem.gemStatus.Count; j++)
                                {
                                    if (gem.gemStatus[j] is WeakenGemStatus)
                                    {
                                        ((WeakenGemStatus)gem.gemStatus[j]).SafeRemove();
                                    }
                                    else if (gem.gemStatus[j] is HurtByRecoveryStatus)
                                    {
                                        ((HurtByRecoveryStatus)gem.gemStatus[j]).DeactiveateWithoutHurt();
                                    }
                                }
                        }
                        // The kept indices are the ones StartMoveGemDown refills for type 6.
                        tempEraseGemIndice.Add(_eraseGemIndice[i]);
                        count++;
                        _hasEraseGemThisTurn = true;
                        detected = true;



                        // Destroys the gem through its coroutine and spawns the element's effect
                        // slightly in front of it, removed after 0.5 seconds.
                        CoroutineControl.instance.StartCoroutine(DestoryPuzzle(_eraseGemIndice[i]));
                        Object.Destroy(Object.Instantiate(puzzleEffect[Puzzle.protectedInstance.puzzleGems[_eraseGemIndice[i]].element], Puzzle.protectedInstance.puzzleGems[_eraseGemIndice[i]].myT.position + new Vector3(0, 0, -1), Quaternion.identity), 0.5f);

                        //消除指定属性数量 增幅
                        if (_isNeedMinEraseForPercentage && count >= _minNumOfErase || !_isNeedMinEraseForPercentage)
                        {
                            // The multiplier grows with each counting gem and is then clamped.
                            // Example: with a step of 0.1 and a cap of 1.5, three gems starting
                            // from 1 give 1.3. With the minimum rule and _minNumOfErase 3, only
                            // the third gem adds, giving 1.1.
                            _actualPercent = _actualPercent + _percentagePerErase;
                            if (_actualPercent > _maxPercentage)
                            {
                                _actualPercent = _maxPercentage;
                            }
                        }
                    }
                }
                // _eraseGemIndice is replaced by the kept list, so later steps see only the erased
                // positions.
                _eraseGemIndice.Clear();
                _eraseGemIndice = tempEraseGemIndice;
            }
            else
                for (int i = 0; i < Puzzle.protectedInstance.puzzleGems.Length; i++)
                {
                    //消除所需属性
                    foreach (var erase in _eraseElements)
                    {
                        // The index and extra-element parts of this test do not depend on erase,
                        // so such gems match on the first element. The break after erasing makes
                        // each slot erased and counted once.
                        if ((_eraseGemIndice.Contains(i) || Puzzle.protectedInstance.puzzleGems[i].element == erase || Puzzle.protectedInstance.puzzleGems[i].element == Puzzle.eraseGemAfterDropGemStopPSExtraEraseElement)
                            && Puzzle.protectedInstance.puzzleGems[i].cannotBeErased.isFalse)
                        {
                            if (Puzzle.protectedInstance.puzzleGems[i].HaveStatus<WeakenGemStatus>())
                            {//魔法消除 会对被减少回复量的珠子进行消除宝珠消除
                                PuzzleGem gem = Puzzle.protectedInstance.puzzleGems[i];
                                if (gem.gemStatus != null)
                                    for (int j = 0; j < gem.gemStatus.Count; j++)
                                    {
                                        if (gem.gemStatus[j] is WeakenGemStatus)
                                        {
                                            ((WeakenGemStatus)gem.gemStatus[j]).SafeRemove();
                                        }
                                        else if (gem.gemStatus[j] is HurtByRecoveryStatus)
                                        {
                                            ((HurtByRecoveryStatus)gem.gemStatus[j]).DeactiveateWithoutHurt();
                                        }
                                    }
                            }

                            count++;
                            _hasEraseGemThisTurn = true;
                            detected = true;

                            CoroutineControl.instance.StartCoroutine(DestoryPuzzle(i));
                            Object.Destroy(Object.Instantiate(puzzleEffect[Puzzle.protectedInstance.puzzleGems[i].element], Puzzle.protectedInstance.puzzleGems[i].myT.position + new Vector3(0, 0, -1), Quaternion.identity), 0.5f);

                            //消除指定属性数量 增幅
                            if (_isNeedMinEraseForPercentage && count >= _minNumOfErase || !_isNeedMinEraseForPercentage)
                            {
                                _actualPercent = _actualPercent + _percentagePerErase;
                                if (_actualPercent > _maxPercentage)
                                {
                                    _actualPercent = _maxPercentage;
                                }
                            }
                            // Leaves the element loop once this slot has been erased.
                            break;
                        }
                    }
                }
            // If at least one gem is gone, the board is refilled after a delay and the pass is
            // counted. If nothing was found, the chain ends.
            if (detected)
            {
                ActiveSkillControl.instance.StartCoroutine(StartMoveGemDown());
                _currentEraseTime = _currentEraseTime + 1;
            }
            else
            {
                EndErase();
            }
        }
        else
        {
            // Optional mode shows the selection UI with SelectBoard as its callback. It also
            // starts a timer that calls EndErase after _chooseRowTime if no choice is made.
            GamePlaySelectWholeBoardXShape_UI.instance.Show(new bool[]{true}, SelectBoard);
            endEraseCoroutine = CoroutineControl.instance.StartCoroutine(EndEraseCoroutineFunc(_chooseRowTime));
        }
    }

    private Coroutine endEraseCoroutine = null;
    /// <summary>
    /// Timer for optional mode. SelectBoard and ActualActivate stop it through endEraseCoroutine.
    /// </summary>
    private IEnumerator EndEraseCoroutineFunc(float time)
    {
        yield return new WaitForSeconds(time);
        EndErase();
    }

    /// <summary>
    /// Selection callback. It stops the timer, hides the UI, and erases gems with the same element
    /// and index test as the non-type-6 path.
    /// </summary>
    public void SelectBoard(int val)
    {
        if (endEraseCoroutine != null)
        {
            CoroutineControl.instance.StopCoroutine(endEraseCoroutine);
            endEraseCoroutine = null;
        }

        GamePlaySelectWholeBoardXShape_UI.instance.Disable();

        bool detected = false;
        int count = 0;

        for (int i = 0; i < Puzzle.protectedInstance.puzzleGems.Length; i++)
        {
            foreach (var erase in _eraseElements)
            {
                if ((_eraseGemIndice.Contains(i) || Puzzle.protectedInstance.puzzleGems[i].element == erase || Puzzle.protectedInstance.puzzleGems[i].element == Puzzle.eraseGemAfterDropGemStopPSExtraEraseElement)
                    && Puzzle.protectedInstance.puzzleGems[i].cannotBeErased.isFalse)
                {
                    if (Puzzle.protectedInstance.puzzleGems[i].HaveStatus<WeakenGemStatus>())
                    {
                        //魔法消除 会对被减少回复量的珠子进行消除宝珠消除
                        PuzzleGem gem = Puzzle.protectedInstance.puzzleGems[i];
                        if (gem.gemStatus != null)
                        {
                            for (int j = 0; j < gem.gemStatus.Count; j++)
                            {
                                if (gem.gemStatus[j] is WeakenGemStatus)
                                {
                                    ((WeakenGemStatus)gem.gemStatus[j]).SafeRemove();
                                }
                                else if (gem.gemStatus[j] is HurtByRecoveryStatus)
                                {
                                    ((HurtByRecoveryStatus)gem.gemStatus[j]).DeactiveateWithoutHurt();
                                }
                            }
                        }
                    }

                    count++;
                    detected = true;
                    _hasEraseGemThisTurn = true;
                    CoroutineControl.instance.StartCoroutine(DestoryPuzzle(i));

                    Object.Destroy(Object.Instantiate(puzzleEffect[Puzzle.protectedInstance.puzzleGems[i].element], Puzzle.protectedInstance.puzzleGems[i].myT.position + new Vector3(0, 0, -1), Quaternion.identity), 0.5f);

                    //消除指定属性数量 增幅
                    if (_isNeedMinEraseForPercentage && count >= _minNumOfErase || !_isNeedMinEraseForPercentage)
                    {
                        _actualPercent = _actualPercent + _percentagePerErase;
                    }
                    // This clamp runs for every erased gem, whether or not that gem added to the
                    // multiplier.
                    if (_actualPercent > _maxPercentage)
                    {
                        _actualPercent = _maxPercentage;
                    }
                    break;
                }
            }
        }
        if (detected)
        {
            ActiveSkillControl.instance.StartCoroutine(StartMoveGemDown());
            _currentEraseTime = _currentEraseTime + 1;
        }
        else
        {
            EndErase();
        }
    }

    /// <summary>
    /// Ends the chain. It hides the selection UI in optional mode and lowers preventEndWholeRound.
    /// </summary>
    public void EndErase()
    {
        if (_optionalErase)
        {
            GamePlaySelectWholeBoardXShape_UI.instance.Disable();
        }

        Puzzle.preventEndWholeRound = false;

        // A type 6 pre-attack pass raises preventEndWholeRound again and ends the round directly.
        // Otherwise, Puzzle.detect runs unless god finger was used and gems were erased this turn
        // with no combo eaten.
        if (_eraseType == 6 && beforEndWholeRound)
        {
            Puzzle.preventEndWholeRound = true;
            beforEndWholeRound = false;
            Puzzle.endWholeRound();
        }
        else if (!Puzzle.haveUsedGodFinger || !_hasEraseGemThisTurn || _gemEatenBeforeDrop)
        {
            // Consumes the combo flag so it affects only one EndErase.
            _gemEatenBeforeDrop = false;
            Debug.LogError("EndErase");
            Puzzle.detect();
        }
    }

    /// <summary>
    /// After 0.5 seconds, hits every battle-zone enemy for attack times damagePercent in the
    /// monster's element. It starts death for enemies marked waitingToDie, then refills the board.
    /// </summary>
    private IEnumerator StartAttack(float damagePercent, PlayerMonsterInstance playerMonster)
    {
        yield return new WaitForSeconds(0.5f);
        for (int m = 0; m < Labyrinth.BattleZoneEnemy.Count; m++)
        {
            Labyrinth.DoSingleAttackPredit(Labyrinth.BattleZoneEnemy[m].Hurt(playerMonster.mData.mAttack * damagePercent, playerMonster.mData.mElement, playerMonster, true, SkillInstance.lab.GetEffect2(playerMonster.mData.mElement)), Labyrinth.BattleZoneEnemy[m]);
            if (Labyrinth.BattleZoneEnemy[m].waitingToDie)
            {
                CoroutineControl.instance.StartCoroutine(Labyrinth.BattleZoneEnemy[m].Die(1));
            }
        }
        ActiveSkillControl.instance.StartCoroutine(StartMoveGemDown());
    }

    /// <summary>
    /// After 0.5 seconds, resets each erased slot: level 1, a new appearance, renderer turned back
    /// on, and a pass through Labyrinth.AmendDropGem. It then drops gems and fires the
    /// end-change-element event.
    /// </summary>
    public override IEnumerator StartMoveGemDown()
    {
        yield return new WaitForSeconds(0.5f);
        for (int l = 0; l < Puzzle.protectedInstance.puzzleGems.Length; l++)
        {
            foreach (var erase in _eraseElements)
            {
                // Type 6 refills only the kept indices, and always with element 3.
                if (_eraseType == 6)
                {
                    if (_eraseGemIndice.Contains(l) && Puzzle.protectedInstance.puzzleGems[l].cannotBeErased.isFalse)
                    {
                        int random = Random.Range(0, 8);
                        Puzzle.protectedInstance.puzzleGems[l].element = 3;
                        Puzzle.protectedInstance.puzzleGems[l].gemLv = 1;
                        Puzzle.protectedInstance.puzzleGems[l].UpdateAppearance(8);
                        Puzzle.protectedInstance.puzzleGems[l].myR.enabled = true;
                        SetPuzzleGemChildrenActive(Puzzle.protectedInstance.puzzleGems[l]);
                        Labyrinth.AmendDropGem(Puzzle.protectedInstance.puzzleGems[l]);
                    }
                }
                else
                {
                    // Other types refill any slot the erase test still matches, with an element
                    // picked from CanOnlyHaveThisElementWithFloorChecking.
                    if ((_eraseGemIndice.Contains(l) || Puzzle.protectedInstance.puzzleGems[l].element == erase || Puzzle.protectedInstance.puzzleGems[l].element == Puzzle.eraseGemAfterDropGemStopPSExtraEraseElement)
                        && Puzzle.protectedInstance.puzzleGems[l].cannotBeErased.isFalse)
                    {
                        int random = Random.Range(0, 8);
                        Puzzle.protectedInstance.puzzleGems[l].element =
                            Puzzle.protectedData.CanOnlyHaveThisElementWithFloorChecking[RandLib.Range
                                (0, Puzzle.protectedData.CanOnlyHaveThisElementWithFloorChecking.Length, random)];
                        Puzzle.protectedInstance.puzzleGems[l].gemLv = 1;
                        Puzzle.protectedInstance.puzzleGems[l].UpdateAppearance(8);
                        Puzzle.protectedInstance.puzzleGems[l].myR.enabled = true;
                        SetPuzzleGemChildrenActive(Puzzle.protectedInstance.puzzleGems[l]);
                        Labyrinth.AmendDropGem(Puzzle.protectedInstance.puzzleGems[l]);
                    }
                }
            }
        }

        // For type 6 the moved flag is cleared here, so EndWholeRoundFunc does not reset the
        // multiplier on the next settle unless the flag is set again.
        if (_eraseType == 6)
        {
            Puzzle.protectedData.haveMoved = false;
        }

        Puzzle.MoveGemDown();
        SkillInstance.EndChangeElementEvent((Puzzle.Element)8);
    }
}
