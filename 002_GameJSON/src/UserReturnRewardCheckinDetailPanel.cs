/*
 * Shows a popup listing return-reward check-in texts. Show runs Setup, which parents the panel,
 * sets the localized title, joins the reward lines and collapses base_GO to zero scale. After one
 * frame, _Prompt hides chat bubbles and grows the panel. showInNormalView instead brings the panel
 * and an optional foreground forward and handles closing itself, calling onComplete. In both paths
 * the tap handlers and SetRewardContent start only when the grow ends, and closing clears every
 * tap handler before shrinking and destroying the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TOS;

public class UserReturnRewardCheckinDetailPanel : MonoBehaviour
{
    protected Transform _transform;

    public GameObject base_GO;

    private Transform _base_T;
    private Renderer _base_Renderer;

    public BoxCollider boxCollider;

    public BoxCollider boxCollider_WholeScreen;

    /// <summary>
    /// Taken from base_GO in Setup rather than assigned in the inspector.
    /// </summary>
    private tk2dSlicedSprite sprite;
    public TextContent name_TC;
    public TextContent reward_TM;

    public ScrollMessage scrollMsg;

    string name = string.Empty;
    string rewardContent = string.Empty;
    private float FOREGROUND_FADE_LASTING = 0.3f;
    private float FADE_LASTING = 1.5f;
    private float MONSTER_FADE_LASTING = 1.2f;



    void Setup(List<string> rewardTextContents, Transform parentTo, tk2dSprite foreground = null)
    {
        _transform = transform;

        _transform.parent = parentTo;
        // Local y -300 is the Show position; showInNormalView then moves the panel to (0, 0,
        // -1000).
        _transform.localPosition = new Vector3(0, -300f, -200f);

        _transform.localScale = Vector3.one;
        _base_T = base_GO.GetComponent<Transform>();
        _base_Renderer = base_GO.GetComponent<Renderer>();
        sprite = base_GO.GetComponent<tk2dSlicedSprite>();

        name = Locale.t("LABEL_1210");
        rewardContent = string.Empty;

        // Every line, the last included, is followed by a newline, so A and B give A, newline, B,
        // newline; an empty list leaves the content empty.
        for (int i = 0; i < rewardTextContents.Count; i++)
        {
            rewardContent += rewardTextContents[i] + System.Environment.NewLine;
        }

        name_TC.Text = name;
        base_GO.transform.localScale = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Waits two frames before writing the text, then sets it in light grey (210, 210, 210) and
    /// hands it to the scroll message with 660 and left alignment. Finally it fades the text in
    /// from alpha 0 over FADE_LASTING after a 0.25 s delay.
    /// </summary>
    IEnumerator SetRewardContent()
    {
        yield return null;
        yield return null;
        reward_TM.SetColorText(rewardContent, 210, 210, 210, 255);
        
        scrollMsg.Setup(reward_TM,660, DialogBuilder.ScrollTextAlign.Left, false, true);
        // Shifts the text by minus its collider's centre x, keeping y and z.
        reward_TM.gameObject.transform.localPosition = new Vector3(-reward_TM.gameObject.GetComponent <BoxCollider>().center.x, reward_TM.gameObject.transform.localPosition.y, reward_TM.gameObject.transform.localPosition.z);


        iTween.FadeFrom(reward_TM.gameObject, iTween.Hash("alpha", 0, "time", FADE_LASTING, "delay", 0.25f));
    }


    public void Show(List<string> rewardTextContents, Transform parentTo, tk2dSprite foreground = null)
    {
        StartCoroutine(_Show(rewardTextContents, parentTo, foreground));
    }

    /// <summary>
    /// Setup runs at once; the grow starts one frame later.
    /// </summary>
    IEnumerator _Show(List<string> rewardTextContents, Transform parentTo, tk2dSprite foreground = null)
    {
        Setup(rewardTextContents, parentTo, foreground);

        yield return null;

        _Prompt();
    }

    public void Kill()
    {
        _Dismiss();
    }

    /// <summary>
    /// Does not go through _Prompt, so chat bubbles are left as they are.
    /// </summary>
    public void showInNormalView(List<string> rewardTextContents, Transform parentTo, tk2dSprite foreground = null, System.Action onComplete = null)
    {
        Setup(rewardTextContents, parentTo, foreground);
        if (foreground != null)
            foreground.transform.localPosition = new Vector3(foreground.transform.localPosition.x, foreground.transform.localPosition.y, -970);
        _transform.localPosition = new Vector3(0, 0, -1000);
        iTween.ScaleTo(base_GO, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.25f, "oncomplete", (System.Action<object>)((newVal) => {
                   
            // Both taps run the same close: clear all three handlers and start the shrink.
            // onComplete and the back sound then run at once, before the panel is destroyed at the
            // end of the shrink.
            boxCollider.GetComponent<Button>().onTap += () =>
            {
                boxCollider.GetComponent<Button>().onTap = null;
                boxCollider_WholeScreen.GetComponent<Button>().onTap = null;
                scrollMsg.GetComponent<Button>().onTap = null;
                iTween.ScaleTo(base_GO, iTween.Hash("scale", new Vector3(0f, 0f, 1f), "time", 0.25f, "oncomplete", (System.Action<object>)((newVal2) =>
                {
                    Destroy(gameObject);
                })));
                if (onComplete != null)
                    onComplete();
                AudioController.sfx.Play(SfxId.BACK_PRESS);
            };
            boxCollider_WholeScreen.GetComponent<Button>().onTap += () =>
            {
                boxCollider.GetComponent<Button>().onTap = null;
                boxCollider_WholeScreen.GetComponent<Button>().onTap = null;
                scrollMsg.GetComponent<Button>().onTap = null;
                iTween.ScaleTo(base_GO, iTween.Hash("scale", new Vector3(0f, 0f, 1f), "time", 0.25f, "oncomplete", (System.Action<object>)((newVal2) =>
                {
                    Destroy(gameObject);
                })));
                if (onComplete != null)
                    onComplete();
                AudioController.sfx.Play(SfxId.BACK_PRESS);
            };
            StartCoroutine(SetRewardContent());
        })));

    }

    void _Prompt()
    {
        // Chat bubbles stay off while the popup is open; _Dismiss activates them again.
        ChatBubbleController.Deactivate();

        iTween.ScaleTo(base_GO, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.25f, "oncomplete", (System.Action<object>)((newVal) =>
        {
            boxCollider.GetComponent<Button>().onTap += () =>
            {
                Kill();
                AudioController.sfx.Play(SfxId.BACK_PRESS);
            };
            boxCollider_WholeScreen.GetComponent<Button>().onTap += () =>
            {
                Kill();
                AudioController.sfx.Play(SfxId.BACK_PRESS);
            };

            StartCoroutine(SetRewardContent());
        })));
    }

    void _Dismiss(System.Action in_completeAction = null)
    {
        // Clearing handlers before the shrink means a second tap cannot start another dismissal;
        // the callback runs only after the panel is destroyed.
        ChatBubbleController.Activate(false);
        boxCollider.GetComponent<Button>().onTap = null;
        boxCollider_WholeScreen.GetComponent<Button>().onTap = null;
        scrollMsg.GetComponent<Button>().onTap = null;

        iTween.ScaleTo(base_GO, iTween.Hash("scale", new Vector3(0f, 0f, 1f), "time", 0.25f, "oncomplete", (System.Action<object>)((newVal) =>
        {
            Destroy(gameObject);
            if (in_completeAction != null)
                in_completeAction();
        })));

    }
}
