/*
 * Shows trails on the effect anchor and fades their shared material in through an
 * UpdateControl.myEvent handler. After 0.8 seconds it adds a fade-out handler and deactivates the
 * object.
 */
using UnityEngine;
using System.Collections;

public class NineTrailAttack : GamePlayEffectBase
{
    public Renderer[] trailRendererList;
    public Material trailMat;
    
    public override void EffectInit()
    {
        transform.parent = BriviriaParticleBank.instance.EffectPos_T;
        transform.localPosition = new Vector3(0, 0.5f, 2.5f);
        transform.localEulerAngles = new Vector3(0,270,0);

        // Cloning the material means the fades change only these renderers, which all share the
        // copy.
        trailMat = new Material(trailMat);
        foreach (Renderer renderer in trailRendererList)
        {
            renderer.material = trailMat;
        }

        StartCoroutine(AttackProcess());
    }

    IEnumerator AttackProcess()
    {
        UpdateControl.myEvent += FadeIn;

        yield return new WaitForSeconds(0.8f);

        UpdateControl.myEvent += FadeOut;

        gameObject.SetActive(false);
    }

    void FadeIn()
    {
        // At 4 alpha per second, a fade from 0 takes about 0.25 s. Each handler unsubscribes
        // itself once it reaches its limit.
        trailMat.color += new Color(0, 0, 0, Time.deltaTime * 4);
        if (trailMat.color.a >= 0.99f)
        {
            trailMat.color = new Color(1, 1, 1, 1);
            UpdateControl.myEvent -= FadeIn;
        }
    }

    void FadeOut()
    {
        trailMat.color -= new Color(0, 0, 0, Time.deltaTime * 4);
        if (trailMat.color.a <= 0.01f)
        {
            UpdateControl.myEvent -= FadeOut;
        }
    }
}
