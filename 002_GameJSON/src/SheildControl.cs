/*
 * Drives a shield effect in stages. SetEffect puts the shield material, plus an element icon
 * material for elements 1 to 5, on the intact shield and on hidden break pieces. Stage 1 fades
 * alpha up to about 0.5, and stages 2 and 3 fade it out and destroy the object. ChangeRender swaps
 * the intact shield for its pieces, and stage is set from outside.
 */
using UnityEngine;

public class SheildControl : MonoBehaviour
{
    public GameObject lightEffect;
    public Renderer lightEffect_Renderer;

    public GameObject sheild_go;

    public GameObject sheildNoBreak_go;
    public Renderer sheildNoBreak_Renderer;

    public Renderer[] sheildPart;

    public Material sheild_Mat;
    public Material icon_Mat;

    public float alpha;

    public bool hasElement;

    public bool loopAnimation = true;

    float lightAlpha = 0.5f;

    public int stage = 1;

    void Awake()
    {
        // These renderers are cached here, so SetEffect depends on Awake having run.
        lightEffect_Renderer = lightEffect.GetComponent<Renderer>();
        sheildNoBreak_Renderer = sheildNoBreak_go.GetComponent<Renderer>();
    }

    public void SetEffect(int element = 0, bool isHasElement = false)
    {
        hasElement = isHasElement;

        if (hasElement)
        {
            switch (element)
            {
                // Wraps the loaded asset in a new Material so alpha changes leave the asset
                // untouched.
                case 1: icon_Mat = new Material(Resources.Load("SheildIcon/Materials/Water") as Material); break;
                case 2: icon_Mat = new Material(Resources.Load("SheildIcon/Materials/Fire") as Material); break;
                case 3: icon_Mat = new Material(Resources.Load("SheildIcon/Materials/Earth") as Material); break;
                case 4: icon_Mat = new Material(Resources.Load("SheildIcon/Materials/Light") as Material); break;
                case 5: icon_Mat = new Material(Resources.Load("SheildIcon/Materials/Dark") as Material); break;
            }
            icon_Mat.color = new Color(1, 1, 1, alpha);
            // With an element the glow is dimmer: the tint alpha is alpha × 0.35 instead of alpha
            // × 0.5.
            lightAlpha = 0.35f;
        }

        sheild_Mat.color = new Color(1, 1, 1, alpha);

        Material[] mat = new Material[] { sheild_Mat };

        // The icon goes into a second material slot next to the shield material.
        if (hasElement) mat = new Material[] { sheild_Mat, icon_Mat };

        for (int i = 0; i < sheildPart.Length; i++)
        {
            sheildPart[i].materials = mat;
            // Pieces stay hidden until ChangeRender.
            sheildPart[i].enabled = false;
        }

        sheildNoBreak_Renderer.materials = mat;
        lightEffect_Renderer.material.SetColor("_TintColor", new Color(1, 1, 1, alpha * lightAlpha));

        this.enabled = true;
    }

    void Update()
    {
        if (stage == 1)
        {
            // At 3 per second, alpha goes from 0 to 0.5 in about 0.17 s; the last frame can
            // overshoot slightly.
            if (alpha < 0.5f)
            {
                alpha += Time.deltaTime * 3;
                sheild_Mat.color = new Color(1, 1, 1, alpha);
                lightEffect_Renderer.material.SetColor("_TintColor", new Color(1, 1, 1, alpha * lightAlpha));
            }
        }
        else if (stage == 3 || stage == 2)
        {
            alpha -= Time.deltaTime * 2.5f;

            // The shield colour is updated while either the pieces or the intact shield is
            // visible.
            if (sheildPart[0].enabled)
            {
                sheild_Mat.color = new Color(1, 1, 1, alpha);
            }
            if (sheildNoBreak_Renderer.enabled)
            {
                sheild_Mat.color = new Color(1, 1, 1, alpha);
            }

            lightEffect_Renderer.material.SetColor("_TintColor", new Color(1, 1, 1, alpha * lightAlpha));

            // From 0.5 at 2.5 per second, the fade-out takes about 0.2 s.
            if (alpha <= 0)
            {
                loopAnimation = false;
                Destroy(gameObject);
            }
        }

        if (hasElement)
        {
            // The icon copies the shield colour each frame so both fade together.
            icon_Mat.color = sheild_Mat.color;
        }
    }

    public void ChangeRender()
    {
        sheildNoBreak_Renderer.enabled = false;

        for (int i = 0; i < sheildPart.Length; i++)
            sheildPart[i].enabled = true;
    }
}
