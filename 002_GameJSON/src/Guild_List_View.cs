/*
 * Lists the guilds in Game.runtimeData.guildList and lets the player send a join request to one of
 * them. Setup gives each guild an adapter entry whose action opens a detail dialog for that guild.
 * The list stores its scroll position in a static field, so the view reopens at the same spot. A
 * user under guild punishment is refused with a dialog. Otherwise the request is sent, and its
 * completion dialog returns to the list view.
 */
using UnityEngine;
public class Guild_List_View : ListView
{
    /// <summary>
    /// Static, so it outlives the view. The list's scroll callback updates it, and Setup passes it
    /// back as the starting position.
    /// </summary>
    private static float _storedPosition = 0;

    private ListViewAdapter adapter = new ListViewAdapter();

    public Guild_List_View()
    {
    }

    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);

        _titleName = Locale.t("LABEL_187");

        // A new adapter on every Setup, so entries from an earlier setup are not carried over.
        adapter = new ListViewAdapter();

        Game.runtimeData.guildList.ForEach(delegate (Guild guild)
        {
            // Each lambda captures the guild from its own iteration.
            Guild thisGuild = guild;
            adapter.Add(thisGuild, () => _AskSendRequest(thisGuild));
        });

        listPrefab = ListPrefab.Create(transform,
            delegate (float position)
            {
                _storedPosition = position;
            });

        listPrefab.Setup(adapter,
            ResourcesManager.PrefabLoader.ID.ScrollMenuOptionGuild_Prefab, _storedPosition,
            spaceBetweenOption: 35);
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        ViewController.SwitchView(ViewIndex.GUILD_MAIN);

        base.BackPressed();
    }

    #region IListView implementations.

    public override void OnItemTapped(object data, ScrollMenuOption listOption)
    {
        // Plays the click sound only; the request flow comes from the adapter actions.
        AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
    }

    #endregion

    private void _AskSendRequest(Guild guild)
    {
        // A fresh option built from the same prefab as the list rows, used as the dialog's
        // display.
        var popup = ResourcesManager.PrefabLoader.Load<ScrollMenuOptionGuild>(ResourcesManager.PrefabLoader.ID.ScrollMenuOptionGuild_Prefab);
        popup.Init(guild);

        // The cancel callback is empty, so dismissing the dialog does nothing further.
        PresetDialog.Show.Guild_Search_Show_Result(guild, popup.gameObject,
            delegate ()
            {
                _SendRequest(guild);
            },
            delegate ()
            {
            });
    }

    private void _SendRequest(Guild guild)
    {
        // A punished user only sees the punishment dialog, and no request is sent.
        if (Game.runtimeData.user.isGuildPunishment)
        {
            PresetDialog.Show.Guild_Punishment(delegate {});
        }
        else
        {
            ViewController.SwitchView(delegate ()
            {
                Game.GuildSystem.SendRequest(guild.guildId, delegate ()
                {
                    PresetDialog.Show.Guild_Send_Request_Competed(guild.name, delegate ()
                    {
                        // Returns to the guild list once the completion dialog is closed.
                        ViewController.SwitchView(ViewIndex.GUILD_LIST);
                    });
                });
            });
        }
    }
}
