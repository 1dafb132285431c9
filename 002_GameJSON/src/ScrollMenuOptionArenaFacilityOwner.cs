/*
 * Fills one scroll-menu row in one of two ways, chosen by which Content field is set, with the
 * floor checked first. A defended arena floor shows its master's class, level, an HP bar and a
 * live countdown to expiry. An arena ranking entry shows class, player rank, score and, if
 * requested, an HP bar. For a floor, _Init stores a closure in _myUpdateAction that Update runs
 * each frame to refresh the countdown through UpdateTimer. Any exception during setup shows a
 * network-failure dialog that returns to the arena main view, and OnDestroy hands the pooled icon
 * back to the cache.
 */
using System;
using UnityEngine;

public class ScrollMenuOptionArenaFacilityOwner : ScrollMenuOption
{
	public class Content
	{
		public GameJSON.ArenaFloor arenaFloor;

		public GameJSON.ArenaRanking arenaRanking;

		public bool showHpBar;

		public SortType sortType;

		public Content(GameJSON.ArenaFloor arenaFloor, SortType sortType = SortType.NONE)
		{
			this.arenaFloor = arenaFloor;
			this.sortType = sortType;
		}

		public Content(GameJSON.ArenaRanking arenaRanking, SortType sortType = SortType.NONE, bool showHpBar = false)
		{
			this.arenaRanking = arenaRanking;
			this.sortType = sortType;
			this.showHpBar = showHpBar;
		}

		public Content(SortType sortType = SortType.NONE)
		{
		}
	}

	public tk2dSprite class_Sprite;

	public TextContent name_TC;

	public TextContent leftText_TC;

	public TextContent rightTextLabel_TC;

	public TextContent rightText_TC;

	public tk2dSprite rank_Label_Sprite;

	public Transform progressBarContainer;

	public GameObject progressBar_Prefab;

	/// <summary>
	/// Created anew by _Init for floors, and for rankings only when showHpBar is set.
	/// </summary>
	public ProgressBar hpProgressBar;

	public TextContent hpLabel_TC;

	public System.Action _myUpdateAction;

	public tk2dSprite Best5;

