/*
 * Plays a burst of pop-up texts each time the object is enabled. Every entry of effectTexts is
 * shrunk to zero and placed at a random spot inside a fixed box. After a random delay it grows
 * back to the scale recorded in Awake, is sometimes shaken, and is later shrunk to zero again by
 * DisableDelay. Alongside this, FadeOutTitle fades the title's text, base and frame sprites to
 * transparent and then hides the text sprite. effectTexts and effectTextsOriginalScale are read by
 * the same index; Awake keeps them aligned by building the second list from the first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CrashFeverExtraTextEffect : MonoBehaviour
{
    #region Member Fields

    private const float InitPosZ = 0f;
    private const float InitPosXMin = -1.20f;
    private const float InitPosXMax = 1.50f;
    private const float InitPosYMin = -4.00f;
    private const float InitPosYMax = 1.30f;

    /// <summary>
    /// Chance per text of a shake. It is compared against UnityEngine.Random.value, which lies
    /// between 0 and 1.
    /// </summary>
    private const float ShakeChance = 0.7f;
    private const float ShakeAmountMin = 0.1f;
    private const float ShakeAmountMax = 0.3f;

    /// <summary>
    /// Range for the random wait before each text starts to grow.
    /// </summary>
    private const float ScaleUpDelayMin = 0.1f;
    private const float ScaleUpDelayMax = 1.5f;

    public tk2dSprite textSprite;
    public tk2dSprite baseSprite;
    public tk2dSprite frameSprite;

    public List<GameObject> effectTexts = null;
    public List<Vector3> effectTextsOriginalScale = null;

    #endregion

    #region Unity Functions

    private void Awake()
    {
        // Captured once here, so the zero scale that OnEnable sets never replaces the target
        // scale.
        effectTextsOriginalScale = effectTexts.Select(t => t.transform.localScale).ToList();
    }

    private void OnEnable()
    {
        float currentPosZ = InitPosZ;
        // Turning the object off and on again makes its components run OnDisable and OnEnable
        // again, which restarts their behaviour.
        textSprite.gameObject.SetActive(false);
        textSprite.gameObject.SetActive(true);
        // Alpha goes back to 1 because the previous FadeOutTitle left these sprites at or below
        // zero.
        textSprite.color = new Color(textSprite.color.r, textSprite.color.g, textSprite.color.b, 1);
        baseSprite.color = new Color(baseSprite.color.r, baseSprite.color.g, baseSprite.color.b, 1);
        frameSprite.color = new Color(frameSprite.color.r, frameSprite.color.g, frameSprite.color.b, 1);

        for (int i = 0; i < effectTexts.Count; i++)
        {
            effectTexts[i].transform.localScale = Vector3.zero;
            effectTexts[i].transform.localPosition = new Vector3( RandLib.Range(InitPosXMin, InitPosXMax, 7), RandLib.Range(InitPosYMin, InitPosYMax, 7), currentPosZ);
            // Each later text sits 5 units further along negative Z (0, -5, -10, ...), which gives
            // a fixed depth order.
            currentPosZ -= 5;
            effectTexts[i].SetActive(false);
            effectTexts[i].SetActive(true);

            float randomDelay = RandLib.Range(ScaleUpDelayMin, ScaleUpDelayMax, 7);

            // ShakeAmountMax (0.3) is also used as the duration of the grow tween.
            iTween.ScaleTo(effectTexts[i], new System.Collections.Hashtable
            {
                { "scale", effectTextsOriginalScale[i] },
                { "time", ShakeAmountMax },
                { "delay", randomDelay },
                { "easetype", "easeOutQuint" },
            });

            if (ShakeChance > UnityEngine.Random.value)
            {
                // Shake amplitude on X and Y is each drawn from 0.1 to 0.3, and the shake lasts
                // 1.5 seconds.
                iTween.ShakePosition(effectTexts[i],
                                     new Vector3(RandLib.Range(ScaleUpDelayMin, ShakeAmountMax, 7), RandLib.Range(ScaleUpDelayMin, ShakeAmountMax, 7), 0),
                                     1.5f);
            }

            // Time before shrinking is 0.3 s of growth, plus this text's delay, plus a 1 to 1.5 s
            // hold. For example, a delay of 0.5 and a hold of 1.2 give 2.0 s.
            float totalDelay = ShakeAmountMax + randomDelay + RandLib.Range(1, 1.5f, 7);
            StartCoroutine(DisableDelay(effectTexts[i], totalDelay));
            StartCoroutine(FadeOutTitle());
        }
    }

    #endregion

    #region Member Functions

    IEnumerator DisableDelay(GameObject target, float delay)
    {
        yield return new WaitForSeconds(delay);

        iTween.ScaleTo(target, new System.Collections.Hashtable
            {
                { "scale", new Vector3(0, 0, 0) },
                { "time", ShakeAmountMax },
                { "easetype", "easeOutQuint" },
            });
    }

    IEnumerator FadeOutTitle()
    {
        // After 2.05 s the alpha drops by 4 per second, so the fade takes about 0.25 s.
        yield return new WaitForSeconds(2.05f);
        float currentAlpha = 1;
        while (currentAlpha > 0f)
        {
            currentAlpha -= Time.deltaTime * 4;
            textSprite.color = new Color(textSprite.color.r, textSprite.color.g, textSprite.color.b, currentAlpha);
            baseSprite.color = new Color(baseSprite.color.r, baseSprite.color.g, baseSprite.color.b, currentAlpha);
            frameSprite.color = new Color(frameSprite.color.r, frameSprite.color.g, frameSprite.color.b, currentAlpha);
            yield return new WaitForSeconds(Time.deltaTime);
        }

        // Only the text sprite is deactivated. Base and frame stay active at zero alpha until the
        // next OnEnable restores them.
        textSprite.gameObject.SetActive(false);
    }
    #endregion
}
