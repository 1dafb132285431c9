/*
 * While active, sets the puzzle's blockEat5Gem switch under this attribute and shows a boss icon;
 * deactivation clears the switch.
 */
using UnityEngine;

public class Block5GemWillDropLv2_EA : NewEnemyAttribute
{

    public Block5GemWillDropLv2_EA()
    {
    }

    protected override void _Activate()
    {
        Puzzle.blockEat5Gem.SetTrue(this);
        if (_enemyInstance != null)
        {
            _enemyInstance.DisplayBossIcon(IconIndex.ICON125);
        }
    }

    protected override void _DeActivate()
    {
        Puzzle.blockEat5Gem.SetFalse(this);
    }
}
