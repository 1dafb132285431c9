/*
 * Fills one scroll-menu row for an arena dan floor. The row shows the floor master's monster icon
 * and name, the wave count, the time left before the floor expires, and small sprites for the
 * stone types the floor forbids. _Init does all of this inside one try block: it calls _SetIcon,
 * then AddFloorLimitation, then UpdateLimitations, which parses the floor's limitation string into
 * three dictionaries. Both limitation steps also write into the floor and stage currently selected
 * in ArenaManager, so that shared state ends up carrying this row's values. Any exception during
 * setup shows a network-failure dialog that returns to the arena main view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScrollMenuOptionArenaDanFacilityOwner : ScrollMenuOption
{
	/// <summary>
	/// Row data read from data by _Init; only arenaFloor is used there, and a null arenaFloor
	/// leaves everything but the panel type untouched.
	/// </summary>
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

		public Content(SortType sortType = SortType.NONE)
		{
		}
	}

	public TextContent name_TC;

	public TextContent leftText_TC;

	public TextContent middleText_TC;

	public TextContent rightText_TC;

	/// <summary>
	/// Each group maps a limitation type to a single Floor.Limitation; UpdateLimitations decides
	/// which group a type lands in and then gives all three to the selected floor.
	/// </summary>
	public Dictionary<Floor.Limitation.Type, Floor.Limitation> limitationGroupA = new Dictionary<Floor.Limitation.Type, Floor.Limitation>();

	public Dictionary<Floor.Limitation.Type, Floor.Limitation> limitationGroupB = new Dictionary<Floor.Limitation.Type, Floor.Limitation>();

	public Dictionary<Floor.Limitation.Type, Floor.Limitation> limitationGroupC = new Dictionary<Floor.Limitation.Type, Floor.Limitation>();

	public System.Action _myUpdateAction;

    /// <summary>
    /// Pooled icon taken from CachedCardIconManager on first use, reused afterwards and handed back
    /// in OnDestroy.
    /// </summary>
    public GridViewDataCardIcon _cardIcon;

	public Transform stoneLessContainer_T;

	/// <summary>
	/// X offset for the next forbidden-stone sprite; it starts at 0 and moves 40 units left after
	/// each sprite.
	/// </summary>
	private float stoneLessX;

	public GameObject stoneLessSpritePrefab;

	/// <summary>
	/// Shows the card as the row icon, fetching a pooled icon only when none is held, so repeated
	/// calls reuse the same object; the init action hides the icon's text background and favourite
	/// mark whenever the icon is initialised.
	/// </summary>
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
		// Null or non-Content data gives null here, and the access below then throws inside the
		// try and ends in the failure dialog.
		Content content = data as Content;
		try
		{
			if (content.arenaFloor != null)
			{
				GameJSON.ArenaFloor arenaFloor = content.arenaFloor;
				// Hidden first, then shown again by AddFloorLimitation, so it stays hidden only if
				// setup fails before that call.
				middleText_TC.gameObject.SetActive(false);
				// The first defender's monster becomes the icon; an empty defenseDetails array
				// throws here and goes to the catch.
				_SetIcon(new Card(arenaFloor.defenseDetails[0].monsterId, 1, 1), content.sortType);
				if (!string.IsNullOrEmpty(arenaFloor.masterName))
				{
					name_TC.Text = arenaFloor.masterName;
				}
				leftText_TC.Text = Locale.t("LABEL_1321", "@wave", arenaFloor.defenseDetails.Length.ToString());
				leftText_TC.SetColorText(ArenaManager.arenaYellowColor);
				rightText_TC.Text = string.Empty;
				// Time left until expiry; when it is negative, rightText stays empty.
				TimeSpan timeSpan = Common.timeDifference(Watchdog.GetDateTime(arenaFloor.expiry), Common.UtcNow);
				if (timeSpan.TotalSeconds >= 0.0)
				{
					// Picks the unit, with the casts rounding down: 30 h left gives hours 30, so
					// TotalDays 1.25 becomes 1 with the day labels; 90 min gives hours 1 with the
					// hour labels; 45 min uses the minute labels.
					int hours = (int)timeSpan.TotalHours;
					if (hours >= 24)
					{
						rightText_TC.Text = Locale.plural((int)timeSpan.TotalDays, "LABEL_82", "LABEL_82_1");
					}
					else if (hours >= 1)
					{
						rightText_TC.Text = Locale.plural(hours, "LABEL_81", "LABEL_81_1");
					}
					else
					{
						rightText_TC.Text = Locale.plural((int)timeSpan.TotalMinutes, "LABEL_80", "LABEL_80_1");
					}
				}
				// AddFloorLimitation makes middleText visible again before it is passed to
				// SetArenaDanFloor, and UpdateLimitations fills the selected floor's groups before
				// that call.
				AddFloorLimitation(arenaFloor);
				UpdateLimitations(arenaFloor);
				Common.SetArenaDanFloor(ArenaManager.GetInstance().GetSelectedArenaDanFloor(), middleText_TC, rightText_TC);
			}
		}
		catch (Exception ex)
		{
			PresetDialog.Create.Network_Failed(delegate
			{
				ArenaManager.GetInstance().EnterArenaMainView();
			});
			// The dialog is created before logging, and the row keeps whatever was set before the
			// failure.
			Debug.LogError(ex.ToString());
		}
	}

	/// <summary>
	/// Returns the pooled icon so the cache can reuse it once the row is gone.
	/// </summary>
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

	/// <summary>
	/// Casts the raw stoneType and adds one sprite per forbidden stone, or two for the paired
	/// types; values outside these cases add no sprite but still run the steps after the switch.
	/// </summary>
	private void AddFloorLimitation(GameJSON.ArenaFloor arenafloor)
	{
		switch ((Stage.StoneType)arenafloor.stoneType)
		{
		case Stage.StoneType.NoHeart:
			_AddStone("heal-less");
			break;
		case Stage.StoneType.NoGrassAndFire:
			_AddStone("fire-less");
			_AddStone("earth-less");
			break;
		case Stage.StoneType.NoWaterAndGrass:
			_AddStone("earth-less");
			_AddStone("water-less");
			break;
		case Stage.StoneType.NoWaterAndFire:
			_AddStone("fire-less");
			_AddStone("water-less");
			break;
		case Stage.StoneType.NoLight:
			_AddStone("light-less");
			break;
		case Stage.StoneType.NoDark:
			_AddStone("dark-less");
			break;
		case Stage.StoneType.NoLightAndDark:
			_AddStone("dark-less");
			_AddStone("light-less");
			break;
		case Stage.StoneType.NoFire:
			_AddStone("fire-less");
			break;
		case Stage.StoneType.NoGrass:
			_AddStone("earth-less");
			break;
		case Stage.StoneType.NoWater:
			_AddStone("water-less");
			break;
		}
		middleText_TC.gameObject.SetActive(true);
		// The selected dan stage gets the same stone type, so after setup it matches this row.
		ArenaManager.GetInstance().GetSelectedArenaDanStage().stoneType = (Stage.StoneType)arenafloor.stoneType;
		middleText_TC.SetColorText(ArenaManager.arenaYellowColor);
	}

	/// <summary>
	/// Each call creates a new sprite under stoneLessContainer_T: the first lands at x 0 and the
	/// second at -40, so sprites line up leftward. The offset is not reset between calls.
	/// </summary>
	private void _AddStone(string spriteName)
	{
		tk2dSprite stoneSprite = UnityEngine.Object.Instantiate(stoneLessSpritePrefab).GetComponent<tk2dSprite>();
		stoneSprite.spriteId = stoneSprite.GetSpriteIdByName(spriteName);
		stoneSprite.transform.parent = stoneLessContainer_T;
		stoneSprite.transform.localPosition = new Vector3(stoneLessX, 0f, 0f);
		stoneLessX -= 40f;
	}

	/// <summary>
	/// True when any of the three groups holds at least one entry.
	/// </summary>
	public bool haveLimitation
	{
		get
		{
			return limitationGroupA.Count > 0 || limitationGroupB.Count > 0 || limitationGroupC.Count > 0;
		}
	}

	/// <summary>
	/// The first time a type is seen, a Limitation is created from the two values. Later calls
	/// append both values, except for MIN_AND_MAX_MEMBER, which keeps one pair and overwrites its
	/// first min or max only with a value above 0. For example, MIN_MEMBER 3 arrives as (3, 0) and
	/// creates the entry; MAX_MEMBER 5 then arrives as (0, 5), so only the max becomes 5.
	/// </summary>
	public void AddLimiationToDict(Dictionary<Floor.Limitation.Type, Floor.Limitation> limitationGroup, Floor.Limitation.Type type, int value1, int value2)
	{
		if (limitationGroup.ContainsKey(type))
		{
			Floor.Limitation limitation = limitationGroup[type];
			if (type == Floor.Limitation.Type.MIN_AND_MAX_MEMBER)
			{
				if (value1 > 0)
				{
					limitation.typeValues1[0] = value1;
				}
				if (value2 > 0)
				{
					limitation.typeValues2[0] = value2;
				}
			}
			else
			{
				limitation.typeValues1.Add(value1);
				limitation.typeValues2.Add(value2);
			}
		}
		else
		{
			Floor.Limitation newLimitation = new Floor.Limitation(type, value1, value2);
			limitationGroup.Add(type, newLimitation);
		}
	}

	/// <summary>
	/// Parses floorLimitation as comma-separated entries of the form id@value1@value2. Missing
	/// values default to 0, so id@3 gives value1 3 and value2 0. Each known id is routed to group
	/// A, B or C, and ids matching no case are skipped. A null or empty string returns before
	/// anything is stored on the selected floor. Entries are added to the existing dictionaries,
	/// which are not cleared here.
	/// </summary>
	public void UpdateLimitations(GameJSON.ArenaFloor arenafloor)
	{
		if (string.IsNullOrEmpty(arenafloor.floorLimitation))
		{
			return;
		}
		string[] entries = arenafloor.floorLimitation.Split(',');
		foreach (string entry in entries)
		{
			string[] parts = entry.Split('@');
			int limitationId = MParser.ParseToInt(ref parts[0]);
			int value1 = 0;
			int value2 = 0;
			if (parts.Length > 1)
			{
				value1 = MParser.ParseToInt(ref parts[1]);
			}
			if (parts.Length > 2)
			{
				value2 = MParser.ParseToInt(ref parts[2]);
			}
			switch ((Floor.Limitation.Type)limitationId)
			{
			case Floor.Limitation.Type.MAX_COST:
				AddLimiationToDict(limitationGroupC, (Floor.Limitation.Type)limitationId, value1, value2);
				break;
			case Floor.Limitation.Type.MAX_TURN:
				AddLimiationToDict(limitationGroupC, (Floor.Limitation.Type)limitationId, value1, value2);
				// MAX_TURN also sets the selected floor's turn limit to value1.
				ArenaManager.GetInstance().GetSelectedArenaDanFloor().limitedTurns = value1;
				break;
			// MIN_MEMBER and MAX_MEMBER are folded into one MIN_AND_MAX_MEMBER entry, passing 0
			// for the side they do not set so the merge keeps the other side.
			case Floor.Limitation.Type.MIN_MEMBER:
				AddLimiationToDict(limitationGroupA, Floor.Limitation.Type.MIN_AND_MAX_MEMBER, value1, 0);
				break;
			case Floor.Limitation.Type.MAX_MEMBER:
				AddLimiationToDict(limitationGroupA, Floor.Limitation.Type.MIN_AND_MAX_MEMBER, 0, value1);
				break;
			case Floor.Limitation.Type.MIN_AND_MAX_MEMBER:
				AddLimiationToDict(limitationGroupA, Floor.Limitation.Type.MIN_AND_MAX_MEMBER, value1, value2);
				break;
			case Floor.Limitation.Type.MEMBER_ATTRIBUTE:
			case Floor.Limitation.Type.MEMBER_RACE:
			case Floor.Limitation.Type.ONLY_ATTRIBUTE:
			case Floor.Limitation.Type.ONLY_RACE:
			case Floor.Limitation.Type.DEGENERACY:
				AddLimiationToDict(limitationGroupB, (Floor.Limitation.Type)limitationId, value1, value2);
				break;
			case Floor.Limitation.Type.SAME_LEADER_HELPER:
			case Floor.Limitation.Type.ENEMY_ATTACK_BUFF:
			case Floor.Limitation.Type.ENEMY_HP_BUFF:
			case Floor.Limitation.Type.WAVE_COUNT_BUFF:
			case Floor.Limitation.Type.TIME_BUFF:
			case Floor.Limitation.Type.MAX_TIME:
				AddLimiationToDict(limitationGroupC, (Floor.Limitation.Type)limitationId, value1, value2);
				break;
			case Floor.Limitation.Type.DAILY_REENTER_LIMIT:
			case Floor.Limitation.Type.ACTIVESKILL_BLOCK_LIMIT:
				AddLimiationToDict(limitationGroupB, (Floor.Limitation.Type)limitationId, value1, value2);
				break;
			case Floor.Limitation.Type.ONESPECIFICMONSTER_ALLMAX:
				AddLimiationToDict(limitationGroupA, (Floor.Limitation.Type)limitationId, value1, value2);
				break;
			case Floor.Limitation.Type.ONLY_EQUAL_STARS:
				AddLimiationToDict(limitationGroupA, (Floor.Limitation.Type)limitationId, value1, value2);
				break;
			case Floor.Limitation.Type.LESS_THANOR_EQ_STARS:
				AddLimiationToDict(limitationGroupA, (Floor.Limitation.Type)limitationId, value1, value2);
				break;
			case Floor.Limitation.Type.MATCH_ALL_MONSTER_CONDITION:
				AddLimiationToDict(limitationGroupA, (Floor.Limitation.Type)limitationId, value1, value2);
				break;
			case Floor.Limitation.Type.MATCH_AT_LEAST_ONE_MONSTER_CONDITION:
				AddLimiationToDict(limitationGroupA, (Floor.Limitation.Type)limitationId, value1, value2);
				break;
			}
		}
		// The dictionaries themselves go to the selected floor, so it holds the same objects this
		// row holds.
		ArenaManager.GetInstance().GetSelectedArenaDanFloor().limitationGroupA = limitationGroupA;
		ArenaManager.GetInstance().GetSelectedArenaDanFloor().limitationGroupB = limitationGroupB;
		ArenaManager.GetInstance().GetSelectedArenaDanFloor().limitationGroupC = limitationGroupC;
	}
}
