/*
 * Shows the guild's members as a scrollable list with a sort menu, a footer panel, and optional
 * title-bar buttons for claiming or sending red rewards. On entry, the view sorts the members by
 * the current sort type and builds an adapter plus a uid-to-offset map. It hands them to a
 * ListPrefab that restores the last scroll position, which is kept in a static field. Tapping a
 * member opens a menu whose options depend on the user's guild permissions and the member's role;
 * each action confirms through dialogs and calls the guild or friend system. On success an action
 * switches back to this view, which rebuilds the list; on cancel or failure it reopens the same
 * menu.
 */
using UnityEngine;
using System.Collections.Generic;
using TOS;

public class Guild_MemberList_View : ListView
{
	// ========================================================================
	// Code

	private int _maxSubLeader { get { return Core.Config.GuildSetting.maximumSubLeader; } }

	/// <summary>
	/// Static so the scroll offset survives leaving and re-entering the view; written by the
	/// ListPrefab callback and passed back into ListPrefab.Setup.
	/// </summary>
	private static float _storedPosition = 0;

	private SortType _sortType
	{
		get 
		{
			// The stored choice is shared runtime data, so it may hold a type this view does not
			// offer.
			SortType type = Game.runtimeData.currentSortingType.guildMemberList;
			// An unlisted stored type falls back to the first entry of _availableSortType,
			// LAST_ONLINE.
			return this._availableSortType.Contains(type) ? type : this._availableSortType[0];
		}
		set
		{
			// Writes without validation; the getter's fallback covers invalid values.
			Game.runtimeData.currentSortingType.guildMemberList = value;
		}
	}

	// ----------------------------------------
	// List view overrides

	public override void Setup (View.ViewData data = null)
	{
		// The right button appears only when a claim is possible and the claimable count is above
		// zero; its label includes that count.
		if(Game.runtimeData.user.guild.CanClaimRedReward() && Game.runtimeData.user.guild.CanClaimRedRewardCount() > 0){
			this.haveRightButton = Game.runtimeData.user.guild.CanClaimRedReward();
			this._rightBtnName = Locale.t("LABEL_1436", "@count", Game.runtimeData.user.guild.CanClaimRedRewardCount());
		}
		// Only the guild leader gets the left button, and only while sending is allowed.
		if(Game.runtimeData.user.guild.leaderUid == Game.runtimeData.user.uid){
			if(Game.runtimeData.user.guild.CanSendReward()){
				this.haveLeftButton = Game.runtimeData.user.guild.CanSendReward();
				// Time left is sendRedRewardEndTime minus the current timestamp, both converted to
				// DateTime before subtracting.
				string timeRemain =Common.GetTimeLeftString(Common.getDateTime(Game.runtimeData.user.guild.redReward.sendRedRewardEndTime) - Common.getDateTime(Common.getTimeStamp()));
				this._leftBtnName = Locale.t("LABEL_1433", "@redReward", Game.runtimeData.user.guild.RedRewardRemain(), "@timeRemain", timeRemain);
			}
		}else{
		}
		base.Setup (data);
		this._titleName = Locale.t("LABEL_189");
	}

	public override void SetupTitleBar ()
	{
		base.SetupTitleBar ();
		// The sort options are rebuilt each time the title bar is set up; the list button shows
		// the current sort name, and confirming the prompt refreshes the list while cancelling
		// does nothing.
		SortingOptions.Setup (_CreateSortingOptions());
		this.titleBar.EnableButton (Common.GetSortingTypeName (this._sortType), MenuTitleBar.ButtonType.LIST, () => {
			SortingOptions.Prompt(false, () => {
				_RefreshList();
			}, () => {}, FilterObject.Type.CARD);
		}, 0);
	}

