/*
 * Slides the material's texture offset diagonally from 0.8 toward -0.2 over half a second, then
 * destroys the object.
 */
using UnityEngine;

public class CardIconShinning : iMonoBehaviour
{
    Material mat;
    float timePassed = 0;

    void Awake()
    {
        mat = renderer.material;
    }

    void Update()
    {
        timePassed += Time.deltaTime;
        if (timePassed < 0.5f)
        {
            // At 0.25 seconds both axes are 0.3.
            mat.mainTextureOffset = new Vector2(0.8f - timePassed * 2, 0.8f - timePassed * 2);
        }
        else
        {
            DestroyObject(gameObject);
        }
    }
}
