/*
 * Builds a ring of colored petals around this object, fades it in, spins it, and later removes it
 * either by fading it out or by bursting the petals already broken into flying pieces. Init must
 * run first: it spawns one petal per element code, gives each petal its own material copy, and
 * takes the concentric-circle mask material from petal 0. Update then runs a small stage machine
 * held in mode and alpha. Break swaps one petal for an animated fragment prefab with particle
 * bursts, Brust scatters the fragments of every petal broken so far, and RemoveEffect fades
 * everything out. The glow of petals whose element is listed in lv2Element pulses through
 * lv2Flash, hooked on UpdateControl.myEvent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class LotusFieldControl : MonoBehaviour {

    GameObject[] petal_GO;                                          //花瓣本身Ｇ
    GameObject[] fragmentpetal_GO;                                  //碎片花瓣Ｇ
    Renderer[] petal_R;                                             //花瓣的Render組件做材質的修改
    Material mask_Mat;                                          //同心圓的Material
    Material[] materials;                                           //花瓣的Material

    /// <summary>
    /// Filled by Brust with every fragment transform; fragment1Parent_T holds the empty parent that
    /// is moved and fragment1Force the drift and spin vector, matched by index.
    /// </summary>
    List<Transform> fragment1_T;
    List<Transform> fragment1Parent_T;
    List<Vector3> fragment1Force;

    /// <summary>
    /// Stage of Update: 1 fading in, 0 idle (only scroll and spin), 2 fading out, 3 bursting;
    /// starting at 1 makes the ring fade in as soon as it exists.
    /// </summary>
    int mode = 1;
    /// <summary>
    /// Seconds since start, used directly as the mask texture's scroll offset.
    /// </summary>
    float offsetMove;                                              
    float _effectScale;
    bool isAllBreak;
    /// <summary>
    /// Per-stage timer and opacity: counts 0 to 1 in stage 1, 1 to 0 in stage 2, and 0 to 1.6
    /// seconds in stage 3.
    /// </summary>
    float alpha;

    GameObject fragmentPetal_Prefab;
    GameObject breakEffect_Prefab;
    Texture breakTexture;
    /// <summary>
    /// Index of the last petal whose element appears in lv2Element; Break uses it to decide which
    /// petal's glow to stop.
    /// </summary>
    int _lv2ElementIndex;
    Renderer lv2Light_R;
    /// <summary>
    /// Direction of the glow pulse in lv2Flash: true while alpha rises, false while it falls.
    /// </summary>
    bool flash = true;

    public void Init(int[] element, float effectScale, GameObject fragmentPetal, GameObject petal, Material lotusFiled_Mat, Texture breakTex, GameObject breakEffect, int[] lv2Element)
    {
        fragmentPetal_Prefab = fragmentPetal;
        _effectScale = effectScale;
        breakTexture = breakTex;
        breakEffect_Prefab = breakEffect;

        petal_GO = new GameObject[element.Length];
        fragmentpetal_GO = new GameObject[element.Length];
        materials = new Material[element.Length];
        petal_R = new Renderer[element.Length];

        for (int i = 0; i < element.Length; i++)
        {
            petal_GO[i] = Instantiate(petal, transform.position, Quaternion.Euler(transform.eulerAngles)) as GameObject;
            petal_GO[i].transform.parent = transform;
            // 360 / element.Length is integer division, so with 7 petals the step is 51 degrees;
            // with 6 it is exactly 60.
            petal_GO[i].transform.localEulerAngles = new Vector3(0, 0, 360 / element.Length * i);
            // Moves the petal 0.275 along its own rotated Y axis, so the petals fan out from the
            // center.
            petal_GO[i].transform.Translate(0, 0.275f, 0);

            // Each petal gets its own copy so that per-petal alpha and texture changes stay
            // separate; colors start at alpha 0, and an element code outside 1 to 6 keeps the base
            // material's color.
            materials[i] = new Material(lotusFiled_Mat);
            switch (element[i])
            {
                case 1:
                    materials[i].color = new Color(0.3137255f, 1, 1, 0);
                    break;
                case 2:
                    materials[i].color = new Color(1, 0.2627451f, 0.09019608f, 0);
                    break;
                case 3:
                    materials[i].color = new Color(0, 1, 0, 0);
                    break;
                case 4:
                    materials[i].color = new Color(0.6117647f, 0.5764706f, 0.007843138f, 0);
                    break;
                case 5:
                    materials[i].color = new Color(1, 0.14901961f, 1, 0);
                    break;
                case 6:
                    materials[i].color = new Color(0.76862746f, 0.39607844f, 0.56078434f, 0);
                    break;
            }
            petal_R[i] = petal_GO[i].GetComponentInChildren<Renderer>();
            petal_R[i].material = materials[i];

            if (System.Array.IndexOf(lv2Element, element[i]) != -1)
            {
                _lv2ElementIndex = i;
                if (lv2Light_R == null)
                {
                    // The petal's second renderer in child order is its glow; the first matching
                    // petal makes a fresh material for it, and every later match reuses that same
                    // material so all glows pulse together from one lv2Flash.
                    lv2Light_R = petal_GO[_lv2ElementIndex].GetComponentsInChildren<Renderer>()[1];
                    lv2Light_R.material.color = new Color(1, 1, 1, 0);
                    lv2Light_R.material = new Material(lv2Light_R.material);
                }
                else
                {
                    petal_GO[_lv2ElementIndex].GetComponentsInChildren<Renderer>()[1].material = lv2Light_R.material;
                    petal_GO[_lv2ElementIndex].GetComponentsInChildren<Renderer>()[1].enabled = true;
                }
            }
        }

        //同心圓
        mask_Mat = petal_R[0].sharedMaterials[1];
        // sharedMaterials[1] is the shared asset, not an instance, so its color and scroll offset
        // change every renderer that uses it.
        mask_Mat.color = new Color(1, 1, 1, 0);

        transform.localScale = new Vector3(effectScale, effectScale, effectScale);
        // Shifts the whole ring 0.75 units along its own negative Z axis.
        transform.Translate(0, 0, -0.75f);
    }

    /// <summary>
    /// Pulses the glow alpha between 0 and 0.13 at 0.13 per second, so each rise and each fall take
    /// about one second; clamping at each turn keeps alpha inside that range. It runs from
    /// UpdateControl.myEvent after the fade-in, not from Update.
    /// </summary>
    void lv2Flash()
    {
        if (lv2Light_R != null)
        {
            if (flash)
            {
                lv2Light_R.material.color += new Color(0, 0, 0, Time.deltaTime * 0.13f);
                if (lv2Light_R.material.color.a > 0.13f)
                {
                    flash = false;
                    lv2Light_R.material.color = new Color(lv2Light_R.material.color.r, lv2Light_R.material.color.g, lv2Light_R.material.color.b, 0.13f);
                }
            }
            else
            {
                lv2Light_R.material.color -= new Color(0, 0, 0, Time.deltaTime * 0.13f);
                if (lv2Light_R.material.color.a < 0)
                {
                    flash = true;
                    lv2Light_R.material.color = new Color(lv2Light_R.material.color.r, lv2Light_R.material.color.g, lv2Light_R.material.color.b, 0 );
                }
            }
        }
    }

    /// <summary>
    /// Unhooks the pulse so the event no longer calls into this component; removing a handler that
    /// was never added does nothing.
    /// </summary>
    void OnDestroy()
    {
        UpdateControl.myEvent -= lv2Flash;
    }

    void Update () {
        //動畫啟動
        offsetMove += Time.deltaTime;
        // Scrolls the mask texture diagonally by one texture unit per second.
        mask_Mat.SetTextureOffset("_MainTex", new Vector3(offsetMove, offsetMove));

        //轉動
        if (mode != 3)
        {
            // Spins 10 degrees per second about Z in every stage except the burst.
            transform.Rotate(0, 0, Time.deltaTime * 10);
        }

        //階段
        if (mode == 1)
        {
            // Fade-in takes about 0.5 s, and petals reach only half the mask's opacity: after 0.25
            // s alpha is 0.5, so petals are at 0.25 and the mask at 0.5.
            alpha += Time.deltaTime * 2;
            for (int i = 0; i < materials.Length; i++)
            {
                materials[i].color = new Color(materials[i].color.r, materials[i].color.g, materials[i].color.b, alpha * 0.5f);
            }
            mask_Mat.color = new Color(1, 1, 1, alpha);

            // Alpha is reset so stage 0 starts clean, and the glow is shown and starts pulsing.
            if (alpha > 1)
            {
                alpha = 0;
                mode = 0;
                if (lv2Light_R != null)
                {
                    lv2Light_R.enabled = true;
                    lv2Light_R.material.color = new Color(1, 1, 1, 0);
                    UpdateControl.myEvent += lv2Flash;
                }
            }
        }
        else if (mode == 2)
        {
            // Fades from 1 to 0 over about 0.5 s, then destroys the whole ring.
            alpha -= Time.deltaTime * 2;
            for (int i = 0; i < materials.Length; i++)
            {
                materials[i].color = new Color(materials[i].color.r, materials[i].color.g, materials[i].color.b, alpha);
            }
            mask_Mat.color = new Color(1, 1, 1, alpha);

            if (alpha < 0)
            {
                Destroy(gameObject);
            }
        }
        else if (mode == 3)
        {
            // Each parent drifts 20 times its force per second along its own axes while the piece
            // tumbles at -6000 times the force in degrees per second; force (0.08, 0.03, 0.05)
            // gives drifts of 1.6 and 0.6 units/s and spins of -180, -300 and -480 degrees/s about
            // X, Y and Z.
            for (int i = 0; i < fragment1_T.Count; i++)
            {
                fragment1Parent_T[i].Translate(fragment1Force[i].x * Time.deltaTime * 20, fragment1Force[i].y * Time.deltaTime * 20, 0);
                fragment1_T[i].Rotate(fragment1Force[i].y * Time.deltaTime * -6000, fragment1Force[i].z * Time.deltaTime * -6000, fragment1Force[i].x * Time.deltaTime * -6000);
            }

            alpha += Time.deltaTime;
            // Petals keep their alpha until 0.7 s, then take 1.6 - alpha, from 0.9 down to 0 at
            // 1.6 s, when the object is destroyed; the mask alpha just tracks elapsed time.
            if (alpha > 0.7f)
            {
                for (int i = 0; i < materials.Length; i++)
                {
                    materials[i].color = new Color(materials[i].color.r, materials[i].color.g, materials[i].color.b, 1.6f - alpha);
                }
            }

            mask_Mat.color = new Color(1, 1, 1, alpha);

            if (alpha > 1.6f)
            {
                Destroy(gameObject);
            }
        }
    }

    //單片花瓣移除 (燃燒)
    public void Break(int i)
    {
        // A broken petal has its renderer disabled, so repeated calls for the same index do
        // nothing.
        if (petal_R[i].enabled)
        {
            // Only the petal stored in _lv2ElementIndex stops the shared glow pulse and hides its
            // glow renderer.
            if (i == _lv2ElementIndex)
            {
                UpdateControl.myEvent -= lv2Flash;
                petal_GO[_lv2ElementIndex].GetComponentsInChildren<Renderer>()[1].enabled =false;
            }

            fragmentpetal_GO[i] = Instantiate(fragmentPetal_Prefab, petal_GO[i].transform.position, Quaternion.Euler(petal_GO[i].transform.eulerAngles)) as GameObject;
            fragmentpetal_GO[i].transform.parent = petal_GO[i].transform;
            fragmentpetal_GO[i].transform.localScale = new Vector3(1, 1, 1);

            // The fragment pieces share this petal's material, so they take alpha 0.9 and the
            // burnt texture, and later fades in Update fade them too.
            materials[i].color = new Color(materials[i].color.r, materials[i].color.g, materials[i].color.b, 0.9f);
            materials[i].mainTexture = breakTexture;
            petal_R[i].enabled = false;

            //修改顏色
            Transform[] t = fragmentpetal_GO[i].GetComponentsInChildren<Transform>();
            // Starts at 2 because index 0 is the fragment root itself, so the root and the next
            // transform in hierarchy order keep their own materials.
            for (int k = 2; k < t.Length; k++)
            {
                t[k].GetComponent<Renderer>().material = materials[i];
            }

            //動畫啟動
            fragmentpetal_GO[i].GetComponentInChildren<Animation>()["Break"].speed = 1.2f;
            fragmentpetal_GO[i].GetComponentInChildren<Animation>().Play();

            GameObject breakEffect = Instantiate(breakEffect_Prefab, fragmentpetal_GO[i].transform.position, Quaternion.identity) as GameObject;
            breakEffect.transform.parent = fragmentpetal_GO[i].transform;
            breakEffect.transform.localEulerAngles = new Vector3(0, 0, 0);
            // Random local offset scaled by _effectScale; the effect removes itself after 0.8 s.
            breakEffect.transform.Translate(Random.Range(-0.05f, 0.05f) * _effectScale, Random.Range(0.2f, 0.3f) * _effectScale, -0.1f  * _effectScale);
            Destroy(breakEffect, 0.8f);

            //延遲 - 粒子特效
            CoroutineControl.instance.StartCoroutine(DelayParticleEffect(fragmentpetal_GO[i]));
        }
    }
    /// <summary>
    /// Second, wider burst 0.1 s later: x spread of ±0.4 instead of ±0.05 and y from 0.2 to 0.5,
    /// also removed after 0.8 s.
    /// </summary>
    IEnumerator DelayParticleEffect(GameObject gO)
    {
        yield return new WaitForSeconds(0.1f);
        GameObject breakEffect = Instantiate(breakEffect_Prefab, gO.transform.position, Quaternion.identity) as GameObject;
        breakEffect.transform.parent = gO.transform;
        breakEffect.transform.localEulerAngles = new Vector3(0, 0, 0);
        breakEffect.transform.Translate(Random.Range(-0.4f, 0.4f) * _effectScale, Random.Range(0.2f, 0.5f) * _effectScale, -0.1f * _effectScale);
        Destroy(breakEffect, 0.8f);
    }

    //全體花瓣移除 (碎裂)
    public void Brust()
    {
        // Runs once; only petals already broken by Break contribute pieces, so with none broken
        // the list stays empty and the ring only fades.
        if (isAllBreak == false)
        {
            fragment1_T = new List<Transform>();
            if (fragmentpetal_GO != null)
            {
                for (int i = 0; i < fragmentpetal_GO.Length; i++)
                {
                    if (fragmentpetal_GO[i] != null)
                    {
                        Transform[] t = fragmentpetal_GO[i].GetComponentsInChildren<Transform>();
                        // j starts at 1 to skip the fragment root, so each piece moves on its own.
                        for (int j = 1; j < t.Length; j++)
                        {
                            fragment1_T.Add(t[j]);
                        }
                    }
                }
            }

            //分離碎片
            fragment1Force = new List<Vector3>();
            fragment1Parent_T = new List<Transform>();
            for (int i = 0; i < fragment1_T.Count; i++)
            {
                // A new empty parent at the piece's position takes the drift, so the piece itself
                // spins in place.
                fragment1Parent_T.Add(new GameObject().transform);
                fragment1Parent_T[i].position = fragment1_T[i].position;
                fragment1_T[i].transform.parent = fragment1Parent_T[i];
                fragment1Parent_T[i].parent = transform;

                // Force points away from the ring center with random spread: a piece 0.3 right and
                // 0.2 up, with draws 0.5, 0.4 and 1, gives u 0.8, v 0.6, w 1 and force (0.08,
                // 0.03, 0.05).
                float u = fragment1_T[i].position.x - transform.position.x + Random.Range(-1f, 1f);
                float v = fragment1_T[i].position.y - transform.position.y + Random.Range(0f, 1f);
                float w = Random.Range(0f, 2f);
                fragment1Force.Add(new Vector3(u / 10, v / 20, w / 20));
            }

            // Resets the timer for stage 3 and blocks both a second burst and RemoveEffect.
            alpha = 0;
            isAllBreak = true;
            mode = 3;
        }
    }
    
    //特效關閉
    public void RemoveEffect()
    {
        // Ignored after a burst; otherwise starts the fade-out from full opacity, even in the
        // middle of the fade-in.
        if (isAllBreak == false)
        {
            mode = 2;
            alpha = 1;
        }
    }

}
