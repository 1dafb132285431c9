/*
 * Shows the guild gold store's helper rental grid and rents a chosen monster as a guild helper. It
 * builds one gallery icon per filtered line card in the current sort order, and it labels each
 * icon with its monster name. Tapping an icon opens a dialog with up to two rent options from the
 * guild data. A confirmed option is checked against guild coins, sent to the server, announced in
 * guild chat, and followed by a return to the gold store menu. Entry into the view is refused
 * while the guild's rented helper count is at its maximum.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Guild_GoldStore_Helper_View : Inventory_BaseGrid_View
{
    /// <summary>
    /// Static, so the grid's scroll position is kept across instances of this view rather than
    /// reset each time one is built.
    /// </summary>
    private static float _storedPosition = 0;
    
    private ViewIndex _backViewIndex;
    private List<string> _textureList;
    private List<int> _prefixList;
    /// <summary>
    /// The only sort types this grid honours; the first entry is the fallback for any other stored
    /// type.
    /// </summary>
    private List<SortType> _availableSortType = new List<SortType>(){ SortType.ID, SortType.RARITY, SortType.ATTRIBUTE, SortType.RACE};
    private View.ViewData _viewData = new View.ViewData();

    public override void SetStoredPosition(float i)
    {
        _storedPosition = i;
    }

    public override float GetStoredPosition()
    {
        return _storedPosition;
    }

    private SortType _sortType
    {
        get
        {
            // Reads and writes the shared gallery sort setting, so a sort chosen here is stored in
            // the same field the gallery sort uses. A stored type outside the four allowed ones
            // reads back as ID.
            SortType targetType = Game.runtimeData.currentSortingType.gallery;
            return (_availableSortType.Contains(targetType) == true) ? targetType : _availableSortType[0];
        }

        set
        {
            Game.runtimeData.currentSortingType.gallery = value;
        }
    }

    protected override bool _ShowFilter()
    {
        return true;
    }
    
    public override List<DataCardIcon> CreateDataCardList()
    {
        List<DataCardIcon> indexList = new List<DataCardIcon>();
        List<Card> cardList = new List<Card>();
        titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));
        // Sorting must run before the filtered list is read so that the icons come out in the
        // sorted order.
        Game.SortLineCards(_sortType);
        foreach(Card card in Game.GetFilteredLineCards())
        {
            var dataIcon = new DataCardIcon(DataCardIcon.Type.GALLERY, card.monsterId);
            // Each icon's card is set to its maximum state before display, whatever the source
            // card holds.
            dataIcon.card.SetAllMax();
            indexList.Add(dataIcon);
            cardList.Add(card);
        }
        DataLoader.CreatePathAndWrite();
        DataLoader.WriteListinTextFile2(cardList.ToArray());
        return indexList;
    }

    public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        prefab.addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = true;
        prefab.addOn.BotText_TC.gameObject.SetActive(true);
        Monster queryingMonster = new Monster(data.setupIndex);
        prefab.SetBotText(queryingMonster.monsterIdName);
        if(data.type == DataCardIcon.Type.GALLERY)
        {
            // The race badge is shown when race is either the sort key or an active filter.
            if(_sortType == SortType.RACE || InventoryFilter.IsFilteringRace())
            {
                prefab.ShowRace(true);
            }
        }
    }

    public override void OnIconTapped(DataCardIcon data, GridViewDataCardIcon prefab)
    {
        if(data == null || data.card == null)
        {
            return;
        }
        AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);

        CardIcon icon = CardIcon.Create(data.card);
        icon.enable = false;

        string msg = "";
        msg += Locale.t("LABEL_1281", "@name", data.card.name) + "\n";

        DialogBuilder dialog = new DialogBuilder();
        dialog.AddSubView(icon.gameObject);
        dialog.SetTitle(Locale.t("LABEL_1292"));

        // Offers at most two rent options. With three options only the first two get buttons, and
        // with none the dialog has only Cancel.
        for (int i = 0; i < Math.Min(2, 
            Game.runtimeData.user.guild.helperRentOptions.Count); i++)
        {
            // Declared inside the loop, so each button's delegate captures its own option and not
            // the last one.
            Guild.HelperRentOption option = Game.runtimeData.user.guild.helperRentOptions[i];
            msg += Locale.t("LABEL_1300", "@num", option.cost, "@time", option.rentHours) + "\n";
            dialog.AddButton(Locale.t("LABEL_1301", "@num", option.rentHours), delegate(){
                OnTappedConfirmedRenting(data.card, option);
            });
        }

        dialog.SetMessage(msg);
        dialog.AddButton(Locale.t("LABEL_CANCEL"));
        dialog.Show();
    }

    private void OnTappedConfirmedRenting(Card card, Guild.HelperRentOption option)
    {
        // Coins are checked locally first. A shortfall shows the same message key the stage store
        // shows when guild coins fall short, and it sends no request.
        if (Game.runtimeData.user.guild.coins >= option.cost)
        {
            Game.PurchaseGuildHelper(card.monsterId, option.rentHours, 
                delegate()
            {
                // Chat payload is monsterId|rentHours|isLeader. Monster 123 rented for 24 hours by
                // the leader gives "123|24|True".
                string content = card.monsterId.ToString() + "|" + 
                    option.rentHours.ToString() + "|" +
                    (Game.runtimeData.user.guild.leaderUid == Game.runtimeData.user.uid).ToString();

                SocialSharing social = new SocialSharing(ChatManager.MessageType.LEADER_RENT_HELPER, content);
                social.Share(SocialSharing.Platform.GUILD_CHAT_ROOM, delegate() { });
                
                ViewController.SwitchView(ViewIndex.GUILD_GOLDSTORE_MENU);
            },
            delegate ()
            {
                PresetDialog.Create.Network_Failed(() =>
                {
                    ViewController.SwitchView(ViewIndex.GUILD_GOLDSTORE_MENU);
                }).Show();
            }
            );
        }
        else
        {
            PresetDialog.Basic.MessageOK(Locale.t("LABEL_350"), () =>
            {
                // Nothing happens
            }).Show();
        }

    }

    public override bool ShouldEnterScene()
    {
        // Once the rented count reaches the maximum, entry is refused and the dialog sends the
        // user back. For example, 3 of 3 rented blocks entry.
        if (Game.runtimeData.user.guild.rentHelperCount >= Game.runtimeData.user.guild.rentHelperMax)
        {
            PresetDialog.Basic.MessageOK(Locale.t("LABEL_1297", "@num", Game.runtimeData.user.guild.rentHelperMax), () =>
            {
                ViewController.SwitchView(GetBackIndex());
            }).Show();

            return false;
        }

        // setup title bar info
        _titleSize = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize>(ResourcesManager.PrefabLoader.ID.MenuTitleBarSize_Prefab, 
            titleBar.transform, new Vector3(-250f,-85f,-30f));
        // The title bar shows the count as rented over maximum, for example "2/3".
        _titleSize.Setup(ToString_NumOfGuildRentedHelper(), "friendslot");
        

        // base enter function
        base.ShouldEnterScene();
        // The base result is ignored; once the limit check passes, entry always goes ahead.
        return true;
    }

    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);
        // With null data, the previous view data and back index are kept.
        if(data != null)
        {
            _viewData = data;
            _backViewIndex = data.backViewIndex;
        }
        _titleName = Locale.t("LABEL_1280");
        _scrollAreaRect = new Rect(15.0f, 260.0f, 625.0f, 490.0f);
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
        ViewController.SwitchView(ViewIndex.GUILD_GOLDSTORE_MENU);
        base.BackPressed();
    }

    public override float OnExit()
    {
        return base.OnExit();
    }

    public override float OnEnter()
    {
        return base.OnEnter();
    }

    public override void WillEnter()
    {
        base.WillEnter();
    }

    private ViewIndex GetBackIndex()
    {
        // A zero back index means none was set, so the gold store menu is used instead.
        return (_backViewIndex == 0) ? ViewIndex.GUILD_GOLDSTORE_MENU : _backViewIndex;
    }

    private string ToString_NumOfGuildRentedHelper()
    {
        return Game.runtimeData.user.guild.rentHelperCount.ToString() + "/" + Game.runtimeData.user.guild.rentHelperMax.ToString();
    }
}
