/*
 * Builds the friend hub menu: rows for friend search, the friend list and pending requests, plus a
 * Facebook invite row for Facebook-registered users. All rows and their navigation callbacks are
 * created in Setup, so OnItemTapped only plays the click sound. The friend-list and request rows
 * carry the user's newFriend and newFriendRequest counts in their content. The requests row
 * fetches from the server before switching views and clears the request counter afterwards.
 */
using UnityEngine;

public class Social_FriendMenu_View : ListView
{
    /// <summary>
    /// Static scroll offset, written by the list prefab and restored on each Setup.
    /// </summary>
    private static float _storedPosition = 0;

    public Social_FriendMenu_View()
    {
    }

    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);
        this._titleName = Locale.t("LABEL_280");
        ListViewAdapter adapter = new ListViewAdapter();
        adapter.Add(new ScrollMenuOptionWithIcon.Content(Locale.t("MENU_34"), MenuIcon.IconType.FRIEND_SEARCH, false, 0, false, ResourcesManager.PrefabLoader.ID.None, new Vector3(), false), delegate
        {
            ViewController.SwitchView(ViewIndex.SOCIAL_ID, null, null);
        }, string.Empty, -1);
        adapter.Add(new ScrollMenuOptionWithIcon.Content(Locale.t("MENU_37"), MenuIcon.IconType.FRIEND_LIST, false, Game.runtimeData.user.newFriend, false, ResourcesManager.PrefabLoader.ID.None, new Vector3(), false), delegate
        {
            View.ViewData viewData = new View.ViewData();
            // Sets the back target so the friend list's back navigation returns to this menu.
            viewData.backViewIndex = this.viewIdentifier;
            ViewController.SwitchView(ViewIndex.SOCIAL_FRIENDLIST, viewData);
        }, string.Empty, -1);
        adapter.Add(new ScrollMenuOptionWithIcon.Content(Locale.t("MENU_38"), MenuIcon.IconType.FRIEND_CONFIRM, false, Game.runtimeData.user.newFriendRequest, false, ResourcesManager.PrefabLoader.ID.None, new Vector3(), false), delegate
        {
            ViewController.SwitchView(delegate
            {
                // Requests are fetched before switching. The counter is zeroed and UserInfoUpdated
                // is called, so the count stored for the requests row is cleared.
                Game.GetFriendRequests(delegate
                {
                    Game.runtimeData.user.newFriendRequest = 0;
                    Game.UserInfoUpdated();
                    ViewController.SwitchView(ViewIndex.SOCIAL_FRIENDCONFIRM, null, null);
                });
            });
        }, string.Empty, -1);
        if (Game.runtimeData.registrationType == "facebook")
        {
            adapter.Add(new ScrollMenuOptionWithIcon.Content(Locale.t("LABEL_1482"), MenuIcon.IconType.FB_INVITE, false, 0, false, ResourcesManager.PrefabLoader.ID.None, new Vector3(), false), delegate
            {
                // Social is initialised before the prompt. OK asks for Facebook read permission;
                // cancel does nothing.
                Game.InitSocial();
                DialogBuilder dialogBuilder = new DialogBuilder();
                dialogBuilder.SetTitle(Locale.t("LABEL_1483"), 0f, 0f);
                dialogBuilder.SetMessage(Locale.t("LABEL_1484"), 0f, 0f);
                dialogBuilder.AddButton(Locale.t("LABEL_OK"), delegate
                {
                    Game.GetFBReadPermission();
                }, false, true, 500f, false, 0, false, false, string.Empty);
                dialogBuilder.AddButton(Locale.t("LABEL_CANCEL"), delegate
                {
                }, false, true, 500f, false, 0, false, false, string.Empty);
                dialogBuilder.Show(false, null, false, false, null);
            }, string.Empty, -1);
        }
        this.listPrefab = ListPrefab.Create(base.transform, delegate(float position)
        {
            Social_FriendMenu_View._storedPosition = position;
        });
        this.listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionWithIcon_Prefab, Social_FriendMenu_View._storedPosition, false, ScrollAlign.LEFT, 35f, false);
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        ViewController.SwitchView(ViewIndex.SOCIAL_MENU, null, null);
    }

    public override void OnItemTapped(object data, ScrollMenuOption listOption)
    {
        // Navigation is handled by each row's own delegate set up in Setup, so tapping here only
        // plays the click sound.
        AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
    }
}