	/// <summary>
	/// Scrolls to the user's own row. It is ignored while an earlier scroll is still animating
	/// (before nextResponseTime) or when the user's uid is not in the current list.
	/// </summary>
	void _OnGoToMyRank ()
	{
		if (System.DateTime.UtcNow > this.nextResponseTime && this.itemPositionMap.ContainsKey(Game.runtimeData.user.uid))
		{
			AudioController.sfx.Play (SfxId.MENUOPTION_CLICK);
			float time = this.listPrefab.GoToPosition (this.itemPositionMap [Game.runtimeData.user.uid], () => {
			});
			// GoToPosition returns the scroll duration in seconds, so later taps are blocked until
			// that animation ends.
			this.nextResponseTime = System.DateTime.UtcNow.AddSeconds (time);
		}
	}

	public override bool ShouldEnterScene ()
	{
		// Create items
		if(Game.runtimeData.user.guild.members.Count <= 0){
			// With no members there is nothing to list; a failure dialog returns to the guild main
			// view, and returning false stops entry.
			PresetDialog.Show.Action_Fail (() => {
				ViewController.SwitchView (ViewIndex.GUILD_MAIN);
			});
			return false;
		}
		// Must run before the footer and ListPrefab setup, because it sorts the members and fills
		// the adapter and position map they use.
		this._RenewAdapter ();
		footerPanel.Setup (_sortType,Game.GetFilteredGuildMember(),_OnGoToMyRank);

		// Setup list view
		this.listPrefab = ListPrefab.Create (this.transform, (float position) => {
			_storedPosition = position;
		});
		// All three areas are extended in height by GUILD_MEMBER_LIST_BUFFER_Y.
		this.listPrefab.dragDetectionLayerRect = new Rect (0, 0, 640, 960+Common.GUILD_MEMBER_LIST_BUFFER_Y);
		this.listPrefab.canvasAreaRect = new Rect (0, 100, 640, 700+Common.GUILD_MEMBER_LIST_BUFFER_Y);
		this.listPrefab.scrollAreaRect = new Rect (0, 280, 640, 525+Common.GUILD_MEMBER_LIST_BUFFER_Y);
		this.listPrefab.Setup (
			this.adapter,
			ResourcesManager.PrefabLoader.ID.ScrollMenuOptionGuildMember_Prefab,
			_storedPosition
		);
		// The member-count badge is parented to the title bar at a fixed local offset.
		this._size = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize> (ResourcesManager.PrefabLoader.ID.MenuTitleBarSize_Prefab, this.titleBar.transform, new Vector3(-250,-85,-30));
		// Shows the count against capacity, e.g. 23 members of 30 reads "23 / 30".
		this._size.Setup (Game.runtimeData.user.guild.members.Count+" / "+Game.runtimeData.user.guild.maxMember, "friendslot",false);
		return base.ShouldEnterScene ();
	}
	public override void OnEnterDidFinish ()
	{
		// Recorded only once the enter transition has completed.
		Game.runtimeData.hasEnteredGuildMembersView = true;
		base.OnEnterDidFinish ();
	}
	public override void BackPressed ()
	{
		// Back always leads to the guild main view, regardless of how this view was reached.
		ViewController.SwitchView (ViewIndex.GUILD_MAIN);
		AudioController.sfx.Play (SfxId.BACK_PRESS);
		base.BackPressed ();
	}

