/*
 * Lists arena buffed monsters and forms the other half of the same two-tab pair as the defense
 * card view. On each entry, ShouldEnterScene rebuilds the adapter from ArenaManager's
 * buffedMonster list, creates a fresh ListPrefab, sizes its areas and then defers to the base
 * class. The ListPrefab callback writes the scroll position into a static field. That field is
 * zeroed before Setup, though, so the list always opens at the top.
 */
using UnityEngine;

public class Arena_BuffInformation_View : Arena_ListPrefab_View
{
    /// <summary>
    /// Updated by the ListPrefab scroll callback, but reset to 0 on every ShouldEnterScene before
    /// it is passed to Setup.
    /// </summary>
    private static float _storedPosition = 0;

    public Transform multiButtonTopMenuBarContainer_T;
    public Arena_MultiButtonTopMenuBar multiButtonTopMenuBar;

    /// <summary>
    /// This first adapter is replaced by _RenewAdapter before the list is built.
    /// </summary>
    ListViewAdapter adapter = new ListViewAdapter();

    public override void InfoPressed()
    {
        PresetDialog.Show.Arena_ArenaDescription(() =>
        {
            // Do Nothing
        }, "DIALOG_515");
    }

    public override void Setup(ViewData data = null)
    {
        base.Setup(data);
        _titleName = Locale.t("MENU_221");

        {
            multiButtonTopMenuBar = ResourcesManager.PrefabLoader.Load<Arena_MultiButtonTopMenuBar>(
                ResourcesManager.PrefabLoader.ID.Arena_TwoButtonTopMenuBar_Prefab,
                multiButtonTopMenuBarContainer_T
            );
            // The bool array marks tab 0 (MENU_221), this view, as the selected tab.
            multiButtonTopMenuBar.Setup(
                new string[] { Locale.t("MENU_221"), Locale.t("MENU_222") },
                TopButtonOnTapAction,
                new bool[] { true, false }
            );
        }
    }

    private void TopButtonOnTapAction(int buttonIndex)
    {
        switch (buttonIndex)
        {
            // Tab 0 is this view, so a tap on it does nothing.
            case 0:
                break;
            case 1:
                AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                ViewData viewData = new ViewData();
                ViewController.SwitchView(
                    ViewIndex.ARENA_AVAILABLE_DEFENSE_CARD,
                    viewData
                );
                break;
        }
    }

    public override bool ShouldEnterScene()
    {
        _RenewAdapter();

        // The callback records the scroll position as the user moves the list.
        listPrefab = ListPrefab.Create(transform, (float position) =>
        {
            _storedPosition = position;
        });
        _storedPosition = 0;
        listPrefab.scrollAreaRect = new Rect(0, 390, 640, 570 + Common.ARENA_BUFF_INFO_BUFFER_Y);
        listPrefab.canvasAreaRect = new Rect(0, 390, 640, 570 + Common.ARENA_BUFF_INFO_BUFFER_Y);
        listPrefab.dragDetectionLayerRect = new Rect(0, 390, 640, 570 + Common.ARENA_BUFF_INFO_BUFFER_Y);
        // Uses left alignment with 35 spacing between rows. The position passed in is always 0
        // because of the reset just above.
        listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionArenaBuffInformation_Prefab, _storedPosition, false, ScrollAlign.LEFT, spacing: 35, postSetup: true);
        // Refreshed after the rects and Setup so the scroll area matches the new sizes.
        listPrefab.RefreshScrollArea();

        listPrefab.transform.localPosition = new Vector3(listPrefab.transform.localPosition.x, listPrefab.transform.localPosition.y, 500);

        return base.ShouldEnterScene();
    }

    /// <summary>
    /// Taps on list rows are ignored.
    /// </summary>
    public override void OnItemTapped(object data, ScrollMenuOption listOption)
    {

    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        ViewController.SwitchView(backViewIndex != 0 ? backViewIndex : ViewIndex.ARENA_MENU);
        base.BackPressed();
    }

    void _RenewAdapter()
    {
        adapter = new ListViewAdapter();
        // A null or empty buffedMonster list leaves the new adapter empty, giving an empty list.
        if (ArenaManager.GetInstance().buffedMonster != null && ArenaManager.GetInstance().buffedMonster.Count > 0)
        {
            foreach (GameJSON.ArenaBuffedMonster _buffedMonster in ArenaManager.GetInstance().buffedMonster)
            {
                // Entries whose type is 2 are left out of the list.
                if (_buffedMonster.type != 2)
                {
                    adapter.Add(new ScrollMenuOptionArenaBuffInformation.Content(_buffedMonster, SortType.NONE));
                }
            }
        }
    }
}
