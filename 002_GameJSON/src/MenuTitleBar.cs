/*
 * Runs the title bar that slides in along the top of menu views. It sets the main title text and
 * picks the header skin and text layout for the current view type. It also drives an optional
 * right-hand button whose icon, label, badge and tap action callers set. Awake stores the live bar
 * in a static field read by GetInstance. Setup resets the button and, on its first call with a
 * current view, records the icon and label start positions; outside arena views later Setup calls
 * restore them, undoing the offsets that SetButtonIcon and SpecialSetupForFloorLimitation add to
 * hide the icon. OnEnter and OnExit tween the bar between START_POSITION and TARGET_POSITION.
 */
using UnityEngine;
using System.Collections.Generic;

using ResourcesManager;

public class MenuTitleBar : iMonoBehaviour {

	public TextContent mainTitle;
	public MenuTitleBarButton button;
	public tk2dSprite buttonIcon;
	public TextContent buttonTitle;
    public Button goTopButton;
    public Button goGuildWarfareButton;
    public tk2dSprite guildWarfareEvent_TS;

    public tk2dSpriteCollectionData tutorialCollectionData;
    public tk2dSpriteCollectionData tureColorCollectionData;

    public tk2dSprite normalSprite;
    public tk2dSprite guildSprite;
    public tk2dSprite multiPlaySprite;
    public tk2dSprite arenaSprite;

