using System.Collections.Generic;

/// <summary>
/// The result of a lucky draw as the draw screens play it: the cards drawn (the user's new cards
/// by id, and stackable monsters as plain cards), an extra card when the draw gave one, the machine
/// and its effect, and the view to return to afterwards.
/// </summary>
public class Luckydraw
{
	public TOS.DrawMachineType drawMachineType;
	public List<Card> cards = new List<Card>();
	public Card extraCard;
	public int extraStackableMonster;
	public ViewIndex afterDrawView;
	public bool isFriendPointDraw;
	public int drawMachineEffectType;
	// The draw came from a reward (not bought); the result screen returns to afterDrawView.
	public bool isRewardDraw;

	public Luckydraw(TOS.DrawMachineType drawMachineType, List<int> cardIds, List<int> stackableMonsterIds, int extraCardId, int extraStackableMonsterId,
		ViewIndex afterDrawView, bool isFriendPointDraw, int drawMachineEffectType, bool isRewardDraw)
	{
		this.drawMachineType = drawMachineType;
		this.afterDrawView = afterDrawView;
		this.isFriendPointDraw = isFriendPointDraw;
		this.drawMachineEffectType = drawMachineEffectType;
		this.isRewardDraw = isRewardDraw;
		if (cardIds != null)
		{
			foreach (int cardId in cardIds)
			{
				Card card = _UserCard(cardId);
				if (card != null)
				{
					cards.Add(card);
				}
			}
		}
		if (stackableMonsterIds != null)
		{
			foreach (int monsterId in stackableMonsterIds)
			{
				if (monsterId > 0)
				{
					cards.Add(new Card(monsterId, 1, 1));
				}
			}
		}
		extraCard = extraCardId > 0 ? _UserCard(extraCardId) : null;
		extraStackableMonster = extraStackableMonsterId;
	}

	private static Card _UserCard(int cardId)
	{
		if (Game.runtimeData == null || Game.runtimeData.user == null || Game.runtimeData.user.inventory == null)
		{
			return null;
		}
		return Game.runtimeData.user.inventory.GetCard(cardId);
	}

	public bool isMultiCards
	{
		get { return cards.Count > 1; }
	}

	public bool haveExtraCard
	{
		get { return extraCard != null || extraStackableMonster > 0; }
	}

	/// <summary>
	/// Draws with diamonds as the option says; the result plays on the draw screen and returns to
	/// currentView. Without enough diamonds the diamond shop is offered.
	/// </summary>
	public static void DiamondLuckyDraw(LuckydrawOption option, ViewIndex currentView)
	{
		_Draw(option, currentView, false);
	}

	public static void FriendPointLuckyDraw(LuckydrawOption option, ViewIndex currentView)
	{
		_Draw(option, currentView, true);
	}

	private static void _Draw(LuckydrawOption option, ViewIndex currentView, bool isFriendPointDraw)
	{
		Game.LuckyDraw(option, delegate (List<int> cardIds, int extraCardId, List<int> stackableMonsterIds, int extraStackableMonsterId)
		{
			Luckydraw luckydraw = new Luckydraw(option.drawMachineType, cardIds, stackableMonsterIds, extraCardId, extraStackableMonsterId,
				currentView, isFriendPointDraw, Game.runtimeData.drawMachineEffectType, false);
			if (luckydraw.cards.Count > 0)
			{
				Game.runtimeData.isNewCard = !Game.runtimeData.storedCollectedMonstersId.Contains(luckydraw.cards[0].monsterId);
				Game.runtimeData.AddNewCardList(luckydraw.cards[0].monsterId);
			}
			View.ViewData viewData = new View.ViewData();
			viewData.setParamObject("KEY_LUCKYDRAW_OBJECT", luckydraw);
			ViewController.SwitchView(ViewIndex.DRAWCARD_FRIEND_DRAW, viewData);
		}, delegate
		{
			if (isFriendPointDraw)
			{
				ViewController.SwitchView(currentView);
			}
			else
			{
				new DiamondRequire(delegate { ViewController.SwitchView(currentView); }, false);
			}
		});
	}
}
