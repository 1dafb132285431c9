/*
 * While active, shows a boss icon and registers itself as a block with the shared
 * Element1AlsoActAsElementTotal, creating and initialising that instance first when none exists;
 * deactivation removes the block.
 */
using UnityEngine;

public class BLockElement1AlsoActAsElementEA : NewEnemyAttribute
{
    public BLockElement1AlsoActAsElementEA()
    {
    }

    protected override void _Activate()
    {
        _enemyInstance.DisplayBossIcon(IconIndex.ICON086);
        if(Element1AlsoActAsElementTotal.instance == null)
        {
            Element1AlsoActAsElementTotal newS = new Element1AlsoActAsElementTotal();
            newS.Init();
        }
        Element1AlsoActAsElementTotal.Block(this);
    }

    protected override void _DeActivate()
    {
        Element1AlsoActAsElementTotal.UnBlock(this);
    }
}
