/*
 * Places tornadoes over board columns for an enemy: gems in those columns are made unerasable, and
 * dragging a gem into one can cost the player a share of max HP or end the move at once. _type
 * picks how columns are chosen: 0 keeps the given columns, 1 steps through _oriColumn each whole
 * round, 2 and 3 wait for a damage event and then step to the next entry, and 4 picks a random
 * entry. Init builds the tornadoes and registers board handlers, _DeActivate undoes both, and
 * Save/Load carry the column and round state so Load can rebuild them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using UnityEngine;

public class TornadoEA : NewEnemyAttribute
{
    /// <summary>
    /// Columns currently covered by tornadoes; board indices are column + row * 6 on a six-wide
    /// board.
    /// </summary>
    private int[] _column;
    /// <summary>
    /// Column list as passed in, null when the constructor picked a random column; types 1, 2, 3
    /// and 4 choose from it.
    /// </summary>
    private int[] _oriColumn;
    private readonly GameObject laserHitEffect = Resources.Load("LaserBreak_EA/LaserHitEffect") as GameObject;
    private readonly GameObject tornadoObject = Resources.Load("BossSkillEffect/Skill_tornado") as GameObject;
    private readonly float _damageHPPercent;
    private Vector3[] lowerYPos;
    private GameObject extra3LineMucusGroup;
    private Vector3[] topGemPos = new Vector3[0];
    private GameObject[] tornado;
    private Material laser_Mat;
    private float alpha;
    private bool _stopMove;
    /// <summary>
    /// Position in _oriColumn for the cycling types, advanced with wrap-around: with three entries,
    /// 2 becomes 0.
    /// </summary>
    private int _lastRound;
    private bool inited;
    private int _type;
    /// <summary>
    /// Type 2 only: set when a hit moved the tornado, so EndWholeRound re-registers GetDamage for
    /// the next hit.
    /// </summary>
    private bool _makeDamage;
    private SkillOutcome _skillOutcome;

    public TornadoEA(int[] column, bool stopMove = false, float damageHPPercent = 0f, SkillOutcome skillOutcome = null,
        int type = 0)
    {
        if (column == null)
        {
            // Random.Range with ints excludes the upper bound, so this picks a column from 0 to 4.
            _column = new[] {Random.Range(0, 5)};
        }
        else
        {
            _column = column;
        }

        _oriColumn = column;
        _damageHPPercent = damageHPPercent;
        _stopMove = stopMove;
        _skillOutcome = skillOutcome;
        _type = type;
    }

    protected override void _Activate()
    {
        if (_enemyInstance != null)
        {
            _enemyInstance.DisplayBossIcon(IconIndex.ICON211);
        }

        _lastRound = 0;
        switch (_type)
        {
            case 0:
            case 1:
            case 4:
                // Types 0, 1 and 4 build tornadoes right away unless restoring or merging; Load
                // calls Init for these types.
                if (!RestoreGameplay.isRestoring && !RestoreGameplay.isMergingMonster && !RestoreGameplay.isIntegratingOrMergingMonster)
                {
                    _lastRound = 0;
                    Init();
                }

                break;
            case 2:
            case 3:
                _lastRound = 0;
                // Types 2 and 3 show nothing yet and wait for GetDamage to place the first
                // tornado.
                SkillInstance.alterToPlayerDamage4Event += GetDamage;
                break;
        }
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Layout: count of the following entries, then _lastRound, column count, inited,
        // _makeDamage and the columns; one column 2 at round 1, inited, no damage gives 5, 1, 1,
        // 1, 0, 2.
        saveArray[saveArrayCounter++] = 4 + _column.Length;
        saveArray[saveArrayCounter++] = _lastRound;
        saveArray[saveArrayCounter++] = _column.Length;
        saveArray[saveArrayCounter++] = inited ? 1 : 0;
        saveArray[saveArrayCounter++] = _makeDamage ? 1 : 0;
        for (int i = 0; i < _column.Length; i++)
        {
            saveArray[saveArrayCounter++] = _column[i];
        }
    }

    public override void Load(int[] saveArray)
    {
        if (saveArray != null)
        {
            // Reads the Save fields from _lastRound onward; the leading count is not part of this
            // array.
            int i = 0;
            _lastRound = saveArray[i++];
            _column = new int[saveArray[i++]];
            inited = saveArray[i++] == 1;
            _makeDamage = saveArray[i++] == 1;
            for (int j = 0; j < _column.Length; j++)
            {
                _column[j] = saveArray[i++];
            }

            switch (_type)
            {
                case 0:
                case 1:
                case 4:
                    // inited is cleared because Init returns early when it is set; this way Init
                    // rebuilds the tornado objects and handlers.
                    inited = false;
                    Init();
                    break;
                case 2:
                    // A type 2 save taken after a hit, or while a tornado stood, gets it rebuilt;
                    // otherwise it is still waiting for a hit.
                    if (_makeDamage || inited)
                    {
                        inited = false;
                        Init();
                    }
                    else
                    {
                        SkillInstance.alterToPlayerDamage4Event -= GetDamage;
                        SkillInstance.alterToPlayerDamage4Event += GetDamage;
                    }

                    break;
                case 3:
                    if (!inited)
                    {
                        SkillInstance.alterToPlayerDamage4Event -= GetDamage;
                        SkillInstance.alterToPlayerDamage4Event += GetDamage;
                    }
                    else
                    {
                        inited = false;
                        Init();
                    }

                    break;
            }
        }
    }

    private void Init()
    {
        // While restoring, the switch keeps the loaded _column instead of reselecting from
        // _oriColumn.
        switch (_type)
        {
            case 1:
                if (!RestoreGameplay.isRestoring)
                {
                    _column = new[] {_oriColumn[_lastRound]};
                }

                break;
            case 2:
                if (!RestoreGameplay.isRestoring)
                {
                    _column = new[] {_oriColumn[_lastRound]};
                }

                break;
            case 4:
                if (!RestoreGameplay.isRestoring)
                {
                    _column = new[] {_oriColumn[Random.Range(0, _oriColumn.Length)]};
                }

                break;
        }

        if (inited)
        {
            return;
        }

        inited = true;
        alpha = 1f;

        // More than five vertical lines adds three rows, giving 5 + extraLine rows of six gems.
        int extraLine = Puzzle.vertLineCount > 5 ? 3 : 0;

        topGemPos = new Vector3[_column.Length];
        tornado = new GameObject[_column.Length];

        for (int i = 0; i < _column.Length; i++)
        {
            // Anchors on the gem in the column's last row: column 2 gives index 26 on 5 rows or 44
            // on 8. It then shifts by half the puzzle width plus 0.03 down on y and by -0.3 on z.
            topGemPos[i] = PuzzleGem.positions[_column[i] + 24 + extraLine * 6] +
                           new Vector3(0, -1f * (Puzzle.puzzleWorldWidth / 2 + 0.03f), -0.3f);

            tornado[i] = Object.Instantiate(tornadoObject, topGemPos[i], Quaternion.identity);
            tornado[i].transform.parent = RestoreGameplay.gameObjectDestoryEachGameT;

            for (int j = 0; j < 5 + extraLine; j++)
            {
                Puzzle.protectedInstance.puzzleGems[_column[i] + j * 6].cannotBeErased
                    .SetTrue(this);
            }
        }

        // Removing before adding keeps each handler registered once even when Init runs again.
        SkillInstance.movingGemEvent -= MoveGemFunc;
        SkillInstance.movingGemEvent += MoveGemFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRound;
        SkillInstance.endWholeRoundEvent += EndWholeRound;
        SkillInstance.fingerUpEvent -= ActualFingerUpFunc;
        SkillInstance.fingerUpEvent += ActualFingerUpFunc;
        SkillInstance.displayExtraGemEvent -= TornadoUpdate;
        SkillInstance.displayExtraGemEvent += TornadoUpdate;
        SkillInstance.hideExtraGemEvent -= TornadoDown;
        SkillInstance.hideExtraGemEvent += TornadoDown;

        RestoreGameplay.SaveGame(false);
    }

    private void GetDamage(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack,
        int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
    {
        // Only a non-test event with negative damage and an enemy attached moves the tornado.
        if (enemyInstance != null && damage < 0 && !isTesting)
        {
            switch (_type)
            {
                case 2:
                    // _DeActivate also unregisters this handler; for type 2 it returns at once for
                    // a pre-emptive-strike enemy, else in EndWholeRound via _makeDamage.
                    _DeActivate();
                    _lastRound = ++_lastRound >= _oriColumn.Length ? 0 : _lastRound;
                    inited = false;
                    Init();
                    _makeDamage = true;
                    if (Labyrinth.instance.preEmptiveStrikeEnemy.Contains(_enemyInstance))
                    {
                        SkillInstance.alterToPlayerDamage4Event += GetDamage;
                    }
                    break;
                case 3:
                    // Type 3 is not registered again here or in Init, so only the first qualifying
                    // hit moves it.
                    _DeActivate();
                    _lastRound = ++_lastRound >= _oriColumn.Length ? 0 : _lastRound;
                    inited = false;
                    Init();
                    break;
            }
        }
    }

    private void EndWholeRound()
    {
        // Rounds in which the player did not move leave locks and columns as they are.
        if (!Puzzle.protectedData.haveMoved)
        {
            return;
        }

        // Clears every lock this attribute set (30 + 6 * extraLine gems) and re-applies it to the
        // current columns only.
        int extraLine = Puzzle.vertLineCount > 5 ? 3 : 0;
        for (int i = 0; i < 30 + extraLine * 6; i++)
        {
            Puzzle.protectedInstance.puzzleGems[i].cannotBeErased.SetFalse(this);
        }

        for (int i = 0; i < _column.Length; i++)
        {
            for (int j = 0; j < 5 + extraLine; j++)
            {
                Puzzle.protectedInstance.puzzleGems[_column[i] + j * 6].cannotBeErased
                    .SetTrue(this);
            }
        }

        switch (_type)
        {
            case 1:
                // Type 1 tears down and rebuilds on the next _oriColumn entry each round.
                _DeActivate();
                _lastRound = ++_lastRound >= _oriColumn.Length ? 0 : _lastRound;
                inited = false;
                Init();
                break;
            case 2:
                if (_makeDamage)
                {
                    SkillInstance.alterToPlayerDamage4Event -= GetDamage;
                    SkillInstance.alterToPlayerDamage4Event += GetDamage;
                    _makeDamage = false;
                }
                break;
        }
    }

    protected override void _DeActivate()
    {
        SkillInstance.movingGemEvent -= MoveGemFunc;
        SkillInstance.fingerUpEvent -= ActualFingerUpFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRound;
        SkillInstance.alterToPlayerDamage4Event -= GetDamage;
        SkillInstance.displayExtraGemEvent -= TornadoUpdate;
        SkillInstance.hideExtraGemEvent -= TornadoDown;
        //移除
        int extraLine = Puzzle.vertLineCount > 5 ? 3 : 0;
        if (tornado != null)
        {
            for (int i = 0; i < tornado.Length; i++)
            {
                tornado[i].GetComponentInChildren<ParticleSystem>().Stop();
                // Emission stops first and the object is destroyed after 1.5 s, letting live
                // particles fade out.
                Object.Destroy(tornado[i], 1.5f);
            }
        }

        for (int i = 0; i < 30 + extraLine * 6; i++)
        {
            Puzzle.protectedInstance.puzzleGems[i].cannotBeErased.SetFalse(this);
        }
    }

    private void MoveGemFunc(int xIndex, int yIndex, ref bool instantStop)
    {
        // Ignored once StopMove has disabled the time bar, so later moves in the same drag do
        // nothing.
        if (!Puzzle.timeBar.enabled)
        {
            return;
        }

        // xIndex is matched against the tornado columns; only those columns hurt or stop the move.
        if (System.Array.IndexOf(_column, xIndex) != -1)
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
                    _skillOutcome.Activate(null, null, false);
                    // One-shot handler that deactivates the outcome at the end of the whole round.
                    SkillInstance.endWholeRoundEvent += EndWholeRoundForSkillOutcome;
                }
            }
        }

        // Every move lifts this attribute's locks; ActualFingerUpFunc and EndWholeRound put them
        // back.
        int extraLine = Puzzle.vertLineCount > 5 ? 3 : 0;
        for (int i = 0; i < 30 + extraLine * 6; i++)
        {
            Puzzle.protectedInstance.puzzleGems[i].cannotBeErased.SetFalse(this);
        }
    }

    private void ActualFingerUpFunc()
    {
        // Equivalent to: not free-move mode, or its time bar not yet started; once that timer
        // runs, the locks stay lifted.
        if (!Puzzle.protectedData.isFreeToMoveWithinTime ||
            (Puzzle.protectedData.isFreeToMoveWithinTime && !Puzzle.protectedData.timeBarStarted))
        {
            int extraLine = Puzzle.vertLineCount > 5 ? 3 : 0;
            for (int i = 0; i < _column.Length; i++)
            {
                for (int j = 0; j < 5 + extraLine; j++)
                {
                    Puzzle.protectedInstance.puzzleGems[_column[i] + j * 6].cannotBeErased
                        .SetTrue(this);
                }
            }
        }
    }

    private void Hurt(ref bool instantStop)
    {
        // Passes a negative amount: 0.1 of 5000 max HP gives -500.
        Labyrinth.instance.MinusPlayerHP(-1 * _damageHPPercent * PlayerData.mMaxHP, false, false);
        if (PlayerData.mCurrentHP <= 0)
        {
            // A lethal hit drains the time bar, ends the damage display and stops the drag.
            Puzzle.timeBar.timeLeft = -1;
            Labyrinth.playerDamageDisplayHandler.EndAllDamage();
        }

        if (PlayerData.mCurrentHP <= 0)
        {
            StopMove(ref instantStop);
        }
    }

    private void StopMove(ref bool instantStop)
    {
        // instantStop tells the caller to end the drag; the round itself ends on a later frame
        // through EndTime.
        instantStop = true;
        Puzzle.timeBar.enabled = false;
        CoroutineControl.instance.StartCoroutine(EndTime());
    }

    private IEnumerator EndTime()
    {
        yield return new WaitForEndOfFrame();
        Puzzle.instance.endPlayerRoundFromTimeBar(null);
    }

    private void TornadoUpdate()
    {
        if (tornado != null)
        {
            for (int i = 0; i < tornado.Length; i++)
            {
                // Stretches tornadoes to 1.6 height over 0.8 s while extra gems are shown;
                // TornadoDown scales them back and lifts the locks.
                iTween.ScaleTo(tornado[i], new Vector3(1f, 1.6f, 1f), 0.8f);
            }
        }
    }

    private void TornadoDown()
    {
        int extraLine = Puzzle.vertLineCount > 5 ? 3 : 0;
        for (int i = 0; i < 30 + extraLine * 6; i++)
        {
            Puzzle.protectedInstance.puzzleGems[i].cannotBeErased
                .SetFalse(this);
        }

        if (tornado != null)
        {
            for (int i = 0; i < tornado.Length; i++)
            {
                iTween.ScaleTo(tornado[i], new Vector3(1f, 1f, 1f), 0.8f);
            }
        }
    }

    private void EndWholeRoundForSkillOutcome()
    {
        if (_skillOutcome != null)
        {
            _skillOutcome.DeActivate();
        }

        // Removes itself so each registration deactivates the outcome once.
        SkillInstance.endWholeRoundEvent -= EndWholeRoundForSkillOutcome;
    }
}
