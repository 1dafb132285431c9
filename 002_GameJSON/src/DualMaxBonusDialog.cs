/*
 * Pops up a panel listing a card's HP, attack and recovery bonuses, sized to fit its text, and
 * closes it with a tap anywhere on the screen. Show runs Setup, which places the panel, fills the
 * text through SetContent and then sizes the background from the measured text, and finally
 * _Prompt, which grows the panel from zero scale. Only after that grow tween ends is the
 * full-screen tap handler attached. _Dismiss clears the handler, shrinks the panel and destroys
 * the GameObject.
 */
using System.Collections;
using TOS;
using UnityEngine;

public class DualMaxBonusDialog : MonoBehaviour
{
    protected Transform _transform;
    public GameObject base_GO;
    public Transform root;

    Transform _base_T;
    Renderer _base_Renderer;

    public BoxCollider boxCollider_WholeScreen;

    public TextContent title_TC;
    public TextContent content_TC;
    public tk2dSlicedSprite sprite;

    Card _card;

    readonly float GAP = 30f;
    /// <summary>
    /// GetHeight adds the measured text height to this base. For example, text 200 high gives a
    /// background 385 high.
    /// </summary>
    float baseHeight = 185f;

    private Color text_Color = new Color(210, 210, 210, 255);
    /// <summary>
    /// Grey used for the bonus lines when the card's dual-max bonus is not active.
    /// </summary>
    private Color disableText_Color = new Color(0.5f, 0.5f, 0.5f, 1f);

    void Setup(Card card, string in_title, Transform parentTo)
    {
        _transform = transform;
        _transform.parent = parentTo;
        _transform.localPosition = new Vector3(0, 0, -200);
        // The local position is set first, then the world y is overwritten with the safe-area
        // centre, so only the local x and z placement survives.
        _transform.position = new Vector3(_transform.position.x, Common.SCREEN_SAFE_AREA_CENTER_Y, _transform.position.z);
        _transform.localScale = Vector3.one;

        _base_T = base_GO.GetComponent<Transform>();
        _base_Renderer = base_GO.GetComponent<Renderer>();

        _card = card;
        title_TC.Text = in_title;

        SetContent(_card);

        // This must run after SetContent, because GetHeight measures the text it fills in. The
        // sprite is then raised by half its height; a height of 300 puts it at y 150.
        sprite.dimensions = new Vector2(sprite.dimensions.x, GetHeight());
        sprite.transform.localPosition = Vector3.zero + new Vector3(0f, sprite.dimensions.y / 2, 0f);

        // The panel starts at zero scale so that _Prompt can grow it to full size.
        base_GO.transform.localScale = new Vector3(0f, 0f, 0f);
    }

    void SetContent(Card card)
    {
        //Attr
        float start = 0;
        string titleText = Locale.t("LABEL_901") + "\n\n";
        string bonusText = "-" + Locale.t("LABEL_14") + " + " + card.hpBonus + "\n" +
                        "-" + Locale.t("LABEL_13") + " + " + card.atkBonus + "\n" +
                        "-" + Locale.t("LABEL_12") + " + " + card.recoverBonus;


        titleText = Common.ColorText(titleText, text_Color);
        // The title is always drawn in the normal colour; only the bonus lines turn grey when the
        // bonus is inactive.
        if (card.isDualMaxBonusActive)
            bonusText = Common.ColorText(bonusText, text_Color);
        else
            bonusText = Common.ColorText(bonusText, disableText_Color);

        content_TC.Text = titleText + bonusText;
        start -= Common.GetAccurateBoundHeight(content_TC.textmesh) + GAP;       
    }

    public float GetHeight()
    {
        float height = baseHeight;
        height += Common.GetAccurateBoundHeight(content_TC.textmesh);
        return height;
    }

    public void Show(Card card, string in_title, Transform parentTo)
    {
        Setup(card, in_title, parentTo);
        _Prompt();
    }

    IEnumerator _Show(Card card, string in_title, Transform parentTo)
    {
        // Coroutine form of Show that waits one frame between setup and the pop-in tween.
        Setup(card, in_title, parentTo);
        yield return null;
        _Prompt();
    }

    public void Kill()
    {
        _Dismiss();
    }

    void _Prompt()
    {
        iTween.ScaleTo(base_GO, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.25f,
                "oncomplete", (System.Action<object>)((newVal) =>
                    {
                        // Attached only once the 0.25 s grow finishes, so taps during the pop-in
                        // are ignored. It uses += and adds to any existing handlers.
                        boxCollider_WholeScreen.GetComponent<Button>().onTap += () =>
                        {
                            Kill();
                            AudioController.sfx.Play(SfxId.BACK_PRESS);
                        };
                    })));
    }

    void _Dismiss(System.Action in_completeAction = null)
    {
        // The handler is cleared before shrinking so further taps cannot start a second dismissal.
        // The GameObject is destroyed when the tween completes, and then the optional callback
        // runs.
        boxCollider_WholeScreen.GetComponent<Button>().onTap = null;
        iTween.ScaleTo(base_GO, iTween.Hash("scale", new Vector3(0f, 0f, 1f), "time", 0.25f,
                "oncomplete", (System.Action<object>)((newVal) =>
                {
                    Destroy(gameObject);
                    if (in_completeAction != null)
                        in_completeAction();
                })));
    }
}
