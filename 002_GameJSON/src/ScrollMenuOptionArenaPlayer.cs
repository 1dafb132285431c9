/*
 * Fills one arena ranking row for a player from an ArenaRankingUser or an ArenaRankingUserDetails,
 * whichever is set, checking the former first. Both paths set the name, monster icon, zero-padded
 * rank and six-digit score, and add a BoxCollider to the score texts when one is missing. The
 * detail path then uses the score collider's width to place the score label. After either path,
 * _Init lays out the icon panel the same way, and OnDestroy returns the pooled icon to the cache.
 */
using UnityEngine;

public class ScrollMenuOptionArenaPlayer : ScrollMenuOption
{
	public class Content
	{
		public ArenaRankingUser arenaRankingUser;

		public GameJSON.ArenaRankingUserDetails arenaRankingUserDetail;

		public int arenaId;

		public int generation;

		public SortType sortType;

		/// <summary>
		/// Picks the rank the detail path shows: true reads rank, false reads playerRank. The
		/// detail constructor defaults it to true, and the other constructor leaves it false.
		/// </summary>
		public bool GetRank;

		public Content(ArenaRankingUser arenaRankingUser, SortType sortType = SortType.NONE)
		{
			this.arenaRankingUser = arenaRankingUser;
			this.sortType = sortType;
		}

		public Content(GameJSON.ArenaRankingUserDetails arenaRankingUserDetail, SortType sortType = SortType.NONE, bool GetRank = true)
		{
			this.arenaRankingUserDetail = arenaRankingUserDetail;
			this.sortType = sortType;
			this.GetRank = GetRank;
		}
	}

	public TextContent name_TC;

	public TextContent leftText_TC;

	public TextContent rightTextLabel_TC;

	public TextContent rightText_TC;

	public tk2dSprite best5Tag;

    public GridViewDataCardIcon _cardIcon;

	/// <summary>
	/// Set only when _Init adds the collider itself.
	/// </summary>
	private BoxCollider rightTextLabel_BoxCollider;

	private BoxCollider rightText_BoxCollider;

	private void _SetIcon(Card card, SortType sortType)
	{
		card.showBookmark = false;
		card.showSticky = false;
		if (_cardIcon == null)
		{
			_cardIcon = ResourcesManager.CachedCardIconManager.GetIcon();
			_cardIcon.CleanTap();
			_cardIcon.passThrough = true;
			_cardIcon.enableHover = false;
			_panel.SetIcon(_cardIcon.gameObject);
		}
		DataCardIcon dataCardIcon = null;
		dataCardIcon = new DataCardIcon(card);
		dataCardIcon.SetInitAction(delegate(DataCardIcon _data, GridViewDataCardIcon prefab)
		{
			prefab.addOn.textBackground_Sprite.gameObject.SetActive(false);
			prefab.addOn.myFav.gameObject.SetActive(false);
		});
		_cardIcon.Init(dataCardIcon);
	}

	/// <summary>
	/// Works like the Card overload but builds the icon from a monster icon id, and leaves icon
	/// placement to _Init.
	/// </summary>
	private void _SetIcon(int monsterIcon, SortType sortType)
	{
		if (_cardIcon == null)
		{
			_cardIcon = ResourcesManager.CachedCardIconManager.GetIcon();
			_cardIcon.CleanTap();
			_cardIcon.passThrough = true;
			_cardIcon.enableHover = false;
			_panel.SetIcon(_cardIcon.gameObject);
		}
		DataCardIcon dataCardIcon = null;
		dataCardIcon = new DataCardIcon(monsterIcon, false);
		dataCardIcon.SetInitAction(delegate(DataCardIcon _data, GridViewDataCardIcon prefab)
		{
			prefab.addOn.textBackground_Sprite.gameObject.SetActive(false);
			prefab.addOn.myFav.gameObject.SetActive(false);
		});
		_cardIcon.Init(dataCardIcon);
	}

