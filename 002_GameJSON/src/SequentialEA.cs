/*
 * Cycles an enemy through a fixed sequence of sub-attributes, keeping one of them semi-active at a
 * time, or none for a -1 entry. All sub-attributes are activated and then semi-deactivated up
 * front. The entry at _subSkillCounter is then semi-activated, either at once when
 * RestoreGameplay.useNewEnemy is set or after Load. At the end of a whole round in which the
 * player moved, or the enemy round is reduced, the sequence advances. END_WHOLE_ROUND advances
 * every such round, while ENEMY_ATTACK advances only after this enemy has attacked. Id 561 also
 * shows a field effect while its sub-attribute 1 is active.
 */
using UnityEngine;

public class SequentialEA : NewEnemyAttribute
{
    #region 
    public enum Type
    {
        ENEMY_ATTACK,END_WHOLE_ROUND
    }
    #endregion

    #region protected
    protected readonly int _id;    
    protected readonly Type _type;
    #endregion

    #region private
    /// <summary>
    /// Each entry is an index into _subSkill, or -1 for a step with no active sub-attribute; the
    /// counter wraps to 0 past the end, so {0,-1,1} gives sub 0, nothing, sub 1, then sub 0 again.
    /// </summary>
    private readonly int[] _subSkillSequence;
    private readonly NewEnemyAttribute[] _subSkill;
    /// <summary>
    /// Set by this enemy's attack event for ENEMY_ATTACK, or at round end for END_WHOLE_ROUND, and
    /// consumed at the next qualifying round end.
    /// </summary>
    private bool _isShouldChangeSubSkill = false;
    private bool _isSkillEffectDisplaying = false;
    private int _subSkillCounter = 0;
    private int _subSkillId = -1;
    private FieldAnimation fieldAnimate = null;
    private GameObject fieldEffect = null;
    #endregion

    #region Override Virtual
    public SequentialEA(int id, NewEnemyAttribute[] subSkill, int[] subSkillSequence, int type = 0)
    {
        _id = id;

        _subSkill = subSkill;
        _subSkillSequence = subSkillSequence;        
        // The int maps to Type by position: 0 is ENEMY_ATTACK and 1 is END_WHOLE_ROUND.
        _type     = (Type)type;
    }
    protected override void _Activate()
    {
        switch (_type)
        {
            case Type.ENEMY_ATTACK:
                SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
                break;            
        }
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;

        InitAllSubSkill();

        // Otherwise Load semi-activates the first sub-attribute, after the saved counter has been
        // restored.
        if (RestoreGameplay.useNewEnemy) { ActualActivate(); }
    }
    protected void ActualActivate()
    {
        SemiActivateSubSkill();
    }
    protected override void _DeActivate()
    {
        for (int i = 0; i < _subSkill.Length; i++)
        {
            _subSkill[i].DeActivate();
        }
        // Runs after the sub-attributes are deactivated, while _subSkillId still names the current
        // one, so that the matching effect is removed.
        ChangeSkillEffect(true);

        // Removing the attack handler does nothing harmful for END_WHOLE_ROUND, because removing a
        // handler that was never added to a C# event has no effect.
        SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
    }
    #endregion

