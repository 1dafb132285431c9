/*
 * Marks cells of the puzzle board with fire or mucus effect objects, which hurt the player or end
 * their move when a dragged gem enters a marked cell. _Activate picks the starting cells according
 * to _activateTime, subscribes to SkillInstance events and loads the prefab; ActualActivate then
 * spawns one effect object per cell. Marked cells spread to free neighbours through
 * PerformEnemyAttackFunc, on each enemy attack in mode 0 or on each hit this enemy deals in mode
 * 1. GameOverFunc removes the effects while keeping the ori* snapshots, and RetrySuccessFunc
 * restores from those snapshots after a game over. Save and Load write and read the four index
 * lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class FixedPosEffect_EA_1April2016 : NewEnemyAttribute
{

	/// <summary>
	/// When true, the mucus prefab is used and every entry into a marked cell ends the move;
	/// otherwise the fire prefab is used and the move ends only when the damage kills the player.
	/// </summary>
	readonly bool  _isInstantStop;
	/// <summary>
	/// Set by GameOverFunc so that the next puzzleAppearedEvent rebuilds the cells from the
	/// snapshots.
	/// </summary>
	bool gameOvered;
    UnityEngine.GameObject _fireEffectPrefab;
    /// <summary>
    /// Keeps ActualActivate to a single spawn pass; GameOverFunc resets it so that a retry can
    /// spawn again.
    /// </summary>
    bool inited;
    /// <summary>
    /// The tuning values live in these param objects and are read and written only through the
    /// properties in the params region.
    /// </summary>
    OBDEZA.MIntParam _e_num = new OBDEZA.MIntParam();
    OBDEZA.MIntParam _e_numContagious = new OBDEZA.MIntParam();
    OBDEZA.MFloatParam _e_damageHPPercent = new OBDEZA.MFloatParam();
    OBDEZA.MIntParam _e_maxNum = new OBDEZA.MIntParam();
    OBDEZA.MIntParam _e_activateTime = new OBDEZA.MIntParam();

    /// <summary>
    /// Marked cells of the base five-row board as x + y * 6 (0 to 29), without the extra-row
    /// offset.
    /// </summary>
    List<int> index = new List<int>();
    /// <summary>
    /// Snapshot of index that is used to reseed spreading and to restore cells after a retry.
    /// </summary>
    List<int> oriIndex = new List<int>();
    /// <summary>
    /// Marked cells of the three extra rows (0 to 17), used only by modes 7 and 8.
    /// </summary>
    List<int> indexExtra3Line = new List<int>();
    List<int> oriIndexExtra3Line = new List<int>();
    /// <summary>
    /// effectGO and effectGOPos are parallel lists: entry j is the spawned object and the cell it
    /// sits on.
    /// </summary>
    public List<GameObject> effectGO = new List<GameObject>();
    public List<GameObject> effectGOExtra3Line = new List<GameObject>();
    public List<int> effectGOPos = new List<int>();
    public List<int> effectGOExtra3LinePos = new List<int>();

    GameObject effectPrefab2, effectGO2;
    AudioClip audioClip;
    #region params
    int _num{get{return _e_num.Value;}set{_e_num.Value = value;}}
    int _numContagious{get{return _e_numContagious.Value;}set{_e_numContagious.Value = value;}}
    float _damageHPPercent{get{return _e_damageHPPercent.Value;}set{_e_damageHPPercent.Value = value;}}
    int _maxNum{get{return _e_maxNum.Value;}set{_e_maxNum.Value = value;}}
    int _activateTime{get{return _e_activateTime.Value;}set{_e_activateTime.Value = value;}}
	#endregion

    /// <summary>
    /// maxNum 0 means spreading has no cap; activateTime selects the mode that the switches in
    /// _Activate act on.
    /// </summary>
    public FixedPosEffect_EA_1April2016(int num, int numContagious, float damageHPPercent, bool isInstantStop = false, int activateTime = 0, int maxNum = 0)
    {
        _num = num;
        _numContagious = numContagious;
        _damageHPPercent = damageHPPercent;
        _isInstantStop = isInstantStop;
        _maxNum = maxNum;
        _activateTime = activateTime;
    }

    protected override void _Activate()
	{
        // These are the interior cells of the 6x5 grid, columns 1 to 4 of rows 1 to 3 (7 is
        // x=1,y=1 and 22 is x=4,y=3).
        int[] cellIndices = new int[]{7,8,9,10,13,14,15,16,19,20,21,22};
        int[] indexExtra3LineArr = new int[]{0,1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,16,17};
        // A zero starting count falls back to the spread count, so the number of random starting
        // cells equals the number spread per attack.
        if (_num == 0)
        {
            _num = _numContagious;
        }
        // Draws _num distinct interior cells; only modes 0 and 1 keep them, because the next
        // switch empties index for every other mode.
        int[] randomIndex = RandLib.Shuffle(cellIndices, cellIndices.Length, _num);
        for (int i = 0; i < _num ; ++i)
        {
            index.Add(randomIndex[i]);
        }

        SkillInstance.movingGemEvent += MovingGemFunc;
        switch (_activateTime)
        {
            case 0:
                {
                    oriIndex = new List<int>(index.ToArray());
                }
                break;
            case 1:
                {
                    oriIndex = new List<int>(index.ToArray());
                }
                break;
            default:
                {
                    index.Clear();
                }   break;
        }
        // Chooses the trigger for spreading (modes 0 and 1) or replaces the random cells with a
        // fixed or board-derived layout (modes 2 to 8).
        switch (_activateTime)
        {
            case 0:
                {
                    SkillInstance.performEnemyAttackEvent += PerformEnemyAttackFunc;
                }break;
            case 1:
                {
                    SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
                }break;
            case 2:
            case 3:
                {
                    if (RestoreGameplay.useNewEnemy)
                    {
                        // With eight vertical lines the base board starts 18 cells later, so the
                        // scan shifts past the three extra rows.
                        bool decrease = Puzzle.vertLineCount == 8;
                        for (int i = 0; i < 30 ; ++i)
                        {
                            int instantIndex = i;
                            if (decrease)
                                instantIndex += 18;
                            PuzzleGem instantGem = Puzzle.protectedInstance.puzzleGems[instantIndex];
                            if (instantGem.HaveStatus<FreezeGemStatus>())
                            {
                                // Stores the base index i rather than the shifted one, so that
                                // MovingGemFunc and GetOffSet can apply the offset later.
                                index.Add(i);
                                instantGem.RemoveStatus<FreezeGemStatus>();
                            }
                        }
                        // Mode 2 plays the slash effect and its sound only when at least one
                        // frozen gem was turned into a marked cell.
                        if (_activateTime == 2)
                        {

                            if(index.Count > 0)
                            {
                                effectPrefab2 = Resources.Load("Enemy_Slash/Slash_Water") as GameObject;
                                if (effectPrefab2 != null)
                                {
                                    effectGO2 = Object.Instantiate(effectPrefab2) as GameObject;
                                    if (effectGO2 != null)
                                    {
                                        SlashAttack slash = effectGO2.GetComponent<SlashAttack>();
                                        if (slash != null)
                                        {
                                            slash.SetIsAbsolutePos(true);
                                            slash.SetAbsolutePos(new Vector3(2f,-4.3f,-16f));
                                            // Slows the game to half speed for one
                                            // CoroutineControl.wait1 while the slash plays.
                                            CoroutineControl.instance.StartCoroutine(InstantChangeTimeScale());
                                            slash.EffectInit();
                                        }
                                    }
                                }
                                audioClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SLash_SE);
                                if (audioClip != null)
                                {
                                    AudioController.sfx.Play(audioClip, true, false);
                                }
                            }
                        } 
                    }
                }
                break;
            case 4:
                {
                    // Top-left to bottom-right diagonal: (0,0), (1,1), (2,2), (3,3), (4,4).
                    cellIndices = new int[] { 0, 7, 14, 21, 28 };
                    for (int i = 0; i < cellIndices.Length; ++i)
                    {
                        index.Add(cellIndices[i]);
                    }
                }
                break;
            case 5:
                {
                    // Top-right to bottom-left diagonal of the first five columns: (4,0), (3,1),
                    // (2,2), (1,3), (0,4).
                    cellIndices = new int[] { 4, 9, 14, 19, 24 };
                    for (int i = 0; i < cellIndices.Length; ++i)
                    {
                        index.Add(cellIndices[i]);
                    }
                }
                break;
            case 6:
                {
                    // An X across the full six-wide grid, for example 5 is (5,0) and 29 is (5,4).
                    cellIndices = new int[] { 0, 5, 7, 10, 14, 15, 19, 22, 24, 29 };
                    for (int i = 0; i < cellIndices.Length; ++i)
                    {
                        index.Add(cellIndices[i]);
                    }
                }
                break;
            case 7:
                {
                    // Marks either the left column (x = 0) or the right column (x = 5) of the base
                    // board, together with the same column in the extra rows; any result other
                    // than 0 picks the right column.
                    int rand = RandLib.Range(0, 2, 1);
                    switch(rand)
                    {
                        case 0:
                            {
                                cellIndices = new int[] { 0, 6, 12, 18, 24 };
                                indexExtra3LineArr = new int[] { 0, 6, 12 };
                            }break;
                        case 1:
                        default:
                            {
                                cellIndices = new int[] { 5, 11, 17, 23, 29 };
                                indexExtra3LineArr = new int[] { 5, 11, 17 };
                            }break;
                    }
                    for (int i = 0; i < cellIndices.Length; ++i)
                    {
                        index.Add(cellIndices[i]);
                    }
                    for (int i = 0; i < indexExtra3LineArr.Length; ++i)
                    {
                        indexExtra3Line.Add(indexExtra3LineArr[i]);
                    }
                    SkillInstance.displayExtraGemEvent += DisplayExtraGemFunc;
                    SkillInstance.hideExtraGemEvent += HideExtraGemFunc;
                }
                break;
            case 8:
                {
                    // Marks every base cell and every extra-row cell.
                    cellIndices = new int[] { 0, 1, 2, 3, 4,
                                        5, 6, 7, 8, 9,
                                        10, 11, 12, 13, 14, 
                                        15, 16, 17, 18, 19,
                                        20, 21, 22, 23, 24,
                                        25, 26, 27, 28, 29
                                        };
                    indexExtra3LineArr = new int[]{ 0, 1, 2, 3, 4, 5,
                                                    6, 7, 8, 9, 10, 11,
                                                    12, 13, 14, 15, 16, 17
                                                };
                    for (int i = 0; i < cellIndices.Length; ++i)
                    {
                        index.Add(cellIndices[i]);
                    }
                    for (int i = 0; i < indexExtra3LineArr.Length; ++i)
                    {
                        indexExtra3Line.Add(indexExtra3LineArr[i]);
                    }
                    SkillInstance.displayExtraGemEvent += DisplayExtraGemFunc;
                    SkillInstance.hideExtraGemEvent += HideExtraGemFunc;
                }
                break;

        }
        // Modes 3 to 7 snapshot the cells placed above so a retry can restore them.
        switch(_activateTime)
        {
            case 3:
            case 4:
            case 5:
            case 6:
                {
                    oriIndex = new List<int>(index.ToArray());
                }break;
            case 7:
                {
                    oriIndex = new List<int>(index.ToArray());
                    oriIndexExtra3Line = new List<int>(indexExtra3Line.ToArray());
                }break;
        }
        switch (_activateTime)
        {
            // Mode 1 has already copied its random cells into oriIndex, so the board starts empty
            // and the first hit reseeds from that snapshot.
            case 1:
                {
                    index.Clear();
                }break;
        }
		SkillInstance.gameOverEvent += GameOverFunc;
		SkillInstance.puzzleAppearedEvent += RetrySuccessFunc;
        // Copies the mucus material so that the grey tint set below goes on the copy rather than
        // on the loaded asset.
        Material oriMat = new Material(Resources.Load("MucusStopMoveGem/MucusMat") as Material);
        // make it unique material so that when entering puzzle it wont be recolored
        if(_isInstantStop)
        {
            _fireEffectPrefab = Resources.Load("MucusStopMoveGem/Mucus") as GameObject;
            // The copy is assigned before it is tinted; because the renderer now holds the same
            // Material object, the color change still shows on the prefab.
            _fireEffectPrefab.GetComponent<Renderer>().material = oriMat;
            oriMat.color = new Color(0.5f, 0.5f,0.5f, 1f);
            _enemyInstance.DisplayBossIcon( IconIndex.ICON195);
        }
        else
        {
            _fireEffectPrefab = Resources.Load("FireStopMoveGem/FireByGemAnimation") as GameObject;
            _enemyInstance.DisplayBossIcon( IconIndex.ICON016);
        }
        // Effects are spawned here only when useNewEnemy is set; otherwise Load spawns them after
        // the lists are read.
        if (RestoreGameplay.useNewEnemy)
        {
            ActualActivate();
        }
	}

    /// <summary>
    /// Unsubscribes every handler that _Activate may have added; removing a handler that was never
    /// added has no effect on a C# event.
    /// </summary>
    protected override void _DeActivate()
    {
        SkillInstance.movingGemEvent -= MovingGemFunc;
        SkillInstance.performEnemyAttackEvent -= PerformEnemyAttackFunc;
        SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
        SkillInstance.gameOverEvent -= GameOverFunc;
        SkillInstance.puzzleAppearedEvent -= RetrySuccessFunc;
        SkillInstance.displayExtraGemEvent -= DisplayExtraGemFunc;
        SkillInstance.hideExtraGemEvent -= HideExtraGemFunc;
        for (int i = 0; i < effectGO.Count;++i )
        {
            GameObject.Destroy(effectGO[i]);
        }
        for (int i = 0; i < effectGOExtra3Line.Count; ++i)
        {
            GameObject.Destroy(effectGOExtra3Line[i]);
        }
        if(effectGO != null)
            effectGO.Clear();
        if(effectGOExtra3Line != null)
            effectGOExtra3Line.Clear();
        if (effectGOPos != null)
            effectGOPos.Clear();
        if (effectGOExtra3LinePos != null)
            effectGOExtra3LinePos.Clear();
        if (index != null)
            index.Clear();
        if (oriIndex != null)
            oriIndex.Clear();
        if (indexExtra3Line != null)
            indexExtra3Line.Clear();
    }

    /// <summary>
    /// Writes a leading total (the four counts plus 4 count slots), then each list as count
    /// followed by items. Example: index {3,9}, oriIndex {3,9}, extra lists empty gives 8, 2,3,9,
    /// 2,3,9, 0, 0, and the 8 entries after the header match the total.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = index.Count + oriIndex.Count + indexExtra3Line.Count + oriIndexExtra3Line.Count + 4;

        saveArray[saveArrayCounter++] = index.Count;
        for (int i = 0; i < index.Count; ++i )
        {
            saveArray[saveArrayCounter++] = index[i];
        }

        saveArray[saveArrayCounter++] = oriIndex.Count;
        for (int i = 0; i < oriIndex.Count; ++i)
        {
            saveArray[saveArrayCounter++] = oriIndex[i];
        }

        saveArray[saveArrayCounter++] = indexExtra3Line.Count;
        for (int i = 0; i < indexExtra3Line.Count; ++i)
        {
            saveArray[saveArrayCounter++] = indexExtra3Line[i];
        }

        saveArray[saveArrayCounter++] = oriIndexExtra3Line.Count;
        for (int i = 0; i < oriIndexExtra3Line.Count; ++i)
        {
            saveArray[saveArrayCounter++] = oriIndexExtra3Line[i];
        }


    }
    /// <summary>
    /// Replaces all four lists and then spawns effects; effect objects already spawned are not
    /// cleared here, and the inited guard keeps ActualActivate from spawning twice.
    /// </summary>
    public override void Load(int[] saveArray)
    {
        index.Clear();
        oriIndex.Clear();
        indexExtra3Line.Clear();
        oriIndexExtra3Line.Clear();
        int i = 0;
        // Position 0 is read as the index count, so the array must begin after the leading total
        // that Save writes.
        int numElements = saveArray[i++];
        for (int j = 0; j < numElements; ++j )
        {
            index.Add(saveArray[i++]);
        }
        numElements = saveArray[i++];
        for (int j = 0; j < numElements; ++j)
        {
            oriIndex.Add(saveArray[i++]);
        }
        numElements = saveArray[i++];
        for (int j = 0; j < numElements; ++j)
        {
            indexExtra3Line.Add(saveArray[i++]);
        }
        numElements = saveArray[i++];
        for (int j = 0; j < numElements; ++j)
        {
            oriIndexExtra3Line.Add(saveArray[i++]);
        }
        ActualActivate();

    }

    /// <summary>
    /// Returns 18 (three extra rows of six) on an eight-line board and 0 otherwise, converting a
    /// base index into a board position.
    /// </summary>
    int GetOffSet()
    {
        int offset = 0;
        if (Puzzle.vertLineCount == 8)
        {
            offset = 18;
        }
        return offset;
    }
    /// <summary>
    /// Spawns one effect per cell in index; extra-row effects appear only through
    /// DisplayExtraGemFunc.
    /// </summary>
    void ActualActivate()
    {
        if (inited)
            return;
        inited = true;
        for (int i = 0; i < index.Count; ++i)
        {
            // The -5 z offset puts the effect in front of the gem at that position.
            effectGO.Add(Object.Instantiate(_fireEffectPrefab, PuzzleGem.positions[index[i] + GetOffSet()] + new Vector3(0, 0, -5), Quaternion.identity));
            effectGOPos.Add(index[i]);
        }
    }

    /// <summary>
    /// Extra-row cells are already board positions 0 to 17, so no offset is added here.
    /// </summary>
    void DisplayExtraGemFunc()
    {
        for (int i = 0; i < indexExtra3Line.Count; ++i)
        {
            effectGOExtra3Line.Add(Object.Instantiate(_fireEffectPrefab, PuzzleGem.positions[indexExtra3Line[i]] + new Vector3(0, 0, -5), Quaternion.identity));
            effectGOExtra3LinePos.Add(indexExtra3Line[i]);
        }
    }

    /// <summary>
    /// Destroys the extra-row objects; their entries stay in effectGOExtra3Line and
    /// effectGOExtra3LinePos.
    /// </summary>
    void HideExtraGemFunc()
    {
        for (int i = 0; i < effectGOExtra3Line.Count; ++i)
        {
            GameObject.Destroy(effectGOExtra3Line[i]);
        }
    }

    /// <summary>
    /// Grows the marked area by up to _numContagious free neighbours, or reseeds from oriIndex when
    /// nothing is marked, and respects the _maxNum cap.
    /// </summary>
    void PerformEnemyAttackFunc()
    {
        List<int> neighbour = new List<int>(30);
        int[] spreadGem;
        // Reseeding adds all of oriIndex, not just _numContagious cells, and happens only while
        // spreading is enabled.
        if (index.Count == 0)
        {
            if(_numContagious > 0)
            {
                spreadGem = oriIndex.ToArray();
            }
            else
            {
                spreadGem = new int[0];
            }
        }
        else
        {
            for (int i = 0; i < index.Count; ++i)
            {
                // The grid is six cells wide, so 14 is x=2, y=2 and its candidates are 15, 13, 20
                // and 8.
                int instantXIndex = index[i] % 6;
                int instantYIndex = index[i] / 6;
                // first, we check if our right neighbour is free, if it is, we add it to the array
                if (instantXIndex != 5)
                {
                    AddIndex(neighbour, instantXIndex + 1, instantYIndex);
                }
                // check left gem
                if ( instantXIndex != 0)
                {
                    AddIndex(neighbour, instantXIndex - 1, instantYIndex);
                }
                // Lower Bot
                if (instantYIndex < 4)
                {
                    AddIndex(neighbour, instantXIndex, instantYIndex + 1);
                }
                // upper bot
                if (instantYIndex > 0)
                {
                    AddIndex(neighbour, instantXIndex, instantYIndex - 1);
                }
            }

            // Randomly picks up to _numContagious of the gathered free neighbours.
            spreadGem = RandLib.Shuffle(neighbour, _numContagious);
        }
        for (int i = 0; i < spreadGem.Length; ++i)
        {
            // The cap counts spawned objects; with _maxNum 5 and 4 objects present, one cell is
            // added and the loop returns.
            if (_maxNum > 0 && effectGO.Count >= _maxNum)
            {
                return;
            }
            index.Add(spreadGem[i]);
            int instantIndex = spreadGem[i];
            effectGO.Add(Object.Instantiate(_fireEffectPrefab, PuzzleGem.positions[instantIndex + GetOffSet()] + new Vector3(0, 0, -5), Quaternion.identity));
            effectGOPos.Add(instantIndex);
        }
        neighbour.Clear();
    }


    /// <summary>
    /// Spreads only when the damage comes from this enemy and is not a test calculation.
    /// </summary>
    void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
    {
        if (_activateTime == 1 && _enemyInstance == enemyInstance && !isTesting)
        {
            PerformEnemyAttackFunc();
        }
    }

    /// <summary>
    /// Converts (x, y) to a cell and adds it only if it is not already marked and not already in
    /// the candidate list, so neighbours shared by two cells count once.
    /// </summary>
    void AddIndex(List<int> list, int xIndex, int yIndex)
    {
        int instantIndex = xIndex + yIndex * 6;
        if (!index.Contains(instantIndex) && !list.Contains(instantIndex))
        {
            list.Add(instantIndex);
        }
    }
    /// <summary>
    /// Converts the gem position to a board index, checks it against the extra rows as is, then
    /// shifts it into base coordinates and checks the base cells.
    /// </summary>
    void MovingGemFunc(int xIndex, int yIndex, ref bool instantStop)
    {
        int instantIndex = xIndex + yIndex * 6;
        if (Puzzle.vertLineCount > 5 && indexExtra3Line.Contains(instantIndex))
        {
            if (_damageHPPercent > 0)
            {
                Hurt(ref instantStop);
            }
            if (_isInstantStop)
            {
                Stop(ref instantStop);
            }
        }
        // On an eight-line board (x=2, y=4) gives 26 - 18 = 8; on a five-line board nothing is
        // subtracted.
        instantIndex -= (Puzzle.vertLineCount - 5) * 6;
        if (index.Contains(instantIndex))
        {
            if (_damageHPPercent > 0)
            {
                Hurt(ref instantStop);
            }
            if (_isInstantStop)
            {
                Stop(ref instantStop);
            }
        }
    }
    /// <summary>
    /// Deals the percentage damage and, if the player is dead, empties the time bar and ends all
    /// damage displays.
    /// </summary>
    void Hurt(ref bool instantStop)
    {
        // The amount is _damageHPPercent times mMaxHP, passed negated; for example 0.1 and 2000
        // give -200.
        Labyrinth.instance.MinusPlayerHP(-_damageHPPercent * PlayerData.mMaxHP, false, false);
        if (PlayerData.mCurrentHP <= 0)
        {
            Puzzle.timeBar.timeLeft = -1f;
            Labyrinth.playerDamageDisplayHandler.EndAllDamage();
        }
        // The instant-stop mode calls Stop after Hurt in MovingGemFunc, so only the other mode
        // needs to stop here on death.
        if (PlayerData.mCurrentHP <= 0 && !_isInstantStop)
        {
            Stop(ref instantStop);
        }
    }
	/// <summary>
	/// Ends the player's round one frame later, after the current move has been processed.
	/// </summary>
	IEnumerator EndTime ()
	{
		yield return new WaitForEndOfFrame ();
        Puzzle.instance.endPlayerRoundFromTimeBar(null);
	}
    /// <summary>
    /// Positions are the stored cell numbers (base indices for pos, extra-row indices for
    /// posExtra3Line); each position removes at most its first matching effect.
    /// </summary>
    public void RemoveEffect(int[] pos, int[] posExtra3Line = null)
    {
        for (int i = 0; i < pos.Length; ++i)
        {
            for (int j = 0; j < effectGOPos.Count; ++j)
            {
                if (pos[i] == effectGOPos[j])
                {
                    index.Remove(effectGOPos[j]);
                    GameObject.Destroy(effectGO[j]);
                    // Removing at the same j from both lists keeps each object paired with its
                    // cell.
                    effectGOPos.RemoveAt(j);
                    effectGO.RemoveAt(j);
                    break;
                }
            }
        }
        if (posExtra3Line != null)
        {
            for (int i = 0; i < posExtra3Line.Length; ++i)
            {
                for (int j = 0; j < effectGOExtra3LinePos.Count; ++j)
                {
                    if (posExtra3Line[i] == effectGOExtra3LinePos[j])
                    {
                        indexExtra3Line.Remove(effectGOExtra3LinePos[j]);
                        GameObject.Destroy(effectGOExtra3Line[j]);
                        effectGOExtra3LinePos.RemoveAt(j);
                        effectGOExtra3Line.RemoveAt(j);
                        break;
                    }
                }
            }
        }
    }
	/// <summary>
	/// Sets the caller's stop flag, and the first time this happens it disables the time bar and
	/// schedules the end of the round.
	/// </summary>
	protected void Stop (ref bool instantStop)
	{
		instantStop = true;
		// Because the time bar is disabled here, two Stop calls in one move, such as from an
		// extra-row cell and a base cell, schedule EndTime only once.
		if (Puzzle.timeBar.enabled)
        {
            Puzzle.timeBar.enabled = false;
            CoroutineControl.instance.StartCoroutine(EndTime());
        }
	}
    /// <summary>
    /// Destroys every effect and clears the live lists but keeps oriIndex and oriIndexExtra3Line,
    /// which RetrySuccessFunc needs to restore the cells.
    /// </summary>
    void GameOverFunc()
    {
        gameOvered = true;
        inited = false;
        for (int i = 0; i < effectGO.Count; ++i)
        {
            GameObject.Destroy(effectGO[i]);
        }
        effectGO.Clear();
        for (int i = 0; i < effectGOExtra3Line.Count; ++i)
        {
            GameObject.Destroy(effectGOExtra3Line[i]);
        }
        effectGOExtra3Line.Clear();
        effectGOPos.Clear();
        effectGOExtra3LinePos.Clear();
        index.Clear();
        indexExtra3Line.Clear();
    }
    /// <summary>
    /// After a game over, modes 0 and 3 to 7 rebuild their cells from the snapshots, while modes 1,
    /// 2 and 8 respawn with the empty lists that GameOverFunc left; the flag is then cleared.
    /// </summary>
    void RetrySuccessFunc()
    {
        if (gameOvered)
        {
            switch (_activateTime)
            {
                case 0:
                    {
                        index = new List<int>(oriIndex.ToArray());
                    }
                    break;
                case 3:
                case 4:
                case 5:
                case 6:
                    {
                        index = new List<int>(oriIndex.ToArray());
                    } break;
                case 7:
                    {
                        index = new List<int>(oriIndex.ToArray());
                        indexExtra3Line = new List<int>(oriIndexExtra3Line.ToArray());
                    } break;
            }
            ActualActivate();
        }
        gameOvered = false;
        // Saves the state on every puzzle appearance, whether or not a game over came before it.
        RestoreGameplay.SaveGame(false);
    }
    /// <summary>
    /// Restores normal speed by setting timeScale back to 1 after the wait, not to any value set
    /// earlier.
    /// </summary>
    IEnumerator InstantChangeTimeScale()
    {
        Time.timeScale = 0.5f;
        yield return CoroutineControl.wait1;
        Time.timeScale = 1;
    }
}
