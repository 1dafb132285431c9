/*
 * Shows a six-slot arena team: a leader, four members and a helper, each in a pooled card icon
 * placed under its own container. Setup stores the team, wires each icon's tap to report its slot
 * index and card, and then assigns the card properties, whose setters redraw the icons.
 * ValidateTeam later checks each filled slot against the arena's card rules and the selected
 * floor, and makes failing icons glow. Icons are fetched lazily from CachedCardIconManager and
 * returned to it in OnDestroy, and the two lock methods turn input on or off.
 */
using System;
using UnityEngine;

public class Arena_TeamFullTeamPanel : iMonoBehaviour {
	#region Variable
	public GameObject	container_GO;
	public tk2dSprite	background_Sprite;
	public Transform	leaderIconContainer_T;
	public Transform	helperIconContainer_T;
	public Transform	member01IconContainer_T;
	public Transform	member02IconContainer_T;
	public Transform	member03IconContainer_T;
	public Transform	member04IconContainer_T;

	/// <summary>
	/// Cards last assigned to each slot, which may be null or invalid; the getters return these as
	/// given, not what the icon shows.
	/// </summary>
	private Card								_cardLeader;
	private Card								_cardHelper;
	private Card								_cardMember01;
	private Card								_cardMember02;
	private Card								_cardMember03;
	private Card								_cardMember04;
	private GridViewDataCardIcon				_cardIconLeader;
	private GridViewDataCardIcon				_cardIconHelper;
	private GridViewDataCardIcon				_cardIconMember01;
	private GridViewDataCardIcon				_cardIconMember02;
	private GridViewDataCardIcon				_cardIconMember03;
	private GridViewDataCardIcon				_cardIconMember04;

    private Team currentTeam;
	#endregion

