/*
 * Builds and runs a scrolling popup that lists convertible ingredients, with one
 * ConvertIngredientsInfo row per entry. Show starts a coroutine that runs Setup, which handles
 * parenting, positioning, the title, the rows and the scroll wiring. The coroutine then enables
 * the scroll collider, waits one frame and plays the scale-up enter animation. Touch input reaches
 * the shared iScroll through a button's finger-down event and the static iTouch move and up
 * events, and Update advances the scroll each frame. Close-tap handlers are attached only after
 * the enter tween completes; Kill clears them, disables scroll input and scales the panel to zero
 * before destroying the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConvertIngredientsDialog : MonoBehaviour
{
    public List<ConvertibleIngredient> convertibleIngredients;
    protected Transform _transform;
    public GameObject base_GO;
    private Transform _base_T;
    public BoxCollider boxCollider;
    public BoxCollider boxCollider_WholeScreen;
    public GameObject scrollContainer;
    public Button scrollButton;
    public BoxCollider scrollCollider;
    
    public TextContent title_TC;

    /// <summary>
    /// Default value before rows are built; SetConvertibleIngredient overwrites it with the summed
    /// row heights plus padding, and _OnFingerMove compares it with the collider height to decide
    /// whether dragging is allowed.
    /// </summary>
    public float totalHeight = 270f;

    public iScroll scroll;

    public List<ConvertIngredientsInfo> convertIngredientsInfos;

    string title = string.Empty;

    private float FOREGROUND_FADE_LASTING = 0.3f;
    private float FADE_LASTING = 1.5f;
    private float MONSTER_FADE_LASTING = 1.2f;

    /// <summary>
    /// Parents the dialog to parentTo, sets its local X and Z, then snaps its world Y to the
    /// safe-area center while keeping those. The base panel ends at scale zero so that _Prompt can
    /// grow it into view.
    /// </summary>
    private void Setup(List<ConvertibleIngredient> cIs, Transform parentTo)
    {
        convertibleIngredients = cIs;

        _transform = this.transform;
        _transform.parent = parentTo;
        _transform.localPosition = new Vector3(320, 0, -1000);
        _transform.position = new Vector3(_transform.position.x, Common.SCREEN_SAFE_AREA_CENTER_Y, _transform.position.z);
        _transform.localScale = Vector3.one;

        this._base_T = base_GO.GetComponent<Transform>();

        title = Locale.t("LABEL_1710");
        
        title_TC.Text = title;

        SetConvertibleIngredient(cIs);

        base_GO.transform.localScale = new Vector3(0, 0, 0);
    }
    
    /// <summary>
    /// Creates one row prefab per entry, stacked downward from y = 150 under scrollContainer, then
    /// recreates the scroll over the whole content height. A null list leaves the info list empty
    /// and wires no scroll or input handlers.
    /// </summary>
    void SetConvertibleIngredient(List<ConvertibleIngredient> cIs)
    {
        convertIngredientsInfos = new List<ConvertIngredientsInfo>();

        if (cIs != null)
        {
            int x = 0;
            float y = 150f;

            int count = 0;

            float lastItemHeight = -400f;

            totalHeight = 0f;

            foreach (ConvertibleIngredient c in cIs)
            {
                ConvertIngredientsInfo convertIngredientsInfo = ResourcesManager.PrefabLoader.Load<ConvertIngredientsInfo>(
                    ResourcesManager.PrefabLoader.ID.ConvertIngredientsInfo_Prefab);
                convertIngredientsInfo.transform.parent = scrollContainer.transform;
                convertIngredientsInfo.transform.localScale = new Vector3(1f, 1f, 1f);
                convertIngredientsInfo.transform.localPosition = new Vector3(x, y);

                convertIngredientsInfo.Setup(c);

                // Each row moves the next one down by its own height; for example, heights 200 and
                // 290 place the rows at y 150 and -50 and bring totalHeight to 490.
                lastItemHeight = -convertIngredientsInfo.height; 
                y += lastItemHeight;
                totalHeight += convertIngredientsInfo.height;
            }
            // Pads the scrollable extent by twice the last row's height, so in the example above
            // the extent becomes 490 + 580 = 1070.
            totalHeight += Mathf.Abs(lastItemHeight)*2f;
            

            // Handlers from an earlier build are removed before new ones are added, so running
            // setup again does not register them twice.
            if (scrollButton != null)
            {
                scrollButton.onFingerDown -= _OnFingerDown;

            }

            if (scroll != null)
            {
                iTouch.onGlobalFingerMove -= _OnFingerMove;
                iTouch.onGlobalFingerUp -= _OnFingerUp;

            }

            // The scroll is given the content height and the visible height, which is taken from
            // the scroll collider's Y size.
            scroll = new iScroll(scrollContainer, totalHeight, scrollCollider.size.y, null, null);

            scrollButton.onFingerDown += _OnFingerDown;
            iTouch.onGlobalFingerMove += _OnFingerMove;
            iTouch.onGlobalFingerUp += _OnFingerUp;

            if (scroll != null)
            {
                Vector3 currentPosition = scrollContainer.transform.localPosition;
                // Puts the container back at its top offset and stops any running motion, so a
                // freshly built list starts at rest.
                scrollContainer.transform.localPosition = new Vector3(currentPosition.x, 5f, currentPosition.z);
                scroll.Stop();
            }
        }
    }

    public void Show(List<ConvertibleIngredient> cIs, Transform parentTo)
    {
        StartCoroutine(_Show(cIs, parentTo));
    }

    private IEnumerator _Show(List<ConvertibleIngredient> cIs, Transform parentTo)
    {
        Watchdog.Log("---=== Start Setup ===---");
        this.Setup(cIs, parentTo);

         ((Collider)scrollCollider).enabled = true;

        Watchdog.Log("---=== End Setup ===---");

        yield return null;

        this._Prompt();
    }

    public void Kill()
    {
        this._Dismiss();
    }

    // Enter Animation
    private void _Prompt()
    {
        // Close handlers are added in the tween's completion callback, so taps on the panel or on
        // the full-screen collider cannot dismiss the dialog while it is still scaling up.
        iTween.ScaleTo(base_GO, iTween.Hash("scale", new Vector3(1f,1f,1f),
                                                "time", 0.25f,
                                                "oncomplete", (System.Action<object>)((object newVal) =>
                                                {
                                                    boxCollider.GetComponent<Button>().onTap += () =>
                                                    {
                                                        this.Kill();
                                                        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
                                                    };

                                                    boxCollider_WholeScreen.GetComponent<Button>().onTap += () =>
                                                    {
                                                        this.Kill();
                                                        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
                                                    };
                                                })));
    }

    // Exit Animation
    private void _Dismiss(System.Action in_completeAction = null)
    {
        // Input is cut off first: the scroll collider stops, and both close buttons lose every tap
        // handler, so repeated taps cannot start a second dismiss. The object is destroyed only
        // when the scale-down finishes, and the optional callback runs after that.
        scrollCollider.enabled = false;
        boxCollider.GetComponent<Button>().onTap = null;
        boxCollider_WholeScreen.GetComponent<Button>().onTap = null;
             iTween.ScaleTo(base_GO, iTween.Hash("scale", new Vector3(0f,0f,1f),
                                                "time", 0.25f,
                                                "oncomplete", (System.Action<object>)((object newVal) =>
                                                {
                                                    Destroy(this.gameObject);
                                                    if (in_completeAction != null)
                                                        in_completeAction();
                                                })));
    }

    public void OnDestroy()
    {
        // The iTouch events are static, so without this removal they would keep calling into a
        // destroyed dialog.
        if (this.gameObject != null && scrollCollider != null)
        {
            iTouch.onGlobalFingerMove -= _OnFingerMove;
            iTouch.onGlobalFingerUp -= _OnFingerUp;
        }
    }

    void Update()
    {
        if (scroll != null) scroll.OnUpdate();
    }

    void _OnFingerDown(Vector2 fingerPos)
    {
        scroll.OnFingerDown(SF.getRelativeVector(fingerPos, null, false));
    }

    void _OnFingerMove(Vector2 fingerPos)
    {
        if (this.gameObject != null && scrollCollider != null)
        {
            // Dragging is ignored when the content is shorter than the collider's world-space
            // height, so a short list stays still.
            if (totalHeight < scrollCollider.bounds.size.y) return;
            scroll.OnFingerMove(SF.getRelativeVector(fingerPos, null, false), false);
        }
    }

    void _OnFingerUp()
    {
        scroll.OnFingerUp();
    }
}
