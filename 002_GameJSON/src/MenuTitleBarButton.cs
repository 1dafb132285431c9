/*
 * Drives a title-bar button whose frame, icon, label and tap action follow the current view's
 * type. Setup first picks sprite collections from tutorial progress and then shows the frame for
 * the view type. In arena views it chooses an "Upgrade" mode while the arena user's challenge
 * window is open, or a "Home" mode otherwise, and records the choice in _isArenaUpgrade.
 * SetBlocked, Hover and Leave read that flag to pick matching arena frames, and they use the
 * collections Setup chose, so Setup or SetBlocked must run before Hover or Leave. SetArenaHomeBtn
 * switches between one- and two-button arena layouts and reevaluates the upgrade mode.
 */
using UnityEngine;

public class MenuTitleBarButton : Button {
    
    public int Arena1FrameSpriteId;
    public int Arena2FrameSpriteId;
    
    public tk2dSprite normalSprite;
    public tk2dSprite guildSprite;
    public tk2dSprite multiPlaySprite;
    public tk2dSprite arenaSprite;
    public ParticleSystem arenaGlow;
    /// <summary>
    /// True while the arena frame is in upgrade mode. It is chosen in Setup and SetArenaHomeBtn and
    /// read by SetBlocked, Hover and Leave, which use frame ids 18/17 when it is set and 1/5 when
    /// it is not.
    /// </summary>
    private bool _isArenaUpgrade;
    public tk2dSprite frameSprite;
    public tk2dSprite buttonIcon;
    public TextContent buttonLbl;
    public Transform upgradePS;
    public Button the2ndBtn;
    public Badge badgeIcon;

    public tk2dSpriteCollectionData tureColorCollection;
    public tk2dSpriteCollectionData menuLayerCollection;
    public tk2dSpriteCollectionData tutorialCollection;
    /// <summary>
    /// Both are chosen from tutorial progress in Setup and SetBlocked. They stay null until one of
    /// those runs, and Hover and Leave look sprite ids up in currentBtnCollection.
    /// </summary>
    private tk2dSpriteCollectionData currentIconCollection;
    private tk2dSpriteCollectionData currentBtnCollection;

    #region CustomCode

