/*
 * Plays the reveal effect after a card, rune or rune essence has changed. A white overlay is made
 * fully opaque, the stones sprite grows in and then expands while fading, the item's object is
 * shown and fades its own overlay, and for rarity 4 and above a rarity label pops in. When the 0.2
 * second overlay fade completes, _CardChanged waits one second and switches from the rarity
 * particles to the finish particles. It then fades the rarity label out over 0.8 seconds and calls
 * onComplete. The three Play overloads differ only in the item type and in which field gives the
 * rarity.
 */
using System;
using System.Collections;
using UnityEngine;

public class CardView_CardChangedAnimation : iMonoBehaviour
{
	public void Play(Card card, CardView_CardMonster monster, Action onComplete)
	{
		this.overlay_Sprite.color = new Color(1f, 1f, 1f, 1f);
		AudioController.sfx.Play(TOS.SfxId.MONSTER_EVOLVE_04);
		// The second tween starts only after this 0.2 second one completes. It scales the stones
		// by 1 + offset and sets their alpha to 1 - offset, so an offset of 0.5 gives scale 1.5
		// and alpha 0.5.
		Common.iTweenTo(base.gameObject, 0.2f, delegate(float size)
		{
			this.stones_Sprite.scale = new Vector3(size, size, 1f);
		}, delegate
		{
			Common.iTweenTo(base.gameObject, 2.5f, delegate(float offset)
			{
				float x = 1f + offset;
				float a = 1f - offset;
				this.stones_Sprite.scale = new Vector3(x, x, 1f);
				this.stones_Sprite.color = new Color(1f, 1f, 1f, a);
			}, delegate
			{
			}, iTween.EaseType.easeOutElastic);
		}, iTween.EaseType.easeOutQuart);
		// Star values outside 4 to 8 set no sprite. For values above 8, the label is still shown
		// below with whatever sprite it last had.
		switch (card.star)
		{
		case 4:
			this.rare_Sprite.SetSprite("Rare_Normal");
			break;
		case 5:
			this.rare_Sprite.SetSprite("Rare_Super");
			break;
		case 6:
			this.rare_Sprite.SetSprite("Rare_Legendary");
			break;
		case 7:
			this.rare_Sprite.SetSprite("Rare_Mythical");
			break;
		case 8:
			this.rare_Sprite.SetSprite("Rare_Genesis");
			break;
		}
		// The monster is activated before its overlay fade starts, so the fade runs on a visible
		// object.
		monster.SetActive(true);
		monster.FadeOutOverlay();
		if (card.star >= 4)
		{
			// The label starts at zero scale. The tween sets its alpha to offset and its scale to
			// 0.7 times offset, so an offset of 1 gives full opacity at scale 0.7, and easeOutBack
			// briefly overshoots.
			this.rare_Sprite.scale = new Vector3(0f, 0f, 0f);
			this.rare_GO.SetActive(true);
			Common.iTweenTo(this.rare_GO, 0.25f, delegate(float offset)
			{
				this.rare_Sprite.color = new Color(1f, 1f, 1f, offset);
				offset *= 0.7f;
				this.rare_Sprite.scale = new Vector3(offset, offset, offset);
			}, delegate
			{
			}, iTween.EaseType.easeOutBack);
		}
		// The overlay alpha is 1 minus the tweened value. Completing this tween is what starts
		// _CardChanged, so onComplete fires at least 1.8 seconds later.
		Common.iTweenTo(this.overlay_Sprite.gameObject, 0.2f, delegate(float alpha)
		{
			this.overlay_Sprite.color = new Color(1f, 1f, 1f, 1f - alpha);
		}, delegate
		{
			base.StartCoroutine(this._CardChanged(onComplete));
		}, iTween.EaseType.easeOutQuart);
	}

	/// <summary>
	/// Same sequence as the card overload, with rarity taken from rune.star.
	/// </summary>
	public void Play(Rune rune, CardView_RuneObject runeObject, Action onComplete)
	{
		this.overlay_Sprite.color = new Color(1f, 1f, 1f, 1f);
		AudioController.sfx.Play(TOS.SfxId.MONSTER_EVOLVE_04);
		Common.iTweenTo(base.gameObject, 0.2f, delegate(float size)
		{
			this.stones_Sprite.scale = new Vector3(size, size, 1f);
		}, delegate
		{
			Common.iTweenTo(base.gameObject, 2.5f, delegate(float offset)
			{
				float x = 1f + offset;
				float a = 1f - offset;
				this.stones_Sprite.scale = new Vector3(x, x, 1f);
				this.stones_Sprite.color = new Color(1f, 1f, 1f, a);
			}, delegate
			{
			}, iTween.EaseType.easeOutElastic);
		}, iTween.EaseType.easeOutQuart);
		switch (rune.star)
		{
		case 4:
			this.rare_Sprite.SetSprite("Rare_Normal");
			break;
		case 5:
			this.rare_Sprite.SetSprite("Rare_Super");
			break;
		case 6:
			this.rare_Sprite.SetSprite("Rare_Legendary");
			break;
		case 7:
			this.rare_Sprite.SetSprite("Rare_Mythical");
			break;
		case 8:
			this.rare_Sprite.SetSprite("Rare_Genesis");
			break;
		}
		runeObject.SetActive(true);
		runeObject.FadeOutOverlay();
		if (rune.star >= 4)
		{
			this.rare_Sprite.scale = new Vector3(0f, 0f, 0f);
			this.rare_GO.SetActive(true);
			Common.iTweenTo(this.rare_GO, 0.25f, delegate(float offset)
			{
				this.rare_Sprite.color = new Color(1f, 1f, 1f, offset);
				offset *= 0.7f;
				this.rare_Sprite.scale = new Vector3(offset, offset, offset);
			}, delegate
			{
			}, iTween.EaseType.easeOutBack);
		}
		Common.iTweenTo(this.overlay_Sprite.gameObject, 0.2f, delegate(float alpha)
		{
			this.overlay_Sprite.color = new Color(1f, 1f, 1f, 1f - alpha);
		}, delegate
		{
			base.StartCoroutine(this._CardChanged(onComplete));
		}, iTween.EaseType.easeOutQuart);
	}

