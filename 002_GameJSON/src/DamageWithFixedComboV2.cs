/*
 * An enemy attribute that scales damage to its enemy by how close the player's combo count for the
 * round comes to a randomly rolled goal. ActualActivate rolls the goal, hooks handlers onto
 * SkillInstance events, and builds a ring of element gem icons with fire particles, one slot per
 * possible goal. Eaten combos dim icons, and overshoot relights them. Each round end rolls a
 * pending goal and shrinks the ring (UpdateDisappear), then the next gem move regrows it
 * (UpdateAppear, then MyUpdate). Attacks repeat by the miss distance, and Save/Load carry the
 * pending goal.
 */
using UnityEngine;
using System.Collections;

public class DamageWithFixedComboV2 : EnemyAttribute
{
    EnemyInstance _enemyInstance;

    bool _isLv2;

    int _minGoalCombo;
    int _maxGoalCombo;
    int _goalCombo;
    int _newGoalCombo;
    int _comboAte;
    float _goalMinus2ComboDamagePercent;
    float _goalMinus1ComboDamagePercent;
    float _goalComboDamagePercent;
    float _goalPlus1ComboDamagePercent;
    float _goalPlus2ComboDamagePercent;

    Transform[] ruinStonesT;
    GameObject[] ruinStonesGO;
    Renderer[] ruinStonesR;
    Transform ruinStoneParent;
    GameObject particleEffectGO;
    float distanceFromCenter;

    Material ruinMaterial;

    public DamageWithFixedComboV2(int minGoalCombo,
        int maxGoalCombo,
        float goalMinus2ComboDamagePercent,
        float goalMinus1ComboDamagePercent,
        float goalComboDamagePercent,
        float goalPlus1ComboDamagePercent,
        float goalPlus2comboDamagePercent,
        bool isLv2 = false)
    {
        this._minGoalCombo = minGoalCombo;
        // Stored one above the configured maximum, and used both as the upper bound passed to
        // RandLib.Range and as the icon array size, so a maximum of 5 gives 6 slots.
        this._maxGoalCombo = maxGoalCombo + 1;
        this._goalMinus2ComboDamagePercent = goalMinus2ComboDamagePercent;
        this._goalMinus1ComboDamagePercent = goalMinus1ComboDamagePercent;
        this._goalComboDamagePercent = goalComboDamagePercent;
        this._goalPlus1ComboDamagePercent = goalPlus1ComboDamagePercent;
        this._goalPlus2ComboDamagePercent = goalPlus2comboDamagePercent;
        this._isLv2 = isLv2;
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Writes two entries, a 1 followed by the pending goal, while Load reads the goal from
        // index 0 of the array it is handed.
        saveArray[saveArrayCounter++] = 1;
        saveArray[saveArrayCounter++] = _newGoalCombo;
    }

    public override void Load(int[] saveArray)
    {
        // Setting _goalCombo here makes ActualActivate keep the restored goal instead of rolling,
        // unless useNewEnemy is set.
        _newGoalCombo = _goalCombo = saveArray[0];
        ActualActivate();

        // After a restore with reduced enemy rounds, a one-shot handler copies the pending goal
        // into the active goal at the next round end.
        if (RestoreGameplay.reduceEnemyRound)
            SkillInstance.endWholeRoundEvent += EndWholeRoundFunctionFromRestore;
    }

    public override void Activate(EnemyInstance enemyInstance)
    {
        _enemyInstance = enemyInstance;
        // Without useNewEnemy, setup is left to Load, which calls ActualActivate itself.
        if (RestoreGameplay.useNewEnemy)
        {
            ActualActivate();
        }
    }

