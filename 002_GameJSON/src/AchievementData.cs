/*
 * Holds one integer, set through the one-argument constructor.
 */
using UnityEngine;

public class AchievementData
{
    public int i;

    public AchievementData()
    {
    }

    public AchievementData(int num)
    {
        this.i = num;
    }
}
