/*
 * Drives a multiplayer room-settings panel used to create a room, search for one or edit one.
 * Setup reads the floor, relax flag, private flag, selected mode, visit flag and view type from a
 * shared View.ViewData, lays out the controls and attaches tap handlers. Those handlers write each
 * choice back into the same ViewData, which floorChangeOnclicked passes on to the floor-list view.
 * confirmOnclicked turns the current state into one MPLobbyLogic call, chosen by the view type.
 * While in the multiplayer lobby, the panel registers as a view listener in Setup and unregisters
 * in OnExit, and OnRoomSettingUpdated replays the tap handlers to mirror the room's settings.
 * Setup must run first, because every other member reads _viewDataCache.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoomSetting_Prefab : iMonoBehaviour, IMPViewListener, IMPWaitingRoomListener
{
    public SingleButton confirmButton;
    public TextViewGroup textViewGroup;
    public ButtonGroup buttonGroup;
    public RadioButtonGroup radioButtonGroup;
    public SpriteGroup spriteGroup;

    public ContainerObject container;
    public ScrollMessage scrollMessage;

    /// <summary>
    /// Keys of the entries this panel reads from and writes to the shared View.ViewData;
    /// DataKey_STAMINA is only written, just before switching to the floor-list view.
    /// </summary>
    public static string DataKey_FLOOR = "floor";
    public static string DataKey_RELAX = "relax_mode";
    public static string DataKey_PRIVATE = "private_mode";
    public static string DataKey_SELECT = "select_mode";
    public static string DataKey_ISVISIT = "is_visit";
    public static string DataKey_RANDOM = "random_mode";
    public static string DataKey_STAMINA = "fixed_stamina";

    //Setting Parameter
    private bool isPrivateRoom;
    /// <summary>
    /// Setup overwrites this default in both branches of its relax check, so the initial value
    /// matters only before Setup runs.
    /// </summary>
    private bool isRelaxMode = true;
    private bool isRandomMode;
    /// <summary>
    /// Mode to restore when switching back to relax mode; only _ClearAllCheckedButton updates it,
    /// so until a mode is tapped it stays 0 (free), even when Setup chose 3 for search.
    /// </summary>
    private int defSelectedMode;

    /// <summary>
    /// Passed to CreateRoom and CreateOrJoinRandomRoom; it keeps the enum's default value until
    /// either relax toggle sets it to GameMode.Normal.
    /// </summary>
    private MPGame.GameMode selectGameMode;
    /// <summary>
    /// Sent with every confirm and kept in step with isRelaxMode by Setup and the two relax
    /// handlers: relax gives Casual, otherwise Normal.
    /// </summary>
    private MPGame.StaminaOption staminaMode = MPGame.StaminaOption.Normal;

    /// <summary>
    /// Index into myButtons and myRadioButtons and into the _ReloadTextView texts: 0 _free
    /// (SelfTeam), 1 _room (HostTeam), 2 _recommand (SuggestTeam), 3 _randomMode, which only the
    /// search view wires up.
    /// </summary>
    private int mySelectedMode;
    private int floorID;
    private Floor floor;
    /// <summary>
    /// A value of 1 means all floors ("allmap" in the log): the floor text and icon show a generic
    /// entry, and confirm replaces the floor with the first floor of the casual or normal list.
    /// </summary>
    private int allfloor;

    public Transform private_check_T;
    public Transform cardIcon_T;
    public Transform frag_T;
    private CardIcon _cardIcon;

    /// <summary>
    /// Parallel lists filled by Setup in the order free, room, recommend, random, so a list index
    /// equals the mode number held in mySelectedMode.
    /// </summary>
    List<RadioButton> myRadioButtons = new List<RadioButton>();
    List<Button> myButtons = new List<Button>();

    private View.ViewData _viewDataCache;

    /// <summary>
    /// Last floor seen for each stamina mode; ChangeFloorDataAfterRoomUpdate falls back to the one
    /// for the new mode when the current floorID is missing from that mode's list.
    /// </summary>
    Floor normalFloor;
    Floor relaxFloor;

    /// <summary>
    /// OnEnter slides the panel along local x from startPositionX to targetPositionX, and OnExit
    /// slides it back.
    /// </summary>
    public float startPositionX;
    public float targetPositionX;

    /// <summary>
    /// Inspector-filled buttons; Setup copies the first four into myButtons, while the relax pair,
    /// private and floor-change buttons get their own handlers.
    /// </summary>
    [System.Serializable]
    public class ButtonGroup
    {
        public Button _free_button;
        public Button _room_button;
        public Button _recommand_button;
        public Button _randomMode_button;

        public Button _privateRoom_button;

        public Button _relaxMode_button;
        public Button _notRelaxMode_button;
        public Button _floorChange_button;
    }

    /// <summary>
    /// The relax pair here is not added to myRadioButtons; the checked look for relax mode comes
    /// from SpriteGroup through _ReloadSetting.
    /// </summary>
    [System.Serializable]
    public class RadioButtonGroup
    {
        public RadioButton _free_buttonr;
        public RadioButton _room_buttonr;
        public RadioButton _recommand_buttonr;

        public RadioButton _randomMode_buttonr;
        public RadioButton _relaxMode_buttonr;
        public RadioButton _notRelaxMode_buttonr;
    }

    /// <summary>
    /// Checkbox sprites that _ReloadSetting switches between CheckBoxOn and CheckBoxOff.
    /// </summary>
    [System.Serializable]
    public class SpriteGroup
    {
        public tk2dSprite privateRoom_Sprite;
        public tk2dSprite relaxMode_Sprite;
        public tk2dSprite notRelaxMode_Sprite;
    }

    /// <summary>
    /// _ReloadFloorText fills the floor texts; the room, recommend and random labels are dimmed to
    /// alpha 0.3 whenever relax mode is off, and permission_tc is shown only in visit mode.
    /// </summary>
    [System.Serializable]
    public class TextViewGroup
    {
        public TextContent floorName_tc;
        public TextContent floorLimit_tc;
        public TextContent floorStamina_tc;

        public TextContent freemode_tc;
        public TextContent roommode_tc;
        public TextContent recommandmode_tc;
        public TextContent randommode_tc;
        public TextContent permission_tc;
    }

    /// <summary>
    /// Reads the incoming settings, using defaults where a key is missing, then attaches the
    /// handlers and draws the initial state.
    /// </summary>
    public void Setup(View.ViewData viewData)
    {
        _viewDataCache = viewData;

        // Read before the floor check, so the search-view fallback below can force it to 1.
        allfloor = _viewDataCache.paramInt("allfloor");

        floor = (Floor)_viewDataCache.paramObject(DataKey_FLOOR);
        var viewType = (MPLobbyLogic.SettingView)viewData.paramObject("viewType");

        // No floor was passed in, so the first floor of the first casual list entry is used (that
        // list must be non-empty); the search view then searches across all floors.
        if (floor == null)
        {
            if (viewType == MPLobbyLogic.SettingView.SearchRoom)
            {
                allfloor = 1;
            }
            floor = Game.runtimeData.multiplayFloorCasualList[0].Value[0];
        }

        // With no stored relax flag the panel starts in relax (casual) mode and stores 1, so later
        // views see it; this branch records neither per-mode fallback floor.
        if (!_viewDataCache.containsParamWithKey(DataKey_RELAX))
        {
            isRelaxMode = true;
            staminaMode = MPGame.StaminaOption.Casual;

            _viewDataCache.setParamInt(DataKey_RELAX, isRelaxMode ? 1 : 0);
        }
        else
        {
            var relax = _viewDataCache.paramInt(DataKey_RELAX);

            // A stored 0 means normal stamina; the incoming floor is remembered as the fallback
            // for whichever mode it belongs to.
            if (relax == 0)
            {
                isRelaxMode = false;
                staminaMode = MPGame.StaminaOption.Normal;
                normalFloor = floor;
            }
            else
            {
                isRelaxMode = true;
                staminaMode = MPGame.StaminaOption.Casual;
                relaxFloor = floor;
            }
        }
        // Confirm and ChangeFloorDataAfterRoomUpdate both use floorID, so it has to be cached
        // before any relax toggle can run.
        if (floor != null)
        {
            floorID = floor.floorId;
            _ReloadFloorText();
            _ReloadFloorIcon();
        }

        // Any nonzero stored value means private; a missing key keeps the field's false default.
        if (_viewDataCache.containsParamWithKey(DataKey_PRIVATE))
        {
            var pri = _viewDataCache.paramInt(DataKey_PRIVATE);

            if (pri == 0)
            {
                isPrivateRoom = false;
            }
            else
            {
                isPrivateRoom = true;
            }
        }

        myRadioButtons.Add(radioButtonGroup._free_buttonr);
        myRadioButtons.Add(radioButtonGroup._room_buttonr);
        myRadioButtons.Add(radioButtonGroup._recommand_buttonr);
        myRadioButtons.Add(radioButtonGroup._randomMode_buttonr);
        myButtons.Add(buttonGroup._free_button);
        myButtons.Add(buttonGroup._room_button);
        myButtons.Add(buttonGroup._recommand_button);
        myButtons.Add(buttonGroup._randomMode_button);

        // A nonzero value marks a visit: most controls are locked further down until
        // OnMasterSwitched unlocks them.
        var isvisit = _viewDataCache.paramInt(DataKey_ISVISIT);


        // Mode taps go through _ClearAllCheckedButton, which ignores them outside relax mode.
        myButtons[0].onTap += delegate() { _ClearAllCheckedButton(0); };
        myButtons[1].onTap += delegate() { _ClearAllCheckedButton(1); };
        myButtons[2].onTap += delegate() { _ClearAllCheckedButton(2); };

        // Search view: the random button gets a handler, and the four mode buttons are laid out in
        // one row at x = -190 (random), -63, 63 and 190, with z = -100. With no stored choice,
        // random (3) is selected.
        if (viewType == MPLobbyLogic.SettingView.SearchRoom)
        {
            myButtons[3].onTap += delegate() { _ClearAllCheckedButton(3); };

            myButtons[0].transform.localPosition = new Vector3(-63f, myButtons[0].transform.localPosition.y, -100);
            myButtons[1].transform.localPosition = new Vector3(63f, myButtons[1].transform.localPosition.y, -100);
            myButtons[2].transform.localPosition = new Vector3(190f, myButtons[2].transform.localPosition.y, -100);
            myButtons[3].transform.localPosition = new Vector3(-190f, myButtons[3].transform.localPosition.y, -100);

            if (_viewDataCache.containsParamWithKey(DataKey_SELECT))
            {
                mySelectedMode = _viewDataCache.paramInt(DataKey_SELECT);
            }
            else
            {
                mySelectedMode = 3;
            }
        }
        else
        {
            // Create and in-room views: the private checkbox is shown and flips on finger down,
            // and free (0) is the default mode; here the random button gets no handler.
            private_check_T.gameObject.SetActive(true);

            buttonGroup._privateRoom_button.onFingerDown += delegate(Vector2 newval)
            {
                isPrivateRoom = !isPrivateRoom;
                _ReloadSetting();
            };

            if (_viewDataCache.containsParamWithKey(DataKey_SELECT))
            {
                mySelectedMode = _viewDataCache.paramInt(DataKey_SELECT);
            }
            else
            {
                mySelectedMode = 0; //default free mode.
            }
        }

        // Acts only when switching from normal to relax: it restores the last mode chosen in relax
        // mode, undims the mode labels and re-resolves the floor against the casual list.
        buttonGroup._relaxMode_button.onTap += delegate()
        {
            if (!isRelaxMode)
            {
                AudioController.sfx.Play(TOS.SfxId.OPTION_ON);

                isRelaxMode = true;
                staminaMode = MPGame.StaminaOption.Casual;
                selectGameMode = MPGame.GameMode.Normal;
                _ReloadSetting();
                _viewDataCache.setParamInt(DataKey_RELAX, isRelaxMode ? 1 : 0);

                foreach (var button in myRadioButtons)
                {
                    button.selected = false;
                }
                myRadioButtons[defSelectedMode].selected = true;
                mySelectedMode = defSelectedMode;
                _viewDataCache.setParamInt(DataKey_SELECT, mySelectedMode);

                textViewGroup.roommode_tc.textmesh.color = new Color(1, 1, 1, 1);
                textViewGroup.recommandmode_tc.textmesh.color = new Color(1, 1, 1, 1);
                textViewGroup.randommode_tc.textmesh.color = new Color(1, 1, 1, 1);

                // The floor must be re-resolved before _ReloadTextView, which reads floor.stage
                // and floor.stamina, and before the floor text and icon are reloaded.
                ChangeFloorDataAfterRoomUpdate();
                _ReloadTextView(defSelectedMode);
                _ReloadFloorText();
                _ReloadFloorIcon();
            }
        };
        // Acts only when leaving relax mode: it forces free mode (0), since mode taps are ignored
        // outside relax mode, dims the other labels and shows text 4, which has no stamina number.
        buttonGroup._notRelaxMode_button.onTap += delegate()
        {
            if (isRelaxMode)
            {
                AudioController.sfx.Play(TOS.SfxId.OPTION_ON);

                selectGameMode = MPGame.GameMode.Normal;
                isRelaxMode = false;
                staminaMode = MPGame.StaminaOption.Normal;
                _ReloadSetting();
                _viewDataCache.setParamInt(DataKey_RELAX, isRelaxMode ? 1 : 0);

                foreach (var button in myRadioButtons)
                {
                    button.selected = false;
                }
                radioButtonGroup._free_buttonr.selected = true;
                mySelectedMode = 0;
                _viewDataCache.setParamInt(DataKey_SELECT, mySelectedMode);

                textViewGroup.roommode_tc.textmesh.color = new Color(1, 1, 1, 0.3f);
                textViewGroup.recommandmode_tc.textmesh.color = new Color(1, 1, 1, 0.3f);
                textViewGroup.randommode_tc.textmesh.color = new Color(1, 1, 1, 0.3f);

                ChangeFloorDataAfterRoomUpdate();
                _ReloadTextView(4);
                _ReloadFloorText();
                _ReloadFloorIcon();
            }
        };

        confirmButton.onTap += delegate()
        {
            AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
            confirmOnclicked();
        };
        buttonGroup._floorChange_button.onTap += delegate()
        {
            AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
            floorChangeOnclicked();
        };

        // Visit mode: the first three mode buttons and both relax toggles are disabled, floor
        // change, confirm and the private checkbox are hidden, and a pulsing permission text is
        // shown.
        if (isvisit != 0)
        {
            myButtons[0].enable = false;
            myButtons[1].enable = false;
            myButtons[2].enable = false;
            buttonGroup._notRelaxMode_button.enable = false;
            buttonGroup._relaxMode_button.enable = false;
            buttonGroup._floorChange_button.gameObject.SetActive(false);
            buttonGroup._floorChange_button.enable = false;

            confirmButton.gameObject.SetActive(false);
            private_check_T.gameObject.SetActive(false);
            textViewGroup.permission_tc.gameObject.SetActive(true);
            // The value ping-pongs between -2 and 2 over 3 s, and alpha is min(|value|, 1). The
            // text therefore stays opaque while |value| ≥ 1 and fades only near 0: 0.5 gives alpha
            // 0.5, and -1.5 gives 1.
            iTween.ValueTo(textViewGroup.permission_tc.gameObject,
                                iTween.Hash("from", -2f, "to", 2f, "time", 3f, "looptype", "pingPong",
                                    "onupdate", (System.Action<object>)((i) =>
                                        {
                                            float invI = Mathf.Abs((float)i);
                                            textViewGroup.permission_tc.renderer.material.color = new Color(1f, 1f, 1f, invI > 1f ? 1f : invI);
                                        })
                                ));
        }

        // The stored select value must be 0 to 3, the indexes of myRadioButtons, or this indexing
        // throws.
        myRadioButtons[mySelectedMode].selected = true;

        // Relax mode shows the text for the selected mode; otherwise text 4 and dimmed labels,
        // matching what the not-relax handler does.
        if (isRelaxMode)
        {
            _ReloadTextView(mySelectedMode);
        }
        else
        {
            _ReloadTextView(4);
            textViewGroup.randommode_tc.textmesh.color = new Color(1, 1, 1, 0.3f);
            textViewGroup.roommode_tc.textmesh.color = new Color(1, 1, 1, 0.3f);
            textViewGroup.recommandmode_tc.textmesh.color = new Color(1, 1, 1, 0.3f);
        }


        // Syncs the checkboxes, and stores the private flag in the ViewData even when it was not
        // passed in.
        _ReloadSetting();
        // Registration uses the same condition that OnExit checks before unregistering.
        if (Game.runtimeData.isInMultiPlayLobby)
        {
            MultiPlay_Lobby_View_Data.GetInstance().RegisterViewListener(this);
        }
    }

    /// <summary>
    /// Shared handler for the mode buttons. In relax mode it makes clicked the only selected radio
    /// button and stores it both in the ViewData and in defSelectedMode, so a later return to relax
    /// mode restores it.
    /// </summary>
    private void _ClearAllCheckedButton(int clicked)
    {
        if (isRelaxMode)
        {
            AudioController.sfx.Play(TOS.SfxId.OPTION_ON);

            defSelectedMode = clicked;

            mySelectedMode = clicked;
            _viewDataCache.setParamInt(DataKey_SELECT, mySelectedMode);

            for (int i = 0; i < myRadioButtons.Count; i++)
            {
                if (i == clicked)
                {
                    myRadioButtons[i].selected = true;
                }
                else
                {
                    myRadioButtons[i].selected = false;
                }
            }

            _ReloadTextView(clicked);
        }
    }

    private void _ReloadTextView(int index)
    {
        int limitmove;

        // Shows the config's casual-game stamina, except for a hidden-stage floor outside
        // all-floors mode, which shows that floor's own stamina. A hidden stage with allfloor 1
        // still shows the config value. The floor must not be null.
        if (floor.stage.type != Stage.Type.HIDDEN || allfloor == 1)
        {
            limitmove = MPGameLogic.GetInstance().GetConfig().staminaForCasualGame;
        }
        else
        {
            limitmove = floor.stamina;
        }

        // Indexes 0 to 3 pick the text for each mode with the number filled in; 4 is the
        // normal-stamina text without a number; any other index leaves the message unchanged.
        switch (index)
        {
            case 0:
                scrollMessage.Setup(Locale.t("LABEL_558", "@num", limitmove),
                                    DialogBuilder.ScrollTextAlign.Left, false, true, true);
                break;
            case 1:
                scrollMessage.Setup(Locale.t("LABEL_559", "@num", limitmove),
                                    DialogBuilder.ScrollTextAlign.Left, false, true, true);
                break;
            case 2:
                scrollMessage.Setup(Locale.t("LABEL_560", "@num", limitmove),
                                    DialogBuilder.ScrollTextAlign.Left, false, true, true);
                break;
            case 3:
                scrollMessage.Setup(Locale.t("LABEL_561", "@num", limitmove),
                                    DialogBuilder.ScrollTextAlign.Left, false, true, true);
                break;
            case 4:
                scrollMessage.Setup(Locale.t("LABEL_558_1"),
                                    DialogBuilder.ScrollTextAlign.Left, false, true, true);
                break;
        }
    }

    /// <summary>
    /// All-floors mode shows frag_T and disables any existing card icon. Otherwise the icon is
    /// created once under cardIcon_T and then reused through Init for the floor's monsterId, with
    /// scale reset and hover and long tap turned off. With no floor and allfloor not 1, nothing
    /// changes.
    /// </summary>
    private void _ReloadFloorIcon()
    {
        if (allfloor == 1)
        {
            frag_T.gameObject.SetActive(true);

            if (_cardIcon != null)
            {
                _cardIcon.enable = false;
            }
        }
        else if (floor != null)
        {
            frag_T.gameObject.SetActive(false);

            if (_cardIcon == null)
            {
                _cardIcon = CardIcon.Create(new Card(floor.monsterId), cardIcon_T);
            }
            else
            {
                _cardIcon.Init(new Card(floor.monsterId));
            }

            _cardIcon.localScaleX = 1.0f;
            _cardIcon.localScaleY = 1.0f;
            _cardIcon.enable = true;
            _cardIcon.enableHover = false;
            _cardIcon.CleanLongTap();
        }
    }

    /// <summary>
    /// Follows the same split as _ReloadFloorIcon: all-floors mode writes generic colored texts
    /// with the casual-mode stamina from multiplayData, and otherwise Common.SetNormalFloor fills
    /// the three texts from the floor.
    /// </summary>
    private void _ReloadFloorText()
    {
        if (allfloor == 1)
        {
            textViewGroup.floorName_tc.Text = Common.ColorText(Locale.t("MENU_140"), 255, 255, 255);
            textViewGroup.floorLimit_tc.Text = Common.ColorText(Locale.t("LABEL_28", "@num", Locale.t("MENU_140_1")), 129, 255, 103);
            textViewGroup.floorStamina_tc.Text = Common.ColorText(Locale.t("LABEL_644_1", "@num", Game.runtimeData.multiplayData.casualModeStamina), 37, 240, 249);
        }
        else if (floor != null)
        {
            Common.SetNormalFloor(floor,
                                    textViewGroup.floorName_tc,
                                    textViewGroup.floorLimit_tc,
                                    textViewGroup.floorStamina_tc,
                                    true,
                                    false);
        }
    }

    /// <summary>
    /// Called after every checkbox change so the three sprites match the flags; it is also the only
    /// place that writes the private flag to the ViewData.
    /// </summary>
    private void _ReloadSetting()
    {
        spriteGroup.privateRoom_Sprite.SetSprite(isPrivateRoom ? "CheckBoxOn" : "CheckBoxOff");
        spriteGroup.relaxMode_Sprite.SetSprite(isRelaxMode ? "CheckBoxOn" : "CheckBoxOff");
        spriteGroup.notRelaxMode_Sprite.SetSprite(!isRelaxMode ? "CheckBoxOn" : "CheckBoxOff");
        _viewDataCache.setParamInt(DataKey_PRIVATE, isPrivateRoom ? 1 : 0);
    }

    /// <summary>
    /// Inverse of intToTeamMode for the three team modes; any other mode gives 0.
    /// </summary>
    public static int TeamModeToInt(MPGame.TeamMode mode)
    {
        int retval = 0;

        switch (mode)
        {
            case MPGame.TeamMode.SelfTeam:
                retval = 0;
                break;
            case MPGame.TeamMode.HostTeam:
                retval = 1;
                break;
            case MPGame.TeamMode.SuggestTeam:
                retval = 2;
                break;
        }

        return retval;
    }

    /// <summary>
    /// Any value other than 1 or 2 maps to SelfTeam.
    /// </summary>
    public MPGame.TeamMode intToTeamMode(int selectedMode)
    {
        MPGame.TeamMode retval;

        switch (selectedMode)
        {
            case 0:
                retval = MPGame.TeamMode.SelfTeam;
                break;
            case 1:
                retval = MPGame.TeamMode.HostTeam;
                break;
            case 2:
                retval = MPGame.TeamMode.SuggestTeam;
                break;
            default:
                retval = MPGame.TeamMode.SelfTeam;
                break;
        }

        return retval;
    }

    /// <summary>
    /// Maps the relax flag the same way the handlers set staminaMode: relax gives Casual, otherwise
    /// Normal.
    /// </summary>
    private MPGame.StaminaOption boolToStaminaOption(bool isRelaxMode)
    {
        return isRelaxMode ? MPGame.StaminaOption.Casual : MPGame.StaminaOption.Normal;
    }

    /// <summary>
    /// Sends the settings to MPLobbyLogic; any view type other than the three handled here does
    /// nothing.
    /// </summary>
    private void confirmOnclicked()
    {
        // All-floors mode has no chosen floor, so the first floor of the list for the current
        // stamina mode is sent.
        if (allfloor == 1)
        {

            if (isRelaxMode)
            {
                floor = Game.runtimeData.multiplayFloorCasualList[0].Value[0];
            }
            else
            {
                floor = Game.runtimeData.multiplayFloorNormalList[0].Value[0];
            }
            floorID = floor.floorId;
        }

        Watchdog.Log("[RoomSettingPrefab] FloorID: "
                    + floorID + "Mode :" + mySelectedMode
                    + " " + (isPrivateRoom ? "private" : "public")
                    + " " + (isRelaxMode ? "5 mode" : "not 5 mode")
                    + " " + (allfloor == 1 ? "allmap" : "onemap"));

        // The view type is read again from the ViewData rather than kept from Setup.
        var viewType = (MPLobbyLogic.SettingView)_viewDataCache.paramObject("viewType");

        if (viewType == MPLobbyLogic.SettingView.CreateRoom)
        {
            MPLobbyLogic.GetInstance().CreateRoom(selectGameMode, isPrivateRoom, floorID,
                                                    intToTeamMode(mySelectedMode), staminaMode, true);
        }
        else if (viewType == MPLobbyLogic.SettingView.SearchRoom)
        {
            // Value 3 marks random search; it becomes a random flag with self team, so
            // intToTeamMode never sees 3.
            switch (mySelectedMode)
            {
                case 3:
                    isRandomMode = true;
                    mySelectedMode = 0;
                    break;
            }
            MPLobbyLogic.GetInstance().CreateOrJoinRandomRoom(selectGameMode, floorID,
                                                                   intToTeamMode(mySelectedMode),
                                                                   staminaMode,
                                                                   isRandomMode,
                                                                   allfloor == 1);
        }
        else if (viewType == MPLobbyLogic.SettingView.InsideRoom)
        {
            // The in-room update carries no game mode, only the floor, team mode, stamina and
            // privacy.
            MPLobbyLogic.GetInstance().UpdateRoomSetting(floorID,
                                                            intToTeamMode(mySelectedMode),
                                                            staminaMode,
                                                            isPrivateRoom);
        }
    }

    /// <summary>
    /// Stores the casual-mode stamina in relax mode, or 0 otherwise, then passes the whole
    /// ViewData, with its floor, relax, mode and privacy entries, to the floor-list view.
    /// </summary>
    private void floorChangeOnclicked()
    {
        _viewDataCache.setParamInt(DataKey_STAMINA, isRelaxMode ? Game.runtimeData.multiplayData.casualModeStamina : 0);

        ViewController.SwitchView(ViewIndex.MULTIPLAY_FLOORGROUPLIST, _viewDataCache);
    }

    /// <summary>
    /// Stops running tweens, snaps to startPositionX and slides to targetPositionX; the returned
    /// 0.25 is the slide time, and delay is not used.
    /// </summary>
    public float OnEnter(float delay)
    {
        iTween.Stop(this.gameObject);
        this.transform.localPosition = new Vector3(this.startPositionX, this.transform.localPosition.y, this.transform.localPosition.z);

        iTween.MoveTo(this.gameObject, iTween.Hash("x", this.targetPositionX,
                                                   "islocal", true,
                                                   "time", 0.25f));
        return 0.25f;
    }

    /// <summary>
    /// Unregisters under the same lobby check that Setup uses, then slides from targetPositionX
    /// back to startPositionX.
    /// </summary>
    public float OnExit(float delay)
    {
        if (Game.runtimeData.isInMultiPlayLobby)
        {
            MultiPlay_Lobby_View_Data.GetInstance().UnregisterViewListener(this);
        }

        iTween.Stop(this.gameObject);
        this.transform.localPosition = new Vector3(this.targetPositionX, this.transform.localPosition.y, this.transform.localPosition.z);

        // iTween calls StopTextToggle by name when the slide ends, so renaming that method
        // silently stops it from running.
        iTween.MoveTo(this.gameObject, iTween.Hash("x", this.startPositionX,
                                                   "islocal", true,
                                                   "time", 0.25f,
                                                   "oncomplete", "StopTextToggle"));
        
        return 0.25f;
    }

    /// <summary>
    /// Stops the ScrollMenuOptionTextToggle animation on the three floor texts once the panel has
    /// slid out.
    /// </summary>
    private void StopTextToggle()
    {
        PresetAnimation.ScrollMenuOptionTextToggle.Stop(textViewGroup.floorName_tc);
        PresetAnimation.ScrollMenuOptionTextToggle.Stop(textViewGroup.floorLimit_tc);
        PresetAnimation.ScrollMenuOptionTextToggle.Stop(textViewGroup.floorStamina_tc);
    }

    /// <summary>
    /// Finds the floor with the current floorID in the list for the current stamina mode, or else a
    /// fallback, and stores it in the ViewData. The loop variable floor hides the field, hence
    /// this.floor; a later match overwrites an earlier one.
    /// </summary>
    public void ChangeFloorDataAfterRoomUpdate()
    {
        this.floor = null;

        if (isRelaxMode)
        {
            foreach (KeyValuePair<string, List<Floor>> pair in Game.runtimeData.multiplayFloorCasualList)
            {
                List<Floor> values = pair.Value;
                foreach (var floor in values)
                {
                    if (floor.floorId == this.floorID)
                    {
                        this.floor = floor;
                    }
                }
            }
        }
        else
        {
            foreach (KeyValuePair<string, List<Floor>> pair in Game.runtimeData.multiplayFloorNormalList)
            {
                List<Floor> values = pair.Value;
                foreach (var floor in values)
                {
                    if (floor.floorId == this.floorID)
                    {
                        this.floor = floor;
                    }
                }
            }
        }

        // No match: say floorID 12 exists only in the casual list and normal mode was just chosen.
        // The remembered floor for this mode is used, or else the first floor of its list, which
        // is then remembered. The lists must be non-empty.
        if (this.floor == null)
        {
            if (this.isRelaxMode)
            {
                if (relaxFloor == null)
                {
                    this.floor = Game.runtimeData.multiplayFloorCasualList[0].Value[0];
                    this.relaxFloor = this.floor;
                }
                else
                {
                    this.floor = this.relaxFloor;
                }
            }
            else
            {
                if (this.normalFloor == null)
                {
                    this.floor = Game.runtimeData.multiplayFloorNormalList[0].Value[0];
                    this.normalFloor = this.floor;
                }
                else
                {
                    this.floor = this.normalFloor;
                }
            }
        }

        this.floorID = this.floor.floorId;

        // Stored so that the ViewData passed on by floorChangeOnclicked carries the new floor.
        this._viewDataCache.setParamObject(DataKey_FLOOR, this.floor);
    }

    //**********************************************************************
    // INTERFACE
    //**********************************************************************
    public void OnPlayerListUpdated(MPWaitingRoom room) { }
    public void OnChatMessageReceived(int fromUid, string fromName, string message) { }
    public void OnPlayerPropertyUpdated(MPWaitingRoom room, MPRoomPlayer player, int changedProperties, string message = "") { }
    public void OnPlayerIsReadyReceived(int fromUid, string fromName, bool isReady) { }
    public void OnJoinedWaitingRoom(MPWaitingRoom room) { }
    public void OnPlayerJoined(MPWaitingRoom room, MPRoomPlayer player) { }
    public void OnPlayerQuited(MPWaitingRoom room, MPRoomPlayer player) { }
    /// <summary>
    /// If the local player is now master, undoes the visit lock from Setup and clears the stored
    /// visit flag; otherwise nothing changes.
    /// </summary>
    public void OnMasterSwitched(MPWaitingRoom room, MPRoomPlayer master)
    {
        if (room.masterPlayer != null && room.IsMaster())
        {
            myButtons[0].enable = true;
            myButtons[1].enable = true;
            myButtons[2].enable = true;
            buttonGroup._notRelaxMode_button.enable = true;
            buttonGroup._relaxMode_button.enable = true;
            buttonGroup._floorChange_button.gameObject.SetActive(true);
            buttonGroup._floorChange_button.enable = true;

            confirmButton.gameObject.SetActive(true);
            private_check_T.gameObject.SetActive(true);
            textViewGroup.permission_tc.gameObject.SetActive(false);
            _viewDataCache.setParamInt(DataKey_ISVISIT, 0);
        }
    }
    public void OnCoopTeamUpdate(MPWaitingRoom room, MPRoomPlayer master) { }
    public void OnPlayerReconnected(MPWaitingRoom room, MPRoomPlayer player) { }
    public void OnPlayerBecomeInactive(MPWaitingRoom room, MPRoomPlayer player) { }
    public void OnPlayerKicked(MPWaitingRoom room, MPRoomPlayer player, string message) { }
    public void OnLocalPlayerDisconnected(MPWaitingRoom room) { }
    public void OnPlayerTeamUpdated(MPWaitingRoom room, MPRoomPlayer player) { }
    /// <summary>
    /// Mirrors the current room by invoking the same tap delegates a user would. Normal stamina
    /// runs the not-relax handler, which forces free mode, so the room's team mode is applied only
    /// for Casual. The relax handlers act only on a real change.
    /// </summary>
    public void OnRoomSettingUpdated(MPWaitingRoom room, int changedProperties)
    {
        if (MPLobbyLogic.GetInstance().GetCurrentRoom().staminaOption == MPGame.StaminaOption.Normal)
        {
            buttonGroup._notRelaxMode_button.onTap();
        }
        else
        {
            if (MPLobbyLogic.GetInstance().GetCurrentRoom().staminaOption == MPGame.StaminaOption.Casual)
            {
                buttonGroup._relaxMode_button.onTap();
            }

            if (MPLobbyLogic.GetInstance().GetCurrentRoom().teamMode == MPGame.TeamMode.SelfTeam)
            {
                myButtons[0].onTap();
            }
            else if (MPLobbyLogic.GetInstance().GetCurrentRoom().teamMode == MPGame.TeamMode.HostTeam)
            {
                myButtons[1].onTap();
            }
            else if (MPLobbyLogic.GetInstance().GetCurrentRoom().teamMode == MPGame.TeamMode.SuggestTeam)
            {
                myButtons[2].onTap();
            }
        }

        // The room's floorId then overrides whatever floor the handlers resolved, and the text and
        // icon are redrawn for it.
        this.floor = Game.database.floors[MPLobbyLogic.GetInstance().GetCurrentRoom().floorId];
        this.floorID = this.floor.floorId;
        this._viewDataCache.setParamObject(DataKey_FLOOR, this.floor);
        
        _ReloadFloorText();
        _ReloadFloorIcon();
    }
    public void OnPlayerStatusUpdated(MPWaitingRoom room, MPRoomPlayer player) { }
    public void OnAllPlayersStatusReceived(MPWaitingRoom room) { }
    public void OnStartGameplayReceived(MPWaitingRoom room) { }
    public void OnLaunchGame(MPWaitingRoom room) { }
    public void OnLaunchGameFailed(MPGame.FailReason reason, object message) { }
}