	/// <summary>
	/// Builds the option menu for the tapped member; "View" is always first. Each action's
	/// onComplete re-enters this view so the list is rebuilt, and its onBack calls this method
	/// again with the same data to reopen the menu.
	/// </summary>
	public override void OnItemTapped (object data, ScrollMenuOption listOption)
	{
		AudioController.sfx.Play (SfxId.MENUOPTION_CLICK);
		Helper guildMember = data as Helper;
		List<CardOptions_View.Option> options = new List<CardOptions_View.Option>();
		options.Add(new CardOptions_View.Option(Locale.t("MENU_40"), () => {
			CardViewController.PopUp(guildMember.helperCard,CardOptions_View.cardIcon, () => { }, null);
		}));

		// Friend requests are offered only for members who are neither friends nor the user.
		if(guildMember.isFriend == false && guildMember.isSelf == false){
			options.Add(new CardOptions_View.Option(Locale.t("DIALOG_50"), () => {
				_SendFriendRequest (guildMember, () => {
					ViewController.SwitchView (this.viewIdentifier);
				}, () => {
					this.OnItemTapped(data,listOption);
				});
			}, true));
		}

		// Kicking needs the kick permission and is offered only for others who are neither leader
		// nor committee; a founder target gets an explanatory dialog instead of a kick.
		if (Game.runtimeData.user.guildPremession.kickMember && Game.runtimeData.user.uid != guildMember.uid && !guildMember.isGuildLeader && !guildMember.isGuildCommittee)
		{
			options.Add(new CardOptions_View.Option (Locale.t ("LABEL_203"),() => {
				if(guildMember.isGuildFounder){
					DialogBuilder builder = new DialogBuilder ();
					builder.SetTitle (Locale.t ("LABEL_822"), 0, 0);
					builder.AddButton (Locale.t ("LABEL_OK"), null, false, true);
					builder.Show ();
				}else {
					this._kickMember (guildMember, () => {
						ViewController.SwitchView (this.viewIdentifier);
					},() => {
						this.OnItemTapped(data,listOption);
					});
				}
			}, true));
		}
		// With access-level permission, another member gets either promote or demote, chosen by
		// whether they are already on the committee.
		if(Game.runtimeData.user.guildPremession.setAccessLevel && guildMember.uid != Game.runtimeData.user.uid){
			if (!guildMember.isGuildCommittee)
			{
				options.Add(new CardOptions_View.Option (Locale.t ("LABEL_210"),() => {
					this._PromoteToCommittee (guildMember, () => {
						ViewController.SwitchView (this.viewIdentifier);
					}, () => {
						this.OnItemTapped(data,listOption);
					});
				}, true));
			}
			else if (guildMember.isGuildCommittee)
			{
				options.Add(new CardOptions_View.Option (Locale.t ("LABEL_410"),() => {
					this._DemoteFromCommittee (guildMember, () => {
						ViewController.SwitchView (this.viewIdentifier);
					}, () => {
						this.OnItemTapped(data,listOption);
					});
				}, true));
			}
		}
		// Only the leader sees these, for committee members; the member's kickMember flag decides
		// between the revoke and release options.
		if(Game.runtimeData.user.isGuildLeader && guildMember.isGuildCommittee){
			if(guildMember.guildPremession.kickMember){
				options.Add(new CardOptions_View.Option (Locale.t ("MENU_198"),() => {
					this._RevokeRights(guildMember, () => {
						ViewController.SwitchView (this.viewIdentifier);
					}, () => {
						this.OnItemTapped(data,listOption);
					});
				}, true));
			}else{
				options.Add(new CardOptions_View.Option (Locale.t ("MENU_197"),() => {
					this._ReleaseRights(guildMember, () => {
						ViewController.SwitchView (this.viewIdentifier);
					}, () => {
						this.OnItemTapped(data,listOption);
					});
				}, true));
			}
		}
		if (guildMember.haveAchievement)
		{
			options.Add(new CardOptions_View.Option (Locale.t ("MENU_66"),() => {
				View.ViewData viewData = new View.ViewData();
				viewData.setParamObject("user", guildMember);
				ViewController.SwitchView (ViewIndex.ACHIEVEMENT_VIEW, viewData);
			}, true));
		}

		// For the user's own row, offer changing the helper card or rune. Each option is hidden
		// when already in that selection view, and the rune option is also hidden in tutorial
		// mode.
		if(guildMember.isSelf){
			if(ViewController.currentViewIndex != ViewIndex.INVENTORY_HELPERSELECTION){
				options.Add (new CardOptions_View.Option (Locale.t ("LABEL_823"), () => {
					View.ViewData viewData = new View.ViewData();
					// Both options pass the current helper card and rune so the selection view
					// starts from them, and they set this list as the back target.
					viewData.setParamObject(Inventory_HelperSelection_View.OVERRIDEHELDERCARD, guildMember.helperCard);
					viewData.setParamObject(Runes_HelperSelection_View.OVERRIDEHELDERRUNE, guildMember.helperRune);
					viewData.backViewIndex = ViewIndex.GUILD_MEMBER_LIST;
					ViewController.SwitchView(ViewIndex.INVENTORY_HELPERSELECTION,viewData);
				}, true));
			}
			if(!Game.tutorialMode && ViewController.currentViewIndex != ViewIndex.RUNES_HELPERSELECTION){
				options.Add (new CardOptions_View.Option (Locale.t ("LABEL_825"), () => {
					View.ViewData viewData = new View.ViewData();
					viewData.setParamObject(Inventory_HelperSelection_View.OVERRIDEHELDERCARD, guildMember.helperCard);
					viewData.setParamObject(Runes_HelperSelection_View.OVERRIDEHELDERRUNE, guildMember.helperRune);
					viewData.backViewIndex = ViewIndex.GUILD_MEMBER_LIST;
					ViewController.SwitchView(ViewIndex.RUNES_HELPERSELECTION,viewData);
				}, true));
			}
		}

		CardOptions_View.PromptHelperInfo (guildMember, options);
	}

