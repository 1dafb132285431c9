/*
 * Shows a grid of the monster cards allowed for arena defense, under a two-tab bar whose first tab
 * switches to the buff information view. CreateDataCardList builds the entries from the monster
 * database. OnItemInit labels each grid cell with the monster name, and OnIconTapped pops up the
 * tapped card. The scroll position lives in a static field, so every instance of this view shares
 * it and it survives the view being recreated. WillEnter resizes the grid areas after the base
 * class has run its own entry steps.
 */
using System.Collections.Generic;
using UnityEngine;

public class Arena_AvailableDefenseCard_View : Arena_Inventory_BaseGrid_View
{
    /// <summary>
    /// Static, so it is kept across instances of this view. It is separate from the static field of
    /// the same name in Arena_BuffInformation_View.
    /// </summary>
    private static float _storedPosition = 0;
    public Transform multiButtonTopMenuBarContainer_T;
    public Arena_MultiButtonTopMenuBar multiButtonTopMenuBar;

    public override void SetStoredPosition(float i)
    {
        _storedPosition = i;
    }

    public override float GetStoredPosition()
    {
        return _storedPosition;
    }

    public override void SetupTitleBar()
    {
        base.SetupTitleBar();
        // Runs after the base call so that it changes the title bar the base class has just set
        // up.
        titleBar.button.SetArenaHomeBtn(false);
    }

    protected override bool _ShowFilter()
    {
        return false;
    }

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
        // The title uses the same key as the second tab label, which is the tab this view stands
        // for.
        _titleName = Locale.t("MENU_222");
        {
            multiButtonTopMenuBar = ResourcesManager.PrefabLoader.Load<Arena_MultiButtonTopMenuBar>(
                ResourcesManager.PrefabLoader.ID.Arena_TwoButtonTopMenuBar_Prefab,
                multiButtonTopMenuBarContainer_T
            );
            // Tab 0 (MENU_221) is the buff information view and tab 1 (MENU_222) is this view. The
            // bool array marks index 1 as the selected tab; the buff view passes the mirror value
            // { true, false }.
            multiButtonTopMenuBar.Setup(
                new string[] { Locale.t("MENU_221"), Locale.t("MENU_222") },
                TopButtonOnTapAction,
                new bool[] { false, true }
            );
        }
    }

    private void TopButtonOnTapAction(int buttonIndex)
    {
        switch (buttonIndex)
        {
            // Only tab 0 leads anywhere, switching with an empty ViewData. Tab 1 is this view, so
            // a tap on it does nothing.
            case 0:
                AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                ViewData viewData = new ViewData();
                ViewController.SwitchView(
                    ViewIndex.ARENA_BUFF_INFORMATION,
                    viewData
                );
                break;
            case 1:
                break;
        }
    }

    public override List<DataCardIcon> CreateDataCardList()
    {
        var dataList = new List<DataCardIcon>();
        foreach (Monster monster in Game.database.monsters.Values)
        {
            // Ids below 50000 pass only if ArenaManager does not ban them for defense. For
            // example, id 49999 is listed when not banned, while 50000 is never listed.
            if (monster.monsterId < 50000 && !ArenaManager.GetInstance().isDefenseMonsterBanned(monster))
            {
                DataCardIcon dataCard = new DataCardIcon(DataCardIcon.Type.MONSTER_CARD, monster.monsterId);
                dataCard.card.SetAllMax();
                dataList.Add(dataCard);
            }
        }
        return dataList;
    }
    public override void OnItemInit(
        DataCardIcon data, GridViewDataCardIcon prefab
    )
    {
        // The plain bottom text and the favourite marker are hidden, and the masked bottom text is
        // shown instead. It carries the name of a Monster built from the cell's setupIndex.
        prefab.addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = true;
        prefab.addOn.myFav.gameObject.SetActive(false);
        prefab.addOn.BotText_TC.gameObject.SetActive(false);
        prefab.addOn.BotTextForMask_TC.gameObject.SetActive(true);
        var monster = new Monster(data.setupIndex);
        prefab.SetBotTextForMask(monster.monsterIdName);
    }

    public override void OnIconTapped(
        DataCardIcon data, GridViewDataCardIcon prefab
    )
    {
        // Nothing plays or opens for an empty entry or an entry without a card.
        if (data != null && data.card != null)
        {
            AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
            CardViewController.PopUp(data.card, prefab, () => { }, null);
        }
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        // A backViewIndex of 0 counts as unset, so the view falls back to the arena menu. The
        // switch is made before base.BackPressed runs.
        ViewController.SwitchView(backViewIndex != 0 ? backViewIndex : ViewIndex.ARENA_MENU);
        base.BackPressed();
    }

    /// <summary>
    /// Offers a single "View" option. That option opens the card against CardOptions_View.cardIcon
    /// rather than the prefab passed in.
    /// </summary>
    public void PopUpOverlay(Card card, GridViewDataCardIcon prefab)
    {
        List<CardOptions_View.Option> buttons = new List<CardOptions_View.Option>();

        // View 
        buttons.Add(new CardOptions_View.Option(Locale.t("MENU_40"), () =>
        {
            AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
            CardViewController.PopUp(card, CardOptions_View.cardIcon, () => { }, null);

        }));

        CardOptions_View.Prompt(null, card, buttons);
    }
    public override void WillEnter()
    {
        base.WillEnter();
        // The scroll area starts at y 360 while the canvas and the drag layer start at 350. All
        // three are 625 wide and 600 plus the buffer constant tall.
        gridPrefab.scrollAreaRect = new Rect(0, 360, 625, 600 + Common.ARENA_AVAILABLEDEFENSE_BUFFER_Y);
        gridPrefab.canvasAreaRect = new Rect(0, 350, 625, 600 + Common.ARENA_AVAILABLEDEFENSE_BUFFER_Y);
        gridPrefab.dragDetectionLayerRect = new Rect(0, 350, 625, 600 + Common.ARENA_AVAILABLEDEFENSE_BUFFER_Y);
        // Called after all three rects are assigned, so the refresh uses the new sizes.
        gridPrefab.RefreshScrollArea();

        // Keeps the current x and y and only pushes the grid to z 500.
        gridPrefab.transform.localPosition = new Vector3(gridPrefab.transform.localPosition.x, gridPrefab.transform.localPosition.y, 500);
    }
}
