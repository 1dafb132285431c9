/*
 * Shows a scrolling laser over one column or row of the puzzle board and reacts when the player
 * drags a gem into a marked line: it can take a share of the player's maximum HP, end the move and
 * fire a skill outcome. _Activate gates everything on an optional condition and either builds the
 * laser at once through Init or leaves that to Load. Init registers MoveGemFunc for gem moves and
 * LaserUpdate for per-frame scrolling. At the end of each whole round RemoveEffect fades the laser
 * out through LaserDestoryUpdate, which in per-round mode calls Init again to rebuild it with the
 * next round's orientation and a newly drawn line. The inited flag keeps Init from building twice
 * until RemoveEffect clears it.
 */
using System.Collections;
using UnityEngine;
using System;

public class LaserBreakEA_V16_1 : NewEnemyAttribute {
    /// <summary>
    /// Indices of the marked columns, or rows when horizontal; only the first entry places the
    /// drawn laser, but MoveGemFunc tests every entry.
    /// </summary>
    private int[] _column; 
    private GameObject laserHitEffect = Resources.Load("LaserBreak_EA/LaserHitEffect") as GameObject;
    private readonly float _damageHPPercent;
    
    private int numOfRandomCol;
    private Vector3[] lowerYPos;
    private Vector3[] topGemPos = new Vector3[6];
    private GameObject extra3LineMucusGroup;
    private GameObject laser;
    private Material laser_Mat;
    private float alpha;
    private bool _isHonrizontal;
    private bool _stopMove;

    /// <summary>
    /// Orientation per ready round, indexed by the enemy's mReadyRound; when set it overrides
    /// _isHonrizontal in Init and turns on the rebuild cycle between rounds.
    /// </summary>
    private bool [] _honrizontalPerRound;
    private int _lastRound;

    private bool inited;
    private SkillOutcome _skillOutcome;
    private bool _initAnyway;

    private SkillCondition _skillConditionTotiggerLaser;
    private bool _conditionCheckEveryTrun;
    
    /// <summary>
    /// With a null column array one entry is drawn at random; otherwise the caller's array is kept
    /// and later changed in place by Load and RemoveEffect.
    /// </summary>
    public LaserBreakEA_V16_1(int[] column, bool[] honrizontalPerRound, bool isHonrizontal = false, bool stopMove = false, float damageHPPercent = 0f, SkillOutcome skillOutcome = null, bool initAnyway = false, SkillCondition skillConditionTotiggerLaser = null, bool conditionCheckEveryTrun = false) {
        if (column == null) {
            numOfRandomCol = 1;
            _column = new int[numOfRandomCol];
            for (int i = 0; i < _column.Length; i++)
                _column[i] = RandLib.Range(0, 6, 1); 
        }
        else
            _column = column;

        _honrizontalPerRound = honrizontalPerRound;
        _damageHPPercent = damageHPPercent;
        _isHonrizontal = isHonrizontal;
        _stopMove = stopMove;
        _skillOutcome = skillOutcome;
        _initAnyway = initAnyway;
        _skillConditionTotiggerLaser = skillConditionTotiggerLaser;
        _conditionCheckEveryTrun = conditionCheckEveryTrun;
    }

    protected override void _Activate() {

        if (_skillConditionTotiggerLaser != null)
            _skillConditionTotiggerLaser.Activate(_enemyInstance);

        // Without per-turn checking, an invalid condition at activation stops setup here; with
        // per-turn checking setup goes on and Init, MoveGemFunc and RemoveEffect re-test the
        // condition.
        if (_skillConditionTotiggerLaser != null && !_skillConditionTotiggerLaser.IsValid() && !_conditionCheckEveryTrun)
            return;

        _enemyInstance.DisplayBossIcon(IconIndex.ICON209);
        // Otherwise Init is left to Load, which runs it after restoring the saved columns.
        if (RestoreGameplay.useNewEnemy || _initAnyway)
            Init();

        // The round-end handler is needed only when the laser can change between rounds or its
        // condition is re-checked.
        if (_honrizontalPerRound != null || _conditionCheckEveryTrun)
            SkillInstance.endWholeRoundEvent += EndWholeRound;
    }