	/// <summary>
	/// Same sequence again, with rarity taken from runeEssence.rare instead of a star field.
	/// </summary>
	public void Play(RuneEssence runeEssence, CardView_RuneEssenceObject runeEssenceObject, Action onComplete)
	{
		this.overlay_Sprite.color = new Color(1f, 1f, 1f, 1f);
		AudioController.sfx.Play(TOS.SfxId.MONSTER_EVOLVE_04);
		Common.iTweenTo(base.gameObject, 0.2f, delegate(float size)
		{
			this.stones_Sprite.scale = new Vector3(size, size, 1f);
		}, delegate
		{
			Common.iTweenTo(base.gameObject, 2.5f, delegate(float offset)
			{
				float x = 1f + offset;
				float a = 1f - offset;
				this.stones_Sprite.scale = new Vector3(x, x, 1f);
				this.stones_Sprite.color = new Color(1f, 1f, 1f, a);
			}, delegate
			{
			}, iTween.EaseType.easeOutElastic);
		}, iTween.EaseType.easeOutQuart);
		switch (runeEssence.rare)
		{
		case 4:
			this.rare_Sprite.SetSprite("Rare_Normal");
			break;
		case 5:
			this.rare_Sprite.SetSprite("Rare_Super");
			break;
		case 6:
			this.rare_Sprite.SetSprite("Rare_Legendary");
			break;
		case 7:
			this.rare_Sprite.SetSprite("Rare_Mythical");
			break;
		case 8:
			this.rare_Sprite.SetSprite("Rare_Genesis");
			break;
		}
		runeEssenceObject.SetActive(true);
		runeEssenceObject.FadeOutOverlay();
		if (runeEssence.rare >= 4)
		{
			this.rare_Sprite.scale = new Vector3(0f, 0f, 0f);
			this.rare_GO.SetActive(true);
			Common.iTweenTo(this.rare_GO, 0.25f, delegate(float offset)
			{
				this.rare_Sprite.color = new Color(1f, 1f, 1f, offset);
				offset *= 0.7f;
				this.rare_Sprite.scale = new Vector3(offset, offset, offset);
			}, delegate
			{
			}, iTween.EaseType.easeOutBack);
		}
		Common.iTweenTo(this.overlay_Sprite.gameObject, 0.2f, delegate(float alpha)
		{
			this.overlay_Sprite.color = new Color(1f, 1f, 1f, 1f - alpha);
		}, delegate
		{
			base.StartCoroutine(this._CardChanged(onComplete));
		}, iTween.EaseType.easeOutQuart);
	}

	/// <summary>
	/// onComplete is invoked without a null check, so every Play caller must pass a non-null
	/// action.
	/// </summary>
	private IEnumerator _CardChanged(Action onComplete)
	{
		yield return new WaitForSeconds(1f);
		this.finish01_PS.Play();
		this.finish02_PS.Play();
		this.rare01_PS.Stop();
		this.rare02_PS.Stop();
		Common.iTweenTo(base.gameObject, 0.8f, delegate(float alpha)
		{
			this.rare_Sprite.color = new Color(1f, 1f, 1f, 1f - alpha);
		}, delegate
		{
			onComplete();
		}, iTween.EaseType.easeOutQuart);
		// The music fade-in starts as soon as the label fade starts, without waiting for it to
		// finish.
		AudioController.bgm.FadeIn(null);
		yield break;
	}

	public tk2dSprite overlay_Sprite;

	public ParticleSystem finish01_PS;

	public ParticleSystem finish02_PS;

	/// <summary>
	/// Activated only for rarity 4 and above, and never deactivated in this class.
	/// </summary>
	public GameObject rare_GO;

	public tk2dSprite rare_Sprite;

	public ParticleSystem rare01_PS;

	public ParticleSystem rare02_PS;

	public tk2dSprite stones_Sprite;
}
