/*
 * Arena main menu. Setup fits the layout to the screen, translates the button titles and connects
 * six menu buttons plus a center button. Each button builds view data whose back target is this
 * view, and most of them call the server first and switch views only on success. The reward button
 * picks its target from Game.Config.arenaAwardViewIndex, which the season views keep updated. The
 * view also spins a black hole graphic, shows the player's rank badge with a looping glow, and on
 * a season start shows the announcement dialogs once.
 */
using UnityEngine;
using GameStat = TOSGameConfig.GameStat;

public class Arena_Menu_View : Arena_ListPrefab_View
{
    public const string KEY_FRIENDS_LIST = "KEY_FRIENDS_LIST";
    public GameObject container_GO;
    /// <summary>
    /// title is a locale key; Setup turns it into the text shown on TC.
    /// </summary>
    [System.Serializable]
    public class ArenaMenuBtn
    {
        public Button btn;
        public TextContent TC;
        public string title;
    }
    /// <summary>
    /// Setup connects indices 0 to 5, so at least six entries are needed.
    /// </summary>
    public ArenaMenuBtn[] MenuBtns;
    public Transform blackHole;
    public tk2dSprite rankGpIcon;
    public tk2dSprite rankGpIcon_On;
    public TextContent rankGpLbl;
    public TextContent arenaLvlLbl;
    public Button centerBtn;

    public Arena_First_Announcement_Dialog firstDialog;
    public Arena_Second_Announcement_Dialog secondDialog;
    public GameObject blackHoleStarDust;
    
    static float _storedPosition = 0;
    /// <summary>
    /// Replaced by the data passed to Setup; BackPressed reads its back index.
    /// </summary>
    ViewData _viewData = new ViewData();

    private float bufferY;
    private float multiplier;

    public Arena_Menu_View() : base () { }

    public override void InfoPressed()
    {
		PresetDialog.Show.Arena_ArenaDescription(() => 
		                                          { }, "DIALOG_512");
    }
       
