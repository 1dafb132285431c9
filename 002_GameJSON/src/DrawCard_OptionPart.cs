/*
 * Base for a draw machine's animated option part. Subclasses implement InitAnimation and
 * EndAnimation as coroutines and UpdateAnimation for each drag value, using the delegate and
 * Luckydraw stored by setDelegate and setLuckyDraw. On destruction it fades the background music
 * in and unloads option_Mat's textures.
 */
using System.Collections;
using UnityEngine;

public abstract class DrawCard_OptionPart : MonoBehaviour
{
	public interface DrawCardOptionPartDelegate
	{
		void StopFinger();

		void TriggerDrawCardAction(string animationName);
	}

	public Material option_Mat;

	public string drawCardMachineEnterAnimationName = "MixDrawCardMacchine";

	public float fingerAnimationTime = 1f;

	public float fingerAnimationCicularRadius = 170f;

	public Vector3 fingerInitialLocalPosition = new Vector3(320f, -90f, -200f);

	public Vector2 fingerAnimationCircleCenter = new Vector2(320f, -260f);

	public DrawCard_FriendDraw_View.EFingerAnimation fingerAnimationRequired;

	protected DrawCardOptionPartDelegate drawCardDelegate;

	protected Luckydraw mLuckyDraw;

	public bool isOverridingAudio;

	public abstract IEnumerator InitAnimation();

	public abstract void UpdateAnimation(float val);

	public virtual void FirstTouch()
	{
	}

	public abstract IEnumerator EndAnimation();

	public void setDelegate(DrawCardOptionPartDelegate drawCardDelegate)
	{
		this.drawCardDelegate = drawCardDelegate;
	}

	public virtual void setLuckyDraw(Luckydraw luckyDraw)
	{
		mLuckyDraw = luckyDraw;
	}

	protected virtual void OnDestroy()
	{
		AudioController.bgm.FadeIn(null);
		// Requires option_Mat to be assigned. Both its main texture and its _AlphaTex texture are
		// unloaded here.
		Resources.UnloadAsset(option_Mat.mainTexture);
		Resources.UnloadAsset(option_Mat.GetTexture("_AlphaTex"));
	}
}
