/*
 * Shows one team as five slots, a leader and four members, each with a card icon and a cost label.
 * Each icon is taken from CachedCardIconManager the first time its getter runs. Setting a card
 * property redraws that slot. Setup first writes the team counter. An unlocked team, or any team
 * when the check is skipped, gets its five slots filled through _SetupItem, which wires the tap
 * callback and collider. A locked team gets a hidden slot container, a dimmed background and a
 * pulsing unlock message. OnDestroy hands every icon back to the manager.
 */
using UnityEngine;
using System;

public class TeamViewTeamPanel : iMonoBehaviour {
	public GameObject mainContainer;
	public tk2dSprite mainBackgroundSprite;
	public TextContent blockMessage_TC;
	public TextContent leaderCost_TC;
	public TextContent member01Cost_TC;
	public TextContent member02Cost_TC;
	public TextContent member03Cost_TC;
	public TextContent member04Cost_TC;
	public Transform leaderIconContainer_T;
	public Transform member01IconContainer_T;
	public Transform member02IconContainer_T;
	public Transform member03IconContainer_T;
	public Transform member04IconContainer_T;
	public TextContent teamCountTextContent;

	private Card _cardLeader;
	private Card _cardMember01;
	private Card _cardMember02;
	private Card _cardMember03;
	private Card _cardMember04;
	private GridViewDataCardIcon _cardIconLeader;
	private GridViewDataCardIcon _cardIconMember01;
	private GridViewDataCardIcon _cardIconMember02;
	private GridViewDataCardIcon _cardIconMember03;
	private GridViewDataCardIcon _cardIconMember04;

	public Card cardLeader {
		set {
			_cardLeader = value;
			if (value == null) {
				cardIconLeader.Init(new DataCardIcon(DataCardIcon.Type.NONE));
				leaderCost_TC.Text = string.Empty;
			} else {
				DataCardIcon d = new DataCardIcon(value);
				d.SetInitAction((data, prefab) => {
					prefab.SetMidText(GridViewDataCardIcon.MidTextType.CD);
					prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
					prefab.addOn.myFav.gameObject.SetActive(false);
				});
				cardIconLeader.Init(d);
				leaderCost_TC.Text = Locale.t("LABEL_10_1", "@num", value.size);
			}
		}
	}

	/// <summary>
	/// Same as cardLeader, for the first member slot and its cost text.
	/// </summary>
	public Card cardMember01 {
		set {
			_cardMember01 = value;
			if (value == null) {
				cardIconMember01.Init(new DataCardIcon(DataCardIcon.Type.NONE));
				member01Cost_TC.Text = string.Empty;
			} else {
				DataCardIcon d = new DataCardIcon(value);
				d.SetInitAction((data, prefab) => {
					prefab.SetMidText(GridViewDataCardIcon.MidTextType.CD);
					prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
					prefab.addOn.myFav.gameObject.SetActive(false);
				});
				cardIconMember01.Init(d);
				member01Cost_TC.Text = Locale.t("LABEL_10_1", "@num", value.size);
			}
		}
	}

	/// <summary>
	/// Same as cardLeader, for the second member slot.
	/// </summary>
	public Card cardMember02 {
		set {
			_cardMember02 = value;
			if (value == null) {
				cardIconMember02.Init(new DataCardIcon(DataCardIcon.Type.NONE));
				member02Cost_TC.Text = string.Empty;
			} else {
				DataCardIcon d = new DataCardIcon(value);
				d.SetInitAction((data, prefab) => {
					prefab.SetMidText(GridViewDataCardIcon.MidTextType.CD);
					prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
					prefab.addOn.myFav.gameObject.SetActive(false);
				});
				cardIconMember02.Init(d);
				member02Cost_TC.Text = Locale.t("LABEL_10_1", "@num", value.size);
			}
		}
	}

