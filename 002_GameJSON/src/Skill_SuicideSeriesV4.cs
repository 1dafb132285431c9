/*
 * Two boss outcomes. SO_BossCannotDie makes its enemy give money with loot type 0, silences
 * monster die sounds while active, and remembers the monster id, x position and index. It writes
 * these into the free-save array and can redraw the enemy from that data on restore; at death a
 * non-evolving enemy leaves a copy of its face. SO_BossShield caps each post-defence hit on its
 * enemy at 1 unless a combo-shield block applies.
 */
using System;
using UnityEngine;

public class SO_BossCannotDie : SkillOutcome
{
    private int monsterID;
    private float startX;
    private int monsterIndex;

    public SO_BossCannotDie()
    {
    }

    protected override void _Activate()
    {
        _enemyInstance.getMoney = true;
        _enemyInstance.mData.lootType = 0;

        _enemyInstance.dieEvent += DieFunc;
        RestoreGameplay.freeSaveEvent += FreeSaveFunc;

        EnemyInstance.blockPlayMonsterDieSound = true;
        startX = _enemyInstance.x;

        if (_enemyInstance.mData.haveEvolution)
        {
            // An evolving enemy records the id it evolves into.
            monsterID = _enemyInstance.mData.mData.evolveMonsterId;
        }
        else
        {
            monsterID = _enemyInstance.mData.mData.monsterId;
        }

        monsterIndex = _enemyInstance.mData.monsterIndex;
    }

    protected override void _DeActivate()
    {
        EnemyInstance.blockPlayMonsterDieSound = false;
    }

    public void partialActivate(int[] saveData)
    {
        for(int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
        {
            // If an enemy with the saved index is already in the battle zone, nothing is redrawn,
            // so no duplicate appears.
            if (Labyrinth.BattleZoneEnemy[i].mData.monsterIndex == saveData[2])
                return;
        }

        monsterID = saveData[0];
        startX = saveData[1] / 1000f;
        monsterIndex = saveData[2];
        // x comes back from thousandths: 1234 gives 1.234.
        Transform newEnemy = Labyrinth.Draw3DEnemyWithShadow(saveData[0], saveData[1] / 1000f);
        newEnemy.parent = RestoreGameplay.gameObjectDestoryEachGameT;
        RestoreGameplay.freeSaveEvent += FreeSaveFunc;
    }

    private void DieFunc(EnemyInstance enemyInstance)
    {
        if (_enemyInstance.mData.haveEvolution)
            return;

        UnityEngine.Object.Instantiate(_enemyInstance.monsterFaceT, _enemyInstance.effectPos, _enemyInstance.monsterFaceT.rotation).parent = RestoreGameplay.gameObjectDestoryEachGameT;
    }

    private void FreeSaveFunc(int[] saveArray, ref int saveCounter)
    {
        saveArray[saveCounter++] = 3;
        saveArray[saveCounter++] = 5;
        saveArray[saveCounter++] = monsterID;
        // Five ints per entry: 3 and 5 first, then id, x in thousandths truncated (1.2345 becomes
        // 1234) and index; saveCounter is advanced past all of them.
        saveArray[saveCounter++] = (int)(startX * 1000f);
        saveArray[saveCounter++] = monsterIndex;
    }
}

public class SO_BossShield : SkillOutcome
{
    public SO_BossShield()
    {
    }


    protected override void _Activate()
    {
        SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc;
    }


    protected override void _DeActivate()
    {
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
    }


    private void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oDamage, int elemet, EnemyInstance enemyInstance, bool isTesting, int attackType)
    {
        if (EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.comboShield)) { return; }
        if (attacker != null && attacker.HaveBlockThisEAType(EnemyAttributeType.specificComboShield)) { return; }
        // Example: a 350 hit becomes 1, while a hit of 0.5 stays as it is.
        if (enemyInstance == _enemyInstance && _skillStateSO.IsValid() == false && damage > 1f) { damage = 1f; }
    }
}
