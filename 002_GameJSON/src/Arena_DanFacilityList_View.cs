/*
 * Builds the arena's dan floor selection screen. For each floor in ArenaManager's basicFloorList
 * it loads a facility prefab into the matching serialized ArenaSet slot and wires that slot's
 * button. It also fills the experience bar and the retry ticket counter from the arena user's
 * sub-level. A tap on a floor does one of three things: it asks to spend retry tickets, reports
 * when the floor opens, or stores the chosen arena id and type in ArenaManager, fetches the floor
 * details and opens the facility detail view with this view as its back target.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GameJSON;

public class Arena_DanFacilityList_View : Arena_ListPrefab_View
{
	public GameObject container_GO;
	public tk2dSprite bgSpr;
	/// <summary>
	/// Serialized slots, one per floor: Setup pairs the floor at position i in basicFloorList with
	/// facilities[i].
	/// </summary>
	public ArenaSet[] facilities;
	public Transform upgradeProgressionContainer;
	public GameObject BarPrefab;
	public ProgressBar xpBar;
	public TextContent xpLbl;
	public tk2dTextMesh xpPercentageLbl;
	public tk2dSprite retryTicketSprite;
	public TextContent retryTicketCount;
	public Button retryTicketBtn;

	/// <summary>
	/// Vertical offset that Setup adds to container_GO's local y each time it runs.
	/// </summary>
	private float bufferY = Common.ARENA_FACILITY_LIST_BUFFER_Y;
	/// <summary>
	/// Static, so every instance shares it. The ListPrefab scroll callback writes it and Setup
	/// zeroes it.
	/// </summary>
	private static float _storedPosition = 0;
	
	public override void InfoPressed()
	{
		PresetDialog.Show.Arena_ArenaDescription(()=>{},"DIALOG_513");
	}

	private View.ViewData _viewData = new View.ViewData();
	public override void Setup(View.ViewData data = null)
	{
		// Runs before base.Setup, and each call adds bufferY on top of the container's current
		// position.
		container_GO.transform.localPosition = new Vector3(container_GO.transform.localPosition.x,container_GO.transform.localPosition.y + bufferY,container_GO.transform.localPosition.z);
		base.Setup(data);
		_titleName = Locale.t("LABEL_1318");
		_viewData = data;

		ListViewAdapter adapter = new ListViewAdapter ();

		// With no floor list, no slot is wired and only the list, XP bar and ticket setup below
		// run.
		if(ArenaManager.GetInstance().basicFloorList != null)
		{
			List<GameJSON.ArenaFloorBasic> floors = ArenaManager.GetInstance().basicFloorList;
			for (int i = 0; i < floors.Count; i++) 
			{
				GameJSON.ArenaFloorBasic info = floors [i];
				// ArenaSet is a struct, so arenaSet is a local copy for this iteration. The
				// lambdas below capture that copy, including the facility loaded into it.
				ArenaSet arenaSet = facilities [i];
				arenaSet.facility = ResourcesManager.PrefabLoader.Load<Arena_DanFacility>(ResourcesManager.PrefabLoader.ID.Arena_DanFacility_Prefab,facilities[i].facilityContainer);
				arenaSet.facility.Setup (info, false);
				arenaSet.ArenaSprite.gameObject.SetActive(false);				
				// Pressing shows the Hover sprite over the slot. Lifting the finger, or dragging
				// outside the button's collider, hides it again.
				arenaSet.facilityBtn.onFingerDown = 
					(Vector2 position) => 
				{
					arenaSet.ArenaSprite.gameObject.SetActive(true);
					arenaSet.ArenaSprite.SetSprite(arenaSet.Hover);
				};
				arenaSet.facilityBtn.onFingerUp = 
					(Vector2 position) => 
				{
					arenaSet.ArenaSprite.gameObject.SetActive(false);						
				};
				arenaSet.facilityBtn.onFingerMove = 
					(Vector2 position) => 
				{
					BoxCollider collider = arenaSet.facilityBtn.GetComponent<BoxCollider>();
					Bounds bound = collider.bounds;
					
					// The finger position is tested at the button's own z, so only x and y decide
					// whether the hover sprite stays visible.
					if(!bound.Contains(new Vector3(position.x , position.y , arenaSet.facilityBtn.transform.position.z ) ))
					{
						arenaSet.ArenaSprite.gameObject.SetActive(false);
					}
					else
					{
						arenaSet.ArenaSprite.gameObject.SetActive(true);
					}
				};
				arenaSet.facilityBtn.onTap = 
					() => 
				{
					// A floor already challenged needs retry tickets. A floor whose startTime is
					// still ahead only reports when it opens. Any other floor opens directly.
					if(info.dan_isChallenged)
					{
						// A retry needs a nonzero ticket count that is at least
						// info.retryTicketRequire. For example, 2 tickets against a requirement of
						// 3 leads to the LABEL_1490 message.
						if(ArenaManager.GetInstance().arenaUser.subLevel.retryTicket != 0 && ArenaManager.GetInstance().arenaUser.subLevel.retryTicket >= info.retryTicketRequire)
						{
							DialogBuilder retryDialog = new DialogBuilder();
							retryDialog.SetMessage(Locale.t("LABEL_1489"));
							retryDialog.AddButton(Locale.t("LABEL_OK"),()=>
							{
								View.ViewData defenseData = new View.ViewData();
								defenseData.backViewIndex = viewIdentifier;
								// The selection and the details request run inside the SwitchView
								// callback. On success the detail view opens; on failure the view
								// switches to defenseData's back view, which is this one.
								ViewController.SwitchView(()=>
								{
									ArenaManager.GetInstance().selectedArenaId = arenaSet.facility.floor.arenaId;
									ArenaManager.GetInstance().selectedArenaType = Stage.Type.ARENA_DAN;
									ArenaManager.GetInstance().GetDanFloorDetails(ArenaManager.GetInstance().selectedArenaId,()=>
									{
										ViewController.SwitchView(ViewIndex.ARENA_FACILITY_DETAIL,defenseData);	
									},()=>
									{
										ViewController.SwitchView(defenseData.backViewIndex);
									},false);
								});
							});
							retryDialog.AddButton(Locale.t("LABEL_CANCEL"));
							// (currentArenaMaxDanLevel - 1) / 5 + 1 is the badge tier count that
							// Arena_DanListDialog also uses; a max of 12 gives 11 / 5 + 1 = 3. A
							// user whose danLevel is at least that value sees DIALOG_1083 first,
							// and only its OK button opens the retry dialog.
							if(ArenaManager.GetInstance().arenaUser.danLevel >= (ArenaManager.currentArenaMaxDanLevel - 1) / 5 + 1)
							{
								DialogBuilder b = new DialogBuilder();
								b.SetMessage(Locale.t("DIALOG_1083"));
								b.AddButton(Locale.t("LABEL_OK"),()=>
								{
									retryDialog.Show();
								},false,true,0,true,3);	
								b.AddButton(Locale.t("LABEL_CANCEL"),()=>
								{
									
								},true);			
								b.Show();
							}
							else
							{
								retryDialog.Show();
							}
						}
						else
						{
							DialogBuilder b = new DialogBuilder();
							b.SetMessage(Locale.t("LABEL_1490"));
							b.AddButton(Locale.t("LABEL_OK"));
							b.Show();
						}
					}
					else if(Common.getTimeStamp() < info.startTime)
					{
						// The start time is converted for local display. Its month, day and
						// two-digit hour and minute fill the LABEL_1329 placeholders.
						DateTime dateTime = Common.getLocalDateTimeForDisPlay(info.startTime);
						DialogBuilder b = PresetDialog.Basic.MessageOK(Locale.t("LABEL_1329",new string[]{
							"@month", dateTime.Month.ToString(),
							"@day", dateTime.Day.ToString(),
							"@hour", dateTime.Hour.ToString("00"),
							"@minute", dateTime.Minute.ToString("00")
						}));
						b.SetButtonOverrideSpriteName("dialog_green_btn","","dialog_green_btn_hover");
						b.Show();
					}
					else
					{
						// Same navigation as the retry confirmation above, but without any ticket
						// check.
						View.ViewData viewData = new View.ViewData();
						viewData.backViewIndex = viewIdentifier;
						ViewController.SwitchView(()=>
						{
							ArenaManager.GetInstance().selectedArenaId = arenaSet.facility.floor.arenaId;
							ArenaManager.GetInstance().selectedArenaType = Stage.Type.ARENA_DAN;
							ArenaManager.GetInstance().GetDanFloorDetails(ArenaManager.GetInstance().selectedArenaId,()=>
							{
								ViewController.SwitchView(ViewIndex.ARENA_FACILITY_DETAIL,viewData);	
							},()=>
							{
								ViewController.SwitchView(viewData.backViewIndex);
							},false);
						});
					}
				};
			};
		}


		listPrefab = ListPrefab.Create(transform,
		                               (position) => _storedPosition = position);	
		// The position is zeroed just before listPrefab.Setup, so the list here always starts at
		// 0.
		_storedPosition = 0;
		listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionWithIcon_Prefab, _storedPosition, false, ScrollAlign.LEFT, 35);


		GameObject i_GO_1 = (GameObject)UnityEngine.Object.Instantiate(BarPrefab);
        xpBar = i_GO_1.GetComponent<ProgressBar>();
		xpBar.Setup(upgradeProgressionContainer,new Rect(24,10,400,22),new Vector2(450,42));
        xpBar.transform.localScale = Vector3.one * 0.75f;
        xpBar.transform.localPosition = new Vector3(150f, -9, - 10);
		// Progress is the exp left over within one arenaDanRequiredEXP step, as a percentage. For
		// example, exp 250 with 100 required gives 50 / 100 * 100 = 50.
		xpBar.ChangeTo((float)(ArenaManager.GetInstance().arenaUser.subLevel.exp % ArenaManager.GetInstance().arenaUser.subLevel.arenaDanRequiredEXP)/(float)ArenaManager.GetInstance().arenaUser.subLevel.arenaDanRequiredEXP * 100,false,0.4f);
		xpLbl.Text = Locale.t("LABEL_1336");
		// The same fraction without scaling. The "0%" format multiplies by 100, so 0.5 prints as
		// "50%".
		xpPercentageLbl.text = string.Format("{0:0%}", (float)(ArenaManager.GetInstance().arenaUser.subLevel.exp % ArenaManager.GetInstance().arenaUser.subLevel.arenaDanRequiredEXP)/(float)ArenaManager.GetInstance().arenaUser.subLevel.arenaDanRequiredEXP);
		xpPercentageLbl.Commit ();
		if(ArenaManager.GetInstance().arenaUser != null && ArenaManager.GetInstance().arenaUser.subLevel != null)
		{
			retryTicketCount.gameObject.SetActive(true);
			retryTicketSprite.gameObject.SetActive(true);
			retryTicketCount.Text = ArenaManager.GetInstance().arenaUser.subLevel.retryTicket.ToString();
		}
		if (retryTicketBtn != null) {
			retryTicketBtn.onTap = 
			()=>
			{
				// An Owl is created along with the ticket dialog and killed from that dialog's OK
				// button.
				Owl.Create();
				DialogBuilder b = new DialogBuilder();
				b.SetTitle(Locale.t("LABEL_1502"));
				b.AddButton(Locale.t("LABEL_OK"),()=>
				{
					Owl.instance.Kill();
				});
				b.Show (true);
			};
		}
	}
	
	public override void SetupTitleBar () 
	{
		base.SetupTitleBar();
	}

    public override bool ShouldEnterScene()
    {
        // Below the minimum arena level the view refuses entry, and the alert's OK button switches
        // to the arena menu.
        if (ArenaManager.GetInstance().arenaUser.level < ArenaManager.minimumArenaLevelForDanEntry)
        {
            var alert = PresetDialog.Basic.MessageOK(Locale.t("DIALOG_1026"), () =>
                {
                    ViewController.SwitchView(ViewIndex.ARENA_MENU);
                });
            alert.SetButtonOverrideSpriteName("dialog_green_btn", "", "dialog_green_btn_hover");
            alert.Show();

            return false;
        }

        return base.ShouldEnterScene();
    }

    public override float OnEnter ()
	{	
		return base.OnEnter();		
	}

	public override void OnEnterDidFinish()
	{		
		base.OnEnterDidFinish();
		// Set only once the enter transition has finished.
		ArenaManager.GetInstance().isDanUpgrade = true;
		MenuLayer.GetArenaHeader().Mode = false;

	}

	#region implemented abstract members of Arena_ListPrefab_View

	public override void BackPressed ()
	{
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        // Switches to the arena menu before the base back handling runs.
        ViewController.SwitchView (ViewIndex.ARENA_MENU);
        base.BackPressed();
	}

	public override void OnItemTapped (object data, ScrollMenuOption listOption)
	{
		AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);
	}

	#endregion

	public override float OnExit ()
	{
		return base.OnExit();
	}

	/// <summary>
	/// Scene references for one slot. ArenaSprite shows the Hover sprite id while pressed,
	/// facilityContainer is the parent for the loaded facility, and facilityBtn receives the touch
	/// handlers.
	/// </summary>
	[Serializable]
	public struct ArenaSet
	{
		public tk2dSprite ArenaSprite;
		public int Hover;
		public int Disable;
		public Arena_DanFacility facility;
		public Transform facilityContainer;
		public Button facilityBtn;
	}
}
