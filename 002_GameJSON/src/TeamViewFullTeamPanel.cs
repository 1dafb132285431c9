/*
 * Shows a team as six card icons: the leader in slot 0, members in slots 1 to 4 and the helper in
 * slot 5. Each icon is taken lazily from the shared card icon cache the first time its slot is
 * used, and it is given back in OnDestroy. Setup stores the team and the cards, whose setters
 * rebuild the icons. The Validate methods then mark icons with a warning glow using floor, guild
 * warfare or BuDo battle rules, so Setup must run first to set currentTeam.
 */
using UnityEngine;
using System;

public class TeamViewFullTeamPanel: iMonoBehaviour
{
  public Transform leaderIconContainer_T;
  public Transform helperIconContainer_T;
  public Transform member01IconContainer_T;
  public Transform member02IconContainer_T;
  public Transform member03IconContainer_T;
  public Transform member04IconContainer_T;

  /// <summary>
  /// Cards now shown per slot. Each one is written through its property so that the icon stays in
  /// step.
  /// </summary>
  private Card _cardLeader;
  private Card _cardHelper;
  private Card _cardMember01;
  private Card _cardMember02;
  private Card _cardMember03;
  private Card _cardMember04;
  /// <summary>
  /// Icons taken from the cache; each stays null until its matching cardIcon property is first
  /// read.
  /// </summary>
  private GridViewDataCardIcon _cardIconLeader;
  private GridViewDataCardIcon _cardIconHelper;
  private GridViewDataCardIcon _cardIconMember01;
  private GridViewDataCardIcon _cardIconMember02;
  private GridViewDataCardIcon _cardIconMember03;
  private GridViewDataCardIcon _cardIconMember04;

  /// <summary>
  /// Team from the last Setup call with a non-null team. The Validate methods read it together with
  /// the helper card.
  /// </summary>
  private Team currentTeam;

  /// <summary>
  /// Setting the card rebuilds the icon. A null card shows an empty NONE icon; otherwise the icon
  /// is built from the card with an init action that shows CD in the middle text and the level at
  /// the bottom, and hides the favourite marker. The other five card properties do the same for
  /// their slots.
  /// </summary>
  public Card cardLeader
  {
    get { return _cardLeader; }
    set
    {
      _cardLeader = value;
      if (value == null)
      {
        cardIconLeader.Init(new DataCardIcon(DataCardIcon.Type.NONE));
      }
      else
      {
        var data = new DataCardIcon(value);
        data.SetInitAction((data1, prefab) =>
        {
          prefab.SetMidText(GridViewDataCardIcon.MidTextType.CD);
          prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
          prefab.addOn.myFav.gameObject.SetActive(false);
        });

        cardIconLeader.Init(data);
      }
    }
  }

  public Card cardHelper
  {
    get { return _cardHelper; }
    set
    {
      _cardHelper = value;
      if (value == null)
      {
        cardIconHelper.Init(new DataCardIcon(DataCardIcon.Type.NONE));
      }
      else
      {
        var data = new DataCardIcon(value);
        data.SetInitAction((data1, prefab) =>
        {
          prefab.SetMidText(GridViewDataCardIcon.MidTextType.CD);
          prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
          prefab.addOn.myFav.gameObject.SetActive( false);
        });

        cardIconHelper.Init(data);
      }
    }
  }

  public Card cardMember01
  {
    get { return _cardMember01; }
    set
    {
      _cardMember01 = value;
      if (value == null)
      {
        cardIconMember01.Init(new DataCardIcon(DataCardIcon.Type.NONE));
      }
      else
      {
        var data = new DataCardIcon(value);
        data.SetInitAction((data1, prefab) =>
        {
          prefab.SetMidText(GridViewDataCardIcon.MidTextType.CD);
          prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
          prefab.addOn.myFav.gameObject.SetActive( false);
        });

        cardIconMember01.Init(data);
      }
    }
  }

  public Card cardMember02
  {
    get { return _cardMember02; }
    set
    {
      _cardMember02 = value;
      if (value == null)
      {
        cardIconMember02.Init(new DataCardIcon(DataCardIcon.Type.NONE));
      }
      else
      {
        var data = new DataCardIcon(value);
        data.SetInitAction((data1, prefab) =>
        {
          prefab.SetMidText(GridViewDataCardIcon.MidTextType.CD);
          prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
          prefab.addOn.myFav.gameObject.SetActive( false);
        });

        cardIconMember02.Init(data);
      }
    }
  }