	private void _ResetScrollingPage ()
	{
		this.listPrefab.RefreshScrollArea ();
	}

	/// <summary>
	/// A confirmation dialog whose OK button calls ReleaseRights; success shows a named
	/// confirmation and then onComplete, and failure calls onBack. Cancel only closes the dialog.
	/// </summary>
	private void _ReleaseRights(Helper helper, System.Action onComplete, System.Action onBack){
		
		DialogBuilder dialogBuilder = (new DialogBuilder ())
			.SetMessage (Locale.t ("DIALOG_446",  "@name" , helper.name))
			.AddButton (Locale.t ("LABEL_OK"), () => {
				Game.GuildSystem.ReleaseRights (helper.uid,() => {
					PresetDialog.Basic
						.MessageOK (Locale.t ("DIALOG_448",  "@name" , helper.name), () => {
							onComplete();	
						}).Show (false, null, false, false, null);
				},() => {
					onBack ();
				});
			})
			.AddButton (Locale.t ("LABEL_CANCEL"));
		dialogBuilder.Show ();
	}
	/// <summary>
	/// Same flow as _ReleaseRights, but it calls RevokeRights and uses different messages.
	/// </summary>
	private void _RevokeRights(Helper helper, System.Action onComplete, System.Action onBack){
		
		DialogBuilder dialogBuilder = (new DialogBuilder ())
			.SetMessage (Locale.t ("DIALOG_447",  "@name" , helper.name))
			.AddButton (Locale.t ("LABEL_OK"), () => {
				Game.GuildSystem.RevokeRights (helper.uid,() => {
					PresetDialog.Basic
						.MessageOK (Locale.t ("DIALOG_449",  "@name" , helper.name), () => {
							onComplete();	
						}).Show (false, null, false, false, null);
				},() => {
					onBack ();
				});
			})
			.AddButton (Locale.t ("LABEL_CANCEL"));
		dialogBuilder.Show ();
	}

