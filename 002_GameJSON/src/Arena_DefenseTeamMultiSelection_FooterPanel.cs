/*
 * Footer showing up to five selected cards, each with a card icon and an enemy attribute icon in a
 * fixed slot. Reload looks up the card ids in the user's inventory and places them left to right,
 * or right to left when reverseCardIDPos is set; icons are created on the first Reload and reused
 * afterwards. Tapping a card icon or long-pressing its attribute icon reports the slot index.
 * LightUpColumn highlights one slot and dims the rest, and needs Reload to have run first.
 */
using System;
using System.Linq;

using UnityEngine;

public class Arena_DefenseTeamMultiSelection_FooterPanel : FooterInfoPanel {

    public Transform[] cardIcons_T;
    public Transform[] menuIconsContainer_T;

    /// <summary>
    /// Fixed at five slots; cardIcons_T, menuIconsContainer_T and warningGrow_PS need at least five
    /// entries.
    /// </summary>
    private GridViewDataCardIcon[] _cardIcons = new GridViewDataCardIcon[5];
    private MenuIcon[] _menuIcons = new MenuIcon[5];

    public ParticleSystem[] warningGrow_PS; //警告アウトライン点滅 from 1 to 5.

    public void Reload(int[] cardIds, int masterRank, tk2dSpriteCollectionData eaIconCollection, Action<int> onItemTap,  bool reverseCardIDPos=false, int nOfCards = 5)
    {
		Card[] cards = this._GetCards(cardIds);
        for(int i = 0; i < this._cardIcons.Length; i ++)
        {
            int index = i;
			if (reverseCardIDPos)
			{
				// Mirrors the slot: with nOfCards 5, card 0 goes to slot 4 and card 4 to slot 0.
				// onItemTap then reports the slot, not the card's position in cardIds.
				index = nOfCards - (i + 1);
			}
            this._SetupItem(index, cards[i], onItemTap);
            IconIndex iconIndex = IconIndex.NONE;
            if(cards[i] != null)
            {
                // Empty slots keep IconIndex.NONE, whose name becomes the sprite name.
                iconIndex = ArenaManager.GetInstance().GetEnemyAttributeIconByMonsterID(cards[i].monsterId, masterRank);
            }
            this._SetupMenuIcon(index, iconIndex.ToString(), eaIconCollection, onItemTap);
        }
    }

    private Card[] _GetCards(int[] cardIds)
    {
        Card[] cards = new Card[5];

        for(int i = 0; i < cards.Count(); i ++)
        {
            // Positions past the end of cardIds stay null, and an id the inventory cannot find can
            // also give null.
            if(cardIds.Count() >= i + 1)
            {
                cards[i] = Game.runtimeData.user.inventory.GetCard(cardIds[i]);
            }
            else
            {
                cards[i] = null;
            }
        }

        return cards;
    }

    public void LightUpColumn(int index)
    {
        // Every slot except index is dimmed with its particle stopped; an index outside 0 to 4
        // dims all five.
        for(int i = 0; i < this._cardIcons.Length; i ++) // からっぽの部分は弄りませんが、灰色い状態になりました。
        {
            if (i != index)
            {
                this._cardIcons[i].Dim(true);
                this._menuIcons[i].SetDarken(true);
                warningGrow_PS[i].Stop ();

            } else
            {
                warningGrow_PS[i].Play ();
                this._cardIcons[i].Dim(false);
                this._menuIcons[i].SetDarken(false);
            }
        }
    }

    private void _SetupItem(int index, Card card, Action<int> onItemTap)
    {
        GridViewDataCardIcon gridViewDataCardIcon = this._cardIcons[index];
        // Created once per slot and kept, so later Reloads only re-init the existing icon.
        if(gridViewDataCardIcon == null)
        {
            gridViewDataCardIcon = ResourcesManager.PrefabLoader.Load<GridViewDataCardIcon>(ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab, this.cardIcons_T[index]);
            this._cardIcons[index] = gridViewDataCardIcon;

            gridViewDataCardIcon.Setup();
        }

        if(card != null)
        {
            DataCardIcon dataCardIcon = new DataCardIcon(card);
            dataCardIcon.SetInitAction((DataCardIcon data, GridViewDataCardIcon prefab) => {
                prefab.addOn.myFav.gameObject.SetActive(false);
                prefab.addOn.textBackground_Sprite.gameObject.SetActive(false);
                prefab.enableLongTap = false;
            });
            gridViewDataCardIcon.Init(dataCardIcon);

            gridViewDataCardIcon.onTap = () =>
            {
                if (onItemTap != null)
                {
                    onItemTap(index);
                }
            };

            gridViewDataCardIcon.transform.localScale = Vector3.one;
        }
        else
        {
            // A null card shows an empty icon and drops the tap handler, so the slot cannot be
            // tapped.
            DataCardIcon dataCardIcon = new DataCardIcon(DataCardIcon.Type.NONE, 0, null);
            gridViewDataCardIcon.Init(dataCardIcon);
            gridViewDataCardIcon.onTap = null;
            gridViewDataCardIcon.transform.localScale = Vector3.one;
        }
    }

    private void _SetupMenuIcon(int index, string spriteName, tk2dSpriteCollectionData collectionData, Action<int> onItemTap)
    {
        if(this._menuIcons[index] == null)
        {
            this._menuIcons[index] = MenuIcon.Create(collectionData, spriteName, this.menuIconsContainer_T[index]);
        }
        else
        {
            this._menuIcons[index].Init(collectionData, spriteName);
        }

        // Only long tap is wired here; with a null onItemTap the old handler is cleared and none
        // is added.
        this._menuIcons[index].CleanLongTap();
        if (onItemTap != null)
        {
            this._menuIcons[index].enable = true;
            this._menuIcons[index].onLongTap = () =>
            {
                onItemTap.Invoke(index);
            };
        }
    }
} 
