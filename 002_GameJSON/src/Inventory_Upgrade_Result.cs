/*
 * Shows the result of a card upgrade as two panels: one with the card as it was before the upgrade
 * and the experience it gained, and one with the card as it is now in the inventory.
 * ShouldEnterScene reads the upgrade target from runtime data, looks up the inventory card with
 * the same id and fills both panels. The steps then run in a chain of callbacks: the before panel
 * enters and counts up its experience, then moves down and shrinks, then the after panel enters. A
 * tap on the full-screen overlay rearranges the panels and shows a right menu button that reopens
 * the upgrade view with the updated card.
 */
using System;
using UnityEngine;

public class Inventory_Upgrade_Result : View
{
	public TapButton wholeScreen;
	public Inventory_Upgrade_Result_Panel before_Panel;
	public Inventory_Upgrade_Result_Panel after_Panel;

	/// <summary>
	/// The card as runtime data held it before the upgrade; _newCard is the inventory's current
	/// card with the same cardId, and the two are compared for experience and level.
	/// </summary>
	private Card _oldCard;
	private Card _newCard;

	public Inventory_Upgrade_Result()
	{
	}

	public override bool ShouldEnterScene()
	{
		this._titleName = Locale.t("MENU_44");
		this._rightBtnName = Locale.t("MENU_73");
		this._oldCard = Game.runtimeData.monsterUpgradeTarget;
		this._newCard = Game.runtimeData.user.inventory.GetCard(Game.runtimeData.monsterUpgradeTarget.cardId);
		// The gain shown is the new experience minus the old, e.g. old 1200 and new 1750 make the
		// before panel count up to +550EXP.
		this.before_Panel.Setup(this._oldCard, this._newCard.exp - this._oldCard.exp);
		this.after_Panel.Setup(this._newCard);
		this.before_Panel.ForceOut(0f);
		this.after_Panel.ForceOut(0f);
		// The after panel starts at 0.9 scale; _Dismiss later scales it up to 1.
		this.after_Panel.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
		// Green stat deltas are added only when the level changed; otherwise the after panel keeps
		// the plain numbers from Setup.
		if (this._oldCard.level != this._newCard.level)
		{
			this.after_Panel.setLevelUpAtt(this._oldCard);
		}
		return base.ShouldEnterScene();
	}

	public override float OnEnter()
	{
		this.titleBar.OnEnter(0f);
		this.backBtn.OnEnter(0f);
		// Only the before panel enters here; the after panel waits until _BeforeGoUp's tween has
		// finished.
		this.before_Panel.OnEnter(null);
		return 0.25f;
	}

	public override void OnEnterDidFinish()
	{
		base.OnEnterDidFinish();
		// The experience count-up starts only after the entry animation has finished, and its
		// completion moves on to _BeforeGoUp.
		this.before_Panel.PlayExpUp(new Action(this._BeforeGoUp));
	}

	private void _BeforeGoUp()
	{
		iTween.MoveTo(this.before_Panel.gameObject, iTween.Hash(new object[]
		{
			"y",
			-220f,
			"time",
			0.4f,
			"islocal",
			true
		}));
		// The after panel is brought in by the scale tween's completion, and its entry callback
		// arms the tap overlay through _BeforeDismiss.
		iTween.ScaleTo(this.before_Panel.gameObject, iTween.Hash(new object[]
		{
			"x",
			0.65f,
			"y",
			0.65f,
			"time",
			0.4f,
			"islocal",
			true,
			"oncomplete",
			new Action<object>(delegate(object newVal)
			{
				this.after_Panel.OnEnter(delegate
				{
					this._BeforeDismiss();
				});
			})
		}));
	}

	private void _BeforeDismiss()
	{
		// Delegate.Combine keeps any handler already on the overlay. The new handler destroys the
		// overlay first and then starts _Dismiss.
		this.wholeScreen.onTap = (Action)Delegate.Combine(this.wholeScreen.onTap, new Action(delegate()
		{
			UnityEngine.Object.Destroy(this.wholeScreen.gameObject);
			this._Dismiss();
		}));
	}

	private void _Dismiss()
	{
		// The before panel shrinks to 0.3 at y -400 while the after panel grows back to 1 at y
		// -300. The before panel is destroyed when the after panel's 0.8 second scale tween
		// completes.
		iTween.MoveTo(this.before_Panel.gameObject, iTween.Hash(new object[]
		{
			"y",
			-400f,
			"time",
			0.7f,
			"islocal",
			true
		}));
		iTween.ScaleTo(this.before_Panel.gameObject, iTween.Hash(new object[]
		{
			"x",
			0.3f,
			"y",
			0.3f,
			"time",
			0.75f,
			"islocal",
			true
		}));
		iTween.MoveTo(this.after_Panel.gameObject, iTween.Hash(new object[]
		{
			"y",
			-300f,
			"time",
			0.8f,
			"islocal",
			true
		}));
		iTween.ScaleTo(this.after_Panel.gameObject, iTween.Hash(new object[]
		{
			"x",
			1f,
			"y",
			1f,
			"time",
			0.8f,
			"islocal",
			true,
			"oncomplete",
			new Action<object>(delegate(object newVal)
			{
				UnityEngine.Object.Destroy(this.before_Panel.gameObject);
			})
		}));
		this.menuBtn_R.OnEnter(0f);
		// The right button hands the updated card back as the upgrade target and resets the
		// sacrifice slots to a new empty array of the configured size. It also passes
		// NEXT_SELECTION_VIEW on to the upgrade view.
		this.menuBtn_R.onTap = (Action)Delegate.Combine(this.menuBtn_R.onTap, new Action(delegate()
		{
			Game.runtimeData.monsterUpgradeTarget = this._newCard;
			Game.runtimeData.monsterUpgradeChildrens = new Card[Core.Config.MAX_MONSTER_UPGRADE_SACRIFIES];
			View.ViewData viewData = new View.ViewData();
			viewData.setParamInt("NEXT_SELECTION_VIEW", base.viewData.paramInt("NEXT_SELECTION_VIEW"));
			ViewController.SwitchView(ViewIndex.INVENTORY_UPGRADE, viewData);
		}));
		if (Game.tutorialMode)
		{
			this.SetupTutorial();
		}
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.INVENTORY_TAB_LIST, null, null);
	}

	public override float OnExit()
	{
		this.after_Panel.OnExit(null);
		return base.OnExit();
	}

	public override bool ShouldExitScene()
	{
		// Removes any tutorial arrow left by SetupTutorial before the view leaves.
		if (Arrow.instance != null)
		{
			Arrow.instance.Kill();
		}
		return base.ShouldExitScene();
	}

	public override void SetupTutorial()
	{
		TutorialController.Step currentStep = TutorialController.currentStep;
		if (currentStep != TutorialController.Step.PHASE3_UPGRADE_RESULT)
		{
			return;
		}
		// The arrow is placed at x 535, the horizontal centre of the 430 to 640 mask rect, at the
		// rect's 747 edge, and points down at it.
		Common.CreateGameMenuMask(new Rect(430f, 747f, 210f, 85f), true);
		// When the view switches, the tutorial mask is removed and ViewController.waiting is
		// cleared.
		this.onSwitchingView = (Action)Delegate.Combine(this.onSwitchingView, new Action(delegate()
		{
			MenuLayer.KillTutorMask();
			ViewController.waiting = false;
		}));
		Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(535f, -747f, -200f), Arrow.direction.DOWN, 0);
		Arrow.instance.PlayAnimation();
		TutorialController.Continue();
	}
}
