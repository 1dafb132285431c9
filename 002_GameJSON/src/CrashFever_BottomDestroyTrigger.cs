/*
 * Destroys any runestone entering this trigger, first removing it from the minigame's pool list
 * for its element so that list keeps no destroyed objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrashFever_BottomDestroyTrigger : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.GetComponent<CrashFever_Runestone>() != null)
        {
            var runestone = collision.gameObject.GetComponent<CrashFever_Runestone>();
            CrashFever_Minigame.instance.runestonePoolList[runestone.element].Remove(runestone);
            Destroy(runestone.gameObject);
        }
    }
}
