/*
 * Fills a row of defense slots, each with a card icon, an enemy attribute icon, HP and attack text
 * and a defense buff effect. Two Setup overloads feed the same per-slot steps: one takes a server
 * ArenaFloor and shows its stored HP and attack, the other takes local cards and has ArenaManager
 * compute those values from rank and level. Setup stores the tap and long-tap callbacks in fields
 * before building icons, because _GetCardIcon and _GetMenuIcon read them when wiring handlers.
 * Slots whose card has no monster get an unseen icon, placeholder stat labels and no tap handlers.
 */
using System;

using UnityEngine;

public class Arena_DefenseTeamDetail : iMonoBehaviour {

    public GameObject container_GO;
    public Transform[] slotContainer;
    public Transform[] cardIconContainer;
    public Transform[] eaIconContainer;
    public Transform[] monsterDetailContainer;
    public TextContent[] hp_TC;
    public TextContent[] attack_TC;

    public tk2dSpriteCollectionData eaIconCollection;

    /// <summary>
    /// Parallel arrays indexed by slot and sized to the slot count in Setup; entries past the
    /// number of card containers stay null.
    /// </summary>
    private GridViewDataCardIcon[] _gridCardIcon;
    private MenuIcon[] _menuIcon;

    /// <summary>
    /// Enemy attribute icon per slot; the enum name is used as the sprite name in _GetMenuIcon.
    /// </summary>
    private IconIndex[] _iconIndices;
    private Action<int, Card> _cardOnTapAction;
    private Action<int, Card> _cardOnLongTapAction;
    private Action<int, Card> _menuIconOnTapAction;
    private Action<int, Card> _menuIconOnLongTapAction;

    /// <summary>
    /// When true, cards whose cardId is 0 or below or that are not in the user's inventory get a
    /// yellow overlay label and are dimmed.
    /// </summary>
    private bool _showMonsterChangeText;
    private void Start()
    {

    }

    private void Update()
    {

    }

    private GridViewDataCardIcon _GetCardIcon(Card card, int slotIndex, Transform parent_T = null)
    {
        GridViewDataCardIcon gridViewDataCardIcon = ResourcesManager.PrefabLoader.Load<GridViewDataCardIcon>(ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab);
        gridViewDataCardIcon.transform.localScale = Vector3.one;

        gridViewDataCardIcon.Setup();

        DataCardIcon dataCardIcon = new DataCardIcon(card);
        // A null card or monster id 0 marks an empty slot, shown with the unseen icon type.
        if(card == null || card.monsterId == 0)
        {
            dataCardIcon.type = DataCardIcon.Type.UNSEEN;
        }
        // Runs when the icon initialises: with the change-text flag on and a card present, a card
        // whose cardId is 0 or below or that is missing from the inventory is labelled and dimmed;
        // every other case hides the label and clears the dim.
        dataCardIcon.SetInitAction((DataCardIcon data, GridViewDataCardIcon prefab) => {
			if(this._showMonsterChangeText && card != null)
			{
                if(card.cardId <= 0 || Game.runtimeData.user.inventory.GetCard(card.cardId) == null)
                {
                    prefab.addOn.midText_TC.gameObject.SetActive(true);
                    prefab.addOn.midText_TC.SetColorText(Locale.t("LABEL_1228"), new Color(1, 1, 0, 1));
                    prefab.Dim(true);
                }
                else
                {
                    prefab.addOn.midText_TC.gameObject.SetActive(false);
                    prefab.Dim(false);
                }
			}
			else
			{
				prefab.addOn.midText_TC.gameObject.SetActive(false);
				prefab.Dim(false);
			}

			prefab.addOn.textBackground_Sprite.gameObject.SetActive(false);
		});
        gridViewDataCardIcon.Init(dataCardIcon);

        // Clears handlers already on the inner card icon before this slot's handlers are attached.
        if (gridViewDataCardIcon.cardIcon != null)
        {
            gridViewDataCardIcon.cardIcon.CleanTap();
            gridViewDataCardIcon.cardIcon.CleanLongTap();
        }

        // Tap is wired only when a callback exists and the slot holds a real monster; slotIndex
        // and card are captured per call.
        if (_cardOnTapAction != null && card != null && card.monsterId > 0)
        {
			gridViewDataCardIcon.onTap = () =>
			{
				this._cardOnTapAction.Invoke(slotIndex, card);
			};
        }

		// Without a long-tap callback, a real monster falls back to the stock card popup;
		// PopUpDialog is moved to z -7800 while the popup opens and set to -9500 when it closes.
		if (_cardOnLongTapAction == null)
		{
            if (card != null && card.monsterId > 0)
            {
                gridViewDataCardIcon.onLongTap = () =>
                {
                    if(PopUpDialog.instance != null)
                    {
                        PopUpDialog.instance.transform.localPosition = new Vector3(PopUpDialog.instance.transform.localPosition.x, PopUpDialog.instance.transform.localPosition.y, -7800);
                    }
                    CardView cardView = CardViewController.PopUp(card,gridViewDataCardIcon, () => { return;}, () => { 
                        if(PopUpDialog.instance != null)
                        {
                            PopUpDialog.instance.transform.localPosition = new Vector3(PopUpDialog.instance.transform.localPosition.x, PopUpDialog.instance.transform.localPosition.y, -9500);
                        }
                    });
                };
            }
		}else{
            if (card != null && card.monsterId > 0)
            {
                gridViewDataCardIcon.onLongTap = () =>
                {
                    this._cardOnLongTapAction.Invoke(slotIndex, card);
                };
            }
		}

        // Assigning parent keeps the world transform in Unity, so local position and scale are
        // reset afterwards to sit at the container's origin at unit size.
        if (parent_T != null)
        {
            gridViewDataCardIcon.transform.parent = parent_T;
            gridViewDataCardIcon.transform.localPosition = Vector3.zero;
            gridViewDataCardIcon.transform.localScale = Vector3.one;
        }

        return gridViewDataCardIcon;
		
    }

