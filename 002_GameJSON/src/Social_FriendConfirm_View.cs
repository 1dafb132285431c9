/*
 * Lists the pending friend requests from Game.runtimeData.friendRequests and lets the player
 * accept or reject them one at a time or all at once. ShouldEnterScene refuses entry and sends the
 * player back to the friend menu when no requests exist. Otherwise it builds the list and records
 * whether exactly one request is shown. Tapping a row opens a confirm dialog. Its accept and
 * reject callbacks run the server call inside ViewController.SwitchView, then rebuild this view,
 * or go to the friend menu once the last request is handled. The title-bar button opens the
 * accept-all and reject-all options registered in SetupTitleBar.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Social_FriendConfirm_View : ListView
{
	/// <summary>
	/// True when the list was built with exactly one request, so handling it leads to the friend
	/// menu instead of reloading an empty list.
	/// </summary>
	private bool _lastRequest;

	/// <summary>
	/// Static so the scroll offset outlives each rebuilt instance: the list prefab writes it while
	/// scrolling and ShouldEnterScene passes it back into Setup.
	/// </summary>
	private static float _storedPosition = 0;

	public Social_FriendConfirm_View()
	{
	}

	public override void Setup(View.ViewData data = null)
	{
		base.Setup(data);
		this._titleName = Locale.t("MENU_38");
	}

	public override void SetupTitleBar()
	{
		base.SetupTitleBar();
		// Registers the two bulk actions so the Prompt call behind the title-bar button can offer
		// them.
		SortingOptions.Setup(this._CreateSortingOptions());
		this.titleBar.EnableButton(Locale.t("MENU_84"), MenuTitleBar.ButtonType.LIST, () => SortingOptions.Prompt(false, null, null, FilterObject.Type.CARD), 0);
	}

	private List<SortingOptions.Option> _CreateSortingOptions()
	{
		return new List<SortingOptions.Option>
		{
			new SortingOptions.Option(Locale.t("MENU_82"), () => _AcceptAll(), 20f),
			new SortingOptions.Option(Locale.t("MENU_83"), () => _RejectAll(), 0f)
		};
	}

	private void _AcceptAll()
	{
		// The player's own capacity is checked before any dialog: with 50 friends and a capacity
		// of 50, accept-all only shows a message and no request is sent.
		if (Game.runtimeData.user.totalFriends >= Game.runtimeData.user.friendsCapacity)
		{
			new DialogBuilder(Locale.t("DIALOG_71")).Show(false, null, false, false, null);
		}
		else
		{
			PresetDialog.Create.Social_Friend_Request_Accept_All(delegate
			{
				ViewController.SwitchView(delegate
				{
					// On success the confirm view is rebuilt from the refreshed requests; on
					// failure Flow.NoListReturn leads back to the friend menu.
					Game.AcceptAllFriendRequest(delegate
					{
						ViewController.SwitchView(ViewIndex.SOCIAL_FRIENDCONFIRM, null, null);
					}, delegate
					{
						Flow.NoListReturn(delegate
						{
							ViewController.SwitchView(ViewIndex.SOCIAL_FRIENDMENU, null, null);
						});
					});
				});
			}).Show(false, null, false, false, null);
		}
	}

	private void _RejectAll()
	{
		PresetDialog.Create.Social_Friend_Request_Reject_All(delegate
		{
			ViewController.SwitchView(delegate
			{
				Game.RemoveAllFriendRequest(delegate
				{
					ViewController.SwitchView(ViewIndex.SOCIAL_FRIENDCONFIRM, null, null);
				});
			});
		}).Show(false, null, false, false, null);
	}

	public override bool ShouldEnterScene()
	{
		// Returning false keeps the scene from being entered; the dialog's callback does the
		// navigation instead.
		if (Game.runtimeData.friendRequests.Count <= 0)
		{
			PresetDialog.Create.Social_No_Friends_Request(delegate
			{
				ViewController.SwitchView(ViewIndex.SOCIAL_FRIENDMENU, null, null);
			}).Show(false, null, false, false, null);
			return false;
		}
		ListViewAdapter listViewAdapter = new ListViewAdapter();
		this._lastRequest = (Game.runtimeData.friendRequests.Count == 1);
		foreach (Helper current in Game.runtimeData.friendRequests)
		{
			Helper data = current;
			listViewAdapter.Add(data, string.Empty, -1);
		}
		this.listPrefab = ListPrefab.Create(this.transform, delegate(float position)
		{
			Social_FriendConfirm_View._storedPosition = position;
		});
		this.listPrefab.Setup(listViewAdapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionRequest_Prefab, Social_FriendConfirm_View._storedPosition, false, ScrollAlign.LEFT, 35f, false);
		return base.ShouldEnterScene();
	}

	public override void OnItemTapped(object data, ScrollMenuOption listOption)
	{
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		// Rows here are built from Helper objects directly, so the tapped data casts straight to
		// Helper.
		Helper _helper = data as Helper;
		// A separate row instance is loaded only to preview the requester inside the dialog.
		ScrollMenuOptionRequest scrollMenuOptionRequest = ResourcesManager.PrefabLoader.Load<ScrollMenuOptionRequest>(ResourcesManager.PrefabLoader.ID.ScrollMenuOptionRequest_Prefab);
		scrollMenuOptionRequest.Init(_helper, false);
		PresetDialog.Create.Social_Check_Friend_Request(scrollMenuOptionRequest.gameObject, delegate
		{
			this._onAcceptRequest(_helper);
		}, delegate
		{
			this._onRejectRequest(_helper);
		}).Show(false, null, false, false, null);
	}

	private void _onAcceptRequest(Helper helper)
	{
		// Two gates come before any server call: the player's own list first, then the requester's
		// list; either one being full stops the accept.
		if (Game.runtimeData.user.totalFriends >= Game.runtimeData.user.friendsCapacity)
		{
			new DialogBuilder(Locale.t("DIALOG_71")).Show(false, null, false, false, null);
		}
		else if (helper.totalFriends >= helper.friendsCapacity)
		{
			PresetDialog.Create.Social_Friend_Request_Target_List_Full(delegate
			{
			}).Show(false, null, false, false, null);
		}
		else
		{
			ViewController.SwitchView(delegate
			{
				Game.AcceptFriendRequest(helper.uid, delegate
				{
					PresetDialog.Create.Social_Friend_Request_Accept(delegate
					{
						// More requests remaining rebuilds this view; after the last one the
						// player goes to the friend menu.
						ViewController.SwitchView((!this._lastRequest) ? this.viewIdentifier : ViewIndex.SOCIAL_FRIENDMENU, null, null);
					}).Show(false, null, false, false, null);
				}, delegate(int errorCode)
				{
					// Every error code gets the same target-list-full dialog, followed by a
					// rebuild of the confirm view.
					PresetDialog.Create.Social_Friend_Request_Target_List_Full(delegate
					{
						ViewController.SwitchView(ViewIndex.SOCIAL_FRIENDCONFIRM, null, null);
					}).Show(false, null, false, false, null);
				});
			});
		}
	}

	private void _onRejectRequest(Helper helper)
	{
		ViewController.SwitchView(delegate
		{
			Game.RemoveFriendRequest(helper.uid, delegate
			{
				PresetDialog.Create.Social_Friend_Request_Reject(delegate
				{
					ViewController.SwitchView((!this._lastRequest) ? this.viewIdentifier : ViewIndex.SOCIAL_FRIENDMENU, null, null);
				}).Show(false, null, false, false, null);
			});
		});
	}

	public override void BackPressed()
	{
		// Plays the back sound and switches to the friend menu before the base handling runs.
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.SOCIAL_FRIENDMENU, null, null);
		base.BackPressed();
	}
}