    public void Setup() {
        // Full collections are used only when a local user exists and the tutorial has reached the
        // home-icon step; otherwise both icon and button sprites come from the tutorial
        // collection.
        if(Game.localUserExists && TutorialController.currentStep >= TutorialStep.HOME_ICON) {
            currentBtnCollection = menuLayerCollection;
            currentIconCollection = tureColorCollection;
        } else {
            currentBtnCollection = tutorialCollection;
            currentIconCollection = tutorialCollection;
        }
        
        // With no current view nothing past this point runs, so the button keeps its previous
        // layout and tap action.
        if(ViewController.currentView != null) {

            // Resets the frames and re-enables the collider. The arena frame here is picked from
            // the previous _isArenaUpgrade, and the arena branch below sets it again once the mode
            // is decided.
            SetBlocked(false);
            
            // Hidden by default; only the arena upgrade branch can show it again.
            upgradePS.gameObject.SetActive(false);
      
            normalSprite.GetComponent<Renderer>().enabled = ViewController.currentView.viewType == View.ViewType.NORMAL;
            // GUILD and WARFARE share the guild frame. For the five types tested here exactly one
            // frame is visible, and the arena frame is toggled through its GameObject rather than
            // its renderer.
            guildSprite.GetComponent<Renderer>().enabled = ViewController.currentView.viewType == View.ViewType.GUILD
                | ViewController.currentView.viewType == View.ViewType.WARFARE;
            multiPlaySprite.GetComponent<Renderer>().enabled = ViewController.currentView.viewType == View.ViewType.MULTIPLAY;
            arenaSprite.gameObject.SetActive(ViewController.currentView.viewType == View.ViewType.ARENA);
            
            if(ViewController.currentView.viewType == View.ViewType.ARENA) {
                
                badgeIcon.gameObject.SetActive(false);
                
                transform.localPosition = new Vector3(0, -85, -800);
                buttonIcon.transform.localScale = Vector3.one * 0.8f;
                buttonIcon.transform.localPosition = new Vector3(5, 30, -55);
                buttonIcon.SetSprite(currentIconCollection, currentIconCollection.GetSpriteIdByName("home"));
                buttonLbl.transform.localScale = Vector3.one * 0.8f;
                buttonLbl.transform.localPosition = new Vector3(-40, 25, -55);
                // Upgrade mode needs the arena menu or facility list, an arena level of at least
                // 10 and a timestamp inside the challenge window with both ends inclusive. For
                // example, with start 1000 and end 2000, timestamps 1000 and 2000 both qualify and
                // 2001 does not.
                if((ViewController.currentViewIndex == ViewIndex.ARENA_MENU || ViewController.currentViewIndex == ViewIndex.ARENA_FACILITY_LIST)
                    && ArenaManager.GetInstance().arenaUser.level >= 10
                    && Common.getTimeStamp() >= ArenaManager.GetInstance().arenaUser.subLevel.challengeStartTime
                    && Common.getTimeStamp() <= ArenaManager.GetInstance().arenaUser.subLevel.challengeEndTime) {
                    _isArenaUpgrade = true;
                    arenaSprite.SetSprite(18);
                    arenaGlow.gameObject.SetActive(true);
                    arenaGlow.Play();
                    buttonIcon.SetSprite(currentIconCollection, currentIconCollection.GetSpriteIdByName("arena_dan_upgrade"));
                    buttonLbl.transform.localPosition = new Vector3(-40, 25, -55);
                    buttonLbl.transform.localScale = Vector3.one * 0.8f;
                    buttonLbl.Text = "Upgrade";
                    // The particle marker needs the separate dan-entry minimum, so an upgrade-mode
                    // button can still appear without it.
                    if(ArenaManager.GetInstance().arenaUser.level >= ArenaManager.minimumArenaLevelForDanEntry) {
                        upgradePS.gameObject.SetActive(true);    
                    } else {
                        upgradePS.gameObject.SetActive(false);
                    }
                    // Assigning rather than adding replaces any earlier tap handler, so repeated
                    // Setup calls never stack actions. This handler opens the dan facility list
                    // with back leading to the arena menu.
                    onTap = delegate {
                        AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                        View.ViewData data = new View.ViewData();
                        data.backViewIndex = ViewIndex.ARENA_MENU;
                        ViewController.SwitchView(ViewIndex.ARENA_DAN_FACILITY_LIST, data);
                    };
                } else {
                    _isArenaUpgrade = false;
                    arenaSprite.SetSprite(1);
                    arenaGlow.gameObject.SetActive(false);
                    buttonIcon.SetSprite(currentIconCollection, currentIconCollection.GetSpriteIdByName("home"));
                    buttonLbl.transform.localPosition = new Vector3(-40, 25, -55);
                    buttonLbl.transform.localScale = Vector3.one * 0.8f;
                    buttonLbl.Text = "Home";
                    // Home mode opens the arena menu with back leading to the world map.
                    onTap = delegate {
                        AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                        View.ViewData data = new View.ViewData();
                        data.backViewIndex = ViewIndex.WORLDMAP_WORLD_MAP;
                        ViewController.SwitchView(ViewIndex.ARENA_MENU, data);
                    };
                }
                
                buttonLbl.Commit();
                gameObject.SetActive(true);
                // The second button always gets the Home action, whichever mode the main button is
                // in.
                the2ndBtn.onTap = delegate {
                    AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                    View.ViewData data = new View.ViewData();
                    data.backViewIndex = ViewIndex.WORLDMAP_WORLD_MAP;
                    ViewController.SwitchView(ViewIndex.ARENA_MENU, data);
                };
                
            }
            else {
                // Outside arena views the badge is shown and the button sits at z -60 instead of
                // -800. MULTIPLAY views put icon and label at z -1002, and other views at -55.
                badgeIcon.gameObject.SetActive(true);
                transform.localPosition = new Vector3(0, -85, -60);
                buttonIcon.transform.localScale = Vector3.one;
                buttonIcon.transform.localPosition = new Vector3(0, 0, (ViewController.currentView.viewType == View.ViewType.MULTIPLAY) ? -1002 : -55);
                buttonLbl.transform.localScale = Vector3.one;
                buttonLbl.transform.localPosition = new Vector3(-46.62f, 22.499f, (ViewController.currentView.viewType == View.ViewType.MULTIPLAY) ? -1002 : -55);
            }
        }
    }
    