    /// <summary>
    /// Reads _iconIndices, which Setup allocates and fills for this slot before calling here.
    /// Either tap callback enables the icon, yet handlers are attached only for real monsters.
    /// </summary>
    public MenuIcon _GetMenuIcon(Card card, int slotIndex, Transform parent_T = null)
    {
        MenuIcon menuIcon = MenuIcon.Create(eaIconCollection, _iconIndices[slotIndex].ToString(), parent_T);
        menuIcon.CleanTap();
        menuIcon.CleanLongTap();

        if (this._menuIconOnTapAction != null)
        {
            menuIcon.enable = true;
            if (card != null && card.monsterId > 0)
            {
                menuIcon.onTap = () =>
                {
                    this._menuIconOnTapAction.Invoke(slotIndex, card);
                };
            }
        }

        if (this._menuIconOnLongTapAction != null)
        {
            menuIcon.enable = true;
            if (card != null && card.monsterId > 0)
            {
                menuIcon.onLongTap = () =>
                {
                    this._menuIconOnLongTapAction.Invoke(slotIndex, card);
                };
            }
        }

        return menuIcon;
    }

    public void Setup(GameJSON.ArenaFloor arenaFloor,Action<int, Card> cardOnTapAction = null, Action<int, Card> menuIconOnTapAction = null,Action<int, Card> cardOnLongTapAction = null, Action<int, Card> menuIconOnLongTapAction = null, bool showMonsterChangeText = false)
    {
        this._cardOnTapAction = cardOnTapAction;
        this._menuIconOnTapAction = menuIconOnTapAction;
        this._cardOnLongTapAction = cardOnLongTapAction;
        this._menuIconOnLongTapAction = menuIconOnLongTapAction;
        this._showMonsterChangeText = showMonsterChangeText;

        this._gridCardIcon = new GridViewDataCardIcon[arenaFloor.defenseDetails.Length];
        this._menuIcon = new MenuIcon[arenaFloor.defenseDetails.Length];
        this._iconIndices = new IconIndex[arenaFloor.defenseDetails.Length];

        // Stops at the shorter of the defense details and the card containers; hp_TC, attack_TC
        // and eaIconContainer use the same i, so they need at least as many entries.
        for(int i = 0; i < arenaFloor.defenseDetails.Length && i < cardIconContainer.Length; i++)
        {
            // The inventory copy is preferred; when cardId is 0 or below or the card is not owned,
            // a card is built from the floor's monster id and level.
            Card card = Game.runtimeData.user.inventory.GetCard(arenaFloor.defenseDetails[i].cardId);
            if(arenaFloor.defenseDetails[i].cardId <= 0 || card == null)
            {
                card = new Card(arenaFloor.defenseDetails[i].monsterId, arenaFloor.defenseDetails[i].level, 1, 0, 0, 0, 0, false, 0);
            }

            this._gridCardIcon[i] = this._GetCardIcon(card, i, this.cardIconContainer[i]);

            // Must run before _GetMenuIcon, which reads this slot's icon index; an id of 0 or
            // below leaves the enum's default value.
            int iconID = ArenaManager.GetInstance().GetEnemyAttributeIconIDByMonsterID(card.monsterId, arenaFloor.masterRank);
            if(iconID > 0)
            {
                this._iconIndices[i] = (IconIndex)iconID;
            }


            this._menuIcon[i] = this._GetMenuIcon(card, i, this.eaIconContainer[i]);



            // Stats come straight from the floor data; monster id 0 gets the placeholder labels
            // instead.
            if (card.monsterId != 0)
            {
                this.hp_TC[i].Text = arenaFloor.defenseDetails[i].hp.ToString();
                this.attack_TC[i].Text = arenaFloor.defenseDetails[i].attack.ToString();
            }
            else
            {
                this.hp_TC[i].Text = Locale.t("LABEL_1222");
                this.attack_TC[i].Text = Locale.t("LABEL_1223");
            }
            // The buff effect is applied to every slot, empty ones included, using the class
            // derived from the floor's master rank.
            int classValue = ArenaManager.GetInstance().GetClassByRank(arenaFloor.masterRank, true);
            this._gridCardIcon[i].SetArenaBuffEffect(true, ArenaManager.ArenaBuffType.DEFENSE, classValue);


        }
    }

