/*
 * Shows the player's own defense team on the arena floor currently selected in ArenaManager.
 * Around the team it shows a scrolling list of ranking users, an HP bar for the floor, a countdown
 * to the floor's expiry and two buttons. ShouldEnterScene builds all of this: adapter, list,
 * dialogs, buttons and team detail. OnEnter then moves the buttons and the list's bottom mask and
 * reads the buttons' colliders, so the buttons must already exist by then. Update refreshes the
 * countdown every frame. Tapping a row opens the record dialog for that user, and tapping an enemy
 * card opens its attribute description.
 */
using System;
using UnityEngine;

public class Arena_SelfDefenseTeamDetail_View : Arena_ListPrefab_View
{

	public UnityEngine.GameObject     container_GO;

	public tk2dUIMask     listViewTopMask;

	public tk2dUIMask     listViewBottomMask;

	public UnityEngine.Transform     defenseTeamDetailContainer;

	public UnityEngine.Transform     recordDetailDialogContainer;

	public UnityEngine.Transform     teamSettingButtonContainer;

	public UnityEngine.Transform     defenseRecordButtonContainer;

	public UnityEngine.Transform     enemyAttributeDescriptionDialogContainer_T;

	public UnityEngine.Transform     progressBarContainer;

	public UnityEngine.GameObject     progressBar_Prefab;

	public Arena_DefenseTeamDetail     defenseTeamDetail;

	public Arena_RecordDetailDialog     recordDetailDialog;

	public Arena_EnemyAttributeDescriptionDialog     enemyAttributeDescriptionDialog;

	public TextContent     hpLabel_TC;

	public TextContent     time_TC;

	public ProgressBar     hpProgressBar;

	public SingleButton     teamSettingButton;

	public SingleButton     defenseRecordButton;

	private View.ViewData     _viewData;

	private ListViewAdapter     adapter;

	/// <summary>
	/// Static, so one value is shared by every instance. The list callback keeps it in step with
	/// scrolling, but ShouldEnterScene resets it to 0 before the list is set up.
	/// </summary>
	private static float     _storedPosition = 0;

		/// <summary>
		/// Gives _viewData and adapter non-null values until Setup and ShouldEnterScene replace
		/// them.
		/// </summary>
		public Arena_SelfDefenseTeamDetail_View()
	{
		this._viewData = new View.ViewData();
		this.adapter = new ListViewAdapter();
	}

	public override void InfoPressed()
	{
		PresetDialog.Show.Arena_ArenaDescription(delegate()
		{
		}, "DIALOG_514");
	}

	public override void Setup(View.ViewData data = null)
	{
		base.Setup(data);
		this._titleName = Locale.t("MENU_218");
		// Keeps the incoming data so BackPressed can read backViewIndex from it.
		this._viewData = data;
	}

	public override void SetupTitleBar()
	{
		base.SetupTitleBar();
	}

