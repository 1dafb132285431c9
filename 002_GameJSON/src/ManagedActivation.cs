/*
 * Keeps activations sorted by priority in four parallel lists that share indexes. Adding or
 * removing an entry first deactivates, from the top down, every entry above the point of change,
 * then reactivates from that point upward. This keeps the entries applied in ascending priority
 * order. Keys identify entries for DeActivate.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Priority stack of activations; higher priority sits at higher index and is activated last.
/// </summary>
public class ManagedActivation
{
    private List<VoidDelegate> activateDelegates = new List<VoidDelegate>(5);
    private List<VoidDelegate> deActivateDelegates = new List<VoidDelegate>(5);
    private List<object> keys = new List<object>(5);
    private List<int> prioritys = new List<int>(5);

    public ManagedActivation()
    {
    }

    public void Activate(VoidDelegate activateDelegate, VoidDelegate deactivateDelegate, int priority, object key)
    {
        // Stays -1 when no existing priority is greater, which sends the new entry to the end.
        int insertIndex = -1;
        for (int i = 0; i < prioritys.Count; ++i)
        {
            // Strictly less, so an equal priority goes after the existing ones.
            if (priority < prioritys[i])
            {
                insertIndex = i;
                prioritys.Insert(i, priority);
                keys.Insert(i, key);
                activateDelegates.Insert(i, activateDelegate);
                deActivateDelegates.Insert(i, deactivateDelegate);
                break;
            }
        }
        if (insertIndex == -1)
        {
            insertIndex = prioritys.Count;
            prioritys.Add(priority);
            keys.Add(key);
            activateDelegates.Add(activateDelegate);
            deActivateDelegates.Add(deactivateDelegate);
        }
        // For priorities [1, 3] and a new 2, the new entry goes to index 1. Priority 3 is
        // deactivated, then 2 and 3 are activated in that order.
        for (int i = prioritys.Count - 1; i > insertIndex; --i)
        {
            deActivateDelegates[i]();
        }
        for (int i = insertIndex; i < prioritys.Count; ++i)
        {
            activateDelegates[i]();
        }
    }

    public void DeActivate(object key)
    {
        // IndexOf uses Equals and returns the first match, so with duplicate keys one call removes
        // only the earliest entry.
        int index = keys.IndexOf(key);
        if (index == -1)
        {
            return;
        }
        // Unwinds from the highest priority down to and including the removed entry, then reapplies
        // what remains.
        for (int i = prioritys.Count - 1; i >= index; --i)
        {
            deActivateDelegates[i]();
        }
        keys.RemoveAt(index);
        deActivateDelegates.RemoveAt(index);
        activateDelegates.RemoveAt(index);
        prioritys.RemoveAt(index);
        for (int i = index; i < prioritys.Count; ++i)
        {
            activateDelegates[i]();
        }
    }

    /// <summary>
    /// Drops every entry without calling any deactivate delegate.
    /// </summary>
    public void Reset()
    {
        activateDelegates = new List<VoidDelegate>(5);
        deActivateDelegates = new List<VoidDelegate>(5);
        keys = new List<object>(5);
        prioritys = new List<int>(5);
    }

    /// <summary>
    /// Calls every deactivate delegate from the top down but keeps all entries in the lists.
    /// </summary>
    public void DeActivateAll()
    {
        for (int i = prioritys.Count - 1; i >= 0; --i)
        {
            deActivateDelegates[i]();
        }
    }
}