	#region Get
	/// <summary>
	/// Each card setter stores the value and then redraws its icon. A null card, or one with a
	/// non-positive monsterId or level or type NONE, shows an empty icon. A valid card gets CD mid
	/// text, level bottom text, a hidden favourite marker and the arena attack buff effect.
	/// </summary>
	public Card cardLeader {
		get { return _cardLeader; }
		set {
			_cardLeader = value;
			if (value == null || value.monsterId <= 0 || value.level <= 0 || value.type == Card.Type.NONE) {
				cardIconLeader.Init(new DataCardIcon(DataCardIcon.Type.NONE, 0));
			} else {
                DataCardIcon data_card = new DataCardIcon(value);
				data_card.SetInitAction((data, prefab) => {
					prefab.SetMidText(GridViewDataCardIcon.MidTextType.CD);
					prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
					prefab.addOn.myFav.gameObject.SetActive(false);
				});
				cardIconLeader.Init(data_card);
                cardIconLeader.SetArenaBuffEffect(true, ArenaManager.ArenaBuffType.ATTACK);
            }
		}
	}
	/// <summary>
	/// Same rules as cardLeader, applied to the helper icon.
	/// </summary>
	public Card cardHelper {
		get { return _cardHelper; }
		set {
			_cardHelper = value;
			if (value == null || value.monsterId <= 0 || value.level <= 0 || value.type == Card.Type.NONE) {
				cardIconHelper.Init(new DataCardIcon(DataCardIcon.Type.NONE, 0));
			} else {
                DataCardIcon data_card = new DataCardIcon(value);
                data_card.SetInitAction((data, prefab) => {
					prefab.SetMidText(GridViewDataCardIcon.MidTextType.CD);
					prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
					prefab.addOn.myFav.gameObject.SetActive(false);
				});
				cardIconHelper.Init(data_card);
                cardIconHelper.SetArenaBuffEffect(true, ArenaManager.ArenaBuffType.ATTACK);
            }
		}
	}
	/// <summary>
	/// Same rules as cardLeader, for member slot 1; slots 2 to 4 below repeat the pattern with
	/// their own icons.
	/// </summary>
	public Card cardMember01 {
		get { return _cardMember01; }
		set {
			_cardMember01 = value;
			if (value == null || value.monsterId <= 0 || value.level <= 0 || value.type == Card.Type.NONE) {
				cardIconMember01.Init(new DataCardIcon(DataCardIcon.Type.NONE, 0));
			} else {
                DataCardIcon data_card = new DataCardIcon(value);
				data_card.SetInitAction((data, prefab) => {
					prefab.SetMidText(GridViewDataCardIcon.MidTextType.CD);
					prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
					prefab.addOn.myFav.gameObject.SetActive(false);
				});
				cardIconMember01.Init(data_card);
                cardIconMember01.SetArenaBuffEffect(true, ArenaManager.ArenaBuffType.ATTACK);
            }
		}
	}
	public Card cardMember02 {
		get { return _cardMember02; }
		set {
			_cardMember02 = value;
			if (value == null || value.monsterId <= 0 || value.level <= 0 || value.type == Card.Type.NONE) {
				cardIconMember02.Init(new DataCardIcon(DataCardIcon.Type.NONE, 0));
			} else {
                DataCardIcon data_card = new DataCardIcon(value);
                data_card.SetInitAction((data, prefab) => {
					prefab.SetMidText(GridViewDataCardIcon.MidTextType.CD);
					prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
					prefab.addOn.myFav.gameObject.SetActive(false);
				});
				cardIconMember02.Init(data_card);
                cardIconMember02.SetArenaBuffEffect(true, ArenaManager.ArenaBuffType.ATTACK);
            }
		}
	}
	public Card cardMember03 {
		get { return _cardMember03; }
		set {
			_cardMember03 = value;
			if (value == null || value.monsterId <= 0 || value.level <= 0 || value.type == Card.Type.NONE) {
				cardIconMember03.Init(new DataCardIcon(DataCardIcon.Type.NONE, 0));
			} else {
                DataCardIcon data_card = new DataCardIcon(value);
                 data_card.SetInitAction((data, prefab) => {
					prefab.SetMidText(GridViewDataCardIcon.MidTextType.CD);
					prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
					prefab.addOn.myFav.gameObject.SetActive(false);
				});
				cardIconMember03.Init(data_card);
                cardIconMember03.SetArenaBuffEffect(true, ArenaManager.ArenaBuffType.ATTACK);
            }
		}
	}
	public Card cardMember04 {
		get { return _cardMember04; }
		set {
			_cardMember04 = value;
			if (value == null || value.monsterId <= 0 || value.level <= 0 || value.type == Card.Type.NONE) {
				cardIconMember04.Init(new DataCardIcon(DataCardIcon.Type.NONE, 0));
			} else {
                DataCardIcon data_card = new DataCardIcon(value);
                data_card.SetInitAction((data, prefab) => {
					prefab.SetMidText(GridViewDataCardIcon.MidTextType.CD);
					prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
					prefab.addOn.myFav.gameObject.SetActive(false);
				});
				cardIconMember04.Init(data_card);
                cardIconMember04.SetArenaBuffEffect(true, ArenaManager.ArenaBuffType.ATTACK);
            }
		}
	}

