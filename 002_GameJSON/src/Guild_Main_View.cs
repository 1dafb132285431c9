/*
 * Runs the guild main screen and, in a small second class, a helper that swaps sprites and applies
 * colours. ShouldEnterScene sends a user with no guild to the world map. Setup shifts the panels,
 * builds two scrolling announcement texts, fills two rows of buttons with either the world-guild
 * set or the normal-guild set, and gates the edit and shared-mission buttons. It then starts a
 * looping tween on the mission icon and may open the helper menu or show the victory effect.
 * OnEnter and OnExit pass through to the announcement container, and OnEnter also toggles a
 * persisted flag that limits a reward cutscene for the guild leader.
 */
using UnityEngine;
using System.Collections.Generic;
using TOS;

public class Guild_Main_View : View
{
        /// <summary>
        /// Setup adds this to the main container's current local y rather than setting an absolute
        /// y, so each Setup call moves the container by the same amount again.
        /// </summary>
        private float bufferY = Common.GUILD_MAIN_BUFFER_Y;                      // the offset from the default y position

        /// <summary>
        /// Setup sets its text to the localized announcement heading, but only when the user has a
        /// guild.
        /// </summary>
        public TextContent announcement_Title_TC;
        /// <summary>
        /// Setup parents a new ScrollMessage under this object's textRoot. OnEnter and OnExit
        /// forward to its container.
        /// </summary>
        public ScrollMessage announcement_Message;

        public GameObject bottomPanel_GO;
        public GameObject bottomPanel2_GO;
        /// <summary>
        /// Setup adds this to the current local y of both bottom panels, the same way bufferY is
        /// added to the main container.
        /// </summary>
        private float bottBufferY = Common.GUILD_BOTT_BUFFER_Y;                      // the offset from the default y position

        public Button announcementEdit_Btn;
        public Button guildSharedMission_Btn;
        public TextContent fixAnnouncement_TC;
        public Button fixAnnouncementEdit_Btn;
        /// <summary>
        /// Starts inactive as far as this code goes; Setup only ever turns it on, when the user's
        /// warfare group matches the guild's recorded group.
        /// </summary>
        public GameObject victoryEffect;
        /// <summary>
        /// Setup's tween recolours this sprite on every update, in step with the rotation of
        /// sharedGuildMissionIconCenterPoint.
        /// </summary>
        public tk2dSprite guildMissionIconBackground;
        public GameObject sharedGuildMissionIconCenterPoint;

        /// <summary>
        /// ViewData key read by Setup. A value of 1 opens the helper card options as soon as the
        /// view is set up.
        /// </summary>
        public static string SHOWHELPERKEY = "SHOWHELPERKEY";
        /// <summary>
        /// ViewData key handed to the announcement editor: 0 when the main announcement's edit
        /// button is tapped, 1 for the fixed announcement's edit button.
        /// </summary>
        public static string GUILDANNOUNCEMENTKEY = "GUILDANNOUNCEMENTKEY";

        /// <summary>
        /// The builders address buttons by index, so index 0 to 4 must match the order in which
        /// they are added.
        /// </summary>
        List<GuildMainButton> firstRowButtons = new List<GuildMainButton>();
        /// <summary>
        /// Holds two buttons for a normal guild. For a world guild it holds one button, or none
        /// when guildSearchUrl is empty.
        /// </summary>
        List<GuildMainButton> secondRowButtons = new List<GuildMainButton>();

        public Guild_Main_View()
            : base()
        {

        }

        /// <summary>
        /// Adds the upgrade and guild-warfare title bar actions, each under its own guild
        /// condition, after the base class has set up the title bar.
        /// </summary>
        public override void SetupTitleBar()
        {
                base.SetupTitleBar();

                // [Update 5.3] The Message in Level Up button Should Display All The Time        
                if (Game.runtimeData.user.guildPremession.upgradeGuildLevel
                    && !Game.runtimeData.user.guild.isMaxLevel)
                {
                        // Shown only when the user holds the upgrade permission and the guild is
                        // not yet at max level. Tapping it switches to the guild upgrade view.
                        titleBar.EnableButton(Locale.t("LABEL_191"), MenuTitleBar.ButtonType.UPGRADE, () =>
                        {
                                ViewController.SwitchView(ViewIndex.GUILD_UPGRADE);
                        });
                }

                // Do not show the GuildWarfareButton if it's the world guild    
                if ((Game.runtimeData.user.guild.isWorldGuild == false)
                   && (Game.runtimeData.user.guildId != 0)
                   && (Game.runtimeData.user.guild != null))
                {
                        // Enabled only for a guild that is not the world guild and only when the
                        // user's guildId is nonzero.
                        titleBar.EnableGoGuildWarfareAction();
                }
        }

