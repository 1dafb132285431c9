/*
 * Shows a pop-up over the menu with a co-op ranking detail panel and a Back option. It slides in
 * from the right over a background that darkens, and slides out and destroys itself on dismiss.
 * Prompt fills the detail panel, which is loaded on first use, then stacks the option rows under
 * it and centres the content vertically. It parents the pop-up under the menu container and tweens
 * it in. BackPressed becomes the overlay back handler only when the slide-in ends. Dismiss removes
 * that handler, slides out and destroys the object. iTouch.isBlockedByGuildOption is set during
 * each animation and cleared when it completes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RankingPopUpPanel_CoopPlay : MonoBehaviour
{
	public tk2dSprite background_Sprite;
	public GameObject contentContainer_GO;
	private CoopPlay_RankingDetail _rankingDetail;
	public GameObject optionsContainer_GO;
	/// <summary>
	/// Vertical gap between option rows, and between the detail panel and the options.
	/// </summary>
	private float cardOptionPadding = 10f;
	private float screenDiff;

	public CoopPlay_RankingDetail rankingDetail
	{
		get
		{
			// Loaded under contentContainer_GO on first access, then reused.
			if (this._rankingDetail == null)
			{
				this._rankingDetail = ResourcesManager.PrefabLoader.Load<CoopPlay_RankingDetail>(ResourcesManager.PrefabLoader.ID.RankingDetail_CoopPlay_Prefab, this.contentContainer_GO.transform);
			}
			return this._rankingDetail;
		}
	}

	public void Dismiss()
	{
		ViewController.SetOverlayGuildOptionBackPress(null);
		// Blocks input during the slide-out. The block is released in the completion callback just
		// before the object is destroyed.
		iTouch.isBlockedByGuildOption = true;
		// Snaps to x 320, then tweens x from 320 to 960 over 0.25 s while the background alpha
		// falls from 0.7 to 0.
		this.contentContainer_GO.transform.localPosition = new Vector3(320f, this.contentContainer_GO.transform.localPosition.y, 0f);
		Common.iTweenTo(base.gameObject, 0.25f, delegate(float offset)
		{
			this.contentContainer_GO.transform.localPosition = new Vector3(Common.GetNormal(320f, 960f, offset), this.contentContainer_GO.transform.localPosition.y, 0f);
			this.background_Sprite.color = new Color(0f, 0f, 0f, Common.GetNormal(0.7f, 0f, offset));
		}, delegate()
		{
			iTouch.isBlockedByGuildOption = false;
			MonoBehaviour.DestroyObject(base.gameObject);
		}, iTween.EaseType.easeOutCubic);
	}
	public void Prompt(Team team, Card helperCard, string[] playersID, string[] playersName, Action onBlackList)
	{
		this.rankingDetail.Setup(team, helperCard, playersID, playersName, onBlackList);
		iTouch.isBlockedByGuildOption = true;
		float optionY = 0f;
		// The list holds a single Back option, which calls ViewController.Back and has dismiss
		// set.
		using (List<RankingPopUpPanel_CoopPlay.Option>.Enumerator enumerator = new List<RankingPopUpPanel_CoopPlay.Option>
		{
			new RankingPopUpPanel_CoopPlay.Option(Locale.t("LABEL_BACK"), new Action(ViewController.Back), true)
		}.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				RankingPopUpPanel_CoopPlay.Option o = enumerator.Current;
				if (o.dismiss)
				{
					// The sound and Dismiss are combined after the option's own action, so
					// ViewController.Back runs first.
					o.action = (Action)Delegate.Combine(o.action, new Action(delegate()
					{
						AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK, string.Empty);
						this.Dismiss();
					}));
				}
				else
				{
					o.action = (Action)Delegate.Combine(o.action, new Action(delegate()
					{
						AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK, string.Empty);
					}));
				}
				ScrollMenuOptionCardOption scrollMenuOptionCardOption = ScrollMenuOptionCardOption.Create(o.title, o.action, null);
				scrollMenuOptionCardOption.transform.parent = this.optionsContainer_GO.transform;
				scrollMenuOptionCardOption.transform.localPosition = new Vector3(0f, optionY, 0f);
				scrollMenuOptionCardOption.transform.localScale = Vector3.one;
				// Each row moves optionY down by the row's collider height plus the padding, so optionY
				// ends at minus the total height of the option stack.
				optionY -= scrollMenuOptionCardOption.collider.bounds.size.y;
				optionY -= this.cardOptionPadding;
			}
		}
		float contentY = 0f;
		// The detail panel sits at the top (y 0, z 200), and the options start below its collider
		// height plus the padding.
		this.rankingDetail.transform.localPosition = new Vector3(0f, contentY, 200f);
		contentY -= this.rankingDetail.GetComponent<Collider>().bounds.size.y + this.cardOptionPadding;
		this.optionsContainer_GO.transform.localPosition = new Vector3(0f, contentY, 200f);
		// Adds the option stack height to contentY. contentY is then minus the full content height,
		// including the detail panel.
		contentY -= -optionY;
		Vector3 localPosition = this.contentContainer_GO.transform.localPosition;
		// With 400 units of content, contentY is -400 and y is -(960 - 400)/2 = -280.
		localPosition.y = -(960f + contentY) / 2f;
		this.contentContainer_GO.transform.localPosition = localPosition;
		// Keeps the centred y but moves x to 960, off to the right, as the slide-in start.
		this.contentContainer_GO.transform.localPosition = new Vector3(960f, this.contentContainer_GO.transform.localPosition.y, 0f);
		base.transform.parent = MenuLayer.menuContainer_T;
		base.transform.localPosition = new Vector3(0f, 0f, 2000f);
		Common.iTweenTo(base.gameObject, 0.25f, delegate(float offset)
		{
			this.contentContainer_GO.transform.localPosition = new Vector3(Common.GetNormal(960f, 320f, offset), this.contentContainer_GO.transform.localPosition.y, 0f);
			// Slides x from 960 to 320 while the background alpha rises from 0 to 0.7.
			this.background_Sprite.color = new Color(0f, 0f, 0f, Common.GetNormal(0f, 0.7f, offset));
		}, delegate()
		{
			// Back presses reach this pop-up only after the slide-in finishes.
			ViewController.SetOverlayGuildOptionBackPress(new Action(this.BackPressed));
			iTouch.isBlockedByGuildOption = false;
		}, iTween.EaseType.easeOutCubic);
	}

	public void BackPressed()
	{
		this.Dismiss();
	}

	/// <summary>
	/// One row in the option stack. dismiss decides whether tapping it also closes the pop-up.
	/// </summary>
	public class Option
	{
		public Action action;
		public string title;
		public bool dismiss;
		public Option(string title, Action action, bool dismiss = true)
		{
			this.title = title;
			this.action = action;
			this.dismiss = dismiss;
		}
	}
}
