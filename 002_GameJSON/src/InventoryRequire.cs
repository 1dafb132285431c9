/*
 * Picks the inventory that is over capacity and opens the GENERAL_BOXFULL view for it. It also
 * keeps a callback that Back runs later. The instance stores itself in the shared runtime data as
 * it is built.
 */
using System;
using ResourcesManager;
using static Core;
using UnityEngine;
using TOS;

public class InventoryRequire
{
    public enum InventoryType { CARD_INVENTORY, RUNE_INVENTORY, ESSENCE_INVENTORY }
    private Action _backAction;

    public InventoryRequire(Action backAction)
    {
        _backAction = backAction;
        Game.runtimeData.inventoryRequire = this;
        InventoryType type = InventoryType.CARD_INVENTORY;
        // Checked in order card, rune, essence, so the first one over capacity wins. The test is
        // strictly greater, so equal to max is not over. If none is over, the type stays
        // CARD_INVENTORY.
        if (Game.runtimeData.user.inventory.currentCapacity > Game.runtimeData.user.inventory.maxCapacity)
        {
            type = InventoryType.CARD_INVENTORY;
        }
        else if (Game.runtimeData.user.runesInventory.currentCapacity > Game.runtimeData.user.runesInventory.maxCapacity)
        {
            type = InventoryType.RUNE_INVENTORY;
        }
        else if (Game.runtimeData.user.runesEssenceInventory.currentCapacity > Game.runtimeData.user.runesEssenceInventory.maxCapacity)
        {
            type = InventoryType.ESSENCE_INVENTORY;
        }
        Execute(type);
    }

    private void Execute(InventoryType type = InventoryType.CARD_INVENTORY)
    {
        View.ViewData data = new View.ViewData();
        // The enum travels as its default int value: card 0, rune 1, essence 2.
        data.customInt = (int)type;
        ViewController.SwitchView(ViewIndex.GENERAL_BOXFULL, data);
    }

    public void Back()
    {
        // Back does nothing when no callback was given.
        if (_backAction != null)
        {
            _backAction.Invoke();
        }
    }
}
