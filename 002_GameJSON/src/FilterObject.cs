/*
 * Drives one shared filter popup with two parts: a settings panel of filter buttons grouped into
 * FilterItem sections, and a result panel that shows the chosen filters as a row of icons. The
 * static Show, Dismiss and Clear methods reach a single instance that is cached in
 * Game.runtimeData, loaded from a prefab and wired by _Init on first use. A tap flows through
 * _ItemTap to the showing section's onItemTapAction, which edits selectedButtons. _UpdateResult
 * then redraws the icon row, and _UpdateInventory fires the onUpdate callback from the latest
 * Show. selectedButtons and showingType are shared by every section, and a selection is capped at
 * INVENTORT_FILTER_MAX buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using TOS;

public class FilterObject : iMonoBehaviour {

	/// <summary>
	/// Chooses which persisted lock flag LockDataUpdate toggles and SetLockIcon reads. NOTINIT is
	/// the default; with it the lock button ignores taps and the icon shows the plain filter
	/// sprite.
	/// </summary>
	public enum LockType {
		INVENTORY = 0,
		POWER_UP = 1,
		HELPER = 2,
		NOTINIT =99,
	}

	/// <summary>
	/// Picks which FilterItem section is active. Only items whose getFilterType matches showingType
	/// receive taps, clears and result redraws.
	/// </summary>
	public enum Type {
		CARD = 0,
		RUNE = 1,
		TITLE = 2,
		RUNE_SIMPLIFY = 3,
        PHOTO_GALLERY = 4,
		NOTINIT = 99,
	}

	/// <summary>
	/// Upper bound on chosen filters. Reaching it blocks further picks, and a full (non view-only)
	/// result row is always padded to this many slots.
	/// </summary>
	public static readonly int INVENTORT_FILTER_MAX = 5;

	/// <summary>
	/// One section of the popup. FilterObject never touches a section's filter state directly: it
	/// hands taps and clears to these methods, and asks for the buttons, the optional collapsible
	/// containers and the type that decides when the section is active.
	/// </summary>
	public abstract class FilterItem : iMonoBehaviour {		
		public abstract void onItemTapAction(FilterButton inventoryFilterButton);
		public abstract void onClearAction();
		public abstract FilterButtonContainer[] getFilterButtonContainer();
		public abstract FilterButton[] getFilterButton();
		public abstract void showFilterOption(bool isShow);
		public abstract Type getFilterType();
	}
	
	public ContainerObject resultPanel;
	public ContainerObject settingPanel;
	public tk2dSlicedSprite resultPanel_9Sprite;
	public GameObject resultContainer;
	public GameObject resultSample;
	private SingleButton confirm_Button;
	public Button reset_Button;
	/// <summary>
	/// Buttons chosen in the showing section. Sections add and remove entries in onItemTapAction,
	/// and the result row is built from this list. An empty list means no filter, which
	/// _UpdateResult shows by lighting every button.
	/// </summary>
	public List<FilterButton> selectedButtons;
	/// <summary>
	/// The latest reset copy placed in the result row; it is replaced on each redraw that has a
	/// selection.
	/// </summary>
	public FilterButton currentClearButton;
    public FilterItem[] filterItems;
    public tk2dSlicedSprite bg_tk2dss;
    public SingleButton lock_Button;
    public tk2dSprite resultIcon_tk2ds;
    /// <summary>
    /// Stays NOTINIT until SetLockType is called.
    /// </summary>
    private LockType lockType = LockType.NOTINIT;
    public Type showingType = Type.NOTINIT;
    public GameObject arenaBonusbutton;
    public Transform confirmButtonContainer_T;
    public GameObject maxLabelContainer;
	
	/// <summary>
	/// Loads the prefab into Game.runtimeData.filterObject only when none is stored, and runs _Init
	/// once for each loaded copy. Every static entry point passes through here, so the first call
	/// of any of them pays the load cost.
	/// </summary>
	public static FilterObject _instance {
		get {
			if(Game.runtimeData.filterObject == null) {
				Game.runtimeData.filterObject = ResourcesManager.PrefabLoader.Load<FilterObject>(ResourcesManager.PrefabLoader.ID.InventoryFilter_Prefab);
				Game.runtimeData.filterObject._Init();
			}
			return Game.runtimeData.filterObject;
		}
	}

	/// <summary>
	/// Set by _Show and cleared by _Dismiss, so selection changes made after a dismiss notify no
	/// caller.
	/// </summary>
	private Action _onUpdate;

	/// <summary>
	/// With onExit the result panel is also animated out; otherwise the emptied row is redrawn in
	/// place.
	/// </summary>
	public static void Clear(bool onExit = false) {
		_instance._Clear(onExit);
	}

	public static void Show(Action onUpdate, Action onComplete, Type type) {		
		_instance._Show(onUpdate, onComplete, type);
	}

	public static void Dismiss() {	
		_instance._Dismiss();
	}
	
	private void _Init () {
		transform.parent = MenuLayer.go.GetComponent<MenuLayer>().menulayerContainer.transform;
		transform.localScale = Vector3.one;		
		transform.localPosition = new Vector3(5, -50, 0);

		// Both panels start in their off-screen state, so the later MoveTo and OnEnter calls
		// animate them in.
		resultPanel.ForceOut();
		settingPanel.ForceOut();

		selectedButtons = new List<FilterButton>();

        foreach (FilterItem item in filterItems) {
            foreach (FilterButton button in item.getFilterButton()) {
                button.selected = false;
                // Each filter button gets a 75x75 tap area offset by (26,-26) and is routed
                // through _ItemTap. The local copy keeps each closure bound to its own button
                // rather than the loop variable.
                BoxCollider bc = button.gameObject.AddComponent<BoxCollider>();
                bc.center = new Vector3(26, -26, 0);
                bc.size = new Vector3(75, 75, 0);
                FilterButton thisInventoryFilterButton = button;
                button.onTap = delegate() {
                    _ItemTap(thisInventoryFilterButton);
                };

                // blacklist 추가
                if (button.ToString() == "01 Dual Max (InventoryFilterButton)" || button.ToString() == "02 All Max (InventoryFilterButton)") {
                    var black = new List<ViewIndex>(){
                         ViewIndex.PREFERENCES_GALLERY,                 //갤러리
                        ViewIndex.WORLDMAP_SOCIAL_TEAMMATE_INVITE,      //팀메이트초대
                        ViewIndex.GUILD_GOLDSTORE_HELPER,               //길드 골드스토어 - 길드 헬퍼
                         ViewIndex.PREFERENCES_STORYTIMELINE,        // 스토리타임라인
                    };
                    button.viewIndexBlackList = black.ToArray();
                }
                // 어디에서 보여야 할지 등록 받으면 조건에 맞을 경우 노출
                if (button is InventoryFilterButton && ((InventoryFilterButton)button).type == InventoryFilter.FilterType.Arena_Bonus) {
                    var list = new List<ViewIndex>() {
                         ViewIndex.ARENA_SELECT_HELPER,         //결투 1:1 도우미 선택
                    };
                    button.viewIndexWhiteList = list.ToArray();
                }
            }    
        }  

        resultPanel.gameObject.SetActive(false);
        settingPanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Rebuilds the card selection from a saved flag mask. It forces the card section visible and
	/// leaves the lock button usable. It returns early on None, leaving the lock tap handler and
	/// the panel position untouched.
	/// </summary>
	public void SettingRestore(InventoryFilter.FilterType cardFiltertype) {
        lock_Button.enable = true;
        SetLockIcon();
        showingType = Type.CARD;
        foreach (FilterItem item in filterItems) {
            item.showFilterOption(showingType == item.getFilterType());
        }
        if (cardFiltertype == InventoryFilter.FilterType.None)
            return;
        foreach (FilterItem item in filterItems) {
            if (item.getFilterType() == showingType && showingType == Type.CARD) {
                foreach (FilterButton button in item.getFilterButton()) {
                    // The mask is tested bitwise, so a mask of Water|Dragon (1|512) matches both
                    // the Water and the Dragon buttons.
                    if ((((InventoryFilterButton)button).type & cardFiltertype) > 0) {
                        // cantSelcet stays true for buttons without a whitelist. With a whitelist
                        // it turns false unless the current view is listed. Only buttons that end
                        // false are marked selected, have their bit cleared from
                        // Game.runtimeData.monsterfilterType and are added to selectedButtons
                        // before the replayed tap.
                        bool cantSelcet = true;
                        if (button.viewIndexWhiteList != null && button.viewIndexWhiteList.Length > 0) {
                            cantSelcet = false;
                            foreach (ViewIndex blackViewIndex in button.viewIndexWhiteList) {
                                if (blackViewIndex == ViewController.currentViewIndex) {
                                    cantSelcet = true;
                                }
                            }
                        }
						if (!cantSelcet) {
							Game.runtimeData.monsterfilterType &= ~((InventoryFilterButton)button).type;
							selectedButtons.Add(button); //슬롯 담기
							button.selected = true;
						}
					// Every matching button is replayed as a silent tap. That toggles it through
					// the section's onItemTapAction, then redraws the result row and fires the
					// update callback.
					_ItemTap(button, false);
                    }
                }
            }
        }
        // Same handler _Show installs: it does nothing while lockType is NOTINIT, and otherwise
        // flips and saves the lock flag and refreshes the icon.
        lock_Button.onTap = () => {
            if (lockType == LockType.NOTINIT) {
                return;
            }
            this.LockDataUpdate();
            AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
            SetLockIcon();
        };
        // Subtracts from the current position, so each call moves the result panel another 700
        // units left.
        resultPanel.transform.localPosition -= new Vector3(700, 0, 0);
    }

    /// <summary>
    /// Shows only the chosen icons, with no empty slots or reset button, and slides the panel in.
    /// An empty mask does nothing.
    /// </summary>
    public void ShowResultOnly(InventoryFilter.FilterType cardFiltertype) {
        if (cardFiltertype == InventoryFilter.FilterType.None)
            return;

        resultPanel.gameObject.SetActive(true);
        _UpdateResult(true);
        resultPanel.MoveTo(resultPanel.TARGET_X);
    }

    void _ItemTap (FilterButton inventoryFilterButton, bool playSoundEffect = true) {
        // With five chosen, tapping an unselected button only plays the block sound. Tapping a
        // selected one still passes, so it can be removed.
        if(selectedButtons.Count >= INVENTORT_FILTER_MAX && inventoryFilterButton.selected == false && selectedButtons.Count > 0) {
            AudioController.sfx.Play(SfxId.MENUITEM_BLOCK);
            return;
        }
		else
		{
            // An empty selection is displayed with every button lit, so all buttons are first
            // unlit. The tapped button then becomes the only pick instead of being toggled off.
            if (selectedButtons.Count <= 0) {
                foreach (FilterItem item in filterItems) {
                    if (item.getFilterType() == showingType) {
                        foreach (FilterButton button in item.getFilterButton()) {
                            button.selected = false;
                        }
                    }
                }
            }

            if (playSoundEffect)
                AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
            // Only the showing section handles the tap; it flips the button and updates
            // selectedButtons.
            foreach (FilterItem item in filterItems) {
                if (item.getFilterType() == showingType) {
                    item.onItemTapAction(inventoryFilterButton);
                }
            }
            _UpdateResult();
            _UpdateInventory();
        }
    }

	/// <summary>
	/// isViewOnly draws just the chosen icons, skipping the padding slots and the reset button.
	/// </summary>
	void _UpdateResult (bool isViewOnly = false) {

        // Produces the all-lit look for no selection; these buttons are not added to
        // selectedButtons.
        if (selectedButtons.Count <= 0) {
            foreach (FilterItem item in filterItems) {
                if (item.getFilterType() == showingType) {
                    foreach (FilterButton button in item.getFilterButton()) {
                        button.selected = true;
                    }
                }
            }
        }
		
		foreach(FilterItem item in filterItems) {
			if(item.getFilterType() == showingType) {
				foreach(FilterButton button in item.getFilterButton()) {
					// At the cap, every unchosen button of the section is disabled.
					if(selectedButtons.Count >= INVENTORT_FILTER_MAX) {
						if(!button.selected)
							button.Disable();
					}
					else {
						button.selected = button.selected;
					}
				}
			}
		}
		
		// Negating y.CompareTo(x) gives x.CompareTo(y), so icons run in ascending flag value; for
		// example Fire (2) comes before Dragon (512).
		selectedButtons.Sort(delegate(FilterButton x, FilterButton y) {
			return y.getTypeAsInt().CompareTo(x.getTypeAsInt()) * -1;
		});

		foreach(Transform t in resultContainer.transform) {
			Destroy(t.gameObject);
		}
        int i = 0;
        // One icon per chosen button, each 50 units to the right of the last, copying that
        // button's sprite.
        foreach (FilterButton fb in selectedButtons) {
            FilterButton button = Instantiate(this.resultSample).GetComponent<FilterButton>();
            button.gameObject.SetActive(true);
            button.transform.parent = this.resultContainer.transform;
            button.transform.localScale = Vector3.one;
            button.transform.localPosition = new Vector3(i * 50, 0, 0);
            button.icon_Sprite.SetSprite(fb.icon_Sprite.spriteId);
            if (showingType == Type.RUNE || showingType == Type.RUNE_SIMPLIFY) {
                // Rune sections draw the copied icons at this fixed smaller scale.
                float fixScale = 0.61157894f;
                button.icon_Sprite.scale = new Vector3(fixScale, fixScale, 1);
            }
            i++;
		}

        
		if(!isViewOnly) {
			// Pads the row with half-transparent sample copies, so after this loop i equals
			// INVENTORT_FILTER_MAX.
			for(; i < INVENTORT_FILTER_MAX; i++) {
				FilterButton button = Instantiate(this.resultSample).GetComponent<FilterButton>();
				button.gameObject.SetActive(true);
				button.transform.parent = this.resultContainer.transform;
				button.transform.localScale = Vector3.one;				
				button.transform.localPosition = new Vector3(i * 50, 0, 0);
				button.icon_Sprite.color = new Color(1f, 1f, 1f, 0.5f);
			}

			// A reset copy follows as an extra slot, with the same collider as the filter buttons;
			// tapping it runs Clear().
			if(selectedButtons.Count > 0) {
				FilterButton button = Instantiate(this.reset_Button.gameObject).GetComponent<FilterButton>();
				button.gameObject.SetActive(true);
				button.transform.parent = this.resultContainer.transform;
				button.transform.localScale = Vector3.one;				
				button.transform.localPosition = new Vector3(i * 50, 0, 0);
				BoxCollider bc = button.gameObject.AddComponent<BoxCollider>();
				bc.center = new Vector3(26, -26, 0);
				bc.size = new Vector3(75, 75, 0);
				button.onTap = delegate() {
					Clear();
				};
				
				currentClearButton = button;
				i++;
			}					
		}
        
        iTween.Stop(resultPanel_9Sprite.gameObject);
        // Stops any running width tween first, then sizes the panel to 150 plus 50 per slot over
        // 0.05 s. For example, two picks drawn normally give five slots plus reset, so i is 6 and
        // the width is 450. The same picks drawn view-only give 250.
        iTween.ValueTo(resultPanel_9Sprite.gameObject, iTween.Hash("from", resultPanel_9Sprite.dimensions.x, "to", 150f + 50f * i, "time", 0.05f, "onupdate", delegate(object newVal) {
            resultPanel_9Sprite.dimensions = new Vector2((float)newVal, resultPanel_9Sprite.dimensions.y);
        }));
	}

	void _Clear(bool onExit = false) {
		// Sections reset their own state even when nothing is listed; InventoryFilter sets its
		// mask to None here.
		foreach(FilterItem item in filterItems) {
			if(item.getFilterType() == showingType) 
				item.onClearAction();
		}
		
		// Both branches return when nothing is selected, so _UpdateInventory at the end runs only
		// after a non-empty selection was cleared.
		if(onExit) {
			if(selectedButtons.Count <= 0)
				return;
			
			selectedButtons.ForEach(delegate(FilterButton selectedButton) {
				selectedButton.selected = false;
			});
			
			selectedButtons.Clear();
			
			// The panel is deactivated only once its exit animation completes.
			resultPanel.OnExit(delegate() {
				resultPanel.gameObject.SetActive(false);
			});
		}
		
		else {
			if(selectedButtons.Count <= 0)
				return;
			
			selectedButtons.ForEach(delegate(FilterButton selectedButton) {
				selectedButton.selected = false;
			});
			
			selectedButtons.Clear();
			
			_UpdateResult();
		}
		
		_UpdateInventory();
	}

	/// <summary>
	/// Hides the max label in the teammate invite and guild gold store helper views. It shows the
	/// arena bonus button only when ArenaManager reports a login and the view is one of the four
	/// arena selection views.
	/// </summary>
	public void filterSelection() {
        if (ViewController.currentViewIndex == ViewIndex.WORLDMAP_SOCIAL_TEAMMATE_INVITE || ViewController.currentViewIndex == ViewIndex.GUILD_GOLDSTORE_HELPER) {
            maxLabelContainer.SetActive(false);
        } else {
            maxLabelContainer.SetActive(true);
        }

        // 결투볼 뿌려줄 장소 체크
        bool isArenaBonusPlace = ViewController.currentViewIndex == ViewIndex.ARENA_SELECT_SINGLE_ATTACK_TEAMMATE ||
            ViewController.currentViewIndex == ViewIndex.ARENA_SELECT_SINGLE_DEFENSE_TEAMMATE ||
            ViewController.currentViewIndex == ViewIndex.ARENA_SELECT_MULTI_DEFENSE_TEAMMATE ||
            ViewController.currentViewIndex == ViewIndex.ARENA_SELECT_HELPER;

        // 결투 결투볼 뿌려줄 지 체크
        if (ArenaManager.GetInstance().isLoggined && isArenaBonusPlace) {            
            arenaBonusbutton.SetActive(true);
        } else {
            arenaBonusbutton.SetActive(false);
        }
    }

    /// <summary>
    /// Lock taps have no effect until this has been called with a value other than NOTINIT.
    /// </summary>
    public void SetLockType(LockType type) {
        this.lockType = type;
    }
    private void _Show(Action onUpdate, Action onComplete, Type type) {
        resultPanel.gameObject.SetActive(true);
        settingPanel.gameObject.SetActive(true);


        // Sums the heights of the containers that SetVisible reports as hidden; the total later
        // shortens the panel.
        float buttonScrollDelta = 0f;
        foreach (FilterItem item in filterItems) {
            foreach (FilterButton fb in item.getFilterButton()) {
                // A blacklisted button is shown unless the current view is listed. The whitelist
                // check runs afterwards, so a button with both lists ends with the whitelist's
                // result.
                if (fb.viewIndexBlackList != null && fb.viewIndexBlackList.Length > 0) {
                    fb.gameObject.SetActive(true);
                    foreach (ViewIndex blackViewIndex in fb.viewIndexBlackList) {
                        if (blackViewIndex == ViewController.currentViewIndex) {
                            fb.gameObject.SetActive(false);
                        }
                    }
                }
                if (fb.viewIndexWhiteList != null && fb.viewIndexWhiteList.Length > 0) {
                    fb.gameObject.SetActive(false);
                    foreach (ViewIndex whiteViewIndex in fb.viewIndexWhiteList) {                                                
                        if (whiteViewIndex == ViewController.currentViewIndex) {                            
                            fb.gameObject.SetActive(true);
                        }
                    }
                }
            }
            if (item.getFilterButtonContainer() != null && item.getFilterButtonContainer().Length > 0 ) {
                foreach (FilterButtonContainer container in item.getFilterButtonContainer()) {                    
                    if (!container.SetVisible()) {
                        buttonScrollDelta += container.height;
                    }
                }
            }
        }

        filterSelection();

        // Switching type shows only the matching section's options. selectedButtons is not cleared
        // here.
        if (type != this.showingType) {
            foreach (FilterItem item in filterItems) {
                item.showFilterOption(type == item.getFilterType());
            }

            this.showingType = type;
        }

        // Rune sections always show the plain FILTER icon.
        SetLockIcon(showingType == Type.RUNE || showingType == Type.RUNE_SIMPLIFY);
        // Stored now so every later tap in this session reaches this caller.
        _onUpdate = onUpdate;
        _UpdateResult();


        // In the rune simplify section, Skill_On_Off gets one silent tap when it and the section's
        // first button are both selected and RuneInventoryFilter.showSkillIcon is set. Every
        // button in that section is cast to RuneInventoryFilterButton, so the section must hold
        // only that type.
        for (int i = 0; i < filterItems.Length; i++) {
            if (filterItems[i].getFilterType() == showingType && showingType == Type.RUNE_SIMPLIFY) {
                for (int n = 0; n < filterItems[i].getFilterButton().Length; n++) {
                    RuneInventoryFilterButton skillButton = (RuneInventoryFilterButton)filterItems[i].getFilterButton()[n];
                    RuneInventoryFilterButton sperisButton = (RuneInventoryFilterButton)filterItems[i].getFilterButton()[0];
                    if (skillButton.type == RuneInventoryFilter.FilterType.Skill_On_Off && RuneInventoryFilter.showSkillIcon && skillButton.selected && sperisButton.selected) {
                        _ItemTap(skillButton, false);
                        break;
                    }
                }
            }
        }

        // Panel height is a per-type base minus the collapsed height, and the confirm button rises
        // by the same amount. For example, RUNE with 60 collapsed gives a height of 430 with the
        // confirm at y -420. CARD and any other unlisted type use 380 and -370.
        if (type == Type.RUNE) {
            bg_tk2dss.dimensions = new Vector2(470, 490 - buttonScrollDelta);
            confirmButtonContainer_T.localPosition = new Vector3(210, -480 + buttonScrollDelta, -30);
        }

        else if (type == Type.TITLE) {
            bg_tk2dss.dimensions = new Vector2(470, 330 - buttonScrollDelta);
            confirmButtonContainer_T.localPosition = new Vector3(210, -320 + buttonScrollDelta, -30);
        }

        else if (type == Type.RUNE_SIMPLIFY) {
            bg_tk2dss.dimensions = new Vector2(470, 310 - buttonScrollDelta);
            confirmButtonContainer_T.localPosition = new Vector3(210, -300 + buttonScrollDelta, -30);
        }
        else if (type == Type.PHOTO_GALLERY) {
            bg_tk2dss.dimensions = new Vector2(470, 310 - buttonScrollDelta);
            confirmButtonContainer_T.localPosition = new Vector3(210, -300 + buttonScrollDelta, -30);
            Game.runtimeData.filterObject.SetActive(true);
        }

        else {
            bg_tk2dss.dimensions = new Vector2(470, 380 - buttonScrollDelta);
            confirmButtonContainer_T.localPosition = new Vector3(210, -370 + buttonScrollDelta, -30);
        }

		// The confirm button is created once and kept. Its tap handler is replaced on every Show
		// so it calls this call's onComplete, which may be null.
		if(confirm_Button == null) {
			confirm_Button = SingleButton.Create(confirmButtonContainer_T);
			confirm_Button.SetUp(Locale.t("LABEL_OK"));
		}
		
		confirm_Button.onTap = delegate() {
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			if(onComplete != null)
				onComplete();
		};		
		
		this.lock_Button.onTap = () => {
			if (lockType == LockType.NOTINIT) {
				return;
			}
			this.LockDataUpdate();
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
            SetLockIcon();
        };

        resultPanel.MoveTo(resultPanel.TARGET_X);
		settingPanel.OnEnter();
	}

	/// <summary>
	/// Forgets the update callback. With a selection the result panel stays, redrawn view-only;
	/// otherwise it exits. The settings panel always exits and then deactivates.
	/// </summary>
	void _Dismiss() {
		_onUpdate = null;
        if (selectedButtons.Count <= 0)
            resultPanel.OnExit(() => resultPanel.gameObject.SetActive(false));
        _UpdateResult(true);
		settingPanel.OnExit(() => settingPanel.gameObject.SetActive(false));
	}

	void _UpdateInventory () {
		if(_onUpdate != null)
			_onUpdate();
	}

    /// <summary>
    /// Flips the lock flag for the current lockType and persists it to PlayerPrefs as 1 or 0. For
    /// NOTINIT nothing is toggled, though Save still runs.
    /// </summary>
    public void LockDataUpdate() {
        if (lockType == LockType.INVENTORY) {
            Game.runtimeData.lock_InvFilter = !Game.runtimeData.lock_InvFilter;
            PlayerPrefs.SetInt("RUNTIME_DATA_LOCK_FILTER_INV", Game.runtimeData.lock_InvFilter ? 1 : 0);
        } else if (lockType == LockType.POWER_UP) {
            Game.runtimeData.lock_PowerUpFilter = !Game.runtimeData.lock_PowerUpFilter;
            PlayerPrefs.SetInt("RUNTIME_DATA_LOCK_FILTER_POWERUP", Game.runtimeData.lock_PowerUpFilter ? 1 : 0);
        } else if (lockType == LockType.HELPER) {
            Game.runtimeData.lock_HelperFilter = !Game.runtimeData.lock_HelperFilter;
            PlayerPrefs.SetInt("RUNTIME_DATA_LOCK_FILTER_HELPER", Game.runtimeData.lock_HelperFilter ? 1 : 0);
        }
        PlayerPrefs.Save();
    }
    /// <summary>
    /// isReset or NOTINIT wins and shows the plain icon. Otherwise the stored flag picks the lock
    /// or unlock sprite.
    /// </summary>
    private void SetLockIcon(bool isReset = false) {
        bool isLock = false;
        if (lockType == LockType.INVENTORY) {
            isLock = Game.runtimeData.lock_InvFilter;
        } else if (lockType == LockType.POWER_UP) {
            isLock = Game.runtimeData.lock_PowerUpFilter;
        } else if (lockType == LockType.HELPER) {
            isLock = Game.runtimeData.lock_HelperFilter;
        }
        if (isReset || lockType == LockType.NOTINIT) {
            resultIcon_tk2ds.SetSprite("FILTER");
        }
        else if(isLock) {
            resultIcon_tk2ds.SetSprite("FILTER-LOCK");
        }
        else {
            resultIcon_tk2ds.SetSprite("FILTER-UNLOCK");
        }
    }
}