	/// <summary>
	/// There are three outcomes. Below the level requirement, the member is refused and onBack
	/// runs. Under the committee cap, a double confirmation leads to SetAccessLevel SUB_LEADER, a
	/// chat share and onComplete. Otherwise a cap message runs onBack. For example, with a cap of 3
	/// and 3 committee uids, the third branch is taken.
	/// </summary>
	private void _PromoteToCommittee (Helper helper, System.Action onComplete, System.Action onBack)
	{
		if (helper.level < Core.Config.GuildSetting.CreateRequirement.level) {
			PresetDialog.Basic
				.MessageOK (Locale.t ("LABEL_484", "@level", Core.Config.GuildSetting.CreateRequirement.level), (System.Action)(() => {
					onBack ();	
				})).Show (false, null, false, false, null);	
		}
		else if (Game.runtimeData.user.guild.committeeUids.Count < _maxSubLeader) {
			// A member row is loaded only to preview the member inside the confirmation dialog.
			ScrollMenuOptionGuildMember confirmFriend = ResourcesManager.PrefabLoader.Load<ScrollMenuOptionGuildMember> (ResourcesManager.PrefabLoader.ID.ScrollMenuOptionGuildMember_Prefab);
			confirmFriend.Init (helper, false);
			PresetDialog.Show.Guild_Double_Confirm_Promote_Committee_Punishment (helper, confirmFriend.gameObject, () => {
				// The access-level call runs inside the SwitchView callback; the success message
				// appears only after the chat share finishes.
				ViewController.SwitchView(() => {
					Game.GuildSystem.SetAccessLevel(helper.uid, Guild.AccessLevel.SUB_LEADER, () => {
						SocialSharing share = new SocialSharing(ChatManager.MessageType.A_PRESIDENT_ASSIGN, helper.name);
						share.Share(() => {
							PresetDialog.Basic
								.MessageOK (Locale.t ("LABEL_408", "@name", helper.name), (System.Action)(() => {
								onComplete ();	
							})).Show (false, null, false, false, null);
						});
					});
				});
			},() => {
				onBack ();
			});
		} else {
			PresetDialog.Basic
				.MessageOK (Locale.t ("LABEL_411", "@max", _maxSubLeader), (System.Action)(() => {
					onBack ();})
				).Show (false, null, false, false, null);	
		}
	}

	/// <summary>
	/// Unlike promotion, this has no level or count check; after confirmation it sets MEMBER and
	/// shares a retire message before onComplete.
	/// </summary>
	private void _DemoteFromCommittee (Helper helper, System.Action onComplete, System.Action onBack)
	{
		ScrollMenuOptionGuildMember confirmFriend = ResourcesManager.PrefabLoader.Load<ScrollMenuOptionGuildMember> (ResourcesManager.PrefabLoader.ID.ScrollMenuOptionGuildMember_Prefab);
		confirmFriend.Init (helper, false);
		PresetDialog.Show.Guild_Double_Confirm_Demote_Committee_Punishment (helper, confirmFriend.gameObject, () => {
			ViewController.SwitchView(() => {
				Game.GuildSystem.SetAccessLevel(helper.uid, Guild.AccessLevel.MEMBER, () => {
					SocialSharing share = new SocialSharing(ChatManager.MessageType.A_PRESIDENT_RETIRE, helper.name);
					share.Share(() => {
						PresetDialog.Basic
							.MessageOK (Locale.t ("LABEL_409", "@name", helper.name), (System.Action)(() => {
							onComplete ();	
						})).Show (false, null, false, false, null);
					});
				});
			});
		}, () => {
			onBack ();
		});
	}

	private void _kickMember (Helper helper, System.Action onComplete, System.Action onBack)
	{
		// These values are taken when the kick option is chosen and captured by the confirmation
		// callback.
		System.TimeSpan timespan = Common.UtcNow - helper.lastlogin;
		bool hasShareGuildEventScore = helper.guild.nonRootScore > 0 ? true : false;
		bool hasShareGuildEventOnGoing = Game.runtimeData.sharedGuildMission != null ? true : false;

		PresetDialog.Show.Guild_Double_Confirm_Kick_Without_Punishment(helper.name,() =>  {
			// The penalty is pre-accepted when the member last logged in more than 7 * 24 hours of
			// seconds ago, or when they have no nonRootScore and no shared guild mission is
			// running. For example, a login 8 days ago always takes this branch.
			if (timespan.TotalSeconds > 7 * 24 * Common.SECONDS_PER_HOUR || (!hasShareGuildEventScore && !hasShareGuildEventOnGoing))
			{
				_Confrimed (helper, true);
			}
			else
			{
				_Confrimed (helper);	
			}
		},() => {
			onBack ();
		});
	}