    public void ActualActivate()
    {
        particleEffectGO = Resources.Load("BossComboEffectFire") as GameObject;

        // A goal below the minimum, such as the initial 0 before any load, means no valid goal
        // exists yet, so one is rolled.
        if (RestoreGameplay.useNewEnemy || _goalCombo < _minGoalCombo)
        {
            _goalCombo = _newGoalCombo = RandLib.Range(_minGoalCombo, _maxGoalCombo);
        }

        SkillInstance.startProcessPlayerRoundEvent += StartProcessPlayerRoundFunc;
        SkillInstance.eatComboEvent += EatComboEvent;
        SkillInstance.alterToEnemyDamageAfterDefenceEvent += EnemyDamage;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunction;
        SkillInstance.endBattleZoneEvent += DeActivate;
        SkillInstance.exitGameplayEvent += DeActivate;
        SkillInstance.startMoveGemEvent += StartMoveGemFunction;
        SkillInstance.separateEnemyAttackEvent += EnemyAttack;
        // Enemy death goes through the DeActivate(EnemyInstance) overload.
        _enemyInstance.dieEvent += DeActivate;

        ruinStoneParent = new GameObject().transform;
        ruinStoneParent.position = new Vector3(GUILibObject.width / 2.0f, -0.93f,
            GUILib.getLayerZPos(GUIDepthLayer.background2));

        // Sized by _maxGoalCombo so that any rolled goal has an icon for each of its combos.
        ruinStonesT = new Transform[_maxGoalCombo];
        ruinStonesGO = new GameObject[_maxGoalCombo];
        ruinStonesR = new Renderer[_maxGoalCombo];

        ruinMaterial = new Material(MaterialLib.puzzleMat);
        ruinMaterial.color = Color.white;
        for (int i = 0; i < _maxGoalCombo; i++)
        {
            // Every icon shares ruinMaterial and shows the UV of the gem matching the enemy's
            // element.
            ruinStonesT[i] = GUILib.addPic(0f, 0f, 0.08f, ruinMaterial,
                        MaterialLib.lv1GemUV[_enemyInstance.mData.mElement]);

            GameObject ag = GameObject.Instantiate(particleEffectGO) as GameObject;
            ag.transform.parent = ruinStonesT[i];
            ruinStonesGO[i] = ag;
            ruinStonesR[i] = ruinStonesT[i].GetComponent<Renderer>();
            ag.transform.localPosition = new Vector3(0f, -0.1f, -0.2f);
            ruinStonesT[i].parent = ruinStoneParent;
            // Icons and particles stay hidden until StartMoveGemFunction shows the first
            // _goalCombo of them.
            ruinStonesGO[i].SetActive(false);
            ruinStonesR[i].enabled = false;
        }

        ruinStoneParent.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
    }

    public override void DeActivate(ref bool skipEnd)
    {
        DeActivate();
    }

    /// <summary>
    /// Removes every event and update subscription this class may have made, because removing a
    /// delegate that is not subscribed does nothing in C#. Destroying the parent also destroys the
    /// icons under it.
    /// </summary>
    void DeActivate(EnemyInstance ei = null)
    {
        SkillInstance.startProcessPlayerRoundEvent -= StartProcessPlayerRoundFunc;
        SkillInstance.eatComboEvent -= EatComboEvent;
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= EnemyDamage;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunction;
        SkillInstance.endBattleZoneEvent -= DeActivate;
        SkillInstance.exitGameplayEvent -= DeActivate;
        SkillInstance.startMoveGemEvent -= StartMoveGemFunction;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunctionFromRestore;
        SkillInstance.separateEnemyAttackEvent -= EnemyAttack;

        if (ruinStoneParent != null)
            GameObject.Destroy(ruinStoneParent.gameObject);

        UpdateControl.myEvent -= UpdateDisappear;
        UpdateControl.myEvent -= UpdateAppear;
        UpdateControl.myEvent -= MyUpdate;
    }

