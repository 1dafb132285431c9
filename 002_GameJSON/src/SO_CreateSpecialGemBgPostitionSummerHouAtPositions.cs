/*
 * Marks a set of board cells with particle effects and tracks which marked cells get eaten. Cells
 * come from the constructor (mode 0) or from RandomPosition (mode 1). DelayActivate builds one
 * effect per cell, keyed by cell index in _effects, then saves the game. EatComboFunc reacts to
 * eaten gems: mode 0 recolors cells eaten before the first new gem moves down and recolors the eye
 * once all of them are eaten, while mode 1 counts each newly eaten cell for GetGemEaten.
 * EndWholeRoundFunc resets state after each round with a move, and a merge or integration event
 * tears everything down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using OBDEZA;

public class SO_CreateSpecialGemBgPostitionSummerHouAtPositions : SkillOutcome {

    int[] _positions;

    List<int> _atePositions;
    GameObject _effectPrefab;
    GameObject _effectEyePrefab;

    List<GameObject> effectGO;

    Dictionary<int, ParticleSystem> _effects;


    readonly MBoolParam _e_isDuringFirstDetect = new MBoolParam(false);

    bool _isDuringFirstDetect { get { return _e_isDuringFirstDetect.Value; } set { _e_isDuringFirstDetect.Value = value; } }

    Color _uneatenColor = new Color();
    int gemEaten;

    int _activateTime;
    int _positionNum;

    List<int> gemEatenPosition;

    /// <summary>
    /// Fixed-cell form, always mode 0, so the eye effect and the first-act recoloring apply.
    /// </summary>
    public SO_CreateSpecialGemBgPostitionSummerHouAtPositions(int[] positions)
    {
        _positions = positions;
        _activateTime = 0;
        _positionNum = -1;
    }

    /// <summary>
    /// Random-cell form; _positions stays null until RandomPosition or Load fills it.
    /// </summary>
    public SO_CreateSpecialGemBgPostitionSummerHouAtPositions(int activateTime, int positionNum)
    {
        _activateTime = activateTime;
        _positionNum = positionNum;

        _positions = null;
    }

    protected override void _Activate() {
        gemEaten = 0;
        _isDuringFirstDetect = true;

        //effect
        _atePositions = new List<int>();
        switch (_activateTime) {
            //at enemy's first act
            case 0:
                // In mode 0 the recoloring window stays open until FirstGemMoveDownFunc closes it,
                // and effects build after the default 1-second delay.
                SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
                SkillInstance.eatComboEvent += EatComboFunc;
                SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
                CoroutineControl.instance.StartCoroutine(DelayActivate());
                break;
            //at every enemy's act
            case 1:
                SkillInstance.eatComboEvent += EatComboFunc;
                SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
                gemEatenPosition = new List<int>();
                // While a save is being restored, the cells and effects come from Load instead.
                if (RestoreGameplay.isRestoring == false) {
                    RandomPosition();
                    CoroutineControl.instance.StartCoroutine(DelayActivate());
                }
                break;
        }


        // In both modes a monster starting a merge or integration ends the outcome through
        // SemiDeActivate.
        SkillInstance.monsterStartMergeOrIntegrationEvent += SemiDeActivate;
    }

    void RandomPosition() {
        // Lists every cell index from 0 to 29 of the 6-wide, five-row board. The result of
        // RandLib.Shuffle, called with _positionNum and a random value from 0 to 7, becomes the
        // marked cells.
        _positions = new int[30];
        for (int i = 0; i < _positions.Length; i++) {
            _positions[i] = i;
        }
        _positions = RandLib.Shuffle(_positions, _positions.Length, _positionNum, UnityEngine.Random.Range(0, 8));
    }

    void EndWholeRoundFunc() {
        // State resets only after rounds in which the player moved; the eaten count and the
        // first-detect window both start over.
        if (Puzzle.protectedData.haveMoved) {
            gemEaten = 0;
            _isDuringFirstDetect = true;

            //set white
            switch (_activateTime) {
                //at enemy's first act
                case 0:
                    // Mode 0 keeps its cells and turns every effect, the eye under key -1
                    // included, back to white.
                    foreach (var e in _effects) {
                        e.Value.startColor = Color.white;
                    }
                    _atePositions = new List<int>();
                    break;
                //at every enemy's act
                case 1:
                    // Mode 1 destroys the old marks, rolls new cells and rebuilds them after 0.1
                    // seconds.
                    if (effectGO != null) {
                        for (int i = 0, imax = effectGO.Count; i < imax; ++i) {
                            if (effectGO[i] != null) {
                                GameObject.Destroy(effectGO[i]);
                            }
                        }

                        effectGO.Clear();
                        _effects.Clear();

                        effectGO = new List<GameObject>();
                    }

                    RandomPosition();

                    CoroutineControl.instance.StartCoroutine(DelayActivate( 0.1f));
                    gemEatenPosition = new List<int>();
                    break;

            }
        }
    }

    IEnumerator DelayActivate(float waitTime = 1f) {
        // Buttons stay disabled through the wait and are enabled again only after the effects are
        // built and saved.
        GUILibObject.DisableGUIButton();
        yield return new WaitForSeconds(waitTime);

        // Without board positions there is nowhere to place effects, so the coroutine stops.
        if (PuzzleGem.positions == null) {
            yield break;
        }

        // Destroys marks from an earlier build, so calls from round end or Load do not stack
        // effects.
        if (effectGO != null) {
            for (int i = 0, imax = effectGO.Count; i < imax; ++i) {
                if (effectGO[i] != null) {
                    GameObject.Destroy(effectGO[i]);
                }
            }

            effectGO.Clear();

            effectGO = new List<GameObject>();
        }


        _effects = new Dictionary<int, ParticleSystem>();
        effectGO = new List<GameObject>();


        _effectPrefab = Resources.Load<GameObject>("SpecialGemBgPostitionSummerHou/SpecialGemBgPostitionSummerHou");

        if (_activateTime == 0) {
            // Mode 0 puts a fresh material instance on the loaded prefab's renderer. It then
            // places the eye at the middle entry of _positions (index Length/2, so five cells use
            // _positions[2]), stored under key -1, which no cell index uses.
            Material mucus_Mat = new Material(Resources.Load<Material>("SpecialGemBgPostitionSummerHou/SpecialGemBgPostitionSummerHouMat"));
            _effectPrefab.GetComponent<Renderer>().material = mucus_Mat;

            Material eyeMat = new Material(Resources.Load<Material>("SpecialGemBgPostitionSummerHou/SpecialGemBgPostitionSummerHouEyeMat"));
            _effectEyePrefab = Resources.Load<GameObject>("SpecialGemBgPostitionSummerHou/SpecialGemBgPostitionSummerHouEye");
            _effectEyePrefab.GetComponent<Renderer>().material = eyeMat;

            GameObject effectNewEye = UnityEngine.GameObject.Instantiate(_effectEyePrefab, PuzzleGem.positions[_positions[_positions.Length / 2]] + new Vector3(0, 0, 1), Quaternion.identity) as GameObject;

            effectGO.Add(effectNewEye);
            _effects.Add(-1, effectNewEye.GetComponent<ParticleSystem>());
            effectNewEye.transform.parent = RestoreGameplay.gameObjectDestoryEachGameT;
        }
        else if (_activateTime == 1) {
            Material mucus_Mat = new Material(Resources.Load<Material>("SpecialGemBgPostitionSummerHou/SpecialGemBgPostitionRobo_MarkMat"));
            _effectPrefab.GetComponent<Renderer>().material = mucus_Mat;
        }

        for (int i = 0; i < _positions.Length; ++i) {
            // Each mark sits at its cell's board position, pushed one unit along z, and is keyed
            // by cell index so EatComboFunc can find it.
            GameObject effectNew = UnityEngine.GameObject.Instantiate(_effectPrefab, PuzzleGem.positions[_positions[i]] + new Vector3(0, 0, 1), Quaternion.identity) as GameObject;

            effectGO.Add(effectNew);
            _effects.Add(_positions[i], effectNew.GetComponent<ParticleSystem>());
            // Parenting to the per-game container ties the mark to the current game's objects.
            effectNew.transform.parent = RestoreGameplay.gameObjectDestoryEachGameT;

        }


        // Saving here records the cells just built, so a restore can rebuild them through Load.
        RestoreGameplay.SaveGame(false);
        GUILibObject.EnableGUIButton();
    }

    void SemiDeActivate() {
        _DeActivate();
    }

    protected override void _DeActivate() {
        // All four handlers are removed whatever the mode; removing a handler that was never added
        // does nothing for C# events.
        SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.monsterStartMergeOrIntegrationEvent -= SemiDeActivate;

        if (effectGO != null) {
            for (int i = 0, imax = effectGO.Count; i < imax; ++i) {
                if (effectGO[i] != null) {
                    GameObject.Destroy(effectGO[i]);
                }
            }

            effectGO.Clear();
            _effects.Clear();
        }


        effectGO = new List<GameObject>();
    }

    void FirstGemMoveDownFunc() {
        // Closes mode 0's recoloring window once the first new gem starts moving down.
        _isDuringFirstDetect = false;
    }

    void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude) {
        if (_isDuringFirstDetect && _activateTime == 0) {
            for (int i = 0; i < numEaten; ++i) {
                // Converts a gem to a cell index on the 6-wide grid: row 4, column 2 gives 26.
                // With more than 6 vertical lines the index drops by 18 (three rows), so the same
                // gem maps to 8.
                int posIndex = eatenGem[i].detectedRowIndex * 6 + eatenGem[i].colIndex;
                if (Puzzle.vertLineCount > 6) posIndex -= 6 * 3;

                if (Extensions.Contains(_positions, posIndex)) {
                    if (_effects.ContainsKey(posIndex)) {
                        _effects[posIndex].startColor = new ColorInt(84, 84, 0, 255).color;
                        // Each cell counts once, so eating it again does not bring the all-eaten
                        // check closer.
                        if (!_atePositions.Contains(posIndex)) {
                            _atePositions.Add(posIndex);
                        }

                        // When every marked cell has been eaten, the eye under key -1 turns
                        // semi-transparent yellow.
                        if (_atePositions.Count == _positions.Length) {
                            _effects[-1].startColor = new ColorInt(255, 255, 0, 180).color;
                        }
                    }
                }
            }
        }
        switch (_activateTime) {
            //at enemy's first act
            case 0:
                break;
            //at every enemy's act
            case 1:
                for (int i = 0; i < numEaten; i++) {
                    int posIndex = eatenGem[i].detectedRowIndex * 6 + eatenGem[i].colIndex;
                    if (Puzzle.vertLineCount > 6) posIndex -= 6 * 3;
                    if (Extensions.Contains(_positions, posIndex)) {
                        // Each cell counts once per round, because gemEatenPosition is reset at
                        // round end.
                        if (_effects.ContainsKey(posIndex) && !gemEatenPosition.Contains(posIndex)) {
                            gemEatenPosition.Add(posIndex);
                            gemEaten++;

                            // An eaten mark switches to the erase material, which shows it has
                            // been cleared.
                            Material mucus_Mat = new Material(Resources.Load<Material>("SpecialGemBgPostitionSummerHou/SpecialGemBgPostitionRobo_EraseMat"));
                            _effects[posIndex].GetComponent<Renderer>().material = mucus_Mat;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Only mode 1 increments this, so in mode 0 it stays 0; it returns to 0 after each round with
    /// a move.
    /// </summary>
    public int GetGemEaten() {
        return gemEaten;
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter) {
        
        // Layout: count followed by that many cell indexes. When there are no cells a count of
        // zero is written, and Load then rolls the cells anew.
        if (saveArray == null) return;

        saveArray[saveArrayCounter++] = _positions != null ? _positions.Length : 0;
        if (_positions != null && _positions.Length > 0) {
            for (int i = 0; i < _positions.Length; ++i) {
                saveArray[saveArrayCounter++] = _positions[i];
            }
        }  
    }


    public override void Load(int[] saveArray, ref int saveArrayCounter) {
        if (saveArray == null) return;
        _positions = new int[saveArray[saveArrayCounter++]];
        if (_positions.Length == 0) {
            RandomPosition();
        }
        else {
            for (int i = 0; i < _positions.Length; ++i) {
                _positions[i] = saveArray[saveArrayCounter++];
            }
        }

        // Effects are rebuilt from the loaded or rolled cells after the usual 1-second delay.
        CoroutineControl.instance.StartCoroutine(DelayActivate());
    }
}
