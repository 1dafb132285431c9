/*
 * Fills a panel with a card's name, level, first skill level, stats and an experience bar. It can
 * also show an experience gain that PlayExpUp counts up from zero. Setup(card) must run first,
 * because setLevelUpAtt uses the stored card to add green stat deltas against an older copy.
 */
using System;
using UnityEngine;

public class Inventory_Upgrade_Result_Panel : ContainerObject
{
	public Transform cardContainer;

	public TextContent monsterName_TC;

	public TextContent monsterLevel_TC;

	public TextContent monsterSkillLevel_TC;

	public TextContent monsterHP_TC;

	public TextContent monsterATK_TC;

	public TextContent monsterRecovery_TC;

	public TextContent exp_TC;

	public TextContent expPercentage_TC;

	private Card card;

	public Transform expBarContainer;

	public ProgressBar expBar;

	private int exp;

	public Inventory_Upgrade_Result_Panel()
	{
	}

	/// <summary>
	/// This single-argument form hides the experience label; Setup(card, exp) shows it again.
	/// </summary>
	public void Setup(Card card)
	{
		this.card = card;
		this.monsterName_TC.Text = card.name;
		this.monsterLevel_TC.Text = Locale.t("LABEL_18_1", new object[]
		{
			"@num",
			card.levelString
		});
		this.monsterSkillLevel_TC.Text = Locale.t("LABEL_68", new object[]
		{
			"@num",
			card.normalSkillWithIndex(0).levelString
		});
		this.monsterHP_TC.Text = Common.number(card.HP) + string.Empty;
		this.monsterATK_TC.Text = Common.number(card.attack) + string.Empty;
		this.monsterRecovery_TC.Text = Common.number(card.recover) + string.Empty;
		this.exp_TC.renderer.enabled = false;
		if (this.expBar != null)
		{
			// At max level the bar is destroyed and the percentage is left blank.
			if (card.level >= card.maxLevel)
			{
				UnityEngine.Object.Destroy(this.expBar.gameObject);
				this.expPercentage_TC.Text = string.Empty;
			}
			else
			{
				this.expBar.Setup(this.expBarContainer, new Rect(24f, 10f, 180f, 22f), new Vector2(230f, 42f));
				// The percent is rounded down, e.g. 45 of 120 experience gives 37.5, which shows
				// as 37%.
				int expPercent = Mathf.FloorToInt((float)card.currentLevelExp / (float)card.currentLevelMaxExp * 100f);
				this.expBar.ChangeTo(expPercent, true, 0.4f);
				this.expPercentage_TC.Text = expPercent + "%";
			}
		}
	}

	public void Setup(Card card, int exp)
	{
		this.Setup(card);
		this.exp = exp;
		this.exp_TC.renderer.enabled = true;
		this._SetExp(0);
	}

	private void _SetExp(int exp)
	{
		this.exp_TC.Text = "+" + exp + "EXP";
	}

	public void PlayExpUp(Action onComplete)
	{
		// Tweens from 0 to the stored gain over 0.8 seconds. Each update casts the float to int,
		// dropping the fraction, so a gain of 550 at 0.6 shows +330EXP.
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
		{
			"from",
			0,
			"to",
			this.exp,
			"time",
			0.8f,
			"onupdate",
			new Action<object>(delegate(object newVal)
			{
				this._SetExp((int)((float)newVal));
			}),
			"oncomplete",
			new Action<object>(delegate(object newVal)
			{
				// onComplete may be null; in that case the tween just ends.
				if (onComplete != null)
				{
					onComplete();
				}
			})
		}));
	}

	/// <summary>
	/// The deltas are the current card's stats minus the old card's, e.g. HP 1500 against an old
	/// 1380 adds a green (+120).
	/// </summary>
	public void setLevelUpAtt(Card oldCard)
	{
		this.monsterHP_TC.Text = Common.number(this.card.HP) + "<color=#43ff47> (+" + (this.card.HP - oldCard.HP) + ")</color>";
		this.monsterATK_TC.Text = Common.number(this.card.attack) + "<color=#43ff47> (+" + (this.card.attack - oldCard.attack) + ")</color>";
		this.monsterRecovery_TC.Text = Common.number(this.card.recover) + "<color=#43ff47> (+" + (this.card.recover - oldCard.recover) + ")</color>";
	}
}
