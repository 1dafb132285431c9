/*
 * Abstract base for tap-card option parts. It holds animation names, a trigger string and
 * finger-animation settings, plus a delegate and a lucky draw record passed in through the
 * setters. Subclasses supply the init, play, per-drag update and end animations. On destroy it
 * fades the music back in and unloads option_Mat's main and _AlphaTex textures, so option_Mat must
 * be assigned.
 */
using UnityEngine;
using System.Collections;

public abstract class TapCard_OptionPart : MonoBehaviour
{
    public string drawCardMachineEnterAnimationName = "TapDefaultInitAnim";
    public string drawCardMachineExitAnimationName = "TapDefaultInitAnim";
    public string drawCardTrigger = string.Empty;

    public Material option_Mat;

    public bool drawCondition = false;
    public DrawCard_FriendDraw_View.EFingerAnimation fingerAnimationRequired;
    public float fingerAnimationTime = 1f;
    public float fingerAnimationCicularRadius = 170f;
    public Vector3 fingerInitialLocalPosition = new Vector3(320f, -90f, -200f);
    public Vector2 fingerAnimationCircleCenter = new Vector2(320f, -260f);

    protected DrawCardOptionPartDelegate drawCardDelegate;
    protected Luckydraw mLuckyDraw;

    public bool isOverridingAudio = false;


    public virtual void FirstTouch()
    {

    }

    public void setDelegate(DrawCardOptionPartDelegate drawCardDelegate)
    {
        this.drawCardDelegate = drawCardDelegate;
    }

    public virtual void setLuckyDraw(Luckydraw luckyDraw)
    {
        mLuckyDraw = luckyDraw;
    }

    protected void OnDestroy()
    {
        AudioController.bgm.FadeIn();

        Resources.UnloadAsset(option_Mat.mainTexture);
        Resources.UnloadAsset(option_Mat.GetTexture("_AlphaTex"));
    }

    /// tapcard_option 에서 받는 delegate
    public interface DrawCardOptionPartDelegate
    {
        void StopFinger();

        void TriggerDrawCardAction(string animationName);
    }

    public abstract IEnumerator InitAnimation();
    public abstract void PlayAnimation(string str);
    public abstract void UpdateAnimation(float val);
    public abstract IEnumerator EndAnimation();
}
