/*
 * Shows a card's story in a popup, with a faded card image anchored at its lower right. Show runs
 * Setup, waits one frame, then fades in the foreground and scales up the base. showInNormalView
 * does the same without waiting, uses a deeper z, and has its own close handlers that also call
 * onComplete. In both paths SetStory lays out the text only after the scale-up completes. Closing
 * clears the tap handlers by assigning null, shrinks the base, and destroys the object.
 */
using UnityEngine;
using System.Collections;
using static DialogBuilder;
using TOS;

public class CharacterStoryPanel : MonoBehaviour
{
    protected Transform      _transform;
    public GameObject base_GO;
    Transform _base_T;

    Renderer _base_Renderer;
    public BoxCollider boxCollider;
    public BoxCollider boxCollider_WholeScreen;
    tk2dSlicedSprite sprite;

    public TextContent name_TC;

    public TextContent story_TM;
    public GameObject texture_GO;

    public ScrollMessage scrollMsg;
    public tk2dSprite foregroundBlock_Sprite;

    string name = string.Empty;
    /// <summary>
    /// Default text; Setup replaces it with in_Story before anything is shown.
    /// </summary>
    string story = "凱莉逐漸感受到水瓶宮星靈的力量和意旨，祂們將力量賜予凱莉，要她在顯赫的決鬥後成為水瓶的象徵；正好一位有名的年輕武人將來到山上，而這挑戰者更是與凱莉同族。眾人都無比期待，認定他是來爭奪水瓶之位；凱莉聽見的故鄉之名亦憶起過往，盼望著那人到來。\n\n那天黃昏，從火燒的地平走來一位綠衣武者，凱莉雖被他頭上的犄角嚇到，但仍認出他是那位珍重的友人。友人與她對視，竟陌生地作下武者之禮；凱莉開口想責罵他，卻賭氣把話吞下。『要是你沒成為比我強的武者，我可饒不了你——』\n\n她擺出防禦的姿勢，並試著忽略激動的心跳聲。少年開始進攻，凱莉僅慎擋格，她看見對方興奮的表情，才明白眼前人己將她忘掉。她咬一下唇開始反擊，用力劈出的石刃把少年打飛；他著地並蓄力跳起、踢來了凌厲一擊，凱莉亦全力揮出雙刀，兩人的攻擊碰撞一起，強大衝擊震碎凱莉的石刃，少年亦被擊飛到漆黑的崖下。\n\n武者們為凱莉歡呼，她不自覺地哭泣、心裡五味雜陳。那瞬間她的手骨己和石刃一同碎掉，她的摯友將她擊敗了，他不但遵守承諾還比她為更努力……\n\n星靈之力治療她的雙臂，那刺麻感覺轉到凱莉的心中，她讓水瓶宮的力量包圍自己，石刃的碎片在水瓶之力下重塑成刃環。凱莉踏著水紋的利刃，飛向了水瓶的星辰當中，為成為「不敗」的武者而戰。";

    float FOREGROUND_FADE_LASTING = 0.3f;
    float FADE_LASTING = 1.5f;
    float MONSTER_FADE_LASTING = 1.2f;
    /// <summary>
    /// Scale applied to the scroll message's text root in SetStory.
    /// </summary>
    float multiplier = Common.CARD_STORY_TM_MULITIPLIER;

    /// <summary>
    /// Parents the panel and leaves the base at zero scale, so the caller must scale it up
    /// afterward.
    /// </summary>
    void Setup(Card card, string in_Name, string in_Story, Transform parentTo, tk2dSprite foreground = null)
    {
        _transform = transform;
        _transform.parent = parentTo;
        _transform.localPosition = new Vector3(0.0f, 0.0f, -200.0f);
        // Overrides the local y of 0 just set, placing the panel at the safe area's vertical
        // center in world space.
        _transform.position = new Vector3(_transform.position.x, Common.SCREEN_SAFE_AREA_CENTER_Y, _transform.position.z);
        _transform.localScale = Vector3.one;

        _base_T        = base_GO.GetComponent<Transform>();
        _base_Renderer = base_GO.GetComponent<Renderer>();
        sprite = base_GO.GetComponent<tk2dSlicedSprite>();

        name = in_Name;

        story = in_Story;

        if (foreground != null)
        {
            foregroundBlock_Sprite = foreground;
        }

        name_TC.Text = name;

        SetMonster(card);

        base_GO.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);

