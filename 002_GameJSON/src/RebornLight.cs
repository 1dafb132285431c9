/*
 * Animates a two-stage light column. In mode 0 the up light stretches along y at 20 per second
 * toward 12 while the down light caps at 0.5. Mode 1 then widens the whole object along x until it
 * passes three times its starting x scale. After that the shared material fades out over about a
 * third of a second and the object is destroyed.
 */
using UnityEngine;

public class RebornLight : MonoBehaviour
{
    public Transform upLight_T;
    public Transform downLight_T;
    Material light_mat;

    float oScalex;

    int mode = 0;

    float size;
    float alpha;
    float time;
    void Start()
    {
        // Copies the material and gives the copy to both lights, so one colour change fades them
        // both.
        light_mat = new Material(upLight_T.GetComponent<Renderer>().material);

        upLight_T.GetComponent<Renderer>().material = light_mat;
        downLight_T.GetComponent<Renderer>().material = light_mat;

    }

    void Update()
    {
        if (mode == 0)
        {
            if (size < 12)
            {
                size += Time.deltaTime * 20;

                upLight_T.localScale = new Vector3(1, size, 1);

                if (size > 0.5f) downLight_T.localScale = new Vector3(1, 0.5f, 1);
                else downLight_T.localScale = new Vector3(1, size, 1);
            }

            time += Time.deltaTime;

            // Reaching 12 at 20 per second takes about 0.6 s, so the 1 s timer decides when mode 1
            // begins.
            if (size > 12 && time > 1)
            {
                mode = 1;
                size = this.transform.localScale.x;
                oScalex = this.transform.localScale.x;
            }

        }
        else if (mode == 1)
        {
            size += Time.deltaTime * 20;

            // y and z are set to the original x scale. Starting from x scale 1, the width grows
            // past 3 in about 0.1 s, then alpha rises at 3 per second.
            transform.localScale = new Vector3(size, oScalex, oScalex);

            if (size > oScalex * 3)
            {
                alpha += Time.deltaTime * 3;

                light_mat.color = new Color(1, 1, 1, 1 - alpha);

                if (alpha > 1)
                {
                    Destroy(gameObject);
                }
            }
        }
        else
        {

        }


    }
}  
