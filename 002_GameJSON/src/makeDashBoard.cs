/*
 * Shows numbers that pop onto the HUD and fade away. MonsterScoreWhenKilled lays out an icon, a
 * background and a text label, then fades all three by subscribing a step method to
 * UpdateControl.myEvent. PlayerChangeHPDisplay is the shared base: Init must run first, then
 * GainAmount sets a target and a rate, and UpdateDamp counts the shown value toward that target
 * each frame. The score and heal subclasses coordinate their endings through
 * Labyrinth.instance.recoverDisplayTime and recoverDisplayList. The damage subclass rises and then
 * fades after EndAllDamage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MonsterScoreWhenKilled : MonoBehaviour
{
    #region Properties
    public tk2dSlicedSprite scoreIconSprite;
    public tk2dSlicedSprite backgroundSprite;
    public JText monsterScoreText;

    /// <summary>
    /// Caps the background alpha only: the background gets currentAlpha * 0.8, while the icon and
    /// text get currentAlpha.
    /// </summary>
    public float backgroundMaxAlpha = 0.8f;

    public float letterHalfHeight = 5;

    public float horizontalPadding = 10;
    public float verticalPadding = 10;

    private float targetAlpha = 1;
    private float alphaVelocity;
    private float currentAlpha;

    private bool isFading;
    #endregion

    #region Public Methods
    /// <summary>
    /// Builds the layout left to right. Example with the defaults and a text width of 40: the icon
    /// is 10 by 10 at (10, 10), the text starts at x = 30, and the background is 10+10+10+40+10 =
    /// 80 wide and 30 tall. The text is assigned before wWidth is read for these sizes.
    /// </summary>
    public void ChangeText(string text)
    {
        monsterScoreText.letterHalfHeight = letterHalfHeight;
        monsterScoreText.fixedColor = 0;
        monsterScoreText.text = text;
        float scoreIconSpriteSize = letterHalfHeight * 2f;

        backgroundSprite.transform.localPosition = new Vector3(0, 0, backgroundSprite.transform.localPosition.z);

        scoreIconSprite.dimensions = new Vector2(scoreIconSpriteSize, scoreIconSpriteSize);
        scoreIconSprite.transform.localPosition = new Vector3(horizontalPadding, verticalPadding, -1);

        backgroundSprite.dimensions = new Vector2(horizontalPadding + scoreIconSprite.dimensions.x + horizontalPadding + monsterScoreText.wWidth + horizontalPadding, verticalPadding + scoreIconSpriteSize + verticalPadding);
        monsterScoreText.transform.localPosition = new Vector3(horizontalPadding + scoreIconSprite.dimensions.x + horizontalPadding, verticalPadding, monsterScoreText.transform.localPosition.z);
    }

    /// <summary>
    /// Only stores the alpha; the colours are written only by the fade step methods. Removing a
    /// handler that is not subscribed does nothing, so both removals are harmless.
    /// </summary>
    public void ChangeToInstantly(float changeTo)
    {
        if (isFading)
        {
            UpdateControl.myEvent -= _FadingIn;
            UpdateControl.myEvent -= _FadingOut;
        }
        currentAlpha = changeTo;
        targetAlpha = changeTo;
    }

    /// <summary>
    /// Only one fade handler may run at a time, so both are removed before subscribing again. The
    /// rate is the gap divided by time. Example: alpha 0.4 with time 2 gives a rate of 0.3 per
    /// second.
    /// </summary>
    public void FadeIn(float time = 1.0f)
    {
        if (isFading)
        {
            UpdateControl.myEvent -= _FadingIn;
            UpdateControl.myEvent -= _FadingOut;
        }

        isFading = true;
        Enable();

        currentAlpha = backgroundSprite.color.a;
        targetAlpha = 1.0f;
        alphaVelocity = (targetAlpha - currentAlpha) / time;

        UpdateControl.myEvent += _FadingIn;
    }

    /// <summary>
    /// Unlike FadeIn this does not call Enable; the sprites are disabled only when the fade
    /// completes.
    /// </summary>
    public void FadeOut(float time = 1.0f)
    {
        if (isFading)
        {
            UpdateControl.myEvent -= _FadingIn;
            UpdateControl.myEvent -= _FadingOut;
        }

        isFading = true;

        currentAlpha = backgroundSprite.color.a;
        targetAlpha = 0.0f;
        alphaVelocity = (targetAlpha - currentAlpha) / time;

        UpdateControl.myEvent += _FadingOut;
    }

    /// <summary>
    /// On reaching the target, alpha snaps to 0, the handler unsubscribes and the sprites are
    /// disabled. The colours below are still written on that same tick, so alpha 0 is applied.
    /// </summary>
    private void _FadingOut()
    {
        currentAlpha += alphaVelocity * Time.deltaTime;
        if (currentAlpha <= targetAlpha)
        {
            currentAlpha = 0.0f;

            UpdateControl.myEvent -= _FadingOut;
            isFading = false;
            Disable();
        }

        backgroundSprite.color = new Color(backgroundSprite.color.r, backgroundSprite.color.g, backgroundSprite.color.b, currentAlpha * backgroundMaxAlpha);
        scoreIconSprite.color = new Color(scoreIconSprite.color.r, scoreIconSprite.color.g, scoreIconSprite.color.b, currentAlpha);
        monsterScoreText.myR.material.color = new Color(monsterScoreText.myR.material.color.r, monsterScoreText.myR.material.color.g, monsterScoreText.myR.material.color.b, currentAlpha);
    }

    /// <summary>
    /// Snaps alpha to 1 and unsubscribes once the target is reached; the sprites stay enabled.
    /// </summary>
    private void _FadingIn()
    {
        currentAlpha += alphaVelocity * Time.deltaTime;
        if (currentAlpha >= targetAlpha)
        {
            currentAlpha = 1.0f;

            UpdateControl.myEvent -= _FadingIn;
            isFading = false;
        }

        backgroundSprite.color = new Color(backgroundSprite.color.r, backgroundSprite.color.g, backgroundSprite.color.b, currentAlpha * backgroundMaxAlpha);
        scoreIconSprite.color = new Color(scoreIconSprite.color.r, scoreIconSprite.color.g, scoreIconSprite.color.b, currentAlpha);
        monsterScoreText.myR.material.color = new Color(monsterScoreText.myR.material.color.r, monsterScoreText.myR.material.color.g, monsterScoreText.myR.material.color.b, currentAlpha);
    }

    public void Enable()
    {
        backgroundSprite.enabled = true;
        scoreIconSprite.enabled = true;
        monsterScoreText.enabled = true;
    }

    public void Disable()
    {
        backgroundSprite.enabled = false;
        scoreIconSprite.enabled = false;
        monsterScoreText.enabled = false;
    }
    #endregion
}

/// <summary>
/// Shows score gains with the same start and end flow as the heal display. It also moves its text
/// under RestoreGameplay.gameObjectDisableEachGameT when it wakes.
/// </summary>
public class PartyModeGetScoreDisplay : PlayerChangeHPDisplay
{
    #region Properties
    public float aimScaling = 0.15f;

    public Vector3 oScal;
    public float scalingCount;
    public bool isScaling;

    public bool haveCoroutineToEnd = false;
    public bool blockEnd = false;
    #endregion

    #region Public Methods
    void Awake()
    {
        Init();
        oScal = myT.localScale;
        myText.transform.parent = RestoreGameplay.gameObjectDisableEachGameT;
    }

    /// <summary>
    /// A zero gain, or a positive gain while Labyrinth.blockHealCounter &gt; 0 without forceHeal,
    /// becomes 1e-05. The pop and fade still run, but the counted number barely moves. Negative
    /// amounts pass through unchanged.
    /// </summary>
    public void GetScore(float amount, bool directHeal = false, bool forceHeal = false, bool notGemHealInCount = false)
    {
        if (amount == 0 || (amount > 0 && Labyrinth.blockHealCounter > 0 && !forceHeal))
        {
            amount = 1e-05f;
        }
        if (amount < 1)
        {
            myText.text = "+" + (int)currentDisplay;
        }

        myR.enabled = true;
        enabled = true;

        GainAmount(amount, notGemHealInCount);


        isScaling = true;
        scalingCount = 0;

        // The first call fades in; with directHeal, the end of the fade schedules
        // EndDisplayWithWait. While such an end is pending, later calls set blockEnd for 0.2 s
        // instead.
        if (!haveCoroutineToEnd)
        {
            if (!directHeal)
            {
                myPhaseInOutHandler.init(1, (float)0.3, AniEndAction.NONE, null);
            }
            else
            {
                haveCoroutineToEnd = true;
                myPhaseInOutHandler.init(1, (float)0.3, AniEndAction.NONE, EndDisplayWithWait);
            }
        }
        else
        {
            blockEnd = true;
            // This runs on CoroutineControl.instance, so StopAllCoroutines on this component does
            // not cancel it.
            CoroutineControl.instance.StartCoroutine(UnBlockEnd());
        }

    }

    IEnumerator UnBlockEnd()
    {
        yield return new WaitForSeconds(0.2f);
        blockEnd = false;
    }

    /// <summary>
    /// Scale follows 1 + cos(timer * 3.14 / 2) over 0.46 s, shrinking from twice oScal toward
    /// oScal. Example: at 0.23 s, timer is 0.5 and the scale is about 1.71 times oScal.
    /// </summary>
    public void UpdateScaling(float dT)
    {
        if (!isScaling)
        {
            return;
        }

        scalingCount += dT;

        float timer = scalingCount / 0.46f;
        float timing = (1 + Mathf.Cos(timer * 3.14f / 2));

        transform.localScale = oScal * timing;

        if (timer > 1)
        {
            EndScaling();
        }
    }

    public void EndScaling()
    {
        isScaling = false;
    }

    /// <summary>
    /// Each call consumes one unit of the shared counter and one key. The fade out starts only once
    /// both reach zero. Example: recoverDisplayTime 2 means the first call leaves 1 and does
    /// nothing, and the second call with an empty list ends the display. While blockEnd is set,
    /// CheckCanEnd waits instead.
    /// </summary>
    public void EndDisplay(Transform t = null, object recoverDisplayObjectKey = null, bool resetAllAfterAnimation = true)
    {
        Labyrinth.instance.recoverDisplayTime--;

        Labyrinth.instance.RemoveRecoverDisplayList(recoverDisplayObjectKey);

        if (Labyrinth.instance.recoverDisplayTime <= 0 && Labyrinth.instance.recoverDisplayList.Count <= 0)
        {
            Labyrinth.instance.recoverDisplayTime = 0;
            Labyrinth.instance.recoverDisplayList.Clear();

            if (!blockEnd)
            {
                if (haveCoroutineToEnd)
                {
                    // Cancels a pending _EndDisplay started on this component, so it cannot call
                    // EndDisplay again after this ending.
                    base.StopAllCoroutines();
                    haveCoroutineToEnd = false;
                }

                if (resetAllAfterAnimation)
                {
                    myPhaseInOutHandler.init(0, (float)0.3, AniEndAction.NONE, ResetAll);
                }
                else
                {
                    myPhaseInOutHandler.init(0, (float)0.3, AniEndAction.NONE, null);
                }
            }
            else
            {
                CoroutineControl.instance.StartCoroutine(CheckCanEnd());
            }
        }
    }

    /// <summary>
    /// Clears the shared bookkeeping and hides the display at once, without a fade.
    /// </summary>
    public void ForceEndDisplay()
    {
        Labyrinth.instance.recoverDisplayTime = 0;
        Labyrinth.instance.recoverDisplayList.Clear();

        if (haveCoroutineToEnd)
        {
            base.StopAllCoroutines();
            haveCoroutineToEnd = false;
        }

        ResetAll();
    }

    /// <summary>
    /// Polls every 0.1 s until blockEnd clears, then always fades out with ResetAll.
    /// </summary>
    IEnumerator CheckCanEnd()
    {
        while (blockEnd)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if (haveCoroutineToEnd)
        {
            base.StopAllCoroutines();
            haveCoroutineToEnd = false;
        }

        myPhaseInOutHandler.init(0, (float)0.3, AniEndAction.NONE, ResetAll);
    }

    /// <summary>
    /// Starts on this component, so the StopAllCoroutines calls in EndDisplay and ForceEndDisplay
    /// can cancel it.
    /// </summary>
    public void EndDisplay(float time)
    {
        StartCoroutine(_EndDisplay(time));
    }

    public IEnumerator _EndDisplay(float time)
    {
        yield return new WaitForSeconds(time);

        EndDisplay();
    }

    /// <summary>
    /// The Transform parameter matches the fade-end callback; the display ends 0.1 s later.
    /// </summary>
    public void EndDisplayWithWait(Transform t)
    {
        StartCoroutine(_EndDisplay((float)0.1));
    }

    /// <summary>
    /// Disabling the component stops Update, so scaling and counting halt until the next gain
    /// re-enables it.
    /// </summary>
    public void ResetAll(Transform t = null)
    {
        Reset();

        myT.localScale = oScal;

        enabled = false;
        myR.enabled = false;
    }

    void Update()
    {
        float dT = Time.deltaTime;

        UpdateScaling(dT);

        UpdateDamp();
    }

    #endregion
}

/// <summary>
/// Base for HP-style number labels. The shown value counts toward aimDisplay at a rate set so the
/// gap closes in about 0.46 s. The text shows a "+" sign for gains.
/// </summary>
public abstract class PlayerChangeHPDisplay : iMonoBehaviour
{
    #region Properties
    protected AnimateOnce_Alpha myPhaseInOutHandler;

    public float currentDisplay;
    public float changeRate;

    public OBDEZA.MFloatParam _aimDisplay = new OBDEZA.MFloatParam();
    public float aimDisplay
    {
        set { _aimDisplay.Value = value; }
        get { return _aimDisplay.Value; }
    }
    public OBDEZA.MFloatParam _offDisplay = new OBDEZA.MFloatParam();
    public float offDisplay
    {
        set { _offDisplay.Value = value; }
        get { return _offDisplay.Value; }
    }

    public Renderer myR;
    public Transform myT;
    public JText myText;
    #endregion

    #region Protected Methods
    /// <summary>
    /// Must run before any other member, since it caches the renderer, transform and JText and adds
    /// the fade component. The label is placed at half the screen width, at -0.42244 times the
    /// height, on the text layer's depth, and starts hidden.
    /// </summary>
    protected void Init()
    {
        myR = renderer;
        myT = transform;

        myT.position = new Vector3(GUILibObject.width / 2, -0.42244f * GUILibObject.height, GUILib.getLayerZPos(GUIDepthLayer.textLayer));
        myText = this.GetComponent<JText>();

        myPhaseInOutHandler = this.gameObject.AddComponent<AnimateOnce_Alpha>().init(0, (float)0.01, AniEndAction.NONE, null) as AnimateOnce_Alpha;

        currentDisplay = 0;
        aimDisplay = 0;
        offDisplay = 0;

        myR.enabled = false;
        enabled = false;
    }

    /// <summary>
    /// Each call recomputes the rate from the current shown value, so a new gain restarts the 0.46
    /// s window. Example: shown 10, aim 10 + 46 = 56 gives a rate of 100 per second. Aims above
    /// Int32.MaxValue, or infinite ones, are clamped to Int32.MaxValue.
    /// </summary>
    protected void GainAmount(float amount, bool countOffset = false)
    {
        aimDisplay += amount;
        if (countOffset)
        {
            offDisplay += amount;
        }

        if (float.IsPositiveInfinity(aimDisplay) || aimDisplay > Int32.MaxValue)
        {
            aimDisplay = Int32.MaxValue;
        }
        if (float.IsPositiveInfinity(offDisplay) || aimDisplay > Int32.MaxValue)
        {
            offDisplay = Int32.MaxValue;
        }

        changeRate = (aimDisplay - currentDisplay) / 0.46f;
    }

    /// <summary>
    /// Once the target is reached, this only rewrites the text. Otherwise it steps by rate *
    /// deltaTime and clamps so it never overshoots. The (int) cast truncates, so 12.9 shows as
    /// "+12". Negative values carry their own minus sign.
    /// </summary>
    public void UpdateDamp()
    {
        if (currentDisplay == aimDisplay)
        {
            if (currentDisplay >= 0)
            {
                myText.text = "+" + (int)currentDisplay + "";
            }
            else
            {
                myText.text = "" + (int)currentDisplay + "";
            }

            return;
        }

        currentDisplay += changeRate * Time.deltaTime;

        if (changeRate > 0 && currentDisplay > aimDisplay)
        {
            currentDisplay = aimDisplay;
        }
        else if (changeRate < 0 && currentDisplay < aimDisplay)
        {
            currentDisplay = aimDisplay;
        }

        if (changeRate > 0)
        {
            myText.text = "+" + (int)currentDisplay + "";
        }
        else
        {
            myText.text = "" + (int)currentDisplay + "";
        }
    }

    public void Reset()
    {
        currentDisplay = 0;
        aimDisplay = 0;
        offDisplay = 0;
    }

    public int GetCurrentValue()
    {
        return (int)currentDisplay;
    }
    #endregion
}

/// <summary>
/// Shows accumulated damage. After EndAllDamage it rises at 0.6 units per second, starts fading
/// after 0.5 s, and then resets and hides itself.
/// </summary>
public class PlayerGetDamageDisplay : PlayerChangeHPDisplay
{
    #region Properties
    public float aimScaling = 0.15f;

    public Vector3 oPos;
    private Vector3 currentPos;
    private float risingSpeed = 0.6f;

    private bool rising;
    private bool disappearing;

    private float risingCount;


    public Vector3 oScal;
    public float scalingCount;
    public bool isScaling;

    /// <summary>
    /// Starts true, so EndAllDamage before any hit does nothing.
    /// </summary>
    private bool endedDamage = true;
    #endregion

    #region Public Methods
    void Awake()
    {
        Init();

        currentPos = oPos = myT.position;
        oScal = myT.localScale;
    }
    #endregion

    #region Private Methods
    public void GainDamage(int damage)
    {
        myR.enabled = true;
        enabled = true;

        GainAmount(damage);

        isScaling = true;
        scalingCount = 0;

        endedDamage = false;

        // A new hit stops the rise and any fade out started by the last EndAllDamage.
        bool wasDisappearing = disappearing;
        if (rising)
        {
            rising = false;
            disappearing = false;
            currentPos = oPos;
            myT.position = currentPos;
        }

        // Starts a fade in only when fully transparent or fading out, so repeated hits do not restart it.
        if (myR.material.color.a == 0 || wasDisappearing)
        {
            myPhaseInOutHandler.init(1, (float)0.3, AniEndAction.NONE, null);
        }
    }

    /// <summary>
    /// Only the first call after a hit starts the rise; repeated calls return early.
    /// </summary>
    public void EndAllDamage()
    {
        if (endedDamage)
        {
            return;
        }

        endedDamage = true;

        rising = true;
        disappearing = false;

        risingCount = 0;
    }

    public void UpdateRising(float dT)
    {
        if (!rising)
        {
            return;
        }

        risingCount += Time.deltaTime;

        currentPos.y += risingSpeed * dT;
        myT.position = currentPos;

        // The disappearing flag makes the fade start once, not on every frame past 0.5 s.
        if (risingCount > 0.5f && !disappearing)
        {
            myPhaseInOutHandler.init(0, (float)0.3, AniEndAction.NONE, EndDisplay);
            disappearing = true;
        }
    }  

    public void UpdateScaling(float dT)
    {
        if(!isScaling)
        {
            return;
        }

        scalingCount += dT;

        float timer = scalingCount / 0.46f;
        float timing = (1 + Mathf.Cos(timer * 3.14f / 2));

        transform.localScale =  oScal * timing;

        if(timer > 1)
        {
            EndScaling();
        }
    }

    /// <summary>
    /// Unlike the heal and score displays, this also snaps the number to its target when the pop
    /// ends.
    /// </summary>
    public void EndScaling()
    {
        isScaling = false;
        currentDisplay = aimDisplay;
    }

    /// <summary>
    /// Called when the fade out ends; puts the label back at oPos and hides it.
    /// </summary>
    private void EndDisplay(Transform t = null)
    {
        currentPos = oPos;
        myT.position = currentPos;

        Reset();

        rising = false;

        enabled = false;
        myR.enabled = false;
    }

    /// <summary>
    /// Damp runs before scaling, so a frame where EndScaling snaps the value is written to the text
    /// on the next frame.
    /// </summary>
    void Update()
    {
        float dT = Time.deltaTime;

        UpdateDamp();


        UpdateScaling(dT);

        UpdateRising(dT);
    }

    #endregion
}


/// <summary>
/// Shows heal amounts with the same flow as PartyModeGetScoreDisplay, plus an optional recover
/// effect.
/// </summary>
public class PlayerGetHealDisplay : PlayerChangeHPDisplay
{
    #region Properties
    public float aimScaling = 0.15f;

    public Vector3 oScal;
    public float scalingCount;
    public bool isScaling;

    public bool haveCoroutineToEnd = false;
    public bool blockEnd = false;
    #endregion

    #region Public Methods
    void Awake()
    {
        Init();
        oScal = myT.localScale;
    }

    /// <summary>
    /// Replaced amounts still show the pop without changing the number. See GetScore.
    /// </summary>
    // _damageRecoverVFX: plays the HP recover effect, as the other heals call HpERcoverEffectPlay beside GetHeal.
    // forceDisplay, underDistortion, useShortenWord: their one caller passes false, the plain display this gives.
    public void GetHeal(float amount, bool directHeal = false, bool forceHeal = false, bool notGemHealInCount = false, bool _damageRecoverVFX = false,
        bool forceDisplay = false, bool underDistortion = false, bool useShortenWord = false)
    {
        if (_damageRecoverVFX)
        {
            Labyrinth.instance.HpERcoverEffectPlay();
        }
        // Zero or blocked gains become 1e-05, the same as in GetScore.
        if (amount == 0 || (amount > 0 && Labyrinth.blockHealCounter > 0 && !forceHeal))
        {
            amount = 1e-05f;
        }
        if(amount < 1)
        {
            myText.text = "+" + (int)currentDisplay;
        }

        myR.enabled = true;
        enabled = true;

        GainAmount(amount, notGemHealInCount);


        isScaling = true;
        scalingCount = 0;

        // The first heal fades in, with directHeal scheduling its own end. Later heals while that
        // end is pending block ending for 0.2 s.
        if(!haveCoroutineToEnd)
        {
            if(!directHeal)
            {
                myPhaseInOutHandler.init(1, (float)0.3, AniEndAction.NONE, null);
            }
            else
            {
                haveCoroutineToEnd = true;
                myPhaseInOutHandler.init(1, (float)0.3, AniEndAction.NONE, EndDisplayWithWait);
            }
        }
        else
        {
            blockEnd = true;
            CoroutineControl.instance.StartCoroutine(UnBlockEnd());
        }

    }

    IEnumerator UnBlockEnd()
    {
        yield return new WaitForSeconds(0.2f);
        blockEnd = false;
    }

    public void UpdateScaling(float dT)
    {
        if (!isScaling)
        {
            return;
        }

        scalingCount += dT;

        float timer = scalingCount / 0.46f;
        float timing = (1 + Mathf.Cos(timer * 3.14f / 2));

        transform.localScale = oScal * timing;

        if (timer > 1)
        {
            EndScaling();
        }
    }

    public void EndScaling()
    {
        isScaling = false;
    }

    public void EndDisplay(Transform t = null, object recoverDisplayObjectKey = null, bool resetAllAfterAnimation = true)
    {
        Labyrinth.instance.recoverDisplayTime--;

        Labyrinth.instance.RemoveRecoverDisplayList(recoverDisplayObjectKey);

        // The shared Labyrinth counter and list must both be exhausted before the fade out starts.
        if (Labyrinth.instance.recoverDisplayTime <= 0 && Labyrinth.instance.recoverDisplayList.Count <= 0)
        {
            Labyrinth.instance.recoverDisplayTime = 0;
            Labyrinth.instance.recoverDisplayList.Clear();

            if (!blockEnd)
            {
                if (haveCoroutineToEnd)
                {
                    base.StopAllCoroutines();
                    haveCoroutineToEnd = false;
                }

                if (resetAllAfterAnimation)
                {
                    myPhaseInOutHandler.init(0, (float)0.3, AniEndAction.NONE, ResetAll);
                }
                else
                {
                    myPhaseInOutHandler.init(0, (float)0.3, AniEndAction.NONE, null);
                }
            }
            else
            {
                CoroutineControl.instance.StartCoroutine(CheckCanEnd());
            }
        }
    }

    public void ForceEndDisplay()
    {
        Labyrinth.instance.recoverDisplayTime = 0;
        Labyrinth.instance.recoverDisplayList.Clear();

        if (haveCoroutineToEnd)
        {
            base.StopAllCoroutines();
            haveCoroutineToEnd = false;
        }

        ResetAll();
    }

    /// <summary>
    /// Runs on CoroutineControl.instance, so it survives the StopAllCoroutines call made inside it.
    /// </summary>
    IEnumerator CheckCanEnd()
    {
        while (blockEnd)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if (haveCoroutineToEnd)
        {
            base.StopAllCoroutines();
            haveCoroutineToEnd = false;
        }

        myPhaseInOutHandler.init(0, (float)0.3, AniEndAction.NONE, ResetAll);
    }

    public void EndDisplay(float time)
    {
        StartCoroutine(_EndDisplay(time));
    }

    public IEnumerator _EndDisplay(float time)
    {
        yield return new WaitForSeconds(time);

        EndDisplay();
    }

    public void EndDisplayWithWait(Transform t)
    {
        StartCoroutine(_EndDisplay((float)0.1));
    }

    /// <summary>
    /// Restores the scale and disables the component and renderer after the values are zeroed.
    /// </summary>
    public void ResetAll(Transform t = null)
    {
        Reset();

        myT.localScale = oScal;

        enabled = false;
        myR.enabled = false;
    }

    void Update()
    {
        float dT = Time.deltaTime;

        UpdateScaling(dT);

        UpdateDamp();
    }

    #endregion
}
