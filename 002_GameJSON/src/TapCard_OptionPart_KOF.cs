/*
 * Runs a character-select style draw. While input is held, a highlight cycles across
 * charPositions. When the trigger is released, the highlight spins to the slot whose object name
 * parses to the drawn card's monster id. InitAnimation restores the slot saved in KOFEE.curr,
 * loops an on-screen sound and blinks the two button sprites. UpdateAnimation advances the
 * highlight and starts EndAnimation on release. The playEndOnce flag makes sure EndAnimation
 * starts once and stops the highlight from resyncing to KOFEE during the spin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TapCard_OptionPart_KOF : TapCard_OptionPart
{
	public KOFTapCardEasterEgg KOFEE;

	public TapCardEffect cardEffect;

	public tk2dSprite drawButtonCSprite;

	public tk2dSprite drawButtonDSprite;

	public tk2dSprite currSelection;

	public GameObject mask;

	public List<Transform> charPositions = new List<Transform>();

	public float valShow;

	/// <summary>
	/// Current slot index. It is mirrored into KOFEE.curr so the next InitAnimation resumes from
	/// the same slot.
	/// </summary>
	public int curr;

	public int randomSteps;

	private int blinkTimes;

	private float speed;

	private bool playEndOnce;

	public override IEnumerator InitAnimation()
	{
		drawCardMachineEnterAnimationName = "KOFInitAnim";
		drawCardMachineExitAnimationName = "KOFEndAnim";
		drawCardTrigger = "button_GO";
		currSelection.gameObject.SetActive(true);
		mask.SetActive(false);
		curr = KOFEE.curr;
		speed = 25f;
		currSelection.gameObject.transform.position = charPositions[curr].position;
		drawCondition = false;
		playEndOnce = false;
		// The secondary channel is set to the music volume before the looping sound starts.
		AudioController.sfx_secondary.defaultVolume = AudioController.bgm.volume;
		AudioController.sfx_secondary.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.KOF_DrawCard_OnScreen), false, false);
		AudioController.sfx_secondary.Loop();
		blinkTimes = 10;
		// Each pass lasts 0.2 s, so ten blinks take about 2 s.
		for (int i = 0; i < blinkTimes; i++)
		{
			drawButtonCSprite.SetSprite("button-C_Lit");
			drawButtonDSprite.SetSprite("button-D_Up");
			yield return new WaitForSeconds(0.1f);
			drawButtonCSprite.SetSprite("button-C_Up");
			drawButtonDSprite.SetSprite("button-D_Lit");
			yield return new WaitForSeconds(0.1f);
		}
		drawButtonCSprite.SetSprite("button-C_Up");
		drawButtonDSprite.SetSprite("button-D_Up");
	}

	public override void PlayAnimation(string str)
	{
	}

	public override void UpdateAnimation(float val)
	{
		if (val > 0f)
		{
			valShow += Time.deltaTime * speed;
			// With speed 25 and a frame of 0.02 s, valShow grows by 0.5 per frame. With 8 slots, a
			// valShow of 9.5 maps to slot 1.
			curr = (int)valShow % charPositions.Count;
			KOFEE.curr = curr;
			if (currSelection.gameObject.transform.position != charPositions[curr].position)
			{
				currSelection.gameObject.transform.position = charPositions[curr].position;
				// valShow is snapped back to the slot index, so counting continues from the slot
				// just reached.
				valShow = curr;
				AudioController.sfx_secondary.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.KOF_DrawCard_CharSelect), true, false);
				drawCondition = true;
			}
			if (!playEndOnce)
			{
				curr = KOFEE.curr;
				currSelection.gameObject.transform.position = charPositions[curr].position;
			}
		}
		else if (cardEffect.firstTouchObject == drawCardTrigger)
		{
			// valShow is zeroed here so EndAnimation can tell at its end whether input stayed
			// released.
			valShow = 0f;
			if (!playEndOnce)
			{
				StartCoroutine(EndAnimation());
			}
		}
		else if (!playEndOnce)
		{
			curr = KOFEE.curr;
			currSelection.gameObject.transform.position = charPositions[curr].position;
		}
	}

	public override IEnumerator EndAnimation()
	{
		mask.SetActive(true);
		playEndOnce = true;
		for (int i = 0; i < charPositions.Count; i++)
		{
			// Slot object names must parse as integers, or int.Parse throws. If no slot matches,
			// randomSteps keeps its previous value.
			if (mLuckyDraw.cards[0].monsterId == int.Parse(charPositions[i].gameObject.name))
			{
				// With 8 slots, a target of 2 and curr 5, the distance is 8 + (2 - 5) = 5. One
				// full lap is added, giving 13 steps over 2.6 s, ending at (5 + 13) % 8 = 2.
				randomSteps = ((i - curr >= 0) ? (i - curr) : (charPositions.Count + (i - curr)));
				break;
			}
		}
		randomSteps += charPositions.Count;
		for (int j = 0; j < randomSteps; j++)
		{
			curr = ++curr % charPositions.Count;
			currSelection.gameObject.transform.position = charPositions[curr].position;
			AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.KOF_DrawCard_CharSelect), true, false);
			yield return new WaitForSeconds(0.2f);
		}
		currSelection.gameObject.transform.position = charPositions[curr].position;
		if (mLuckyDraw.drawMachineEffectType == 1)
		{
			AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.KOF_DrawCard_Winner), true, false);
		}
		else
		{
			AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.KOF_DrawCard_Confirm), true, false);
		}
		// The card display plays only if no new hold has raised valShow during the spin.
		if (valShow == 0f)
		{
			cardEffect.Effect_GO.GetComponent<Animation>().Play("DisplayCardAnim");
		}
	}

	private void OnDestroy()
	{
		// Both sound channels are stopped, which ends the looping on-screen sound.
		AudioController.sfx_secondary.Stop();
		AudioController.sfx.Stop();
		base.OnDestroy();
	}

	private IEnumerator _EndAnimation()
	{
		cardEffect.Effect_GO.GetComponent<Animation>().Play("DisplayCardAnim");
		yield break;
	}
}
