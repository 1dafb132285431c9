/*
 * Shows the co-op floor groups as a scrolling list with one entry per key of
 * Game.runtimeData.multiplayFloorCoopList. ShouldEnterScene refuses entry and falls back to the
 * normal co-op menu when that map is null or empty; otherwise it sets the multiplayer header.
 * Tapping a group stores that group's floors in runtimeData.multiplayCurrentfloorList and switches
 * to the floor list view. The scroll position is kept in a static field, so returning to this view
 * restores it.
 */
using UnityEngine;
using System.Collections.Generic;
using TOS;

public class CoopPlay_FloorGroupList_View : ListView
{
    /// <summary>
    /// Static, so it outlives each view instance; the list callback updates it and Setup passes it
    /// back as the starting position.
    /// </summary>
    private static float _storedPosition = 0;

    public CoopPlay_FloorGroupList_View(){}

    public override bool ShouldEnterScene()
    {
        // Returning false after switching views cancels entry into this view.
        if (Game.runtimeData.multiplayFloorCoopList == null || Game.runtimeData.multiplayFloorCoopList.Count == 0)
        {
            ViewController.SwitchView(ViewIndex.COOPPLAY_NORMALMENU);
            return (false);
        }
        
        // Inside the multiplayer lobby the view takes the multiplayer type and blocks the footer.
        if(Game.runtimeData.isInMultiPlayLobby)
        {
            viewType = ViewType.MULTIPLAY;
            blockFooter = true;
        }
        
        SetHeader();
        return base.ShouldEnterScene();
    }
    
    public void SetHeader()
    {
        MenuLayer.GetHeader().SetCoorp(true);
        // Fills the co-op header with the user's multiplayer scores, wins, current streak, group
        // and subgroup.
        MenuLayerMultiPlayHeader.UpdateInfo("------", Game.runtimeData.user.multiplayRecordData.scores.ToString(), Game.runtimeData.user.multiplayRecordData.wins.ToString(), Game.runtimeData.user.currentStreak.ToString(), false, Game.runtimeData.user.multiplayGroup, Game.runtimeData.user.multiplaySubGroup);
        MenuLayerMultiPlayHeader.SetShareButton(false);
    }

    public override void Setup(ViewData data = null)
    {
        base.Setup(data);
        _titleName = Locale.t("MENU_49");

        ListViewAdapter adapter = new ListViewAdapter();
        foreach (KeyValuePair<string, List<Floor>> floorList in Game.runtimeData.multiplayFloorCoopList)
        {
            // This local is what each tap delegate captures, so each entry hands over its own
            // group's list.
            List<Floor> _floors = floorList.Value;
            // The group key is the label, wrapped in a rich-text size tag.
            adapter.Add(new ScrollMenuOptionBasic.Content("<size=24>" + floorList.Key + "</size>"), delegate
                        {
                            Game.runtimeData.multiplayCurrentfloorList = _floors;
                            ViewController.SwitchView(ViewIndex.COOPPLAY_FLOORLIST, thisView);
                        });
        }

        // Each scroll reports its position, which is saved for the next Setup.
        listPrefab = ListPrefab.Create(gameObject.transform, delegate(float position) { _storedPosition = position; });
        listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionBasic_Prefab, _storedPosition, false, ScrollAlign.LEFT, 35f);
    }

    public override float OnExit()
    {
        // The co-op header stays on only while moving to a view whose index lies between
        // COOPPLAY_FLOORLIST and COOPPLAY_EMOJI_SETTING; any other target turns it off.
        if (ViewController.nextViewIndex < ViewIndex.COOPPLAY_FLOORLIST || ViewController.nextViewIndex > ViewIndex.COOPPLAY_EMOJI_SETTING)
        {
            MenuLayer.GetHeader().SetCoorp(false);
        }
        return base.OnExit();
    }

    /// <summary>
    /// Only plays the click sound; the adapter delegates handle navigation.
    /// </summary>
    public override void OnItemTapped(object data, ScrollMenuOption listOption)
    {
        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        // Back leads to the room setting view, not to the view this one was entered from.
        ViewController.SwitchView(ViewIndex.COOPPLAY_ROOMSETTING, thisView);
    }
}