	/// <summary>
	/// Calls KickMember with three callbacks: success reloads the list. A penalty request prompts
	/// with the coin cost and, if accepted, calls this method again with isAcceptPenalty true,
	/// while declining returns to this view. Failure shows an error and reloads the list.
	/// </summary>
	private void _Confrimed (Helper kickTarget, bool isAcceptPenalty = false)
	{
		ViewController.SwitchView (() => {
			Game.GuildSystem.KickMember (kickTarget, isAcceptPenalty, () => {
				PresetDialog.Basic.MessageOK (Locale.t ("LABEL_258"), () => {
					ViewController.SwitchView (ViewIndex.GUILD_MEMBER_LIST);
				}).Show (false, null, false, false, null);
			},
			(int coins) => {
				PresetDialog.Show.Guild_Kick_PenaltyRequired (coins,() => {
					_Confrimed (kickTarget, true);
				},() => {
					ViewController.SwitchView (this.viewIdentifier);
				});	
			},
			() => {
				PresetDialog.Basic.MessageOK (Locale.t ("DIALOG_19"), () => {
					ViewController.SwitchView (ViewIndex.GUILD_MEMBER_LIST);
				}).Show (false, null, false, false, null);
			});
		});
	}

	/// <summary>
	/// On confirmation, checks the user's capacity first and then the target's; either counts as
	/// full when capacity is at or below the friend total. Otherwise it sends the request. Any
	/// error code gives the target-list-full dialog followed by onComplete.
	/// </summary>
	private void _SendFriendRequest (Helper helper, System.Action onComplete, System.Action onBack)
	{
		ScrollMenuOptionRequest confirm = ResourcesManager.PrefabLoader.Load<ScrollMenuOptionRequest> (ResourcesManager.PrefabLoader.ID.ScrollMenuOptionRequest_Prefab);
		confirm.Init (helper, false);
		PresetDialog.Create.Social_Send_Friend_Request (confirm.gameObject, () => {
			if (Game.runtimeData.user.friendsCapacity <= Game.runtimeData.user.totalFriends) {
				PresetDialog.Create.Social_Friends_Full
					(onBack).Show (false, null, false, false, null);
			} else if (helper.friendsCapacity <= helper.totalFriends) {
				PresetDialog.Create.Social_Target_Friends_Full
					(onBack).Show (false, null, false, false, null);
			} else {
				ViewController.SwitchView(() => {
					Game.SendFriendRequest (helper.uid, () => {
						PresetDialog.Create.Social_Send_Friend_Request_Complete
							(onComplete).Show (false, null, false, false, null);
					},
					(int errorCode) => {
						PresetDialog.Create.Social_Friend_Request_Target_List_Full
							(onComplete).Show (false, null, false, false, null);
					}
					);
				});
			}
		}, () => {
			onBack.Invoke();
		}).Show (false, null, false, false, null);
	}

	protected void _RefreshList ()
	{
		// Jumps to the top first, since the stored offset would not match the new order.
		this.listPrefab.ForceTop ();
		this._RenewAdapter ();
		this.listPrefab.Refresh (this.adapter, true);
		// The footer is set up again so it reflects the new sort type and member order.
		footerPanel.Setup (_sortType,Game.GetFilteredGuildMember(),_OnGoToMyRank);
	}

	/// <summary>
	/// Sorts the members, then rebuilds the adapter and position map in the filtered list's order.
	/// Each row is 122 units apart, so the third member maps to 2 * 122 = 244. Dictionary.Add
	/// throws if a uid appears twice.
	/// </summary>
	private void _RenewAdapter ()
	{
		this.titleBar.SetButtonTitle (Common.GetSortingTypeName (_sortType));
		Game.SortGuildMembers(_sortType);

		this.adapter = new ListViewAdapter ();
		this.itemPositionMap = new Dictionary<int, float> ();

		int index = 0;
		foreach (Helper member in Game.GetFilteredGuildMember()) {
			this.itemPositionMap.Add (member.uid, index * 122);
			this.adapter.Add (member);
			index++;
		}
	}

