/*
 * Swaps to the hover sprite on Hover and back to the normal sprite on Leave, then runs the base
 * Button handling.
 */
using UnityEngine;

public class SortingOptionButtonCore : Button
{
    public tk2dSprite button_Sprite;

    public override void Hover()
    {
        button_Sprite.SetSprite("menuOption-FilterButtonHover");
        base.Hover();
    }

    public override void Leave()
    {
        button_Sprite.SetSprite("menuOption-FilterButton");
        base.Leave();
    }
}