        /// <summary>
        /// Refuses entry and redirects to the world map when the user has no guild. Otherwise it
        /// defers to the base check.
        /// </summary>
        public override bool ShouldEnterScene()
        {
                if (Game.runtimeData.user.guild == null)
                {
                        ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
                        return false;
                }
                else
                {
                        return base.ShouldEnterScene();
                }
        }

        /// <summary>
        /// Builds the whole screen from runtime guild data. Apart from the three panel shifts,
        /// everything here, base.Setup included, runs only when the user has a guild.
        /// </summary>
        public override void Setup(ViewData data)
        {
                // Applies the vertical buffers before any child content is created. x and z are
                // copied unchanged.
                mainContainer.gameObject.transform.localPosition = new Vector3(mainContainer.gameObject.transform.localPosition.x, mainContainer.gameObject.transform.localPosition.y + bufferY, mainContainer.gameObject.transform.localPosition.z);
                bottomPanel_GO.gameObject.transform.localPosition = new Vector3(bottomPanel_GO.gameObject.transform.localPosition.x, bottomPanel_GO.gameObject.transform.localPosition.y + bottBufferY, bottomPanel_GO.gameObject.transform.localPosition.z);
                bottomPanel2_GO.gameObject.transform.localPosition = new Vector3(bottomPanel2_GO.gameObject.transform.localPosition.x, bottomPanel2_GO.gameObject.transform.localPosition.y + bottBufferY, bottomPanel2_GO.gameObject.transform.localPosition.z);

                if (Game.runtimeData.user.guild != null)
                {
                        // The title is chosen by whether the guild emblem is lit.
                        if (Game.runtimeData.user.guild.emblem.isLighten)
                        {
                                _titleName = Locale.t("LABEL_458");
                        }
                        else
                        {
                                _titleName = Locale.t("LABEL_184");
                        }

                        announcement_Title_TC.Text = Locale.t("LABEL_192");

                        {
                                // The main announcement gets a 170-high scroll area offset -30 in
                                // x, with no background sprite, in dark grey (30/255, about 0.118,
                                // on each channel).
                                var scrollMessage = ScrollMessage.Create();
                                scrollMessage.transform.SetParent(announcement_Message.textRoot);
                                scrollMessage.transform.localPosition = new Vector3(-30f, 0f, 0f);
                                scrollMessage.transform.localScale = Vector3.one;
                                scrollMessage.setScrollAreaHeight(170f);
                                scrollMessage.setBackgroundSpriteVisibility(false);
                                scrollMessage.Setup(Game.runtimeData.user.guild.displayAnnouncement, DialogBuilder.ScrollTextAlign.Left, false, true, false);
                                // Display announcement with tags visible.
                                scrollMessage.text_TM.richText = false;
                                scrollMessage.textColor = new Color(30f / 255f, 30f / 255f, 30f / 255f);
                        }

                        {
                                // The fixed announcement gets a smaller 90-high area offset 215 in
                                // x under fixAnnouncement_TC, with blue text (0, 0, 160/255, about
                                // 0.627). Rich text is off here too, so markup shows as typed.
                                var scrollMessage = ScrollMessage.Create();
                                scrollMessage.transform.SetParent(fixAnnouncement_TC.transform);
                                scrollMessage.transform.localPosition = new Vector3(215f, 0f, 0f);
                                scrollMessage.transform.localScale = Vector3.one;
                                scrollMessage.setScrollAreaHeight(90f);
                                scrollMessage.setBackgroundSpriteVisibility(false);
                                scrollMessage.Setup(Game.runtimeData.user.guild.fixAnnouncement, DialogBuilder.ScrollTextAlign.Left, false, true, false);
                                // Display announcement with tags visible.
                                scrollMessage.text_TM.richText = false;
                                scrollMessage.textColor = new Color(0f, 0f, 160f / 255f);
                        }

                        // Only one of the two builders runs, so the button rows are filled exactly
                        // once per Setup.
                        if (Game.runtimeData.user.guild.isWorldGuild)
                        {
                                _SetWorldGuildButtons();
                        }
                        else
                        {
                                _SetNormalGuildButtons();
                        }

                        // Without the set-announcement permission both edit buttons are
                        // deactivated, not just left without tap handlers.
                        if (Game.runtimeData.user.guildPremession.setAnnouncement)
                        {
                                announcementEdit_Btn.onTap = () =>
                                {
                                        ViewData viewData = new ViewData();
                                        viewData.setParamInt(GUILDANNOUNCEMENTKEY, 0);
                                        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                                        ViewController.SwitchView(ViewIndex.GUILD_EDIT_ANNOUNCEMENT, viewData);
                                };

                                fixAnnouncementEdit_Btn.onTap = () =>
                                {
                                        ViewData viewData = new ViewData();
                                        viewData.setParamInt(GUILDANNOUNCEMENTKEY, 1);
                                        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                                        ViewController.SwitchView(ViewIndex.GUILD_EDIT_ANNOUNCEMENT, viewData);
                                };
                        }
                        else
                        {
                                announcementEdit_Btn.gameObject.SetActive(false);
                                fixAnnouncementEdit_Btn.gameObject.SetActive(false);
                        }

                        // The mission button opens the shared mission dialog only when a shared
                        // mission is loaded and the guild is not the world guild. Otherwise the
                        // button is hidden.
                        if (Game.runtimeData.sharedGuildMission != null && !Game.runtimeData.user.guild.isWorldGuild)
                        {
                                guildSharedMission_Btn.onTap = () =>
                                {                                
                                        _ShowSharedGuildMission();                                                        
                                };
                        }
                        else
                        {
                                guildSharedMission_Btn.SetActive(false);
                        }                    

                        // Called after the buttons and announcements exist and before the icon
                        // tween and the helper prompt start.
                        base.Setup(data);

                        // Ping-pongs a value from 0 to 0.7 and back over 3 seconds with cubic
                        // easing. Each update rotates the icon's centre point about z by val*20
                        // degrees, so 0 to 14 degrees. It sets the background grey to 0.85 -
                        // 0.2*(1 - val), which is 0.65 at val 0 and 0.85 - 0.06 = 0.79 at val 0.7.
                        // The icon is therefore brightest at its widest tilt.
                        iTween.ValueTo(sharedGuildMissionIconCenterPoint, iTween.Hash("from", 0f,
                                                                                                                                        "to", 0.7f,
                                                                                                                                        "time", 3f,
                                                                                                                                        "easetype", iTween.EaseType.easeInOutCubic,
                                                                                                                                        "looptype", iTween.LoopType.pingPong,
                                                                                                                                        "onupdate", (System.Action<object>)((newVal) =>
                                                                                                                                        {
                                                                                                                                                var val = (float)newVal;

                                                                                                                                                float x = 0;
                                                                                                                                                float y = 0;
                                                                                                                                                float z = val * 20f;

                                                                                                                                                float brightness = 0.85f - 0.2f * (1f - val);
                                                                                                                                                sharedGuildMissionIconCenterPoint.transform.localEulerAngles = new Vector3(x, y, z);
                                                                                                                                                guildMissionIconBackground.color = new Color(brightness, brightness, brightness);
                                                                                                                                        })));

                        // Any value other than 1, including the value returned for a missing key,
                        // leaves the helper menu closed.
                        int showHelperTarget = data.paramInt(SHOWHELPERKEY);
                        if (showHelperTarget == 1)
                        {
                                _ShowGuildHelperOption();
                        }

                        // [EVENT-SPECIFIC-CONTEXT] Victory effect
                        if (GuildWarfareManager.GetInstance().warfareUser != null && Game.runtimeData.user.guild.warfareVUserGroup != -1
                             && GuildWarfareManager.GetInstance().warfareUser.userGroup == Game.runtimeData.user.guild.warfareVUserGroup)
                        {
                                victoryEffect.SetActive(true);
                        }
                }
        }

