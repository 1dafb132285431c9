/*
 * Shows the result of the previous arena season: rank group, ranking, score, and a claim button
 * tied to two chests. Setup reads ArenaManager.rewardHistory, fills the labels and sets the claim
 * button to one of three states: nothing to claim, already claimed, or claimable. One tap handler
 * is shared by the claim button and both chests. On success it starts GetReward, which opens the
 * standard chest, plays its merged rewards as cut scenes, then opens the random chest and plays
 * the rewards from ArenaManager.claimedChestReward. A three-tab top bar moves to the current
 * season and combat reward views.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameStat = TOSGameConfig.GameStat;

public class Arena_LastSeason_View : Arena_ListPrefab_View 
{
	/// <summary>
	/// Sprite ids: disableId greys out the claim button, and ChestRdmOpen is the opened look of the
	/// random chest.
	/// </summary>
	public int disableId;
	public int ChestAllOpen;
	public int ChestRdmOpen;
	
    public Button left_btn;
    public Button center_btn;
    public Button right_btn;
	public Button get_btn;
	public Button box_btn;
    public TextContent left_lbl;
    public TextContent center_lbl;
    public TextContent right_lbl;
	public TextContent get_lbl;
	public tk2dSprite TreasureBox;
		
	public Button ChestAllBtn;
	public Button ChestRdmBtn;
	public tk2dSprite ChestAll;
	public tk2dSprite ChestRdm;
	
	public TextContent thisSeasonRankGp;
	public TextContent rankGp;
	public TextContent ranking;
	public TextContent rankScore;
	public tk2dSprite rankGpIcon;
    
    public Arena_EnemyAttributeDescriptionDialog infoDialog;
    public Arena_ChestReward chestReward;
    
	public Transform multiButtonTopMenuBarContainer_T;
    public Arena_MultiButtonTopMenuBar multiButtonTopMenuBar;

	/// <summary>
	/// Standard rewards built from rewardHistory in Setup. GetReward plays them, and
	/// EliminateDuplicateReward adds merged amounts into these same Reward objects.
	/// </summary>
	public List<Reward> rewardList;
	public Transform IconContainer;

	/// <summary>
	/// Arena level from rewardHistory.rank. Wherever it is used, a value of 0 is shown as level 1.
	/// </summary>
	public int gp;

    public Arena_LastSeason_View() : base() { }
	
    public override void InfoPressed() {
        // Info 說明
        PresetDialog.Show.Arena_ArenaDescription(() => 
        { }, "DIALOG_516");
    }
    
	public override void Setup(View.ViewData data = null)
	{
		base.Setup(data);
		rewardList = new List<Reward>();
        
        _titleName = Locale.t("MENU_43");     
        
        get_lbl.Text = Locale.t("LABEL_1232");      // 呼叫伺服器回報已獲取
        thisSeasonRankGp.Text = Locale.t("LABEL_1207");
        // A rank of 0 is treated as 1 here and again for the class icon and the chest sprites.
        gp = ArenaManager.GetInstance().rewardHistory.rank;
		rankGp.Text = Locale.t("ARENA_LEVEL_" + (gp == 0 ? 1 : gp));        
        
		rankGpIcon.SetSprite(ArenaManager.GetInstance().GetClassSpriteName(ArenaManager.GetInstance().GetClassByRank(gp == 0 ? 1 : gp, false)));
		// Puts the icon 15 units to the left of the label's x position minus the text width, so it
		// sits next to the text.
		rankGpIcon.gameObject.transform.localPosition = new Vector3(rankGp.localPositionX - rankGp.GetTextWidth() - 15, rankGpIcon.gameObject.transform.localPosition.y,rankGpIcon.gameObject.transform.localPosition.z);
		ranking.Text = string.Empty;
		int tempRank = ArenaManager.GetInstance().rewardHistory.playerRank;
		// 0 shows "-----", 42 shows "00042" (five digits with zero padding), and anything above
		// 100000 shows "100000+".
		string rank = tempRank == 0 ? "-----" : (tempRank > 100000 ? "100000+" : tempRank.ToString("D5"));
		ranking.Text += rank;
		
		rankScore.Text = ArenaManager.GetInstance().rewardHistory.score.ToString();
		// The chest sprite name is the class index plus one; class 2 gives "BoxClose_3".
		ChestAll.SetSprite("BoxClose_" + (ArenaManager.GetInstance().GetClassByRank(gp == 0 ? 1 : gp, false) + 1));
		
		multiButtonTopMenuBar = ResourcesManager.PrefabLoader.Load<Arena_MultiButtonTopMenuBar>(ResourcesManager.PrefabLoader.ID.Arena_ThreeButtonTopMenuBar_Prefab, multiButtonTopMenuBarContainer_T);
		// Three tabs, with the first (this view) lit.
		multiButtonTopMenuBar.Setup(new string[3]{Locale.t("LABEL_1201"), Locale.t("LABEL_1202"), Locale.t("LABEL_1203")}, TopButtonOnTapAction, new bool[]{true, false, false});
		
		float chestIconOffset = -85;
		if(ArenaManager.GetInstance().rewardHistory != null && ArenaManager.GetInstance().rewardHistory.standardReward != null)
		{
			foreach(GameJSON.Reward rwd in ArenaManager.GetInstance().rewardHistory.standardReward)
			{
				Reward reward = new Reward(rwd);
				rewardList.Add(reward);
			}
		}
		// There are no standard rewards and no chest rewards, so the button is only greyed out and
		// gets no tap handler.
		if(rewardList.Count == 0 && (ArenaManager.GetInstance().rewardHistory.chestReward == null || ArenaManager.GetInstance().rewardHistory.chestReward.Length == 0))
		{
			get_btn.GetComponent<tk2dSprite>().SetSprite(disableId);
			get_btn.enableHover = false;
		}
		else if(ArenaManager.GetInstance().rewardHistory.claimed == 1)
		{
			// Already claimed: the button is greyed out and both chests are shown open.
			get_btn.GetComponent<tk2dSprite>().SetSprite(disableId);
			get_btn.enableHover = false;
			ChestAll.SetSprite("BoxOpen_" + (ArenaManager.GetInstance().GetClassByRank(gp == 0 ? 1 : gp, false) + 1));
			ChestRdm.SetSprite(ChestRdmOpen);
		}
		else 
		{
			// On success, taps are cleared on the claim button and both chests before the
			// animation starts, so the reward cannot be claimed again. On failure, a network
			// dialog appears, and when it closes the view switches to the arena menu with the
			// world map as its back target.
			get_btn.onTap = ()=>
			{
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				Game.ClaimArenaReward(()=>
				{
					ChestAllBtn.CleanTap();
					ChestRdmBtn.CleanTap();
					get_btn.CleanTap();
					get_btn.GetComponent<tk2dSprite>().SetSprite(disableId);
					get_btn.enableHover = false;
					StartCoroutine(GetReward());
				}, 
				()=>
				{
					PresetDialog.Create.Network_Failed(()=>
					{
						View.ViewData viewData = new View.ViewData();
						viewData.backViewIndex = ViewIndex.WORLDMAP_WORLD_MAP;
						ViewController.SwitchView(ViewIndex.ARENA_MENU, viewData);
					});
				});
			};
			// The chests share the same handler, so tapping either one claims the reward.
			ChestAllBtn.onTap = get_btn.onTap;
			ChestRdmBtn.onTap = get_btn.onTap;
		}
	}
	
	public override bool ShouldEnterScene()
	{
		// Resets the saved award tab to 0, so the menu's reward button opens this view again next
		// time.
		Game.Config.arenaAwardViewIndex = 0;
		return base.ShouldEnterScene();
	}

	/// <summary>
	/// Index 0 is this view and does nothing. Index 1 switches to the current season view. Index 2
	/// fetches the merchant list first and opens combat rewards only on success; a failure is
	/// ignored. The back target of this view is passed along.
	/// </summary>
	private void TopButtonOnTapAction(int buttonIndex)
	{
		switch(buttonIndex)
		{
		case 0:
			break;
		case 1:
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			View.ViewData data = new View.ViewData();
			data.backViewIndex = this.backViewIndex;
			ViewController.SwitchView(ViewIndex.ARENA_CURRENT_SEASON, data);
			break;
		case 2:
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			Game.GetArenaMerchantList(()=>
			{
				View.ViewData data1 = new View.ViewData();
				data1.backViewIndex = this.backViewIndex;
				ViewController.SwitchView(ViewIndex.ARENA_COMBAT_REWARD, data1);
			}, 
			()=>
			{
			});
			break;
		}
	}
	
	public override void BackPressed()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		// A back index of 0 falls back to the arena menu.
		ViewController.SwitchView((int)(this.backViewIndex) == 0 ? ViewIndex.ARENA_MENU : this.backViewIndex);
		base.BackPressed();
	}
	
	/// <summary>
	/// Waits one frame, then opens the standard chest. The cut scenes and the random chest run only
	/// when rewardList has entries; if it is empty, the random chest stays closed and no cut scene
	/// plays.
	/// </summary>
	public IEnumerator GetReward()
	{
		yield return null;
		//開啟寶箱
		StartCoroutine(OpenBox(ChestAll, "BoxOpen_" + (ArenaManager.GetInstance().GetClassByRank(gp == 0 ? 1 : gp, false) + 1), () => 
		{
			if(rewardList.Count > 0)
			{
				List<Reward> tempRewards = EliminateDuplicateReward(rewardList);
				CreateCutScene(tempRewards.ToArray(), tempRewards.Count - 1, () =>
				{
					StartCoroutine(OpenBox(ChestRdm, ChestRdmOpen, () =>
					{
						List<Reward> tempRdmRewards = new List<Reward>();
						foreach(GameJSON.Reward rwd in ArenaManager.GetInstance().claimedChestReward)
						{
							tempRdmRewards.Add(new Reward(rwd));
						}
						List<Reward> tempRdmRewards2 = EliminateDuplicateReward(tempRdmRewards);
						CreateCutScene(tempRdmRewards2.ToArray(), tempRdmRewards2.Count - 1, null, false);
					}));
				});
			}
		}));
	}
	
	/// <summary>
	/// Merges each reward into the first earlier entry that matches, or adds it if none matches.
	/// CARD and CARD_UNCOLLECTED count as one type. For cards, two IDs from the same soul stone
	/// group merge even if the IDs differ; otherwise, equal IDs merge. Quantities are added to the
	/// existing entry. Skins, crafts, rune items and wallpapers with the same ID are dropped as
	/// duplicates without adding anything. Any other type merges by adding rewardValue. Example:
	/// soul stones from one group with quantities 1 and 2 become one entry with quantity 3.
	/// </summary>
	private List<Reward> EliminateDuplicateReward(List<Reward> rewardList)
	{
		List<Reward> tempRewardList = new List<Reward>();
		for(int k = 0; k < rewardList.Count; k++)
		{
			Reward reward = rewardList[k];
			//把一樣 type 跟 id 都相同的道具給重疊起來
			bool same = false;
			for(int a = 0; a < tempRewardList.Count; a++)
			{
				if(tempRewardList[a].rewardType == reward.rewardType || 
						(tempRewardList[a].rewardType == TOS.RewardType.CARD && reward.rewardType == TOS.RewardType.CARD_UNCOLLECTED)
						|| (tempRewardList[a].rewardType == TOS.RewardType.CARD_UNCOLLECTED && reward.rewardType == TOS.RewardType.CARD))
				{
					if(reward.rewardType == TOS.RewardType.CARD || reward.rewardType == TOS.RewardType.CARD_UNCOLLECTED)
					{
						if(Reward.millionsoulStoneID.Contains(tempRewardList[a].rewardValue) && Reward.millionsoulStoneID.Contains(reward.rewardValue))
						{						// 含有同樣的類型魔石就疊加數量並且不 ADD
							same = true;
							tempRewardList[a].rewardQuantity += reward.rewardQuantity;
							break;
						}
						else if(Reward.thoudsandsoulStoneID.Contains(tempRewardList[a].rewardValue) && Reward.thoudsandsoulStoneID.Contains(reward.rewardValue))
						{						// 含有同樣的類型魔石就疊加數量並且不 ADD
							same = true;
							tempRewardList[a].rewardQuantity += reward.rewardQuantity;
							break;
						}
						else if(Reward.mediumsoulStoneID.Contains(tempRewardList[a].rewardValue) && Reward.mediumsoulStoneID.Contains(reward.rewardValue))
						{						// 含有同樣的類型魔石就疊加數量並且不 ADD
							same = true;
							tempRewardList[a].rewardQuantity += reward.rewardQuantity;
							break;
						}
						else if(Reward.smallsoulStoneID.Contains(tempRewardList[a].rewardValue) && Reward.smallsoulStoneID.Contains(reward.rewardValue))
						{						// 含有同樣的類型魔石就疊加數量並且不 ADD
							same = true;
							tempRewardList[a].rewardQuantity += reward.rewardQuantity;
							break;
						}
						else if(tempRewardList[a].rewardValue == reward.rewardValue)
						{				// 不包含魔石不同的 ID 就直接 ADD
							same = true;
							tempRewardList[a].rewardQuantity += reward.rewardQuantity;
							break;
						}
					}
					else if(reward.rewardType == TOS.RewardType.MONSTER_SKIN || reward.rewardType == TOS.RewardType.DRAGON_CRAFT
							|| reward.rewardType == TOS.RewardType.RUNE_ESSENCE || reward.rewardType == TOS.RewardType.RUNE_CUSTOM || reward.rewardType == TOS.RewardType.WALLPAPER)
					{
						//這幾個只會送數量1,2個一樣id的時候就不加
						if(tempRewardList[a].rewardValue == reward.rewardValue)
						{
							same = true;
							break;
						}
					}
					else
					{
						same = true;
						tempRewardList[a].rewardValue += reward.rewardValue;
						break;
					}
				}
			}
			if(!same)	
			{
				tempRewardList.Add(reward);
			}
		}
		return tempRewardList;
	}
	
	/// <summary>
	/// Plays rewards[times] down to rewards[0], one after another; each cut scene's callback starts
	/// the next, and onComplete runs after index 0. A call with 3 rewards and times 2 plays indices
	/// 2, 1, 0. A negative times value, as when a list is empty, calls onComplete at once.
	/// firstChest is passed through to every cut scene.
	/// </summary>
	public void CreateCutScene(Reward[] rewards, int times, System.Action onComplete = null, bool firstChest = true)
	{
		if(times < 0)
		{
			if(onComplete != null)
			{
				onComplete();
			}
		}
		else
		{
			rewards[times].CreateCutScene(()=>
			{
				if(times - 1 >= 0)
				{
					CreateCutScene(rewards, times - 1, onComplete, firstChest);
					
				}
				else
				{
					if(onComplete != null)
					{
						onComplete();
					}
				}
			}, firstChest, false);
		}
	}
	
	///寶箱動畫
	public IEnumerator OpenBox(tk2dSprite target, int openChestSprite, System.Action onComplete = null)
	{
		AudioController.sfx.Play(TOS.SfxId.LOADING_MINIGAME_3);
		target.GetComponent<MiniGameMoney_Animation>().Vibrate(180, 1.0f, 0.1f, 5.0f);
		target.GetComponent<MiniGameMoney_Animation>().StartAnim();
		while(TreasureBox.GetComponent<MiniGameMoney_Animation>().type != MiniGameMoney_Animation.Type.NONE)
		{
			yield return null;
		}
		target.SetSprite(openChestSprite);
		if(onComplete != null)
		{
			onComplete();
		}
	}
	
	///寶箱動畫
	public IEnumerator OpenBox(tk2dSprite target, string openChestSprite, System.Action onComplete = null)
	{
		AudioController.sfx.Play(TOS.SfxId.LOADING_MINIGAME_3);
		target.GetComponent<MiniGameMoney_Animation>().Vibrate(180, 1.0f, 0.1f, 5.0f);
		target.GetComponent<MiniGameMoney_Animation>().StartAnim();
		while(TreasureBox.GetComponent<MiniGameMoney_Animation>().type != MiniGameMoney_Animation.Type.NONE)
		{
			yield return null;
		}
		target.SetSprite(openChestSprite);
		if(onComplete != null)
		{
			onComplete();
		}
	}
	
}
