/*
 * Shows a shop screen of stages for sale, grouped into titled sections by stage category. Setup
 * loads UI textures and builds a grid whose scroll offset is kept in a static field. It fills the
 * grid through _RenewAdapter, which reads Game.runtimeData.purchaseStages, keeps only merchandise
 * whose sale window includes now, and groups it by category. Tapping an icon checks stock and the
 * sale time, then records the merchandise and current stage and opens the world map. Leaving the
 * view clears the shared stage list and the grouping dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StageSelling_NormalMenu_15_0_View : GridView
{

    /// <summary>
    /// Static, so the scroll offset outlives any single instance of the view; the grid's position
    /// callback writes it and Setup hands it back to the grid.
    /// </summary>
    static private float _storedPosition = 0;
    protected float GapBetweenRow;
    /// <summary>
    /// Joined with the numeric category to form each section's title key, so category 3 gives
    /// "LABEL_1438_3".
    /// </summary>
    private string titleTranslationPrefix = "LABEL_1438_";
    #region Implement GridView function
    private ListViewAdapter adapter;
    #endregion
    /// <summary>
    /// Maps a stage category to its merchandise that is on sale now; _RenewAdapter fills it,
    /// ShouldEnterScene reads it, and OnExitDidFinish clears it.
    /// </summary>
    private Dictionary<int, List<Merchandise>> categorizedStagePurchase = new Dictionary<int, List<Merchandise>>();

    public void SetStoredPosition(float i)
    {
        _storedPosition = i;
    }

    public float GetStoredPosition()
    {
        return _storedPosition;
    }

    public override void SetupTitleBar()
    {
        base.SetupTitleBar();
        titleBar.button.SetActive(false);
    }

    public override bool ShouldEnterScene()
    {
        // Chekc day up
        if (Game.runtimeData.purchaseStage.startTime.CompareTo(Common.UtcNow) >= 0 ||
            Game.runtimeData.purchaseStage.endTime.CompareTo(Common.UtcNow) <= 0)
        {
            ViewController.SwitchView(() =>
            {
                new DialogBuilder()
                    .SetTitle(Locale.t("DIALOG_416"))
                    .SetMessage(Locale.t("DIALOG_417"))
                    .AddButton(Locale.t("LABEL_BACK"), () =>
                {
                    ViewController.SwitchView(ViewIndex.SHOP_PURCHASEMERCHANT_MENU);
                })
                    .Show();
            });
            return false;
        }

        // Even when the raw list has items, entry is refused if none of them passed the
        // active-time filter and so no category was created.
        if (Game.runtimeData.purchaseStages.Count <= 0 || categorizedStagePurchase.Keys.Count <= 0)
        {
            DisplayMerchandiseEmptyDialog();
            return false;
        }

        return base.ShouldEnterScene();
    }

    public override void Setup(View.ViewData data = null)
    {
        _CheckAssets();
        base.Setup(data);
        _titleName = Locale.t("MENU_215");

        GridPrefabWithMovingTitle _gridPrefab = GridPrefabWithMovingTitle.Create(transform, (position) =>
        {
            SetStoredPosition(position);
        });
        gridPrefab = _gridPrefab;
        _RenewAdapter();
        // Pools one inventory card object per icon in every section, so sections of 4 and 2 icons
        // draw 6 objects; the cast relies on _RenewAdapter adding only sections to the adapter.
        List<GameObject> _addGameObjects = new List<GameObject>();
        for (int i = 0; i < adapter.Count; i++)
        {
            _addGameObjects.AddRange(Game.runtimeData.GetinventoryCardsPool(((GridPrefabWithMovingTitle_Section)adapter.GetData(i)).dataCardIcons.Count));
        }
        _gridPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab, LayoutGrid.COLUMN, GetStoredPosition(), GapBetweenRow, _addGameObjects);
    }

    public override void OnEnterDidFinish()
    {
        base.OnEnterDidFinish();
        Game.runtimeData.merchantEnterFromUserPurchase = false;
        // Clears the merchandise that OnIconTapped stores before it leaves for the world map.
        Game.runtimeData.selectedMerchandise = null;
    }

    public override void OnItemTapped(object data, GridOption gridOption)
    {
        OnIconTapped((DataCardIcon)data, (GridViewDataCardIcon)gridOption);
    }

    private void OnIconTapped(DataCardIcon dci, GridViewDataCardIcon gvdci)
    {
        // Remaining check
        if ((dci.merchandise.remaining <= 0) && (dci.merchandise.isInfiniteAmount == false))
        {
            // remining error
            AudioController.sfx.Play(TOS.SfxId.MENUITEM_BLOCK);
            PresetDialog.Basic.MessageOK(Locale.t("LABEL_1456")).Show();
            return;
        }

        // Time over check
        if (Common.getTimeStamp() < dci.merchandise.startTime || Common.getTimeStamp() > dci.merchandise.endTime)
        {
            // time error
            PresetDialog.Basic.MessageOK(Locale.t("LABEL_1410"),
                                                    () => ViewController.SwitchView(() =>
                                                    {
                                                        Game.GetPurchaseStageList(() =>
                                                        {
                                                            ViewController.SwitchView(ViewIndex.STAGESELLING_LOBBY_15_0);
                                                        }
                                                            , () =>
                                                        {
                                                            PresetDialog.Create.Network_Failed(() =>
                                                            {
                                                                ViewController.SwitchView(ViewIndex.SHOP_PURCHASEMERCHANT_MENU);
                                                            }).Show();
                                                        });
                                                    })).Show();
            return;
        }

        AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);

        Stage stage;
        // merchandiseContent holds the stage id; an unknown id leaves stage null, and the tap then
        // only plays the click sound.
        Game.database.stages.TryGetValue((int)dci.merchandise.merchandiseContent, out stage);
        if (stage != null)
        {
            Game.runtimeData.selectedMerchandise = dci.merchandise;
            Game.SetCurrentStage(stage, false);
            Game.SetCurrentZone(30, false);
            ViewController.SwitchView(ViewIndex.WORLDMAP_FLOOR);
        }
    }

    public override void OnExitDidFinish()
    {
        // Empties the shared runtime list, so it has to be filled again before this view is next
        // entered.
        Game.runtimeData.purchaseStages.Clear();
        categorizedStagePurchase.Clear();
        _UnloadAssets();
        // Drops the scroll lock and unlock callbacks so no handler stays registered after the view
        // exits.
        ViewController.SetOnLockScroll(null);
        ViewController.SetOnUnlockScroll(null);
        base.OnExitDidFinish();
    }

    public override bool BackPressedNShouldContinueListen()
    {
        MenuLayer.KillTutorMask();
        Owl.instance.Kill();
        DialogBuilder.Hide();

        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);

        // Returns to backViewIndex when one is set, otherwise to the stage-selling lobby;
        // BackPressed falls back to the merchant menu instead.
        if (backViewIndex != ViewIndex.INVALID)
        {
            ViewController.SwitchView(backViewIndex);
        }
        else
        {
            ViewController.SwitchView(ViewIndex.STAGESELLING_LOBBY_15_0);
        }
        return base.BackPressedNShouldContinueListen();
    }

    void DisplayMerchandiseEmptyDialog()
    {
        new DialogBuilder()
           .SetMessage(Locale.t("DIALOG_425"))
           .AddButton(Locale.t("LABEL_BACK"), () =>
            {
                ViewController.SwitchView(ViewIndex.SHOP_PURCHASEMERCHANT_MENU);
            })
            .Show();
    }

    private void _OnExpired()
    {
        DialogBuilder db = new DialogBuilder();
        db.SetTitle(Locale.t("DIALOG_416"))
          .SetMessage(Locale.t("DIALOG_417"))
          .AddButton(Locale.t("LABEL_OK"), () =>
          {
              // Switching to this view's own identifier reloads the same screen once the dialog is
              // dismissed.
              ViewController.SwitchView(viewIdentifier);
          })
          .Show();
    }

    protected override void _RefreshList()
    {
        _RenewAdapter();
    }

    private void _RenewAdapter()
    {
        for (int z = 0; z < Game.runtimeData.purchaseStages.Count; z++)
        {
            Merchandise ms = Game.runtimeData.purchaseStages[z];
            // Same inclusive window as the tap check; items outside it never reach a section.
            if (Common.getTimeStamp() >= ms.startTime && Common.getTimeStamp() <= ms.endTime)
            {
                if (!categorizedStagePurchase.ContainsKey(ms.stageCategory))
                {
                    categorizedStagePurchase.Add(ms.stageCategory, new List<Merchandise>());
                }
                // Items keep their order from purchaseStages within each category list.
                categorizedStagePurchase[ms.stageCategory].Add(ms);
            }
        }

        // Sorting the keys puts sections in ascending category order, so categories 5, 1 and 3 are
        // shown as 1, 3, 5.
        List<int> sequenceKeys = categorizedStagePurchase.Keys.ToList<int>();
        sequenceKeys.Sort();

        adapter = new ListViewAdapter();
        for (int i = 0; i < sequenceKeys.Count; i++)
        {
            int currentCategory = sequenceKeys[i];
            List<Merchandise> merchandiseList = categorizedStagePurchase[currentCategory];

            // A section is made for every category, even if the type filter below leaves it
            // without icons.
            var g = GridPrefabWithMovingTitle_Section.Create(transform, titleTranslationPrefix + currentCategory.ToString());
            for (int j = 0; j < merchandiseList.Count; j++)
            {
                // This view list display purchase_stage merchandise only.
                if (merchandiseList[j].merchantType != Merchandise.MerchantType.PURCHASE_STAGE)
                    continue;

                int stageId = (int)merchandiseList[j].merchandiseContent;
                bool isCleared = Game.runtimeData.completedStageIds.Contains(stageId);
                bool isPurchasable = (merchandiseList[j].remaining > 0 || merchandiseList[j].isInfiniteAmount) ? true : false;

                DataCardIcon dci;

                Stage theStage;
                Game.database.stages.TryGetValue(stageId, out theStage);
                if (theStage != null)
                {
                    // must display every floors
                    if (currentCategory == 1)
                    {
                        foreach (Floor floor in theStage.availableFloors)
                        {
                            dci = new DataCardIcon(merchandiseList[j], floor.monsterId, isCleared);
                            dci.SetInitAction(OnItemInit);
                            g.dataCardIcons.Add(dci);
                        }
                    }
                    else
                    {
                        int representativeIconId = 0;
                        // overrideIconValue is parsed as the icon id; a null or non-numeric value
                        // leaves the id at 0.
                        int.TryParse(merchandiseList[j].overrideIconValue, out representativeIconId);
                        dci = new DataCardIcon(merchandiseList[j], representativeIconId, isCleared);
                        dci.SetInitAction(OnItemInit);
                        g.dataCardIcons.Add(dci);
                    }
                }

            }
            // Each section is added with an empty label, since its title comes from the section
            // itself.
            adapter.Add(g, string.Empty);
        }
    }

    protected override bool _ShowFilter()
    {
        return false;
    }

    public override void BackPressed()
    {
        if (backViewIndex != ViewIndex.INVALID)
        {
            ViewController.SwitchView(backViewIndex);
        }
        else
        {
            ViewController.SwitchView(ViewIndex.SHOP_PURCHASEMERCHANT_MENU);
        }

        DialogBuilder.Hide();
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        base.BackPressed();
    }

    public void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        // Every icon is made enabled and selectable, whatever its stock; OnIconTapped does the
        // stock and time checks at tap time.
        prefab.enable = true;
        prefab.canSelect = true;
    }

    private void _CheckAssets()
    {
        // Loads the textures in liquidableAssets; _UnloadAssets releases the same set in
        // OnExitDidFinish.
        ResourcesManager.TextureLoader.LoadUIMaterialsTextures(liquidableAssets);
    }

    private void _UnloadAssets()
    {
        ResourcesManager.TextureLoader.UnloadUIMaterialsTextures(liquidableAssets, true);
    }
}