        /// <summary>
        /// Builds a one-button dialog from runtimeData.sharedGuildMission: its title, its message
        /// as scrolling text, and a block of score lines set as the message.
        /// </summary>
        private void _ShowSharedGuildMission()
        {
                AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);                

                DialogBuilder builder = new DialogBuilder();
                builder.SetTitle(Game.runtimeData.sharedGuildMission.title);
                builder.SetScrollText(Game.runtimeData.sharedGuildMission.message, true);
                {
                        // Lines are joined with newlines. The global line is added only when
                        // globalScores is zero or more. For example, current 1200, nonRoot 300 and
                        // global -1 give two lines, while global 5000 gives three.
                        var missionScoreString = string.Empty;
                        missionScoreString += Locale.t("LABEL_369", "@scores", Common.number(Game.runtimeData.sharedGuildMission.currentScores));
                        missionScoreString += "\n" + Locale.t("LABEL_633", "@scores", Common.number(Game.runtimeData.sharedGuildMission.nonRootScores));
                        if (Game.runtimeData.sharedGuildMission.globalScores >= 0)
                        {
                                missionScoreString += "\n" + Locale.t("LABEL_386", "@num", Common.number(Game.runtimeData.sharedGuildMission.globalScores));
                        }
                        builder.SetMessage_Force(missionScoreString);
                }
                builder.AddButton(Locale.t("LABEL_OK"));

