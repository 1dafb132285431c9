/*
 * Multiplies the attack of every party monster whose element or race is listed, for a number of
 * turns, and can freeze the owning monster's CD countdown meanwhile. Activate hooks the
 * player-attack and player-damage events and picks the icon; DeActivate unhooks both and lifts the
 * freeze. The status ends early the first time the damage event reports a negative amount outside
 * a test pass. Save and the array constructor share one field order.
 */
using System;

public class KeepSpecificDamageStatus : PlayerStatus
{
    private int[] _element;

    private int[] _race;

    private float _damagePercent;

    private bool _freezeCDCountDown;

    public KeepSpecificDamageStatus(int numOfTurn, int id, int[] element, int[] race, float damagePercent, PlayerMonsterInstance playerMonster, bool freezeCDCountDown = true)
    {
        turnLeft = numOfTurn;
        _element = element;
        _race = race;
        _damagePercent = damagePercent;
        this.id = id;
        _playerMonsterInstance = playerMonster;
        _freezeCDCountDown = freezeCDCountDown;
    }

    public KeepSpecificDamageStatus(int[] saveArray, ref int saveArrayCounter)
    {
        turnLeft = saveArray[saveArrayCounter++];
        id = saveArray[saveArrayCounter++];
        _element = new int[saveArray[saveArrayCounter++]];
        for (int i = 0; i < _element.Length; i++)
        {
            _element[i] = saveArray[saveArrayCounter++];
        }
        _race = new int[saveArray[saveArrayCounter++]];
        for (int j = 0; j < _race.Length; j++)
        {
            _race[j] = saveArray[saveArrayCounter++];
        }
        // The multiplier is packed with OBDEZA.MxByte4.FloatToInt in Save and unpacked here,
        // instead of being stored as a scaled integer.
        _damagePercent = OBDEZA.MxByte4.IntToFloat(saveArray[saveArrayCounter++]);
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        _freezeCDCountDown = saveArray[saveArrayCounter++] != 0;
    }

    public override void Activate()
    {
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        SkillInstance.alterToPlayerDamageEvent += CallDeActive;
        // Only a race list of exactly one entry can pick a race-specific icon. A null, empty or
        // longer list uses ICON027.
        if (_race != null && _race.Length == 1)
        {
            switch (_race[0])
            {
                case 8:
                    iconIndex = IconIndex.ICON053;
                    break;
                default:
                    iconIndex = IconIndex.ICON027;
                    break;
            }
        }
        else
        {
            iconIndex = IconIndex.ICON027;
        }
        // Grouping is fixed here on every Activate, so it has no save slot.
        grouping = new int[1] { 106 };
        if (_freezeCDCountDown)
        {
            // The freeze is set as a new ManagedBool on each activation, and DeActivate replaces
            // it with a false one.
            _playerMonsterInstance.freezeCDCountDown = new ManagedBool(true);
        }
    }

    public override void DeActivate()
    {
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
        SkillInstance.alterToPlayerDamageEvent -= CallDeActive;
        if (_freezeCDCountDown)
        {
            _playerMonsterInstance.freezeCDCountDown = new ManagedBool(false);
        }
    }

    private void PerformPlayerAttackFunc()
    {
        bool anyBoosted = false;
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            // A monster qualifies by element or by race. With elements {1} and races {8}, a
            // monster of element 2 and race 8 is scaled; aim power at or below 0.1 is skipped.
            if ((Array.IndexOf(_element, Labyrinth.LevelPlayerMonster[i].mData.mElement) != -1 || Array.IndexOf(_race, Labyrinth.LevelPlayerMonster[i].mData.race) != -1) && Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
            {
                Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= _damagePercent;
                Labyrinth.LevelPlayerMonster[i].JumpDigital();
                anyBoosted = true;
            }
        }
        if (anyBoosted)
        {
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage), true, false);
            Labyrinth.delayPlayerAttack = true;
            _playerMonsterInstance.UsePassiveSkill();
        }
    }

    private void CallDeActive(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
    {
        // Test passes of the damage event are ignored. Otherwise a negative damage value zeroes
        // turnLeft and unhooks the status at once.
        if (damage < 0f && !isTesting)
        {
            turnLeft = 0;
            DeActivate();
        }
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // 74 marks this status type. Both arrays are written as a length followed by their
        // entries, matching the load constructor.
        saveArray[saveArrayCounter++] = 74;
        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = id;
        saveArray[saveArrayCounter++] = _element.Length;
        foreach (int element in _element)
        {
            saveArray[saveArrayCounter++] = element;
        }
        saveArray[saveArrayCounter++] = _race.Length;
        foreach (int race in _race)
        {
            saveArray[saveArrayCounter++] = race;
        }
        saveArray[saveArrayCounter++] = OBDEZA.MxByte4.FloatToInt(_damagePercent);
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
        saveArray[saveArrayCounter++] = (_freezeCDCountDown ? 1 : 0);
    }
}