	protected override void _Init()
	{
		Content content = data as Content;
		if (content.arenaRankingUser != null)
		{
			name_TC.Text = content.arenaRankingUser.name;
			_SetIcon(content.arenaRankingUser.displayIcon, content.sortType);
			int rank = content.arenaRankingUser.rank;
			// 0 shows dashes; ranks up to 100000 are padded to at least five digits (42 becomes
			// 00042, 100000 stays 100000); larger ranks show 100000+.
			leftText_TC.Text = ((rank != 0) ? ((rank <= 100000) ? rank.ToString("D5") : "100000+") : "-----");
			leftText_TC.SetColorText(ArenaManager.arenaYellowColor);
			rightTextLabel_TC.Text = Locale.t("LABEL_1221");
			rightTextLabel_TC.SetColorText(ArenaManager.arenaYellowColor);
			// This check stops a row that is initialised again from stacking extra colliders on
			// the label.
			if (rightTextLabel_TC.gameObject.GetComponent<BoxCollider>() == null)
			{
				rightTextLabel_BoxCollider = rightTextLabel_TC.gameObject.AddComponent<BoxCollider>();
			}
			// Score padded to six digits: 1234 becomes 001234.
			rightText_TC.Text = content.arenaRankingUser.score.ToString("000000");
			rightText_TC.SetColorText(ArenaManager.arenaYellowColor);
			if (rightText_TC.gameObject.GetComponent<BoxCollider>() == null)
			{
				rightText_BoxCollider = rightText_TC.gameObject.AddComponent<BoxCollider>();
			}
		}
		else if (content.arenaRankingUserDetail != null)
		{
			name_TC.Text = content.arenaRankingUserDetail.name;
			_SetIcon(content.arenaRankingUserDetail.icon, content.sortType);
			int shownRank = 0;
			shownRank = ((!content.GetRank) ? content.arenaRankingUserDetail.playerRank : content.arenaRankingUserDetail.rank);
			leftText_TC.Text = ((shownRank != 0) ? ((shownRank <= 100000) ? shownRank.ToString("D5") : "100000+") : "-----");
			leftText_TC.SetColorText(ArenaManager.arenaYellowColor);
			rightTextLabel_TC.Text = Locale.t("LABEL_1221");
			rightTextLabel_TC.SetColorText(ArenaManager.arenaYellowColor);
			if (rightTextLabel_TC.gameObject.GetComponent<BoxCollider>() == null)
			{
				rightTextLabel_BoxCollider = rightTextLabel_TC.gameObject.AddComponent<BoxCollider>();
			}
			rightText_TC.Text = content.arenaRankingUserDetail.score.ToString("000000");
			rightText_TC.SetColorText(ArenaManager.arenaYellowColor);
			if (rightText_TC.gameObject.GetComponent<BoxCollider>() == null)
			{
				rightText_BoxCollider = rightText_TC.gameObject.AddComponent<BoxCollider>();
			}
			// Places the label left of the score by the collider's width plus 5 units: a score at
			// x 200 with width 60 puts the label at 135.
			rightTextLabel_TC.localPositionX = rightText_TC.localPositionX - rightText_BoxCollider.size.x - 5f;
		}
		if (leftText_TC != null)
		{
			leftText_TC.removeSharedMaterial();
		}
		// Runs for both paths, and also when neither Content field is set: it sets panel type H,
		// shrinks the icon to 0.8, moves it to y 3 keeping x and z, and hides the border.
		_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_H;
		_panel.cardIconContainer.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
		_panel.cardIconContainer.transform.localPosition = new Vector3(_panel.cardIconContainer.transform.localPosition.x, 3f, _panel.cardIconContainer.transform.localPosition.z);
		_panel.cardIconBorder.gameObject.SetActive(false);
	}

	private void OnDestroy()
	{
		if (_cardIcon != null)
		{
			ResourcesManager.CachedCardIconManager.ReleaseIcon(_cardIcon);
		}
	}
}