    void EnemyAttack(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTime,
        ref float overrideDamage, ref float additionalTimeBeforeAttack)
    {
        // For a goal of 4, eating 1 combo gives 2 extra attacks, while eating 3 or 5 gives 0.
        // Hitting the goal exactly gives -1, which adds -0.2 s, and the coroutine loop then runs
        // zero times.
        var difference = Mathf.Abs(_goalCombo - _comboAte) - 1; // - 1 because its beter to continue with current actual attack.

        if (enemyInstance == _enemyInstance && difference != 0)
        {
            // Adds 0.2 s per extra attack, matching the coroutine's wait before each one.
            additionalSeparateTime += 0.2f * difference;
            CoroutineControl.instance.StartCoroutine(StartAdditionalEnemyAttack(difference));
        }
    }
    IEnumerator StartAdditionalEnemyAttack(int comboDifference)
    {
        for (int i = 0; i < comboDifference; i++)
        {
            yield return new WaitForSeconds(0.2f);

            // An extra attack is skipped when the enemy is dead, dying or hidden, but the loop
            // still waits out its remaining steps.
            if (!(_enemyInstance.isDead || _enemyInstance.waitingToDie || _enemyInstance.hided))
                Labyrinth.instance.EnemyStartAttack(_enemyInstance);
        }
    }

    void StartProcessPlayerRoundFunc() {
        // Checked at the start of the player's round, so it fires only when the previous count hit
        // the goal exactly.
        if (_comboAte == _goalCombo)
            _enemyInstance.AddRoundNonRepeat();
    }

    void MyUpdate()
    {
        // Spins the ring at 30°/s, and each icon's world rotation is then reset so the icons stay
        // upright.
        ruinStoneParent.Rotate(0f, 0f, -30f * Time.deltaTime);
        for (int i = 0; i < _goalCombo; i++)
        {
            ruinStonesT[i].rotation = Quaternion.identity;
        }
    }
    void UpdateAppear()
    {
        // The radius grows at 2 units/s up to 0.75 (about 0.375 s from zero), then this handler
        // gives way to MyUpdate.
        distanceFromCenter += 2f * Time.deltaTime;
        if (distanceFromCenter > 0.75f)
        {
            distanceFromCenter = 0.75f;
            UpdateControl.myEvent -= UpdateAppear;
            UpdateControl.myEvent += MyUpdate;
        }

        for (int i = 0; i < _goalCombo; i++)
        {
            // Each icon is placed straight above the centre and then swung round it by 360/goal·i
            // degrees, so a goal of 4 gives 0, 90, 180 and 270.
            ruinStonesT[i].localPosition = new Vector3(
                0f, distanceFromCenter, 0f);
            ruinStonesT[i].RotateAround(ruinStoneParent.position, Vector3.back,
                360f / _goalCombo * i);
        }

        ruinStoneParent.Rotate(0f, 0f, -360f * Time.deltaTime);
        for (int i = 0; i < _goalCombo; i++)
        {
            ruinStonesT[i].rotation = Quaternion.identity;
        }
    }
    void UpdateDisappear()
    {
        // When the radius reaches zero, the pending goal becomes active, all slots are hidden and
        // this handler unsubscribes. The layout below still runs once with the new goal at radius
        // 0.
        distanceFromCenter -= 2f * Time.deltaTime;
        if (distanceFromCenter < 0f)
        {
            distanceFromCenter = 0f;
            _goalCombo = _newGoalCombo;
            for (int i = 0; i < _maxGoalCombo; i++)
            {
                ruinStonesR[i].enabled = false;
                ruinStonesGO[i].SetActive(false);
            }
            UpdateControl.myEvent -= UpdateDisappear;
        }

        for (int i = 0; i < _goalCombo; i++)
        {
            ruinStonesT[i].localPosition = new Vector3(
                0f, distanceFromCenter, 0f);
            ruinStonesT[i].RotateAround(ruinStoneParent.position, Vector3.back,
                360f / _goalCombo * i);
        }

        ruinStoneParent.Rotate(0f, 0f, -360f * Time.deltaTime);
        for (int i = 0; i < _goalCombo; i++)
        {
            ruinStonesT[i].rotation = Quaternion.identity;
        }
    }

