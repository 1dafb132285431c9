/// <summary>
/// Before each player attack, scales every monster's aim power by 1 + (HP fraction) cubed *
/// (_maxDamagePercent - 1). If any monster changed, it plays a sound, delays the attack and reports
/// the skill use. Activate and DeActivate add and remove the handler on performPlayerAttackEvent.
/// </summary>
public class MoreBloodMoreAttack : PassiveSkill2
{
    public MoreBloodMoreAttack( float maxDamagePercent)
	{
        this._maxDamagePercent = maxDamagePercent;
	}

    private readonly float _maxDamagePercent;


    PlayerMonsterInstance _caster;

    public override void Activate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        _caster = caster;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
    }

    void PerformPlayerAttackFunc()
    {
        bool modified = false;

        // With _maxDamagePercent 2, full HP gives 2, half HP gives 1 + 0.125 = 1.125, and 0 HP
        // gives 1.
        float multiplierFactor = 1f + (PlayerData.mCurrentHP / PlayerData.mMaxHP) * (PlayerData.mCurrentHP / PlayerData.mMaxHP) * (PlayerData.mCurrentHP / PlayerData.mMaxHP) * (_maxDamagePercent - 1);
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; ++i)
        {
            // Monsters at 0.1 or below are left alone and do not trigger the sound or the delay.
            if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
            {
                Labyrinth.LevelPlayerMonster[i].mData.mAimPower = Labyrinth.LevelPlayerMonster[i].mData.mAimPower * multiplierFactor;
                Labyrinth.LevelPlayerMonster[i].JumpDigital();
                modified = true;
            }
        }
        if (modified)
        {
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage));
            Labyrinth.delayPlayerAttack = true;
            _caster.UsePassiveSkill();
        }
    }
}
