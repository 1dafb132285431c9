/*
 * Base for enemy attributes, with shared static state that other code uses to block attribute
 * types or change their rates. Subclasses implement Activate against an EnemyInstance. Two static
 * lists pair each blocked type with a block rate at the same index, and every add or remove
 * changes both together. A static float array adds up a rate modifier for each type.
 */
using UnityEngine;

public abstract partial class EnemyAttribute
{

    public bool OnGoingWaveSkill = false;
    public int WaveSkillIconId = 0;

    public EnemyAttributeType enemyAttributeType;

    public bool isDeActivated = false;

    #region Global Attribute System
    protected bool activated = false;

    public abstract void Activate(EnemyInstance enemyInstance);

    public virtual void GetEnemeyWithSpecificAttribute(
        EnemyAttributeType enemeyAttributeType, ref EnemyAttribute[] enemyAttribute,
        ref int[] enemyInstanceIndex, ref int counter)
    {
        ;
    }

    // for external API block enemey get specific attr
    public static void AddBlockEnemeyAttributeType(EnemyAttributeType type,
        int blockRate = -1)
    {
        // Both lists get an entry together so an index always refers to the same type and rate
        // pair.
        blockedEnemeyAttributeType.Add(type);
        blockedEnemeyAttributeRate.Add(blockRate);
    }

    public static void ReInitEnemeyAttributeRate()
    {
        // Resets all modifiers to zero; the array has room for type values 0 to 13 only.
        modifyEnemeyAttributeRate = new float[14];
    }

    public static void AddModifyEnemeyAttributeRate(EnemyAttributeType type,
        float rate)
    {
        // Adds to the current value, so two calls of 0.1 and 0.2 give 0.3.
        modifyEnemeyAttributeRate[(int)type] += rate;
    }

    public static float GetModifyEnemeyAttributeRate(EnemyAttributeType type)
    {
        return
            modifyEnemeyAttributeRate[(int)type];
    }

    // for external API cancelling block enemey get specific attr
    public static void RemoveAllBlockEnemeyAttributeType(EnemyAttributeType type,
        int blockRate = -1)
    {
        for (int i = 0; i < blockedEnemeyAttributeType.Count; i++)
        {
            if (blockedEnemeyAttributeType[i] == type
                && blockedEnemeyAttributeRate[i] == blockRate)
            {
                blockedEnemeyAttributeType.RemoveAt(i);
                blockedEnemeyAttributeRate.RemoveAt(i);
                // Steps back so the entry that moved into slot i is checked too, which removes
                // every matching pair.
                --i;
            }
        }
    }

    // for external API cancelling block enemey get specific attr
    public static void RemoveBlockEnemeyAttributeType(EnemyAttributeType type,
        int blockRate = -1)
    {
        for (int i = 0; i < blockedEnemeyAttributeType.Count; i++)
        {
            // A match needs both the type and the rate; the default -1 matches only entries added
            // with -1.
            if (blockedEnemeyAttributeType[i] == type
                && blockedEnemeyAttributeRate[i] == blockRate)
            {
                blockedEnemeyAttributeType.RemoveAt(i);
                blockedEnemeyAttributeRate.RemoveAt(i);
            }
        }
    }

    // check if this enemey attr have been blocked
    public static bool HaveBlockedThisType(EnemyAttributeType type)
    {
        for (int i = 0; i < blockedEnemeyAttributeType.Count; i++)
        {
            if (blockedEnemeyAttributeType[i] == type)
            {
                return true;
            }
        }
        return false;
    }

    // check if this enemey attr have been blocked
    // AND output the blockRate that block this attr
    protected static bool HaveBlockedThisType(EnemyAttributeType type,
        ref int[] blockRate)
    {
        // Sized for the worst case, where every entry matches; with 5 entries and 2 matches, the
        // rates fill slots 0 and 1.
        blockRate = new int[blockedEnemeyAttributeType.Count];
        int numbOfBlockRate = 0;

        for (int i = 0; i < blockedEnemeyAttributeType.Count; i++)
        {
            if (blockedEnemeyAttributeType[i] == type)
            {
                blockRate[numbOfBlockRate++] = blockedEnemeyAttributeRate[i];
            }
        }
        if (numbOfBlockRate != 0)
        {
            // Passes the filled count and the unused length, 2 and 3 in the example, to cut the
            // array down to its matches.
            blockRate = ArrayLib.RemoveRange(blockRate, numbOfBlockRate, blockRate.Length - 
                numbOfBlockRate);
            return true;
        }
        // With no match, blockRate keeps its full length, filled with zeros.
        return false;
    }

    #endregion
    public void SetActivted(bool input)
    {
        activated = input;
    }
}