	/// <summary>
	/// Same as cardLeader, for the third member slot.
	/// </summary>
	public Card cardMember03 {
		set {
			_cardMember03 = value;
			if (value == null) {
				cardIconMember03.Init(new DataCardIcon(DataCardIcon.Type.NONE));
				member03Cost_TC.Text = string.Empty;
			} else {
				DataCardIcon d = new DataCardIcon(value);
				d.SetInitAction((data, prefab) => {
					prefab.SetMidText(GridViewDataCardIcon.MidTextType.CD);
					prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
					prefab.addOn.myFav.gameObject.SetActive(false);
				});
				cardIconMember03.Init(d);
				member03Cost_TC.Text = Locale.t("LABEL_10_1", "@num", value.size);
			}
		}
	}

	/// <summary>
	/// Same as cardLeader, for the fourth member slot.
	/// </summary>
	public Card cardMember04 {
		set {
			_cardMember04 = value;
			if (value == null) {
				cardIconMember04.Init(new DataCardIcon(DataCardIcon.Type.NONE));
				member04Cost_TC.Text = string.Empty;
			} else {
				DataCardIcon d = new DataCardIcon(value);
				d.SetInitAction((data, prefab) => {
					prefab.SetMidText(GridViewDataCardIcon.MidTextType.CD);
					prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
					prefab.addOn.myFav.gameObject.SetActive(false);
				});
				cardIconMember04.Init(d);
				member04Cost_TC.Text = Locale.t("LABEL_10_1", "@num", value.size);
			}
		}
	}

	/// <summary>
	/// Lazily takes an icon parented under the slot's container and calls Setup on it once; later
	/// reads return the cached instance.
	/// </summary>
	private GridViewDataCardIcon cardIconLeader {
		get {
			if (_cardIconLeader == null) {
				_cardIconLeader = ResourcesManager.CachedCardIconManager.GetIcon(leaderIconContainer_T);
				_cardIconLeader.Setup();
			}
			return _cardIconLeader;
		}
	}

	private GridViewDataCardIcon cardIconMember01 {
		get {
			if (_cardIconMember01 == null) {
				_cardIconMember01 = ResourcesManager.CachedCardIconManager.GetIcon(member01IconContainer_T);
				_cardIconMember01.Setup();
			}
			return _cardIconMember01;
		}
	}

	private GridViewDataCardIcon cardIconMember02 {
		get {
			if (_cardIconMember02 == null) {
				_cardIconMember02 = ResourcesManager.CachedCardIconManager.GetIcon(member02IconContainer_T);
				_cardIconMember02.Setup();
			}

			return _cardIconMember02;
		}
	}

	private GridViewDataCardIcon cardIconMember03 {
		get {
			if (_cardIconMember03 == null) {
				_cardIconMember03 = ResourcesManager.CachedCardIconManager.GetIcon(member03IconContainer_T);
				_cardIconMember03.Setup();
			}

			return _cardIconMember03;
		}
	}

	private GridViewDataCardIcon cardIconMember04 {
		get {
			if (_cardIconMember04 == null) {
				_cardIconMember04 = ResourcesManager.CachedCardIconManager.GetIcon(member04IconContainer_T);
				_cardIconMember04.Setup();
			}

			return _cardIconMember04;
		}
	}

	/// <summary>
	/// Read-only display: no tap handler, no lock check, colliders disabled and long taps replaced
	/// with no-ops.
	/// </summary>
	public void Setup(Team team) {
		Setup(team, null, false, false);
	}

