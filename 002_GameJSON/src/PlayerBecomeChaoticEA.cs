/*
 * Scrambles which texture each gem element shows by permuting rows 1 to 6 of the shared level-1
 * and level-2 gem UV tables, keeping copies of the tables to restore on deactivation. On a live
 * activation the permutation is shuffled and the board gems spin in two opposite halves, switching
 * to the new look midway through the spin. For id 985 on devices that are not low-end, a coroutine
 * also plays a howl, camera shake and blur while holding the enemy attack back. The chosen
 * permutation is saved, so Load can reapply it without the animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerBecomeChaoticEA : NewEnemyAttribute
{
    private OBDEZA.MIntParam _e_id = new OBDEZA.MIntParam();
    private int _id
    {
        get { return _e_id.Value; }
        set { _e_id.Value = value; }
    }

    private Vector2[][] _originalLv1GemUV;
    private Vector2[][] _originalLv2GemUV;
    /// <summary>
    /// Slot 0 is never remapped; slots 1 to 6 hold the source row each element takes its UVs from.
    /// </summary>
    private OBDEZA.MIntParam[] _newElementUVMapping = new OBDEZA.MIntParam[0];

    /// <summary>
    /// Set the first time the spin passes 540 degrees and never cleared, so only the first spin
    /// refreshes the gems mid-animation.
    /// </summary>
    private bool _isUpdatedAppearance;
    private GameObject _blockGO;

    public PlayerBecomeChaoticEA(int id)
    {
        _id = id;
    }

    protected override void _Activate()
    {
        if (_enemyInstance != null)
        {
            _enemyInstance.DisplayBossIcon(IconIndex.ICON202);
        }

        // Starts as the identity; the following call with 1..6 captures the current UV tables as
        // the originals before anything is permuted.
        _newElementUVMapping = new OBDEZA.MIntParam[7];
        for (int i = 0; i < _newElementUVMapping.Length; i++)
        {
            _newElementUVMapping[i] = new OBDEZA.MIntParam(i);
        }

        SetNewElementUVMapping(new int[] { 1, 2, 3, 4, 5, 6 });

        // Restores and monster merges keep the identity mapping here, and the saved mapping
        // arrives through Load.
        if (!RestoreGameplay.isRestoring && !RestoreGameplay.isMergingMonster && !RestoreGameplay.isIntegratingOrMergingMonster)
        {
            int[] dirs = { 1, 2, 3, 4, 5, 6 };
            dirs = RandLib.Shuffle(dirs, dirs.Length, 6, 1);
            SetNewElementUVMapping(dirs);

            // For id 985 on a non-low-end device, InitEffect is started (unless merging) and
            // execution continues to the rotation and SaveGame below. Any other id on such a
            // device rotates and returns without saving, and low-end devices rotate and save.
            if (!Native.SystemInformation.IsLowEndDevice)
            {
                if (_id == 985)
                {
                    if (RestoreGameplay.gameState != RestoreGameplay.GameState.MERGING && !RestoreGameplay.isMergingMonster)
                    {
                        CoroutineControl.instance.StartCoroutine(InitEffect());
                    }
                }
                else
                {
                    RotateGemAnimation();
                    return;
                }
            }
            RotateGemAnimation();
            RestoreGameplay.SaveGame(false);
        }
    }

    public void delay()
    {
        // While subscribed during InitEffect, this keeps the wait before the enemy attack at no
        // less than 4 seconds.
        if (Labyrinth.waitToPerformEnemyAttackTime < 4f)
            Labyrinth.waitToPerformEnemyAttackTime = 4f;
    }

    public IEnumerator InitEffect()
    {
        SkillInstance.performEnemyAttackEvent += delay;
        
        // The returned block object is kept until the end of the effect and destroyed there.
        GameObject blockGO = SkillInstance.AddBlock();
#pragma warning disable
        Labyrinth.useSpBossEffect = true;
#pragma warning restore

        yield return new WaitForSeconds(1.5f);

        GameObject howlEffect = Object.Instantiate(Resources.Load("DeadField/Howl"), _enemyInstance.effectPos, _enemyInstance.monsterFaceT.rotation) as GameObject;

        if (!Native.SystemInformation.IsLowEndDevice)
        {
            LabyrinthCamera.thisCamera.GetComponent<MotionBlur>().enabled = true;
        }

        Animate_Vibrate vibrate = LabyrinthCamera.thisCamera.gameObject.AddComponent<Animate_Vibrate>();
        vibrate.init(0.001f, 35, 0.0075f, 2.9f, AniEndAction.DESTROY_COMPONENT);
        vibrate.timeScale = 1.2f;
        vibrate.distanceScale = 0.75f;
        vibrate.enabled = true;

        Puzzle.SetBsoardVibrate();
        Puzzle.boardVibrate();

        RotateGemAnimation();

        yield return new WaitForSeconds(2f);

        // Once the gem rotation has started, the attack delay is released and the wait value is
        // set to -1.
        SkillInstance.performEnemyAttackEvent -= delay;
        Labyrinth.waitToPerformEnemyAttackTime = -1f;

        yield return CoroutineControl.wait1;
#pragma warning disable
        Labyrinth.useSpBossEffect = false;
#pragma warning restore
        Object.Destroy(howlEffect);
        // The blur is turned off here on every device, though it is turned on only for devices
        // that are not low-end.
        LabyrinthCamera.thisCamera.GetComponent<MotionBlur>().enabled = false;
        Object.Destroy(vibrate);

        Object.Destroy(blockGO);
    }

    protected override void _DeActivate()
    {
        // Restores the tables captured by the last SetNewElementUVMapping call, then redraws every
        // gem.
        MaterialLib.lv1GemUV = (Vector2[][])_originalLv1GemUV.Clone();
        MaterialLib.lv2GemUV = (Vector2[][])_originalLv2GemUV.Clone();
        UpdateAllGemAppearance();
    }

    private void SetNewElementUVMapping(int[] mapping)
    {
        // The outer arrays are cloned, so replacing rows in MaterialLib leaves the captured
        // originals intact. Example: a mapping starting {3, ...} makes element 1 use original row
        // 3.
        _originalLv1GemUV = (Vector2[][])MaterialLib.lv1GemUV.Clone();
        _originalLv2GemUV = (Vector2[][])MaterialLib.lv2GemUV.Clone();
        for (int i = 1; i < _newElementUVMapping.Length; i++)
        {
            _newElementUVMapping[i] = new OBDEZA.MIntParam();
            _newElementUVMapping[i].Value = mapping[i - 1];
            MaterialLib.lv1GemUV[i] = _originalLv1GemUV[_newElementUVMapping[i].Value];
            MaterialLib.lv2GemUV[i] = _originalLv2GemUV[_newElementUVMapping[i].Value];
        }
    }

    private void UpdateAllGemAppearance()
    {
        for (int i = 0; i < Puzzle.allPuzzleGems.Length; i++)
        {
            Puzzle.allPuzzleGems[i].UpdateAppearance();
        }
    }

    private Transform[] _clockwiseGemsT;
    private Transform[] _antiClockwiseGemsT;
    private void RotateGemAnimation()
    {
        int[] indexes = new int[Puzzle.numOfPuzzleGem];
        for (int i = 0; i < indexes.Length; i++)
        {
            indexes[i] = i;
        }
        // Half the gem indexes are drawn for clockwise spin, and the rest go anticlockwise.
        int[] clockwiseIndexes =  RandLib.Shuffle(indexes, indexes.Length, indexes.Length / 2, 1);

        List<int> antiClockwiseIndexL = new List<int>();
        for (int i = 0; i < indexes.Length; i++)
        {
            if (!clockwiseIndexes.Contains(indexes[i]))
            {
                antiClockwiseIndexL.Add(indexes[i]);
            }
        }
        int[] antiClockwiseIndexes = antiClockwiseIndexL.ToArray();
        antiClockwiseIndexL.Clear();
        antiClockwiseIndexL = null;

        // An odd gem count cannot split evenly (31 gems give 15 and 16), so the animation and its
        // block are skipped.
        if (clockwiseIndexes.Length != antiClockwiseIndexes.Length || clockwiseIndexes.Length != (indexes.Length / 2))
        {
            clockwiseIndexes = null;
            antiClockwiseIndexes = null;
            return;
        }

        // The block added with this owner is removed in RotateGemAnimationEndFunc once the curve
        // finishes.
        SkillInstance.AddBlock(this);

        _clockwiseGemsT = new Transform[clockwiseIndexes.Length];
        _antiClockwiseGemsT = new Transform[clockwiseIndexes.Length];
        for (int i = 0; i < clockwiseIndexes.Length; i++)
        {
            _clockwiseGemsT[i] = Puzzle.instance.puzzleGems[clockwiseIndexes[i]].transform;
            _antiClockwiseGemsT[i] = Puzzle.instance.puzzleGems[antiClockwiseIndexes[i]].transform;
        }


        // The first curve drives the rotation from 0 to 1080 degrees (three turns) as value.x; the
        // second takes the board alpha from 1 down to 0.5 and back to 1 as value.y.
        AniLib.Self_AniCurve(DoRotateGemAni,
        new Keyframe[]
            {
                new Keyframe(0, 0, 0, -1000),
                new Keyframe(1, 360 * 3, -1000, 0)
            },
        new Keyframe[]
            {
                new Keyframe(0, 1, 0, 0),
                new Keyframe(0.5f, 0.5f, 0, 0),
                new Keyframe(1, 1, 0, 0)
            }).CreateEnd(AniEndAction.INVOKE_DELEGATE, RotateGemAnimationEndFunc);
    }

    private void RotateGemAnimationEndFunc(Transform t)
    {
        // Clears the z rotation left by the spin and restores full opacity before releasing the
        // block.
        for (int i = 0; i < Puzzle.numOfPuzzleGem; i++)
        {
            Puzzle.instance.puzzleGems[i].transform.localEulerAngles = new Vector3(
                Puzzle.instance.puzzleGems[i].transform.localEulerAngles.x, Puzzle.instance.puzzleGems[i].transform.localEulerAngles.y, 0);
        }

        MaterialLib.puzzleMat.color = new Color(
                    MaterialLib.puzzleMat.color.r,
                    MaterialLib.puzzleMat.color.g,
                    MaterialLib.puzzleMat.color.b,
                    1);

        SkillInstance.RemoveBlock(this);
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        if (_newElementUVMapping == null) return;

        // Before activation the mapping is an empty array, so only a zero length is written; after
        // activation the block is 6 followed by the six source rows.
        int startCounter = saveArrayCounter;
        saveArray[saveArrayCounter++] = 0;
        for (int i = 1; i < _newElementUVMapping.Length; i++)
        {
            saveArray[saveArrayCounter++] = _newElementUVMapping[i].Value;
        }
        saveArray[startCounter] = saveArrayCounter - startCounter - 1;
    }

    public override void Load(int[] saveArray)
    {
        if (saveArray != null)
        {
            int loadCounter = 0;
            // Reads exactly six values from the payload, which comes without its length, reapplies
            // them and redraws the gems with no animation.
            int[] mapping = new int[6];
            for (int i = 0; i < mapping.Length; i++)
            {
                mapping[i] = saveArray[loadCounter++];
            }
            SetNewElementUVMapping(mapping);
            UpdateAllGemAppearance();
        }
    }

    private void DoRotateGemAni(Vector2 value, ref bool isEnd)
    {
        if (_clockwiseGemsT!= null)
        {
            for (int i = 0; i < _clockwiseGemsT.Length; i++)
            {
                // Clockwise gems take the negated angle and the other half the positive angle, so
                // the two halves spin in opposite directions.
                _clockwiseGemsT[i].localEulerAngles = new Vector3(
                    _clockwiseGemsT[i].localEulerAngles.x,
                    _clockwiseGemsT[i].localEulerAngles.y,
                    -value.x);
            }
        }

        if (_antiClockwiseGemsT != null)
        {
            for (int i = 0; i < _clockwiseGemsT.Length; i++)
            {
                _antiClockwiseGemsT[i].localEulerAngles = new Vector3(
                    _antiClockwiseGemsT[i].localEulerAngles.x,
                    _antiClockwiseGemsT[i].localEulerAngles.y,
                    value.x);
            }
        }

        // 540 degrees is halfway through the three turns, where the new textures are swapped in.
        if (!_isUpdatedAppearance && value.x >= 540)
        {
            UpdateAllGemAppearance();
            _isUpdatedAppearance = true;
        }

        MaterialLib.puzzleMat.color = new Color(
                    MaterialLib.puzzleMat.color.r,
                    MaterialLib.puzzleMat.color.g,
                    MaterialLib.puzzleMat.color.b,
                    value.y);
    }
}