  public Card cardMember03
  {
    get { return _cardMember03; }
    set
    {
      _cardMember03 = value;
      if (value == null)
      {
        cardIconMember03.Init(new DataCardIcon(DataCardIcon.Type.NONE));
      }
      else
      {
        var data = new DataCardIcon(value);
        data.SetInitAction((data1, prefab) =>
        {
          prefab.SetMidText(GridViewDataCardIcon.MidTextType.CD);
          prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
          prefab.addOn.myFav.gameObject.SetActive( false);
        });

        cardIconMember03.Init(data);
      }
    }
  }

  public Card cardMember04
  {
    get { return _cardMember04; }
    set
    {
      _cardMember04 = value;
      if (value == null)
      {
        cardIconMember04.Init(new DataCardIcon(DataCardIcon.Type.NONE));
      }
      else
      {
        var data = new DataCardIcon(value);
        data.SetInitAction((data1, prefab) =>
        {
          prefab.SetMidText(GridViewDataCardIcon.MidTextType.CD);
          prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
          prefab.addOn.myFav.gameObject.SetActive( false);
        });

        cardIconMember04.Init(data);
      }
    }
  }

  /// <summary>
  /// The first read takes an icon from the cache under leaderIconContainer_T and runs Setup once;
  /// later reads return the same icon. The other five icon properties follow this pattern with
  /// their own containers.
  /// </summary>
  private GridViewDataCardIcon cardIconLeader
  {
    get
    {
      if (_cardIconLeader == null)
      {
        _cardIconLeader = ResourcesManager.CachedCardIconManager.GetIcon(leaderIconContainer_T);
        _cardIconLeader.Setup();
      }
      return _cardIconLeader;
    }
  }

  private GridViewDataCardIcon cardIconHelper
  {
    get
    {
      if (_cardIconHelper == null)
      {
        _cardIconHelper = ResourcesManager.CachedCardIconManager.GetIcon(helperIconContainer_T);
        _cardIconHelper.Setup();
      }
      return _cardIconHelper;
    }
  }

  private GridViewDataCardIcon cardIconMember01
  {
    get
    {
      if (_cardIconMember01 == null)
      {
        _cardIconMember01 = ResourcesManager.CachedCardIconManager.GetIcon(member01IconContainer_T);
        _cardIconMember01.Setup();
      }
      return _cardIconMember01;
    }
  }

  private GridViewDataCardIcon cardIconMember02
  {
    get
    {
      if (_cardIconMember02 == null)
      {
        _cardIconMember02 = ResourcesManager.CachedCardIconManager.GetIcon(member02IconContainer_T);
        _cardIconMember02.Setup();
      }
      return _cardIconMember02;
    }
  }

  private GridViewDataCardIcon cardIconMember03
  {
    get
    {
      if (_cardIconMember03 == null)
      {
        _cardIconMember03 = ResourcesManager.CachedCardIconManager.GetIcon(member03IconContainer_T);
        _cardIconMember03.Setup();
      }
      return _cardIconMember03;
    }
  }

  private GridViewDataCardIcon cardIconMember04
  {
    get
    {
      if (_cardIconMember04 == null)
      {
        _cardIconMember04 = ResourcesManager.CachedCardIconManager.GetIcon(member04IconContainer_T);
        _cardIconMember04.Setup();
      }
      return _cardIconMember04;
    }
  }

  /// <summary>
  /// Does nothing for a null team, which keeps what was shown. Members are set only for keys
  /// present in team.cards, so a missing slot keeps its previous card and icon. Passing no onTap
  /// clears any tap handler left by the other overload. The helper is set even when it is null,
  /// which shows an empty icon.
  /// </summary>
  public void Setup(Team team, Card helperCard)
  {
    if (team != null)
    {
      currentTeam = team;
      cardLeader = _SetupItem(0, team.leaderCard, cardIconLeader);
      cardHelper = _SetupItem(5, helperCard, cardIconHelper);
      if (team.cards.ContainsKey(1))
      {
        cardMember01 = _SetupItem(1, team.cards[1], cardIconMember01);
      }
      if (team.cards.ContainsKey(2))
      {
        cardMember02 = _SetupItem(2, team.cards[2], cardIconMember02);
      }
      if (team.cards.ContainsKey(3))
      {
        cardMember03 = _SetupItem(3, team.cards[3], cardIconMember03);
      }
      if (team.cards.ContainsKey(4))
      {
        cardMember04 = _SetupItem(4, team.cards[4], cardIconMember04);
      }
    }
  }

