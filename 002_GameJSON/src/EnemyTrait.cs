/*
 * Base for enemy traits that write themselves into an int save array and rebuild from one; the
 * factory table turns a saved index into a new trait, with index 0 giving null.
 */
using UnityEngine;

public abstract class EnemyTrait
{
    public abstract void Save(int[] saveArray, ref int saveArrayCounter);
    public abstract void Load(int[] saveArray, EnemyInstance enemyInstance);

    /// <summary>
    /// 讀檔時用
    /// </summary>
    public static EnemyTraitDelegate[] initEnemyTrait = new EnemyTraitDelegate[] 
        {
            () => { return null; }, 

            () => { return new EvolvedTrait(); }, 

            () => { return new WillNotDisappearTrait(); }, 
        };
}
