/*
 * Shows the ladder for the tournament mode, filling the participant slots from the floor info that
 * BudoBattleManager returns. Setup picks one of three states. With no floor info it shows
 * placeholders and blocks both buttons. With no name on the first entry, Start opens a name
 * dialog. With a name, it highlights the entries that share the first entry's win count, picks the
 * next opponent and shows the entry team. Pressing the right button sets proceedPressed and starts
 * the advancement animations; Update then polls them each frame and enters the selected floor once
 * they report completion. The left button opens a reset confirmation that reloads this view on
 * success and offers the world map on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameJSON;
using ResourcesManager;
using TOS;
using UnityEngine;


public class BuDoBattle_Tournament_Bracket_View : View
{
	public GameObject menuBtnLeft_GO;
	public TextContent menuBtnLeft_TC;
	public GameObject menuBtnRight_GO;
	public TextContent menuBtnRight_TC;

	public GameObject container_GO;
	public tk2dSlicedSprite bg_Sprite;
	public GameObject torch_GO;
	public Button menuBtnLeft;
	public Button menuBtnRight;
	public BuDoParticipant[] participants;
	public GameObject team_GO;
	public Transform[] teamPosition;

	/// <summary>
	/// Index 0 is treated as the player's own entry: its displayName decides whether a name must be
	/// set first, and its winCount becomes currWinCount.
	/// </summary>
	private BuDoFloorInfo[] buDoFloorInfo;
	private MenuTitleBarSize _titleSize;
	/// <summary>
	/// Index into participants of the opponent to fight next; set by NextOpponent and read when a
	/// floor is entered.
	/// </summary>
	private int nextBracketId;
	/// <summary>
	/// Win count of entry 0; participants with this count are drawn in white and move up when
	/// Proceed is pressed.
	/// </summary>
	private int currWinCount;
	private float bufferY;
	private float bufferX;
	private TouchScreenKeyboard keyboard;
	/// <summary>
	/// Ids of the entries other than 0 whose winCount equals currWinCount, gathered in Setup.
	/// </summary>
	private List<int> winners = new List<int>();
	private string playerInputName = string.Empty;
	/// <summary>
	/// Reaching this many wins blocks Proceed in Setup and makes ResetBuDoTournament show its other
	/// dialog.
	/// </summary>
	private int maxWinCount = 4;

	/// <summary>
	/// proceedPressed turns on the animation polling in Update; once a finished animation copies
	/// true into enterFloor, the floor is entered on that same frame.
	/// </summary>
	private bool proceedPressed = false;
	private bool enterFloor = false;

	public override void Setup(ViewData data)
	{
		proceedPressed = false;
		enterFloor = false;
		_titleName = Locale.t("LABEL_1557"); //"Champions Ladder";
		buDoFloorInfo = BudoBattleManager.GetInstance().GetBudoFloorInfo();

		menuBtnLeft._tk2dHoverSpriteId = menuBtnLeft.GetComponent<tk2dSprite>().GetSpriteIdByName("leftClickButton");
		menuBtnLeft_TC.Text = Locale.t("LABEL_1558");//"Reset";
		menuBtnLeft._tk2dHoverSpriteId = menuBtnLeft.GetComponent<tk2dSprite>().GetSpriteIdByName("leftClickButtonHover");
		menuBtnRight._tk2dNormalSpriteId = menuBtnRight.GetComponent<tk2dSprite>().GetSpriteIdByName("leftClickButton");
		menuBtnRight_TC.Text = Locale.t("LABEL_1559"); //"Start";
		menuBtnRight._tk2dHoverSpriteId = menuBtnRight.GetComponent<tk2dSprite>().GetSpriteIdByName("leftClickButtonHover");

		// Null floor info falls to the last branch, which shows placeholders and blocks both
		// buttons.
		if (buDoFloorInfo != null)
		{
			// An empty name on entry 0 means the player has not registered one yet, so entry 0
			// shows an empty label and every other slot shows "???".
			if (string.IsNullOrEmpty(buDoFloorInfo[0].displayName))
			{
				for (int i = 0; i < participants.Length; i++)
				{
					if (i == 0)
					{
						if (string.IsNullOrEmpty(buDoFloorInfo[0].displayName))
							participants[i].displayTitle_TC.Text = string.Empty;
						else
							participants[i].displayTitle_TC.Text = buDoFloorInfo[0].displayName;		//Display Name of the  Leader
					}
					else
						participants[i].displayTitle_TC.Text = "???";
				}
				team_GO.SetActive(false);
				menuBtnLeft.enable = false;
				((tk2dBaseSprite) menuBtnLeft.GetComponent<tk2dSprite>()).SetSprite("leftClickButtonBlock");
			}
			else
			{
				menuBtnRight_TC.Text = Locale.t("LABEL_1560"); //"Proceed";
				// Example: win counts [2,2,1,2] make currWinCount 2. Entries 0, 1 and 3 turn
				// white, entry 2 turns grey, and the ids of entries 1 and 3 go into winners.
				currWinCount = buDoFloorInfo[0].winCount;
				//we compare # of win to floors below.  Floors with same win will be displayed in the bracket
				for (int i = 0; i < buDoFloorInfo.Length; i++)
				{
					participants[i].Init(buDoFloorInfo[i]);
					if (buDoFloorInfo[i].winCount == currWinCount)
					{
						if (i != 0)
							winners.Add(buDoFloorInfo[i].id);			//Gets participants who are at the same FloorWin no.

						participants[i].displayTitle_TC.color = Color.white;
						participants[i].displayTitle_TC.textmesh.color = Color.white;
					}
					else
					{
						participants[i].displayTitle_TC.color = Color.gray;
						participants[i].displayTitle_TC.textmesh.color = Color.gray;
					}
				}

				// Must come after the loop, because it reads winners.
				NextOpponent();	//sets next bracket id

				// Without entry monsters there is no team to show, so the panel is hidden and
				// Reset is blocked.
				if (BudoBattleManager.GetInstance().budoInfo.data.floorEnterMonsterIds != null)
				{
					if (BudoBattleManager.GetInstance().budoInfo.data.floorEnterMonsterIds.Length > 0)
					{
						team_GO.SetActive(true);
						DisplayTeam();
					}
					else
					{
						team_GO.SetActive(false);
						menuBtnLeft.enable = false;
						((tk2dBaseSprite) menuBtnLeft.GetComponent<tk2dSprite>()).SetSprite("leftClickButtonBlock");
					}
				}
				else
				{
					team_GO.SetActive(false);
					menuBtnLeft.enable = false;
					((tk2dBaseSprite) menuBtnLeft.GetComponent<tk2dSprite>()).SetSprite("leftClickButtonBlock");
				}
				// At the maximum win count the ladder is finished: Proceed is blocked and the left
				// button is relabelled.
				if (currWinCount == maxWinCount)
				{
					menuBtnRight.enable = false;
					((tk2dBaseSprite) menuBtnRight.GetComponent<tk2dSprite>()).SetSprite("leftClickButtonBlock");
					menuBtnLeft_TC.Text = Locale.t("LABEL_1571"); //"Reset";
				}
			}
		}
		else
		{
			for (int i = 0; i < participants.Length; i++)
			{
				if (i == 0)
					participants[i].displayTitle_TC.Text = string.Empty;
				else
					participants[i].displayTitle_TC.Text = "???";
			}
			menuBtnLeft.enable = false;
			((tk2dBaseSprite) menuBtnLeft.GetComponent<tk2dSprite>()).SetSprite("leftClickButtonBlock");
			menuBtnRight.enable = false;
			((tk2dBaseSprite) menuBtnRight.GetComponent<tk2dSprite>()).SetSprite("leftClickButtonBlock");
		}

		base.Setup(data);
	}

	/// <summary>
	/// The keyboard is kept in a field so Update can read its text and done state each frame.
	/// </summary>
	private void _OpenKeyboard()
	{
		keyboard = TouchScreenKeyboard.Open(playerInputName);
	}

	public override void SetupTitleBar()
	{
		base.SetupTitleBar();
	}

	public override void WillEnter()
	{
		_CheckAssets();

		// The title bar is parented to titleBar, and the stamina bar is parented under it;
		// OnDestroy destroys only _titleSize, which takes the stamina bar along as a child.
		_titleSize = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize>(ResourcesManager.PrefabLoader.ID.MenuTitleBarSize2_Prefab, titleBar.transform, new Vector3(-300f, -85f, -30f));
		StaminaBar_Prefab staminaBar_Prefab = ResourcesManager.PrefabLoader.Load<StaminaBar_Prefab>(ResourcesManager.PrefabLoader.ID.StaminaBar_Prefab);
		staminaBar_Prefab.transform.parent = _titleSize.transform;
		staminaBar_Prefab.transform.localPosition = new Vector3(270f, -8f, -10f);
		staminaBar_Prefab.Setup(null, -1, false);
		menuBtnLeft.onTap = ResetBuDoTournament;
		// Raising proceedPressed here is what makes Update start checking the participants'
		// completeAnim.
		menuBtnRight.onTap = ()=>
		{
			proceedPressed = true;
			ProceedTournament();
		};
	 	base.WillEnter();
	}

	/// <summary>
	/// Undoes WillEnter: it releases the textures loaded by _CheckAssets and removes the title bar.
	/// </summary>
	private void OnDestroy()
	{
		_UnloadAssets();
		if (_titleSize != null)
			UnityEngine.Object.Destroy(_titleSize.gameObject);
	}

	public override bool ShouldEnterScene()
	{
		return (base.ShouldEnterScene());
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.BUDO_BATTLE_MAIN);
		base.BackPressed();
	}

	/// <summary>
	/// Each button is placed at its safe-area corner and then tweened in local space to x 0 or x
	/// 640, starting after a 0.25 s delay.
	/// </summary>
	public override float OnEnter()
	{
		float delay = 0.25f;

		container_GO.transform.localScale = Vector3.one * Common.BUDO_TOURNAMENT_SCALE;
		container_GO.transform.localPosition = new Vector3(Common.BUDO_TOURNAMENT_X_POS, Common.BUDO_TOURNAMENT_Y_POS, container_GO.transform.localPosition.z);

		bg_Sprite.dimensions = new Vector2(Common.BUDO_TOURNAMENT_BG_X, Common.BUDO_TOURNAMENT_BG_Y);
		torch_GO.transform.localScale = Vector3.one * Common.BUDO_TOURNAMENT_TORCH_SCALE;

		team_GO.transform.localPosition = new Vector3(team_GO.transform.localPosition.x, team_GO.transform.localPosition.y, -300);

		menuBtnLeft_GO.transform.position = new Vector3(Common.SCREEN_SAFE_AREA_LEFT, Common.SCREEN_SAFE_AREA_BOTTOM, menuBtnLeft_GO.transform.position.z);
		menuBtnLeft_GO.transform.localPosition = new Vector3(menuBtnLeft_GO.transform.localPosition.x, menuBtnLeft_GO.transform.localPosition.y, menuBtnLeft_GO.transform.localPosition.z);
		iTween.MoveTo(menuBtnLeft_GO, iTween.Hash("delay", delay, "x", 0, "islocal", true, "time", 0.25f));
		menuBtnRight_GO.transform.position = new Vector3(Common.SCREEN_SAFE_AREA_RIGHT, Common.SCREEN_SAFE_AREA_BOTTOM, menuBtnRight_GO.transform.position.z);
		menuBtnRight_GO.transform.localPosition = new Vector3(menuBtnRight_GO.transform.localPosition.x, menuBtnRight_GO.transform.localPosition.y, menuBtnRight_GO.transform.localPosition.z);
		iTween.MoveTo(menuBtnRight_GO, iTween.Hash("delay", delay, "x", 640, "islocal", true, "time", 0.25f));

		return (base.OnEnter());
	}

	/// <summary>
	/// The buttons slide 500 units beyond the safe-area edges. The returned 0.25 matches the tween
	/// time, so the caller can wait for the slide to finish.
	/// </summary>
	public override float OnExit()
	{
		float delay = 0;

		iTween.Stop(menuBtnLeft_GO);
		iTween.MoveTo(menuBtnLeft_GO, iTween.Hash("delay", delay, "x", Common.SCREEN_SAFE_AREA_LEFT - 500, "time", 0.25f));
		iTween.Stop(menuBtnRight_GO);
		iTween.MoveTo(menuBtnRight_GO, iTween.Hash("delay", delay, "x", Common.SCREEN_SAFE_AREA_RIGHT + 500, "time", 0.25f));

		delay += 0.25f;

		return delay;
	}

	public override void OnEnterDidFinish()
	{
		base.OnEnterDidFinish();
	}

	private void _CheckAssets()
	{
		ResourcesManager.TextureLoader.LoadUIMaterialsTextures(liquidableAssets, false);
	}

	private void _UnloadAssets()
	{
		ResourcesManager.TextureLoader.UnloadUIMaterialsTextures(liquidableAssets, true);
	}

	/// <summary>
	/// The two branches differ only in their title and message text. In both, success reloads this
	/// view and failure shows an error dialog that leads to the world map. Missing floor info
	/// leaves winCount at 0, which selects the ordinary dialog.
	/// </summary>
	private void ResetBuDoTournament()
	{
		int winCount = 0;
		if (buDoFloorInfo != null && buDoFloorInfo.Length > 0 && buDoFloorInfo[0] != null)
			winCount = buDoFloorInfo[0].winCount;

		if (winCount >= maxWinCount)
		{
			DialogBuilder builder = new DialogBuilder();
			builder.SetTitle(Locale.t("LABEL_1572"));
			builder.SetMessage(Locale.t("LABEL_1573"));
			builder.AddButton(Locale.t("LABEL_OK"), delegate {
				Game.ResetBudoBattle(delegate {
					ViewController.SwitchView(ViewIndex.BUDO_BATTLE_TOURNAMENT_BRACKET, null, null);
				}, delegate {
					DialogBuilder builder2 = new DialogBuilder();
					builder2.SetTitle(Locale.t("LABEL_1562"));
					builder2.SetMessage(Locale.t("LABEL_1563"));
					builder2.AddButton(Locale.t("LABEL_OK"), delegate {
						ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP, null, null);
					}, false, true, 500f, false, 0, false, false, string.Empty);
					builder2.Show(false, null, false, false, null);
				});
			}, false, true, 500f, false, 0, false, false, string.Empty);
			builder.AddButton(Locale.t("LABEL_CANCEL"), null, false, true, 500f, false, 0, false, false, string.Empty);
			builder.Show(false, null, false, false, null);
		}
		else
		{
			DialogBuilder builder = new DialogBuilder();
			builder.SetTitle(Locale.t("LABEL_1566"));
			builder.SetMessage(Locale.t("LABEL_1567"));
			builder.AddButton(Locale.t("LABEL_OK"), delegate {
				Game.ResetBudoBattle(delegate {
					ViewController.SwitchView(ViewIndex.BUDO_BATTLE_TOURNAMENT_BRACKET, null, null);
				}, delegate {
					DialogBuilder builder2 = new DialogBuilder();
					builder2.SetTitle(Locale.t("LABEL_1562"));
					builder2.SetMessage(Locale.t("LABEL_1563"));
					builder2.AddButton(Locale.t("LABEL_OK"), delegate {
						ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP, null, null);
					}, false, true, 500f, false, 0, false, false, string.Empty);
					builder2.Show(false, null, false, false, null);
				});
			}, false, true, 500f, false, 0, false, false, string.Empty);
			builder.AddButton(Locale.t("LABEL_CANCEL"), null, false, true, 500f, false, 0, false, false, string.Empty);
			builder.Show(false, null, false, false, null);
		}
	}

	/// <summary>
	/// Selects the floor of participants[nextBracketId] and enters it, giving this view as the
	/// return target. If there is no selected floor, nothing happens.
	/// </summary>
	private void WaitforAnimBeforeProceed(float f)
	{
		BudoBattleManager.GetInstance().selectedBudoBattleFloorId =  participants[nextBracketId]._buDoFloorInfo.floorId;
		if (BudoBattleManager.GetInstance().GetSelectedFloor() != null)
			Flow.EnterBuDoBattleFloor(BudoBattleManager.GetInstance().GetSelectedFloor(), ViewIndex.BUDO_BATTLE_TOURNAMENT_BRACKET, viewData);
	}


	private void ProceedTournament()
	{
		float autoCompleteAnimTimer = 5;	//5 sec
		// A registered name means the ladder can advance. Both buttons are disabled so no second
		// press or reset can start during the animation.
		if (!string.IsNullOrEmpty(buDoFloorInfo[0].displayName))
		{
			proceedPressed = true;
			menuBtnLeft.enable = false;
			menuBtnRight.enable = false;
			foreach (BuDoParticipant budo in participants)
			{
				// Only participants at the current win count animate, and their completeAnim is
				// what Update waits on.
				if (budo.winCount == currWinCount)
				{
				   	budo.ParticipantAdvancement();		//  go up
				}
			}
		}
		else
		{
			// The shared inputString is cleared before the dialog opens so an earlier entry does
			// not carry over. Names are limited to 6 characters.
			DialogBuilder builder = new DialogBuilder();
			DialogBuilder.inputString = string.Empty;
			builder.SetTitle(Locale.t("LABEL_1564")); //"Setup Name"
			builder.SetMessage(Locale.t("LABEL_1565")); //"Enter Name"
			builder.AddInputBox(string.Empty);
			InputBox.MAXLENGTH = 6;
			builder.AddButton(Locale.t("LABEL_OK"), delegate {
				// The typed name is copied and stripped of emoji before it is sent. On success the
				// view reloads and shows the named ladder.
				playerInputName = string.Copy(DialogBuilder.inputString);
				playerInputName = Common.RegexReplaceEmoji(playerInputName);
				DialogBuilder.inputString = string.Empty;
				Game.SetBudoBattleName(playerInputName, delegate
				{
					ViewController.SwitchView(ViewIndex.BUDO_BATTLE_TOURNAMENT_BRACKET, null, null);
				}, delegate
				{
					DialogBuilder builder2 = new DialogBuilder();
					builder2.SetTitle(Locale.t("LABEL_1562"));
					builder2.SetMessage(Locale.t("LABEL_1563"));
					builder2.AddButton(Locale.t("LABEL_OK"), delegate {
						ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP, null, null);
					}, false, true, 500f, false, 0, false, false, string.Empty);
					builder2.Show(false, null, false, false, null);
				});
				// Removes the length check that was added after Show, so it does not stay attached
				// to later dialogs.
				PopUpDialog.OnDialogInputBoxFinishTypingListener -= CheckUserNameLength;
			}, false, true, 500f, false, 0, false, false, string.Empty);
			builder.AddButton(Locale.t("LABEL_CANCEL"), null, false, true, 500f, false, 0, false, false, string.Empty);
			builder.Show(false, null, false, false, null);
			// The OK button starts in the same state that CheckUserNameLength gives for empty
			// input, until the player types.
			PopUpDialog.ModifyButton(0, true);
			PopUpDialog.OnDialogInputBoxFinishTypingListener += CheckUserNameLength;
		}
	}

	private void CheckUserNameLength(string inputString)
	{
		// The second argument is true for "" or " " and false for anything else, so "Ab" gives
		// false.
		PopUpDialog.ModifyButton(0, !(inputString != string.Empty && inputString != " "));
	}

	private void NextOpponent()
	{
		// Example: winners [12, 7, 9] gives 7, which is then used as an index into participants
		// when the floor is picked.
		if (winners.Count > 0)
			nextBracketId = winners.Min();		//Get lowest id, which should be the possible smallest height in the bracket
		else
			nextBracketId = 0;
	}

	/// <summary>
	/// Each entry monster gets a card icon under the teamPosition slot with the same index, at a
	/// fixed scale and offset.
	/// </summary>
	private void DisplayTeam()
	{
		for (int i = 0; i < BudoBattleManager.GetInstance().budoInfo.data.floorEnterMonsterIds.Length; i++)
		{
			//Single IconCreation
			CardIcon icon = CardIcon.Create(new Card(BudoBattleManager.GetInstance().budoInfo.data.floorEnterMonsterIds[i]), teamPosition[i]);
			icon.transform.localScale = Vector3.one * 1.15f;
			icon.transform.localPosition = new Vector3(-45, 45, 10);
		}
	}

	private void _CloseKeyboard()
	{
		if(keyboard != null)
		{
			keyboard.active = false;
			keyboard = null;
		}
	}

	private void Update()
	{
		if(keyboard != null)
		{
			// The field follows the keyboard text while typing. When the player finishes, the
			// final text is cleaned and the keyboard is closed.
			playerInputName = keyboard.text;
			if(playerInputName.Length <= 0)
			{
				DialogBuilder.inputString = string.Empty;
			}
			else
			{
				UpdateTM();
			}
			if(keyboard.done)
			{
				playerInputName = keyboard.text;
				UpdateTM();
				_CloseKeyboard();
			}
		}

		if (proceedPressed)
		{
			// Every matching participant overwrites enterFloor, so the last one in array order
			// decides.
			foreach (BuDoParticipant budo in participants)
			{
				if (budo.winCount == currWinCount)
					enterFloor = budo.completeAnim;
			}
		}

		if (enterFloor)
		{
			// Both flags are cleared first so the floor is entered only once.
			proceedPressed = false;
			enterFloor = false;
			BudoBattleManager.GetInstance().selectedBudoBattleFloorId =  participants[nextBracketId]._buDoFloorInfo.floorId;
			if (BudoBattleManager.GetInstance().GetSelectedFloor() != null)
				Flow.EnterBuDoBattleFloor(BudoBattleManager.GetInstance().GetSelectedFloor(), ViewIndex.BUDO_BATTLE_TOURNAMENT_BRACKET, viewData);
		}
	}

	/// <summary>
	/// Cleans playerInputName in place: it removes newlines, trims, and strips emoji and HTML
	/// special characters. For example, "  Ab\n" becomes "Ab".
	/// </summary>
	public void UpdateTM()
	{
		if(playerInputName.Contains("\n"))
		{
			playerInputName = playerInputName.Replace("\n", string.Empty);
		}
		playerInputName = playerInputName.Trim();

		// emoji check
		playerInputName = Common.RegexReplaceEmoji(playerInputName);

		// HTML special char check
		playerInputName = Common.RegexReplaceHTML(playerInputName);
	}
}
