/*
 * Sets up one tile of a shortcut menu. The GameObject's name picks the tile's label, status text,
 * tint, tap action, visibility and red-dot badge, and current game state decides which variant
 * applies. Setup first resets the tile and wires shared finger handlers that use iTween to grow
 * the button between NORMAL_SCALE and SELECTED_SCALE, and it wires an optional pop-out panel
 * (extraGO) with its own button. A switch on gameObject.name then adds the tile's onFingerUp
 * action and increments one slot of the caller's rowAvailable array. Most actions ask the shortcut
 * menu to HideOptions before switching view. The flags isDisplayed, isMoving and onExtraGoButton
 * are captured by many closures and coordinate the opening and closing of the panel across
 * separate touch events.
 */
using System;
using UnityEngine;

public class ShortcutButton : MonoBehaviour
{
    /// <summary>
    /// Uniform scale the button grows to while a finger is pressed on it or dragged over it.
    /// </summary>
    private const float SELECTED_SCALE = 1.4f;
    /// <summary>
    /// Resting scale: Setup starts the button at this size, and every leave or close path tweens
    /// the button back to it.
    /// </summary>
    private const float NORMAL_SCALE = 1.3f;
    /// <summary>
    /// Duration in seconds of the grow tweens and of the X/Z half of each panel open or close. The
    /// Y half waits 0.05 s and then runs for 0.05 s, so both halves end together at 0.1 s.
    /// </summary>
    private const float PULSE_TIME = 0.1f;

    private string _title = string.Empty;
    private string _status = string.Empty;
    /// <summary>
    /// One ViewData instance shared by several tiles' tap actions. Its backViewIndex holds whatever
    /// a case or a later child-zone tap last wrote, and SwitchView receives that same instance.
    /// </summary>
    private View.ViewData viewData = new View.ViewData();
    /// <summary>
    /// Countdown text produced by GetStageRemainingTimeString. It is null when the end time has
    /// already passed, because that method returns null for a negative span.
    /// </summary>
    private string eventRemainder = string.Empty;
    public TextContent title_TC;
    public CardView_MonsterName titleSideWayScroll;
    public TextContent status_TC;
    public CardView_MonsterName statusSideWayScroll;
    public Button button;
    public BoxCollider boxCollider;
    public tk2dSprite sprite;
    public GameObject reminder_GO;
    public tk2dSlicedSprite reminder_Sprite;
    public TextContent reminder_TC;
    /// <summary>
    /// Setup sets these public flags but never reads them in this class. isAvailable becomes true
    /// on every path that also increments a rowAvailable slot.
    /// </summary>
    public bool isEvent = false;
    public bool isTGS = false;
    public bool isAvailable = false;
    /// <summary>
    /// Optional pop-out panel. When it is null, all panel wiring is skipped and onLeave only
    /// shrinks the button back to NORMAL_SCALE.
    /// </summary>
    public GameObject extraGO;
    public Button extraGOButton;
    public TextContent extraGO_Title_TC;
    /// <summary>
    /// Zone buttons inside extraGO. Their events are cleared and rewired each time the Blackhole
    /// panel opens.
    /// </summary>
    public Button[] childButtons;
    public tk2dSprite glowSprite;
    public tk2dSprite outlineSprite;
    public GameObject particle_GO;
    /// <summary>
    /// Bounds of the inclusive window checked by TGS_Period. They are compared against
    /// DateTime.Today, which is midnight of the local date.
    /// </summary>
    private DateTime TGS_START_DATE_TIME = new DateTime(2019, 1, 25, 0, 0, 0);
    private DateTime TGS_END_DATE_TIME = new DateTime(2019, 1, 28, 23, 59, 59);
    /// <summary>
    /// True while a finger is pressed or moving on extraGOButton. The main button's onLeave checks
    /// it so that sliding off the button onto the panel does not close the panel.
    /// </summary>
    private bool onExtraGoButton = false;
    /// <summary>
    /// True while the panel is shown or opening. It is cleared when a finger lifts on the main
    /// button and when a close tween completes. The drag-to-open path checks it so an already open
    /// panel is not opened a second time.
    /// </summary>
    private bool isDisplayed = false;
    /// <summary>
    /// Latch that lets a drag start its grow tween only once. The first onFingerMove sets it, a
    /// long tap sets it, and onLeave clears it.
    /// </summary>
    private bool isMoving = false;
    /// <summary>
    /// Local positions for the parents of the title and status text, used only by the
    /// OfflineModeSprite case. The non-scrolling layout sits at x 28.5; the scrolling layout sits
    /// at x 0 and also gets a MiddleLeft anchor.
    /// </summary>
    private Vector3 NONSCROLL_TEXT_CENTER = new Vector3(28.5f, 0, -4.5f);
    private Vector3 SCROLL_TEXT_CENTER = new Vector3(0, 0, -4.5f);