    public override void Setup(View.ViewData data = null)
    {
        // The container is moved up by the buffer and the star dust is scaled by the multiplier
        // before the base setup runs.
        bufferY = Common.ARENA_MAIN_BUFFER_Y;
        multiplier = Common.ARENA_DAN_BADGE_MULTIPLIER;
        //for 1136x768
        container_GO.transform.localPosition = new Vector3(container_GO.transform.localPosition.x, container_GO.transform.localPosition.y + bufferY, container_GO.transform.localPosition.z);
        blackHoleStarDust.transform.localScale = Vector3.one * multiplier;
        base.Setup(data);
        _titleName = Locale.t("LABEL_1190");
        _viewData = data;
        for(int i = 0; i < MenuBtns.Length; ++i)
        {
            MenuBtns[i].TC.Text = Locale.t(MenuBtns[i].title);
        }

		// Switches views with a callback, then fetches the floor list. Success opens the facility
		// list; failure returns to this view.
		MenuBtns[0].btn.onTap = () =>
		{
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
            View.ViewData data1 = new View.ViewData();
            data1.backViewIndex = this.viewIdentifier;

            ViewController.SwitchView(() =>
            {
                ArenaManager.GetInstance().GetFloorBasicList(() =>
                {
                    ViewController.SwitchView(ViewIndex.ARENA_FACILITY_LIST, data1);
                }, () =>
                {
                    ViewController.SwitchView(data1.backViewIndex);
                });
            });
		};
		MenuBtns[1].btn.onTap = () =>
		{
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			View.ViewData data1 = new View.ViewData();
			data1.backViewIndex = this.viewIdentifier;

            // Same fetch as the first button, but without the outer view switch and with true as
            // the extra argument. Success opens the defense facility list.
            ArenaManager.GetInstance().GetFloorBasicList(() =>
            {
                ViewController.SwitchView(ViewIndex.ARENA_DEFENSE_FACILITY_LIST, data1);
            }, () =>
            {
                ViewController.SwitchView(data1.backViewIndex);
            }, true);
		};        
		MenuBtns[2].btn.onTap = () =>
        {
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			View.ViewData data1 = new View.ViewData();
			data1.backViewIndex = this.viewIdentifier;
            ViewController.SwitchView(ViewIndex.ARENA_BUFF_INFORMATION, data1);
        };
        MenuBtns[3].btn.onTap = () =>
        {
            AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
            
            View.ViewData data1 = new View.ViewData();
			data1.backViewIndex = this.viewIdentifier;
			
			// After the reward list loads, the saved award tab picks the target: 0 is the last
			// season, 1 is the current season, and 2 fetches the merchant list and then opens
			// combat rewards. Any other value does nothing, and so does a failed request.
			Game.ArenaRewardList(() =>
		    {
				if(Game.Config.arenaAwardViewIndex == 0)
				{
            		ViewController.SwitchView(ViewIndex.ARENA_LAST_SEASON, data1);
				}
				else if(Game.Config.arenaAwardViewIndex == 1)
				{
					ViewController.SwitchView(ViewIndex.ARENA_CURRENT_SEASON, data1);
				}
				else if(Game.Config.arenaAwardViewIndex == 2)
				{
					Game.GetArenaMerchantList(()=>
					{
						ViewController.SwitchView(ViewIndex.ARENA_COMBAT_REWARD, data1);						
					}, 
					()=>
					{
					});
				}
            }, () =>
            {
            });
        };        
		MenuBtns[4].btn.onTap = () =>
		{
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			
			View.ViewData data1 = new View.ViewData();
			data1.backViewIndex = this.viewIdentifier;
			
			Game.ArenaSettingPage(()=>
			{
				ViewController.SwitchView(ViewIndex.ARENA_SETTING, data1);
			},
			() =>
			{
			});

		};
        // The view data is built only after the ranking list loads; a failure shows a network
        // dialog and stays here.
        MenuBtns[5].btn.onTap = () =>
		{
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			Game.GetArenaCurrentRankingList(()=>
			{
				View.ViewData data1 = new View.ViewData();
				data1.backViewIndex = this.viewIdentifier;
				ViewController.SwitchView(ViewIndex.ARENA_CURRENT_RECORD, data1);
			}, ()=>
            {
                PresetDialog.Create.Network_Failed(() =>
                {
                }).Show();
            });
		};
        centerBtn.onTap = () =>
        {
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			// Lists each best score with its position, then a blank line and the total. Scores 120
			// and 80 give rank 1 with 120, rank 2 with 80, then a sum of 200. An empty list and a
			// failed request both show the same single message dialog.
			Game.ArenaGetBestScoreList(()=>
			{
				if(ArenaManager.GetInstance().bestScoreList != null && ArenaManager.GetInstance().bestScoreList.Count > 0)
				{
					DialogBuilder builder = new DialogBuilder();
	                builder.SetTitle(Locale.t("LABEL_1229"));
					builder.SetButtonOverrideSpriteName("dialog_green_btn", string.Empty, "dialog_green_btn_hover");
					
					string scores = string.Empty;
					int sum = 0;
					for(int i = 0; i < ArenaManager.GetInstance().bestScoreList.Count; i++)
					{
						int score = ArenaManager.GetInstance().bestScoreList[i];
						scores += Locale.t("LABEL_1230", new object[]{
							"@rank" , (i + 1),
							"@score" , score
						});
						scores += "\n";
						sum += score;
					}
					scores += "\n";
					scores += Locale.t("LABEL_1231", "@score" , sum);
					
					builder.SetMessage(scores);
	                builder.AddButton(Locale.t("LABEL_OK"));
	                builder.Show();
				}
				else 
				{
					DialogBuilder builder = new DialogBuilder();
	                builder.SetMessage(Locale.t("LABEL_1233"));
					builder.SetButtonOverrideSpriteName("dialog_green_btn", string.Empty, "dialog_green_btn_hover");
	                builder.AddButton(Locale.t("LABEL_OK"));
	                builder.Show();
				}
			}, 
			()=>
			{
				DialogBuilder builder = new DialogBuilder();
                builder.SetMessage(Locale.t("LABEL_1233"));
				builder.SetButtonOverrideSpriteName("dialog_green_btn", string.Empty, "dialog_green_btn_hover");
                builder.AddButton(Locale.t("LABEL_OK"));
                builder.Show();
			});
		};
		// Adds -360 degrees over 10 seconds, linear and looping, so the graphic turns one full
		// circle every 10 seconds.
		iTween.RotateAdd(blackHole.gameObject, iTween.Hash(
			           									"z", -360f,
			            								"time", 10f ,
			            								"islocal", true,
			            								"easetype", iTween.EaseType.linear,
			           									"looptype", iTween.LoopType.loop,
                                                        "oncomplete", (System.Action<object>)((object newVal) => 
                                                        {
                                                        })
			           								));

        // Rank 3 gives the sprites "class03" and "class03_on" and the key "ARENA_RANK_3".
        int rank = ArenaManager.GetInstance().arenaUser.rank;
        rankGpIcon.SetSprite("class0" + rank);
        rankGpIcon_On.SetSprite("class0" + rank + "_on");
        rankGpLbl.Text = Locale.t("ARENA_RANK_" + rank);
        arenaLvlLbl.Text = "Lv " + ArenaManager.GetInstance().arenaUser.level;
        StartAnim();

        // Both dialogs start hidden at zero scale; only the first is faded in, and only on a
        // season start.
        firstDialog.gameObject.SetActive(false);
		secondDialog.gameObject.SetActive(false);
        firstDialog.transform.localScale = new Vector3(0, 0, 1);
		secondDialog.transform.localScale = new Vector3(0, 0, 1);

		if(ArenaManager.SeasonsStart)
		{
			firstDialog.FadeIn();
			firstDialog.Setup();
            secondDialog.Setup();
			// The flag is cleared, so the dialog appears on the first Setup after a season starts
			// and not again.
			ArenaManager.SeasonsStart = false;
			//每次第一階段選項都回到「前次最終戰績」
			Game.Config.arenaAwardViewIndex = 0;
		}
    }

