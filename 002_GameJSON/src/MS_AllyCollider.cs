/*
 * Gives the collider the ally's size divided by 1.25 and layer 29.
 */
using UnityEngine;

public class MS_AllyCollider : MS_Collider
{
    public void Init(MS_MiniGame.Ally ally)
    {
        this.ally = ally;

        width = ally.width / 1.25f;
        height = ally.height / 1.25f;

        gameObject.layer = 29;

        _Init();
    }
}