	public void Setup(Team team, Action<int, Card> onItemTap, bool checkTeamAvailable = true, bool enableButtons = true) {
		// For example, uiTeamIndex 0 with teamRoom 5 gives the label followed by " 1/5".
		teamCountTextContent.Text = Locale.t("LABEL_1255") + " " + (Game.runtimeData.uiTeamIndex + 1) + "/" + Game.runtimeData.user.teamRoom;
		// Drops the heartbeat material that an earlier blocked Setup may have applied, so reuse
		// for an unlocked team shows plain text.
		blockMessage_TC.removeSharedMaterial();
		// With checkTeamAvailable false, the team is drawn even if it is not available to set up.
		if (!checkTeamAvailable || team.availableToSetup) {
			blockMessage_TC.Text = string.Empty;
			mainContainer.SetActive(true);
			mainBackgroundSprite.color = new Color(1, 1, 1, 1);
			// Slots pass indexes 0 to 4 to onItemTap. The leader comes from team.leaderCard and
			// the members from team.cards[1] to [4], so team.cards needs at least five entries.
			this.cardLeader = _SetupItem(0, team.leaderCard, cardIconLeader, onItemTap, enableButtons);
			this.cardMember01 = _SetupItem(1, team.cards[1], cardIconMember01, onItemTap, enableButtons);
			this.cardMember02 = _SetupItem(2, team.cards[2], cardIconMember02, onItemTap, enableButtons);
			this.cardMember03 = _SetupItem(3, team.cards[3], cardIconMember03, onItemTap, enableButtons);
			this.cardMember04 = _SetupItem(4, team.cards[4], cardIconMember04, onItemTap, enableButtons);
			// Runs after the card setters, so the empty lambdas replace whatever long-tap handlers
			// the icons hold at that point. cardIcon may be null and is guarded.
			if (!enableButtons) {
				this.cardIconLeader.onLongTap = () => {};
				if (this.cardIconLeader.cardIcon != null) this.cardIconLeader.cardIcon.onLongTap = () => {};
				this.cardIconMember01.onLongTap = () => {};
				if (this.cardIconMember01.cardIcon != null) this.cardIconMember01.cardIcon.onLongTap = () => {};
				this.cardIconMember02.onLongTap = () => {};
				if (this.cardIconMember02.cardIcon != null) this.cardIconMember02.cardIcon.onLongTap = () => {};
				this.cardIconMember03.onLongTap = () => {};
				if (this.cardIconMember03.cardIcon != null) this.cardIconMember03.cardIcon.onLongTap = () => {};
				this.cardIconMember04.onLongTap = () => {};
				if (this.cardIconMember04.cardIcon != null) this.cardIconMember04.cardIcon.onLongTap = () => {};
			}
		} else {
			// Locked branch: the slots stay as last set, but their container is hidden and the
			// background is darkened to 20% brightness.
			blockMessage_TC.Text = _GetBlockMessage();
			blockMessage_TC.SetSharedMaterial(PresetAnimation.heartBeatText_M);
			mainContainer.SetActive(false);
			mainBackgroundSprite.color = new Color(0.2f, 0.2f, 0.2f, 1f);
		}
	}

	private string _GetBlockMessage() {
		// Asks for the level that unlocks the next team room; with teamRoom 5 it uses room 6.
		return Locale.t("DIALOG_77", "@num", Common.GetLevelToUnlockTeamRoom(Game.runtimeData.user.teamRoom + 1));
	}

	/// <summary>
	/// The tap closure captures this slot's index and card and calls onItemTap only when it is
	/// non-null. Toggling the collider decides whether the slot receives taps at all. Returns the
	/// card unchanged so the caller can feed it straight into the matching setter.
	/// </summary>
	private Card _SetupItem(int index, Card card, GridViewDataCardIcon cardIcon, Action<int, Card> onItemTap, bool enableButton) {
		cardIcon.onTap = () => {
			if (onItemTap != null) {
				onItemTap(index, card);
			}
		};
		cardIcon.GetComponent<Collider>().enabled = enableButton;
		return card;
	}

	/// <summary>
	/// Returns each slot's icon to CachedCardIconManager through the same getters used elsewhere.
	/// </summary>
	void OnDestroy() {
		if (cardIconLeader != null) {
			ResourcesManager.CachedCardIconManager.ReleaseIcon(cardIconLeader);
		}
		if (cardIconMember01 != null) {
			ResourcesManager.CachedCardIconManager.ReleaseIcon(cardIconMember01);
		}
		if (cardIconMember02 != null) {
			ResourcesManager.CachedCardIconManager.ReleaseIcon(cardIconMember02);
		}
		if (cardIconMember03 != null) {
			ResourcesManager.CachedCardIconManager.ReleaseIcon(cardIconMember03);
		}
		if (cardIconMember04 != null) {
			ResourcesManager.CachedCardIconManager.ReleaseIcon(cardIconMember04);
		}
	}
}