    /// <summary>
    /// Each icon is taken from the pool under its container on first read and set up once; later
    /// reads reuse the cached instance, so the first access from anywhere in this class is what
    /// fetches it.
    /// </summary>
    GridViewDataCardIcon cardIconLeader {
		get {
			if (_cardIconLeader == null) {
				_cardIconLeader = ResourcesManager.CachedCardIconManager.GetIcon(leaderIconContainer_T);
				_cardIconLeader.Setup();
			}
			return _cardIconLeader;
		}
	}
	GridViewDataCardIcon cardIconHelper {
		get {
			if (_cardIconHelper == null) {
				_cardIconHelper = ResourcesManager.CachedCardIconManager.GetIcon(helperIconContainer_T);
				_cardIconHelper.Setup();
			}
			return _cardIconHelper;
		}
	}
	GridViewDataCardIcon cardIconMember01 {
		get {
			if (_cardIconMember01 == null) {
				_cardIconMember01 = ResourcesManager.CachedCardIconManager.GetIcon(member01IconContainer_T);
				_cardIconMember01.Setup();
			}
			return _cardIconMember01;
		}
	}
	GridViewDataCardIcon cardIconMember02 {
		get {
			if (_cardIconMember02 == null) {
				_cardIconMember02 = ResourcesManager.CachedCardIconManager.GetIcon(member02IconContainer_T);
				_cardIconMember02.Setup();
			}
			return _cardIconMember02;
		}
	}
	GridViewDataCardIcon cardIconMember03 {
		get {
			if (_cardIconMember03 == null) {
				_cardIconMember03 = ResourcesManager.CachedCardIconManager.GetIcon(member03IconContainer_T);
				_cardIconMember03.Setup();
			}
			return _cardIconMember03;
		}
	}
	GridViewDataCardIcon cardIconMember04 {
		get {
			if (_cardIconMember04 == null) {
				_cardIconMember04 = ResourcesManager.CachedCardIconManager.GetIcon(member04IconContainer_T);
				_cardIconMember04.Setup();
			}
			return _cardIconMember04;
		}
	}
	#endregion


	#region Public Function
    /// <summary>
    /// Slot indices follow the team's card array: 0 is the leader, 1 to 4 are the members and 5 is
    /// the helper, which comes from helperCard rather than from the team. With a null team no slot
    /// or currentTeam changes, but the layout type is still applied.
    /// </summary>
    public void Setup (Team team, Card helperCard, Action<int, Card> onTap = null, int type = 0) {
        if (team != null)
        {
            currentTeam = team;
            // 리더 설정.
            cardLeader = _SetupItem(0, team.leaderCard, cardIconLeader, onTap);

            // 조력자 설정.
            cardHelper = _SetupItem(5, helperCard, cardIconHelper, onTap);

            // team.cards is read at indices 1 to 4, so it must hold at least five entries.
            cardMember01 = _SetupItem(1, team.cards[1], cardIconMember01, onTap);
            cardMember02 = _SetupItem(2, team.cards[2], cardIconMember02, onTap);
            cardMember03 = _SetupItem(3, team.cards[3], cardIconMember03, onTap);
            cardMember04 = _SetupItem(4, team.cards[4], cardIconMember04, onTap);
        }
		
        // Type 1 hides the background and shrinks the container to 85% in x and y; 0 and any other
        // value show the background at full scale.
        switch (type)
        {
            default:
            case 0:
                background_Sprite.gameObject.SetActive(true);
                container_GO.transform.localScale = new Vector3(1f, 1f, 1f);
                break;
            case 1:
                background_Sprite.gameObject.SetActive(false);
                container_GO.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
                break;
            
        }
        
    }
    /// <summary>
    /// Returns the card unchanged, so Setup can pass it to the slot property in one expression. The
    /// handler captures both index and card, so tapping the helper reports (5, helperCard). A null
    /// onTap clears any handler left on a reused icon by an earlier Setup.
    /// </summary>
    Card _SetupItem (int index, Card card, GridViewDataCardIcon cardIcon, Action<int, Card> onTap = null) {
		if (onTap != null) {
			cardIcon.onTap = delegate {
				onTap(index, card);
			};
		} else {
			cardIcon.onTap = null;
		}
		return card;
	}

