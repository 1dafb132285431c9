/*
 * Keeps a reusable set of GPItem objects, each instantiated from one prefab, and hands them out
 * round robin. The constructor creates every item up front, passes each new GameObject to an
 * optional setup action and calls InitForPool on it. GetItem scans from the slot after the last
 * one returned, and grows the array through Resize when no item is free. Resize creates new items
 * the same way as the constructor.
 */
using System;
using UnityEngine;


public class Pool
{
    public GPItem[] items;
    /// <summary>
    /// Starts at -1, so the first GetItem checks slot 0 first.
    /// </summary>
    public Int32 counter = -1;

    private UnityEngine.Object _prefab;
    private Action<GameObject> _action;


    public Pool(UnityEngine.Object prefab, int poolSize, Action<GameObject> action = null)
    {
        _prefab = prefab;
        _action = action;
        items = new GPItem[poolSize];

        for (int i = 0; i < items.Length; i++)
        {
            GameObject itemObject = (GameObject)GameObject.Instantiate(_prefab);
            // The action runs before the component lookup, so it can add its own GPItem; otherwise
            // one is added here.
            if (action != null)
            {
                action(itemObject);
                items[i] = itemObject.GetComponent<GPItem>();
                if (items[i] == null)
                    items[i] = itemObject.AddComponent<GPItem>();
            }
            else
                items[i] = itemObject.AddComponent<GPItem>();
            items[i].InitForPool();
        }
    }

    public GPItem GetItem()
    {
        // Makes at most one full lap. Example: with 4 items and counter 2, the slots are checked
        // in the order 3, 0, 1, 2.
        for (int i = 0; i < items.Length; i++)
        {
            if (++counter >= items.Length)
            {
                counter = 0;
            }
            if (items[counter].isFree)
                return items[counter];
        }

        // Grows by 40% plus one and returns the first new slot. Example: 10 items become
        // (int)(10*1.4+1) = 15, and items[10] is returned. An empty pool becomes 1 item, and
        // items[0] is returned.
        int index = items.Length;
        Resize((int)(index * 1.4f + 1));
        return items[index];
    }

    public void Resize(int newSize)
    {
        Debug.Log("poolResized");
        GPItem[] newPool = new GPItem[newSize];
        // Existing items are carried over unchanged; only the slots past the old length are
        // instantiated.
        for (int i = 0; i < items.Length; i++)
        {
            newPool[i] = items[i];
        }
        for (int i = items.Length; i < newPool.Length; i++)
        {
            GameObject itemObject = (GameObject)GameObject.Instantiate(_prefab);
            if (_action != null)
                _action(itemObject);
            newPool[i] = itemObject.GetComponent<GPItem>();
            if (newPool[i] == null)
                newPool[i] = itemObject.AddComponent<GPItem>();
            newPool[i].InitForPool();
        }
        items = newPool;
    }
}