                builder.Show();
        }

        /// <summary>
        /// Builds the normal guild layout. The first row has five buttons on bottomPanel_GO (chat,
        /// members, dungeon, donation, mission), and the second row has two scaled-down buttons on
        /// bottomPanel2_GO (exhibit, helper).
        /// </summary>
        private void _SetNormalGuildButtons()
        {
                firstRowButtons.Add(ResourcesManager.PrefabLoader.Load<GuildMainButton>(ResourcesManager.PrefabLoader.ID.GuildMainButton_Prefab, bottomPanel_GO.transform));   //chat
                firstRowButtons.Add(ResourcesManager.PrefabLoader.Load<GuildMainButton>(ResourcesManager.PrefabLoader.ID.GuildMainButton_Prefab, bottomPanel_GO.transform));   //Member
                firstRowButtons.Add(ResourcesManager.PrefabLoader.Load<GuildMainButton>(ResourcesManager.PrefabLoader.ID.GuildMainButton_Prefab, bottomPanel_GO.transform));   //dungeon
                firstRowButtons.Add(ResourcesManager.PrefabLoader.Load<GuildMainButton>(ResourcesManager.PrefabLoader.ID.GuildMainButton_Prefab, bottomPanel_GO.transform));   //donation
                firstRowButtons.Add(ResourcesManager.PrefabLoader.Load<GuildMainButton>(ResourcesManager.PrefabLoader.ID.GuildMainButton_Prefab, bottomPanel_GO.transform));   //mission

                secondRowButtons.Add(ResourcesManager.PrefabLoader.Load<GuildMainButton>(ResourcesManager.PrefabLoader.ID.GuildMainButton_Prefab, bottomPanel2_GO.transform));   //board
                secondRowButtons.Add(ResourcesManager.PrefabLoader.Load<GuildMainButton>(ResourcesManager.PrefabLoader.ID.GuildMainButton_Prefab, bottomPanel2_GO.transform));   //helper

                // Sets y and z for every button in each row. Each button's x comes afterwards,
                // through localPositionX. Second-row buttons sit at z -1000 and are scaled to 0.8.
                firstRowButtons.ForEach((GuildMainButton button) => { button.transform.localPosition = new Vector3(0f, -60f, -60f); });
                secondRowButtons.ForEach((GuildMainButton button) =>
                {
                        button.transform.localPosition = new Vector3(0f, -38f, -1000f);
                        button.transform.localScale = new Vector3(0.8f, 0.8f, 1);
                });

                // First-row x values are 80, 180, 320, 460 and 560. That gives gaps of 100, 140,
                // 140 and 100, with the wider gaps on either side of index 2, which is enlarged to
                // 1.2 at the end of this method.
                firstRowButtons[0].localPositionX = 80;
                firstRowButtons[0].Setup("guildMainUI-Button-Chat", Locale.t("LABEL_188"), () =>
                {
                        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                        ChatUIController.GetInstance();
                }, 0);

                // The last Setup argument here is the guild's redRewardCount. The other buttons
                // pass 0, apart from the mission button.
                firstRowButtons[1].localPositionX = 180;
                firstRowButtons[1].Setup("guildMainUI-Button-Members", Locale.t("LABEL_189"), () =>
                {
                        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                        // The member list is fetched inside the SwitchView callback. On success
                        // the view switches to the member list. On failure Flow.NoListReturn runs,
                        // and its callback comes back to guild main.
                        ViewController.SwitchView(() =>
                        {
                                // Update user data, this also updates redReward count (which is used for this button)
                                Game.GuildSystem.GetMemberList(() =>
                                        {
                                                ViewController.SwitchView(ViewIndex.GUILD_MEMBER_LIST);
                                        },
                                        () =>
                                        {
                                                Flow.NoListReturn(() =>
                                                        {
                                                                ViewController.SwitchView(ViewIndex.GUILD_MAIN);
                                                        });
                                        });
                        });
                }, Game.runtimeData.user.guild.redRewardCount);

                firstRowButtons[2].localPositionX = 320;
                firstRowButtons[2].Setup("guildMainUI-Button-Dungeon", Locale.t("ZONE_9"), () =>
                {
                        // The current zone is set before the switch, so the stage view opens on
                        // zone 9. The same number names the button's label key.
                        Game.SetCurrentZone(9);
                        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                        ViewController.SwitchView(ViewIndex.WORLDMAP_STAGE);
                }, 0);

                firstRowButtons[3].localPositionX = 460;
                firstRowButtons[3].Setup("guildMainUI-Button-Donation", Locale.t("LABEL_1278"), () =>
                {
                        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                        ViewController.SwitchView(ViewIndex.GUILD_GOLDSTORE_MENU);
                }, 0);

                firstRowButtons[4].localPositionX = 560;
                // Passes -1 as the last argument when a new guild mission is available, otherwise
                // 0.
                firstRowButtons[4].Setup("guildMainUI-Button-Mission", Locale.t("LABEL_309"), () =>
                {
                        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                        ViewController.SwitchView(() =>
                        {
                                // Clears the exp-card submission state before fetching missions,
                                // so the mission view opens with no selected card (-1) and the
                                // ingredient flag false.
                                Game.runtimeData.guildMissionSubmitExpCardSelectedCardId = -1; 
                                Game.runtimeData.isGuildMissionSubmitExpCardIngredient = false; 
                                Game.GuildSystem.GetMissions(() =>
                                {
                                        Game.UserInfoUpdated();
                                        // Mission mark will not display when in Guild Main view. 
                                        MenuLayer.GetGuildHeader().SetKeyAlwaysShow();
                                        ViewController.SwitchView(ViewIndex.GUILD_MISSION);
                                },
                                        () =>
                                        {
                                                // Failed to retrieve the newest mission state.
                                                PresetDialog.Basic.MessageOK(Locale.t("LABEL_396"), () =>
                                                {
                                                        // On fetch failure the OK dialog returns to this
                                                        // view's own identifier.
                                                        ViewController.SwitchView(viewIdentifier);
                                                }).Show();
                                        });
                        });
                }, (Game.runtimeData.isNewGuildMissionAvailable) ? -1 : 0);                

                // Second-row x values are 130 and 510.
                secondRowButtons[0].localPositionX = 130;
                secondRowButtons[0].Setup("guildMainUI-Button-Exhibit", Locale.t("LABEL_695"), () =>
                {
                        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                        ViewController.SwitchView(() =>
                        {
                                Game.RequestGuildShowRoomInfo(() =>
                                        {
                                                ViewController.SwitchView(ViewIndex.GUILD_EXHIBIT_LIST);
                                        }, () =>
                                        {
                                                // A failed show-room request shows the network
                                                // failure dialog, then goes back to guild main.
                                                PresetDialog.Create.Network_Failed(() =>
                                                        {
                                                                ViewController.SwitchView(ViewIndex.GUILD_MAIN);
                                                        }).Show();
                                        });
                        });
                }, bgFlashSprat: (Game.runtimeData.sharedGuildMission != null && Game.runtimeData.sharedGuildMission.isAvailable));

                secondRowButtons[1].localPositionX = 510;
                // Opens the same helper options menu that SHOWHELPERKEY can open from Setup.
                secondRowButtons[1].Setup("guildMainUI-Button-Helper", Locale.t("LABEL_840"), () =>
                {
                        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                        _ShowGuildHelperOption();
                }, 0);

                // Make "secret" button larger
                firstRowButtons[2].background_Sprite.gameObject.SetActive(false);
                // Index 2 is the dungeon button in both layouts. Only its background and icon
                // sprites are hidden, and the whole button is scaled by 1.2.
                firstRowButtons[2].icon_Sprite.gameObject.SetActive(false);
                firstRowButtons[2].transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        }

        /// <summary>
        /// Builds the world-guild layout. The first row is search, recommend, dungeon, create and
        /// mission, with index 3 set up as guild creation. The second row gets one button only when
        /// guildSearchUrl is non-empty, and that button is deactivated further down.
        /// </summary>
        private void _SetWorldGuildButtons()
        {
                firstRowButtons.Add(ResourcesManager.PrefabLoader.Load<GuildMainButton>(ResourcesManager.PrefabLoader.ID.GuildMainButton_Prefab, bottomPanel_GO.transform));   //search
                firstRowButtons.Add(ResourcesManager.PrefabLoader.Load<GuildMainButton>(ResourcesManager.PrefabLoader.ID.GuildMainButton_Prefab, bottomPanel_GO.transform));   //recommend
                firstRowButtons.Add(ResourcesManager.PrefabLoader.Load<GuildMainButton>(ResourcesManager.PrefabLoader.ID.GuildMainButton_Prefab, bottomPanel_GO.transform));   //dungeon
                firstRowButtons.Add(ResourcesManager.PrefabLoader.Load<GuildMainButton>(ResourcesManager.PrefabLoader.ID.GuildMainButton_Prefab, bottomPanel_GO.transform));   //donation
                firstRowButtons.Add(ResourcesManager.PrefabLoader.Load<GuildMainButton>(ResourcesManager.PrefabLoader.ID.GuildMainButton_Prefab, bottomPanel_GO.transform));   //mission

                if (string.IsNullOrEmpty(Game.runtimeData.guildSearchUrl) == false)
                {
                        secondRowButtons.Add(ResourcesManager.PrefabLoader.Load<GuildMainButton>(ResourcesManager.PrefabLoader.ID.GuildMainButton_Prefab, bottomPanel2_GO.transform));   //helper
                }

                // Uses the same row offsets and second-row scale as the normal layout, so the two
                // layouts line up.
                firstRowButtons.ForEach((GuildMainButton button) => { button.transform.localPosition = new Vector3(0f, -60f, -60f); });
                secondRowButtons.ForEach((GuildMainButton button) =>
                {
                        button.transform.localPosition = new Vector3(0f, -38f, -1000f);
                        button.transform.localScale = new Vector3(0.8f, 0.8f, 1);
                });

                // Uses the same x slots as the normal layout: 80, 180, 320, 460, 560.
                firstRowButtons[0].localPositionX = 80;
                firstRowButtons[0].Setup("guildMainUI-Button-Seach", Locale.t("LABEL_186"), () =>
                {
                        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                        ViewController.SwitchView(ViewIndex.GUILD_SEARCH);
                }, 0);

                firstRowButtons[1].localPositionX = 180;
                firstRowButtons[1].Setup("guildMainUI-Button-Recommend", Locale.t("LABEL_187"), () =>
                {
                        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                        ViewController.SwitchView(() =>
                        {
                                // Stores the fetched list in runtimeData.guildList before
                                // branching. An empty list shows the no-result dialog and a failed
                                // request shows the action-failed dialog, and both then return to
                                // this view.
                                Game.GuildSystem.List((guilds) =>
                                        {
                                                Game.runtimeData.guildList = guilds;
                                                if (Game.runtimeData.guildList.Count > 0)
                                                {
                                                        ViewController.SwitchView(ViewIndex.GUILD_LIST);
                                                }
                                                else
                                                {
                                                        PresetDialog.Show.Guild_List_No_Result(() =>
                                                                {
                                                                        ViewController.SwitchView(viewIdentifier);
                                                                });
                                                }
                                        },
                                        () =>
                                        {
                                                PresetDialog.Show.Action_Fail(() =>
                                                        {
                                                                ViewController.SwitchView(viewIdentifier);
                                                        });
                                        });
                        });
                }, 0);

                firstRowButtons[2].localPositionX = 320;
                firstRowButtons[2].Setup("guildMainUI-Button-Dungeon", Locale.t("ZONE_9"), () =>
                {
                        Game.SetCurrentZone(9);
                        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                        ViewController.SwitchView(ViewIndex.WORLDMAP_STAGE);
                }, 0);

                firstRowButtons[3].localPositionX = 460;
                firstRowButtons[3].Setup("guildMainUI-Button-Create", Locale.t("LABEL_185"), () =>
                {
                        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                        // Clears the pending guild name and replaces the stored emblem with a new
                        // one, so the create view starts from defaults.
                        Game.runtimeData.guildCreate_Name = string.Empty;
                        Game.runtimeData.guildStoredEmblem = new GuildEmblem();
                        ViewController.SwitchView(ViewIndex.GUILD_CREATE);
                }, 0);

                firstRowButtons[4].localPositionX = 560;
                firstRowButtons[4].Setup("guildMainUI-Button-Mission", Locale.t("LABEL_309"), () =>
                {
                        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                        ViewController.SwitchView(() =>
                        {
                                Game.runtimeData.guildMissionSubmitExpCardSelectedCardId = -1;
                                Game.runtimeData.isGuildMissionSubmitExpCardIngredient = false;
                                Game.GuildSystem.GetMissions(() =>
                                        {
                                                // Unlike the normal layout, this path does not call
                                                // SetKeyAlwaysShow on the guild header before
                                                // switching.
                                                Game.UserInfoUpdated();
                                                ViewController.SwitchView(ViewIndex.GUILD_MISSION);
                                        },
                                        () =>
                                        {
                                                // Failed to retrieve the newest mission state.
                                                PresetDialog.Basic.MessageOK(Locale.t("LABEL_396"), () =>
                                                {
                                                        ViewController.SwitchView(viewIdentifier);
                                                }).Show();
                                        });
                        });
                }, (Game.runtimeData.isNewGuildMissionAvailable) ? -1 : 0);

                // The count check covers an empty guildSearchUrl, where no second-row button was
                // added. When a button exists it is created, positioned and then deactivated.
                if (secondRowButtons.Count > 0 && secondRowButtons[0] != null)
                {
                        secondRowButtons[0].SetActive(false);
                }

                // Make "secret" button larger
                firstRowButtons[2].background_Sprite.gameObject.SetActive(false);
                firstRowButtons[2].icon_Sprite.gameObject.SetActive(false);
                firstRowButtons[2].transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        }

        /// <summary>
        /// Shows the card options prompt for the guild's helper card and rune. It always offers to
        /// view the card, and adds change-card and change-rune options unless the user is already
        /// on the matching selection view; the rune option is also hidden in tutorial mode.
        /// </summary>
        private void _ShowGuildHelperOption()
        {

                Card _helperCard = Game.runtimeData.user.guild.helperCard;
                Rune _helperRune = Game.runtimeData.user.guild.helperRune;

                ///if this is not my guild
                /// also set helper to me
                if (_helperCard == null)
                {
                        // The fallback replaces the card and the rune together, so when the guild
                        // has no helper card the user's own pair is used even if the guild has a
                        // rune.
                        _helperCard = Game.runtimeData.user.helperCard;
                        _helperRune = Game.runtimeData.user.helperRune;
                }

                List<CardOptions_View.Option> options = new List<CardOptions_View.Option>();

                // Pops up the card detail using CardOptions_View.cardIcon, with an empty close
                // callback.
                options.Add(new CardOptions_View.Option(Locale.t("MENU_40"), () => CardViewController.PopUp(_helperCard, CardOptions_View.cardIcon, () => { }), false, null));

                if (ViewController.currentViewIndex != ViewIndex.INVENTORY_HELPERSELECTION)
                {
                        options.Add(new CardOptions_View.Option(
                                Locale.t("LABEL_823"),
                                () =>
                                {
                                        View.ViewData viewData = new View.ViewData();

                                        // Both options pass the current card and rune under the
                                        // override keys and set the back target to guild main, so
                                        // the selection view returns here.
                                        viewData.setParamObject(Inventory_HelperSelection_View.OVERRIDEHELDERCARD, _helperCard);
                                        viewData.setParamObject(Runes_HelperSelection_View.OVERRIDEHELDERRUNE, _helperRune);
                                        viewData.backViewIndex = ViewIndex.GUILD_MAIN;

                                        ViewController.SwitchView(
                                                ViewIndex.INVENTORY_HELPERSELECTION,
                                                viewData);
                                },
                                true,
                                null));
                }

                if (!Game.tutorialMode && ViewController.currentViewIndex != ViewIndex.RUNES_HELPERSELECTION)
                {
                        options.Add(new CardOptions_View.Option(
                                Locale.t("LABEL_825"),
                                () =>
                                {
                                        View.ViewData viewData = new View.ViewData();
                            
                                        viewData.setParamObject(Inventory_HelperSelection_View.OVERRIDEHELDERCARD, _helperCard);
                                        viewData.setParamObject(Runes_HelperSelection_View.OVERRIDEHELDERRUNE, _helperRune);
                                        viewData.backViewIndex = ViewIndex.GUILD_MAIN;

                                        ViewController.SwitchView(
                                                ViewIndex.RUNES_HELPERSELECTION,
                                                viewData);
                                },
                                true,
                                null));
                }
                        
                // The options list is built before the prompt, so the prompt shows exactly the
                // options added above.
                CardOptions_View.Prompt(Game.runtimeData.user, _helperCard, _helperRune
                    , options);
        }

        /// <summary>
        /// Goes to the back target carried in viewData. When viewData is null or its backViewIndex
        /// is NONE, it goes to the social menu instead. The base handler runs after the switch is
        /// requested.
        /// </summary>
        public override void BackPressed()
        {
                AudioController.sfx.Play(SfxId.BACK_PRESS);

                if (viewData != null)
                {
                        if (viewData.backViewIndex == ViewIndex.NONE)
                        {
                                ViewController.SwitchView(ViewIndex.SOCIAL_MENU);
                        }
                        else
                        {
                                ViewController.SwitchView(viewData.backViewIndex);
                        }
                }
                else
                {
                        ViewController.SwitchView(ViewIndex.SOCIAL_MENU);	//back to social menu
                }

                base.BackPressed();
        }

        public override float OnEnter()
        {
                {
                        // Forwards entry to the announcement container with a null argument,
                        // before the reward check.
                        announcement_Message.container.OnEnter(null);
                }

                // This is quite hacky way to check.
                if ( 
                        Game.runtimeData.user.guild.leaderUid == Game.runtimeData.user.uid                      &&
                        Game.Config.GuildFirstEntryAfterBingo
                        && Game.runtimeData.user.guild.CanSendReward()
                   )
                {
                        // The cutscene receives the guild's remaining red reward count and an
                        // empty completion callback.
                        var redRewardRemain = Game.runtimeData.user.guild.RedRewardRemain();
                        CutsceneAnimationController.Create.GuildCanSendReward(
                                redRewardRemain,
                                () =>
                                {});
                        // The flag is cleared only after the cutscene is started, and every other
                        // outcome sets it back to true. For example, if the leader enters three
                        // times while rewards can be sent, the first entry plays the cutscene and
                        // clears the flag, the second sees it false and resets it, and the third
                        // plays the cutscene again.
                        Game.Config.GuildFirstEntryAfterBingo = false;  // clear the flag     
                }
                else
                {
                        Game.Config.GuildFirstEntryAfterBingo = true;   // reset the flag
                }

                return base.OnEnter();
        }
        public override float OnExit()
        {
                {
                        // Mirrors OnEnter, exiting the announcement container before the base
                        // exit.
                        announcement_Message.container.OnExit(null);
                }
                return base.OnExit();
        }
}

