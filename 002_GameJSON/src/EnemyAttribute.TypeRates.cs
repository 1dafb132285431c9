/*
 * Declares static shared lists of blocked enemy attribute types and rates, plus a fourteen-slot
 * float array of rate modifiers.
 */
using System.Collections.Generic;

public abstract partial class EnemyAttribute 
{
    private static List<EnemyAttributeType> blockedEnemeyAttributeType = new List<EnemyAttributeType>();
    private static List<int> blockedEnemeyAttributeRate = new List<int>();
    private static float[] modifyEnemeyAttributeRate = new float[14];
}