	public override bool ShouldEnterScene()
	{
		// The adapter has to be rebuilt from the current ranking list before ListPrefab.Setup
		// takes it as the row source.
		this._RenewAdapter();
		this.listPrefab = ListPrefab.Create(this.transform, delegate(float position)
		{
			_storedPosition = position;
		});
		// Reset after the list is created, so Setup below starts the list at offset 0 whatever the
		// callback last stored.
		_storedPosition = 0f;
		Vector3 localPosition = this.listPrefab.dragDetectionLayer.transform.localPosition;
		// The scroll, canvas and drag areas share one rect: origin (0, 590), width 640, height 280
		// plus the shared buffer constant.
		this.listPrefab.scrollAreaRect       = new Rect(0f, 590f, 640f, 280f + Common.ARENA_SELF_DEFENSE_DETAIL_BUFFER_Y);
		this.listPrefab.canvasAreaRect       = new Rect(0f, 590f, 640f, 280f + Common.ARENA_SELF_DEFENSE_DETAIL_BUFFER_Y);
		this.listPrefab.dragDetectionLayerRect = new Rect(0f, 590f, 640f, 280f + Common.ARENA_SELF_DEFENSE_DETAIL_BUFFER_Y);
		this.listPrefab.Setup(this.adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionArenaPlayer_Prefab, _storedPosition, true, ScrollAlign.LEFT, 35f, true);
		// Only z changes, to 500; x and y keep what Setup gave them.
		this.listPrefab.transform.localPosition = new Vector3(this.listPrefab.transform.localPosition.x, this.listPrefab.transform.localPosition.y, 500f);
		this.recordDetailDialog = ResourcesManager.PrefabLoader.Load<Arena_RecordDetailDialog>(ResourcesManager.PrefabLoader.ID.Arena_RecordDetailDialog_Prefab, this.recordDetailDialogContainer);
		this.recordDetailDialog.Init();
		// Created hidden; OnItemTapped fills it and shows it.
		this.recordDetailDialog.Hide();
		this.hpProgressBar = UnityEngine.Object.Instantiate<GameObject>(this.progressBar_Prefab).GetComponent<ProgressBar>();
		this.hpProgressBar.Setup(this.progressBarContainer, new Rect(24f, 10f, 530f, 22f), new Vector2(580f, 42f));
		this.hpProgressBar.transform.localPosition = new Vector3(60f, -5f, 0f);
		this.hpProgressBar.transform.localScale    = new Vector3(0.5f, 0.5f, 1f);
		// maxHp is cast to float, so the division is done in floating point and scaled to a
		// percentage. For example, hp 300 and maxHp 1200 give 25.
		this.hpProgressBar.ChangeTo(ArenaManager.GetInstance().selectedArenaFloor.hp / (float)ArenaManager.GetInstance().selectedArenaFloor.maxHp * 100f, false, 0.4f);
		this.hpLabel_TC.Text = Locale.t("LABEL_1214");
		// Fills the countdown label once now, so it has text before the first Update call.
		this.UpdateTimer();
		this.teamSettingButton = SingleButton.Create(this.teamSettingButtonContainer);
		this.teamSettingButton.SetUp(Locale.t("LABEL_1182"), "dialog_green_btn", string.Empty, "dialog_green_btn_hover");
		this.teamSettingButton.CleanTap();
		this.teamSettingButton.onTap += delegate()
		{
			this.TeamSettingButtonOnTapAction();
		};
		this.defenseRecordButton = SingleButton.Create(this.defenseRecordButtonContainer);
		this.defenseRecordButton.SetUp(Locale.t("LABEL_1179"), "dialog_green_btn", string.Empty, "dialog_green_btn_hover");
		this.defenseRecordButton.CleanTap();
		this.defenseRecordButton.onTap                 += delegate()
		{
			this.DefenseRecordButtonOnTapAction();
		};
		this.enemyAttributeDescriptionDialog           = ResourcesManager.PrefabLoader.Load<Arena_EnemyAttributeDescriptionDialog>(ResourcesManager.PrefabLoader.ID.Arena_EnemyAttributeDescriptionDialog_Prefab, this.enemyAttributeDescriptionDialogContainer_T);
		this.defenseTeamDetail                         = ResourcesManager.PrefabLoader.Load<Arena_DefenseTeamDetail>(ResourcesManager.PrefabLoader.ID.Arena_DefenseTeamDetail_Prefab, this.defenseTeamDetailContainer);
		// Both card callbacks go to the same handler, so on this screen any card tap opens the
		// attribute description.
		this.defenseTeamDetail.Setup(ArenaManager.GetInstance().selectedArenaFloor, new Action<int, Card>(this.EnemyAttributeDescriptionDialogDisplay), new Action<int, Card>(this.EnemyAttributeDescriptionDialogDisplay), null, null, true);
		return base.ShouldEnterScene();
	}

	/// <summary>
	/// Called from ShouldEnterScene and from every Update. It does nothing while no floor is
	/// selected.
	/// </summary>
	public void UpdateTimer()
	{
		if (ArenaManager.GetInstance().selectedArenaFloor != null)
		{
			// Works out the time left until the floor's expiry timestamp, measured against the
			// current UTC time.
			TimeSpan timeSpan = Common.timeDifference(Watchdog.GetDateTime(ArenaManager.GetInstance().selectedArenaFloor.expiry), Common.UtcNow);
			int secondsLeft = (int)timeSpan.TotalSeconds;
			// The int cast drops the fraction (90.7 s becomes 90), and the clamp shows an expired
			// floor as 0 instead of a negative time.
			secondsLeft              = Mathf.Max(secondsLeft, 0);
			this.time_TC.Text = Locale.t("LABEL_1215", new object[]
			{
				"@time",
				Common.second2TimeString(secondsLeft)
			});
		}
	}

