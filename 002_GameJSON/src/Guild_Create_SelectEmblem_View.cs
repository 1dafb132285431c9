/*
 * Emblem picker used during guild creation: keeps its scroll position in a static field, stores
 * the chosen emblem in runtime data, and goes back to name input.
 */
using UnityEngine;

public class Guild_Create_SelectEmblem_View : Guild_SelectEmblem_View
{
    private static float _storedPosition = 0;

    public override void SetStoredPosition(float i)
    {
        _storedPosition = i;
    }

    public override float GetStoredPosition()
    {
        return _storedPosition;
    }

    public override void OnSelectedCompleted(GuildEmblem data)
    {
        Game.runtimeData.guildStoredEmblem = data;
        ViewController.SwitchView(ViewIndex.GUILD_CREATE);
    }

    public override ViewIndex GetBackViewIndex()
    {
        return ViewIndex.GUILD_CREATE_NAMEINPUT;
    }
}