/// <summary>
/// Holds three sprite groups and one text group for the member list's top-right badge. It restarts
/// sprite-swap animations on them and, as the colour target of an alternating-colour animation,
/// recolours every redReward sprite together.
/// </summary>
public class Guild_MemberList_TopRight_Object : MonoBehaviour, PresetAnimation.ICanAlternatingColor
{
        public tk2dSprite[] redReward;
        public tk2dSprite[] state1Sprites;
        public tk2dSprite[] state2Sprites;
        public TextContent[] state2TextContents;

        /// <summary>
        /// Stops any swap on these two sprite arrays, then starts a new one, so a repeated call
        /// restarts the swap.
        /// </summary>
        public void SwapSpriteAnimation()
        {
                PresetAnimation.MultiSpriteSwaps.Stop(state1Sprites, state2Sprites);
                PresetAnimation.MultiSpriteSwaps.Start(state1Sprites, state2Sprites);
        }

        /// <summary>
        /// Uses the same stop-then-start order, but swaps the state 1 sprites against the state 2
        /// text contents.
        /// </summary>
        public void SwapSpriteNTextAnimation()
        {
                PresetAnimation.MultiSpriteNTextSwaps.Stop(state1Sprites, state2TextContents);
                PresetAnimation.MultiSpriteNTextSwaps.Start(state1Sprites, state2TextContents);
        }

        /// <summary>
        /// Sets the world position, not the local one, so the parent's transform does not offset
        /// the given point.
        /// </summary>
        public void SetPosition(Vector3 worldPos)
        {
                this.gameObject.transform.position = worldPos;
        }

        #region Implements ICanAlternatingColor
        /// <summary>
        /// Reports only the first sprite's colour and requires redReward to hold at least one
        /// element. ColorChange keeps all of them equal, so the first stands for the group.
        /// </summary>
        public Color GetCurrentColor()
        {
                return redReward[0].color;
        }

        /// <summary>
        /// A null array is skipped. Otherwise every sprite in redReward gets the same colour.
        /// </summary>
        public void ColorChange(Color nextColor)
        {
                if (redReward != null)
                {
                        foreach (var x in redReward)
                        {
                                x.color = nextColor;
                        }
                }
        }
        #endregion
}