    #region private
    private void SeparateEnemyAttackFunc(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack,
                                         ref float additionalSeparateTimeAfterAttack, ref float overrideDamage,
                                         ref float additionalSeparateTimeBeforeAttack)
    {
        if (_enemyInstance == enemyInstance) {
            _isShouldChangeSubSkill = true;
        }
    }
    private void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound) {            
            switch (_type) {
                case Type.END_WHOLE_ROUND:
                    _isShouldChangeSubSkill = true;
                    break;
            }
            
            if (_isShouldChangeSubSkill) {
                // Semi-deactivates the outgoing sub-attribute and removes its effect before the
                // next semi-activation reassigns _subSkillId.
                SemiDeActivateSubSkill();
                
                _subSkillCounter++;
                if (_subSkillCounter >= _subSkillSequence.Length) { _subSkillCounter = 0; }
                
                SemiActivateSubSkill();
            }
            
            // The flag is cleared only inside this branch, so an attack flag raised in a round
            // that does not qualify carries over to the next round that does.
            _isShouldChangeSubSkill = false;
        }
    }
    #endregion


    #region protected
    protected void SemiActivateSubSkill()
    {
        _subSkillId = _subSkillSequence[_subSkillCounter];
        if (_subSkillId != -1) { _subSkill[_subSkillId].SemiActivate(_enemyInstance); ChangeSkillEffect();}
    }
    protected void SemiDeActivateSubSkill()
    {
        if (_subSkillId != -1) { _subSkill[_subSkillId].SemiDeActivate(); ChangeSkillEffect(true); } 
        
    }

    protected void ChangeSkillEffect(bool isRemoval = false)
    {
        // Only id 561 has an effect; every other id returns at once.
        switch (_id)
        {
            case 561: break;
            default: return;
        }

        if (isRemoval)
        {
            if (_isSkillEffectDisplaying)
            {
                switch (_id)
                {
                    case 561:
                        switch (_subSkillId)
                        {
                            case 1:
                                if (fieldAnimate != null)
                                {
                                    fieldAnimate.mode = FieldAnimation.Mode.Destroy;
                                    if (fieldAnimate.powerFiled_PS != null)
                                    {
                                        fieldAnimate.powerFiled_PS.Stop();
                                    }
                                }                                
                                break;
                            default: return;
                        }
                        break;
                    default: return;
                }
                _isSkillEffectDisplaying = false;
            }
        }
        else
        {
            switch (_id)
            {
                case 561:
                    switch (_subSkillId)
                    {
                        case 1:
                            float BASIC_ALPHA_SCALE = 1.2f;
                            float BASIC_SWITCH_SPEED = 0.15f;
                            float BASIC_FLOATING_SPEED = 0.3515625f;
                            float BASIC_ALLOW_ALPHA = 2f;
                            float BASIC_MAGNITUDE = 20.0f;

                            fieldEffect = (GameObject)Instantiate(Resources.Load("LittleHPMoreAttackEffect"),
                                new Vector3(_enemyInstance.effectPos.x, SkillEffect.enemyFootY, _enemyInstance.effectPos.z),
                                Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles));

                            // Index 0 of GetComponentsInChildren is the root's own Transform, so
                            // index 1 is the first Transform found below it, which has to carry
                            // the FieldAnimation.
                            fieldAnimate = fieldEffect.GetComponentsInChildren<Transform>()[1].GetComponent<FieldAnimation>();
                            fieldAnimate.ChangeColor();
                            fieldEffect.transform.Translate(0f, 0f, 1f);
                            fieldEffect.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;

                            float SIMGA_OF_MAGNITUDE_AND_DIRECTION = 0.0f;
                            if (SIMGA_OF_MAGNITUDE_AND_DIRECTION > 1f) {
                                SIMGA_OF_MAGNITUDE_AND_DIRECTION = 1f;
                            }
                            // With the factor at 0, each argument equals its basic value: 0.15,
                            // 0.3515625, 1.2, 2 and 20.
                            fieldAnimate.SetSpeedAndAlpha(BASIC_SWITCH_SPEED + 0.7f * SIMGA_OF_MAGNITUDE_AND_DIRECTION,
                                                          BASIC_FLOATING_SPEED + 0.5078125f * SIMGA_OF_MAGNITUDE_AND_DIRECTION,
                                                          BASIC_ALPHA_SCALE + 3.3f * SIMGA_OF_MAGNITUDE_AND_DIRECTION, 
                                                          BASIC_ALLOW_ALPHA - SIMGA_OF_MAGNITUDE_AND_DIRECTION,
                                                          BASIC_MAGNITUDE + 3.5f * SIMGA_OF_MAGNITUDE_AND_DIRECTION);

                            break;
                        default: return;
                    }
                    break;
                default: return;
            }

            _isSkillEffectDisplaying = true;
        }        
    }

    protected void InitAllSubSkill()
    {
        // Activating each sub-attribute binds it to this enemy, and the immediate
        // semi-deactivation leaves them all dormant until the sequence selects one.
        for (int i = 0; i < _subSkill.Length; i++)
        {
            _subSkill[i].Activate(_enemyInstance);
            _subSkill[i].SemiDeActivate();
        }
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Reserves a slot for the block length and fills it in once the sub-attribute blocks are
        // written; the value excludes the slot itself. For example, the counter plus one 32-int
        // sub-block gives 33.
        var originalCounter = saveArrayCounter;
        saveArrayCounter++;

        saveArray[saveArrayCounter++] = _subSkillCounter;

        for (int i = 0; i < _subSkill.Length; i++)
        {
            _subSkill[i].Save(saveArray, ref saveArrayCounter);
        }

        saveArray[originalCounter] = saveArrayCounter - originalCounter - 1;
    }

    public override void Load(int[] saveArray)
    {
        if (saveArray != null)
        {
            int counter = 0;
            // The array comes without this block's own prefix: the counter comes first, then one
            // length-prefixed block per sub-attribute in _subSkill order, each passed to its Load
            // without its prefix.
            _subSkillCounter = saveArray[counter++];

            for (int i = 0; i < _subSkill.Length; i++)
            {
                _subSkill[i].Load(ArrayLib.Extract(saveArray,counter+1,saveArray[counter]));
                counter += (1+saveArray[counter]);
            }
        }

        // Runs even when no saved data is given, so the sub-attribute at the current counter is
        // still semi-activated.
        ActualActivate();
    }
    #endregion
}