  /// <summary>
  /// Reads team.cards[1] to [4] without checking keys, so all four must be present. Each icon's tap
  /// reports its slot index and card to onTap.
  /// </summary>
  public void Setup(Team team, Card helperCard, Action<int, Card> onTap)
  {
    if (team != null)
    {
      currentTeam = team;
      cardLeader = _SetupItem(0, team.leaderCard, cardIconLeader, onTap);
      cardHelper = _SetupItem(5, helperCard, cardIconHelper, onTap);
      cardMember01 = _SetupItem(1, team.cards[1], cardIconMember01, onTap);
      cardMember02 = _SetupItem(2, team.cards[2], cardIconMember02, onTap);
      cardMember03 = _SetupItem(3, team.cards[3], cardIconMember03, onTap);
      cardMember04 = _SetupItem(4, team.cards[4], cardIconMember04, onTap);
    }
  }

  /// <summary>
  /// Only wires the tap and returns card unchanged. The caller assigns the result to the card
  /// property, which rebuilds the icon. The lambda captures the index and card from this call.
  /// </summary>
  private Card _SetupItem(int index, Card card, GridViewDataCardIcon cardIcon, Action<int, Card> onTap = null)
  {
    if (onTap != null)
    {
      cardIcon.onTap = () => { onTap(index, card); };
    }
    else
    {
      cardIcon.onTap = null;
    }

    return card;
  }

  /// <summary>
  /// The array's indexes match the icons: 0 is the leader, 1-4 are the members and 5 is the helper.
  /// The per-card checks run first, then the team check, which can only add warnings to the leader
  /// and helper.
  /// </summary>
  public void ValidateFloorLimitation(Floor floor)
  {
    Card[] cards = Team.GetCardArray(currentTeam, cardHelper);
    _ValidateFloorLimiationOnCard(floor, cards[0], cardIconLeader);
    _ValidateFloorLimiationOnCard(floor, cards[5], cardIconHelper);
    _ValidateFloorLimiationOnCard(floor, cards[1], cardIconMember01);
    _ValidateFloorLimiationOnCard(floor, cards[2], cardIconMember02);
    _ValidateFloorLimiationOnCard(floor, cards[3], cardIconMember03);
    _ValidateFloorLimiationOnCard(floor, cards[4], cardIconMember04);
    _ValidateFloorLimiationOnTeam(floor, cards);
  }

  /// <summary>
  /// A card gets a warning glow if the floor rejects it or the current stage reports it as a
  /// repeatable monster; otherwise its glow stops. A null card leaves its icon as it was, and the
  /// message from ValidateCard is not used.
  /// </summary>
  private void _ValidateFloorLimiationOnCard(Floor floor, Card target, GridViewDataCardIcon prefab)
  {
    if (target != null)
    {
      string msg;
      if (!floor.ValidateCard(target, out msg))
      {
        prefab.cardIcon.PlayWarningGrow();
      }
      else if (Game.runtimeData.currentStage.IsRepeatableMonster(target))
      {
        prefab.cardIcon.PlayWarningGrow();
      }
      else
      {
        prefab.cardIcon.StopWarningGrow();
      }
    }
  }

  /// <summary>
  /// A failure marks both the leader and the helper. Success does nothing, so glows set by the
  /// per-card checks stay.
  /// </summary>
  private void _ValidateFloorLimiationOnTeam(Floor floor, Card[] teamCards)
  {
    string msg;
    bool ok = floor.ValidateHelper(teamCards[0], teamCards[5], out msg);
    if (!ok)
    {
      cardIconLeader.cardIcon.PlayWarningGrow();
      cardIconHelper.cardIcon.PlayWarningGrow();
    }
  }

