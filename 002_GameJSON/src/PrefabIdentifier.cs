/*
 * Tags a prefab with a numeric category; on Awake, an instance left at NONE logs an error and
 * destroys its own GameObject.
 */
using UnityEngine;

public class PrefabIdentifier : MonoBehaviour
{
    /// <summary>
    /// NONE is 0, the enum's default value, so an unassigned field triggers the check in Awake.
    /// </summary>
    public Type type;
    public enum Type : int
    {
        NONE                  = 0,
        MENU_OPTION_DUNGEON   = 1001,
        MENU_OPTION_STAGE     = 1002,
        MENU_OPTION_BASIC     = 1003,
        MENU_OPTION_CARD      = 1004,
        MENU_OPTION_PLAYER    = 1005,
        MENU_OPTION_ROOM      = 1006,
	    MENU_OPTION_FLOOR_WITH_MONSTER= 1007,
        AUDIO_SOURCE_TEMPLATE= 8001,
    }

    private void Awake()
    {
        if (type == Type.NONE)
        {
            Watchdog.LogError("Missing Identifier, destroy the prefab");
            Destroy(gameObject);
        }
    }
}
