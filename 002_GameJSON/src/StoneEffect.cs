/*
 * Spins a ring of element stones around an enemy. Init spawns one stone per element, spaced evenly
 * around y, each under its own pivot that spins every frame. Phase 1 fades the stones in and then
 * dims them slightly. Phase 2 fades the materials of broken stones, and phase 3, entered 0.2 s
 * after RemoveEffect, fades all of them and destroys the effect. Materials are taken by reference
 * from matListReferce, so stones of one element share a material, and SharedWithWholeStone keeps a
 * broken stone from fading a material an intact one still uses.
 */
using UnityEngine;
using System.Collections;

public class StoneEffect : MonoBehaviour
{
    private GameObject[] stoneList;
    private GameObject[] stoneBreak;
    private Transform[] rota_T;

    private int[] elementArray;
    private bool[] isBreak;
    public Material[] matListReferce = null;
    private Material[] matList;

    private int phease = 0;
    private float alpha = 0f;
    private float rgb = 0f;

    private EnemyInstance _enemyInstance;

    public void Init(GameObject[] stone, GameObject[] stoneBreak, int[] elementArray, float effectScale, float width, EnemyInstance enemyInstance)
    {
        _enemyInstance = enemyInstance;

        // All arrays are sized by elementArray.Length, so stone and stoneBreak need at least that
        // many entries.
        stoneList = new GameObject[elementArray.Length];
        this.stoneBreak = stoneBreak;
        this.elementArray = elementArray;
        isBreak = new bool[elementArray.Length];

        matList = new Material[elementArray.Length];

        rota_T = new Transform[elementArray.Length];

        for (int i = 0; i < elementArray.Length; i++)
        {
            // An empty pivot at the effect's centre; the stone is parented to it, so rotating the
            // pivot makes the stone orbit.
            rota_T[i] = new GameObject().transform;
            rota_T[i].position = transform.position;
            rota_T[i].parent = transform;


            // Spawned width/2.3 ahead in z, then rotated 360 × i / n around y, in integer math:
            // with 3 elements the angles are 0, 120 and 240, and with 7 elements i = 1 gives 51.
            stoneList[i] = Instantiate(stone[i], transform.position + new Vector3(0, 0, width / 2.3f), Quaternion.identity) as GameObject;
            stoneList[i].transform.RotateAround(transform.position, Vector3.up, 360 * i / elementArray.Length);
            stoneList[i].transform.parent = rota_T[i];

            // Random.Range with ints returns -4 to 4, so the pivot tilts between -20° and 20° in
            // steps of 5.
            rota_T[i].eulerAngles = new Vector3(0, 0, Random.Range(-4, 5) * 5);
            stoneList[i].transform.localScale = new Vector3(effectScale, effectScale, effectScale * 0.66f);

            // This is a reference to the shared material, so later colour changes reach every
            // stone of that element.
            matList[i] = matListReferce[elementArray[i]];
        }

        // Faces the enemy's monsterFaceT yaw with a 10° tilt about x.
        transform.eulerAngles = new Vector3(10f, _enemyInstance.monsterFaceT.eulerAngles.y, 0f);

        phease = 1;
        rgb = 1;

        this.enabled = true;
    }

    void Update()
    {
        for (int i = 0; i < elementArray.Length; i++) rota_T[i].Rotate(0, Time.deltaTime * -100, 0);

        if (phease == 1)
        {
            // Alpha rises at 2 per second to 0.95, then rgb drops at 1 per second. Colours stop
            // updating once rgb is 0.95 or less, and phase 2 starts when rgb falls under 0.9,
            // about 0.1 s later.
            if (alpha < 0.95f) alpha += Time.deltaTime * 2;
            else rgb -= Time.deltaTime;

            for (int i = 0; i < matList.Length; i++)
            {
                if (alpha < 0.95f) matList[i].color = new Color(1, 1, 1, alpha);
                else if (rgb > 0.95f) matList[i].color = new Color(rgb, rgb, rgb, alpha);
            }

            if (alpha > 0.95f) { alpha = 0.95f; rgb = 1f; }
            else if (rgb < 0.9f) { rgb = 0.9f; phease = 2; }
        }
        else if (phease == 2)
        {
            for (int i = 0; i < matList.Length; i++)
            {
                // Fades only broken stones whose renderer is off and whose material no intact
                // stone shares. Lerp by deltaTime × 3.5 approaches zero alpha without reaching it
                // exactly.
                if (isBreak[i] && !stoneList[i].GetComponent<Renderer>().enabled && !SharedWithWholeStone(i))
                {
                    matList[i].color = Color.Lerp(matList[i].color, new Color(rgb, rgb, rgb, 0), Time.deltaTime * 3.5f);
                }
            }
        }
        else if (phease == 3)
        {
            alpha -= Time.deltaTime * 2;

            for (int i = 0; i < matList.Length; i++)
                matList[i].color = new Color(1, 1, 1, alpha);

            // The effect is removed 1 s after alpha reaches zero.
            if (alpha <= 0) Destroy(gameObject, 1f);
        }
    }
    public void BreakStone(int i)
    {
        // Only intact stones break, so a second call for the same index does nothing.
        if (stoneList[i].GetComponent<Renderer>().enabled)
        {
            GameObject stone = Instantiate(stoneBreak[i], stoneList[i].transform.position, Quaternion.Euler(stoneList[i].transform.eulerAngles)) as GameObject;
            // Parenting first copies the scale in the effect's space; unparenting then leaves the
            // break piece in world space so it stops orbiting, and the original stone is detached
            // as well.
            stone.transform.parent = transform;
            stone.transform.localScale = stoneList[i].transform.localScale;

            stone.transform.parent = null;

            stoneList[i].transform.parent = null;

            // Index 0 of GetComponentsInChildren is the root, so [1] is the first child, which
            // needs an Animation with a "Break" clip.
            stone.GetComponentsInChildren<Transform>()[1].GetComponent<Animation>().Play("Break");

            // The break particle lives 0.75 s and the broken piece 0.8 s.
            Destroy(Instantiate(Resources.Load("EatSomeElementGemCanDamage/BreakEffect"), stone.transform.position, Quaternion.Euler(stone.transform.eulerAngles)) as GameObject, 0.75f);

            stoneList[i].GetComponent<Renderer>().enabled = false;

            isBreak[i] = true;

            Destroy(stone, 0.8f);
        }
    }
    public void RemoveEffect()
    {
        for (int i = 0; i < stoneList.Length; i++)
        {
            if (stoneList[i] != null)
            {
                // Reparents every stone, broken ones included, so they go away when the effect is
                // destroyed.
                stoneList[i].transform.parent = transform;
            }
        }

        StartCoroutine(SetPhease3());
    }
    IEnumerator SetPhease3()
    {
        yield return new WaitForSeconds(0.2f);

        phease = 3;
    }
    /// <summary>
    /// Returns true if any unbroken stone uses the same material as stone i.
    /// </summary>
    private bool SharedWithWholeStone(int i)
    {
        for (int j = 0; j < matList.Length; j++)
            if (!isBreak[j] && matList[j] == matList[i]) return true;
        return false;
    }
}
