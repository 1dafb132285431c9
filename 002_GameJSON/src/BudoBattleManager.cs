/*
 * Process-wide holder for tournament state, lazily created by GetInstance. Login data sets the
 * battle and reward flags, banner and message. Battle data holds the floor list and the fixed
 * monster line-up, if any, and reward data fills the score and reward items. ValidateTeam checks a
 * team plus helper against that battle data, caching the team's non-null cards first so ValidCard
 * can look for duplicates. isBudoGamePlay combines the battle flag with the runtime stage and
 * zone.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using GameJSON;
using TOS;

public class BudoBattleManager
{
	private static BudoBattleManager myInstance = null;

	public int selectedBudoBattleFloorId = 0;
	public int totalBudoPVEScore = 0;

	private bool _isRewardEnable;
	private bool _isBattleEnable;
	private bool _isStarted;
	public string bannerImgUrl = string.Empty;
	public string displayMessage = string.Empty;

	public GameJSON.BuDoBattleData budoInfo = new GameJSON.BuDoBattleData();

	public BudoRewardItem[] rewardAvailable;
	public List<Helper> helpers = new List<Helper>();

	public bool isRewardEnable
	{
		get
		{
			return _isRewardEnable;
		}
		set
		{
			this._isRewardEnable = value;
		}
	}
	public bool isBattleEnable
	{
		get
		{
			return _isBattleEnable;
		}
		set
		{
			this._isBattleEnable = value;
		}
	}
	public bool isStarted
	{
		get
		{
			return _isStarted;
		}
		set
		{
			this._isStarted = value;
		}
	}

	public GameJSON.BuDoFloorInfo[] GetBudoFloorInfo()
	{
		return budoInfo.data.budoFloorInfo;
	}

	public Floor GetSelectedFloor()
	{
		if (Game.database.floors.ContainsKey(selectedBudoBattleFloorId))
		{
			return Game.database.floors[selectedBudoBattleFloorId];
		}
		return null;
	}

	public void SetBudoBattleInfo(GameJSON.BuDoBattleData info, bool restore = false)
	{
		if (info != null)
		{
			if (!restore)
			{
				// Fresh data is saved through GameStateManager so it can be restored later;
				// restore = true applies saved data without writing it back. Null input changes
				// nothing.
				GameStateManager.Write("RUNTIME_DATA_BUDOBATTLE_INFO", JsonFx.Json.JsonWriter.Serialize(info));
			}
			budoInfo = info;
		}
	}


	public void SetBudoBattleFloorInfo(GameJSON.BuDoFloorInfo[] info, bool restore = false)
	{
		// Ignored unless battle data is already loaded, so it never creates data; the restore flag
		// is unused here.
		if (info != null && budoInfo != null && budoInfo.data != null)
		{
			budoInfo.data.budoFloorInfo = info;
		}
	}

	public void SetBudoLoginInfo(GameJSON.BudoLoginData data)
	{
		if (data != null)
		{
			this.isRewardEnable = data.rewardEnable;
			this.isBattleEnable = data.battleEnable;
			bannerImgUrl = data.imgUrl;
			displayMessage = data.message;
			this.isStarted = data.started;
		}
	}

	public void SetBudoBattleFloor(GameJSON.BuDoFloorInfo[] data, bool restore = false)
	{
		if (data != null)
		{
			// Replaces the floor array inside the current battle data, so budoInfo.data must
			// already be non-null.
			budoInfo.data.budoFloorInfo = data;
		}
	}

	public void SetRewardList(GameJSON.BudoRewardInfo json)
	{
		// Replaces the whole reward array; each entry is wrapped with the BUDO merchant type.
		totalBudoPVEScore = json.data.currentScore;
		rewardAvailable = new BudoRewardItem[json.data.rewardList.Length];
		for (int i = 0; i < json.data.rewardList.Length; i++)
		{ 
			rewardAvailable[i] = new BudoRewardItem(json.data.rewardList[i], Merchandise.MerchantType.BUDO);
		}
	}

	public bool _isInGameplay = false;
	public bool isInGameplay
	{
		get
		{
			return _isInGameplay;
		}
		set
		{
			_isInGameplay = value;
		}
	}

	public bool isBudoGamePlay
	{
		get
		{
			// True only when the battle is enabled, runtime data and a current stage exist, and
			// the current zone's type is BUDO_BATTLE.
			return isBattleEnable && Game.runtimeData != null && Game.runtimeData.currentStage != null && Game.runtimeData.currentZone.type == Zone.Type.BUDO_BATTLE;
		}
	}

	public static BudoBattleManager GetInstance()
	{
		// Created on first use and shared from then on.
		if (myInstance == null)
		{
			myInstance = new BudoBattleManager();
		}
		return myInstance;
	}

	public void EnterBuDoBattleTournamentMainView(ViewIndex viewIdentifier = ViewIndex.None)
	{
		View.ViewData viewData = new View.ViewData();
		viewData.backViewIndex = viewIdentifier;
		if (viewData.backViewIndex == ViewIndex.None)
		{
			viewData.backViewIndex = ViewIndex.SOCIAL_MENU;
		}
		ViewController.SwitchView(ViewIndex.BUDO_BATTLE_TOURNAMENT_BRACKET);
	}

	private List<Card> currTeam = new List<Card>();
	public void SetCurrTeam(Team team)
	{
		// Caches the team's non-null cards in their dictionary order; ValidCard's duplicate check
		// depends on this order.
		currTeam = team.cards.Values.ToList();
		currTeam.RemoveAll(
			delegate(Card _card)
			{
				return _card == null;
			});
	}

	public bool ValidateTeam(Team team, Card helperCard, out string error)
	{
		bool result = true;
		error = string.Empty;
		// An empty first slot fails at once with DIALOG_58, before any card is checked.
		if (team.cards[0] == null)
		{
			error = Locale.t("DIALOG_58");
			return false;
		}
		SetCurrTeam(team);
		// The full team includes the helper card. Any empty slot fails with DIALOG_1080, and any
		// failing card with DIALOG_1079, which replaces ValidCard's own error.
		var fullTeam = Team.GetTeamSkilledTeam(team, helperCard);
		for (int i = 0; i < fullTeam.Length; ++i)
		{
			if (fullTeam[i] != null)
			{
				if (!ValidCard(fullTeam[i], i, out error))
				{
					error = Locale.t("DIALOG_1079");
					return false;
				}
			}
			else
			{
				error = Locale.t("DIALOG_1080");
				return false;
			}
		}

		return result;
	}

	public bool ValidCard(Card card, int index, out string error)
	{
		error = string.Empty;
		if (card == null)
		{
			return false;
		}
		// Slot 5 passes without any check.
		if (index == 5)
		{
			return true;
		}

		if (budoInfo.data != null)
		{
			// With no fixed line-up, a monster id may appear once. When ids repeat, only the first
			// cached card with that id passes: cards 7 and 9 both with monster 100 pass for 7 and
			// fail for 9.
			if (budoInfo.data.floorEnterMonsterIds == null || budoInfo.data.floorEnterMonsterIds.Length == 0)
			{
				List<Card> findingCard = currTeam.FindAll(delegate (Card _monsterId)
				{
					return _monsterId.monsterId == card.monsterId;
				});

				if (findingCard.Count > 1)
				{
					return findingCard[0].cardId == card.cardId;
				}
				else
				{
					return true;
				}
			}
			else
			{
				// With a fixed line-up, slot i must hold exactly floorEnterMonsterIds[i].
				return (budoInfo.data.floorEnterMonsterIds[index] == card.monsterId);
			}
		}
		else return true;
	}

	public void SetCurrentScoreValue()
	{
		if (GetInstance().isBattleEnable && GetInstance().isInGameplay)
		{
		}
	}

	public void GetBudoHelper(System.Action<List<Helper>> onSuccess, System.Action onFail)
	{
		Game.GetBudoHelperList(selectedBudoBattleFloorId, onSuccess, onFail);
	}


}