    public void Setup(Card[] tempCard, int masterRank, int masterLevel,Action<int, Card> cardOnTapAction = null, Action<int, Card> menuIconOnTapAction = null, Action<int, Card> cardOnLongTapAction = null, Action<int, Card> menuIconOnLongTapAction = null, bool showMonsterChangeText = false)
    {
        this._cardOnTapAction = cardOnTapAction;
        this._menuIconOnTapAction = menuIconOnTapAction;
        this._cardOnLongTapAction = cardOnLongTapAction;
        this._menuIconOnLongTapAction = menuIconOnLongTapAction;
        this._showMonsterChangeText = showMonsterChangeText;

        this._gridCardIcon = new GridViewDataCardIcon[tempCard.Length];
        this._menuIcon = new MenuIcon[tempCard.Length];
        this._iconIndices = new IconIndex[tempCard.Length];
        
        // Unlike the other overload, each tempCard entry is read for monsterId here, so every
        // entry must be non-null.
        for(int i = 0; i < tempCard.Length && i < cardIconContainer.Length; i++)
        {
            this._gridCardIcon[i] = this._GetCardIcon(tempCard[i], i, this.cardIconContainer[i]);

            int iconID = ArenaManager.GetInstance().GetEnemyAttributeIconIDByMonsterID(tempCard[i].monsterId, masterRank);
            if(iconID > 0)
            {
                this._iconIndices[i] = (IconIndex)iconID;
            }


            this._menuIcon[i] = this._GetMenuIcon(tempCard[i], i, this.eaIconContainer[i]);

            if (tempCard[i].monsterId != 0)
            {
                // HP and attack are computed from monster, card level, master rank and master
                // level rather than read from server data.
                this.hp_TC[i].Text = ArenaManager.GetInstance().GetDefenseCardHP(tempCard[i].monsterId, tempCard[i].level, masterRank, masterLevel).ToString();
                this.attack_TC[i].Text = ArenaManager.GetInstance().GetDefenseCardAttack(tempCard[i].monsterId, tempCard[i].level, masterRank, masterLevel).ToString();
            }
            else
            {
                this.hp_TC[i].Text = Locale.t("LABEL_1222");
                this.attack_TC[i].Text = Locale.t("LABEL_1223");
            }
            int classValue = ArenaManager.GetInstance().GetClassByRank(masterRank, true);
            this._gridCardIcon[i].SetArenaBuffEffect(true, ArenaManager.ArenaBuffType.DEFENSE, classValue);
        }
    }
} 