    private bool _haveButton = false;
	/// <summary>
	/// Setting this also shows or hides the button object; SetButtonIcon and SetButtonAction return
	/// early while it is false, so it has to be set first, as every EnableButton overload does.
	/// </summary>
	public bool haveButton{
		get {
			return _haveButton;
		}
		set {
			_haveButton = value;

			if (value) {
				button.gameObject.SetActive(true);
			} else {
				button.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// SetButtonIcon maps each value to a sprite name; NONE still loads the list sprite but marks
	/// the icon as hidden.
	/// </summary>
	public enum ButtonType
	{
		LIST = 1,
		RESET = 2,
		SWITCH = 3,
		UPGRADE = 4,
		TEAMSKILL = 5,
		BLOCK = 6,
		NONE = 7,
        REWARD = 8
	}

	/// <summary>
	/// Titles the bar button.
	/// Don't use this function in generic view. 
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="buttonType">Button type.</param>
	/// <param name="action">Action.</param>
	public void EnableButton(string title, ButtonType buttonType, System.Action action, string text)
	{
        // In arena views this overload also shows the second button, moves the icon and swaps the
        // frame to the arena frame sprite before the shared setup below.
        if (ViewController.currentView.viewType == View.ViewType.ARENA)
        {
            button.the2ndBtn.gameObject.SetActive(true);
            button.buttonIcon.transform.localPosition = new Vector3(0,5 , -55);
            button.frameSprite.SetSprite(button.Arena2FrameSpriteId);
        }
		// Must come before the icon and action calls, which do nothing while haveButton is false.
		haveButton = true;
		SetButtonTitle(title);
		SetButtonIcon(buttonType);
		SetButtonAction(action);
        button.SetBadge(text);
    }
    public void EnableButton(string title, ButtonType buttonType, System.Action action, int buttonBadge = 0)
    {
        // With no current view (between two views) the layout is left as it was, as Setup leaves it.
        if (ViewController.currentView != null && ViewController.currentView.viewType == View.ViewType.ARENA)
            button.SetArenaHomeBtn(true);
        else if (ViewController.currentView != null)
        {
            // Non-arena views get a fixed button layout; multiplay views place icon and label at z
            // -1002 instead of -55, in line with the deeper z values Setup uses for that view
            // type.
            button.transform.localPosition = new Vector3(0, -85, -60);
            button.buttonIcon.transform.localScale = new Vector3(1, 1, 1);
            button.buttonIcon.transform.localPosition = new Vector3(0, 0, ViewController.currentView.viewType == View.ViewType.MULTIPLAY ? -1002 : -55);
            button.buttonLbl.transform.localScale = new Vector3(1, 1, 1);
            button.buttonLbl.transform.localPosition = new Vector3(-46.62f, 22.499f, ViewController.currentView.viewType == View.ViewType.MULTIPLAY ? -1002 : -55);
        }
        haveButton = true;
        SetButtonTitle(title);
        SetButtonIcon(buttonType);
        SetButtonAction(action);
        button.SetBadge(buttonBadge);
    }
    /// <summary>
    /// Shows the button with the same layout reset and clears the badge, but keeps whatever title,
    /// icon and tap action were set before.
    /// </summary>
    public void EnableButton()
    {
        // With no current view (between two views) the layout is left as it was, as Setup leaves it.
        if (ViewController.currentView != null && ViewController.currentView.viewType == View.ViewType.ARENA)
            button.SetArenaHomeBtn(true);
        else if (ViewController.currentView != null)
        {
            button.transform.localPosition = new Vector3(0, -85, -60);
            button.buttonIcon.transform.localScale = new Vector3(1, 1, 1);
            button.buttonIcon.transform.localPosition = new Vector3(0, 0, ViewController.currentView.viewType == View.ViewType.MULTIPLAY ? -1002 : -55);
            button.buttonLbl.transform.localScale = new Vector3(1, 1, 1);
            button.buttonLbl.transform.localPosition = new Vector3(-46.62f, 22.499f, ViewController.currentView.viewType == View.ViewType.MULTIPLAY ? -1002 : -55);
        }
        haveButton = true;
        button.SetBadge(0);
    }


    public void DisableButton()
	{
		// Hides the button; later SetButtonIcon and SetButtonAction calls are ignored until an
		// EnableButton call.
		haveButton = false;
	}

	public void SetButtonTitle(string title)
	{
		this.buttonTitle.Text = title;
	}

	/// <summary>
	/// Replaces the button's tap handler with a wrapper that runs the action, if any, and then
	/// plays the click sound, so a null action still gives audible feedback.
	/// </summary>
	public void SetButtonAction(System.Action action)
	{
		if (haveButton) {
			this.button.onTap = () => {
				if (action != null) {
					action();
				}

				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			};
		}
	}

	/// <summary>
	/// (-1,-1,-1) marks "not yet captured"; Setup compares against it and records the real start
	/// positions only once.
	/// </summary>
	private Vector3 _buttonIconStartPosition = new Vector3 (-1,-1,-1);
	private Vector3 _buttonTitleStartPosition = new Vector3 (-1,-1,-1);
	/// <summary>
	/// False after a NONE button type; it records that the icon was moved out of view.
	/// </summary>
	private bool _buttonHaveIcon = true;
	public bool ButtonHaveIcon{
		set {
			_buttonHaveIcon = value;
		}
		get {
			return _buttonHaveIcon;
		}
	}

	public void SetButtonIcon(ButtonType buttonType)
    {
        if (!haveButton)
            return;

        // Reset on each call so only a NONE type leaves it false.
        ButtonHaveIcon = true;

        #region ButtonSwitch

        string spriteName = string.Empty;
		switch (buttonType) { 
		case ButtonType.LIST:
			spriteName = "titleButton_list";
			break;
		case ButtonType.RESET:
			spriteName = "titleButton_reset";
			break;
		case ButtonType.SWITCH:
			spriteName = "titleButton_switch";
			break;
		case ButtonType.UPGRADE:
			spriteName = "titleButton_upgrade";
			break;
		case ButtonType.TEAMSKILL:
			spriteName = "titleButton_teamSkill";
			break;
		case ButtonType.BLOCK:
			spriteName = "titleButton_block";
			break;
		case ButtonType.NONE:
			ButtonHaveIcon = false;
			spriteName = "titleButton_list";
			break;
		case ButtonType.REWARD:
            spriteName = "titleButton_reward";
            break;
		}

        #endregion

        // The full-colour collection is used once a local user exists and the tutorial has reached
        // the end of its battle step; before that the tutorial collection supplies the sprite, so
        // both must contain every name above.
        if(Game.localUserExists && TutorialController.currentStep >= TUTORIAL.DIRECTION_STEP.TUTORIAL_BATTLE_END)
            this.buttonIcon.SetSprite(tureColorCollectionData, tureColorCollectionData.GetSpriteIdByName(spriteName));
        else
            this.buttonIcon.SetSprite(tutorialCollectionData, tutorialCollectionData.GetSpriteIdByName(spriteName));

        // The icon is hidden by shifting it 10000 units along x and the title is raised 10 units;
        // both shifts add to the current position, so two NONE calls in a row shift twice until
        // Setup restores the recorded start positions.
        if (!ButtonHaveIcon) {
			this.buttonIcon.transform.localPosition += new Vector3 (10000, 0 , 0);
			this.buttonTitle.transform.localPosition += new Vector3 (0,10,0);
		}
	}

    public void SetGoTopAction(System.Action action)
    {
        // Assigns the action directly, with no click sound added, and replaces any earlier
        // handler.
        this.goTopButton.onTap = action;
    }

    public void EnableGoGuildWarfareAction()
    {
        if (goGuildWarfareButton != null)
        {
            goGuildWarfareButton.gameObject.SetActive(true);

            // The tap handler is set only in guild views; in other views the button is shown with
            // whatever handler it already had.
            if(ViewController.currentView.viewType == View.ViewType.GUILD)
                goGuildWarfareButton.onTap = () =>
                {
                    AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);

                    // The view switch logs into guild warfare; success opens the warfare map and
                    // failure returns to the guild main view.
                    ViewController.SwitchView(() =>
                    {
                        GuildWarfareManager.GetInstance().GetGuildWarfareLogin(() =>
                        {
                            Watchdog.Log("GuildWarfare Login Complete");
                            ViewController.SwitchView(ViewIndex.GUILD_WARFARE_MAP);
                        },
                        () =>
                        {
                            Watchdog.Log("GuildWarfare Login Fail!!!");
                            ViewController.SwitchView(ViewIndex.GUILD_MAIN);
                        });
                    });
                };

            // flash guild war icon
            if (GuildWarfareManager.GetInstance().isServerEnabled)
            {
                guildWarfareEvent_TS.gameObject.SetActive(true);
                // Cancelling first keeps repeated calls from stacking several flash timers; the
                // sprite then steps every 0.08 seconds.
                CancelInvoke("_FlashGuildEventSprite");
                InvokeRepeating("_FlashGuildEventSprite", 0f, 0.08f);
            }
            else
            {
                guildWarfareEvent_TS.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Direction of the flash: true while alpha is rising, false while it falls.
    /// </summary>
    bool isAlphaing = true;
    /// <summary>
    /// Steps alpha by 0.1 per tick from its current value and flips direction at the ends; from 0,
    /// ten ticks reach 1 and ten more return to 0, about 1.6 seconds per cycle at 0.08 seconds a
    /// tick. Alpha can pass 1 or 0 by up to one step before the flip, and the tint is reset to
    /// white each tick.
    /// </summary>
    private void _FlashGuildEventSprite()
    {
        if (isAlphaing)
        {
            guildWarfareEvent_TS.color = new Color(1.0f, 1.0f, 1.0f, guildWarfareEvent_TS.color.a + 0.1f);
            if (guildWarfareEvent_TS.color.a >= 1f)
            {
                isAlphaing = false;
            }
        }
        else
        {
            guildWarfareEvent_TS.color = new Color(1.0f, 1.0f, 1.0f, guildWarfareEvent_TS.color.a - 0.1f);
            if (guildWarfareEvent_TS.color.a <= 0f)
            {
                isAlphaing = true;
            }
        }
    }

    /// <summary>
    /// Set in Awake; the bar that ran Awake last is the one GetInstance returns.
    /// </summary>
    private static MenuTitleBar _menuTitleBar;
    public static MenuTitleBar GetInstance( )
    {
        return _menuTitleBar;
    }
    
    public void Awake()
    {
        _menuTitleBar = this;
        // Parks the bar off-screen until OnEnter slides it in.
        this.transform.localPosition = START_POSITION;
    }

	public void Setup(string title)
	{
        if (ViewController.currentView != null)
        {
            // In arena views none of these three headers is rendered; arenaSprite is not changed
            // here.
            normalSprite.GetComponent<Renderer>().enabled = (ViewController.currentView.viewType == View.ViewType.NORMAL);
            guildSprite.GetComponent<Renderer>().enabled = (ViewController.currentView.viewType == View.ViewType.GUILD) || (ViewController.currentView.viewType == View.ViewType.WARFARE);
            multiPlaySprite.GetComponent<Renderer>().enabled = (ViewController.currentView.viewType == View.ViewType.MULTIPLAY);

            button.Setup();

            // guild war event icon에 대한 GameObject가 있다면 그것을 off로 초기화
            if (goGuildWarfareButton != null)
            {
                goGuildWarfareButton.gameObject.SetActive(false);
            }

            // Arena's value here is overwritten to -32.5 in the arena branch below.
            switch (ViewController.currentView.viewType)
            {
                case View.ViewType.NORMAL:
                    mainTitle.localPositionY = -42;
                    break;
                case View.ViewType.ARENA:
                    mainTitle.localPositionY = -42;
                    break;
                case View.ViewType.GUILD:
                    mainTitle.localPositionY = -50;
                    break;
                case View.ViewType.MULTIPLAY:
                    mainTitle.localPositionY = -45;
                    break;
                case View.ViewType.WARFARE:
                    mainTitle.localPositionY = -50;
                    break;
                default:
                    break;
            }

            // Captured from the first Setup that has a current view, before any hide offsets are
            // applied.
            if (_buttonIconStartPosition == new Vector3(-1, -1, -1))
            {
                _buttonIconStartPosition = this.buttonIcon.transform.localPosition;
                _buttonTitleStartPosition = this.buttonTitle.transform.localPosition;
            }

            // Multiplay puts the title, icon and label far forward in z; arena changes only the
            // title and leaves icon and label where they are; every other view uses shallow z
            // values.
            if (ViewController.currentView.viewType == View.ViewType.MULTIPLAY)
            {
                mainTitle.localPositionZ = -1060;
                this.buttonIcon.transform.localPosition = new Vector3(_buttonIconStartPosition.x, _buttonIconStartPosition.y, -1005);
                this.buttonTitle.transform.localPosition = new Vector3(_buttonTitleStartPosition.x, _buttonTitleStartPosition.y, -1010);
                mainTitle.textmesh.characterSize = 9.5f;
                // Commit applies the changed character size to the text mesh.
                mainTitle.Commit();
            }
            else if (ViewController.currentView.viewType == View.ViewType.ARENA)
            {
                mainTitle.localPositionZ = -800;
                mainTitle.localPositionY = -32.5f;
                mainTitle.textmesh.characterSize = 6;
                mainTitle.Commit();
            }
            else
            {
                mainTitle.localPositionZ = -60;
                this.buttonIcon.transform.localPosition = new Vector3(_buttonIconStartPosition.x, _buttonIconStartPosition.y, -5);
                this.buttonTitle.transform.localPosition = new Vector3(_buttonTitleStartPosition.x, _buttonTitleStartPosition.y, -10);
                mainTitle.textmesh.characterSize = 9.5f;
                mainTitle.Commit();
            }

        }

        // Runs even with no current view, so the title text is always updated.
        SetTitle(title);
	}

    /// <summary>
    /// Fades the title out over 0.25 seconds, swaps the text once it is invisible, then fades back
    /// over 0.25 seconds; layout is not recomputed as in Setup.
    /// </summary>
    public void Setup_WithFade(string title)
    {
        iTween.FadeTo(mainTitle.gameObject, iTween.Hash("alpha", 0f,
            "time", 0.25f, "oncompletetarget", mainTitle.gameObject, "oncomplete", (System.Action<object>)((object newVal) => 
            {
                SetTitle(title);
                FadeBack();
            })));
    }

    private void FadeBack()
    {
        iTween.FadeTo(mainTitle.gameObject, iTween.Hash("alpha", 1f, "time", 0.25f));
    }

	public void Setup(string title, Transform parent)
	{
		SetTitle(title);
	}

	public void SetTitle(string title)
	{
		mainTitle.Text = title;
	}

	/// <summary>
	/// Slides the bar's x to TARGET_POSITION over 0.25 seconds after the delay; the onstart snap to
	/// START_POSITION makes the slide begin off-screen even if an earlier tween left it elsewhere.
	/// The returned duration does not include the delay.
	/// </summary>
	public float OnEnter(float delay = 0f)
	{
		iTween.MoveTo(this.gameObject, iTween.Hash("x", TARGET_POSITION.x, "islocal", true, 
			"time", 0.25f, "easetype", iTween.EaseType.easeOutCubic, 
			"delay", delay, "onstart", (System.Action<object>)((object newVal) => {
				transform.localPosition = START_POSITION;
		})));

        return 0.25f;
	}
	public void ForceIn()
	{
		// Stopping the tween first keeps a running slide from moving the bar after the snap.
		iTween.Stop(this.gameObject);
		transform.localPosition = TARGET_POSITION;
	}

	/// <summary>
	/// Mirror of OnEnter: snaps to TARGET_POSITION when the tween starts, then eases out to
	/// START_POSITION's x.
	/// </summary>
	public float OnExit(float delay)
	{
		iTween.MoveTo(this.gameObject, iTween.Hash("x", START_POSITION.x, "islocal", true,
			"time", 0.25f, "easetype", iTween.EaseType.easeInCubic, 
			"delay", delay, "onstart", (System.Action<object>)((object newVal) => {
				transform.localPosition = TARGET_POSITION;
		})));

        return 0.25f;
	}

    private List<GameObject> floorLimitationIconList = new List<GameObject>();
    /// <summary>
    /// Only MEMBER_RACE limits are shown. The icon is hidden and one banned-race marker is added
    /// per allowed race, spaced 28 units apart and centred on x -46; for three races the start x is
    /// -46 - 2*14 = -74, giving markers at -74, -46 and -18.
    /// </summary>
    public void SpecialSetupForFloorLimitation(Floor.Limitation limitation)
    {
        if(limitation.type == Floor.Limitation.Type.MEMBER_RACE)
        {
            buttonIcon.transform.localPosition += new Vector3(10000, 0, 0);
            int allowCount = limitation.typeValues1.Count;
            var tmp_launchIconposiX = -46 - ( allowCount - 1) * 14;
            for(int i = 0; i < allowCount; i++)
            {
                TeamViewSelectionOption option = ResourcesManager.PrefabLoader.Load<TeamViewSelectionOption>( ResourcesManager.PrefabLoader.ID.TeamSelectionOption_Prefab);
                // Markers are display only, so their colliders are turned off.
                option.gameObject.GetComponent<BoxCollider>().enabled = false;
                option.transform.parent = buttonIcon.transform.parent;
                option.transform.localScale = new Vector3(0.65f, 0.65f, 1);
                option.raceSprite.gameObject.SetActive(false);
                // The race sprite is drawn in the element slot, and the ban overlay is switched on
                // below.
                option.elementSprite.SetSprite(Common.Race2Sprite((Monster.RacialType)limitation.typeValues1[i]));
                option.transform.localPosition = new Vector3(tmp_launchIconposiX + 28 * i, 55 , -5f);
                option.banSprite.gameObject.SetActive(true);
                // Kept so DestroyFloorLimitationIcon can remove the markers; calling this again
                // without that removal adds a second set.
                floorLimitationIconList.Add(option.gameObject);
            }
        }
    }

    public void DestroyFloorLimitationIcon()
    {
        // Destroys every marker that was added and empties the list, so the next limitation starts
        // with none.
        var tmp_limitationIconCount = floorLimitationIconList.Count;
        for (int i = 0; i < tmp_limitationIconCount; i++)
            Object.Destroy(floorLimitationIconList[i]);

        floorLimitationIconList.Clear();
    }

    public void ForceOut()
    {
        iTween.Stop(this.gameObject);
        transform.localPosition = START_POSITION;
    }

    /// <summary>
    /// START_POSITION lies 570 units right of TARGET_POSITION on x; y and z are shared, so tweens
    /// move only along x.
    /// </summary>
    private static Vector3 START_POSITION = new Vector3(1210, -120, -100);
	private static Vector3 TARGET_POSITION = new Vector3(640, -120, -100);
	
}
