/*
 * Shows the result of a card upgrade with a single result prefab, comparing the stored pre-upgrade
 * information with the inventory's current card. After the view has entered, the prefab runs its
 * animation. When it is done, _SkillUp checks both normal skills for a level rise and may play a
 * skill-up cutscene and a share step, and every path ends in _Finish. _Finish sets up the right
 * button to reopen the upgrade view. Overlay buttons pass finger events on to the global back and
 * right buttons. Holding a finger on the detection button runs the game at triple speed until the
 * finger is lifted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Inventory_Upgrade_ResultV2 : View
{
	/// <summary>
	/// The press target for fast-forward; it is destroyed once the prefab's run completes.
	/// </summary>
	public Button clickDection_Btn;

	public UpgradeResult_Prefab upgradeResult_Prefab;

	public GameObject skillLvUpPrefab;

	/// <summary>
	/// These overlay buttons pass their input on to ViewController's back and right buttons. They
	/// are active only between ShouldEnterScene and ShouldExitScene.
	/// </summary>
	public Button overrideBack_Btn;

	public Button overrideRight_Btn;

	private bool _haveSkipButtonBool;

	private bool _newTutorialFlow;

	public Inventory_Upgrade_ResultV2()
	{
	}

	/// <summary>
	/// The setter acts only when the value changes. Turning it on shows menuBtn_R; turning it off
	/// clears its tap handler and hides it, so hiding it again does nothing.
	/// </summary>
	private bool _haveSkipButton
	{
		get
		{
			return this._haveSkipButtonBool;
		}
		set
		{
			if (this._haveSkipButtonBool != value)
			{
				this._haveSkipButtonBool = value;
				if (value)
				{
					this.menuBtn_R.OnEnter(0f);
				}
				else
				{
					this.menuBtn_R.onTap = null;
					this.menuBtn_R.OnExit(0f);
				}
			}
		}
	}

	public override void Setup(View.ViewData data = null)
	{
		// _newTutorialFlow is computed only in tutorial mode. Every later check pairs it with
		// !Game.tutorialMode, so outside the tutorial its value does not matter.
		if (Game.tutorialMode)
		{
			this._newTutorialFlow = (Game.runtimeData.user.inventory.FindCard(264) != null);
			this._newTutorialFlow = (Game.runtimeData.user.ingredientsInventory.ingredients.ContainsKey(264));
		}
		if (Game.tutorialMode && !this._newTutorialFlow)
		{
			this.haveRightButton = false;
		}
		base.Setup(data);
	}

	public override bool ShouldEnterScene()
	{
		this._titleName = Locale.t("MENU_19");
		this.overrideBack_Btn.gameObject.SetActive(true);
		this.overrideRight_Btn.gameObject.SetActive(true);
		if (!Game.tutorialMode)
		{
			// Outside the tutorial, the back overlay passes its input on. During the tutorial it
			// stays active but does nothing.
			this.overrideBack_Btn.onFingerDown += new Action<Vector2>(ViewController.backBtn.FingerDown);
			this.overrideBack_Btn.onFingerUp += new Action<Vector2>(ViewController.backBtn.FingerUp);
			this.overrideBack_Btn.onTap += new Action(ViewController.backBtn.Tap);
		}
		if (!Game.tutorialMode || this._newTutorialFlow)
		{
			this.overrideRight_Btn.onFingerDown += new Action<Vector2>(ViewController.menuBtn_Right.FingerDown);
			this.overrideRight_Btn.onFingerUp += new Action<Vector2>(ViewController.menuBtn_Right.FingerUp);
			this.overrideRight_Btn.onTap += new Action(ViewController.menuBtn_Right.Tap);
		}
		// The right overlay is moved under menuBtn_R at local x and y 0, keeping its own z, so it
		// sits over that button.
		this.overrideRight_Btn.gameObject.transform.SetParent(this.menuBtn_R.transform);
		this.overrideRight_Btn.gameObject.transform.localPosition = new Vector3(0f, 0f, this.overrideRight_Btn.gameObject.transform.localPosition.z);
		// Assigned with = rather than +=, so this replaces any earlier press handler.
		this.clickDection_Btn.onFingerDown = delegate(Vector2 v2)
		{
			this._FastForward();
		};
		Card card = Game.runtimeData.user.inventory.GetCard(Game.runtimeData.monsterUpgradeTarget.cardId);
		// The gain is the inventory card's experience minus the stored pre-upgrade experience.
		this.upgradeResult_Prefab.Setup(Game.runtimeData.updradeCardInformation, card.exp - Game.runtimeData.updradeCardInformation.exp);
		return base.ShouldEnterScene();
	}

	private void _FastForward()
	{
		// Any animation scaled by Time runs three times faster. The global finger-up restores
		// normal speed, and _Normal removes itself so it runs once for each press.
		Time.timeScale = 3f;
		iTouch.onGlobalFingerUp += new Action(this._Normal);
	}

	private void _Normal()
	{
		Time.timeScale = 1f;
		iTouch.onGlobalFingerUp -= new Action(this._Normal);
	}

	public override float OnEnter()
	{
		MenuLayer.GetHeader().ChangeExpressButtonStatus(true);
		// Centres the prefab vertically on the safe area, keeping its x and z.
		this.upgradeResult_Prefab.gameObject.transform.position = new Vector3(this.upgradeResult_Prefab.gameObject.transform.position.x, Common.SCREEN_SAFE_AREA_CENTER_Y, this.upgradeResult_Prefab.gameObject.transform.position.z);
		this.titleBar.OnEnter(0f);
		this.backBtn.OnEnter(0f);
		this.upgradeResult_Prefab.OnEnter(null);
		// A skip button is offered only if the level rose, e.g. stored level 20 and current level
		// 23. It is not offered in tutorial mode.
		if (Game.runtimeData.user.inventory.GetCard(Game.runtimeData.monsterUpgradeTarget.cardId).level > Game.runtimeData.updradeCardInformation.level)
		{
			this._rightBtnName = Locale.t("LABEL_147");
			if (!Game.tutorialMode)
			{
				this.menuBtn_R.onTap = delegate()
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					this.upgradeResult_Prefab.Skip();
					this._haveSkipButton = false;
				};
				this._haveSkipButton = true;
			}
		}
		return 0.25f;
	}

	public override float OnExit()
	{
		MenuLayer.GetHeader().ChangeExpressButtonStatus(false);
		this.upgradeResult_Prefab.OnExit(null);
		return base.OnExit();
	}

	public override void OnEnterDidFinish()
	{
		// When the prefab's run ends, fast-forward is removed by destroying its button, and then
		// the skill check starts.
		this.upgradeResult_Prefab.Run(delegate
		{
			UnityEngine.Object.Destroy(this.clickDection_Btn.gameObject);
			base.StartCoroutine(this._SkillUp());
		});
		base.OnEnterDidFinish();
	}

	public override void BackPressed()
	{
		this.upgradeResult_Prefab.Stop();
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.INVENTORY_TAB_LIST, null, null);
	}

	/// <summary>
	/// Compares normal skill 0 with skillLevel and skill 1 with skillLevel2. Each slot of
	/// levelUpSkillsIndex holds its own index if that skill rose, or -1 if not; e.g. only skill 0
	/// rising gives {0, -1}.
	/// </summary>
	private IEnumerator _SkillUp()
	{
		Card card = Game.runtimeData.user.inventory.GetCard(Game.runtimeData.monsterUpgradeTarget.cardId);
		bool hasSkillLevelUp = false;
		int[] levelUpSkillsIndex = new int[]
		{
			-1,
			-1
		};
		if (card.normalSkillWithIndex(0) != null && card.normalSkillWithIndex(0).level > Game.runtimeData.updradeCardInformation.skillLevel)
		{
			hasSkillLevelUp = true;
			levelUpSkillsIndex[0] = 0;
		}
		if (card.normalSkillWithIndex(1) != null && card.normalSkillWithIndex(1).level > Game.runtimeData.updradeCardInformation.skillLevel2)
		{
			hasSkillLevelUp = true;
			levelUpSkillsIndex[1] = 1;
		}
		if (hasSkillLevelUp)
		{
			// Waits one frame before the cutscene starts.
			yield return null;
			CutsceneAnimationController.Create.CardSkillUp(card, delegate
			{
				// Sharing happens only for a card not yet shared; both paths end in _Finish.
				if (!card.alreadyShared)
				{
					SocialSharing socialSharing = new SocialSharing(ChatManager.MessageType.CARD_LV_CD_MAX, card);
					socialSharing.Share(delegate
					{
						this._Finish();
					}, 0);
				}
				else
				{
					this._Finish();
				}
			}, levelUpSkillsIndex, false);
		}
		else
		{
			this._Finish();
		}
		yield break;
	}

	private void _Finish()
	{
		this._rightBtnName = Locale.t("MENU_73");
		// Hides the skip button and clears its handler before the right button gets its new
		// handler.
		this._haveSkipButton = false;
		if (!Game.tutorialMode || this._newTutorialFlow)
		{
			this.menuBtn_R.OnEnter(0f);
			this.menuBtn_R.onTap = delegate()
			{
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				// Reloads the target from the inventory so the next upgrade starts from the card's
				// updated state.
				Game.runtimeData.monsterUpgradeTarget = Game.runtimeData.user.inventory.GetCard(Game.runtimeData.monsterUpgradeTarget.cardId);
				Game.runtimeData.monsterUpgradeChildrens = new Card[Core.Config.MAX_MONSTER_UPGRADE_SACRIFIES];
				View.ViewData viewData = new View.ViewData();
				viewData.setParamInt("NEXT_SELECTION_VIEW", this.viewData.paramInt("NEXT_SELECTION_VIEW"));
				ViewController.SwitchView(ViewIndex.INVENTORY_UPGRADE, viewData);
			};
		}
		if (Game.tutorialMode)
		{
			this.SetupTutorial();
		}
	}

	public override void SetupTutorial()
	{
		TutorialController.Step currentStep = TutorialController.currentStep;
		if (currentStep != TutorialController.Step.PHASE3_UPGRADE_RESULT)
		{
			return;
		}
		// When the view switches, the tutorial mask is removed and ViewController.waiting is
		// cleared.
		this.onSwitchingView = (Action)Delegate.Combine(this.onSwitchingView, new Action(delegate()
		{
			MenuLayer.KillTutorMask();
			ViewController.waiting = false;
		}));
		Owl.Create(false);
		DialogBuilder dialogBuilder = new DialogBuilder();
		dialogBuilder.SetTitle(Locale.t("TUTORIAL_49"), 0f, 0f);
		// The two dialogs are chained: the first one's button opens the second, and the second
		// one's button removes the owl and places the mask and arrow.
		dialogBuilder.AddButton(string.Empty, delegate()
		{
			DialogBuilder nextDialogBuilder = new DialogBuilder();
			nextDialogBuilder.SetTitle((!this._newTutorialFlow) ? Locale.t("TUTORIAL_50") : Locale.t("TUTORIAL_50_1"), 0f, 0f);
			nextDialogBuilder.AddButton(string.Empty, delegate()
			{
				Owl.instance.Kill();
				if (!this._newTutorialFlow)
				{
					Common.CreateGameMenuMask(new Rect(230f, 780f, 180f, 180f), true);
					Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(320f, -780f, -200f), Arrow.direction.DOWN, 0);
				}
				else
				{
					// The mask and arrow positions depend on the screen ratio string; any ratio
					// not listed uses the last set of positions.
					switch (Common.RATIO)
					{
					case "19.5:9":
						Common.CreateGameMenuMask(new Rect(300f, 705f, 210f, 105f), true);
						Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(400f, -820f, -200f), Arrow.direction.DOWN, 0);
						break;
					case "19:9":
					case "18.5:9":
						Common.CreateGameMenuMask(new Rect(330f, 760f, 210f, 90f), true);
						Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(405f, -760f, -200f), Arrow.direction.DOWN, 0);
						break;
					case "17:9":
						Common.CreateGameMenuMask(new Rect(400f, 727f, 210f, 85f), true);
						Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(450f, -747f, -200f), Arrow.direction.DOWN, 0);
						break;
					case "16:9":
						Common.CreateGameMenuMask(new Rect(400f, 777f, 210f, 85f), true);
						Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(450f, -747f, -200f), Arrow.direction.DOWN, 0);
						break;
					case "2:1":
						Common.CreateGameMenuMask(new Rect(350f, 777f, 210f, 85f), true);
						Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(405f, -747f, -200f), Arrow.direction.DOWN, 0);
						break;
					case "default":
					default:
						Common.CreateGameMenuMask(new Rect(430f, 747f, 210f, 85f), true);
						Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(535f, -747f, -200f), Arrow.direction.DOWN, 0);
						break;
					}
				}
				Arrow.instance.PlayAnimation();
			}, false, true, 500f, false, 0, false, false, string.Empty);
			nextDialogBuilder.Show(true, null, false, false, null);
		}, false, true, 500f, false, 0, false, false, string.Empty);
		dialogBuilder.Show(true, null, false, false, null);
		// The tutorial is advanced as soon as the first dialog is shown, not when its buttons are
		// pressed.
		if (this._newTutorialFlow)
		{
			TutorialController.Continue();
		}
		else
		{
			TutorialController.Continue(4);
		}
	}

	public override bool ShouldExitScene()
	{
		if (Arrow.instance != null)
		{
			Arrow.instance.Kill();
		}
		// The overlays are turned off here and turned on again in ShouldEnterScene.
		this.overrideBack_Btn.gameObject.SetActive(false);
		this.overrideRight_Btn.gameObject.SetActive(false);
		return base.ShouldExitScene();
	}
}
