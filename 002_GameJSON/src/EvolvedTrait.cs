/// <summary>
/// Gives an evolved enemy the kill coins and loot of its parent monster. Init and Load both scan
/// the current wave's enemy list for entries whose monsterId equals the parent ID. For every match
/// they copy killCoin into mMoney and run CalculateLoot with that entry's loot, so mMoney ends as
/// the last match's coins and nothing changes when no entry matches. Load also sets the instance's
/// evolved flag to 1. Save appends three ints, the last being the parent ID.
/// </summary>
public class EvolvedTrait : EnemyTrait
{
    int parentID;

    public EvolvedTrait() {}

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = 2;
        saveArray[saveArrayCounter++] = 1;
        saveArray[saveArrayCounter++] = parentID;
    }

    public override void Load(int[] saveArray, EnemyInstance enemyInstance)
    {
        parentID = saveArray[1];
        enemyInstance.evolved = 1;
        for (int i = 0; i < Game.runtimeData.currentWave.enemies.Count; i++) {
            if (Game.runtimeData.currentWave.enemies[i].monsterId == parentID) {
                enemyInstance.mData.mMoney = Game.runtimeData.currentWave.enemies[i].killCoin;
                enemyInstance.mData.CalculateLoot(Game.runtimeData.currentWave.enemies[i].lootItem);
            }
        }
    }

    public void Init(int parentID, EnemyInstance enemyInstance)
    {
        this.parentID = parentID;
        for (int i = 0; i < Game.runtimeData.currentWave.enemies.Count; i++) {
            if (Game.runtimeData.currentWave.enemies[i].monsterId == parentID) {
                enemyInstance.mData.mMoney = Game.runtimeData.currentWave.enemies[i].killCoin;
                enemyInstance.mData.CalculateLoot(Game.runtimeData.currentWave.enemies[i].lootItem);
            }
        }
    }
}
