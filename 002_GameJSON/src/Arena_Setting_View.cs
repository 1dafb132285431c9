/*
 * Shows the player's arena profile summary: the helper card icon, name, level with an optional
 * sub-level, zone with a class icon, rank, score, win ratio and a count. Setup fills every label
 * from Game.runtimeData and ArenaManager's arenaUser. The talent button opens the default defense
 * team setting with "isDefault" set. WillEnter loads the UI textures listed in liquidableAssets,
 * and OnDestroy unloads them. OnEnter centers the container on the safe area.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Arena_Setting_View : Arena_ListPrefab_View
{

	public UnityEngine.GameObject     container_GO;

	public UnityEngine.Transform     help_T;

	public CardIcon     helperIcon;

	public TextContent     username_TC;

	public TextContent     LvLbl_TC;

	public TextContent     LvValue_TC;

	public Button     talent_Btn;

	public TextContent     talent_TC;

	public TextContent     ZoneLbl_TC;

	public TextContent     ZoneValue_TC;

	public TextContent     RankLbl_TC;

	public TextContent     RankValue_TC;

	public TextContent     ScoreLbl_TC;

	public TextContent     ScoreValue_TC;

	public TextContent     RatioLbl_TC;

	public TextContent     RatioValue_TC;

	public TextContent     KingsLbl_TC;

	public TextContent     KingsValue_TC;

	public tk2dSprite     RankGpIcon;

	/// <summary>
	/// Filled in the constructor with seven entries keyed 0 to 6.
	/// </summary>
	public Dictionary<int, int>     RankGpDict;

		public Arena_Setting_View()
	{
		Dictionary<int, int>     gpByRank     = new Dictionary<int, int>();
		gpByRank.Add(0, 25);
		gpByRank.Add(1, 26);
		gpByRank.Add(2, 29);
		gpByRank.Add(3, 23);
		gpByRank.Add(4, 28);
		gpByRank.Add(5, 30);
		gpByRank.Add(6, 25);
		this.RankGpDict = gpByRank;
	}

	public override void InfoPressed()
	{
		PresetDialog.Show.Arena_ArenaDescription(delegate()
		{
		}, "DIALOG_517");
	}

	public override void Setup(View.ViewData data = null)
	{
		base.Setup(data);
		this._titleName = Locale.t("LABEL_1174");
		this.helperIcon = CardIcon.Create(Game.runtimeData.user.helperCard, this.help_T);
		this.username_TC.Text = Game.runtimeData.user.name;
		this.LvLbl_TC.Text = Locale.t("LABEL_222_1");
		this.LvValue_TC.Text = ArenaManager.GetInstance().arenaUser.level.ToString();

		// The sub-level translation is added in parentheses only when the sub-level is above 0,
		// giving something like "12 (...)".
		if (ArenaManager.GetInstance().arenaUser.subLevel.level > 0)
		{
			this.LvValue_TC.Text += " (" + ArenaManager.GetInstance().GetDanLevelTranslation(-1) + ")";
		}

		this.talent_Btn.onTap = delegate
		{
			View.ViewData viewData     = new View.ViewData();
			viewData.setParamObject("isDefault", true);
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			ViewController.SwitchView(ViewIndex.ARENA_DEFAULT_DEFENSE_TEAM_SETTING, viewData);
		};
		this.ZoneLbl_TC.Text = Locale.t("LABEL_1170");
		int detailedRank = ArenaManager.GetInstance().arenaUser.playerDetailedRank;
		// A detailed rank of 0 is shown as 1, both for the zone text key and for the class icon.
		if (detailedRank == 0)
		{
			detailedRank = 1;
		}
		this.ZoneValue_TC.Text = Locale.t("ARENA_LEVEL_" + detailedRank);
		this.RankGpIcon.SetSprite(ArenaManager.GetInstance().GetClassSpriteName(ArenaManager.GetInstance().GetClassByRank(detailedRank, false)));
		// Places the icon 15 units left of the zone text, using the label's x minus its text
		// width. For example, x 200 and width 80 give 105.
		this.RankGpIcon.gameObject.transform.localPosition = new Vector3(this.ZoneValue_TC.localPositionX - this.ZoneValue_TC.GetTextWidth() - 15f, this.RankGpIcon.gameObject.transform.localPosition.y, this.RankGpIcon.gameObject.transform.localPosition.z);
		this.RankLbl_TC.Text = Locale.t("LABEL_468");
		int rank = ArenaManager.GetInstance().arenaUser.playerRank;
		// Rank 0 shows "-----". Ranks up to 100000 are zero-padded to five digits, so 42 shows
		// "00042". Anything larger shows "100000+".
		this.RankValue_TC.Text = ((rank != 0) ? ((rank <= 100000) ? rank.ToString("D5") : "100000+") : "-----");
		// This tests the raw detailed rank, not the adjusted one. At 18 or above only the score is
		// shown; below 18 it shows score over the next rank's score, such as "340/500".
		if (ArenaManager.GetInstance().arenaUser.playerDetailedRank >= 18)
		{
			this.ScoreLbl_TC.Text = Locale.t("MENU_210");
			this.ScoreValue_TC.Text = ArenaManager.GetInstance().arenaUser.rankScore.ToString();
		}
		else
		{
			this.ScoreLbl_TC.Text = Locale.t("MENU_228");
			this.ScoreValue_TC.Text = ArenaManager.GetInstance().arenaUser.rankScore.ToString() + "/" + ArenaManager.GetInstance().arenaUser.rankScoreToNextRank.ToString();
		}
		this.RatioLbl_TC.Text = Locale.t("LABEL_1171");
		this.RatioValue_TC.Text = ArenaManager.GetInstance().arenaUser.winRatio + "%";
		this.KingsLbl_TC.Text = Locale.t("LABEL_1172");
		this.KingsValue_TC.Text = ArenaManager.GetInstance().arenaUser.masterCount.ToString();
		this.talent_TC.Text = Locale.t("LABEL_1173");
	}

	public override void WillEnter()
	{
		this.CheckAssets();
	}

	public void OnDestroy()
	{
		this.UnloadAssets();
	}

	public override bool ShouldEnterScene()
	{
		this.SetHeader();
		return base.ShouldEnterScene();
	}

	public void SetHeader()
	{
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.ARENA_MENU, null, null);
		base.BackPressed();
	}

	public override void OnExitDidFinish()
	{
		base.OnExitDidFinish();
	}

	public override float OnEnter()
	{
		// Sets the container's world y to the safe-area center, then shifts it in local space by
		// the shared buffer constant.
		this.container_GO.transform.position = new Vector3(this.container_GO.transform.position.x, Common.SCREEN_SAFE_AREA_CENTER_Y, this.container_GO.transform.position.z);
		UnityEngine.Transform containerTransform = this.container_GO.transform;
		Vector3 localPosition = containerTransform.localPosition;
		containerTransform.localPosition = new Vector3(localPosition.x, localPosition.y + Common.ARENA_SETTING_BUFFER_Y, localPosition.z);
		return base.OnEnter();
	}

	private void CheckAssets()
	{
		ResourcesManager.TextureLoader.LoadUIMaterialsTextures(this.liquidableAssets, false);
	}

	private void UnloadAssets()
	{
		ResourcesManager.TextureLoader.UnloadUIMaterialsTextures(this.liquidableAssets, true);
	}
}
