/*
 * Shows the player's mail conversations, with game-master threads first and then the newest ones.
 * If no list is passed in, ShouldEnterScene fetches one and re-enters the view with it. An empty
 * list offers a dialog to go to the contact list or back to the social menu. Tapping a
 * conversation loads its mails and opens the chat UI, and the chat's callback writes the updated
 * conversation back into the list. A badge counts new recommendation messages since the last one
 * the player opened, stored in PlayerPrefs under READ_RECOMMENDEDMAIL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Social_MailBoxList_View : ListView
{
	public TextContent numOfRecommend_TC;

	public Button recommend_Btn;

	public GameObject recommend_GO;

	public const string KEY_CONVERSATION_LIST = "KEY_CONVERSATION_LIST";

	private static float _storedPosition = 0f;

	private View.ViewData _viewData = new View.ViewData();

	private ListViewAdapter adapter = new ListViewAdapter();

	/// <summary>
	/// Recommendation count the player had already seen, loaded from PlayerPrefs in Setup.
	/// </summary>
	private int readRecommendations;

	public List<Conversation> _conversations;

	public override void Setup(View.ViewData data = null)
	{
		this.readRecommendations = PlayerPrefs.GetInt("READ_RECOMMENDEDMAIL", 0);
		base.Setup(data);
		this._viewData = data;
		if (data != null)
		{
			this._conversations = this._viewData.paramObject<List<Conversation>>("KEY_CONVERSATION_LIST");
		}
		this._titleName = Locale.t("LABEL_499");
		this._rightBtnName = Locale.t("MENU_181");
		this._RecommendUpdate();
	}

	public override bool ShouldEnterScene()
	{
		if (this._conversations == null)
		{
			// No list yet: fetch it and refuse entry; _ReloadView re-enters this view with the
			// list under KEY_CONVERSATION_LIST.
			Game.MailSystem.GetConversations(delegate(List<Conversation> conversations)
			{
				this._ReloadView(conversations);
			});
			return false;
		}
		if (this._conversations.Count <= 0)
		{
			new DialogBuilder().SetMessage(Locale.t("LABEL_522"), 0f, 0f).AddButton(Locale.t("MENU_181"), delegate
			{
				View.ViewData viewData = new View.ViewData();
				// The contact list gets this view as its back target.
				viewData.backViewIndex = this.viewIdentifier;
				ViewController.SwitchView(ViewIndex.SOCIAL_CONTACTLIST, viewData);
			}, false, true, 500f, false, 0, false, false, string.Empty).AddButton(Locale.t("LABEL_BACK"), delegate
			{
				ViewController.SwitchView(ViewIndex.SOCIAL_MENU, null, null);
			}, false, true, 500f, false, 0, false, false, string.Empty).Show(false, null, false, false, null);
			return false;
		}
		this._RenewAdapter();
		this.listPrefab = ListPrefab.Create(base.transform, delegate(float position)
		{
			Social_MailBoxList_View._storedPosition = position;
		});
		this.listPrefab.Setup(this.adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionConversation_Prefab, Social_MailBoxList_View._storedPosition, false, ScrollAlign.LEFT, 35f, false);
		return base.ShouldEnterScene();
	}

	public override void OnItemTapped(object data, ScrollMenuOption listOption)
	{
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		Conversation conversation = data as Conversation;
		Game.MailSystem.GetMails(conversation, delegate(Conversation _conversation)
		{
			FriendChatUIController.GetInstance(_conversation, delegate(Conversation thisConversation)
			{
				for (int i = 0; i < this._conversations.Count; i++)
				{
					// Replaces every entry for the same target user with the chat's updated
					// conversation; null entries are skipped.
					if (this._conversations[i] != null && this._conversations[i].targetUser.uid == thisConversation.targetUser.uid)
					{
						this._conversations[i] = thisConversation;
					}
				}
				this._RefreshList();
			});
		});
	}

	private void _RenewAdapter()
	{
		this.adapter = new ListViewAdapter();
		// The second orderby becomes the primary key; because LINQ's ordering is stable, GM
		// conversations come first, each group keeping newest-first order.
		List<Conversation> list = (from conversation in this._conversations
		orderby conversation.lastMessageTime.Ticks descending
		orderby conversation.targetUser.isGM descending
		select conversation).ToList<Conversation>();
		list.ForEach(delegate(Conversation conversation)
		{
			this.adapter.Add(conversation, string.Empty, -1);
		});
	}

	public override void RightPressed()
	{
		View.ViewData viewData = new View.ViewData();
		viewData.backViewIndex = this.viewIdentifier;
		ViewController.SwitchView(ViewIndex.SOCIAL_CONTACTLIST, viewData);
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.SOCIAL_MENU, null, null);
		base.BackPressed();
	}

	public void _ReloadView(List<Conversation> conversations)
	{
		View.ViewData viewData = new View.ViewData();
		viewData.setParamObject("KEY_CONVERSATION_LIST", conversations);
		ViewController.SwitchView(this.viewIdentifier, viewData);
	}

	protected void _RefreshList()
	{
		this.listPrefab.ForceTop();
		this._RenewAdapter();
		this.listPrefab.Refresh(this.adapter, true);
	}

	private void _RecommendUpdate()
	{
		// New count = server count minus already-read count; e.g. 12 - 2 = 10 shows "9+", while 5
		// - 2 shows "3".
		if (Game.runtimeData.checkupNewMessageCount - this.readRecommendations > 0)
		{
			string newMessageCount = (Game.runtimeData.checkupNewMessageCount - this.readRecommendations <= 9) ? (Game.runtimeData.checkupNewMessageCount - this.readRecommendations).ToString() : "9+";
			this.numOfRecommend_TC.Text = newMessageCount;
			this.recommend_GO.SetActive(true);
			this.recommend_Btn.onTap = delegate
			{
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				new DialogBuilder().SetMessage(Locale.t("LABEL_1537", new object[]
				{
					"@num",
					Game.runtimeData.checkupNewMessageCount - this.readRecommendations
				}), 0f, 0f).AddButton(Locale.t("MENU_248"), delegate
				{
					this.numOfRecommend_TC.Text = (Game.runtimeData.checkupNewMessageCount - this.readRecommendations).ToString();
					Application.OpenURL(Game.runtimeData.checkUpUrl);
					// Saving the current server count makes the difference zero on the next Setup,
					// so the badge stays hidden until more messages arrive.
					PlayerPrefs.SetInt("READ_RECOMMENDEDMAIL", Game.runtimeData.checkupNewMessageCount);
					this.recommend_GO.SetActive(false);
				}, false, true, 500f, false, 0, false, false, string.Empty).AddButton(Locale.t("LABEL_CANCEL"), null, false, true, 500f, false, 0, false, false, string.Empty).Show(false, null, false, false, null);
			};
		}
		else
		{
			this.recommend_GO.SetActive(false);
		}
	}
}