    /// <summary>
    /// Re-derives the collections with the same rule as Setup so it works when called on its own.
    /// Blocking swaps the normal, arena and guild frames to block art and disables the collider so
    /// taps stop; the multiplay frame is left as it is.
    /// </summary>
    public void SetBlocked(bool isBlock) {
        if(Game.localUserExists && TutorialController.currentStep >= TutorialStep.HOME_ICON) {
            currentBtnCollection = menuLayerCollection;
            currentIconCollection = tureColorCollection;
        } else {
            currentBtnCollection = tutorialCollection;
            currentIconCollection = tutorialCollection;
        }

        if(isBlock) {
            normalSprite.SetSprite(currentBtnCollection, currentBtnCollection.GetSpriteIdByName("filterButton_Block"));
            arenaSprite.SetSprite(15);
            guildSprite.SetSprite("guildHeader-titlerBarButtonBlock");
        }
        else {
            normalSprite.SetSprite(currentBtnCollection, currentBtnCollection.GetSpriteIdByName("filterButton_Normal"));
            // Unblocking restores the arena frame for the current mode, 18 for upgrade or 1 for
            // home.
            if(_isArenaUpgrade) {
                arenaSprite.SetSprite(18);
            } else {
                arenaSprite.SetSprite(1);
            }
            guildSprite.SetSprite("guildHeader-titlerBarButton");
        }
        GetComponent<Collider>().enabled = !isBlock;
    }

    /// <summary>
    /// Hover and Leave swap every frame between hover and normal art. The arena pair is 17/18 in
    /// upgrade mode and 5/1 otherwise, and currentBtnCollection must already have been set by Setup
    /// or SetBlocked.
    /// </summary>
    public override void Hover() {
        normalSprite.SetSprite(currentBtnCollection, currentBtnCollection.GetSpriteIdByName("filterButton_Hover"));
        guildSprite.SetSprite("guildHeader-titlerBarButtonHover");
        multiPlaySprite.SetSprite("MultiPlay_TitleBarButton_Hover");
        if(_isArenaUpgrade) {
            arenaSprite.SetSprite(17);
        } else {
            arenaSprite.SetSprite(5);
        }
        base.Hover();
    }
    
    public override void Leave() {
        normalSprite.SetSprite(currentBtnCollection, currentBtnCollection.GetSpriteIdByName("filterButton_Normal"));
        guildSprite.SetSprite("guildHeader-titlerBarButton");
        multiPlaySprite.SetSprite("MultiPlay_TitleBarButton");
        if(_isArenaUpgrade) {
            arenaSprite.SetSprite(18);
        } else {
            arenaSprite.SetSprite(1);
        }
        base.Leave();
    }

    public void SetBadge(int num) {
        badgeIcon.SetActive(true);
        badgeIcon.SetBadge(num);
    }

    public void SetBadge(string text) {
        badgeIcon.SetActive(true);
        badgeIcon.SetBadge(text, 0);
    }

