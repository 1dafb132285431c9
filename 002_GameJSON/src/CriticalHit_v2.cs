/*
 * A passive skill that rolls a chance on each player attack and, on success, multiplies the attack
 * power of a set of team monsters. Activate resolves that set once through
 * SkillInstance.GetPlayerMonstersByType, activates any skill conditions, adjusts the chance by a
 * paired leader-skill bonus, and subscribes theFunction to performPlayerAttackEvent. DeActivate
 * only unsubscribes. On each attack, theFunction checks every non-null condition before rolling,
 * so one invalid condition cancels the whole bonus for that attack.
 */
using UnityEngine;

public class CriticalHit_V2 : PassiveSkill2
{
    [SerializeField]
    private OBDEZA.MFloatParam __chance = new OBDEZA.MFloatParam();
    [SerializeField]
    private OBDEZA.MFloatParam __damagePercent = new OBDEZA.MFloatParam();

    PlayerMonsterGetType _type;
    int[] _args;
    SkillCondition[] _skillCondition;

    private float _chance { get { return __chance.Value; } set { __chance.Value = value; } }
    private float _damagePercent { get { return __damagePercent.Value; } set { __damagePercent.Value = value; } }

    /// <summary>
    /// Skill ids that grant the paired bonus; sameLeaderSkill_chance holds the bonus for the id at
    /// the same index.
    /// </summary>
    int[] sameLeaderSkillid = new int[2] { 1422, 1423 };
    float[] sameLeaderSkill_chance = new float[2] { 0.5f, 0.5f };
    /// <summary>
    /// Amount last added to _chance by the paired-skill check in Activate, or 0 when none was
    /// added.
    /// </summary>
    float _addedLeaderChance;

    public CriticalHit_V2(float chance, float damagePercent, PlayerMonsterGetType type = PlayerMonsterGetType.NONE, int[] args = null, SkillCondition[] skillCondition = null)
    {
        _chance = chance;
        _damagePercent = damagePercent;
        _type = type;
        _args = args;
        _skillCondition = skillCondition;
    }

    /// <summary>
    /// Targets fixed at Activate time and read by theFunction, so Activate must run before any
    /// attack event reaches this skill.
    /// </summary>
    PlayerMonsterInstance[] avaiableMonsterInstance;
    PlayerMonsterInstance _caster;

    public override void Activate(PlayerMonsterInstance caster)
    {
        _caster = caster;

        // A team-5 caster returns here when the first team monster's passive skill is one of the
        // paired ids, so no targets are resolved, no conditions activated and no handler
        // subscribed.
        if (_caster._team == 5 && System.Array.IndexOf(sameLeaderSkillid, Labyrinth.LevelPlayerMonster[0].mData.mPassiveSkill.skillId) != -1)
        {
            return;
        }
        // A team-0 caster gains the paired bonus chance when the last monster carries one of these
        // skills, e.g. 0.3 + 0.5 = 0.8. Any bonus from an earlier Activate is removed first, so the
        // bonus is applied only once.
        _chance -= _addedLeaderChance;
        _addedLeaderChance = 0f;
        if (_caster._team == 0 && System.Array.IndexOf(sameLeaderSkillid, Labyrinth.LevelPlayerMonster[Labyrinth.LevelPlayerMonster.Count - 1].mData.mPassiveSkill.skillId) != -1)
        {
            _addedLeaderChance = sameLeaderSkill_chance[System.Array.IndexOf(sameLeaderSkillid, Labyrinth.LevelPlayerMonster[Labyrinth.LevelPlayerMonster.Count - 1].mData.mPassiveSkill.skillId)];
            _chance += _addedLeaderChance;
        }

        // NONE falls back to the whole team and ignores _args; any other type passes _args
        // through.
        if (_type == PlayerMonsterGetType.NONE)
        {
            avaiableMonsterInstance = SkillInstance.GetPlayerMonstersByType(PlayerMonsterGetType.WHOLE_TEAM, null, caster);
        }
        else
        {
            avaiableMonsterInstance = SkillInstance.GetPlayerMonstersByType(_type, _args, caster);
        }

        // Each non-null condition is activated with the caster; null entries are skipped here and
        // again when theFunction checks validity.
        if (_skillCondition != null)
        {
            for (int i = 0; i < _skillCondition.Length; i++)
            {
                if (_skillCondition[i] != null)
                {
                    _skillCondition[i].Activate(caster);
                }
            }
        }

        SkillInstance.performPlayerAttackEvent += theFunction;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent -= theFunction;
    }

    void theFunction()
    {
        // Snapshot of _chance including any paired bonus, e.g. 0.3 base plus 0.5 gives 0.8.
        float price = _chance;

        if (_skillCondition != null)
        {
            for (int i = 0; i < _skillCondition.Length; i++)
            {
                if (_skillCondition[i] != null && _skillCondition[i].IsValid() == false)
                {
                    return; //only apply when conditin is true
                }
            }
        }


        // With price 0.8, a draw below 0.8 triggers the boost, so a higher price widens the
        // trigger window.
        if (RandLib.Range(0, 1f, 2) < price)
        {
            for (int i = 0; i < avaiableMonsterInstance.Length; i++)
            {
                // Only monsters already attacking (aim power above 0.1) are boosted, e.g. 100 with
                // _damagePercent 1.5 becomes 150. The sound, attack delay and UsePassiveSkill run
                // once per boosted monster, on that monster rather than on the caster.
                if (avaiableMonsterInstance[i].mData.mAimPower > 0.1f)
                {
                    avaiableMonsterInstance[i].mData.mAimPower = avaiableMonsterInstance[i].mData.mAimPower * _damagePercent;
                    avaiableMonsterInstance[i].JumpDigital();
                    AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage), true, false);
                    Labyrinth.delayPlayerAttack = true;
                    avaiableMonsterInstance[i].UsePassiveSkill();
                }
            }
        }
    }



}