	public override float OnEnter()
	{
		// Puts the container's world y at the bottom of the safe area, then raises it in local
		// space by the height of the button's collider.
		this.teamSettingButtonContainer.gameObject.transform.position = new Vector3(this.teamSettingButtonContainer.gameObject.transform.position.x, Common.SCREEN_SAFE_AREA_BOTTOM, this.teamSettingButtonContainer.gameObject.transform.position.z);
		UnityEngine.Transform  teamSettingTransform                              = this.teamSettingButtonContainer.gameObject.transform;
		Vector3                teamSettingPos                          = teamSettingTransform.localPosition;
		teamSettingTransform.localPosition                                       = new Vector3(teamSettingPos.x, teamSettingPos.y + this.teamSettingButton.gameObject.GetComponent<BoxCollider>().size.y, teamSettingPos.z);
		this.defenseRecordButtonContainer.gameObject.transform.position = new Vector3(this.defenseRecordButtonContainer.gameObject.transform.position.x, Common.SCREEN_SAFE_AREA_BOTTOM, this.defenseRecordButtonContainer.gameObject.transform.position.z);
		UnityEngine.Transform  defenseRecordTransform                              = this.defenseRecordButtonContainer.gameObject.transform;
		Vector3                defenseRecordPos                          = defenseRecordTransform.localPosition;
		defenseRecordTransform.localPosition                                       = new Vector3(defenseRecordPos.x, defenseRecordPos.y + this.defenseRecordButton.gameObject.GetComponent<BoxCollider>().size.y, defenseRecordPos.z);
		// The mask takes the team-setting container's world y after that container has been
		// raised, then goes up by the same collider height again. With a 60-unit collider, it ends
		// 60 local units above the container.
		this.listViewBottomMask.gameObject.transform.position = new Vector3(this.listViewBottomMask.gameObject.transform.position.x, this.teamSettingButtonContainer.gameObject.transform.position.y, this.listViewBottomMask.gameObject.transform.position.z);
		UnityEngine.Transform  bottomMaskTransform                     = this.listViewBottomMask.gameObject.transform;
		Vector3                bottomMaskPos                   = bottomMaskTransform.localPosition;
		bottomMaskTransform.localPosition                                = new Vector3(bottomMaskPos.x, bottomMaskPos.y + this.teamSettingButton.gameObject.GetComponent<BoxCollider>().size.y, bottomMaskPos.z);
		return base.OnEnter();
	}

	public void EnemyAttributeDescriptionDialogDisplay(int slotIndex, Card card)
	{
		// The description key is "BOSS_DESC_" plus the attribute ID that ArenaManager finds for
		// the card's monster at the floor's master rank.
		string description = Locale.t("BOSS_DESC_" + ArenaManager.GetInstance().GetEnemyAttributeIDByMonsterID(card.monsterId, ArenaManager.GetInstance().selectedArenaFloor.masterRank));
		this.enemyAttributeDescriptionDialog.Setup(card, 1, description);
		this.enemyAttributeDescriptionDialog.Display();
	}

	public void TeamSettingButtonOnTapAction()
	{
		View.ViewData viewData     = new View.ViewData();
		// Records this view as the way back, so the team-setting view's BackPressed returns here.
		viewData.backViewIndex       = this.viewIdentifier;
		ViewController.SwitchView(ViewIndex.ARENA_SELF_DEFENSE_TEAM_SETTING, viewData);
	}

	public void DefenseRecordButtonOnTapAction()
	{
		DialogBuilder    dialogBuilder  = new DialogBuilder();
		dialogBuilder.SetTitle(Locale.t("LABEL_1179"), 0f, 0f);
		// The floor's defense record text goes through Common.ReplaceMessage before it is shown as
		// scrolling text.
		dialogBuilder.SetScrollText(Common.ReplaceMessage(ArenaManager.GetInstance().selectedArenaFloor.defenseRecord), true, 0f, 0f, DialogBuilder.ScrollTextAlign.Inherit);
		dialogBuilder.AddButton(Locale.t("LABEL_OK"), null, false, true, 500f, false, 0, false, false, string.Empty);
		dialogBuilder.Show(false, null, false, false, null);
		Debug.LogError("DefenseRecordButtonOnTapAction");
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		ViewIndex backView = this._viewData.backViewIndex;
		// A backViewIndex of 0 means none was given, so the defense facility list is used instead.
		if ((int)backView == 0)
		{
			backView = ViewIndex.ARENA_DEFENSE_FACILITY_LIST;
		}
		ViewController.SwitchView(backView, null, null);
		base.BackPressed();
	}

	public override void OnItemTapped(object data, ScrollMenuOption listOption)
	{
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		// The "as" cast gives null when the row data is not a ScrollMenuOptionArenaPlayer.Content.
		ScrollMenuOptionArenaPlayer.Content content = data as ScrollMenuOptionArenaPlayer.Content;
		this.recordDetailDialog.Setup(content.arenaRankingUser);
		this.recordDetailDialog.Show();
	}

	protected void _RefreshList()
	{
		// Scrolls to the top first, then rebuilds the adapter and hands it to the existing list.
		this.listPrefab.ForceTop();
		this._RenewAdapter();
		this.listPrefab.Refresh(this.adapter, true);
	}

	private void _RenewAdapter()
	{
		// A new adapter replaces the old one rather than clearing it. Each ranking user becomes
		// one row, created with the LAST_ONLINE sort type.
		this.adapter = new ListViewAdapter();
		foreach (ArenaRankingUser current in ArenaManager.GetInstance().rankingUserList)
		{
			this.adapter.Add(new ScrollMenuOptionArenaPlayer.Content(current, SortType.LAST_ONLINE), string.Empty, -1);
		}
	}

	private void Update()
	{
		this.UpdateTimer();
	}
}
