/*
 * Shows a two-line combo label over a translucent background and fades it out. EnableUpdate2 turns
 * the renderer and per-frame updates on and resets all three colors to opaque. Setting fadeOut
 * then makes Update lower their alpha by deltaTime each frame until the first text reaches zero.
 * EnableUpdate hides the renderer and stops updates. PlayEffect spawns the combo ring left of and
 * above the text and destroys it after 0.3 seconds.
 */
using UnityEngine;

public class ComboPowerUpAnimation : iMonoBehaviour
{
    public tk2dTextMesh text_tktm;
    public tk2dTextMesh text2_tktm;
    public tk2dSprite comboBg_tks;

    Renderer thisRender;

    public bool fadeOut = false;
    float colorAlpha;
    new void Awake()
    {
        thisRender = renderer;
    }

    void Update()
    {
        if (fadeOut)
            FadeOutEffect();
        text_tktm.Commit();
    }

    public void EnableUpdate()
    {
        thisRender.enabled = false;
        enabled = false;
    }

    public void EnableUpdate2()
    {
        thisRender.enabled = true;
        enabled = true;
        fadeOut = false;
        colorAlpha = 0;
        text_tktm.color = new Color(1, 1, 1, 1);
        text2_tktm.color = new Color(1, 1, 1, 1);
        // The background keeps its own lower alpha, and FadeOutEffect scales that same value so it
        // reaches zero together with the texts.
        comboBg_tks.color = new Color(1, 1, 1, 0.7372549f);
        text_tktm.Commit();
        text2_tktm.Commit();
    }

    public void FadeOutEffect()
    {
        colorAlpha += Time.deltaTime;
        text_tktm.color = new Color(1, 1, 1, 1 - colorAlpha);
        text2_tktm.color = new Color(1, 1, 1, 1 - colorAlpha);
        text2_tktm.Commit();
        comboBg_tks.color = new Color(1, 1, 1, (1 - colorAlpha) * 0.7372549f);

        // Clearing fadeOut only ends the fade; Update stays enabled and keeps committing the first
        // text.
        if (text_tktm.color.a <= 0)
        {
            fadeOut = false;
        }
    }
    public void PlayEffect()
    {
        Destroy(Instantiate(BriviriaParticleBank.instance.comboRing_GO, transform.position - new Vector3(text_tktm.GetComponent<Renderer>().bounds.size.x / 2 * 0.8f, -text_tktm.GetComponent<Renderer>().bounds.size.y / 2 * 0.6f, 0), Quaternion.identity),0.3f);
    }
}
