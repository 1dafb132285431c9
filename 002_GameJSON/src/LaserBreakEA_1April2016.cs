/*
 * Sweeps lasers across the gem board while the player drags a gem, and punishes the player when
 * the held gem is in an active laser's line. Init sets the firing order (columns 0, 2, 4, 1, 3, 5,
 * then rows 0, 2, 4) and subscribes to gem-move, round-end, finger-up and per-frame events. Once a
 * drag starts, LaserUpdate spawns the next laser in the cycle every 0.5 s and marks its column or
 * row active. PendingDestoryLaser clears that mark 0.4 s later and flags the object for
 * DestoryLaser to fade out. MoveGemFunc compares the held gem with the active line. It runs from
 * the move event and every frame through CheckLaserCollisionGem. On a hit it can damage the
 * player, stop the move and end the turn, and it plays a hit effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class LaserBreakEA_1April2016 : NewEnemyAttribute
{
    /// <summary>
    /// Fraction of the player's maximum HP; Hurt passes its negated product with mMaxHP to
    /// MinusPlayerHP, e.g. 0.1 and 5000 give -500. Zero turns damage off.
    /// </summary>
    readonly float _damageHPPercent;
    int numOfRandomCol;
    /// <summary>
    /// Slots indexed by column (six) and row (five) number, each holding the laser object currently
    /// shown for that line.
    /// </summary>
    GameObject[] laserColumn = new GameObject[6];
    GameObject[] laserRow = new GameObject[5];
    /// <summary>
    /// Loaded once, when the attribute object is constructed.
    /// </summary>
    GameObject laserHitEffect = Resources.Load("LaserBreak_EA/LaserHitEffect") as GameObject;
    Material[] laserColumn_Mat = new Material[6];
    Material[] laserRow_Mat = new Material[5];
    Vector3[] lowerYPos;
    /// <summary>
    /// Spawn position per line; column lasers store theirs by column index and row lasers by row
    /// index.
    /// </summary>
    Vector3[] topGemPos = new Vector3[6];
    /// <summary>
    /// A laser spawns every 0.5 s and its line is deactivated 0.4 s after spawning, which leaves a
    /// gap of roughly 0.1 s with no active line.
    /// </summary>
    float destroyLaserInterval = 0.4f;
    float changeLaserInterval = 0.5f;
    bool _stopMove = false;
    GameObject laser;
    Material laser_Mat;
    int _lastRound = 0;
    bool inited = false;
    int activateRow;
    int activateColumn;
    /// <summary>
    /// Position in the nine-laser cycle; -1 makes the first increment select index 0.
    /// </summary>
    int activateIndex;
    SkillOutcome _skillOutcome;
    List<int> laserColumnSequence = new List<int>();
    List<int> laserRowSequence = new List<int>();
    float lastChangeLaserTime;
    bool startShoot;
    int totalLaser;
    /// <summary>
    /// Last gem position reported by MoveGemFunc, or -1 when none. CheckLaserCollisionGem rechecks
    /// it each frame, so a laser that appears over a gem held still still hits it.
    /// </summary>
    int currentGemXIndex;
    int currentGemYIndex;
    /// <summary>
    /// A 1 in a slot tells DestoryLaser to fade and destroy that slot's laser.
    /// </summary>
    int[] columnRequireDestroy = new int[6];
    int[] rowRequireDestroy = new int[5];
    public LaserBreakEA_1April2016(bool stopMove = false, float damageHPPercent = 0f, SkillOutcome skillOutcome = null)
    {
        _damageHPPercent = damageHPPercent;
        _stopMove = stopMove;
        _skillOutcome = skillOutcome;
    }
    protected override void _Activate()
    {
        _enemyInstance.DisplayBossIcon(IconIndex.ICON209);
        Init();
    }

    void InitVariable()
    {
        // -1 means no active line, no laser shown yet and no gem tracked.
        activateRow = -1;
        activateColumn = -1;
        lastChangeLaserTime = -1;
        activateIndex = -1;
        currentGemXIndex = -1;
        currentGemYIndex = -1;
        startShoot = false;
    }
    void Init()
    {
        InitVariable();
        // Clearing first keeps repeated calls from appending a second copy of the order.
        laserColumnSequence.Clear();
        laserRowSequence.Clear();
        laserColumnSequence.Add(0);
        laserColumnSequence.Add(2);
        laserColumnSequence.Add(4);
        laserColumnSequence.Add(1);
        laserColumnSequence.Add(3);
        laserColumnSequence.Add(5);
        laserRowSequence.Add(0);
        laserRowSequence.Add(2);
        laserRowSequence.Add(4);
        // Six columns plus three rows gives nine lasers per cycle.
        totalLaser = laserColumnSequence.Count + laserRowSequence.Count;
        topGemPos = new Vector3[6];
        SkillInstance.startMoveGemEvent += StartMoveGemEvent;
        // Removing before adding keeps MoveGemFunc subscribed once even if Init runs again.
        SkillInstance.movingGemEvent -= MoveGemFunc;
        SkillInstance.movingGemEvent += MoveGemFunc;
        UpdateControl.myEvent += LaserUpdate;
        SkillInstance.endWholeRoundEvent += EndWholeRoundEvent;
        UpdateControl.myEvent += DestoryLaser;
        UpdateControl.myEvent += CheckLaserCollisionGem;
        SkillInstance.actualFingerUpEvent += ActualFingerUpEvent;
    }

    void StartMoveGemEvent()
    {
        // Resetting lastChangeLaserTime to -1 lets the first laser of a drag appear on the next
        // update.
        startShoot = true;
        activateRow = -1;
        activateColumn = -1;
        lastChangeLaserTime = -1;
    }
    protected override void _DeActivate()
    {
        SkillInstance.startMoveGemEvent -= StartMoveGemEvent;
        SkillInstance.movingGemEvent -= MoveGemFunc;
        UpdateControl.myEvent -= LaserUpdate;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundEvent;
        UpdateControl.myEvent -= DestoryLaser;
        UpdateControl.myEvent -= CheckLaserCollisionGem;
        SkillInstance.actualFingerUpEvent -= ActualFingerUpEvent;
    }


    void MoveGemFunc(int xIndex, int yIndex, ref bool instantStop)
    {
        // StopMove disables the time bar, so after a stop this and every later check does nothing.
        if (!Puzzle.timeBar.enabled)
        {
            return;
        }
        currentGemXIndex = xIndex;
        currentGemYIndex = yIndex;
        // When Puzzle.vertLineCount exceeds 5, rows are offset by 3, so activateRow 2 matches
        // yIndex 5. LaserUpdate places row lasers with the same offset. A hit repeats on each call
        // while the gem stays in the line, including every frame through CheckLaserCollisionGem.
        if (activateColumn == xIndex || (activateRow != -1 && activateRow + (Puzzle.vertLineCount > 5 ? 3 : 0) == yIndex))
        {
            if (_damageHPPercent != 0)
            {
                Hurt(ref instantStop);
            }

            if (_stopMove)
            {
                StopMove(ref instantStop);
                if (_skillOutcome != null)
                {
                    // After the outcome is activated, the round-end handler deactivates it. The
                    // disabled time bar keeps this from running twice in a stop.
                    _skillOutcome.Activate(null, null);
                    SkillInstance.endWholeRoundEvent += EndWholeRoundForSkillOutcome;
                }
            }
            
            // The board is six gems wide, so x 2, y 3 gives index 20.
            Vector3 instantiatePos = Puzzle.instance.puzzleGems[yIndex * 6 + xIndex].myT.position;
            // The hit effect is destroyed one second after it is created.
            Object.Destroy(Object.Instantiate(laserHitEffect, instantiatePos, Quaternion.Euler(315, 180, 180)), 1);
            AudioController.sfx.Play(Sound1.instance.middleAttackEffect[2]);
        }
    }

    void Hurt(ref bool instantStop)
    {
        Labyrinth.instance.MinusPlayerHP(-_damageHPPercent * PlayerData.mMaxHP);
        if (PlayerData.mCurrentHP <= 0)
        {
            // With no HP left, the time bar is set to -1 and damage displays are ended before the
            // move is stopped.
            Puzzle.timeBar.timeLeft = -1f;
            Labyrinth.playerDamageDisplayHandler.EndAllDamage();
        }
        if (PlayerData.mCurrentHP <= 0)
        {
            StopMove(ref instantStop);
        }
    }

    void ActualFingerUpEvent(int posIndex)
    {
        startShoot = false;
    }

    void StopMove(ref bool instantStop)
    {
        // Sets the caller's stop flag, stops the laser cycle and disables the time bar.
        instantStop = true;
        startShoot = false;
        Puzzle.timeBar.enabled = false;
        // The player round is ended from a coroutine after the end of the frame.
        CoroutineControl.instance.StartCoroutine(EndTime());
    }

    IEnumerator EndTime()
    {
        yield return new WaitForEndOfFrame();
        Puzzle.instance.endPlayerRoundFromTimeBar(null);
    }

    void EndWholeRoundEvent()
    {
        InitVariable();
    }

    void CheckLaserCollisionGem()
    {
        // Runs only after MoveGemFunc has recorded a gem position during this round.
        if (currentGemXIndex != -1 && currentGemYIndex != -1)
        {
            // This per-frame path has no caller to receive the stop flag; a stop still takes
            // effect through the disabled time bar.
            bool a = false;
            MoveGemFunc(currentGemXIndex, currentGemYIndex, ref a);
        }
    }

    void LaserUpdate()
    {
        if (startShoot && Time.time - lastChangeLaserTime > changeLaserInterval)
        {
            int extraP = Puzzle.vertLineCount > 5 ? 3 : 0;
            lastChangeLaserTime = Time.time;
            activateIndex++;
            // The index wraps around after the last laser: after index 8, the next step is 9 % 9 =
            // 0.
            if (activateIndex >= totalLaser)
            {
                activateIndex %= totalLaser;
            }
            // Indices 0 to 5 pick columns from laserColumnSequence, and 6 to 8 pick rows at
            // activateIndex - 6.
            if (activateIndex < 6)
            {
                activateColumn = laserColumnSequence[activateIndex];
                activateRow = -1;
            }
            else if (activateIndex < totalLaser)
            {
                activateColumn = -1;
                activateRow = laserRowSequence[activateIndex - 6];
            }

            if (activateColumn != -1)
            {
                // The laser starts at the top gem of the column (shifted by extraP rows), raised
                // by half the board width plus 0.03 and moved -0.3 on z.
                topGemPos[activateColumn] = PuzzleGem.positions[activateColumn + (extraP * 6)] + new Vector3(0, Puzzle.puzzleWorldWidth / 2 + 0.03f, -0.3f);
                laserColumn[activateColumn] = Object.Instantiate(Resources.Load("LaserBreak_EA/Laser_V"), topGemPos[activateColumn], Quaternion.identity) as GameObject;
                // Each laser gets its own material copy, shared by all its child renderers, so
                // fading one laser leaves the others unchanged.
                laserColumn_Mat[activateColumn] = new Material(laserColumn[activateColumn].GetComponent<Renderer>().material);
                laserColumn_Mat[activateColumn].color = new Color(0.6f, 0.6f, 0.6f, 0.6f);
                foreach (Renderer a in laserColumn[activateColumn].GetComponentsInChildren<Renderer>())
                {
                    a.material = laserColumn_Mat[activateColumn];
                }
                laserColumn[activateColumn].transform.parent = Labyrinth.newHPBarT;
                CoroutineControl.instance.StartCoroutine(PendingDestoryLaser(-1, activateColumn));
            }
            else if (activateRow != -1)
            {
                // The laser starts at the row's leftmost gem, moved left by half the board width,
                // and is rotated 90 degrees about z so it lies horizontal.
                topGemPos[activateRow] = PuzzleGem.positions[(activateRow + extraP) * 6] + new Vector3(-Puzzle.puzzleWorldWidth / 2, 0, -0.3f);
                laserRow[activateRow] = Object.Instantiate(Resources.Load("LaserBreak_EA/Laser_H"), topGemPos[activateRow], Quaternion.Euler(new Vector3(0, 0, 90))) as GameObject;
                laserRow_Mat[activateRow] = new Material(laserRow[activateRow].GetComponent<Renderer>().material);
                laserRow_Mat[activateRow].color = new Color(0.6f, 0.6f, 0.6f, 0.6f);
                foreach (Renderer a in laserRow[activateRow].GetComponentsInChildren<Renderer>())
                {
                    a.material = laserRow_Mat[activateRow];
                }
                laserRow[activateRow].transform.parent = RestoreGameplay.gameObjectDestoryEachGameT;
                CoroutineControl.instance.StartCoroutine(PendingDestoryLaser(activateRow, -1));
            }
        }
    }

    IEnumerator PendingDestoryLaser(int rowIndex, int columnIndex)
    {
        yield return new WaitForSeconds(destroyLaserInterval);
        // Both active marks are cleared, whichever line this coroutine spawned.
        activateColumn = -1;
        activateRow = -1;
        if (columnIndex != -1)
        {
            columnRequireDestroy[columnIndex] = 1;
        }
        if (rowIndex != -1)
        {
            rowRequireDestroy[rowIndex] = 1;
        }
    }

    void DestoryLaser()
    {
        for (int i = 0; i < laserColumn.Length; i++)
        {
            if (laserColumn[i] != null && laserColumn_Mat[i] != null && columnRequireDestroy[i] == 1)
            {
                // The tint alpha drops by 1.5 per second, so an alpha of 0.6 fades out in about
                // 0.4 s. Red, green and blue come from the material's main colour.
                float newAlpha = laserColumn_Mat[i].GetColor("_TintColor").a - Time.deltaTime * 1.5f;
                laserColumn_Mat[i].SetColor("_TintColor", new Color(laserColumn_Mat[i].color.r, laserColumn_Mat[i].color.g, laserColumn_Mat[i].color.b, newAlpha));
                if (newAlpha <= 0f)
                {
                    // The object and its material copy are destroyed, and the slot and flag are
                    // cleared for the next cycle.
                    Object.Destroy(laserColumn[i]);
                    Object.Destroy(laserColumn_Mat[i]);
                    laserColumn[i] = null;
                    laserColumn_Mat[i] = null;
                    columnRequireDestroy[i] = 0;
                }
            }
        }
        for (int i = 0; i < laserRow.Length; i++)
        {
            if (laserRow[i] != null && laserRow_Mat[i] != null && rowRequireDestroy[i] == 1)
            {
                float newAlpha = laserRow_Mat[i].GetColor("_TintColor").a - Time.deltaTime * 1.5f;
                laserRow_Mat[i].SetColor("_TintColor", new Color(laserRow_Mat[i].color.r, laserRow_Mat[i].color.g, laserRow_Mat[i].color.b, newAlpha));
                if (newAlpha <= 0f)
                {
                    Object.Destroy(laserRow[i]);
                    Object.Destroy(laserRow_Mat[i]);
                    laserRow[i] = null;
                    laserRow_Mat[i] = null;
                    rowRequireDestroy[i] = 0;
                }
            }
        }
    }
    /// <summary>
    /// Deactivates the outcome at the end of the round and unsubscribes itself, so it runs once for
    /// each activation.
    /// </summary>
    void EndWholeRoundForSkillOutcome()
    {
        if (_skillOutcome != null)
        {
            _skillOutcome.DeActivate();
        }
        SkillInstance.endWholeRoundEvent -= EndWholeRoundForSkillOutcome;
    }
}