	public void ValidateTeam () {
		// The result is read with the same slot indices as Setup, 0 to 5, so it must hold at least
		// six entries; currentTeam is whatever the last Setup with a non-null team stored.
		Card[] card_list = Team.GetTeamSkilledTeam(currentTeam, cardHelper);
		_ValidateFloorLimiationOnCard(card_list[0], cardIconLeader);
		_ValidateFloorLimiationOnCard(card_list[5], cardIconHelper);
		_ValidateFloorLimiationOnCard(card_list[1], cardIconMember01);
		_ValidateFloorLimiationOnCard(card_list[2], cardIconMember02);
		_ValidateFloorLimiationOnCard(card_list[3], cardIconMember03);
		_ValidateFloorLimiationOnCard(card_list[4], cardIconMember04);
	}
	void _ValidateFloorLimiationOnCard (Card target, GridViewDataCardIcon prefab) {
		// An empty slot is skipped, and its icon keeps whatever glow state it had before.
		if (target != null) {
			string errorMessage;
			// A card must pass the general arena check before any floor check runs; the error
			// message is thrown away, and only the glow shows the outcome.
			if (!ArenaManager.GetInstance().ValidateCard(target, out errorMessage)) {
				prefab.cardIcon.PlayWarningGrow();
			} else {
				// isDanUpgrade picks the selected dan floor's rules, otherwise the selected
				// regular floor's; in both cases a pass stops the glow and a failure starts it.
				if (ArenaManager.GetInstance().isDanUpgrade)	{ // 단계 승급전이면
					if (!ArenaManager.GetInstance().GetSelectedArenaDanFloor().ValidateCard(target, out errorMessage)) {
						prefab.cardIcon.PlayWarningGrow();
					} else {
						prefab.cardIcon.StopWarningGrow();
					}
				} else {
					if (!ArenaManager.GetInstance().GetSelectedArenaFloor().ValidateCard(target, out errorMessage)) {
						prefab.cardIcon.PlayWarningGrow();
					} else {
						prefab.cardIcon.StopWarningGrow();
					}
				}
			}
		}
	}

	public void LockLongTap (bool isLock) {
		// Only icons that already have an inner cardIcon are touched; the others are skipped.
		if(cardIconLeader.cardIcon != null)		cardIconLeader.cardIcon.enableLongTap	= !isLock;
		if(cardIconHelper.cardIcon != null)		cardIconHelper.cardIcon.enableLongTap	= !isLock;
		if(cardIconMember01.cardIcon != null)	cardIconMember01.cardIcon.enableLongTap	= !isLock;
		if(cardIconMember02.cardIcon != null)	cardIconMember02.cardIcon.enableLongTap	= !isLock;
		if(cardIconMember03.cardIcon != null)	cardIconMember03.cardIcon.enableLongTap	= !isLock;
		if(cardIconMember04.cardIcon != null)	cardIconMember04.cardIcon.enableLongTap	= !isLock;
	}
	public void Lock (bool isLock) {
		// Turning off each icon's collider blocks every tap, not just long taps as LockLongTap
		// does; GetComponent returning null here would throw, so each icon needs a Collider.
		cardIconLeader.transform.GetComponent<Collider>().enabled = !isLock;
		cardIconHelper.transform.GetComponent<Collider>().enabled = !isLock;
		cardIconMember01.transform.GetComponent<Collider>().enabled = !isLock;
		cardIconMember02.transform.GetComponent<Collider>().enabled = !isLock;
		cardIconMember03.transform.GetComponent<Collider>().enabled = !isLock;
		cardIconMember04.transform.GetComponent<Collider>().enabled = !isLock;
	}
	#endregion

	void OnDestroy()
	{
		// Each pooled icon is handed back to CachedCardIconManager when the panel is destroyed, so
		// the pool can give it out again.
		if (cardIconLeader != null)
		{
			ResourcesManager.CachedCardIconManager.ReleaseIcon(cardIconLeader);
		}
		if (cardIconHelper != null)
		{
			ResourcesManager.CachedCardIconManager.ReleaseIcon(cardIconHelper);
		}
		if (cardIconMember01 != null)
		{
			ResourcesManager.CachedCardIconManager.ReleaseIcon(cardIconMember01);
		}
		if (cardIconMember02 != null)
		{
			ResourcesManager.CachedCardIconManager.ReleaseIcon(cardIconMember02);
		}
		if (cardIconMember03 != null)
		{
			ResourcesManager.CachedCardIconManager.ReleaseIcon(cardIconMember03);
		}
		if (cardIconMember04 != null)
		{
			ResourcesManager.CachedCardIconManager.ReleaseIcon(cardIconMember04);
		}
	}
}