    /// <summary>
    /// True shows the second button with the two-button frame and raises the icon, leaving mode,
    /// label and tap action untouched. False hides it, uses the single frame and reevaluates the
    /// mode; unlike Setup, the level test here uses minimumArenaLevelForDanEntry rather than 10.
    /// </summary>
    public void SetArenaHomeBtn(bool titleBar_haveBtn) {
        if(titleBar_haveBtn) {
            the2ndBtn.gameObject.SetActive(true);
            frameSprite.SetSprite(Arena2FrameSpriteId);
            buttonIcon.transform.localPosition = new Vector3(0f, 7.5f, -55f);
        } else {
            the2ndBtn.gameObject.SetActive(false);
            frameSprite.SetSprite(Arena1FrameSpriteId);
            buttonIcon.transform.localPosition = new Vector3(5, 32.5f, -55);
            buttonIcon.transform.localScale = Vector3.one * 0.8f;
            if((ViewController.currentViewIndex == ViewIndex.ARENA_MENU || ViewController.currentViewIndex == ViewIndex.ARENA_FACILITY_LIST)
                && ArenaManager.GetInstance().arenaUser.level >= ArenaManager.minimumArenaLevelForDanEntry
                && Common.getTimeStamp() >= ArenaManager.GetInstance().arenaUser.subLevel.challengeStartTime
                && Common.getTimeStamp() <= ArenaManager.GetInstance().arenaUser.subLevel.challengeEndTime) {
                _isArenaUpgrade = true;
                arenaSprite.SetSprite(18);
                arenaGlow.gameObject.SetActive(true);
                arenaGlow.Play();
                buttonIcon.SetSprite(currentIconCollection, currentIconCollection.GetSpriteIdByName("arena_dan_upgrade"));
                // Overrides the icon position set just above, for the upgrade icon.
                buttonIcon.transform.localPosition = new Vector3(5, 30, -55);
                buttonLbl.transform.localPosition = new Vector3(-40, 25, -55);
                buttonLbl.transform.localScale = Vector3.one * 0.8f;
                buttonLbl.Text = "Upgrade";
                if(ArenaManager.GetInstance().arenaUser.level >= ArenaManager.minimumArenaLevelForDanEntry) {
                    upgradePS.gameObject.SetActive(true);    
                } else {
                    upgradePS.gameObject.SetActive(false);
                }
                // An upgrade tap first requests dan floors through Game.ArenaGetDanFloors. The
                // view switches only in the success callback, and the click sound plays there too,
                // so a failed request plays no sound.
                onTap = delegate {
                    Game.ArenaGetDanFloors(delegate {
                        AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                        View.ViewData data = new View.ViewData();
                        data.backViewIndex = ViewIndex.ARENA_MENU;
                        ViewController.SwitchView(ViewIndex.ARENA_DAN_FACILITY_LIST, data);
                    }, delegate() {
                        // On failure a network-failed dialog is shown, and its callback falls back
                        // to the arena menu with back leading to the world map.
                        DialogBuilder dialog = PresetDialog.Create.Network_Failed(delegate {
                            View.ViewData data = new View.ViewData();
                            data.backViewIndex = ViewIndex.WORLDMAP_WORLD_MAP;
                            ViewController.SwitchView(ViewIndex.ARENA_MENU, data);
                        });
                        dialog.SetButtonOverrideSpriteName("dialog_green_btn", string.Empty, "dialog_green_btn_hover");
                        dialog.Show();
                    });
                };
            } else {
                _isArenaUpgrade = false;
                arenaSprite.SetSprite(1);
                arenaGlow.gameObject.SetActive(false);
                buttonIcon.SetSprite(currentIconCollection, currentIconCollection.GetSpriteIdByName("home"));
                buttonLbl.transform.localPosition = new Vector3(-40, 25, -55);
                buttonLbl.transform.localScale = Vector3.one * 0.8f;
                buttonLbl.Text = "Home";
                upgradePS.gameObject.SetActive(false);
                onTap = delegate {
                    AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                    View.ViewData data = new View.ViewData();
                    data.backViewIndex = ViewIndex.WORLDMAP_WORLD_MAP;
                    ViewController.SwitchView(ViewIndex.ARENA_MENU, data);
                };
            }
            
            // Only the single-button path changes the label text, so Commit is called only here.
            buttonLbl.Commit();
        }
        
    }

    #endregion

}