    /// <summary>
    /// Layout is the column count followed by each index, e.g. columns {2} write 1 then 2 and
    /// advance the counter by two.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter) {
        saveArray[saveArrayCounter++] = _column.Length;

        for (int tmpIndex = 0; tmpIndex < _column.Length; tmpIndex++)
            saveArray[saveArrayCounter++] = _column[tmpIndex];
    }

    /// <summary>
    /// Copies into the existing column array, so the number of entries read equals the current
    /// _column length, then builds the laser unless the condition fails.
    /// </summary>
    public override void Load(int[] saveArray) {
        if (saveArray != null) {
            for (int i = 0; i < _column.Length; i++)
                _column[i] = saveArray[i];

            if (_skillConditionTotiggerLaser != null && !_skillConditionTotiggerLaser.IsValid())
                return;
            Init();
        }
    }

    private void Init() {
        if (inited)
            return;

        // Returning here leaves inited false, so a later call can still build the laser once the
        // condition holds.
        if (_conditionCheckEveryTrun && !_skillConditionTotiggerLaser.IsValid())
            return;

        // Set before the round check below, so a ready round past the end of _honrizontalPerRound
        // leaves no laser but still blocks further Init calls until RemoveEffect clears the flag.
        inited = true;

        alpha = 1f;

        if (_honrizontalPerRound != null) {

            if (_honrizontalPerRound.Length < _enemyInstance.mData.mReadyRound + 1)
                return;

            // Records the round this laser was built for.
            _lastRound = _enemyInstance.mData.mReadyRound;
            _isHonrizontal = _honrizontalPerRound[_enemyInstance.mData.mReadyRound];
        }
            

        topGemPos = new Vector3[6];

        // Boards with more than five lines start three rows further down; row r begins at gem
        // index r * 6.
        int verticalOffset =  Puzzle.vertLineCount > 5 ?  3 : 0;

        // Horizontal anchors are the first gems of five rows, index (row + offset) * 6 (row 1 with
        // offset 3 gives 24), shifted half a board width left; vertical anchors are the six gems
        // of the starting row, shifted half a width plus 0.03 up. Both move 0.3 along negative z.
        if (_isHonrizontal)
            for (int tmpIndex = 0 ; tmpIndex < 5 ; tmpIndex ++)
                topGemPos[tmpIndex] = PuzzleGem.positions[(tmpIndex + verticalOffset) * 6] + new Vector3(-Puzzle.puzzleWorldWidth / 2, 0, -0.3f);
        else
            for (int tmpIndex = 0 ; tmpIndex < 6 ; tmpIndex ++)
                topGemPos[tmpIndex] = PuzzleGem.positions[tmpIndex + verticalOffset * 6] + new Vector3(0, Puzzle.puzzleWorldWidth / 2 + 0.03f, -0.3f);
            
        // A damage share of 1 or more, the whole max HP, picks the red prefab; horizontal prefabs
        // are rotated 90 degrees about z.
        if (_damageHPPercent >= 1f)
            laser = Instantiate(Resources.Load(_isHonrizontal ? "LaserBreak_EA/Laser_H_Red" : "LaserBreak_EA/Laser_V_Red"), topGemPos[_column[0]], _isHonrizontal ? Quaternion.Euler(new Vector3(0f, 0f, 90f)) : Quaternion.identity) as GameObject;
        else
            laser = Instantiate(Resources.Load(_isHonrizontal ? "LaserBreak_EA/Laser_H" : "LaserBreak_EA/Laser_V"), topGemPos[_column[0]], _isHonrizontal ? Quaternion.Euler(new Vector3(0f, 0f, 90f)) : Quaternion.identity) as GameObject;

        // The material is copied so colour, tint and texture offset changes stay on this laser,
        // and the copy is then set on every child renderer.
        laser_Mat = new Material(laser.GetComponent<Renderer>().material);
        if (_damageHPPercent >= 1f)
            laser_Mat.color = new Color(0f, 0f, 0f, 1f);
        else
            laser_Mat.color = new Color(0.6f, 0.6f, 0.6f, 0.6f);

        foreach (Renderer render in laser.GetComponentsInChildren<Renderer>())
            render.material = laser_Mat;

        // Vertical lasers hang under the HP bar transform, horizontal ones under the per-game
        // transform.
        if (laser.name == "Laser_V(Clone)" || laser.name == "Laser_V_Red(Clone)")
            laser.transform.parent = Labyrinth.newHPBarT;
        else
            laser.transform.parent = RestoreGameplay.gameObjectDestoryEachGameT;

        // Removing first keeps a repeated Init from registering the handler twice.
        SkillInstance.movingGemEvent -= MoveGemFunc;
        SkillInstance.movingGemEvent += MoveGemFunc;

        UpdateControl.myEvent += LaserUpdate;
    }

    void EndWholeRound() {
        RemoveEffect();
    }

    protected override void _DeActivate() {
        SkillInstance.movingGemEvent -= MoveGemFunc;
        if (_honrizontalPerRound != null || _conditionCheckEveryTrun)
            SkillInstance.endWholeRoundEvent -= EndWholeRound;
        ForceRemoveEffect();
    }

    void MoveGemFunc(int xIndex, int yIndex, ref bool instantStop) {

        // StopMove disables the time bar, so after a stop no further moves are judged.
        if (!Puzzle.timeBar.enabled)
            return;

        if ((_honrizontalPerRound != null && _honrizontalPerRound.Length < _enemyInstance.mData.mReadyRound + 1))
            return;

        if (_conditionCheckEveryTrun && !_skillConditionTotiggerLaser.IsValid())
            return;

        if (Puzzle.vertLineCount > 5 && _isHonrizontal)    // view 8v16 is treated as a honrizontal mode
            for (int tmpIndex = 0 ; tmpIndex < _column.Length ; tmpIndex++)
                _column[tmpIndex] += Puzzle.vertLineCount - 5;

        // A vertical laser tests the gem's column, a horizontal one its row.
        if ((!_isHonrizontal && Array.IndexOf(_column, xIndex) != -1) 
            || (_isHonrizontal && Array.IndexOf(_column, yIndex) != -1)) {

            if (_damageHPPercent != 0f)
                Hurt(ref instantStop);

            if (_stopMove) {
                StopMove(ref instantStop);
                if (_skillOutcome != null) {
                    _skillOutcome.Activate(null, null);   // null is needed
                    // The outcome lasts until the whole round ends, where
                    // EndWholeRoundForSkillOutcome deactivates it and unsubscribes itself.
                    SkillInstance.endWholeRoundEvent += EndWholeRoundForSkillOutcome;
                }
            }

            // Gem index is row * 6 + column, e.g. x 2, y 3 gives 20; the hit effect is destroyed
            // after one second.
            Destroy(Instantiate(laserHitEffect, Puzzle.instance.puzzleGems[yIndex * 6 + xIndex].myT.position, Quaternion.Euler(315, 180, 180)), 1f);
            AudioController.sfx.Play(Sound1.instance.middleAttackEffect[2], true);
        }

        // Undoes the shift so the stored rows stay in the range Init and Save use.
        if (Puzzle.vertLineCount > 5 && _isHonrizontal)
            for (int tmpIndex = 0 ; tmpIndex < _column.Length ; tmpIndex++)
                _column[tmpIndex] -= Puzzle.vertLineCount - 5;
    }

    void Hurt(ref bool instantStop) {
        // The share is negated before the call, e.g. 0.3 with max HP 1000 passes -300.
        Labyrinth.instance.MinusPlayerHP(-_damageHPPercent * PlayerData.mMaxHP);
        // On death the time bar is forced to expire and the damage display is ended before the
        // move stops.
        if (PlayerData.mCurrentHP <= 0) {
            Puzzle.timeBar.timeLeft = -1f;
            Labyrinth.playerDamageDisplayHandler.EndAllDamage();
        }
        
        if (PlayerData.mCurrentHP <= 0)
            StopMove(ref instantStop);
    }

    void StopMove(ref bool instantStop) {
        // Sets the caller's flag to halt the current drag; EndTime ends the player round one frame
        // later.
        instantStop = true;
        Puzzle.timeBar.enabled = false;
        CoroutineControl.instance.StartCoroutine(EndTime());
    }

    IEnumerator EndTime() {
        yield return new WaitForEndOfFrame();
        Puzzle.instance.endPlayerRoundFromTimeBar();
    }

    void LaserDestoryUpdate() {
        // Alpha falls 1.5 per second, so the fade from 1 lasts about 0.67 s; the tint alpha is 0.6
        // of it.
        alpha -= Time.deltaTime * 1.5f;
        laser_Mat.SetColor("_TintColor", new Color(laser_Mat.color.r, laser_Mat.color.g, laser_Mat.color.b, alpha * 0.6f));

        if (alpha <= 0) {
            Destroy(laser);
            UpdateControl.myEvent -= LaserDestoryUpdate;
            UpdateControl.myEvent -= LaserUpdate;

            // In per-round mode the laser is rebuilt for the next round while the enemy lives;
            // RemoveEffect has already cleared inited.
            if (_honrizontalPerRound != null && _enemyInstance != null && _enemyInstance.mData.mCurrentHP > 0)
                Init();
        }
    }

    void LaserUpdate() {
        // Scrolls the texture vertically with game time.
        laser_Mat.SetTextureOffset("_MainTex", new Vector2(0, Time.time));
    }

    void ForceRemoveEffect() {
        if (laser != null) {
            laser.transform.parent = RestoreGameplay.gameObjectDestoryEachGameT;
            UpdateControl.myEvent += LaserDestoryUpdate;
        }
    }

    void RemoveEffect() {
        // With the enemy gone or dead, or the game lost, the laser only fades; inited stays set,
        // so no rebuild follows.
        if (_enemyInstance == null || _enemyInstance.mData.mCurrentHP <= 0 || RestoreGameplay.gameState == GameState.LOSE) {
            if (laser != null) {
                laser.transform.parent = RestoreGameplay.gameObjectDestoryEachGameT;
                UpdateControl.myEvent += LaserDestoryUpdate;
            }
            return;
        }

        // A round without a gem move keeps the current laser.
        if (!Puzzle.protectedData.haveMoved && _enemyInstance != null)
            return;

        // Clearing the flag lets Init build the next laser, directly below when none exists or
        // from LaserDestoryUpdate after the fade.
        inited = false;
        
        if (laser != null) {

            // While the condition still holds the laser is kept: its fade starts only after this.
            if (_conditionCheckEveryTrun) {
                if (_skillConditionTotiggerLaser.IsValid())
                    return;
                else {
                    // When the condition stops holding, a block is added and then destroyed after
                    // 0.75 s.
                    GameObject block = SkillInstance.AddBlock();
                    Destroy(block, 0.75f);
                }
            }

            UpdateControl.myEvent += LaserDestoryUpdate;

            if (_honrizontalPerRound != null) {

                // A single new line is drawn for the coming round: the horizontal draw uses an
                // upper bound of 5 and the vertical one 6, matching the five row and six column
                // anchors Init fills.
                if (_honrizontalPerRound.Length >= _enemyInstance.mData.mReadyRound + 1) {
                    numOfRandomCol = 1;
                    _column = new int[numOfRandomCol];
                    if (_honrizontalPerRound[_enemyInstance.mData.mReadyRound])
                        _column[0] = RandLib.Range(0, 5, 1);
                    else
                        _column[0] = RandLib.Range(0, 6, 1);
                }

                if (Array.IndexOf(_honrizontalPerRound, _lastRound) != -1) {
                    GameObject block = SkillInstance.AddBlock();
                    Destroy(block, 0.75f);
                }
            }
        }
        else {
            // No laser exists, e.g. the earlier round lay past the per-round array or the
            // condition failed, so one is built now.
            Init();
        }
    }

    void EndWholeRoundForSkillOutcome() {
        if (_skillOutcome != null)
            _skillOutcome.DeActivate();
        SkillInstance.endWholeRoundEvent -= EndWholeRoundForSkillOutcome;
    }
}