	public override float OnEnter ()
	{
		// Only the footer parent's y changes, to the safe-area bottom; x and z are kept.
		footerPanel.gameObject.transform.parent.position = new Vector3(footerPanel.gameObject.transform.parent.position.x,Common.SCREEN_SAFE_AREA_BOTTOM,footerPanel.gameObject.transform.parent.position.z);	
		footerPanel.OnEnter();
		return base.OnEnter ();
	}
	public override float OnExit ()
	{
		footerPanel.OnExit (null);
		return base.OnExit ();
	}
	/// <summary>
	/// Moves the title-bar badges under this view's transform so they no longer sit under the title
	/// bar.
	/// </summary>
	public override void OnExitDidFinish ()
	{
		if (this._size != null) {
			this._size.transform.parent = this.transform;
		}
		if (this._memberRedRewardCount != null) {
			this._memberRedRewardCount.transform.parent = this.transform;
		}
		base.OnExitDidFinish ();
	}

	private MenuTitleBarSize _size;
	private MenuTitleBarSize2Col _memberRedRewardCount;

	/// <summary>
	/// Gets the sort type, filtered members and the go-to-my-rank callback on entry and on every
	/// refresh; it is told when the view enters and exits.
	/// </summary>
	public Guild_RankingList_FooterPanel footerPanel;

	/// <summary>
	/// right button
	/// </summary>
	public override void RightPressed ()
	{
		Debug.Log ("right button pressed");
		Game.NetworkWaiting (null);
		ViewController.SwitchView (() => {
			//	send redReward
			Game.ClaimGuildRedReward(coinGain => {
				CutsceneAnimationController.Create.GoldGain (coinGain,() => {
				},false);
				ViewController.SwitchView (ViewIndex.GUILD_MEMBER_LIST);
			},() => {
				DialogBuilder dialogBuilder = new DialogBuilder ();
				dialogBuilder.SetMessage (Locale.t ("LABEL_354"));
				dialogBuilder.AddButton (Locale.t ("LABEL_OK"), () => {
					ViewController.SwitchView (ViewIndex.GUILD_MEMBER_LIST);
				});
				dialogBuilder.Show ();
			});
		});
	}

	/// <summary>
	/// Order matters: the first entry is the getter's fallback. GUILD_EVENT_POINT can be hidden
	/// from the menu by config, but a stored value of it is still honoured.
	/// </summary>
	private List<SortType> _availableSortType = new List<SortType> { SortType.LAST_ONLINE, SortType.DONATE_COIN, SortType.GUILD_EVENT_POINT, SortType.GUILD_WAR_COMPLETED, SortType.ATTRIBUTE};

	/// <summary>
	/// left button
	/// </summary>
	public override void LeftPressed ()
	{
		Debug.Log ("left button pressed");
		//	go to send red reward page if player is leader
		if (Game.runtimeData.user.guild.leaderUid == Game.runtimeData.user.uid) {
			ViewController.SwitchView (ViewIndex.GUILD_MEMBER_REDREWARD_LIST);
		}
		base.LeftPressed ();
	}

	private List<SortingOptions.Option> _CreateSortingOptions ()
	{
		List<SortingOptions.Option> options = new List<SortingOptions.Option> (); 
		foreach (SortType type in _availableSortType) {
			// Each option's closure captures its own copy of the sort type.
			SortType tempSortType = type;
			// The event-point sort is left out of the menu unless config enables it.
			if(type == SortType.GUILD_EVENT_POINT && !Core.Config.GuildSetting.showEventPointSorting)
				continue;
			options.Add (new SortingOptions.Option (Common.GetSortingTypeName (tempSortType), () => {
				this._sortType = tempSortType;
				this._RefreshList ();
			}, 0));
		}
		return options;
	}

	/// <summary>
	/// Maps each member uid to its row's scroll offset; replaced whenever the adapter is rebuilt.
	/// </summary>
	public Dictionary<int,float> itemPositionMap = new Dictionary<int, float> ();
	/// <summary>
	/// Starts at DateTime's default value, so the first go-to-my-rank tap is never blocked.
	/// </summary>
	private System.DateTime nextResponseTime = new System.DateTime ();
	private ListViewAdapter adapter = new ListViewAdapter ();
}
