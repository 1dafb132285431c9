/*
 * Shows the player's friends as a sortable list and opens a popup of per-friend actions when a row
 * is tapped. The list arrives in ViewData under KEY_FRIENDS_LIST. When it is missing,
 * ShouldEnterScene fetches it and _ReloadView re-enters this same view with the list attached.
 * Most actions that change friendships also end in _ReloadView, with fresh or current data.
 * _RenewAdapter sorts and filters the friends into row contents, and _RefreshList pushes them to
 * the list prefab. The title bar shows a single friend count, or a split count for
 * Facebook-registered users who have Facebook friends not yet added in game.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class Social_FriendList_View : ListView
{
	/// <summary>
	/// Key under which the friend list travels in ViewData, both into Setup and out of _ReloadView.
	/// </summary>
	public const string KEY_FRIENDS_LIST = "KEY_FRIENDS_LIST";

	/// <summary>
	/// Static scroll offset, written by the list prefab and passed back in on each rebuild.
	/// </summary>
	private static float _storedPosition = 0;

	/// <summary>
	/// The first entry, ATTRIBUTE, is the fallback used by _sortType, so the order matters.
	/// </summary>
	private List<SortType> _availableSortType = new List<SortType>
	{
		SortType.ATTRIBUTE,
		SortType.HP,
		SortType.ATTACK,
		SortType.RECOVER,
		SortType.LAST_ONLINE
	};

	private MenuTitleBarSize _size;

	protected MenuTitleBarSize2Col _titleSize2;

	private GameObject fbfd_go;

	public List<Helper> _friends;

	/// <summary>
	/// Replaced by the incoming data in Setup; _ReloadView creates a new one if it is null before
	/// storing the list.
	/// </summary>
	private View.ViewData _viewData = new View.ViewData();

	private SortType _sortType
	{
		get
		{
			// The choice is kept as an int in runtime data so it persists across view instances;
			// any stored value missing from _availableSortType reads as ATTRIBUTE.
			SortType sortType = (SortType)Game.runtimeData.currentSortingType.friends;
			return (!this._availableSortType.Contains(sortType)) ? this._availableSortType[0] : sortType;
		}
		set
		{
			Game.runtimeData.currentSortingType.friends = (int)value;
		}
	}

	public override void Setup(View.ViewData data = null)
	{
		base.Setup(data);
		this._titleName = Locale.t("MENU_37");
		this._viewData = data;
		// ShouldEnterScene treats a null list as not yet loaded and fetches it.
		this._friends = this._viewData.paramObject<List<Helper>>("KEY_FRIENDS_LIST");
	}

	public override void SetupTitleBar()
	{
		base.SetupTitleBar();
		SortingOptions.Setup(this._CreateSortingOptions());
		this.titleBar.EnableButton(Common.GetSortingTypeName(this._sortType), MenuTitleBar.ButtonType.LIST, delegate
		{
			SortingOptions.Prompt(true, delegate
			{
				// After an option is chosen, the adapter is rebuilt so the title and rows use the
				// new sort, then the list is refreshed.
				this._RenewAdapter();
				this._RefreshList();
			}, delegate
			{
			}, FilterObject.Type.CARD);
		}, 0);
	}

	public override bool ShouldEnterScene()
	{
		// Entry is refused while the fetch runs. Success re-enters through _ReloadView; failure
		// returns to backViewIndex, where 0 means SOCIAL_FRIENDMENU.
		if (this._friends == null)
		{
			Game.GetFriends(delegate(List<Helper> friends)
			{
				this._ReloadView(friends);
			}, delegate
			{
				Flow.NoListReturn(delegate
				{
					ViewController.SwitchView((this._viewData.backViewIndex == 0) ? ViewIndex.SOCIAL_FRIENDMENU : this._viewData.backViewIndex, null, null);
				});
			});
			return false;
		}
		// An empty list shows a message whose back button uses the same backViewIndex fallback.
		if (this._friends.Count <= 0)
		{
			DialogBuilder dialogBuilder = new DialogBuilder();
			dialogBuilder.SetMessage(Locale.t("DIALOG_39"), 0f, 0f);
			dialogBuilder.AddButton(Locale.t("LABEL_BACK"), delegate
			{
				ViewController.SwitchView((this._viewData.backViewIndex == 0) ? ViewIndex.SOCIAL_FRIENDMENU : this._viewData.backViewIndex, null, null);
			}, false, true, 500f, false, 0, false, false, string.Empty);
			dialogBuilder.Show(false, null, false, false, null);
			return false;
		}
		this._RenewAdapter();
		this.listPrefab = ListPrefab.Create(base.transform, delegate(float position)
		{
			Social_FriendList_View._storedPosition = position;
		});
		this.listPrefab.dragDetectionLayerRect = new Rect(Common.LIST_PREFAB_DRAG_X, Common.LIST_PREFAB_DRAG_Y, Common.LIST_PREFAB_DRAG_WIDTH, Common.LIST_PREFAB_DRAG_HEIGHT);
		// The scroll area sits 15 units lower on y than the shared default; the other rects use
		// the common constants unchanged.
		this.listPrefab.scrollAreaRect = new Rect(Common.LIST_PREFAB_SCROLL_X, Common.LIST_PREFAB_SCROLL_Y + 15f, Common.LIST_PREFAB_SCROLL_WIDTH, Common.LIST_PREFAB_SCROLL_HEIGHT);
		this.listPrefab.canvasAreaRect = new Rect(Common.LIST_PREFAB_CANVAS_X, Common.LIST_PREFAB_CANVAS_Y, Common.LIST_PREFAB_CANVAS_WIDTH, Common.LIST_PREFAB_CANVAS_HEIGHT);
		this.listPrefab.Setup(this.adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionFriend_Prefab, Social_FriendList_View._storedPosition, false, ScrollAlign.LEFT, 35f, true);
		// Counts entries flagged as Facebook friends that are not yet in-game friends.
		IEnumerable<Helper> fbFriends = 
			from fd in this._friends
			where fd.isFbFd > 0 && !fd.isFriend
			select fd;
		int fbFriendCount = fbFriends.Count<Helper>();
        if (fbFriendCount > 0 && Game.runtimeData.registrationType == "facebook")
        {
            // Both header objects are loaded only once and reused on later entries.
            if (this._titleSize2 == null)
			{
				this._titleSize2 = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize2Col>(ResourcesManager.PrefabLoader.ID.MenuTitleBarSize2Col_Prefab, this.titleBar.transform, new Vector3(-440f, -83f, -29f));
			}
			if (this.fbfd_go == null)
			{
				this.fbfd_go = (UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/" + ResourcesManager.PrefabLoader.ID.SoulIcon_Prefab.ToString())) as GameObject);
			}

            // With 40 entries, 5 of them Facebook-only, and a capacity of 50, the header shows "5"
            // and "35 / 50".
            this._titleSize2.Setup(fbFriendCount.ToString(), (this._friends.Count - fbFriendCount).ToString() + " / " + Game.runtimeData.user.friendsCapacity, "FB_friend_num", "friendslot", false, false);
		}
		else
		{
			this._size = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize>(ResourcesManager.PrefabLoader.ID.MenuTitleBarSize_Prefab, this.titleBar.transform, new Vector3(-250f, -85f, -30f));
			// Here every entry counts: 40 entries and a capacity of 50 give "40 / 50".
			this._size.Setup(this._friends.Count.ToString() + " / " + Game.runtimeData.user.friendsCapacity, "friendslot", false);
		}
		return base.ShouldEnterScene();
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		ViewController.SwitchView((this._viewData.backViewIndex == 0) ? ViewIndex.SOCIAL_FRIENDMENU : this._viewData.backViewIndex, null, null);
		base.BackPressed();
	}

	/// <summary>
	/// Stores the list and switches to this view's own identifier, so Setup reads it back. Every
	/// refresh after a server change goes through here.
	/// </summary>
	public void _ReloadView(List<Helper> friends)
	{
		if (this._viewData == null)
		{
			this._viewData = new View.ViewData();
		}
		this._viewData.setParamObject("KEY_FRIENDS_LIST", friends);
		ViewController.SwitchView(this.viewIdentifier, this._viewData);
	}

	public override void OnItemTapped(object data, ScrollMenuOption listOption)
	{
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		// Rows hold ScrollMenuOptionFriend.Content built in _RenewAdapter, not bare Helper
		// objects.
		Helper helper = (data as ScrollMenuOptionFriend.Content).helper;
		List<CardOptions_View.Option> list = new List<CardOptions_View.Option>();
		list.Add(new CardOptions_View.Option(Locale.t("MENU_40"), delegate
		{
			CardViewController.PopUp(helper.helperCard, CardOptions_View.cardIcon, delegate
			{
			}, null);
		}, false, null));
		// Chat and add-buddy are offered to in-game friends and to anyone not flagged as a
		// Facebook friend; Facebook-only entries get neither.
		if (helper.isFbFd <= 0 || helper.isFriend)
		{
			list.Add(new CardOptions_View.Option(Locale.t("LABEL_499"), delegate
			{
				this._Chat(helper);
			}, true, null));
		}
		if (helper.isRealBuddy)
		{
			list.Add(new CardOptions_View.Option(Locale.t("MENU_180"), delegate
			{
				this._RemoveFromRealBuddy(helper);
			}, true, null));
		}
		else if (helper.isFbFd <= 0 || helper.isFriend)
		{
			list.Add(new CardOptions_View.Option(Locale.t("MENU_179"), delegate
			{
				this._AddAsRealBuddy(helper);
			}, true, null));
		}
		// Joining is offered only when the player has no guild or is in the world guild, and the
		// friend belongs to a guild. Cancelling reopens this popup with the same data.
		if (!Game.runtimeData.user.isGuildMember || Game.runtimeData.user.guild.isWorldGuild)
		{
			if (helper.isGuildMember)
			{
				list.Add(new CardOptions_View.Option(Locale.t("LABEL_229"), delegate
				{
					this._JoinGuild(helper.guild, delegate
					{
						this.OnItemTapped(data, listOption);
					});
				}, true, null));
			}
		}
		// Removal is offered only to entries that are not real buddies; both branches attach the
		// same action.
		if (!helper.isRealBuddy)
		{
			if (helper.isFriend)
			{
				list.Add(new CardOptions_View.Option(Locale.t("MENU_50"), delegate
				{
					this._RemoveFriend(helper);
				}, true, null));
			}
			else if (helper.isFbFd > 0)
			{
				list.Add(new CardOptions_View.Option(Locale.t("MENU_50"), delegate
				{
					this._RemoveFriend(helper);
				}, true, null));
			}
		}
		if (helper.haveAchievement)
		{
			list.Add(new CardOptions_View.Option(Locale.t("MENU_66"), delegate
			{
				View.ViewData viewData = new View.ViewData();
				viewData.setParamObject("user", helper);
				ViewController.SwitchView(ViewIndex.ACHIEVEMENT_VIEW, viewData);
			}, true, null));
		}
		CardOptions_View.PromptHelperInfo(helper, list);
	}

	/// <summary>
	/// Shows the guild in a dialog. Confirming checks for a guild punishment before sending a join
	/// request, and both outcomes end by reloading with the current _friends.
	/// </summary>
	private void _JoinGuild(Guild guild, Action onCancel)
	{
		ScrollMenuOptionGuild scrollMenuOptionGuild = ResourcesManager.PrefabLoader.Load<ScrollMenuOptionGuild>(ResourcesManager.PrefabLoader.ID.ScrollMenuOptionGuild_Prefab);
		scrollMenuOptionGuild.Init(guild, false);
		PresetDialog.Show.Guild_Search_Show_Result(guild, scrollMenuOptionGuild.gameObject, delegate
		{
			ViewController.SwitchView(delegate
			{
				if (Game.runtimeData.user.isGuildPunishment)
				{
					PresetDialog.Show.Guild_Punishment(delegate
					{
						this._ReloadView(this._friends);
					});
				}
				else
				{
					Game.GuildSystem.SendRequest(guild.guildId, delegate
					{
						PresetDialog.Show.Guild_Send_Request_Competed(guild.name, delegate
						{
							this._ReloadView(this._friends);
						});
					});
				}
			});
		}, onCancel);
	}

	public void _AddAsRealBuddy(Helper helper)
	{
		// After the server adds the buddy, the friends are fetched again. If that fetch fails, the
		// view reloads with the old list.
		Game.AddRealBuddy(helper.uid, delegate
		{
			Game.GetFriends(delegate(List<Helper> friends)
			{
				this._ReloadView(friends);
				// For a non-world guild the member list is refreshed as well, with empty
				// callbacks.
				if (Game.runtimeData.user.isGuildMember && !Game.runtimeData.user.guild.isWorldGuild)
				{
					Game.GuildSystem.GetMemberList(delegate
					{
					}, delegate
					{
					});
				}
			}, delegate
			{
				this._ReloadView(this._friends);
			});
		});
	}

	public void _RemoveFromRealBuddy(Helper helper)
	{
		// Mirrors _AddAsRealBuddy: refetch, reload, refresh the guild list, and fall back to the
		// old list if the fetch fails.
		Game.RemoveRealBuddy(helper.uid, delegate
		{
			Game.GetFriends(delegate(List<Helper> friends)
			{
				this._ReloadView(friends);
				if (Game.runtimeData.user.isGuildMember && !Game.runtimeData.user.guild.isWorldGuild)
				{
					Game.GuildSystem.GetMemberList(delegate
					{
					}, delegate
					{
					});
				}
			}, delegate
			{
				this._ReloadView(this._friends);
			});
		});
	}

	public void _Chat(Helper helper)
	{
		// Loads the mails of the friend's conversation first, then opens the chat UI with the
		// result.
		Game.MailSystem.GetMails(helper.conversation, delegate(Conversation conversation)
		{
			FriendChatUIController.GetInstance(conversation, delegate(Conversation _conversation)
			{
			});
		});
	}

	private void _RemoveFriend(Helper helper)
	{
		// Confirm dialog with a preview row of the friend built with ATTRIBUTE sort. On confirm,
		// the server returns the updated list, which goes straight to _ReloadView; the cancel
		// button has no callback.
		DialogBuilder dialogBuilder = new DialogBuilder();
		dialogBuilder.SetTitle(Locale.t("DIALOG_11"), 0f, 0f);
		ScrollMenuOptionFriend scrollMenuOptionFriend = ResourcesManager.PrefabLoader.Load<ScrollMenuOptionFriend>(ResourcesManager.PrefabLoader.ID.ScrollMenuOptionFriend_Prefab);
		scrollMenuOptionFriend.Init(new ScrollMenuOptionFriend.Content(helper, SortType.ATTRIBUTE), false);
		dialogBuilder.AddSubView(scrollMenuOptionFriend.gameObject);
		dialogBuilder.AddButton(Locale.t("DIALOG_35"), delegate
		{
			ViewController.SwitchView(delegate
			{
				Game.RemoveFriend(helper.uid, delegate(List<Helper> friends)
				{
					this._ReloadView(friends);
				});
			});
		}, false, true, 500f, false, 0, false, false, string.Empty);
		dialogBuilder.AddButton(Locale.t("LABEL_CANCEL"), null, false, true, 500f, false, 0, false, false, string.Empty);
		dialogBuilder.Show(false, null, false, false, null);
	}

	protected void _RefreshList()
	{
		// Jumps to the top first, so a re-sorted list starts from its first row.
		this.listPrefab.ForceTop();
		this._RenewAdapter();
		this.listPrefab.Refresh(this.adapter, true);
	}

	private void _RenewAdapter()
	{
		this.titleBar.SetButtonTitle(Common.GetSortingTypeName(this._sortType));
		// The friends are sorted first, then passed through Game.GetFilteredFriend; the title
		// button is updated to name the sort in use.
		List<Helper> sortedFriends = Game.SortFriends(this._friends, this._sortType);
		this.adapter = new ListViewAdapter();
		foreach (Helper current in Game.GetFilteredFriend(sortedFriends))
		{
			this.adapter.Add(new ScrollMenuOptionFriend.Content(current, this._sortType), string.Empty, -1);
		}
	}

	private ListViewAdapter adapter = new ListViewAdapter();
    
    public override void OnExitDidFinish()
	{
        // Moves the count widgets, which were loaded under the title bar, under this view's
        // transform before the base exit handling.
        if (this._size != null)
        {
            _size.transform.parent = this.transform;
        }

        if (this._titleSize2 != null)
        {
            _titleSize2.transform.parent = this.transform;
        }

        base.OnExitDidFinish();
	}

	private List<SortingOptions.Option> _CreateSortingOptions()
	{
		List<SortingOptions.Option> list = new List<SortingOptions.Option>();
		foreach (SortType current in this._availableSortType)
		{
			// Copied so each delegate captures its own sort type rather than the shared loop
			// variable.
			SortType tempSortType = current;
			list.Add(new SortingOptions.Option(Common.GetSortingTypeName(tempSortType), delegate
			{
				// Stores the choice through the property, which persists it to runtime data, then
				// refreshes the list.
				this._sortType = tempSortType;
				this._RefreshList();
			}, 0f));
		}
		return list;
	}
}
