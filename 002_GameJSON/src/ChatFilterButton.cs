/*
 * A chat filter button that shows its filter type's localized name and runs the tap action the
 * caller gives it. The ▼ mark is added only when its type matches ChatUIPanelButton's static
 * selected filter.
 */
using System;
using UnityEngine;

public class ChatFilterButton : iMonoBehaviour
{
	public TextContent tc_title;
	public Button button;
	public tk2dSprite sprite;
	public int height;
	public ChatUIPanelButton.ChatFilterType filterType = ChatUIPanelButton.ChatFilterType.NONE;

	public void Init(ChatUIPanelButton.ChatFilterType filterType, System.Action onTap)
	{
		this.filterType = filterType;
		SetTitle();
		button.onTap = onTap;
	}

	public void SetTitle()
	{
		string title = string.Empty;

		switch (filterType)
		{
			case ChatUIPanelButton.ChatFilterType.ALL:
				title = Locale.t("LABEL_902");
				break;
			case ChatUIPanelButton.ChatFilterType.CHAT:
				title = Locale.t("LABEL_903");
				break;
			case ChatUIPanelButton.ChatFilterType.GAME_SHARE:
				title = Locale.t("LABEL_904");
				break;
			case ChatUIPanelButton.ChatFilterType.GUILD_SHARE:
				title = Locale.t("LABEL_905");
				break;
		}

		// The mark is worked out only when SetTitle runs, so it must be called again after the
		// selection changes; NONE has no label case and shows an empty title.
		tc_title.Text = title + (filterType == ChatUIPanelButton.chatFilterType ?  " ▼" : string.Empty);
	}
}
