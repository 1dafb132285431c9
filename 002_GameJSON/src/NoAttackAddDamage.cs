/// <summary>
/// 連續x回合沒有攻擊，會增加攻擊
/// </summary>
public class NoAttackAddDamage : PassiveSkill2
{
    /// <summary>
    /// Multiplier per idle count: entry n is used after n consecutive calls without an attacking
    /// monster, and entry 0 is never applied. The values are integers.
    /// </summary>
    readonly int[] _damagePercent;

    PlayerMonsterInstance _caster;

    /// <summary>
    /// Number of consecutive attack events with no monster above 0.1 mAimPower, capped at the last
    /// index of _damagePercent; it is also saved and loaded.
    /// </summary>
    OBDEZA.MIntParam _numOfTurnWithoutAttack = new OBDEZA.MIntParam(0);
    int numOfTurnWithoutAttack { get { return _numOfTurnWithoutAttack.Value; } set { _numOfTurnWithoutAttack.Value = value; } }

    /// <summary>
    /// 連續x回合沒有攻擊，會增加攻擊，y_1代表連續1回合沒有攻擊的攻擊力增長為y_1
    /// </summary>
    public NoAttackAddDamage(int[] damagePercent, GroupId groupID)
    {
        _damagePercent = damagePercent;
        groupId = groupID;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        // When AlreadyHaveThisGroupID(true) returns true, this instance subscribes nothing and
        // leaves _caster unset.
        if (AlreadyHaveThisGroupID(true))
        {
            return;
        }
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        numOfTurnWithoutAttack = 0;
        _caster = caster;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        AlreadyHaveThisGroupID(false);
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
    }

    void PerformPlayerAttackFunc()
    {
        bool doNotHaveAttack = true;
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
            {
                if (numOfTurnWithoutAttack > 0)
                {
                    // With {1, 2, 3}: one idle call then an attack multiplies by 2. Two or more
                    // idle calls multiply by 3, since the counter is clamped to 2.
                    Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= _damagePercent[numOfTurnWithoutAttack];
                    Labyrinth.LevelPlayerMonster[i].JumpDigital();
                }
                doNotHaveAttack = false;
            }
        }
        if (doNotHaveAttack)
        {
            numOfTurnWithoutAttack++;
            if (numOfTurnWithoutAttack >= _damagePercent.Length)
                numOfTurnWithoutAttack = _damagePercent.Length - 1;
            if (numOfTurnWithoutAttack > 0)
            {
                SkillInstance.DisplayPlayerFaceHint(_caster);
            }
        }
        else
        {
            //有攻撃就歸零
            if (numOfTurnWithoutAttack > 0)
            {
                // Hint removal, sound, delay and the use report only follow an attack that had an
                // idle streak to consume.
                SkillInstance.UnDisplayPlayerFaceHint(_caster);
                numOfTurnWithoutAttack = 0;
                AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage), needBasicSettingTemp: true);
                Labyrinth.delayPlayerAttack = true;
                _caster.UsePassiveSkill();
            }
        }
    }

    public override void Save(int[] intArray, ref int intArrayCounter)
    {
        // Writes one int; Load must read at the same position in the same order.
        intArray[intArrayCounter++] = numOfTurnWithoutAttack;
    }

    public override void Load(int[] intArray, ref int intArrayCounter)
    {
        // The hint uses _caster, which only Activate sets, so Load must follow Activate.
        numOfTurnWithoutAttack = intArray[intArrayCounter++];
        if (numOfTurnWithoutAttack > 0)
        {
            SkillInstance.DisplayPlayerFaceHint(_caster);
        }
    }
}
