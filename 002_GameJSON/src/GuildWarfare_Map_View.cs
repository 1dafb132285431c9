/*
 * Shows the guild warfare map. On each entry it rebuilds one marker per floor from the manager's
 * floor list and counts floors per group for the top bar. Tapping a land opens that group's
 * floors. Setup chooses one of three states from the user's guild and the server flag: a
 * not-started dialog, a live map with tap, press and release handlers on the four lands, or a
 * masked map with reload disabled. When the battle-time check in GoToWarfare fails, the player
 * must first pay multiplayer stamina, then logs in again and reopens this map. Group codes 1, 2
 * and 3 are blue, red and green throughout, and 0 is gray.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TOS;
using GameJSON;

public class GuildWarfare_Map_View : View {
    /// <summary>
    /// Template cloned once per floor in ShouldEnterScene; each copy is set active right after
    /// cloning.
    /// </summary>
    public GuildWarfareMapFloor tmpFloor;
    /// <summary>
    /// Anchors indexed by floor position: floor lp is parented to the parent of _floorsLocation[lp]
    /// and placed at its local position, so the array needs at least as many entries as floorList.
    /// </summary>
    public Transform[] _floorsLocation;

	public GameObject map_GO;
    public tk2dSprite map_Spr;
	public GameObject mapContainer_GO;
    public GameObject bottomBar_GO;
    public Button red_land_Btn;
    public Button blue_land_Btn;
    public Button green_land_Btn;
    public Button gray_land_Btn;

    /// <summary>
    /// Land highlight sprites: their alpha is set to 1 on finger down and to 0 on leave, and Setup
    /// adds the hover y offset to them once.
    /// </summary>
    public tk2dSprite red_land_Tk2d;
    public tk2dSprite blue_land_Tk2d;
    public tk2dSprite green_land_Tk2d;
    public tk2dSprite gray_land_Tk2d;

    public GuildWarfare_Map_TopBar top_Bar;
    public tk2dSprite selfGroupIcon;
    public TextMesh selfGroup_TM;
    public TextMesh reload_TM;
    public Button reloadButton;
    public GameObject mapBlackMask;

    /// <summary>
    /// Layout values read once from Common; SetRatio adds mapBufferY and containerBufferY as y
    /// offsets and sets mapScaleY as the container's y scale.
    /// </summary>
    float bottomFooterBufferY = Common.GUILD_WARFARE_MAIN_FOOTER_BUFFER_Y;
    float mapBufferY = Common.GUILD_WARFARE_MAIN_MAP_BUFFER_Y;
    float mapMultiplierY = Common.GUILD_WARFARE_MAIN_MAP_MULTIPLIER_Y;
    float containerBufferY = Common.GUILD_WARFARE_MAIN_MAP_CONTAINER_BUFFER_Y;
    float mapScaleY = Common.GUILD_WARFARE_MAIN_MAP_SCALE_Y;

    /// <summary>
    /// Per-group floor counts rebuilt in ShouldEnterScene and passed to the top bar there, and
    /// again after the stamina dialog's OK handler runs its switch.
    /// </summary>
    private int redFloors = 0;
    private int blueFloors = 0;
    private int greenFloors = 0;

    /// <summary>
    /// Floor markers created by the last ShouldEnterScene; destroyed and rebuilt on the next entry,
    /// and told to Exit in OnDestroy.
    /// </summary>
    private List<GuildWarfareMapFloor> _points = new List<GuildWarfareMapFloor>();
    /// <summary>
    /// Guards that keep the additive position offsets in SetRatio and in Setup's hover block to one
    /// application per instance, however many times setup runs.
    /// </summary>
    private bool _ratioApplied = false;
    private bool _hoverApplied = false;
	
	public GuildWarfare_Map_View()
    {
	}

    /// <summary>
    /// Offsets are added to the current local positions only on the first call; it runs from both
    /// SetupTitleBar and Setup.
    /// </summary>
    private void SetRatio()
    {
        if (_ratioApplied)
            return;
        _ratioApplied = true;
        map_GO.transform.localPosition = new Vector3(map_GO.transform.localPosition.x, map_GO.transform.localPosition.y + mapBufferY, map_GO.transform.localPosition.z);

        // The scale is assigned absolutely, so only the two position changes depend on the guard
        // to avoid drifting.
        mapContainer_GO.transform.localScale = new Vector3(1, mapScaleY, 1);
		mapContainer_GO.transform.localPosition = new Vector3(mapContainer_GO.transform.localPosition.x, mapContainer_GO.transform.localPosition.y + containerBufferY, mapContainer_GO.transform.localPosition.z);
    }

    public override void SetupTitleBar()
    {
        // The guard means whichever of SetupTitleBar or Setup runs first applies the layout.
        SetRatio();
        base.SetupTitleBar();
        titleBar.SetTitle(Locale.t("MENU_255"));
        // The list button opens the guild warfare info view.
        titleBar.EnableButton(Locale.t("LABEL_1423"), MenuTitleBar.ButtonType.LIST, () =>
        {
            ViewController.SwitchView(ViewIndex.GUILD_WARFARE_INFO);
        });
    }

    public override bool ShouldEnterScene()
    {
        GuildWarfareUser guildUser = GuildWarfareManager.GetInstance().warfareUser;
        GuildWarfareDetail warfareDetail = GuildWarfareManager.GetInstance().warfareDetail;

        // Counts restart at zero on each entry because the loop below adds every floor again.
        redFloors = 0;
        blueFloors = 0;
        greenFloors = 0;

        for (int lp = 0; lp < _points.Count; lp++)
        {
            // The null check skips markers whose objects are already gone; destroyed Unity objects
            // compare equal to null.
            if (_points[lp] != null)
                Destroy(_points[lp].gameObject);
        }
        _points.Clear();
        // Each floorList entry is a '|' separated string: field 0 is parsed as the floor id and
        // field 2 is the owning group. For example "7|a|2" is looked up in raidFloorIds as id 7
        // and counted as red.
        for (int lp = 0; lp < GuildWarfareManager.GetInstance().warfareDetail.floorList.Length; lp++)
        {
            GuildWarfareMapFloor newPoint = Instantiate(tmpFloor);
            newPoint.gameObject.SetActive(true);
            newPoint.transform.SetParent(_floorsLocation[lp].transform.parent);
            newPoint.transform.localPosition = _floorsLocation[lp].localPosition;
            // With the server disabled the raid flag is always false; otherwise it is true when
            // the user's raidFloorIds contains this floor's id.
            if (!GuildWarfareManager.GetInstance().isServerEnabled)
                newPoint.Setup(warfareDetail.floorList[lp].Split('|')[2], false);
            else
                newPoint.Setup(warfareDetail.floorList[lp].Split('|')[2], guildUser.raidFloorIds.Contains(int.Parse(warfareDetail.floorList[lp].Split('|')[0])));

            // Field 2 must parse as an int or int.Parse throws; values other than 1 to 3 still get
            // a marker but add to no count.
            switch(int.Parse(warfareDetail.floorList[lp].Split('|')[2]))
            {
                case 1:
                    blueFloors++;
                    break;

                case 2:
                    redFloors++;
                    break;

                case 3:
                    greenFloors++;
                    break;

                default:
                    break;
            }
            _points.Add(newPoint);


        }

        // The top bar takes red, blue, green in that order, unlike the group codes 2, 1, 3.
        top_Bar.Setup(redFloors, blueFloors, greenFloors);

        reload_TM.text = Locale.t("MENU_220");

        return base.ShouldEnterScene();
    }

    public override void BackPressed()
    {
        // Returns to the guild main view; Setup's not-started dialog reuses this on OK.
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        ViewController.SwitchView(ViewIndex.GUILD_MAIN);
    }

    public override void Setup(View.ViewData data)
	{
        _titleName = string.Empty;
        SetRatio();
        // A negative warfareStartTime selects the not-started dialog, whose OK button leaves
        // through BackPressed; no land handlers are wired in that case.
        if (Game.runtimeData.user.guild.warfareStartTime < 0)
        {
            DialogBuilder db = new DialogBuilder();
            db.SetMessage(Locale.t("DIALOG_530"));
            db.AddButton(Locale.t("LABEL_OK"), () =>
            {
                BackPressed();
            });
            db.Show();
        }
        else if (Game.runtimeData.user.guildId != 0 && Game.runtimeData.user.guild != null && GuildWarfareManager.GetInstance().isServerEnabled)
        {
            // Live map: needs a guild id, a guild object and the server flag. The mask is hidden
            // and each land tap passes its group code: red 2, blue 1, green 3, gray 0.
            mapBlackMask.SetActive(false);
            red_land_Btn.onTap = () =>
            {
                AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                GoToWarfare(2);
            };
            blue_land_Btn.onTap = () =>
            {
                AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                GoToWarfare(1);
            };
            green_land_Btn.onTap = () => 
            {
                AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                GoToWarfare(3);
            };
            gray_land_Btn.onTap = () => 
            {
                AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                GoToWarfare(0);
            };

            // Press and release form a highlight: onFingerDown below sets alpha 1 and onLeave sets
            // alpha 0, keeping the colour white.
            red_land_Btn.onLeave = () =>
            {
                red_land_Tk2d.color = new Color(1, 1, 1, 0);
            };
            blue_land_Btn.onLeave = () =>
            {
                blue_land_Tk2d.color = new Color(1, 1, 1, 0);
            };
            green_land_Btn.onLeave = () =>
            {
                green_land_Tk2d.color = new Color(1, 1, 1, 0);
            };
            gray_land_Btn.onLeave = () =>
            {
                gray_land_Tk2d.color = new Color(1, 1, 1, 0);
            };

            // The hover offset is added to the current position once per view instance.
            if ( !_hoverApplied )
            {
            _hoverApplied = true;
            if ( red_land_Tk2d != null )
                red_land_Tk2d.transform.localPosition = new Vector3(red_land_Tk2d.transform.localPosition.x, red_land_Tk2d.transform.localPosition.y + Common.GUILD_WARFARE_MAP_HOVER_Y, red_land_Tk2d.transform.localPosition.z );
            if ( blue_land_Tk2d != null )
                blue_land_Tk2d.transform.localPosition = new Vector3(blue_land_Tk2d.transform.localPosition.x, blue_land_Tk2d.transform.localPosition.y + Common.GUILD_WARFARE_MAP_HOVER_Y, blue_land_Tk2d.transform.localPosition.z );
            if ( green_land_Tk2d != null )
                green_land_Tk2d.transform.localPosition = new Vector3(green_land_Tk2d.transform.localPosition.x, green_land_Tk2d.transform.localPosition.y + Common.GUILD_WARFARE_MAP_HOVER_Y, green_land_Tk2d.transform.localPosition.z );
            if ( gray_land_Tk2d != null )
                gray_land_Tk2d.transform.localPosition = new Vector3(gray_land_Tk2d.transform.localPosition.x, gray_land_Tk2d.transform.localPosition.y + Common.GUILD_WARFARE_MAP_HOVER_Y, gray_land_Tk2d.transform.localPosition.z );
            }

            // The lambda parameter is ignored; only the sprite's alpha changes.
            this.red_land_Btn.onFingerDown = Vector2 => {
                red_land_Tk2d.color = new Color(1, 1, 1, 1);
            };
            this.blue_land_Btn.onFingerDown = Vector2 => {
                blue_land_Tk2d.color = new Color(1, 1, 1, 1);
            };
            this.green_land_Btn.onFingerDown = Vector2 => {
                green_land_Tk2d.color = new Color(1, 1, 1, 1);
            };
            this.gray_land_Btn.onFingerDown = Vector2 => {
                gray_land_Tk2d.color = new Color(1, 1, 1, 1);
            };

            // Uses plain assignment like the land buttons, so a tap triggers a single reload.
            reloadButton.onTap = () => 
            {
                AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                ReloadPage();
            };
        }
        else
        {

            // With the server flag off, a notice is shown, the map is masked and reload is
            // disabled. A user without a guild while the server is on reaches this else block with
            // nothing set up.
            if (!GuildWarfareManager.GetInstance().isServerEnabled)
            {
                DialogBuilder db = new DialogBuilder();
                db.SetMessage(Locale.t("LABEL_992"));
                db.AddButton(Locale.t("LABEL_OK"), null);
                db.Show();
                mapBlackMask.SetActive(true);
                reloadButton.enable = false;
            }
        }


        // Runs in every branch: the user's group picks the own-group icon and label, and any value
        // outside 1 to 3 hides the icon and blanks the label.
        switch (GuildWarfareManager.GetInstance().warfareUser.userGroup)
        {
            case 1: //blue
                selfGroupIcon.SetSprite("blue HD");
                selfGroup_TM.text = Locale.t("LABEL_1468");
                break;

            case 2: //red
                selfGroupIcon.SetSprite("red HD");
                selfGroup_TM.text = Locale.t("LABEL_1469");
                break;

            case 3: //green
                selfGroupIcon.SetSprite("green HD");
                selfGroup_TM.text = Locale.t("LABEL_1470");
                break;

            default: //gray
                selfGroup_TM.text = string.Empty;
                selfGroupIcon.gameObject.SetActive(false);
                break;
        }
        
        base.Setup(data);
	}

    private void ReloadPage()
    {
        // Switches away through a transition that runs a fresh guild warfare login. Success
        // reopens this map, which rebuilds the markers, and failure goes to the guild main view.
        ViewController.SwitchView(() =>
        {
            GuildWarfareManager.GetInstance().GetGuildWarfareLogin(() =>
            {
                Watchdog.Log("GuildWarfare Login Complete");
                ViewController.SwitchView(ViewIndex.GUILD_WARFARE_MAP);
            }, () =>
            {
                Watchdog.Log("GuildWarfare Login Fail!!!");
                ViewController.SwitchView(ViewIndex.GUILD_MAIN);
            });
        });
    }

    private void GoToWarfare(int groupID)
    {
        // The first branch is taken when Common.timeDifference between the user's battleEndTime
        // and now is positive in seconds. It stores the chosen group on the manager, which the
        // play-confirm footer later compares with the user's group.
        if (Common.timeDifference(Watchdog.GetDateTime(GuildWarfareManager.GetInstance().warfareUser.battleEndTime), Common.UtcNow).TotalSeconds > 0)
        {
            //the group has not finished its battle yet
            GuildWarfareManager.GetInstance().selectedGuildWarfareGroup = groupID;
            // The floor-info failure callback is empty, so the player stays on the map.
            Game.GuildWarfareFloorInfo(groupID, () =>
            {
                ViewController.SwitchView(ViewIndex.GUILD_WARFARE_FLOOR);
            },
            () => {});
        }
        else
        {
            //finished battle, ask if user would like to use stamina to access battle map
            UseStaminaSelection(() =>
            {
                // The stamina dialog's success path runs the same relogin-and-reopen flow as
                // ReloadPage.
                ViewController.SwitchView(() =>
                {
                    GuildWarfareManager.GetInstance().GetGuildWarfareLogin(() =>
                    {
                        Watchdog.Log("GuildWarfare Login Complete");
                        ViewController.SwitchView(ViewIndex.GUILD_WARFARE_MAP);
                    }, () =>
                    {
                        Watchdog.Log("GuildWarfare Login Fail!!!");
                        ViewController.SwitchView(ViewIndex.GUILD_MAIN);
                    });
                });
            });
        }
    }

    /// <summary>
    /// Builds a two-row dialog where the first row is preselected and tapping either row updates
    /// both selected flags. The OK button reads the chosen row from
    /// Game.runtimeData.dialogLinearSubViewIndex, and OnSuccess runs only from the stamina
    /// request's success callback.
    /// </summary>
    private void UseStaminaSelection(System.Action OnSuccess)
	{
		// Both rows are separate instances of the same prefab; their texts put literal numbers
		// into the @num placeholders.
		GuildWarfare_UseStamina_Option optionSingle = ResourcesManager.PrefabLoader.Load<GuildWarfare_UseStamina_Option>(ResourcesManager.PrefabLoader.ID.GuildWarfare_UseStaminaOption_Prefab);
		optionSingle.Init(
            MenuIcon.IconType.MULTIPLAY_STAMINA,
			Locale.t("DIALOG_1047", "@num", 1.ToString()),
			Locale.t("DIALOG_1048", "@num", 30.ToString()),
			null);
		optionSingle.selected = true;

		GuildWarfare_UseStamina_Option optionMulti = ResourcesManager.PrefabLoader.Load<GuildWarfare_UseStamina_Option>(ResourcesManager.PrefabLoader.ID.GuildWarfare_UseStaminaOption_Prefab);
		optionMulti.Init(
            MenuIcon.IconType.MULTIPLAY_STAMINA,
			Locale.t("DIALOG_1047", "@num", 2.ToString()),
			Locale.t("DIALOG_1048_1", "@num1", 30.ToString(), "@num2", 15.ToString()),
			null);

		DialogBuilder db = new DialogBuilder();
		db.AddLinearSubView_V(optionSingle.gameObject, () =>
		{
			optionSingle.selected = true;
			optionMulti.selected = false;
		});
		db.AddLinearSubView_V(optionMulti.gameObject, () =>
		{
			optionSingle.selected = false;
			optionMulti.selected = true;
		});
		db.SetTitle(Locale.t("DIALOG_1049"));

		db.AddButton(
			Locale.t("LABEL_OK"),
			() =>
			{
				// Every choice first needs at least staminaNormalCost. Below it the player gets
				// the not-enough-stamina dialog, or the diamond prompt when CheckUserOutOfDiamond
				// is true, and the handler returns without refreshing the top bar.
				if (Game.runtimeData.user.currentMultiplayStamina < GuildWarfareManager.GetInstance().warfareDetail.staminaNormalCost)
				{
                    if (!Game.CheckUserOutOfDiamond())
                    {
                        PresetDialog.Create.User_Not_Enough_Multiplay_Stamina(
                            viewIdentifier,
                            () => { ReloadPage(); },
                            () => { ReloadPage(); }
                        );
                    }
                    else
                    {
                        new DiamondRequire(() => { ViewController.SwitchView(viewIdentifier); });
                    }

					return;
				}

				// Index 0 is the first row added and pays staminaNormalCost; any other index pays
				// staminaBonusCost after its own check.
				switch (Game.runtimeData.dialogLinearSubViewIndex)
				{
				case 0:
						AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
						Game.GuildWarfareSelectStaminaMode(GuildWarfareManager.GetInstance().warfareDetail.staminaNormalCost,
                        () =>
						{
							OnSuccess.Invoke();
						},
						() =>
						{
							// On failure a dialog offers to log in again; after login and
							// announcements the player lands on the world map, not on this view.
							db = new DialogBuilder();
							db.SetTitle(Locale.t("DIALOG_19"));
							db.SetMessage(Locale.t("DIALOG_155"));
							db.AddButton(Locale.t("LABEL_143"), () => {
								Game.NetworkWaiting();

								Game.Login(() =>
								{
									Game.NetworkCompleted();
									Core.ShowAnnouncemnetAndMessage(() => 
										{
											ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
										}
									);
								}
								);

							}, false);
							db.Show();
						}
								 );
					break;

				default:
					AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
					// The bonus cost is checked on its own. With 20 stamina, a normal cost of 10
					// and a bonus cost of 30, the first row reaches the request, but this row gets
					// the not-enough-stamina dialog instead.
					if (Game.runtimeData.user.currentMultiplayStamina >= GuildWarfareManager.GetInstance().warfareDetail.staminaBonusCost)
					{
						Game.GuildWarfareSelectStaminaMode(GuildWarfareManager.GetInstance().warfareDetail.staminaBonusCost,
						() =>
						{
							OnSuccess.Invoke();
						},
						() =>
						{
							db = new DialogBuilder();
							db.SetTitle(Locale.t("DIALOG_19"));
							db.SetMessage(Locale.t("DIALOG_155"));
							db.AddButton(Locale.t("LABEL_143"), () => {
								Game.NetworkWaiting();

								Game.Login(() =>
								{
									Game.NetworkCompleted();
									Core.ShowAnnouncemnetAndMessage(() => 
										{
											ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
										}
									);
								}
								);

							}, false);

							db.Show();
						}
								 );
					}
					else
					{
                        if (!Game.CheckUserOutOfDiamond())
                        {
                            PresetDialog.Create.User_Not_Enough_Multiplay_Stamina(
                                viewIdentifier,
                                () => { ReloadPage(); },
                                () => { ReloadPage(); }
                            );
                        }
                        else
                        {
                            new DiamondRequire(() => { ViewController.SwitchView(viewIdentifier); });
						}
					}
					break;
				}
                // Redraws the top bar from the counts stored at the last entry; it runs after
                // either switch branch but not after the early return above.
                top_Bar.Setup(redFloors, blueFloors, greenFloors);
			}
		, false
		, true
		, 500
		);
		db.AddButton(
			Locale.t("LABEL_CANCEL"),
			null
		);
		db.Show();
	}

    public override void WillEnter()
    {
        // Loads this view's UI textures before base WillEnter; _UnloadAssets later hands the same
        // liquidableAssets to the world map view for unloading.
        _CheckAssets();
        base.WillEnter();
    }

	public override float OnEnter() {
        MenuLayerGuildHeader.UpdateInfo(GuildWarfareManager.GetInstance().warfareUser);

        // Pins the bottom bar's parent to the safe-area bottom in world y, keeping its x and z.
        bottomBar_GO.transform.parent.position = new Vector3(bottomBar_GO.transform.parent.position.x, Common.SCREEN_SAFE_AREA_BOTTOM, bottomBar_GO.transform.parent.position.z);

		return base.OnEnter();
	}
	
	public override float OnExit()
	{
        // Leaving the map switches the guild header back from warfare user data to the guild's own
        // info.
        MenuLayerGuildHeader.UpdateInfo(Game.runtimeData.user.guild);
        base.BackPressed();
        return base.OnExit();
    }

	private void OnDestroy()
	{
        // Each marker is told to Exit before the list is cleared and the assets are handed off.
        for (int lp=0; lp<_points.Count; lp++)
        {
            _points[lp].Exit();
        }
        _points.Clear();

        _UnloadAssets();
	}

    void _CheckAssets()
    {
        ResourcesManager.TextureLoader.LoadUIMaterialsTextures(liquidableAssets);
    }

    void _UnloadAssets()
    {
        ViewController.SetLiquidableAssetsToUnloadOnView(ViewIndex.WORLDMAP_WORLD_MAP, liquidableAssets);
    }
}