        iTween.Stop(foregroundBlock_Sprite.gameObject);
    }

    /// <summary>
    /// Runs two frames after being started, then fixes the character size and line length before
    /// committing the text. The committed text is handed to the scroll message and faded in from
    /// alpha 0 over FADE_LASTING after a 0.25 s delay.
    /// </summary>
    IEnumerator SetStory()
    {
        yield return null;
        yield return null;

        Watchdog.Log("---=== Start Set Story ===---");
        story_TM.textmesh.characterSize = 9.7f;
        story_TM.lineLength = 610.0f;

        story_TM.SetColorText(story, 210, 210, 210, 255);
        story_TM.Commit();
        Watchdog.Log("---=== Finsih Set Story ===---");

        scrollMsg.ScrollBarX = 300.0f;
        scrollMsg.Setup(story_TM, 810.0f, DialogBuilder.ScrollTextAlign.Left, false, true, null, false, null);
        scrollMsg.lineLength = 610.0f;

        iTween.FadeFrom(story_TM.gameObject, iTween.Hash(
            "alpha", 0.0f,
            "time", FADE_LASTING,
            "delay", 0.25f
            ));

        scrollMsg.textRoot.transform.localScale = Vector3.one * multiplier;
        // Moves the text by the negated x of its BoxCollider center; for example, a center at x
        // 305 puts the text at x -305.
        story_TM.gameObject.transform.localPosition = new Vector3(-story_TM.gameObject.GetComponent<BoxCollider>().center.x, 0.0f, 0.0f);
    }

    /// <summary>
    /// A null card or a missing texture leaves the panel without an image. Size is the card's width
    /// and height times 42.5, so 2 by 3 gives 85 by 127.5. The image is drawn at alpha 0.2 with its
    /// pivot at the lower right.
    /// </summary>
    void SetMonster(Card card)
    {
        if (card != null)
        {
            Texture2D texture = ResourcesManager.TextureLoader.Load(card);

            if (texture != null)
            {
                float ratio = 42.5f;
                texture_GO = CreateRect.Create(card.width * ratio, card.height * ratio, (Texture)texture, EnemyData.GetUV(texture, card.width, card.height), 64);
                texture_GO.transform.parent = _base_T;
                texture_GO.transform.localPosition = new Vector3(280.0f, -425.0f, -10.0f);
                texture_GO.GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
                ModifyMesh.ChangePivotPoint(texture_GO.GetComponent<MeshFilter>().mesh, TextAnchor.LowerRight);
            }
        }
    }

    /// <summary>
    /// Unlike the skin panel, the fade-in has no completion step.
    /// </summary>
    public void FadeInForeground()
    {
        ResetForeground();
        foregroundBlock_Sprite.gameObject.SetActive(true);

        iTween.ValueTo(foregroundBlock_Sprite.gameObject, iTween.Hash(
            "from", 0f,
            "to", 0.8f,
            "time", 0.25f,
            "easetype", iTween.EaseType.linear,
            "onupdate", (object newVal) =>
            {
                foregroundBlock_Sprite.color = new Color(0, 0, 0, (float)newVal);
            }
        ));
    }

    public void FadeOutForeground()
    {
        iTween.Stop(foregroundBlock_Sprite.gameObject);

        iTween.ValueTo(foregroundBlock_Sprite.gameObject, iTween.Hash(
            "from", 0.8f,
            "to", 0f,
            "time", FOREGROUND_FADE_LASTING,
            "easetype", iTween.EaseType.linear,
            "onupdate", (object newVal) =>
            {
                foregroundBlock_Sprite.color = new Color(0, 0, 0, (float)newVal);
            },
            "oncomplete", (object newVal) =>
            {
                ResetForeground();
            }
        ));
    }

    public void ResetForeground()
    {
        iTween.Stop(foregroundBlock_Sprite.gameObject);
        foregroundBlock_Sprite.color = new Color(0, 0, 0, 0);
        foregroundBlock_Sprite.gameObject.SetActive(false);
    }

    public void Show(Card card, string in_Story, Transform parentTo, tk2dSprite foreground = null)
    {
        StartCoroutine(_Show(card, in_Story, parentTo, foreground));
    }

    IEnumerator _Show(Card card, string in_Story, Transform parentTo, tk2dSprite foreground = null)
    {
        Watchdog.Log("---=== Start Setup ===---");
        Setup(card, card.name, in_Story, parentTo, foreground);
        Watchdog.Log("---=== End Setup ===---");

        yield return null;

        FadeInForeground();
        _Prompt();
    }

    public void Kill()
    {
        FadeOutForeground();
        _Dismiss();
    }

    /// <summary>
    /// Synchronous variant: the foreground is put at z -970 and the panel at z -1000. onComplete
    /// runs when the close tap happens, before the shrink finishes.
    /// </summary>
    public void showInNormalView(Card card, string in_Story, Transform parentTo, tk2dSprite foreground = null, System.Action onComplete = null)
    {
        Setup(card, card.name, in_Story, parentTo, foreground);

        foregroundBlock_Sprite.transform.localPosition = new Vector3(foregroundBlock_Sprite.transform.localPosition.x, foregroundBlock_Sprite.transform.localPosition.y, -970f);
        FadeInForeground();

        _transform.localPosition = new Vector3(0f, 0f, -1000f);

        iTween.ScaleTo(base_GO, iTween.Hash(
            "scale", new Vector3(1.0f, 1.0f, 1.0f),
            "time", 0.25f,
            "oncomplete", (object newVal) =>
            {
                boxCollider.GetComponent<Button>().onTap += () =>
                {
                    // All three handlers are cleared first, so a second tap during the shrink
                    // cannot close the panel again.
                    boxCollider.GetComponent<Button>().onTap = null;
                    boxCollider_WholeScreen.GetComponent<Button>().onTap = null;
                    scrollMsg.GetComponent<Button>().onTap = null;

                    iTween.ScaleTo(base_GO, iTween.Hash(
                        "scale", new Vector3(0.0f, 0.0f, 1.0f),
                        "time", 0.25f,
                        "oncomplete", (object newVal2) =>
                        {
                            Destroy(gameObject);
                        }
                        ));

                    FadeOutForeground();
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                    AudioController.sfx.Play(SfxId.BACK_PRESS);
                };

                boxCollider_WholeScreen.GetComponent<Button>().onTap += () =>
                {
                    boxCollider.GetComponent<Button>().onTap = null;
                    boxCollider_WholeScreen.GetComponent<Button>().onTap = null;
                    scrollMsg.GetComponent<Button>().onTap = null;

                    iTween.ScaleTo(base_GO, iTween.Hash(
                        "scale", new Vector3(0.0f, 0.0f, 1.0f),
                        "time", 0.25f,
                        "oncomplete", (object newVal2) =>
                        {
                            Destroy(gameObject);
                        }
                        ));

                    FadeOutForeground();
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                    AudioController.sfx.Play(SfxId.BACK_PRESS);
                };

                StartCoroutine(SetStory());
            }
        ));
    }

    /// <summary>
    /// Close handlers are attached only after the 0.25 s scale-up, and the story is laid out at
    /// that same point.
    /// </summary>
    void _Prompt()
    {
        iTween.ScaleTo(base_GO, iTween.Hash(
            "scale", new Vector3(1.0f, 1.0f, 1.0f),
            "time", 0.25f,
            "oncomplete", (object newVal) =>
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

                Watchdog.Log("Prompt finish");

                StartCoroutine(SetStory());
            }
        ));
    }

    /// <summary>
    /// Clears the tap handlers on both colliders and the scroll message, shrinks the base over 0.25
    /// s, then destroys the object and runs the optional action.
    /// </summary>
    void _Dismiss(System.Action in_completeAction = null)
    {
        boxCollider.GetComponent<Button>().onTap = null;
        boxCollider_WholeScreen.GetComponent<Button>().onTap = null;
        scrollMsg.GetComponent<Button>().onTap = null;

        iTween.ScaleTo(base_GO, iTween.Hash(
            "scale", new Vector3(0.0f, 0.0f, 1.0f),
            "time", 0.25f,
            "oncomplete", (object newVal) =>
            {
                Destroy(gameObject);

                if (in_completeAction != null)
                {
                    in_completeAction();
                }
            }
        ));
    }
}
