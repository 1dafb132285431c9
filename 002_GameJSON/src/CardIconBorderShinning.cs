/*
 * Slides the material's texture offset diagonally over timeSpend seconds, then destroys the object
 * once that time has passed.
 */
using UnityEngine;

public class CardIconBorderShinning : iMonoBehaviour
{
    Material mat;
    float timePassed = 0;
    float timeSpend = 0.3f;

    void Awake()
    {
        mat = renderer.material;
    }

    void Update()
    {
        timePassed += Time.deltaTime;
        
        if (timePassed < timeSpend)
        {
            // Offset runs linearly from -0.2 toward 0.8; for example, at 0.15 seconds both axes
            // are 0.3.
            mat.mainTextureOffset = new Vector2(-0.2f + timePassed * (1 / timeSpend), -0.2f + timePassed * (1 / timeSpend));
        }
        else
        {
            DestroyObject(gameObject);
        }
    }
}