    public GridViewDataCardIcon _cardIcon;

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
		_panel.cardIconContainer.transform.localPosition = new Vector3(483f, -3f, -10f);
		_panel.cardIconBorder.gameObject.SetActive(false);
	}

	protected override void _Init()
	{
		_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_I;
		// Cleared first so that a row initialised again with ranking data stops refreshing an
		// earlier floor's timer.
		_myUpdateAction = null;
		Content content = data as Content;
		try
		{
			if (content.arenaFloor != null)
			{
				GameJSON.ArenaFloor arenaFloor = content.arenaFloor;
				rank_Label_Sprite.gameObject.SetActive(false);
				rightTextLabel_TC.gameObject.SetActive(false);
				hpLabel_TC.Text = Locale.t("LABEL_1214");
				// An empty defenseDetails array throws here and ends in the catch.
				_SetIcon(new Card(arenaFloor.defenseDetails[0].monsterId, 1, 1), content.sortType);
				int @class = ArenaManager.GetInstance().GetClassByRank(arenaFloor.masterRank);
				string className = ArenaManager.GetInstance().GetClassSpriteName(@class);
				// An empty class sprite name hides the class sprite instead of setting it.
				if (className != string.Empty)
				{
					class_Sprite.SetSprite(className);
				}
				else
				{
					class_Sprite.gameObject.SetActive(false);
				}
				if (!string.IsNullOrEmpty(arenaFloor.masterName))
				{
					name_TC.Text = arenaFloor.masterName;
				}
				leftText_TC.Text = "Lv " + arenaFloor.masterLevel;
				leftText_TC.SetColorText(ArenaManager.arenaYellowColor);
				hpProgressBar = UnityEngine.Object.Instantiate(progressBar_Prefab).GetComponent<ProgressBar>();
				hpProgressBar.Setup(progressBarContainer, new Rect(24f, 10f, 230f, 22f), new Vector2(280f, 42f));
				hpProgressBar.transform.localPosition = new Vector3(13f, 0f, 0f);
				hpProgressBar.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
				// Float casts keep the fraction: hp 30 of maxHp 120 gives 25 percent.
				hpProgressBar.ChangeTo((float)arenaFloor.hp / (float)arenaFloor.maxHp * 100f);
				// Runs once now so the text is right on the first frame, then every frame through
				// Update.
				UpdateTimer(arenaFloor.expiry);
				_myUpdateAction = delegate
				{
					UpdateTimer(arenaFloor.expiry);
				};
			}
			else if (content.arenaRanking != null)
			{
				GameJSON.ArenaRanking arenaRanking = content.arenaRanking;
				progressBarContainer.gameObject.SetActive(false);
				_SetIcon(new Card(arenaRanking.masterIcon, 1, 1), content.sortType);
				int @class = ArenaManager.GetInstance().GetClassByRank(arenaRanking.masterRank);
				string className = ArenaManager.GetInstance().GetClassSpriteName(@class);
				if (className != string.Empty)
				{
					class_Sprite.SetSprite(className);
				}
				else
				{
					class_Sprite.gameObject.SetActive(false);
				}
				if (!string.IsNullOrEmpty(arenaRanking.arenaName))
				{
					name_TC.Text = arenaRanking.arenaName;
				}
				int playerRank = arenaRanking.playerRank;
				// 0 shows dashes, 1 to 100 are zero-padded to five digits (7 becomes 00007), and
				// anything above 100 shows 100+.
				leftText_TC.Text = ((playerRank != 0) ? ((playerRank <= 100) ? playerRank.ToString("D5") : "100+") : "-----");
				leftText_TC.SetColorText(ArenaManager.arenaYellowColor);
				leftText_TC.localPositionX = -175f;
				rank_Label_Sprite.gameObject.SetActive(true);
				rightTextLabel_TC.Text = Locale.t("LABEL_1221");
				rightTextLabel_TC.SetColorText(ArenaManager.arenaYellowColor);
				rightText_TC.Text = arenaRanking.playerScore.ToString();
				rightText_TC.SetColorText(ArenaManager.arenaYellowColor);
				// The container hidden at the start of this branch is shown again only when an HP
				// bar is requested.
				if (content.showHpBar)
				{
					progressBarContainer.gameObject.SetActive(true);
					hpProgressBar = UnityEngine.Object.Instantiate(progressBar_Prefab).GetComponent<ProgressBar>();
					hpProgressBar.Setup(progressBarContainer, new Rect(24f, 10f, 230f, 22f), new Vector2(280f, 42f));
					hpProgressBar.transform.localPosition = new Vector3(13f, 0f, 0f);
					hpProgressBar.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
					hpProgressBar.ChangeTo(arenaRanking.hp / ArenaManager.GetInstance().arenaFacilityMaxHP * 100f);
				}
				Best5.gameObject.SetActive(false);
			}
		}
		catch (Exception ex)
		{
			PresetDialog.Create.Network_Failed(delegate
			{
				ArenaManager.GetInstance().EnterArenaMainView();
			});
			Debug.LogError(ex.ToString());
		}
	}

	/// <summary>
	/// Formats the seconds left until expiry; a past expiry is clamped to 0 instead of showing a
	/// negative time, and the int cast drops any fraction of a second.
	/// </summary>
	public void UpdateTimer(int expiry)
	{
		TimeSpan timeSpan = Common.timeDifference(Watchdog.GetDateTime(expiry), Common.UtcNow);
		int remainingSeconds = (int)timeSpan.TotalSeconds;
		remainingSeconds = Mathf.Max(remainingSeconds, 0);
		rightText_TC.Text = Locale.t("LABEL_1215", "@time", Common.second2TimeString(remainingSeconds));
	}

	private void OnDestroy()
	{
		if (_cardIcon != null)
		{
			ResourcesManager.CachedCardIconManager.ReleaseIcon(_cardIcon);
		}
	}

	private void Update()
	{
		if (_myUpdateAction != null)
		{
			_myUpdateAction();
		}
	}
}
