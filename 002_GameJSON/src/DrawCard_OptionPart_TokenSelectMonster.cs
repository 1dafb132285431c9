/*
 * Lists monsters that can be exchanged for draw tokens in a sortable, filterable grid, and handles
 * the exchange. CreateDataCardList sorts the exchange list by the current sort type. It turns each
 * entry below monster ID 50000 into a gallery icon if the user has collected it, or an unseen icon
 * if not. OnItemInit dims gallery icons whose exchange count has reached the event limit, and
 * OnIconTapped opens a confirm dialog that runs the exchange and then switches back to this view.
 * The chosen sort type lives in shared runtime data and the scroll position in a static field, so
 * both outlast the view.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrawCard_OptionPart_TokenSelectMonster : Inventory_BaseGrid_View
{
    /// <summary>
    /// Static, so every instance shares one scroll position and it persists after the view is
    /// rebuilt.
    /// </summary>
    private static float _storedPosition = 0;

    /// <summary>
    /// The only sort types offered here; the first one, ID, is the fallback.
    /// </summary>
    private List<SortType> _availableSortType = new List<SortType>
    {
        SortType.ID, SortType.RARITY, SortType.ATTRIBUTE, SortType.RACE
    };

    private SortType _sortType
    {
        get
        {
            SortType type = Game.runtimeData.currentSortingType.tokenSelectMonster;
            // A stored type that is not in this list falls back to ID.
            return _availableSortType.Contains(type) ? type : _availableSortType[0];
        }
        set
        {
            Game.runtimeData.currentSortingType.tokenSelectMonster = value;
        }
    }

    protected override bool _ShowFilter()
    {
        return true;
    }

    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);

        _titleName = Locale.t("LABEL_1454");
        _scrollAreaRect = new Rect(15, 260, 625, 490);
    }

    public override void SetStoredPosition(float i)
    {
        _storedPosition = i;
    }

    public override float GetStoredPosition()
    {
        return _storedPosition;
    }

    public override List<DataCardIcon> CreateDataCardList()
    {
        List<DataCardIcon> dataCardList = new List<DataCardIcon>();
        List<int> exchangeMonsterIds = new List<int> { 621, 624, 627, 630, 633, 146, 149, 152, 155, 158, 176, 179, 182, 185, 188, 294, 297, 300, 303, 306 };
        List<Card> availableCards = new List<Card>();

        // The title is refreshed from the sort type before the list is built, so it matches the
        // order used below.
        titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));

        // Sorting is applied to the game's exchange list before the filtered list is read from it.
        Game.SortTokenExchange(_sortType, false);
        foreach (Card card in Game.GetFilteredTokenExchange())
        {
            // Entries with a monster ID of 50000 or more are left out of the grid.
            if (card.monsterId < 50000)
            {
                if (Game.runtimeData.user.collectedMonsterIds.Contains(card.monsterId))
                {
                    DataCardIcon dataCard;

                    // Both branches build the same gallery icon; the exchange count is checked
                    // later in OnItemInit.
                    if (!Game.runtimeData.user.tokenExchangedInfo.ContainsKey(card.monsterId))
                    {
                        dataCard = new DataCardIcon(DataCardIcon.Type.GALLERY, card.monsterId);
                    }
                    else {
                        dataCard = new DataCardIcon(DataCardIcon.Type.GALLERY, card.monsterId);

                    }

                    dataCardList.Add(dataCard);
                    availableCards.Add(card);
                }
                else
                {
                    // Uncollected monsters still appear, but as unseen icons, which get no bottom
                    // text and are never dimmed.
                    dataCardList.Add(new DataCardIcon(DataCardIcon.Type.UNSEEN, card.monsterId));
                    availableCards.Add(card);
                }
            }
        }
        return dataCardList;
    }

    public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        if (prefab != null && data != null && data.type != DataCardIcon.Type.UNSEEN)
        {
            prefab.addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = true;
            prefab.addOn.BotText_TC.gameObject.SetActive(true);

            Monster monster = new Monster(data.setupIndex);

            prefab.SetBotText(GridViewDataCardIcon.BotTextType.TOKEN_EXCHANGE);

            if (data.type == DataCardIcon.Type.GALLERY)
            {

                if (!Game.runtimeData.user.tokenExchangedInfo.ContainsKey(data.card.monsterId))
                {
                    prefab.Transparent(false);
                }
                else
                {
                    // An icon is dimmed once the user's exchange count reaches the event's
                    // monsterLimit: with a limit of 1, one exchange dims it and zero leaves it
                    // clear.
                    if (Game.runtimeData.user.tokenExchangedInfo[data.card.monsterId] < Game.runtimeData.tokenExchangeMonsterEventInfo.monsterLimit)
                        prefab.Transparent(false);
                    else
                        prefab.Transparent(true);
                }
                // Race is shown when the list is sorted or filtered by race.
                if (_sortType == SortType.RACE || InventoryFilter.IsFilteringRace())
                {
                    prefab.ShowRace(true);
                }
            }
        }
    }

    public override void OnIconTapped(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        // A monster that has never been exchanged counts as 0.
        int monsterCollected = 0;

        if (data.card != null)
        {
            if (Game.runtimeData.user.tokenExchangedInfo.ContainsKey(data.card.monsterId))
            {
                monsterCollected = Game.runtimeData.user.tokenExchangedInfo[data.card.monsterId];
            }

            // At or over the limit, tapping does nothing.
            if (monsterCollected < Game.runtimeData.tokenExchangeMonsterEventInfo.monsterLimit)
            {
                DialogBuilder db = new DialogBuilder();
                db.SetTitle(Locale.t("LABEL_1452", "@num", Game.runtimeData.user.drawToken), 0, 0);

                if (data != null && data.card != null)
                {
                    CardIcon cardIcon = CardIcon.Create(data.card);

                    cardIcon.enable = false;

                    db.AddSubView(cardIcon.gameObject);

                    // With enough tokens the dialog shows the cost and the remainder, plus an OK
                    // button: 10 tokens and a cost of 3 give 3 and 7. With too few tokens it shows
                    // only the cost.
                    if (Game.runtimeData.user.drawToken >= data.card.enableTokenRedeem)
                    {
                        db.SetMessage(Locale.t("LABEL_1453", "@num1", data.card.enableTokenRedeem, "@num2", Game.runtimeData.user.drawToken - data.card.enableTokenRedeem));

                        db.AddButton(Locale.t("LABEL_OK"), () =>
                        {
                            // On success the compensation cutscene plays and then switches to this
                            // view's own index; the failure callback does nothing.
                            Game.TokenExchangeMonster(data.card.monsterId, cardIds =>
                            {
                                string msg = data.card.name;
                                msg = Locale.t("LABEL_1118", "@content", msg);
                                CutsceneAnimationController.Create.CardsCompensation(msg, () =>
                                {
                                    ViewController.SwitchView(ViewIndex.TOKEN_SELECT_MONSTER);
                                }, false);
                            },
                            () => { });
                        });
                    }
                    else
                    {
                        db.SetMessage(Locale.t("LABEL_1455", "@num1", data.card.enableTokenRedeem));
                    }
                    // Cancel is added in both cases, so a user without enough tokens can still
                    // close the dialog.
                    db.AddButton(Locale.t("LABEL_CANCEL"));
                    db.Show();
                }
            }
        }
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        ViewController.SwitchView(ViewIndex.SHOP_GACHA_COLLECTION);
        // The view switch is requested before the base class's back handling runs.
        base.BackPressed();
    }

    public void PopUpOverlay(Card card, GridViewDataCardIcon prefab)
    {

    }

    protected override List<SortingOptions.Option> _CreateSortingOptions()
    {
        List<SortingOptions.Option> options = new List<SortingOptions.Option>();
        foreach (SortType tempSortType in _availableSortType)
        {
            // Under C# foreach rules each option captures its own sort type. Choosing one stores
            // it in runtime data and rebuilds the list.
            options.Add(new SortingOptions.Option(Common.GetSortingTypeName(tempSortType), () =>
            {
                _sortType = tempSortType;
                _RefreshList();
            }));
        }
        return options;
    }

    public override float OnExit()
    {
        AudioController.bgm.Play(TOS.Common.GetMainThemeBgmId());
        return base.OnExit();
    }

    public override float OnEnter()
    {
        titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));

        return base.OnEnter();
    }

    public override void WillEnter()
    {
        // The token counter is loaded under the title bar, showing the user's current draw token
        // count, before base.WillEnter runs.
        _titleSize = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize>(ResourcesManager.PrefabLoader.ID.MenuTitleBarSize_Prefab, titleBar.transform, new Vector3(-250, -85, -30));
        _titleSize.Setup(Game.runtimeData.user.drawToken + string.Empty, "luckyDrawToken", false);

        base.WillEnter();
    }
}