    void EatComboEvent(int numEaten, int numEatenLv2, int element, Vector3 pos,
        PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        // With a goal of 3, combos 1–3 dim icons 0–2 and switch off their particles, combos 4–6
        // relight icons 0–2, and later combos change nothing.
        if (_comboAte < _goalCombo)
        {
            ruinStonesR[_comboAte].sharedMaterial = MaterialLib.puzzleAlpha20Mat;
            ruinStonesGO[_comboAte].SetActive(false);
        } else if (_comboAte < _goalCombo * 2)
        {
            ruinStonesR[_comboAte - _goalCombo].sharedMaterial = ruinMaterial;
            ruinStonesGO[_comboAte - _goalCombo].SetActive(true);
        }

        // Counts every combo eaten this round, including those past twice the goal. EnemyDamage
        // and EnemyAttack read this count.
        _comboAte++;
    }

    void EnemyDamage(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage,
        int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
    {
        if (enemyInstance == _enemyInstance)
        {
            // Attack type 1 is capped at 1 damage no matter how many combos were eaten.
            if (AttackType.IsAttackType(1, attackType))
            {
                if (damage > 1)
                    damage = oldDamage = 1;
                return;
            }

            // Both damage values get the multiplier for a distance of -2 to +2 from the goal. With
            // a goal of 4, eating 2 uses the minus-2 percent, while eating 7 caps damage at 1.
            if (_comboAte == _goalCombo)
            {
                oldDamage = oldDamage * _goalComboDamagePercent;
                damage = damage * _goalComboDamagePercent;
            }
            else if (_comboAte == _goalCombo - 1)
            {
                damage = damage * _goalMinus1ComboDamagePercent;
                oldDamage = oldDamage * _goalMinus1ComboDamagePercent;
            }
            else if (_comboAte == _goalCombo - 2)
            {
                damage = damage * _goalMinus2ComboDamagePercent;
                oldDamage = oldDamage * _goalMinus2ComboDamagePercent;
            }
            else if (_comboAte == _goalCombo + 1)
            {
                damage = damage * _goalPlus1ComboDamagePercent;
                oldDamage = oldDamage * _goalPlus1ComboDamagePercent;
            }
            else if (_comboAte == _goalCombo + 2)
            {
                damage = damage * _goalPlus2ComboDamagePercent;
                oldDamage = oldDamage * _goalPlus2ComboDamagePercent;
            }
            else if (damage > 1)
                damage = oldDamage = 1;
        }
    }

    void EndWholeRoundFunction()
    {
        // If the player did not move, the goal, the combo count and the ring stay as they are.
        if (Puzzle.protectedData.haveMoved)
        {
            // The new goal is only pending, so the ring shrinks with the old icon count and the
            // swap happens in UpdateDisappear.
            _newGoalCombo = RandLib.Range(_minGoalCombo, _maxGoalCombo);
                
            _comboAte = 0;

            // Shrinking starts from the full radius.
            distanceFromCenter = 0.75f;

            // Every update handler is removed before UpdateDisappear is added, so a handler never
            // ends up subscribed twice.
            UpdateControl.myEvent -= UpdateDisappear;
            UpdateControl.myEvent -= UpdateAppear;
            UpdateControl.myEvent -= MyUpdate;
            UpdateControl.myEvent += UpdateDisappear;
        }
    }

    void EndWholeRoundFunctionFromRestore()
    {
        // Unsubscribes itself so that it runs only once after a restore.
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunctionFromRestore;
        _goalCombo = _newGoalCombo;
    }

    void StartMoveGemFunction()
    {
        // Shows the goal's icons with the full material, reversing any dimming left from the
        // previous round.
        for (int i = 0; i < _goalCombo; i++)
        {
            ruinStonesGO[i].SetActive(true);
            ruinStonesR[i].enabled = true;
            ruinStonesR[i].sharedMaterial = ruinMaterial;
        }

        // Stops any shrink in progress and grows the ring from its current radius.
        UpdateControl.myEvent -= UpdateDisappear;
        UpdateControl.myEvent += UpdateAppear;
    }
}
