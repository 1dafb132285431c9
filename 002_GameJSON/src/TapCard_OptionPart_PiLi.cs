/*
 * Drives one themed draw-machine screen. InitAnimation sets the enter and exit animation names and
 * the trigger name, chooses the text-shine sprite from the draw's effect type, and starts two
 * endless alpha tweens on the background and stone shines. Repeated UpdateAnimation calls build up
 * the text-shine alpha and set drawCondition once it is full. PlayAnimation plays the stone or
 * firefly animations for known trigger names, and any other name fades the text back down.
 * EndAnimation leaves the text fully lit, and OnDestroy stops all three objects' tweens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TapCard_OptionPart_PiLi : TapCard_OptionPart
{
	public tk2dSprite bgShineSprite;

	public tk2dSprite stoneShineSprite;

	public tk2dSprite textShineSprite;

	public Animation stone_GO;

	public Animation[] fireflies;

	public string rareDisplay = "mainStone_Gold";

	public string nonRareDisplay = "mainStone_Blue";

	/// <summary>
	/// Seconds for one leg of each ping-pong shine tween.
	/// </summary>
	private float duration = 3f;

	/// <summary>
	/// Current text-shine alpha, kept between 0 and 1; it is written both by UpdateAnimation and by
	/// the fade tween in PlayAnimation.
	/// </summary>
	private float valShow;

	public override IEnumerator InitAnimation()
	{
		this.drawCardMachineEnterAnimationName = "PiLiInitAnim";
		this.drawCardMachineExitAnimationName = "PiLiEndAnim";
		this.drawCardTrigger = "Text_Flash";
		// Effect type 1 selects the rareDisplay sprite, and any other value selects
		// nonRareDisplay.
		if (this.mLuckyDraw.drawMachineEffectType == 1)
		{
			this.textShineSprite.spriteId = this.textShineSprite.GetSpriteIdByName(string.Empty);
			this.textShineSprite.spriteId = this.textShineSprite.GetSpriteIdByName(this.rareDisplay);
		}
		else
		{
			this.textShineSprite.spriteId = this.textShineSprite.GetSpriteIdByName(string.Empty);
			this.textShineSprite.spriteId = this.textShineSprite.GetSpriteIdByName(this.nonRareDisplay);
		}
		this.drawCondition = false;
		// The background runs from 1 to 0 while the stone below runs from 0 to 1, both linear with
		// the same duration, so they cross-fade. At 1.5 s both alphas are 0.5.
		iTween.ValueTo(this.bgShineSprite.gameObject, iTween.Hash(new object[]
		{
			"delay",
			0f,
			"from",
			1f,
			"to",
			0f,
			"time",
			this.duration,
			"easetype",
			iTween.EaseType.linear,
			"looptype",
			iTween.LoopType.pingPong,
			"onupdate",
			new Action<object>(delegate(object newVal)
			{
				float a = (float)newVal;
				this.bgShineSprite.color = new Color(1f, 1f, 1f, a);
			})
		}));
		iTween.ValueTo(this.stoneShineSprite.gameObject, iTween.Hash(new object[]
		{
			"delay",
			0f,
			"from",
			0f,
			"to",
			1f,
			"time",
			this.duration,
			"easetype",
			iTween.EaseType.linear,
			"looptype",
			iTween.LoopType.pingPong,
			"onupdate",
			new Action<object>(delegate(object newVal)
			{
				float a = (float)newVal;
				this.stoneShineSprite.color = new Color(1f, 1f, 1f, a);
			})
		}));
		yield break;
	}

	public override void UpdateAnimation(float val)
	{
		// Input is doubled and then clamped. For example, 0.3 gives 0.6, and a second 0.3 gives
		// 1.2, which is clamped to 1 and sets drawCondition.
		this.valShow += val * 2f;
		this.valShow = ((this.valShow < 1f) ? this.valShow : 1f);
		this.valShow = ((this.valShow > 0f) ? this.valShow : 0f);
		this.textShineSprite.color = new Color(1f, 1f, 1f, this.valShow);
		this.drawCondition = (this.valShow >= 1f);
	}

	public override void PlayAnimation(string str)
	{
		switch (str)
		{
		case "Text_Flash":
			this.stone_GO.Play("TapCardPiLi_Stone_Tap");
			AudioController.sfx.Play(TOS.SfxId.LUCKYDRAW_PILI_STONE);
			break;
		case "PointA":
			// The guard keeps a repeated tap from restarting a tap clip that is already playing.
			// The idle clip is queued to follow it.
			if (!this.fireflies[0].IsPlaying("TapCardPiLi_PointA_Tap"))
			{
				this.fireflies[0].Play("TapCardPiLi_PointA_Tap");
				this.fireflies[0].PlayQueued("TapCardPiLi_PointA_Idle");
			}
			break;
		case "PointB":
			if (!this.fireflies[1].IsPlaying("TapCardPiLi_PointB_Tap"))
			{
				this.fireflies[1].Play("TapCardPiLi_PointB_Tap");
				this.fireflies[1].PlayQueued("TapCardPiLi_PointB_Idle");
			}
			break;
		case "PointC":
			if (!this.fireflies[2].IsPlaying("TapCardPiLi_PointC_Tap"))
			{
				this.fireflies[2].Play("TapCardPiLi_PointC_Tap");
				this.fireflies[2].PlayQueued("TapCardPiLi_PointC_Idle");
			}
			break;
		case "PointD":
			if (!this.fireflies[3].IsPlaying("TapCardPiLi_PointD_Tap"))
			{
				this.fireflies[3].Play("TapCardPiLi_PointD_Tap");
				this.fireflies[3].PlayQueued("TapCardPiLi_PointD_Idle");
			}
			break;
		case "PointE":
			if (!this.fireflies[4].IsPlaying("TapCardPiLi_PointE_Tap"))
			{
				this.fireflies[4].Play("TapCardPiLi_PointE_Tap");
				this.fireflies[4].PlayQueued("TapCardPiLi_PointE_Idle");
			}
			break;
		case "PointF":
			if (!this.fireflies[5].IsPlaying("TapCardPiLi_PointF_Tap"))
			{
				this.fireflies[5].Play("TapCardPiLi_PointF_Tap");
				this.fireflies[5].PlayQueued("TapCardPiLi_PointF_Idle");
			}
			break;
		default:
			// Any name other than those above fades the text from its current alpha to 0 over 0.5
			// s. The fade writes back to valShow, so later UpdateAnimation calls build up from the
			// faded value. Nothing is done when the alpha is already 0.
			if (this.valShow != 0f)
			{
				iTween.ValueTo(this.textShineSprite.gameObject, iTween.Hash(new object[]
				{
					"delay",
					0f,
					"from",
					this.valShow,
					"to",
					0f,
					"name",
					"textShine",
					"time",
					0.5f,
					"easetype",
					iTween.EaseType.linear,
					"looptype",
					iTween.LoopType.none,
					"onupdate",
					new Action<object>(delegate(object newVal)
					{
						float alpha = (float)newVal;
						this.textShineSprite.color = new Color(1f, 1f, 1f, alpha);
						this.valShow = alpha;
					})
				}));
			}
			break;
		}
	}

	public override IEnumerator EndAnimation()
	{
		// Forces the text shine fully opaque whatever alpha the fade left.
		this.textShineSprite.color = new Color(1f, 1f, 1f, 1f);
		yield break;
	}

	private void OnDestroy()
	{
		// The looping tweens' onupdate delegates write to these sprites, so they are stopped
		// before the object goes away.
		iTween.Stop(this.bgShineSprite.gameObject);
		iTween.Stop(this.stoneShineSprite.gameObject);
		iTween.Stop(this.textShineSprite.gameObject);
		base.OnDestroy();
	}
}
