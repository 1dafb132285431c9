/*
 * Fills one scroll-list row for a blacklist record: the user's name, when the entry was created
 * (converted to local time), the user's helper card as an icon, and a label button. The card icon
 * comes from a shared cache and goes back to it when the row is destroyed.
 */
using UnityEngine;

public class ScrollMenuOptionRankingBlackList : ScrollMenuOption {

	public TextContent name_TC;
	public TextContent blackListTime_TC;
	private GridViewDataCardIcon __cardIcon;

	/// <summary>
	/// On first access, this takes an icon from the shared cache, clears its tap handlers, disables
	/// hover and sets passThrough. It attaches the icon to the panel only when a panel exists.
	/// </summary>
	private GridViewDataCardIcon _cardIcon{
		get {
			if (__cardIcon == null) {
				__cardIcon = ResourcesManager.CachedCardIconManager.GetIcon();
				__cardIcon.CleanTap();
				__cardIcon.passThrough = true;
				__cardIcon.enableHover = false;
				if(_panel != null)
					_panel.SetIcon(__cardIcon.gameObject);
			}	
			return __cardIcon;
		}

	}

	public Transform buttonContainer;
	private SingleButton _button;
	/// <summary>
	/// On first access, this loads the button prefab under buttonContainer, then reuses it.
	/// </summary>
	private SingleButton button{
		get {
			if (_button == null) {
				_button = ResourcesManager.PrefabLoader.Load<SingleButton> (ResourcesManager.PrefabLoader.ID.SingleButton_Prefab, buttonContainer);			
			}
			return _button;
		}
	}
	private void _SetIcon(Card card) {
		card.showBookmark = false;
		card.showSticky = false;

		DataCardIcon dataCardIcon = new DataCardIcon (card);

		// Runs when the icon is initialised with this data, so its bottom text shows the card
		// level.
		dataCardIcon.SetInitAction((DataCardIcon _data, GridViewDataCardIcon prefab) => {
			prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
		});

		_cardIcon.Init(dataCardIcon);
	}
	protected override void _Init () {
		// Expects a BlacklistRecord; any other data type yields null here and the next line
		// throws.
		BlacklistRecord record = data as BlacklistRecord;
		name_TC.Text = record.user.name;
		blackListTime_TC.Text = Locale.t("LABEL_478", new object[]{"@time", Common.time2DateTimeString(record.created.ToLocalTime())});
		_SetIcon(record.user.helperCard);
		button.SetUp (Locale.t ("LABEL_471"));
		// The collider is disabled, so the button shows its label but takes no taps.
		button.GetComponent<Collider>().enabled = false;
	}

	void OnDestroy() {
		if (_cardIcon != null) {
			ResourcesManager.CachedCardIconManager.ReleaseIcon(_cardIcon);
		}
	}
}