  /// <summary>
  /// Slots whose icon has no cardIcon are skipped. Reading the properties acquires icons for slots
  /// that were never used.
  /// </summary>
  public void LockLongTap(bool isLock)
  {
    if (cardIconLeader.cardIcon != null)
      cardIconLeader.cardIcon.enableLongTap = !isLock;
    if (cardIconHelper.cardIcon != null)
      cardIconHelper.cardIcon.enableLongTap = !isLock;
    if (cardIconMember01.cardIcon != null)
      cardIconMember01.cardIcon.enableLongTap = !isLock;
    if (cardIconMember02.cardIcon != null)
      cardIconMember02.cardIcon.enableLongTap = !isLock;
    if (cardIconMember03.cardIcon != null)
      cardIconMember03.cardIcon.enableLongTap = !isLock;
    if (cardIconMember04.cardIcon != null)
      cardIconMember04.cardIcon.enableLongTap = !isLock;
  }

  /// <summary>
  /// Uses Team.GetTeamSkilledTeam rather than GetCardArray, and checks all six slots against the
  /// guild warfare manager only.
  /// </summary>
  public void ValidateGuildWarfareTeam()
  {
    Card[] cards = Team.GetTeamSkilledTeam(currentTeam, cardHelper);
    _ValidateFloorLimiationOnCard(cards[0], cardIconLeader);
    _ValidateFloorLimiationOnCard(cards[5], cardIconHelper);
    _ValidateFloorLimiationOnCard(cards[1], cardIconMember01);
    _ValidateFloorLimiationOnCard(cards[2], cardIconMember02);
    _ValidateFloorLimiationOnCard(cards[3], cardIconMember03);
    _ValidateFloorLimiationOnCard(cards[4], cardIconMember04);
  }

  /// <summary>
  /// Overload without a floor: the icon glows when the guild warfare manager rejects the card, and
  /// the glow stops otherwise. Null cards are skipped.
  /// </summary>
  private void _ValidateFloorLimiationOnCard(Card target, GridViewDataCardIcon prefab)
  {
    if (target != null)
    {
      string msg;
      if (!GuildWarfareManager.GetInstance().ValidCard(target, out msg))
      {
        prefab.cardIcon.PlayWarningGrow();
      }
      else
      {
        prefab.cardIcon.StopWarningGrow();
      }
    }
  }

  /// <summary>
  /// The manager receives currentTeam before the slot checks, and ValidCard also gets each slot
  /// index. The helper slot 5 is not checked, so its icon keeps whatever glow it had.
  /// </summary>
  public void ValidateBuDoBattleTeam()
  {
    Card[] cards = Team.GetTeamSkilledTeam(currentTeam, cardHelper);
    BudoBattleManager.GetInstance().SetCurrTeam(currentTeam);
    _ValidateFloorLimiationOnBuDoBattleCard(cards[0], 0, cardIconLeader);
    _ValidateFloorLimiationOnBuDoBattleCard(cards[1], 1, cardIconMember01);
    _ValidateFloorLimiationOnBuDoBattleCard(cards[2], 2, cardIconMember02);
    _ValidateFloorLimiationOnBuDoBattleCard(cards[3], 3, cardIconMember03);
    _ValidateFloorLimiationOnBuDoBattleCard(cards[4], 4, cardIconMember04);
  }

  private void _ValidateFloorLimiationOnBuDoBattleCard(Card target, int index, GridViewDataCardIcon prefab)
  {
    if (target != null)
    {
      string msg;
      if (!BudoBattleManager.GetInstance().ValidCard(target, index, out msg))
      {
        prefab.cardIcon.PlayWarningGrow();
      }
      else
      {
        prefab.cardIcon.StopWarningGrow();
      }
    }
  }

  /// <summary>
  /// Disables or enables the collider on each icon object. This also acquires any icon not yet
  /// taken.
  /// </summary>
  public void Lock(bool isLock)
  {
    cardIconLeader.GetComponent<Collider>().enabled = !isLock;
    cardIconHelper.GetComponent<Collider>().enabled = !isLock;
    cardIconMember01.GetComponent<Collider>().enabled = !isLock;
    cardIconMember02.GetComponent<Collider>().enabled = !isLock;
    cardIconMember03.GetComponent<Collider>().enabled = !isLock;
    cardIconMember04.GetComponent<Collider>().enabled = !isLock;
  }

  /// <summary>
  /// Reading each property acquires an icon for slots that were never used, so all six slots hand
  /// an icon back to the cache here.
  /// </summary>
  private void OnDestroy()
  {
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