    /// <summary>
    /// The glow is stopped before it is started, so calling this again restarts it rather than
    /// stacking a second run.
    /// </summary>
    public void StartAnim()
    {
        rankGpIcon_On.gameObject.SetActive(true);
        PresetAnimation.EnergyCrystal.Stop(rankGpIcon_On);
        PresetAnimation.EnergyCrystal.Start(rankGpIcon_On);
    }

    public void StopAnim()
    {
        PresetAnimation.EnergyCrystal.Stop(rankGpIcon_On);
        rankGpIcon_On.gameObject.SetActive(false);
    }

    public override bool ShouldEnterScene()
    {
        return base.ShouldEnterScene();
    }

    public override float OnEnter()
    {
        // Clears the rank upgrade flag and centers both dialogs on the safe area's vertical center
        // before the base enter runs.
        ArenaManager.GetInstance().isDanUpgrade = false;

        firstDialog.gameObject.transform.position = new Vector3(firstDialog.gameObject.transform.position.x, Common.SCREEN_SAFE_AREA_CENTER_Y, firstDialog.gameObject.transform.position.z);
        secondDialog.gameObject.transform.position = new Vector3(secondDialog.gameObject.transform.position.x, Common.SCREEN_SAFE_AREA_CENTER_Y, secondDialog.gameObject.transform.position.z);
        
        return base.OnEnter();
    }

    public override void WillEnter()
    {
        base.WillEnter();

        // Loads the UI textures listed in liquidableAssets after the base WillEnter.
        _CheckAssets();
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        // A back index of 0 falls back to the social menu.
        ViewController.SwitchView((int)(_viewData.backViewIndex) == 0 ? ViewIndex.SOCIAL_MENU : _viewData.backViewIndex);
        base.BackPressed();
    }

    public override void OnItemTapped(object data, ScrollMenuOption listOption)
    {
        // 防呆
        AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
    }

    public override float OnExit(){
        // Stops the glow and hides the lit badge before the base exit.
        StopAnim();
        return base.OnExit();
    }
    
	void _CheckAssets()
	{
		ResourcesManager.TextureLoader.LoadUIMaterialsTextures(this.liquidableAssets, true);
	}
}
