/// <summary>
/// After each player attack in which gems were eaten, every caster monster hits each living enemy
/// again for its attack times _damagePercent. The finishDamageEnemyEvent handler takes a queue slot
/// from Labyrinth.extraAttackNum, holds the round open with blockEndWholeRoundCounter and starts
/// _abc. After a wait based on the slot, _abc releases that hold, runs the hits without animation
/// and starts sound and effect coroutines. Damage comes from the casters' attack values.
/// </summary>
public class ExtraFullAttackBasedOnEnemyHP_TS : PartySkill
{
    PlayerMonsterInstance[] _caster;
    OBDEZA.MFloatParam _e_damagePercent = new OBDEZA.MFloatParam();
    OBDEZA.MIntParam _eextraAttackQueue = new OBDEZA.MIntParam();
    public ExtraFullAttackBasedOnEnemyHP_TS(float damagePercent)
    {
        _damagePercent = damagePercent;
    }

    float _damagePercent
    {
        get { return _e_damagePercent; }
        set { _e_damagePercent.Value = value; }
    }
    int extraAttackQueue
    {
        get { return _eextraAttackQueue; }
        set { _eextraAttackQueue.Value = value; }
    }

    protected override void _Activate()
    {
        // The casters are fixed once, at activation.
        _caster = GetValidPlayerMonster(_cardIDs);
        SkillInstance.finishDamageEnemyEvent += _functionCalledAfterPlayerAttack;
    }

    void _functionCalledAfterPlayerAttack(ref float delayTime)
    {
        if (Puzzle.haveEatenGem)
        {
            // Takes the count before the increment, so the first queued extra attack gets slot 0
            // and the next gets slot 1.
            extraAttackQueue = Labyrinth.extraAttackNum++;
            bool useSkill = false;
            for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; ++i)
            {
                if (!Labyrinth.BattleZoneEnemy[i].waitingToDie && !Labyrinth.BattleZoneEnemy[i].isDead)
                {
                    useSkill = true;
                    break;
                }
            }
            // If every enemy is dead or waiting to die, nothing is queued and the counter is left
            // alone.
            if (!useSkill)
            {
                return;
            }
            // Raised here and lowered in _abc after its wait, so the whole round cannot end while
            // the extra attack is pending.
            ++Labyrinth.blockEndWholeRoundCounter;
            CoroutineControl.instance.StartCoroutine(_abc());
            // Stretches the caller's delay to at least 0.6 plus 0.2 per slot, for example 1.0 s
            // for slot 2, and never shortens it.
            if (delayTime < 0.6f + extraAttackQueue * 0.2f)
            {
                delayTime = 0.6f + extraAttackQueue * 0.2f;
            }
        }
    }

    System.Collections.IEnumerator _abc()
    {
        // Waits 0.1 plus 0.1 per slot, for example 0.3 s for slot 2, which staggers queued extra
        // attacks.
        yield return new UnityEngine.WaitForSeconds(0.1f + extraAttackQueue * 0.1f);

        --Labyrinth.blockEndWholeRoundCounter;
        bool useSkill =  false;
        for (int i = 0; i < _caster.Length; ++i)
        {
            for (int j = 0; j < Labyrinth.BattleZoneEnemy.Count; ++j)
            {
                if (!Labyrinth.BattleZoneEnemy[j].waitingToDie && !Labyrinth.BattleZoneEnemy[j].isDead)
                {
                    // Each live enemy is locked as the target and then attacked, both times with
                    // mAttack * _damagePercent.
                    Labyrinth.instance.ForceLockedAttackTarget(
                        Labyrinth.BattleZoneEnemy[j],
                        _caster[i],
                        _caster[i].mData.mAttack * _damagePercent,
                        element: _caster[i].mData.mElement,
                        useAnimation: false
                        );
                    Labyrinth.PlayerMonsterAttack(Labyrinth.BattleZoneEnemy[j],
                                                  _caster[i],
                                                  _caster[i].mData.mAttack * _damagePercent,
                                                  useAnimation: false);
                    useSkill = true;
                    CoroutineControl.instance.StartCoroutine(PlayAudio(Labyrinth.BattleZoneEnemy[j]));
                }
            }

            // useSkill is kept across casters, so every caster from the first hit onward adds one
            // hold and starts one checkIfHaveEnemyDie(1f).
            if (useSkill)
            {
                ++Labyrinth.blockEndWholeRoundCounter;
                CoroutineControl.instance.StartCoroutine(Labyrinth.instance.checkIfHaveEnemyDie(1f));
            }
        }
    }


    System.Collections.IEnumerator PlayAudio(EnemyInstance enmyInstance)
    {
        yield return new UnityEngine.WaitForSeconds(0.3f);
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.smallAttackEffect));
        UnityEngine.Vector3 effectPos = enmyInstance.effectPos;
        // Moves the effect down in proportion to the enemy height and the GUI height, then maps it
        // into GUI camera space for the spawned effect.
        effectPos.y = enmyInstance.effectPos.y - 0.25f * enmyInstance.height / 4.66666f * 0.1171875f * GUILibObject.height;
        UnityEngine.Object.Instantiate(Labyrinth.instance.GetSmallEffect(0, true), GUILib.cameraPosToGUICameraPos(effectPos), UnityEngine.Quaternion.identity);
    }
}
