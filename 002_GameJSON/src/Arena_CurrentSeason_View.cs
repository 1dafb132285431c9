/*
 * Shows the player's standing in the current arena season (class label and icon, rank position and
 * rank score) above a scrollable list of that season's rewards. Setup fills the labels from the
 * ArenaManager singleton's current-season data, and ShouldEnterScene builds the reward list from
 * the same data. The outer top-bar buttons open the last-season and combat-reward views and pass
 * on this view's back target. The reward view opens only after a merchant-list request succeeds.
 */
using UnityEngine;
using TOS;
using GameJSON;

public class Arena_CurrentSeason_View : Arena_ListPrefab_View 
{
    public Button left_btn;
    public Button center_btn;
    public Button right_btn;

    public TextContent left_lbl;
    public TextContent center_lbl;
    public TextContent right_lbl;

    public Transform ListContainer;
    public Transform DetailListContainer;
    public Transform FullListContainer;
    
    public TextContent thisSeasonRankGp;
    public TextContent rankGp;
    public TextContent ranking;
    public TextContent rankScore;

    public tk2dSprite rankGpIcon;

    public ScrollMenuOptionArenaFacilityOwner arenaFacilityOwner;

    public Transform multiButtonTopMenuBarContainer_T;
    public Arena_MultiButtonTopMenuBar multiButtonTopMenuBar;

    private static float _storedPosition = 0;
    ListViewAdapter adapter = new ListViewAdapter();

    public override void InfoPressed()
    {
        PresetDialog.Show.Arena_ArenaDescription(delegate ()
        {
        }, "DIALOG_516");
    }

    public override void Setup(ViewData data = null)
    {
        base.Setup(data);
        _titleName = Locale.t("MENU_43");

        // The separate left, centre and right labels use the same keys as the top bar, and each is
        // committed after its text is set.
        left_lbl.Text = Locale.t("LABEL_1201");
        center_lbl.Text = Locale.t("LABEL_1202");
        right_lbl.Text = Locale.t("LABEL_1203");
        left_lbl.Commit();
        center_lbl.Commit();
        right_lbl.Commit();

        multiButtonTopMenuBar = ResourcesManager.PrefabLoader.Load<Arena_MultiButtonTopMenuBar>(ResourcesManager.PrefabLoader.ID.Arena_ThreeButtonTopMenuBar_Prefab, multiButtonTopMenuBarContainer_T);
        multiButtonTopMenuBar.Setup(
            new string[] { Locale.t("LABEL_1201"), Locale.t("LABEL_1202"), Locale.t("LABEL_1203") },
            TopButtonOnTapAction,
            new bool[] { false, true, false }
        );

        thisSeasonRankGp.Text = Locale.t("LABEL_1208");
        // A rank of 0 is treated as 1 for both the level label and the class icon, so rank 0 shows
        // ARENA_LEVEL_1 and the class for rank 1.
        int rank = ArenaManager.GetInstance().currentSeasonReard.rank;
        rankGp.Text = Locale.t("ARENA_LEVEL_" + (rank == 0 ? 1 : rank));
        int thisRank = ArenaManager.GetInstance().currentSeasonReard.playerRank;
        // Position formatting: 0 shows "-----", anything above 100000 shows "100000+", and the
        // rest is zero-padded to five digits, e.g. 42 gives "00042" and exactly 100000 gives
        // "100000".
        ranking.Text = thisRank == 0 ? "-----" : thisRank > 100000 ? "100000+" : thisRank.ToString("D5"); ;
        rankScore.Text = ArenaManager.GetInstance().arenaUser.rankScore.ToString();
        
        rankGpIcon.SetSprite(ArenaManager.GetInstance().GetClassSpriteName(ArenaManager.GetInstance().GetClassByRank(rank == 0 ? 1 : rank)));
        // The text must already be set here because the icon's x is the label's x minus its text
        // width, minus 15 more; y and z are kept.
        rankGpIcon.gameObject.transform.localPosition = new Vector3(rankGp.localPositionX - rankGp.GetTextWidth() - 15, rankGpIcon.gameObject.transform.localPosition.y, rankGpIcon.gameObject.transform.localPosition.z);
    }

    void TopButtonOnTapAction(int buttonIndex)
    {
        switch (buttonIndex)
        {
            case 0:
                AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                // Last season opens straight away, with no server request.
                ViewData viewData = new ViewData();
                viewData.backViewIndex = fgf.backViewIndex;

                ViewController.SwitchView(ViewIndex.ARENA_LAST_SEASON, viewData);
                break;
            case 1:
                break;
            case 2:
                AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                // The merchant list is fetched first; only the success callback opens the
                // combat-reward view, and the failure callback does nothing.
                Game.GetArenaMerchantList(
                    delegate()
                    {
                        ViewData _viewData = new ViewData();
                        _viewData.backViewIndex = fgf.backViewIndex;

                        ViewController.SwitchView(ViewIndex.ARENA_COMBAT_REWARD, _viewData);
                    },
                    delegate () { }
                );
                break;
        }
    }

    public override bool ShouldEnterScene()
    {
        // Stores 1 in the shared config each time this view is entered, before the list is built.
        Game.Config.arenaAwardViewIndex = 1;
        _RenewAdapter();

        listPrefab = ListPrefab.Create(ListContainer, delegate (float position)
        {
            _storedPosition = position;
        });

        _storedPosition = 0f;
        // Same rect layout as the record-detail list, but starting at y 380 with this view's own
        // buffer constant.
        listPrefab.scrollAreaRect = new Rect(0, 380, 640, 460 + Common.ARENA_CURRENT_SEASON_BUFFER_Y);
        listPrefab.canvasAreaRect = new Rect(0, 380, 640, 460 + Common.ARENA_CURRENT_SEASON_BUFFER_Y);
        listPrefab.dragDetectionLayerRect = new Rect(0, 380, 640, 460 + Common.ARENA_CURRENT_SEASON_BUFFER_Y);
        Vector3 startPos = listPrefab.dragDetectionLayer.transform.localPosition;
        listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionArenaReward_Prefab, _storedPosition, true, ScrollAlign.LEFT, 35f, true);
        listPrefab.RefreshScrollArea();
        listPrefab.transform.localPosition = new Vector3(listPrefab.transform.localPosition.x, listPrefab.transform.localPosition.y, 500f);

        return base.ShouldEnterScene();
    }

    public override void OnItemTapped(object data, ScrollMenuOption listOption)
    {
        // Tapping a reward row only logs a message.
        Debug.Log("Not Implemented");
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        // Falls back to ARENA_MENU when no back view was passed in.
        ViewController.SwitchView(fgf.backViewIndex != ViewIndex.NONE ? fgf.backViewIndex : ViewIndex.ARENA_MENU, null, null);
        base.BackPressed();
    }

    protected void _RefreshList()
    {
        listPrefab.ForceTop();
        _RenewAdapter();
        listPrefab.Refresh(adapter);
    }

    private void _RenewAdapter()
    {
        adapter = new ListViewAdapter();

        // One reward row per entry, in list order, built fresh on each call.
        foreach (ArenaReward reward in ArenaManager.GetInstance().currentSeasonReard.rewardList)
        {
            adapter.Add(new ScrollMenuOptionArenaReward.Content(reward), string.Empty);
        }
    }
}
