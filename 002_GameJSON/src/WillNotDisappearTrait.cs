/*
 * Makes a killed enemy leave a visible copy of itself behind. Activation makes the enemy give
 * money with loot type 0, hooks its death and the free-save event, and mutes monster death sounds
 * for every enemy. On death a copy of the face transform is spawned and the enemy's renderer is
 * hidden. FreeSaveFunc records the monster ID, start x and index so that partialActivate can
 * redraw the body after a restore. For an enemy that will evolve, the evolved monster ID is
 * recorded and the flags are reapplied after evolution.
 */
using UnityEngine;

public class WillNotDisappearTrait : EnemyTrait
{
    int monsterID;
    float startX;
    int monsterIndex;
    EnemyInstance _enemyInstance;

    public WillNotDisappearTrait() { }

    public void Activate(EnemyInstance enemyInstance)
    {
        MutualActivateBeforeBossDie(enemyInstance);
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = 1;
        saveArray[saveArrayCounter++] = 2;
    }

    public override void Load(int[] saveArray, EnemyInstance enemyInstance)
    {
        MutualActivateBeforeBossDie(enemyInstance);
    }

    void MutualActivateBeforeBossDie(EnemyInstance enemyInstance)
    {
        _enemyInstance = enemyInstance;
        _enemyInstance.getMoney = true;
        _enemyInstance.mData.lootType = 0;
        _enemyInstance.dieEvent += DieFunc;
        RestoreGameplay.freeSaveEvent += FreeSaveFunc;
        EnemyInstance.blockPlayMonsterDieSound = true;

        // Start x is saved as x times 1000, truncated: 1.2345 is stored as 1234 and restored as
        // 1.234.
        startX = _enemyInstance.x;

        if (_enemyInstance.mData.haveEvolution == true) {
            monsterID = _enemyInstance.mData.mData.evolveMonsterId;
            SkillInstance.afterEvolveEvent += AfterEvolveFunc;
        }
        else {
            monsterID = _enemyInstance.mData.mData.monsterId;
        }
        monsterIndex = _enemyInstance.mData.monsterIndex;
        enemyInstance.willNotDisappearAfterDead = true;
    }

    public void partialActivate(int[] saveData)
    {
        monsterID = saveData [0];
        startX = (float)saveData [1] / 1000f;
        monsterIndex = saveData [2];
        // If an enemy with this index is still in the battle zone, nothing is drawn and the save
        // hook is not added.
        for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++) {
            if (Labyrinth.BattleZoneEnemy [i].mData.monsterIndex == monsterIndex) {
                return;
            }
        }

        Transform effectT = Labyrinth.Draw3DEnemyWithShadow (monsterID, startX);
        effectT.parent = RestoreGameplay.gameObjectDestoryEachGameT;

        RestoreGameplay.freeSaveEvent += FreeSaveFunc;
    }

    void AfterEvolveFunc()
    {
        SkillInstance.afterEvolveEvent -= AfterEvolveFunc;
        _enemyInstance.willNotDisappearAfterDead = true;
        _enemyInstance.getMoney = true;
        _enemyInstance.mData.lootType = 0;
        _enemyInstance.dieEvent += DieFunc;
        // The evolved enemy is pointed back at this trait.
        _enemyInstance.trait = this;
    }

    void DieFunc(EnemyInstance enemyInstance)
    {
        // While haveEvolution is true, the death is the pre-evolution one, so no copy is left.
        if (_enemyInstance.mData.haveEvolution == true)
            return;
        Transform effectT = GameObject.Instantiate(_enemyInstance.monsterFaceT, _enemyInstance.effectPos, _enemyInstance.monsterFaceT.rotation) as Transform;
        effectT.parent = RestoreGameplay.gameObjectDestoryEachGameT;
        _enemyInstance.myR.enabled = false;
    }

    void FreeSaveFunc(int[] saveArray, ref int saveCounter)
    {
        // Five values are written; the last three are the ones partialActivate reads from
        // saveData[0] to saveData[2].
        saveArray[saveCounter++] = 3;
        saveArray[saveCounter++] = 5;
        saveArray[saveCounter++] = monsterID;
        saveArray[saveCounter++] = (int)(startX * 1000);
        saveArray[saveCounter++] = monsterIndex;
    }
}
