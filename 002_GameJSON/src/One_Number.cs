/*
 * Shows a single number text that can fade out. EnableUpdate2 shows the renderer, enables updates
 * and resets the text to opaque. When fadeOut is set, Update lowers alpha by deltaTime each frame,
 * so after about one second colorAlpha is clamped at 1 and the component disables itself.
 * EnableUpdate hides and stops it.
 */
using UnityEngine;

public class One_Number : iMonoBehaviour
{
    public GameObject overridePS;

    public tk2dTextMesh text_tktm;

    Renderer thisRender;

    public bool fadeOut = false;
    public float colorAlpha;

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
    }

    public void FadeOutEffect()
    {
        colorAlpha += Time.deltaTime;
        text_tktm.color = new Color(1, 1, 1, 1 - colorAlpha);

        // Disabling the component stops Update, so the fade cannot run again until EnableUpdate2
        // re-enables it.
        if (colorAlpha > 1)
        {
            colorAlpha = 1;
            enabled = false;
        }
    }

    void PlayEffect()
    {
        // The spawn point is a quarter of the text's width left of this object and 0.4 of its
        // height above it (half the height times 0.8); the bank's default particles are used when
        // no override is assigned.
        if (overridePS != null)
            Destroy(Instantiate(overridePS, transform.position + new Vector3(-text_tktm.GetComponent<Renderer>().bounds.size.x / 4, text_tktm.GetComponent<Renderer>().bounds.size.y / 2 * 0.8f, 0), Quaternion.identity),1.5f);
        else
            Destroy(Instantiate(BriviriaParticleBank.instance.ComboEffect_PS2, transform.position + new Vector3(-text_tktm.GetComponent<Renderer>().bounds.size.x / 4, text_tktm.GetComponent<Renderer>().bounds.size.y / 2 * 0.8f, 0), Quaternion.identity),1.5f);
    }
}
