/*
 * Shows a five-column footer with a row of card icons and a row of rune icons. Each column's icon
 * is created on first use under its matching Transform and reused on later reloads. Reload and
 * ReloadRunes turn id arrays into inventory objects, padding missing positions with null so those
 * columns show an empty placeholder with no tap action. Taps report the column index to the
 * caller's callback, and LightUpColumn highlights one column across both rows while dimming the
 * rest. LightUpColumn expects both rows to have been loaded first, since it touches all five icons
 * of each.
 */
using UnityEngine;
using System.Linq;
using System;

public class Inventory_MultiSelection_FooterPanel : FooterInfoPanel {
	public Transform[] cardIcons_T;
	public Transform[] runeIcons_T;
    public ParticleSystem[] warningGrow_PS;

	/// <summary>
	/// Fixed at five, so cardIcons_T, runeIcons_T and warningGrow_PS need at least five entries.
	/// </summary>
	GridViewDataCardIcon[] _cardIcons = new GridViewDataCardIcon[5];
	GridViewDataCardIcon[] _runeIcons = new GridViewDataCardIcon[5];

	public void Reload(int[] cardIds, Action<int> onItemTap, bool reverseCardIDPos = false, int nOfCards = 5) {

		Card[] cards = _GetCards(cardIds);
		// In the default order card i goes to column i, and all five columns are refreshed.
		if (!reverseCardIDPos) {
			for (int i = 0; i < _cardIcons.Length; i++) {
				_SetupItem(i, cards[i], onItemTap);
			}
		} 

		// reverse to right to left.
		// evolved monster will be always the first card at right most.
		else {
			// Only the first nOfCards columns are refreshed, filled right to left: with nOfCards
			// 3, cards 0, 1 and 2 land in columns 2, 1 and 0, and columns 3 and 4 keep what they
			// showed before. A value above five would index past the icon arrays.
			for (int i = 0; i < nOfCards; i++) {
				_SetupItem(nOfCards - i - 1, cards[i], onItemTap);
			}
		}	
	}

	private Card[] _GetCards(int[] cardIds) {
		Card[] cards = new Card[5];

		for (int i = 0; i < cards.Count(); i++) {
			// Ids beyond the fifth are ignored and missing ones become null; two ids give two
			// cards followed by three nulls.
			if (cardIds.Count() >= i + 1) {
				cards[i] = Game.runtimeData.user.inventory.GetCard(cardIds[i]);
			} else {
				cards[i] = null;
			}
		}

		return cards;
	}
	

	public void LightUpColumn(int index) {
		for (int i = 0; i < _cardIcons.Length; i++) {
			// An index outside 0 to 4 dims every column and stops every particle effect.
			if (i != index) {
				_cardIcons[i].Dim(true);
				_runeIcons[i].Dim(true);
                warningGrow_PS[i].Stop();
			}
			else {
                warningGrow_PS[i].Play();
                _cardIcons[i].Dim(false);
				_runeIcons[i].Dim(false);
			}
		}
	}

	private void _SetupItem(int index, Card card, Action<int> onItemTap) {
		GridViewDataCardIcon prefab = _cardIcons[index];
		if (prefab == null) {
			// Created once per column and cached, so later calls only re-initialise the existing
			// icon.
			prefab = ResourcesManager.PrefabLoader.Load<GridViewDataCardIcon>(ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab, cardIcons_T[index]);
			_cardIcons[index] = prefab;
			prefab.Setup();
		}

		if (card != null) {
            DataCardIcon data = new DataCardIcon(card);
            // Runs during icon init: it hides the favourite marker and text background and turns
            // off long tap for footer icons.
            data.SetInitAction((dataCardIcon, prefabInfo) => {
                prefabInfo.addOn.myFav.gameObject.SetActive(false);
                prefabInfo.addOn.textBackground_Sprite.gameObject.SetActive(false);
                prefabInfo.enableLongTap = false;
            });

            prefab.Init(data);
            // The callback gets the column index, not the card id, and a null callback makes the
            // tap do nothing.
            prefab.onTap = () => {
                if (onItemTap != null) {
                    onItemTap(index);
                }
            };
        } else {
			// Empty columns get a NONE placeholder and lose their tap handler.
			prefab.Init(new DataCardIcon(DataCardIcon.Type.NONE, 0));
			prefab.onTap = null;
		}

		prefab.transform.localScale = Vector3.one;
	}

    public void ReloadRunes(int[] runeIds, Action<int> onItemTap = null) {
        Rune[] runes = _GetRunes(runeIds);
        for (int i = 0; i < _runeIcons.Length; i++) {
            _SetupItem(i, runes[i], onItemTap);
        }	
    }

    private Rune[] _GetRunes(int[] runeIds) {
        Rune[] runes = new Rune[5];

        for (int i = 0; i < runes.Count(); i++) {
            if (runeIds.Count() >= i + 1) {
                runes[i] = Game.runtimeData.user.runesInventory.GetRune(runeIds[i]);
            } else {
                runes[i] = null;
            }
        }

        return runes;
    }

    /// <summary>
    /// Same flow as the card overload, chosen by the Rune argument type, but it caches into
    /// _runeIcons and uses INVENTORY_RUNES_NONE for empty columns.
    /// </summary>
    private void _SetupItem(int index, Rune rune, Action<int> onItemTap) {
        GridViewDataCardIcon prefab = _runeIcons[index];
        if (prefab == null) {
            prefab = ResourcesManager.PrefabLoader.Load<GridViewDataCardIcon>(ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab, runeIcons_T[index]);
            _runeIcons[index] = prefab;
            prefab.Setup();
        }

        if (rune != null) {
            DataCardIcon data = new DataCardIcon(rune);
            data.SetInitAction((dataCardIcon, prefabInfo) => {
                prefabInfo.addOn.myFav.gameObject.SetActive(false);
                prefabInfo.addOn.textBackground_Sprite.gameObject.SetActive(false);
                prefabInfo.enableLongTap = false;
            });

            prefab.Init(data);
            prefab.onTap = () => {
                if (onItemTap != null) {
                    onItemTap(index);
                }
            };
        }
        else {
            prefab.Init(new DataCardIcon(DataCardIcon.Type.INVENTORY_RUNES_NONE, 0));
            prefab.onTap = null;
        }

        prefab.transform.localScale = Vector3.one;
    }
}