    /// <summary>
    /// rowAvailable must have at least five elements, since the cases write indices 0 through 4.
    /// Every handler is attached with +=, so each call adds to what earlier calls attached. Only
    /// the paths that call button.CleanEvents or CleanFingerMove remove handlers.
    /// </summary>
    public void Setup(int[] rowAvailable)
    {
        // The tile starts blank, with its collider off and its badge hidden at zero scale. Cases
        // that need text or a badge set them again below.
        title_TC.textmesh.text = string.Empty;
        status_TC.textmesh.text = string.Empty;
        boxCollider.enabled = false;
        reminder_GO.transform.localScale = Vector3.zero;
        reminder_GO.SetActive(false);
        if (extraGO != null)
        {
            extraGO.SetActive(false);
        }
        // Starting at NORMAL_SCALE makes the first press tween run from the same value the
        // onFingerDown handler snaps to.
        gameObject.transform.localScale = Vector3.one * NORMAL_SCALE;

        // Common tap handler attached to every tile. It plays the menu click sound and clears the
        // panel flags. Tile-specific onFingerUp actions are added later in the switch.
        button.onFingerUp += delegate (Vector2 v2)
        {
            Debug.Log(button.name + ": fingerup");
            AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
            isDisplayed = false;
            onExtraGoButton = false;
        };

        // A press snaps the button to NORMAL_SCALE and tweens it to SELECTED_SCALE over
        // PULSE_TIME. onupdate writes the tweened float to all three axes, so the button grows
        // from 1.3 to 1.4.
        button.onFingerDown += delegate (Vector2 v2)
        {
            button.transform.localScale = Vector3.one * NORMAL_SCALE;
            iTween.ValueTo(button.gameObject, iTween.Hash(
                    "from", NORMAL_SCALE,
                    "to", SELECTED_SCALE,
                    "time", PULSE_TIME,
                    "onupdate", delegate (object newVal)
                    {
                        float scale = (float)newVal;
                        button.transform.localScale = Vector3.one * scale;
                    }
                )
            );
        };

        // Only the first move event of a drag starts a tween. The running press tween is stopped
        // first, and the new tween starts from the current X scale so the size does not jump. The
        // Blackhole case swaps this handler out through CleanFingerMove.
        button.onFingerMove += delegate (Vector2 v2)
        {
            Debug.Log(button.name + ": fingerMove");
            if (!isMoving)
            {
                isMoving = true;
                iTween.Stop(button.gameObject);

                iTween.ValueTo(button.gameObject, iTween.Hash(
                        "from", button.transform.localScale.x,
                        "to", SELECTED_SCALE,
                        "time", PULSE_TIME,
                        "onupdate", delegate (object newVal)
                        {
                            float scale = (float)newVal;
                            button.transform.localScale = Vector3.one * scale;
                        }
                    )
                );
            }
        };

        // Leaving the button takes one of three paths. Without extraGO, the button just shrinks.
        // With extraGO and extraGOButton while the panel is active, the panel closes unless the
        // finger is on the panel button. With the panel inactive, the button shrinks and the panel
        // scale is tweened to zero. If extraGO exists but extraGOButton is null, only isMoving is
        // reset.
        button.onLeave += delegate ()
        {
            Debug.Log(button.name + ": onLeave");
            isMoving = false;
            if (extraGO != null)
            {
                if (extraGOButton != null)
                {
                    if (extraGO.GetActive())
                    {
                        // The panel closes when the finger is not on the panel button, or when the
                        // shortcut menu reports onBackgroundDismissButton, even if the finger is
                        // on the panel button.
                        if (!onExtraGoButton || MenuLayer.GetInstance().menuLayerShortcutMenu.onBackgroundDismissButton)
                        {
                            // Stopping both objects' tweens first keeps an unfinished open or grow
                            // tween from fighting the close tween.
                            iTween.Stop(button.gameObject);
                            iTween.Stop(extraGO);
                            // Resetting to full size makes the close always start from 1, even if
                            // an open tween was cut short.
                            extraGO.transform.localScale = Vector3.one;

                            // Two-step close. X and Z shrink from 1 to 0 over PULSE_TIME while Y
                            // holds; Y then shrinks over the last 0.05 s. Each onupdate copies the
                            // other axes from the live scale so the two tweens do not overwrite
                            // each other.
                            iTween.ValueTo(extraGO, iTween.Hash(
                                "from", 1f,
                                "to", 0f,
                                "time", PULSE_TIME,
                                "onupdate", delegate (object newChildVal)
                                {
                                    float childScale = (float)newChildVal;
                                    extraGO.transform.localScale = new Vector3(childScale, extraGO.transform.localScale.y, childScale);
                                }
                            ));
                            iTween.ValueTo(extraGO, iTween.Hash(
                                "from", 1f,
                                "to", 0f,
                                "delay", 0.05f,
                                "time", 0.05f,
                                "onupdate", delegate (object newChildVal)
                                {
                                    float childScale = (float)newChildVal;
                                    extraGO.transform.localScale = new Vector3(extraGO.transform.localScale.x, childScale, extraGO.transform.localScale.z);
                                },
                                "oncomplete", delegate (object newerVal)
                                {
                                    isDisplayed = false;

                                    iTween.ValueTo(button.gameObject, iTween.Hash(
                                            "from", button.transform.localScale.x,
                                            "to", NORMAL_SCALE,
                                            "time", 0.05f,
                                            "onupdate", delegate (object newVal)
                                            {
                                                float scale = (float)newVal;
                                                button.transform.localScale = Vector3.one * scale;
                                            },
                                            "oncomplete", delegate (object newVal)
                                            {
                                                extraGO.SetActive(false);
                                                extraGOButton.gameObject.SetActive(false);
                                            }
                                        )
                                    );
                                }
                            ));
                        }
                    }
                    else
                    {
                        // Panel is inactive: stop any tweens, shrink the button back, and drive
                        // the panel's scale toward zero from its current values.
                        iTween.Stop(button.gameObject);
                        iTween.Stop(extraGO);

                        iTween.ValueTo(button.gameObject, iTween.Hash(
                                "from", button.transform.localScale.x,
                                "to", NORMAL_SCALE,
                                "time", 0.05f,
                                "onupdate", delegate (object newVal)
                                {
                                    float scale = (float)newVal;
                                    button.transform.localScale = Vector3.one * scale;
                                }
                            )
                        );
                        iTween.ValueTo(extraGO, iTween.Hash(
                            "from", extraGO.transform.localScale.y,
                            "to", 0f,
                            "time", PULSE_TIME,
                            "onupdate", delegate (object newChildVal)
                            {
                                float childScale = (float)newChildVal;
                                extraGO.transform.localScale = new Vector3(childScale, extraGO.transform.localScale.y, childScale);
                            }
                        ));
                        iTween.ValueTo(extraGO, iTween.Hash(
                            "from", extraGO.transform.localScale.x,
                            "to", 0f,
                            "delay", 0.05f,
                            "time", 0.05f,
                            "onupdate", delegate (object newChildVal)
                            {
                                float childScale = (float)newChildVal;
                                extraGO.transform.localScale = new Vector3(extraGO.transform.localScale.x, childScale, extraGO.transform.localScale.z);
                            }
                        ));
                    }
                }
            }
            else
            {
                // No panel is configured, so leaving only returns the button to NORMAL_SCALE over
                // 0.05 s.
                iTween.ValueTo(button.gameObject, iTween.Hash(
                        "from", button.transform.localScale.x,
                        "to", NORMAL_SCALE,
                        "time", 0.05f,
                        "onupdate", delegate (object newVal)
                        {
                            float scale = (float)newVal;
                            button.transform.localScale = Vector3.one * scale;
                        }
                    )
                );
            }
        };

        // Panel wiring needs extraGO. The title label is set whenever extraGO_Title_TC exists, and
        // the panel handlers are attached only when extraGOButton is also assigned.
        if (extraGO != null)
        {
            if (extraGO_Title_TC != null)
            {
                extraGO_Title_TC.Text = Locale.t("LABEL_1661");
            }
            if (extraGOButton != null)
            {
                // The panel and its button both start hidden. The long-tap or drag paths in the
                // Blackhole case show them.
                extraGO.SetActive(false);
                extraGOButton.gameObject.SetActive(false);

                // Pressing on the panel button marks the finger as being on the panel, so the main
                // button's onLeave keeps the panel open.
                extraGOButton.onFingerDown += delegate (Vector2 v2)
                {
                    onExtraGoButton = true;
                };

                // Lifting on the panel button clears the flag. If the panel is displayed, it runs
                // the two-step close, deactivates the panel, clears isDisplayed and shrinks the
                // main button. extraGOButton stays active on this path.
                extraGOButton.onFingerUp += delegate (Vector2 v2)
                {
                    onExtraGoButton = false;
                    if (isDisplayed)
                    {
                        extraGO.transform.localScale = Vector3.one;
                        iTween.Stop(extraGO);

                        iTween.ValueTo(extraGO, iTween.Hash(
                            "from", 1f,
                            "to", 0f,
                            "time", PULSE_TIME,
                            "onupdate", delegate (object newChildVal)
                            {
                                float childScale = (float)newChildVal;
                                extraGO.transform.localScale = new Vector3(childScale, extraGO.transform.localScale.y, childScale);
                            }
                        ));
                        iTween.ValueTo(extraGO, iTween.Hash(
                            "from", 1f,
                            "to", 0f,
                            "delay", 0.05f,
                            "time", 0.05f,
                            "onupdate", delegate (object newChildVal)
                            {
                                float childScale = (float)newChildVal;
                                extraGO.transform.localScale = new Vector3(extraGO.transform.localScale.x, childScale, extraGO.transform.localScale.z);
                            },
                            "oncomplete", delegate (object newerVal)
                            {
                                extraGO.SetActive(false);
                                isDisplayed = false;
                                iTween.ValueTo(button.gameObject, iTween.Hash(
                                        "from", button.transform.localScale.x,
                                        "to", NORMAL_SCALE,
                                        "time", 0.05f,
                                        "onupdate", delegate (object newVal)
                                        {
                                            float scale = (float)newVal;
                                            button.transform.localScale = Vector3.one * scale;
                                        }
                                    )
                                );
                            }
                        ));
                    }
                };

                // Moving across the panel button keeps it active with its collider on and marks
                // the panel as displayed.
                extraGOButton.onFingerMove += delegate (Vector2 v2)
                {
                    onExtraGoButton = true;
                    isDisplayed = true;
                    extraGOButton.gameObject.SetActive(true);
                    extraGOButton.collider.enabled = true;
                };

                // Leaving the panel button closes the panel whatever the flags say. When the close
                // completes, it resets both flags, hides the panel and its button, and shrinks the
                // main button.
                extraGOButton.onLeave += delegate ()
                {
                    iTween.Stop(button.gameObject);
                    iTween.Stop(extraGO);

                    extraGO.transform.localScale = Vector3.one;
                    iTween.ValueTo(extraGO, iTween.Hash(
                        "from", 1f,
                        "to", 0f,
                        "time", PULSE_TIME,
                        "onupdate", delegate (object newChildVal)
                        {
                            float childScale = (float)newChildVal;
                            extraGO.transform.localScale = new Vector3(childScale, extraGO.transform.localScale.y, childScale);
                        }
                    ));
                    iTween.ValueTo(extraGO, iTween.Hash(
                        "from", 1f,
                        "to", 0f,
                        "delay", 0.05f,
                        "time", 0.05f,
                        "onupdate", delegate (object newChildVal)
                        {
                            float childScale = (float)newChildVal;
                            extraGO.transform.localScale = new Vector3(extraGO.transform.localScale.x, childScale, extraGO.transform.localScale.z);
                        },
                        "oncomplete", delegate (object newerVal)
                        {
                            extraGO.SetActive(false);
                            onExtraGoButton = false;
                            isDisplayed = false;
                            extraGOButton.gameObject.SetActive(false);
                            iTween.ValueTo(button.gameObject, iTween.Hash(
                                    "from", button.transform.localScale.x,
                                    "to", NORMAL_SCALE,
                                    "time", 0.05f,
                                    "onupdate", delegate (object newVal)
                                    {
                                        float scale = (float)newVal;
                                        button.transform.localScale = Vector3.one * scale;
                                    }
                                )
                            );
                        }
                    ));
                };
            }
        }

        // The tile's role comes only from its GameObject name. A name that matches no case keeps
        // the reset state and the common handlers and adds nothing to rowAvailable.
        string gameObjectName = gameObject.name;

        switch (gameObjectName)
        {
            case "PartyModeSprite":
            {
                // Shown only while PartyModeManager reports enabled. In that case the tile counts
                // toward rowAvailable[4], and its status alternates between a label and the
                // remaining-time text.
                if (PartyModeManager.GetInstance().isEnabled)
                {
                    if (titleSideWayScroll != null)
                    {
                        titleSideWayScroll.Setup(Locale.t("LABEL_1645"), 78f, 0f);
                    }
                    else
                    {
                        title_TC.Text = Locale.t("LABEL_1645");
                    }
                    // The party end time is converted by Watchdog.GetDateTime and compared with
                    // Common.UtcNow. The resulting span goes to GetStageRemainingTimeString, which
                    // returns null once the span is negative.
                    eventRemainder = GetStageRemainingTimeString(Common.timeDifference(Watchdog.GetDateTime(Game.runtimeData.partyMode.endTime), Common.UtcNow));
                    PresetAnimation.TextToggle.Start(status_TC, Locale.t("LABEL_1644"), eventRemainder);
                    // Active tiles get a white tint with alpha 0, and grayed-out tiles use 0.5
                    // gray with alpha 0. Only the RGB part differs between the two states.
                    sprite.color = new Color(1f, 1f, 1f, 0f);

                    isEvent = true;

                    // Tap action: ask the shortcut menu to hide its options, and in the callback
                    // enter the party mode main view with ViewIndex.None.
                    button.onFingerUp += delegate(Vector2 v2)
                    {
                        MenuLayer.GetInstance().menuLayerShortcutMenu.HideOptions(delegate()
                        {
                            PartyModeManager.GetInstance().EnterPartyModeMainView(ViewIndex.None);
                        });
                    };

                    ++rowAvailable[4];
                    isAvailable = true;

                    gameObject.SetActive(true);
                }
                else
                {
                    // Disabled branch: clear the button's events and deactivate the tile.
                    // rowAvailable is not incremented, so a hidden tile is not counted.
                    button.CleanEvents();
                    gameObject.SetActive(false);
                }
                break;
            }
            case "OfflineModeSprite":
            {
                // Shown only while TGS_Period is true, that is, while today falls inside the date
                // window set in the fields.
                if (TGS_Period())
                {
                    if (titleSideWayScroll != null)
                    {
                        // When a scrolling title component is present, the text parent moves to
                        // SCROLL_TEXT_CENTER and the text is left-anchored before Setup is given
                        // the label. Otherwise the static text is placed at NONSCROLL_TEXT_CENTER.
                        title_TC.transform.parent.localPosition = SCROLL_TEXT_CENTER;
                        titleSideWayScroll.text_TM.anchor = TextAnchor.MiddleLeft;
                        titleSideWayScroll.Setup(Locale.t("LABEL_1646"), 110f, 0f);

                    }
                    else
                    {
                        title_TC.transform.parent.localPosition = NONSCROLL_TEXT_CENTER;
                        title_TC.Text = Locale.t("LABEL_1646");
                    }

                    // The status line follows the same rule as the title: the scrolling layout
                    // when statusSideWayScroll exists, the centered static text when it does not.
                    if (statusSideWayScroll != null)
                    {
                        status_TC.transform.parent.localPosition = SCROLL_TEXT_CENTER;
                        statusSideWayScroll.text_TM.anchor = TextAnchor.MiddleLeft;
                        statusSideWayScroll.Setup(Locale.t("LABEL_1696"), 100f, 0f);
                    }
                    else
                    {
                        status_TC.transform.parent.localPosition = NONSCROLL_TEXT_CENTER;
                        status_TC.Text = Locale.t("LABEL_1696");
                    }

                    sprite.color = new Color(1f, 1f, 1f, 0f);
                    isEvent = true;
                    // isTGS is set on this path and on no other.
                    isTGS = true;
                    
                    button.onFingerUp += delegate (Vector2 v2)
                    {
                        MenuLayer.GetInstance().menuLayerShortcutMenu.HideOptions(delegate()
                        {
                            ViewController.SwitchView(ViewIndex.OFFLINE_MODE_MAIN);
                        });
                    };
                    // Counts toward rowAvailable[4] only while the window is open, because the
                    // else branch hides the tile without counting it.
                    ++rowAvailable[4];
                    isAvailable = true;
                    gameObject.SetActive(true);
                }
                else
                {
                    button.CleanEvents();
                    gameObject.SetActive(false);
                }
                break;
            }
            case "ReturningUserSprite":
            {
                // Always counted in rowAvailable[4] and marked available. It never calls
                // SetActive, so the tile keeps the active state it already had.
                if (titleSideWayScroll != null)
                {
                    titleSideWayScroll.Setup(Locale.t("LABEL_1647"), 78f, 0f);
                }
                else
                {
                    title_TC.Text = Locale.t("LABEL_1647");  
                }

                status_TC.Text = string.Empty;
                sprite.color = new Color(1f, 1f, 1f, 0f);
                ++rowAvailable[4];
                isAvailable = true;
                int readRecommendations = 0;

                // Badge count is checkupNewMessageCount minus the count stored under
                // READ_RECOMMENDEDMAIL (0 if nothing is stored). A difference over 9 shows "9+", a
                // difference of 1 to 9 shows the number, and 0 or less hides the badge. Example:
                // 12 new and 2 read gives "9+"; 5 new and 2 read gives "3".
                readRecommendations = PlayerPrefs.GetInt("READ_RECOMMENDEDMAIL", 0);

                if (Game.runtimeData.checkupNewMessageCount - readRecommendations > 0)
                {
                    string text;
                    if (Game.runtimeData.checkupNewMessageCount - readRecommendations > 9)
                    {
                        text = "9+";
                    }
                    else
                    {
                        text = (Game.runtimeData.checkupNewMessageCount - readRecommendations).ToString();
                    }
                    reminder_TC.Text = text;
                    reminder_GO.SetActive(true);
                }
                else
                {
                    reminder_GO.SetActive(false);
                    reminder_TC.Text = string.Empty;
                }

                // Tap action: open checkUpUrl, then store the current message count as read so the
                // next Setup computes 0 and hides the badge. readRecommendations is the value
                // captured when Setup ran.
                button.onFingerUp += delegate (Vector2 v2)
                {
                    MenuLayer.GetInstance().menuLayerShortcutMenu.HideOptions(delegate()
                    {
                        reminder_TC.Text = (Game.runtimeData.checkupNewMessageCount - readRecommendations).ToString();

                        Application.OpenURL(Game.runtimeData.checkUpUrl);
                        
                        PlayerPrefs.SetInt("READ_RECOMMENDEDMAIL", Game.runtimeData.checkupNewMessageCount);
                        reminder_GO.SetActive(false);
                    });
                };
                break;
            }
            // Always counted in rowAvailable[3]. When the mode has not started, the tile stays
            // visible but grayed, with its events cleared.
            case "SinglePlayerPvESprite":
            {
                if (titleSideWayScroll != null)
                {
                    titleSideWayScroll.Setup(Locale.t("LABEL_1648"), 78f, 0f);
                }
                else
                {
                    title_TC.Text = Locale.t("LABEL_1648");
                }

                // Once started, the status shows the event label only while isMissionEnabled, and
                // isEvent follows that same condition.
                if (SinglePlayerPVEController.getInstance().started)
                {
                    sprite.color = new Color(1f, 1f, 1f, 0f);

                    if (SinglePlayerPVEController.getInstance().isMissionEnabled)
                    {
                        if (statusSideWayScroll != null)
                        {
                            statusSideWayScroll.Setup(Locale.t("LABEL_1644"), 78f, 0f);
                        }
                        else
                        {
                            status_TC.Text = Locale.t("LABEL_1644");
                        }

                        isEvent = true;
                    }
                    else
                    {
                        if (statusSideWayScroll != null)
                        {
                            statusSideWayScroll.Setup(Locale.t(""), 78f, 0f);
                        }
                        else
                        {
                            status_TC.Text = Locale.t("");
                        }

                        isEvent = false;
                    }

                    // Tap action: hide the shortcut options, then switch to the single-player PvE
                    // main view.
                    button.onFingerUp += delegate (Vector2 v2)
                    {
                        MenuLayer.GetInstance().menuLayerShortcutMenu.HideOptions(delegate()
                        {
                            ViewController.SwitchView(ViewIndex.SINGLE_PLAYER_PVE_MAIN);
                        });
                    };
                }
                else
                {
                    // Not started: gray tint and CleanEvents. CleanEvents also removes the common
                    // click and pulse handlers, so the tile no longer reacts to touch.
                    sprite.color = new Color(0.5f, 0.5f, 0.5f, 0);

                    button.CleanEvents();
                    isEvent = false;
                }

                ++rowAvailable[3];
                isAvailable = true;

                break;
            } 
            case "BlackholeSprite":
            {
                // Shown only outside tutorial mode and after the floor with this id is in
                // completedFloorIds. Otherwise the tile is hidden and not counted.
                const int floorId = 519;

                if (Game.tutorialMode == false && Game.runtimeData.completedFloorIds.Contains(floorId))
                {
                    if (titleSideWayScroll != null)
                    {
                        titleSideWayScroll.Setup(Locale.t("LABEL_1649"), 78f, 0f);
                    }
                    else
                    {
                        title_TC.Text = Locale.t("LABEL_1649");
                    }

                    if (statusSideWayScroll != null)
                    {
                        statusSideWayScroll.Setup(Locale.t(""), 78f, 0f);
                    }
                    else
                    {
                        status_TC.Text = string.Empty;
                    }

                    sprite.color = new Color(1f, 1f, 1f, 0f);
                    // A Blackhole view opened from this tile goes back to the world map.
                    viewData.backViewIndex = ViewIndex.WORLDMAP_WORLD_MAP;
                    ++rowAvailable[3];
                    isAvailable = true;
                    gameObject.SetActive(true);

                    // Plain tap goes to the Blackhole world map view with the shared viewData. It
                    // also hides extraGOButton, which it uses without a null check, so this tile
                    // needs extraGOButton assigned.
                    button.onFingerUp += delegate (Vector2 v2)
                    {
                        MenuLayer.GetInstance().menuLayerShortcutMenu.HideOptions(delegate()
                        {
                            ViewController.SwitchView(ViewIndex.WORLDMAP_BLACKHOLE, viewData);
                        });
                        extraGOButton.gameObject.SetActive(false);
                    };
                    // With a panel, a long tap opens it at once. It sets both flags, activates the
                    // panel and its button, zeroes the panel scale, rewires every zone button and
                    // then tweens the panel open.
                    if (extraGO != null)
                    {
                        button.onLongTap += delegate ()
                        {
                            Debug.Log(button.name + ": longtap");
                            isMoving = true;
                            isDisplayed = true;
                            extraGO.SetActive(true);
                            extraGOButton.gameObject.SetActive(true);
                            extraGO.transform.localScale = Vector3.zero;
                            iTween.Stop(extraGO);

                            // Each zone's events are cleared before rewiring, so repeated openings
                            // do not stack handlers. Names map to world ids ZoneA→1, ZoneB→2,
                            // ZoneE→3; ZoneC, ZoneD, ZoneF and unknown names keep -1.
                            foreach (Button childButton in childButtons)
                            {
                                int _currentWorldID = -1;
                                childButton.CleanEvents();
                                childButton.enable = true;
                                childButton.collider.enabled = true;
                                switch (childButton.gameObject.name)
                                {
                                    case "ZoneA":
                                        _currentWorldID = 1;
                                        break;
                                    case "ZoneB":
                                        _currentWorldID = 2;
                                        break;
                                    case "ZoneC":
                                        break;
                                    case "ZoneD":
                                        break;
                                    case "ZoneE":
                                        _currentWorldID = 3;
                                        break;
                                    case "ZoneF":
                                        break;
                                    default:
                                        break;
                                }
                                // An id that is missing from Game.database.worlds is forced to -1,
                                // and the zone shows the empty-zone emblem. -1 ends up here as
                                // well unless worlds happens to contain that key.
                                if (!Game.database.worlds.ContainsKey(_currentWorldID))
                                {
                                    _currentWorldID = -1;
                                    childButton.gameObject.GetComponent<tk2dSprite>().SetSprite("popUpEmblem-EmptyZone");
                                }
                                // Empty handlers are attached for move, down and leave. Only
                                // onFingerUp acts on a zone.
                                childButton.onFingerMove += delegate (Vector2 newV2)
                                {
                                };

                                // Tapping a zone closes the panel with the two-step tween, clears
                                // the flags and disables that zone until the next opening. A valid
                                // id then hides the options, sets the current world, starts the
                                // transition and opens the Blackhole map with back set to the
                                // Blackhole world map. An id of -1 switches straight to the
                                // Blackhole world map without HideOptions.
                                childButton.onFingerUp += delegate (Vector2 newV2)
                                {
                                    iTween.Stop(extraGO);
                                    iTween.Stop(button.gameObject);
                                    extraGO.transform.localScale = Vector3.one;

                                    iTween.ValueTo(extraGO, iTween.Hash(
                                        "from", 1f,
                                        "to", 0f,
                                        "time", PULSE_TIME,
                                        "onupdate", delegate (object newChildVal)
                                        {
                                            float childScale = (float)newChildVal;
                                            extraGO.transform.localScale = new Vector3(childScale, extraGO.transform.localScale.y, childScale);
                                        }
                                    ));
                                    iTween.ValueTo(extraGO, iTween.Hash(
                                        "from", 1f,
                                        "to", 0f,
                                        "delay", 0.05f,
                                        "time", 0.05f,
                                        "onupdate", delegate (object newChildVal)
                                        {
                                            float childScale = (float)newChildVal;
                                            extraGO.transform.localScale = new Vector3(extraGO.transform.localScale.x, childScale, extraGO.transform.localScale.z);
                                        },
                                        "oncomplete", delegate (object newerVal)
                                        {
                                            extraGO.SetActive(false);
                                            isDisplayed = false;
                                            iTween.ValueTo(button.gameObject, iTween.Hash(
                                                    "from", button.transform.localScale.x,
                                                    "to", NORMAL_SCALE,
                                                    "time", 0.05f,
                                                    "onupdate", delegate (object newVal)
                                                    {
                                                        float scale = (float)newVal;
                                                        button.transform.localScale = Vector3.one * scale;
                                                    }
                                                )
                                            );
                                        }
                                    ));

                                    onExtraGoButton = false;
                                    isDisplayed = false;
                                    childButton.CleanEvents();
                                    childButton.enable = false;
                                    childButton.collider.enabled = false;

                                    if (_currentWorldID != -1)
                                    {
                                        MenuLayer.GetInstance().menuLayerShortcutMenu.HideOptions(delegate()
                                        {
                                            viewData.backViewIndex = ViewIndex.WORLDMAP_BLACKHOLE;
                                            Game.SetCurrentWorld(_currentWorldID);
                                            // The transition is started on the transform five
                                            // parents up, so this tile must sit at least five
                                            // levels deep in the hierarchy.
                                            BlackHoleWorld_Transition.StartTransition(transform.parent.parent.parent.parent.parent);
                                            ViewController.SwitchView(ViewIndex.BLACKHOLE_MAP, viewData);
                                        });
                                    }
                                    else
                                    {
                                        ViewController.SwitchView(ViewIndex.WORLDMAP_BLACKHOLE, viewData);
                                    }
                                };

                                childButton.onFingerDown += delegate (Vector2 newV2)
                                {
                                };

                                childButton.onLeave += delegate ()
                                {
                                };
                            }

                            // Open tween, the mirror of the close. X and Z grow from 0 to 1 over
                            // PULSE_TIME, and Y grows from 0 to 1 over the last 0.05 s, so the
                            // panel is at full size at 0.1 s.
                            iTween.ValueTo(extraGO, iTween.Hash(
                                "from", 0f,
                                "to", 1f,
                                "time", PULSE_TIME,
                                "onupdate", delegate (object newChildVal)
                                {
                                    float childScale = (float)newChildVal;
                                    extraGO.transform.localScale = new Vector3(childScale, extraGO.transform.localScale.y, childScale);
                                }
                            ));
                            iTween.ValueTo(extraGO, iTween.Hash(
                                "from", 0f,
                                "to", 1f,
                                "delay", 0.05f,
                                "time", 0.05f,
                                "onupdate", delegate (object newChildVal)
                                {
                                    float childScale = (float)newChildVal;
                                    extraGO.transform.localScale = new Vector3(extraGO.transform.localScale.x, childScale, extraGO.transform.localScale.z);
                                }
                            ));
                        };

                        // Removes the generic drag handler attached earlier in Setup, so only the
                        // drag version below runs on this tile.
                        button.CleanFingerMove();

                        // Dragging grows the button once per drag: isMoving latches, the panel
                        // button's collider is turned on, and both tweens are stopped. When the
                        // button reaches SELECTED_SCALE, the oncomplete callback opens the panel.
                        button.onFingerMove += delegate (Vector2 v2)
                        {
                            Debug.Log(button.name + ": fingerMove");
                            if (!isMoving)
                            {
                                isMoving = true;

                                extraGOButton.collider.enabled = true;
                                iTween.Stop(button.gameObject);
                                iTween.Stop(extraGO);

                                iTween.ValueTo(button.gameObject, iTween.Hash(
                                        "from", button.transform.localScale.x,
                                        "to", SELECTED_SCALE,
                                        "time", PULSE_TIME,
                                        "onupdate", delegate (object newVal)
                                        {
                                            float scale = (float)newVal;
                                            button.transform.localScale = Vector3.one * scale;
                                        },
                                        "oncomplete", delegate (object newVal)
                                        {
                                            // extraGO cannot be null here because this code only
                                            // runs inside the extraGO branch. The panel and its
                                            // button are activated before the isDisplayed check.
                                            if (extraGO != null)
                                            {
                                                extraGOButton.gameObject.SetActive(true);

                                                extraGO.SetActive(true);
                                                iTween.Stop(extraGO);
                                                iTween.Stop(button.gameObject);

                                                // If a long tap has already opened the panel,
                                                // isDisplayed is true and the drag neither rewires
                                                // the zones nor plays the open again.
                                                if (extraGO.GetActive() && !isDisplayed)
                                                {
                                                    extraGO.transform.localScale = Vector3.zero;
                                                    isDisplayed = true;

                                                    // Same zone mapping and emblem fallback as the
                                                    // long-tap path. Unlike that path, a zone tap here
                                                    // leaves the zone's events, enable flag and collider
                                                    // unchanged.
                                                    foreach (Button childButton in childButtons)
                                                    {
                                                        int _currentWorldID = -1;
										                childButton.CleanEvents();
                                                        childButton.enable = true;
                                                        childButton.collider.enabled = true;
                                                        switch (childButton.gameObject.name)
                                                        {
                                                            case "ZoneA":
                                                                _currentWorldID = 1;
                                                                break;
                                                            case "ZoneB":
                                                                _currentWorldID = 2;
                                                                break;
                                                            case "ZoneC":
                                                                break;
                                                            case "ZoneD":
                                                                break;
                                                            case "ZoneE":
                                                                _currentWorldID = 3;
                                                                break;
                                                            case "ZoneF":
                                                                break;
                                                            default:
                                                                break;
                                                        }
                                                        if (!Game.database.worlds.ContainsKey(_currentWorldID))
                                                        {
                                                            _currentWorldID = -1;
                                                            childButton.gameObject.GetComponent<tk2dSprite>().SetSprite("popUpEmblem-EmptyZone");
                                                        }
                                                        childButton.onFingerMove += delegate (Vector2 newV2)
                                                        {
                                                        };

                                                        childButton.onFingerUp += delegate (Vector2 newV2)
                                                        {
                                                            iTween.Stop(extraGO);
                                                            iTween.Stop(button.gameObject);
                                                            extraGO.transform.localScale = Vector3.one;

                                                            iTween.ValueTo(extraGO, iTween.Hash(
                                                                "from", 1f,
                                                                "to", 0f,
                                                                "time", PULSE_TIME,
                                                                "onupdate", delegate (object newChildVal)
                                                                {
                                                                    float childScale = (float)newChildVal;
                                                                    extraGO.transform.localScale = new Vector3(childScale, extraGO.transform.localScale.y, childScale);
                                                                }
                                                            ));
                                                            iTween.ValueTo(extraGO, iTween.Hash(
                                                                "from", 1f,
                                                                "to", 0f,
                                                                "delay", 0.05f,
                                                                "time", 0.05f,
                                                                "onupdate", delegate (object newChildVal)
                                                                {
                                                                    float childScale = (float)newChildVal;
                                                                    extraGO.transform.localScale = new Vector3(extraGO.transform.localScale.x, childScale, extraGO.transform.localScale.z);
                                                                },
                                                                "oncomplete", delegate (object newerVal)
                                                                {
                                                                    extraGO.SetActive(false);
                                                                    isDisplayed = false;
                                                                    iTween.ValueTo(button.gameObject, iTween.Hash(
                                                                            "from", button.transform.localScale.x,
                                                                            "to", NORMAL_SCALE,
                                                                            "time", 0.05f,
                                                                            "onupdate", delegate (object newestVal)
                                                                            {
                                                                                float scale = (float)newestVal;
                                                                                button.transform.localScale = Vector3.one * scale;
                                                                            }
                                                                        )
                                                                    );
                                                                }
                                                            ));

                                                            onExtraGoButton = false;
                                                            isDisplayed = false;

                                                            // Same split as the long-tap path: a valid world
                                                            // goes through HideOptions into the Blackhole map,
                                                            // and -1 goes straight to the Blackhole world map.
                                                            if (_currentWorldID != -1)
                                                            {
                                                                MenuLayer.GetInstance().menuLayerShortcutMenu.HideOptions(delegate()
                                                                {
                                                                    viewData.backViewIndex = ViewIndex.WORLDMAP_BLACKHOLE;
                                                                    Game.SetCurrentWorld(_currentWorldID);
                                                                    BlackHoleWorld_Transition.StartTransition(transform.parent.parent.parent.parent.parent);
                                                                    ViewController.SwitchView(ViewIndex.BLACKHOLE_MAP, viewData);
                                                                });
                                                            }
                                                            else
                                                            {
                                                                ViewController.SwitchView(ViewIndex.WORLDMAP_BLACKHOLE, viewData);
                                                            }
                                                        };

                                                        childButton.onFingerDown += delegate (Vector2 newV2)
                                                        {
                                                        };

                                                        childButton.onLeave += delegate ()
                                                        {
                                                        };
                                                    }

                                                    // Opens the panel with the same two-step 0.1 s tween
                                                    // as the long-tap path. The empty oncomplete does
                                                    // nothing.
                                                    iTween.ValueTo(extraGO, iTween.Hash(
                                                        "from", 0f,
                                                        "to", 1f,
                                                        "time", PULSE_TIME,
                                                        "onupdate", delegate (object newChildVal)
                                                        {
                                                            float childScale = (float)newChildVal;
                                                            extraGO.transform.localScale = new Vector3(childScale, extraGO.transform.localScale.y, childScale);
                                                        },
                                                        "oncomplete", delegate (object newerChildVal)
                                                        {
                                                        }
                                                    ));
                                                    iTween.ValueTo(extraGO, iTween.Hash(
                                                        "from", 0f,
                                                        "to", 1f,
                                                        "delay", 0.05f,
                                                        "time", 0.05f,
                                                        "onupdate", delegate (object newChildVal)
                                                        {
                                                            float childScale = (float)newChildVal;
                                                            extraGO.transform.localScale = new Vector3(extraGO.transform.localScale.x, childScale, extraGO.transform.localScale.z);
                                                        }
                                                    ));
                                                }
                                            }
                                        }
                                    )
                                );
                            }
                        };
                    }
                }
                else
                {
                    // Tutorial mode or an uncleared floor: clear events and hide the tile without
                    // counting it.
                    button.CleanEvents();
                    gameObject.SetActive(false);
                }

                break;
            }
            case "GuildPvESprite":
            {
                // No guild means guildId is 0 or guild is null. The tile then shows the no-guild
                // label in gray, but it is still counted and still tappable.
                if (Game.runtimeData.user.guildId == 0 || Game.runtimeData.user.guild == null)
                {
                    if (titleSideWayScroll != null)
                    {
                        titleSideWayScroll.Setup(Locale.t("LABEL_1660"), 78f, 0f);
                    }
                    else
                    {
                        title_TC.Text = Locale.t("LABEL_1660");
                    }

                    if (statusSideWayScroll != null)
                    {
                        statusSideWayScroll.Setup(Locale.t(""), 78f, 0f);
                    }
                    else
                    {
                        status_TC.Text = string.Empty;
                    }
                    isEvent = false;
                    sprite.color = new Color(0.5f, 0.5f, 0.5f, 0f);

                    // Tap action: SwitchView receives a callback that calls Game.SyncUserInfo. The
                    // guild main view or the non-guild menu is chosen from isGuildMember only
                    // after that sync returns, so membership data is refreshed first.
                    button.onFingerUp += delegate (Vector2 v2)
                    {
                        MenuLayer.GetInstance().menuLayerShortcutMenu.HideOptions(delegate()
                        {
                            ViewController.SwitchView(delegate () {
                                Game.SyncUserInfo(delegate () {
                                    if (Game.runtimeData.user.isGuildMember)
                                    {
                                        ViewController.SwitchView(ViewIndex.GUILD_MAIN, viewData);
                                    }
                                    else
                                    {
                                        ViewController.SwitchView(ViewIndex.GUILD_NONGUILD_MENU, viewData);
                                    }
                                });
                            });
                        });
                    };
                }
                else
                {
                    if (titleSideWayScroll != null)
                    {
                        titleSideWayScroll.Setup(Locale.t("LABEL_1650"), 78f, 0f);
                    }
                    else
                    {
                        title_TC.Text = Locale.t("LABEL_1650"); 
                    }

                    // Guild members get a colored tile and a tap action only once the guild war
                    // has started. The event label and isEvent then follow
                    // isGuildWarMissionEnable.
                    if (Game.runtimeData.isGuildWarStarted)
                    {
                        sprite.color = new Color(1f, 1f, 1f, 0f);
                        if (Game.runtimeData.isGuildWarMissionEnable)
                        {
                            if (statusSideWayScroll != null)
                            {
                                statusSideWayScroll.Setup(Locale.t("LABEL_1644"), 78f, 0f);
                            }
                            else
                            {
                                status_TC.Text = Locale.t("LABEL_1644"); 
                            }

                            isEvent = true;
                        }
                        else
                        {
                            if (statusSideWayScroll != null)
                            {
                                statusSideWayScroll.Setup(Locale.t(""), 78f, 0f);
                            }
                            else
                            {
                                status_TC.Text = Locale.t(""); 
                            }

                            isEvent = false;
                        }

                        // Tap action: hide options, then call Game.EnterGuildWarPanel with the two
                        // local functions below as its success and failure callbacks.
                        button.onFingerUp += delegate (Vector2 v2)
                        {
                            MenuLayer.GetInstance().menuLayerShortcutMenu.HideOptions(delegate()
                            {
                                ViewController.SwitchView(delegate () {
                                    Game.EnterGuildWarPanel(enterGuildWarFinish, enterGuildWarFail);
                                });
                            });
                            
							// C# local functions can be called before their declaration inside the
							// same body. On failure, a network-failed dialog is shown and closing
							// it returns to the world map.
							void enterGuildWarFail() {
								PresetDialog.Create.Network_Failed(delegate () {
									ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
								}).Show();
							}

                            // On success, enterGuildWarFromMap is set before the guild PvE main
                            // view opens with the shared viewData.
                            void enterGuildWarFinish() {
                                Game.runtimeData.enterGuildWarFromMap = true;
                                ViewController.SwitchView(ViewIndex.GUILD_PVE_MAIN, viewData);
                            }
                        };
                    }
                    else
                    {
                        // The war has not started: gray tint, events cleared and isEvent false.
                        // The tile is still counted below.
                        sprite.color = new Color(0.5f, 0.5f, 0.5f, 0f);

                        button.CleanEvents();
                        isEvent = false;
                    }
                }

                // Counted in rowAvailable[3] in every branch of this case.
                ++rowAvailable[3];
                isAvailable = true;
                break;
            }
            // Always counted in rowAvailable[2]. It is tappable only while shouldShowStagePurchase
            // is true; otherwise it is gray with events cleared.
            case "StageSellingLobbySprite":
            {
                if (titleSideWayScroll != null)
                {
                    titleSideWayScroll.Setup(Locale.t("LABEL_1651"), 78f, 0f);
                }
                else
                {
                    title_TC.Text = Locale.t("LABEL_1651");
                }

                if (statusSideWayScroll != null)
                {
                    statusSideWayScroll.Setup(Locale.t(""), 78f, 0f);
                }
                else
                {
                    status_TC.Text = string.Empty;
                }

                if (Game.runtimeData.shouldShowStagePurchase)
                {
                    viewData.backViewIndex = ViewIndex.WORLDMAP_WORLD_MAP;
                    sprite.color = new Color(1f, 1f, 1f, 0f);

                    // Tap action: fetch the purchase stage list, then open the stage-selling
                    // lobby. If the fetch fails, a network-failed dialog returns to the world map.
                    button.onFingerUp += delegate (Vector2 v2)
                    {
                        MenuLayer.GetInstance().menuLayerShortcutMenu.HideOptions(delegate()
                        {
                            ViewController.SwitchView(delegate() {
                                Game.GetPurchaseStageList(delegate() {
                                    ViewController.SwitchView(ViewIndex.STAGESELLING_LOBBY_15_0, viewData);
                                }, delegate() {
                                    PresetDialog.Create.Network_Failed(delegate () {
                                        ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
                                    }).Show();
                                });
                            });
                        });
                    };
                }
                else
                {
                    button.CleanEvents();
                    sprite.color = new Color(0.5f, 0.5f, 0.5f, 0);
                }

                ++rowAvailable[2];
                isAvailable = true;
                break;
            }
            case "GuildShowcaseSprite":
            {
                // Same no-guild handling as the guild PvE tile: no-guild label, gray tint, and a
                // tap that syncs user info before choosing a guild view.
                if (Game.runtimeData.user.guildId == 0 || Game.runtimeData.user.guild == null)
                {
                    if (titleSideWayScroll != null)
                    {
                        titleSideWayScroll.Setup(Locale.t("LABEL_1660"), 78f, 0f);
                    }
                    else
                    {
                        title_TC.Text = Locale.t("LABEL_1660");
                    }

                    if (statusSideWayScroll != null)
                    {
                        statusSideWayScroll.Setup(Locale.t(""), 78f, 0f);
                    }
                    else
                    {
                        status_TC.Text = string.Empty;
                    }

                    isEvent = false;
                    sprite.color = new Color(0.5f, 0.5f, 0.5f, 0);

                    button.onFingerUp += delegate (Vector2 v2)
                    {
                        MenuLayer.GetInstance().menuLayerShortcutMenu.HideOptions(delegate()
                        {
                            ViewController.SwitchView(delegate () {
                                Game.SyncUserInfo(delegate () {
                                    if (Game.runtimeData.user.isGuildMember)
                                    {
                                        ViewController.SwitchView(ViewIndex.GUILD_MAIN, viewData);
                                    }
                                    else
                                    {
                                        ViewController.SwitchView(ViewIndex.GUILD_NONGUILD_MENU, viewData);
                                    }
                                });
                            });
                        });
                    };
                }
                else
                {
                    if (titleSideWayScroll != null)
                    {
                        titleSideWayScroll.Setup(Locale.t("LABEL_1652"), 78f, 0f);
                    }
                    else
                    {
                        title_TC.Text = Locale.t("LABEL_1652");
                    }

                    if (statusSideWayScroll != null)
                    {
                        // The event label is shown only when sharedGuildMission exists and reports
                        // isAvailable; otherwise the status text is empty. The null check comes
                        // first, so a missing mission never dereferences isAvailable.
                        statusSideWayScroll.Setup(Game.runtimeData.sharedGuildMission != null && Game.runtimeData.sharedGuildMission.isAvailable ? Locale.t("LABEL_1644") : string.Empty, 78f, 0f);
                    }
                    else
                    {
                        status_TC.Text = Game.runtimeData.sharedGuildMission != null && Game.runtimeData.sharedGuildMission.isAvailable ? Locale.t("LABEL_1644") : string.Empty; 
                    }

                    sprite.color = new Color(1f, 1f, 1f, 0f);

                    // Tap action: request guild show room info, then open the exhibit list. On
                    // failure, the dialog returns to the current view, or to the world map when
                    // the current view is NONE.
                    button.onFingerUp += delegate (Vector2 v2)
                    {
                        MenuLayer.GetInstance().menuLayerShortcutMenu.HideOptions(delegate()
                        {
                            ViewController.SwitchView(delegate () {
                                Game.RequestGuildShowRoomInfo(delegate () {
                                    ViewController.SwitchView(ViewIndex.GUILD_EXHIBIT_LIST);
                                }, delegate () {
                                    PresetDialog.Create.Network_Failed(delegate () {
                                        ViewController.SwitchView(ViewController.currentViewIndex != ViewIndex.NONE ? ViewController.currentViewIndex : ViewIndex.WORLDMAP_WORLD_MAP);
                                    }).Show();
                                });
                            });
                        });
                    };
                }

                ++rowAvailable[2];
                isAvailable = true;
                break;
            }
            // Same no-guild handling as the other guild tiles. Guild members always get a colored,
            // tappable tile.
            case "GuildWarfareSprite":
            {
                if (Game.runtimeData.user.guildId == 0 || Game.runtimeData.user.guild == null)
                {
                    if (titleSideWayScroll != null)
                    {
                        titleSideWayScroll.Setup(Locale.t("LABEL_1660"), 78f, 0f);
                    }
                    else
                    {
                        title_TC.Text = Locale.t("LABEL_1660");
                    }

                    if (statusSideWayScroll != null)
                    {
                        statusSideWayScroll.Setup(Locale.t(""), 78f, 0f);
                    }
                    else
                    {
                        status_TC.Text = string.Empty;
                    }

                    isEvent = false;
                    sprite.color = new Color(0.5f, 0.5f, 0.5f, 0);

                    button.onFingerUp += delegate (Vector2 v2)
                    {
                        MenuLayer.GetInstance().menuLayerShortcutMenu.HideOptions(delegate()
                        {
                            ViewController.SwitchView(delegate () {
                                Game.SyncUserInfo(delegate () {
                                    if (Game.runtimeData.user.isGuildMember)
                                    {
                                        ViewController.SwitchView(ViewIndex.GUILD_MAIN, viewData);
                                    }
                                    else
                                    {
                                        ViewController.SwitchView(ViewIndex.GUILD_NONGUILD_MENU, viewData);
                                    }
                                });
                            });
                        });
                    };
                }
                else
                {
                    if (titleSideWayScroll != null)
                    {
                        titleSideWayScroll.Setup(Locale.t("LABEL_1653"), 78f, 0f);
                    }
                    else 
                    {                    
                        title_TC.Text = Locale.t("LABEL_1653"); 
                    }

                    // While guild warfare is enabled, the status alternates between the event
                    // label and the time left until guild.warfareEndTime. isEvent is true in both
                    // branches.
                    if (GuildWarfareManager.GetInstance().isEnabled)
                    {
                        eventRemainder = GetStageRemainingTimeString(Common.timeDifference(Watchdog.GetDateTime(Game.runtimeData.user.guild.warfareEndTime), Common.UtcNow));
                        // TextToggle writes to status_TC directly, whether or not
                        // statusSideWayScroll is present.
                        PresetAnimation.TextToggle.Start(status_TC, Locale.t("LABEL_1644"), eventRemainder);
                        isEvent = true;
                    }
                    else
                    {
                        if (statusSideWayScroll != null)
                        {
                            statusSideWayScroll.Setup(string.Empty, 78f, 0f);
                        }
                        else
                        {
                            status_TC.Text = string.Empty;
                        }

                        isEvent = true;
                    }

                    sprite.color = new Color(1f, 1f, 1f, 0f);

                    // Tap action: set back to the world map, then run the warfare login. Success
                    // opens the warfare map; failure shows the network-failed dialog, which
                    // returns to the world map.
                    button.onFingerUp += delegate (Vector2 v2)
                    {
                        MenuLayer.GetInstance().menuLayerShortcutMenu.HideOptions(delegate()
                        {
                            viewData.backViewIndex = ViewIndex.WORLDMAP_WORLD_MAP;

                            ViewController.SwitchView(delegate () {
                                GuildWarfareManager.GetInstance().GetGuildWarfareLogin(delegate () {
                                    ViewController.SwitchView(ViewIndex.GUILD_WARFARE_MAP, viewData);
                                }, delegate () {
                                    PresetDialog.Create.Network_Failed(delegate () {
                                        ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
                                    }).Show();
                                });
                            });
                        });
                    };
                }

                ++rowAvailable[2];
                isAvailable = true;
                break;
            }
            // Always shown and counted in rowAvailable[1]. A tap shows announcements and messages,
            // then switches back to the current view, or to the world map if the current view is
            // NONE.
            case "AnnouncementSprite":
            {
                if (titleSideWayScroll != null)
                {
                    titleSideWayScroll.Setup(Locale.t("LABEL_1654"), 78f, 0f);
                }
                else 
                {                 
                    title_TC.Text = Locale.t("LABEL_1654");
                }

                if (statusSideWayScroll != null)
                {
                    statusSideWayScroll.Setup(Locale.t(""), 78f, 0f);
                }
                else
                {
                    status_TC.Text = string.Empty;
                }

                sprite.color = new Color(1f, 1f, 1f, 0f);
                isEvent = false;

                button.onFingerUp += delegate (Vector2 v2)
                {
                    MenuLayer.GetInstance().menuLayerShortcutMenu.HideOptions(delegate()
                    {
                        Core.ShowAnnouncemnetAndMessage(delegate() {
                            ViewController.SwitchView(ViewController.currentViewIndex != ViewIndex.NONE ? ViewController.currentViewIndex : ViewIndex.WORLDMAP_WORLD_MAP);}, true);
                    });
                };

                ++rowAvailable[1];
                isAvailable = true;
                break;
            }
            // The badge is always hidden for this tile. A tap clears newPackageReward before
            // fetching the package list, so the flag resets even if the fetch then fails.
            case "GiftPackSprite":
            {
                if (titleSideWayScroll != null)
                {
                    titleSideWayScroll.Setup(Locale.t("LABEL_1655"), 78f, 0f);
                }
                else
                {
                    title_TC.Text = Locale.t("LABEL_1655");
                }

                if (statusSideWayScroll != null)
                {
                    statusSideWayScroll.Setup(Locale.t(""), 78f, 0f);
                }
                else
                {
                    status_TC.Text = string.Empty;
                }

                sprite.color = new Color(1f, 1f, 1f, 0f);

                reminder_GO.SetActive(false);
                reminder_TC.Text = string.Empty;

                button.onFingerUp += delegate (Vector2 v2)
                {
                    MenuLayer.GetInstance().menuLayerShortcutMenu.HideOptions(delegate()
                    {
                        viewData.backViewIndex = ViewIndex.WORLDMAP_WORLD_MAP;
                        Game.runtimeData.isNewList.newPackageReward = 0;

                        ViewController.SwitchView(delegate() {
                            // Success opens the package list with the shared viewData. Failure
                            // shows the dialog, which returns to the world map with that same
                            // data.
                            Game.GetCurrentPackageList(delegate() {
                                ViewController.SwitchView(ViewIndex.SOCIAL_PACKAGE_LIST, viewData);
                            }, delegate() {
                                PresetDialog.Create.Network_Failed(delegate () {
                                    ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP, viewData);
                                }).Show();
                            });
                        });
                    });
                };

                ++rowAvailable[1];
                isAvailable = true;
                break;
            }
            // Counted in rowAvailable[1]. Each tap builds a fresh ViewData with back set to the
            // world map and a "fromVP" parameter, leaving the shared viewData unchanged.
            case "MerchantMarketSprite":
            {
                if (titleSideWayScroll != null)
                {
                    titleSideWayScroll.Setup(Locale.t("LABEL_1656"), 78f, 0f);
                }
                else
                {
                    title_TC.Text = Locale.t("LABEL_1656");
                }
                if (statusSideWayScroll != null)
                {
                    statusSideWayScroll.Setup(Locale.t(""), 78f, 0f);
                }
                else
                {
                    status_TC.Text = string.Empty;
                }

                sprite.color = new Color(1f, 1f, 1f, 0f);

                button.onFingerUp += delegate (Vector2 v2)
                {
                    MenuLayer.GetInstance().menuLayerShortcutMenu.HideOptions(delegate()
                    {
                        View.ViewData data = new View.ViewData();
                        data.backViewIndex = ViewIndex.WORLDMAP_WORLD_MAP;
                        data.setParamObject("fromVP", ViewIndex.WORLDMAP_WORLD_MAP);
                        ViewController.SwitchView(delegate() {
                            // The merchandise list is fetched before the merchant menu opens. On
                            // failure, the dialog switches to the world map with the same fresh
                            // data.
                            Game.GetMerchandiseList(delegate() {
                                ViewController.SwitchView(ViewIndex.SHOP_MERCHANT_MENU_14_1, data); 
                            }, delegate() {
                                PresetDialog.Create.Network_Failed(delegate () {
                                    ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP, data);
                                }).Show();
                            });
                        });
                    });
                };

                ++rowAvailable[1];
                isAvailable = true;
                break;
            }
            // Counted in rowAvailable[0]. When dailyCheckinV13 equals 1, the status toggles
            // between two copies of the same label and the badge shows "N".
            case "CheckInSprite":
            {
                if (titleSideWayScroll != null)
                {
                    titleSideWayScroll.Setup(Locale.t("LABEL_1657"), 78f, 0f);
                }
                else 
                {
                    title_TC.Text = Locale.t("LABEL_1657");
                }

                if (Game.runtimeData.isNewList.dailyCheckinV13 == 1)
                {
                    PresetAnimation.TextToggle.Start(status_TC, Locale.t("LABEL_598"), Locale.t("LABEL_598"));
                    reminder_GO.SetActive(true);
                    reminder_TC.Text = "N";
                }
                else 
                {
                    // Any other value stops the toggle on status_TC, shows a static label and
                    // hides the badge.
                    PresetAnimation.TextToggle.Stop(status_TC);
                    status_TC.Text = Locale.t("LABEL_599");
                    reminder_GO.SetActive(false);
                    reminder_TC.Text = string.Empty; 
                }
                sprite.color = new Color(1f, 1f, 1f, 0f);
                isEvent = true;

                // Tap action: hide options, then open the daily check-in view directly, with no
                // network request first.
                button.onFingerUp += delegate (Vector2 v2)
                {
                    MenuLayer.GetInstance().menuLayerShortcutMenu.HideOptions(delegate()
                    {
                        ViewController.SwitchView(ViewIndex.SOCIAL_DAILYCHECKIN_V13);
                    });
                };

                ++rowAvailable[0];
                isAvailable = true;
                break;
            }
            // Always shown and counted in rowAvailable[0]. A tap hides the options and opens the
            // gallery.
            case "GallerySprite":
            {
                if (titleSideWayScroll != null)
                {
                    titleSideWayScroll.Setup(Locale.t("LABEL_1658"), 78f, 0f);
                }
                else 
                {
                    title_TC.Text = Locale.t("LABEL_1658"); 
                }
                
                if (statusSideWayScroll != null)
                {
                    statusSideWayScroll.Setup(Locale.t(""), 78f, 0f);
                }
                else
                {
                    status_TC.Text = string.Empty;
                }
                sprite.color = new Color(1f, 1f, 1f, 0f);
                isEvent = true;

                button.onFingerUp += delegate (Vector2 v2)
                {
                    MenuLayer.GetInstance().menuLayerShortcutMenu.HideOptions(delegate()
                    {
                        ViewController.SwitchView(ViewIndex.PREFERENCES_GALLERY);
                    });
                };

                ++rowAvailable[0];
                isAvailable = true;
                break;
            }
            // Always shown and counted in rowAvailable[0]. A tap hides the options and opens the
            // player mission progress view.
            case "PersonalMissionSprite":
            {
                if (titleSideWayScroll != null)
                {
                    titleSideWayScroll.Setup(Locale.t("LABEL_1659"), 78f, 0f);
                }
                else
                {
                    title_TC.Text = Locale.t("LABEL_1659");
                }

                if (statusSideWayScroll != null)
                {
                    statusSideWayScroll.Setup(Locale.t(""), 78f, 0f);
                }
                else
                {
                    status_TC.Text = string.Empty;
                }

                sprite.color = new Color(1f, 1f, 1f, 0f);
                isEvent = true;

                button.onFingerUp += delegate (Vector2 v2)
                {
                    MenuLayer.GetInstance().menuLayerShortcutMenu.HideOptions(delegate()
                    {
                        ViewController.SwitchView(ViewIndex.WORLDMAP_PLAYER_MISSION_PROGRESS);
                    });
                };

                ++rowAvailable[0];
                isAvailable = true;
                break;
            }
        }
    }

    /// <summary>
    /// Formats a span as whole days, hours or minutes, truncating toward zero, and passes the count
    /// and two label keys to Locale.plural. A negative span returns null. Examples: 53 h 10 m gives
    /// 2 days; 3 h 40 m gives 3 hours; 45 m 30 s gives 45 minutes; exactly zero gives 0 minutes.
    /// </summary>
    public string GetStageRemainingTimeString(TimeSpan timeRemaining)
    {
        if (timeRemaining.TotalSeconds >= 0){
            // Hours are truncated before the comparisons, so 23 h 59 m still counts as 23 hours
            // and falls into the hours branch, not days.
            int remain_hours = (int)timeRemaining.TotalHours;
            if (remain_hours >= 24) {
                return Locale.plural((int)timeRemaining.TotalDays, "LABEL_82", "LABEL_82_1");
            } else if (remain_hours >= 1) {
                return Locale.plural(remain_hours, "LABEL_81", "LABEL_81_1");
            } else {
                // Under one hour the minutes are truncated, so 59 s reports 0 minutes instead of
                // null.
                return Locale.plural((int)timeRemaining.TotalMinutes, "LABEL_80", "LABEL_80_1");
            }
        }

        return null;
    }

    /// <summary>
    /// True when today's local midnight lies between the start and end bounds, inclusive. The end
    /// bound carries 23:59:59, so the last day's midnight still qualifies and the window covers
    /// whole days.
    /// </summary>
    private bool TGS_Period()
    {
        if(TGS_START_DATE_TIME.Ticks <= DateTime.Today.Ticks && DateTime.Today.Ticks <= TGS_END_DATE_TIME.Ticks)
        {
            return true;
        }
        else 
        {
            return false;
        }
    }
}
