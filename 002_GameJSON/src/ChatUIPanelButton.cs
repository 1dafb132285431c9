using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The guild chat's button bar: back (closes the chat, or goes back from the setting/member
/// panels), setting, members, and the message filter with its pop-up list. The chosen filter
/// (chatFilterType) is shared, and the chat list is rebuilt when it changes.
/// </summary>
public class ChatUIPanelButton : MonoBehaviour
{
	public enum ChatFilterType
	{
		NONE,
		ALL,
		CHAT,
		GAME_SHARE,
		GUILD_SHARE,
	}

	/// <summary>
	/// What the back button does: leave the chat, or go back one panel.
	/// </summary>
	public enum CloseButtonType
	{
		QUIT,
		BACK,
	}

	public const float FADE_TIME = 0.2f;

	public static ChatFilterType chatFilterType = ChatFilterType.ALL;

	public Button backButton;
	public Button settingButton;
	public Button membersButton;
	public Button filterButton;
	public tk2dSprite backButton_Sprite;
	public Transform filterButtonsContainer_T;
	public float filterButtonGap = 60f;

	private readonly List<ChatFilterButton> _filterButtons = new List<ChatFilterButton>();
	private bool _filterButtonsShown;

	private IEnumerable<Button> _buttons
	{
		get
		{
			if (backButton != null) yield return backButton;
			if (settingButton != null) yield return settingButton;
			if (membersButton != null) yield return membersButton;
			if (filterButton != null) yield return filterButton;
		}
	}

	public void EnableButtons()
	{
		foreach (Button button in _buttons)
		{
			button.enable = true;
		}
	}

	/// <summary>
	/// All but the back button (it leaves the panel in view).
	/// </summary>
	public void DisableButtons()
	{
		foreach (Button button in _buttons)
		{
			if (button != backButton)
			{
				button.enable = false;
			}
		}
		HideFilterButtons();
	}

	public void SetBackButton(Action onTap, CloseButtonType type)
	{
		if (backButton != null)
		{
			backButton.onTap = onTap;
		}
		if (backButton_Sprite != null)
		{
			backButton_Sprite.SetSprite(type == CloseButtonType.QUIT ? "chat_quit" : "chat_back");
		}
	}

	public void SetSettingButton(Action onTap)
	{
		if (settingButton != null)
		{
			settingButton.onTap = onTap;
		}
	}

	public void SetMembersButton(Action onTap)
	{
		if (membersButton != null)
		{
			membersButton.onTap = onTap;
		}
	}

	public void SetFilterButton(Action onTap)
	{
		if (filterButton != null)
		{
			filterButton.onTap = onTap;
		}
	}

	/// <summary>
	/// Builds the filter list: one button per filter, each choosing its filter.
	/// </summary>
	public void SetFilter()
	{
		foreach (ChatFilterButton button in _filterButtons)
		{
			if (button != null)
			{
				Destroy(button.gameObject);
			}
		}
		_filterButtons.Clear();
		ChatFilterType[] types = { ChatFilterType.ALL, ChatFilterType.CHAT, ChatFilterType.GAME_SHARE, ChatFilterType.GUILD_SHARE };
		for (int i = 0; i < types.Length; i++)
		{
			ChatFilterType type = types[i];
			ChatFilterButton button = ResourcesManager.PrefabLoader.Load<ChatFilterButton>(ResourcesManager.PrefabLoader.ID.ChatFilterButton_Prefab);
			if (filterButtonsContainer_T != null)
			{
				button.transform.parent = filterButtonsContainer_T;
			}
			button.transform.localPosition = new Vector3(0f, -i * filterButtonGap, 0f);
			button.Init(type, delegate { SelectFilter(type); });
			button.gameObject.SetActive(false);
			_filterButtons.Add(button);
		}
		_filterButtonsShown = false;
	}

	/// <summary>
	/// Shows the filter list, or hides it when it is shown.
	/// </summary>
	public void ShowFilterButtons()
	{
		_filterButtonsShown = !_filterButtonsShown;
		foreach (ChatFilterButton button in _filterButtons)
		{
			button.SetTitle();
			button.gameObject.SetActive(_filterButtonsShown);
		}
	}

	public void HideFilterButtons()
	{
		_filterButtonsShown = false;
		foreach (ChatFilterButton button in _filterButtons)
		{
			button.gameObject.SetActive(false);
		}
	}

	public void SelectFilter(ChatFilterType type)
	{
		chatFilterType = type;
		HideFilterButtons();
		if (ChatUIController.instance != null)
		{
			ChatUIController.instance.ByFilterRefreshList();
		}
	}

	public void FadeOutButtons()
	{
		foreach (Button button in _buttons)
		{
			_Fade(button.gameObject, 1f, 0f);
		}
		HideFilterButtons();
	}

	public void FadeInButtons()
	{
		foreach (Button button in _buttons)
		{
			_Fade(button.gameObject, 0f, 1f);
		}
	}

	public void FadeInBackButton()
	{
		if (backButton != null)
		{
			_Fade(backButton.gameObject, 0f, 1f);
		}
	}

	private static void _Fade(GameObject target, float from, float to)
	{
		target.SetActive(true);
		iTween.ValueTo(target, iTween.Hash("from", from, "to", to, "time", FADE_TIME,
			"onupdate", (Action<object>)(value =>
			{
				foreach (tk2dBaseSprite sprite in target.GetComponentsInChildren<tk2dBaseSprite>())
				{
					Color color = sprite.color;
					sprite.color = new Color(color.r, color.g, color.b, (float)value);
				}
			}),
			"oncomplete", (Action<object>)(value => target.SetActive(to > 0f))));
	}
}
