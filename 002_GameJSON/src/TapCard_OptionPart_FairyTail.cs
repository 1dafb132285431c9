/*
 * Stages a door, castle and magic-circle reveal through a perspective camera. Setup must run
 * first: it loads the door texture, switches the interface camera to perspective at an 18 degree
 * field of view, and shifts elements by a screen-ratio offset, using fixed positions on 4:3
 * screens. EndAnimation disables tapping, then plays the castle clip, waits firstInterval, plays
 * the magic circle and restores the orthographic camera, and finally shows the big or normal
 * prize. While that sequence runs, isUpdateColor lets Update force a colour refresh on every
 * listed sprite each frame.
 */
using System.Collections;
using UnityEngine;

public class TapCard_OptionPart_FairyTail : TapCard_OptionPart
{
	public Material doorMat;

	public tk2dSprite resultEmblem;

	public GameObject magicCircle;

	public GameObject castlePt;

	public Animation magicCircleAnim;

	public Animation castleAnim;

	public tk2dSprite[] sprNeedUpdate;

	public GameObject ps;

	public Animation bigPrizeEffect;

	public Animation normalPrizeEffect;

	public GameObject bigPrize;

	public GameObject normalPrize;

	public BoxCollider tapBtn;

	/// <summary>
	/// Set only during EndAnimation. While it is true, Update pushes colour changes to
	/// sprNeedUpdate every frame.
	/// </summary>
	private bool isUpdateColor;

	public float firstInterval = 2.3f;

	public float secondInterval = 5.25f;

	public float thirdInterval = 0.7f;

	public void Setup(GameObject finalPS)
	{
		Texture2D mainTexture = ResourcesManager.DrawCardMachineTextureLoader.Load(30, true, false, "fairyTailDoor");
		doorMat.SetTexture("_MainTex", mainTexture);
		MenuLayer.GetInstance().interface_Camera.orthographic = false;
		MenuLayer.GetInstance().interface_Camera.fieldOfView = 18f;
		// With SCALE_TO_169_RATIO 1.1875, ratioStep is 1 and offsetY is -100, so the castle and
		// finger move down by 200. A ratio of 1 gives no shift.
		float ratioStep = (Common.SCALE_TO_169_RATIO - 1f) / 0.1875f;
		float offsetY = ratioStep * -100f;
		magicCircle.transform.localPosition += new Vector3(0f, offsetY);
		finalPS.transform.localPosition += new Vector3(0f, offsetY);
		castlePt.transform.localPosition += new Vector3(0f, offsetY * 2f);
		fingerInitialLocalPosition += new Vector3(0f, offsetY * 2f);
		// On 4:3 screens the y values are replaced with absolute ones, which discards the ratio
		// shift computed above.
		if (Common.RATIO == "4:3")
		{
			magicCircle.transform.localPosition = new Vector3(magicCircle.transform.localPosition.x, -95f, magicCircle.transform.localPosition.z);
			castlePt.transform.localPosition = new Vector3(castlePt.transform.localPosition.x, 170f, castlePt.transform.localPosition.z);
			fingerInitialLocalPosition = new Vector3(fingerInitialLocalPosition.x, -725f, fingerInitialLocalPosition.z);
			finalPS.transform.localPosition = new Vector3(finalPS.transform.localPosition.x, 55f, finalPS.transform.localPosition.z);
		}
	}

	public override IEnumerator InitAnimation()
	{
		drawCondition = false;
		yield break;
	}

	public override void UpdateAnimation(float val)
	{
		drawCondition = val > 0f;
	}

	public override void PlayAnimation(string str)
	{
	}

	public override IEnumerator EndAnimation()
	{
		tapBtn.enabled = false;
		DrawCard_FriendDraw_View.KillFinger();
		// Only the first drawn card sets the emblem, and an empty card list throws here.
		resultEmblem.SetSprite("Emblem_" + mLuckyDraw.cards[0].monsterId);
		isUpdateColor = true;
		castleAnim.Play();
		AudioController.sfx_secondary.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ft_castle), true, false);
		yield return new WaitForSeconds(firstInterval);
		magicCircleAnim.Play();
		yield return new WaitForSeconds(0.25f);
		// The camera goes back to orthographic 0.25 s after the magic circle starts, undoing the
		// switch made in Setup.
		MenuLayer.GetInstance().interface_Camera.orthographic = true;
		AudioController.sfx_secondary.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ft_magicCircle), true, false);
		// The 0.25 s already waited is subtracted, so the prize appears secondInterval after the
		// magic circle begins.
		yield return new WaitForSeconds(secondInterval - 0.25f);
		StartLight();
		if (mLuckyDraw.drawMachineEffectType == 1)
		{
			ps.SetActive(true);
			bigPrize.SetActive(true);
			bigPrizeEffect.Play();
		}
		else
		{
			normalPrize.SetActive(true);
			normalPrizeEffect.Play();
		}
		yield return new WaitForSeconds(thirdInterval);
		// Colour forcing stops thirdInterval after the prize effect starts.
		isUpdateColor = false;
	}

	private void OnDestroy()
	{
		base.OnDestroy();
	}

	private void Update()
	{
		if (isUpdateColor)
		{
			for (int i = 0; i < sprNeedUpdate.Length; i++)
			{
				sprNeedUpdate[i].ForceUpdateColor();
			}
		}
	}

	public void StartLight()
	{
	}
}
