/*
 * Lets the player pick gem rows to erase once dropped gems settle after a round with combos, and
 * turns the number of erased gems into an aim-power multiplier. Activate blocks the end of the
 * whole round and subscribes handlers. Each eaten combo re-arms the selection. The
 * prevent-end-of-round event shows the row UI and starts a timer. Filling the row limit in
 * SelectRow, or the timer running out, calls ActualActivate. ActualActivate erases the rows,
 * raises _actualPercent per counted gem up to a cap, and refills the rows in StartMoveGemDown.
 * Unless doNothing or isRecover is set, the attack phase scales target aim power.
 */
using OBDEZA;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SelectGemRowToEraseAfterDropGemStopPS : EraseGemBasePS
{
    private PlayerMonsterInstance _caster;
    private SkillCondition[] _skillCondition;
    private Coroutine endEraseCoroutine;

    /// <summary>
    /// Elements whose gems are still erased but do not raise _actualPercent.
    /// </summary>
    private int[] _ignoreElementToCountPercent;
    /// <summary>
    /// Zero-based row indices picked in the current round, with no duplicates; cleared only at the
    /// end of a whole round with a move.
    /// </summary>
    private List<MIntParam> selectedRow = new List<MIntParam>();
    private readonly PlayerMonsterGetType _type;
    private readonly int[] _args;


    protected PlayerMonsterInstance[] availablePlayerMonsterInstance;
    protected PlayerMonsterInstance[] oriAvailablePlayerMonsterInstance;
    private List<PlayerMonsterInstance> playerMonsterInstances = new List<PlayerMonsterInstance>();

    /// <summary>
    /// Setting the static Puzzle.hasEraseGemAfterDropGemStopPS happens at construction, before any
    /// activation or condition check.
    /// </summary>
    public SelectGemRowToEraseAfterDropGemStopPS(PlayerMonsterGetType type, int[] args, float percentagePerErase,
        float maxPercentage, int maxNOfRow = 1, float chooseRowTime = 3f, SkillCondition[] skillCondition = null, 
        bool isRecover = false, bool doNothing = false, int eraseType = 0, 
        int[] ignoreElementToCountPercent = null) {
        Puzzle.hasEraseGemAfterDropGemStopPS = true;

        _type = type;
        _args = args;
        _percentagePerErase = percentagePerErase;
        _maxPercentage = maxPercentage;
        _maxNOfRow = maxNOfRow;
        _chooseRowTime = chooseRowTime;
        _skillCondition = skillCondition;
        _isRecover = isRecover;
        _doNothing = doNothing;
        _eraseType = eraseType;
        this.groupId = GroupId.SelectGemRowToEraseAfterDropGemStopPS;
        LoadEffect();
        _ignoreElementToCountPercent = ignoreElementToCountPercent;
        // A null list becomes an empty array, so the Array.IndexOf in ActualActivate always has an
        // array to search.
        if (_ignoreElementToCountPercent == null) {
            _ignoreElementToCountPercent = new int[0];
        }
    }


    private float _percentagePerErase
    {
        get => _e_percentagePerErase.Value;
        set => _e_percentagePerErase.Value = value;
    }
    private MFloatParam _e_percentagePerErase = new MFloatParam(1f);

    private float _maxPercentage
    {
        get => _e_maxPercentage.Value;
        set => _e_maxPercentage.Value = value;
    }
    private MFloatParam _e_maxPercentage = new MFloatParam(1f);

    private int _currentNOfRow
    {
        get => _e_currentNOfRow.Value;
        set => _e_currentNOfRow.Value = value;
    }
    private MIntParam _e_currentNOfRow = new MIntParam();

    private int _maxNOfRow
    {
        get => _e_maxNOfRow.Value;
        set => _e_maxNOfRow.Value = value;
    }
    private MIntParam _e_maxNOfRow = new MIntParam();

    private int _combo
    {
        get => _e_combo.Value;
        set => _e_combo.Value = value;
    }
    private MIntParam _e_combo = new MIntParam();

    private float _actualPercent
    {
        get => _e_actualPercent.Value;
        set => _e_actualPercent.Value = value;
    }
    private MFloatParam _e_actualPercent = new MFloatParam(1f);

    private bool _hasShownSelectUI
    {
        get => _e_hasShownSelectUI.Value;
        set => _e_hasShownSelectUI.Value = value;
    }
    private MBoolParam _e_hasShownSelectUI = new MBoolParam(false);

    private float _chooseRowTime
    {
        get => _e_chooseRowTime.Value;
        set => _e_chooseRowTime.Value = value;
    }
    private MFloatParam _e_chooseRowTime = new MFloatParam(0f);

    private bool _hasActivate
    {
        get => _e_hasActivate.Value;
        set => _e_hasActivate.Value = value;
    }
    private MBoolParam _e_hasActivate = new MBoolParam(false);


    protected void Set(PlayerMonsterInstance playerMonsterInstance)
    {
        availablePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType(_type, _args, playerMonsterInstance);
    }


    protected void SetOri(PlayerMonsterInstance playerMonsterInstance)
    {
        oriAvailablePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType(_type, _args, playerMonsterInstance);
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        this._caster = playerMonster;
        // If isHaveSameGroupId reports a match, this instance stays inert. DeActivate runs the
        // same test, so subscriptions are added and removed in pairs.
        if (isHaveSameGroupId(this._caster, this)) {
            return;
        }
        Set(this._caster);
        SetOri(this._caster);
        _currentNOfRow = 0;
        _actualPercent = 1f;
        _hasShownSelectUI = false;
        _hasActivate = false;
        _combo = 0;

        if (_skillCondition != null)
        {
            for (int i = 0, _skillConditionLength = _skillCondition.Length; i < _skillConditionLength; i++)
            {
                if(_skillCondition[i] != null)
                    _skillCondition[i].Activate(_caster);
            }
        }

        if (_skillCondition != null)
        {
            for (int i = 0, _skillConditionLength = _skillCondition.Length; i < _skillConditionLength; i++)
            {
                if (_skillCondition[i] != null && !_skillCondition[i].IsValid())
                {
                    return;
                }
            }
        }
        // Reached only after every condition is valid; from here the end of the whole round waits
        // for EndErase.
        Puzzle.preventEndWholeRound = true;
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.preventEndWholeRoundEvent += PreventEndWholeRoundFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;

        // With doNothing or isRecover set, rows are still erased, but aim power is never scaled.
        if (!_doNothing && !_isRecover)
        {
            SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        }
    }

    public override void DeActivate(PlayerMonsterInstance playerMonster) 
    {
        if (isHaveSameGroupId(this._caster, this)) {
            return;
        }
        Puzzle.preventEndWholeRound = false;
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.preventEndWholeRoundEvent -= PreventEndWholeRoundFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;

        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
    }

    private void PerformPlayerAttackFunc()
    {
        // 1 is the neutral value, so scaling happens only after a counted erase. Example: four
        // counted gems at 0.25 each with a cap of 1.5 give 2.0, capped to 1.5, so aim power 1000
        // becomes 1500. Targets at or below 0.1 aim power are skipped.
        if (_actualPercent != 1f)
        {
            for (int i = 0, availablePlayerMonsterInstanceLength = availablePlayerMonsterInstance.Length; i < availablePlayerMonsterInstanceLength; i++)
            {
                if (availablePlayerMonsterInstance[i].mData.mAimPower > 0.1f)
                {
                    availablePlayerMonsterInstance[i].mData.mAimPower = availablePlayerMonsterInstance[i].mData.mAimPower * _actualPercent;
                    availablePlayerMonsterInstance[i].JumpDigital();
                }
            }
        }
    }

    public void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        // Every combo blocks the round end again and clears _hasActivate and _currentNOfRow, so
        // rows can be picked again after the next drop settles.
        _combo++;
        if (_combo > 0)
        {
            Puzzle.preventEndWholeRound = true;
            _hasActivate = false;
            _currentNOfRow = 0;
        }
    }

    private void EndWholeRoundFunc()
    {
        // A full reset happens only after a round in which the player moved; the picked rows and
        // the multiplier carry over otherwise.
        if (Puzzle.protectedData.haveMoved)
        {
            _currentNOfRow = 0;
            _actualPercent = 1f;
            _hasShownSelectUI = false;
            _combo = 0;
            GamePlaySelectRow_UI.instance.Disable();
            this.selectedRow.Clear();
        }
    }

    private void PreventEndWholeRoundFunc()
    {
        // The selection UI is shown at most once per round and only after a combo; any other call
        // releases the round at once through EndErase.
        if (_combo > 0 && !_hasShownSelectUI)
        {
            _hasShownSelectUI = true;

            // All six rows are offered, so the loop below calls ShowRows exactly once with
            // SelectRow as the callback.
            bool[] rowAvailable = new bool[6];
            for (int i = 1; i <= rowAvailable.Length; i++)
            {
                rowAvailable[i - 1] = true;
            }


            foreach (var boolean in rowAvailable)
            {
                if (boolean)
                {
                    GamePlaySelectRow_UI.instance.ShowRows(rowAvailable, SelectRow);
                    break;
                }
            }



            GUILibObject.EnableGUIButton();
            // The handle is kept so ActualActivate can cancel the timer when the row limit is
            // reached before time runs out.
            endEraseCoroutine = CoroutineControl.instance.StartCoroutine(EndEraseCoroutineFunc(_chooseRowTime));
        }
        else
        {
            EndErase();
        }
    }




    IEnumerator ActualActivateCoroutine(float time)
    {
        yield return new WaitForSeconds(time);
        ActualActivate();
    }

    /// <summary>
    /// On timeout, the buttons are disabled. If an erase already ran, the round is released.
    /// Otherwise ActualActivate erases the rows picked so far, or releases the round if none were
    /// picked.
    /// </summary>
    IEnumerator EndEraseCoroutineFunc(float time)
    {
        yield return new WaitForSeconds(time);

        endEraseCoroutine = null;
        GUILibObject.DisableGUIButton();
        if (_hasActivate)
        {
            EndErase();
        }
        else
        {
            ActualActivate();
        }
    }

    /// <summary>
    /// Hides the UI, lets the round end, runs Puzzle.detect again on the board, and marks the skill
    /// done, so later ActualActivate calls return early.
    /// </summary>
    public void EndErase()
    {
        GamePlaySelectRow_UI.instance.Disable();
        Puzzle.preventEndWholeRound = false;
        Puzzle.detect();
        _hasActivate = true;
    }


    public void ActualActivate()
    {
        if (_hasActivate)
        {
            return;
        }
        // With no row picked, nothing is erased and the round is released immediately.
        if (_currentNOfRow == 0 || selectedRow.Count == 0)
        {
            EndErase();
            return;
        }
        if (endEraseCoroutine != null)
        {
            GUILibObject.DisableGUIButton();
            CoroutineControl.instance.StopCoroutine(endEraseCoroutine);
            endEraseCoroutine = null;
        }

        _hasActivate = true;
        GamePlaySelectRow_UI.instance.Disable();


        // A gem's row is pos / 6, shifted down by 3 when the board has more than 5 vertical lines.
        // Example: pos 25 on a 6-line board gives 25 / 6 = 4, minus 3, which is row 1.
        var offset = (Puzzle.vertLineCount > 5 ? 3 : 0);
        bool haveErase = false;
        MIntParam[] selectedRowArray = this.selectedRow.ToArray();
        for (int i = 0; i < Puzzle.protectedInstance.puzzleGems.Length; i++)
        {
            // A gem also qualifies when its element equals
            // Puzzle.eraseGemAfterDropGemStopPSExtraEraseElement, in any row.
            if (MIntParam.IndexOfMIntParam(selectedRowArray, Puzzle.protectedInstance.puzzleGems[i].pos / 6 - offset) != -1 
                || Puzzle.protectedInstance.puzzleGems[i].element == Puzzle.eraseGemAfterDropGemStopPSExtraEraseElement)
            {

                // Gems flagged cannotBeErased are skipped and add nothing to the multiplier.
                if (Puzzle.protectedInstance.puzzleGems[i].cannotBeErased.isFalse)
                {
                    haveErase = true;
                    CoroutineControl.instance.StartCoroutine(DestoryPuzzle(i));
                    // The effect prefab is chosen by the gem's element and destroyed after 0.5
                    // seconds.
                    GameObject.Destroy(GameObject.Instantiate(puzzleEffect[Puzzle.protectedInstance.puzzleGems[i].element], Puzzle.protectedInstance.puzzleGems[i].myT.position + new Vector3(0, 0, -1), Quaternion.identity) as GameObject, 0.5f);

                    if (System.Array.IndexOf(_ignoreElementToCountPercent, Puzzle.protectedInstance.puzzleGems[i].element) == -1)
                    {
                        _actualPercent += _percentagePerErase;
                    }

                    // Clamped after every gem, so the multiplier never exceeds _maxPercentage.
                    if (_actualPercent > _maxPercentage)
                    {
                        _actualPercent = _maxPercentage;
                    }

                }
            }
        }
        // Only an actual erase leads to the refill; otherwise the round is released here.
        if (haveErase)
        {
            ActiveSkillControl.instance.StartCoroutine(StartMoveGemDown());
        }
        else
        {
            EndErase();
        }

    }

    /// <summary>
    /// val arrives one-based from the UI and is stored zero-based. A row already picked is ignored
    /// and not counted. Picks are accepted only below the row limit and after a combo, and the pick
    /// that reaches the limit erases at once.
    /// </summary>
    public void SelectRow(int val)
    {
        if (_currentNOfRow < _maxNOfRow && _combo > 0)
        {
            var tmpVal = val - 1;
            bool doNothing = false;
            for (int i = 0, selectedRowCount = selectedRow.Count; i < selectedRowCount; i++)
            {
                if (selectedRow[i].Value == tmpVal)
                {
                    doNothing = true;
                    break;
                }
            }

            if (!doNothing)
            {
                this.selectedRow.Add(new MIntParam(tmpVal));
                _currentNOfRow++;
                GamePlaySelectRow_UI.instance.PlaySelectedEffect(tmpVal);
                if (_currentNOfRow == _maxNOfRow)
                {
                    ActualActivate();
                }
            }
        }

    }

    /// <summary>
    /// After 0.5 seconds, gems in the picked rows are refilled with new elements and dropped. Gems
    /// erased only for matching the extra element are not refilled here.
    /// </summary>
    public override IEnumerator StartMoveGemDown()
    {
        yield return new WaitForSeconds(0.5f);
        MIntParam[] selectedRowArray = selectedRow.ToArray();
        int offset = (Puzzle.vertLineCount > 5 ? 3 : 0);
        for (int i = 0, protectedInstancePuzzleGemsLength = Puzzle.protectedInstance.puzzleGems.Length; i < protectedInstancePuzzleGemsLength; i++)
        {
            if (MIntParam.IndexOfMIntParam(selectedRowArray, Puzzle.protectedInstance.puzzleGems[i].pos / 6 - offset) != -1
                && Puzzle.protectedInstance.puzzleGems[i].cannotBeErased.isFalse)
            {
                // With int arguments, Random.Range excludes the upper bound, so the seed is 0 to
                // 7.
                int seed = Random.Range(0, 8);
                Puzzle.protectedInstance.puzzleGems[i].element = Puzzle.protectedData.CanOnlyHaveThisElementWithFloorChecking[RandLib.Range(0, Puzzle.protectedData.CanOnlyHaveThisElementWithFloorChecking.Length, seed)];
                // Refilled gems restart at level 1 and are made visible again before the drop.
                Puzzle.protectedInstance.puzzleGems[i].gemLv = 1;
                Puzzle.protectedInstance.puzzleGems[i].UpdateAppearance(8);
                Puzzle.protectedInstance.puzzleGems[i].myR.enabled = true;
                SetPuzzleGemChildrenActive(Puzzle.protectedInstance.puzzleGems[i]);
                Labyrinth.AmendDropGem(Puzzle.protectedInstance.puzzleGems[i]);
            }
        }

        Puzzle.MoveGemDown();

        // Runs after MoveGemDown, so the event fires once every refilled gem has been given its
        // new element.
        SkillInstance.EndChangeElementEvent(8);

    }
}
