/*
 * Gives each level player monster its own critical roll on each player attack. A monster gets
 * mAimPower multiplied by _damagePercent when all of these hold: its element equals _element, its
 * power is above 0.1, its active skill counts as cooling down, and it has not crit since the last
 * reset. CritedCache records who has crit. It is reset on Activate, at the end of a round where
 * haveMoved is set, and on every actual finger up. The low-HP chance floor and face hint work as
 * in CriticalHit.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class SelfCriticalHitWithElementAndSkillInCooldown : PassiveSkill2
{
    OBDEZA.MFloatParam __chance = new OBDEZA.MFloatParam();
    OBDEZA.MFloatParam __damagePercent = new OBDEZA.MFloatParam();
    float _chance
    {
        get
        {
            return __chance.Value;
        }
        set
        {
            __chance.Value = value;
        }
    }
    float _damagePercent
    {
        get
        {
            return __damagePercent.Value;
        }
        set
        {
            __damagePercent.Value = value;
        }
    }
    readonly bool _addLowBlood;
    PlayerMonsterInstance _caster;
    int _element;

    /// <summary>
    /// Static and shared by all instances, indexed like Labyrinth.LevelPlayerMonster; its length is
    /// that list's Count at the last reset.
    /// </summary>
    static bool[] CritedCache;
	
    public SelfCriticalHitWithElementAndSkillInCooldown(int element,
                               float chance,
                               float damagePercent,
                               bool addLowBlood = false)
    {
        _element = element;
        _chance = chance;
        _damagePercent = damagePercent;
        _addLowBlood = addLowBlood;
    }
	
    public override void Activate(PlayerMonsterInstance caster)
    {
        _caster = caster;
        // Cleared first, then rebuilt at the end of Activate with one false per current monster.
        CritedCache = null;

        SkillInstance.performPlayerAttackEvent += theFunction;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.actualFingerUpEvent += FingerUpFunc;
        if (_addLowBlood)
        {
            SkillInstance.getAlterPlayerHPEvent += GetAlterPlayerHPFunc;
            CoroutineControl.instance.StartCoroutine(EnterBattleZoneFunc());
        }

        CritedCache = new bool[Labyrinth.LevelPlayerMonster.Count];
        for (int i = 0; i < CritedCache.Length; ++i)
        {
            CritedCache[i] = false;
        }
    }

    void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved)
        {
            CritedCache = new bool[Labyrinth.LevelPlayerMonster.Count];
            for (int i = 0; i < CritedCache.Length; ++i)
            {
                CritedCache[i] = false;
            }
        }
    }

    void FingerUpFunc(int index)
    {
        // Every finger up starts a fresh cache, so each monster may crit again on the next attack.
        CritedCache = new bool[Labyrinth.LevelPlayerMonster.Count];
        for (int i = 0; i < CritedCache.Length; ++i)
        {
            CritedCache[i] = false;
        }
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent -= theFunction;
        SkillInstance.getAlterPlayerHPEvent -= GetAlterPlayerHPFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.actualFingerUpEvent -= FingerUpFunc;
    }
	
    void theFunction()
    {
        bool aimPowerHaveChange = false;
        float chance = _chance;
        if (_addLowBlood
            && (PlayerData.mCurrentHP <= PlayerData.mMaxHP * 0.1f)
            && chance < 0.5f)
        {
            chance = 0.5f;
        }
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; ++i)
        {
            // A roll is spent for every monster, even one that fails the later checks.
            if (RandLib.Range(0f, 1f) < chance)
            {
                // haveSkill true marks a skill as usable, which blocks the crit. It is set when
                // there are no override skills (null, empty or all null), when the monster uses
                // the MP system, or when any override cooldown is 0.
                bool haveSkill = false;
                if (Labyrinth.LevelPlayerMonster[i].overrideActiveSkills == null
                    || Labyrinth.LevelPlayerMonster[i].overrideActiveSkills.Length == 0
                    || Labyrinth.LevelPlayerMonster[i].overrideActiveSkills.All(s => s == null) 
                    || Labyrinth.LevelPlayerMonster[i].mData.isMPSystem)
                {
                    haveSkill = true;
                }
                if (Labyrinth.LevelPlayerMonster[i].mData.overrideActiveSkillCD != null)
                {
                    // Example: cooldowns {2,0} hit 0 at q=1 and block the crit; {2,3} with
                    // override skills present and no MP system leave the monster eligible.
                    for (int q = 0; q < Labyrinth.LevelPlayerMonster[i].mData.overrideActiveSkillCD.Length; ++q)
                    {
                        if (q < Labyrinth.LevelPlayerMonster[i].mData.overrideActiveSkillCD.Length 
                            && Labyrinth.LevelPlayerMonster[i].mData.overrideActiveSkillCD[q] == 0)
                        {
                            haveSkill = true;
                        }
                    }
                }
                if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f
                    && _element == Labyrinth.LevelPlayerMonster[i].mData.mElement
                    && !(haveSkill)
                    && CritedCache[i] == false)
                {
                    Labyrinth.LevelPlayerMonster[i].mData.mAimPower =
                        Labyrinth.LevelPlayerMonster[i].mData.mAimPower * _damagePercent;
                    Labyrinth.LevelPlayerMonster[i].JumpDigital();
                    // Blocks a second multiply for this monster until the cache is reset.
                    CritedCache[i] = true;
                    aimPowerHaveChange = true;
                }
            }
        }

        // The delay, sound and passive use fire once per attack when any monster was boosted.
        if (aimPowerHaveChange)
        {
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage));
            Labyrinth.delayPlayerAttack = true;
            _caster.UsePassiveSkill();
        }
    }

    IEnumerator EnterBattleZoneFunc()
    {
        // After one wait step, the hint shows only for HP above 0 and at or below 10% of max.
        yield return CoroutineControl.wait0;
        if (PlayerData.mCurrentHP <= PlayerData.mMaxHP * 0.1f
           && PlayerData.mCurrentHP > 0)
        {
            SkillInstance.DisplayPlayerFaceHint(_caster);
        }
    }
	
    void GetAlterPlayerHPFunc(float magnitude)
    {
        // Uses HP after the pending change, hiding the hint at 0 or below or above 10% of max.
        if ((PlayerData.mCurrentHP + magnitude) <= PlayerData.mMaxHP * 0.1f
           && PlayerData.mCurrentHP + magnitude > 0)
        {
            SkillInstance.DisplayPlayerFaceHint(_caster);
        }
        else
        {
            SkillInstance.UnDisplayPlayerFaceHint(_caster);
        }
    }
}
