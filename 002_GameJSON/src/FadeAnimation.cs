/*
 * Fades a white tk2d sprite, or the material when no sprite is set, between alpha 0 and 1 at speed
 * per second, then disables itself. Awake starts in the direction isFadeIn holds. FadeIn and
 * FadeOut restart the fade from the opposite end.
 */
using UnityEngine;

public class FadeAnimation : MonoBehaviour
{
    public tk2dSprite tk2ds;
    public Material mat;
	float a;
	public float speed = 1.0f;
	public bool isFadeIn = true;

	void Awake()
	{
		if(isFadeIn)
		{
			FadeIn();
		}
		else
		{
			FadeOut();
		}
	}

	void Update()
	{
		if(isFadeIn)
		{
			AlphaChange(true);
		}
		else
		{
			AlphaChange(false);
		}
	}

	public void FadeIn()
    {
		 a = 0.0f;
		 isFadeIn = true;
		 enabled = true;
	}

	public void FadeOut()
	{
		 a = 1.0f;
		 isFadeIn = false;
        enabled = true;
	}

    private void AlphaChange (bool increase)
    {
		if(increase)
		{
			a += Time.deltaTime * speed;
		}
		else
		{
			a -= Time.deltaTime * speed; 
		 }

		// At either end the alpha is snapped to exactly 0 or 1. For example, at speed 1 a fade-in
		// finishes after about one second.
		if ( (increase && a >= 1.0f) || (!increase && a <= 0.0f) )
		{
			float _a = (a >= 1.0f) ? 1 : 0;

			if (tk2ds != null)
            {
                // The colour is forced to white, which replaces any tint on the sprite or
                // material.
                tk2ds.color = new Color (1, 1, 1, _a);
            }
			else if (mat != null)
			{
				mat.color = new Color (1, 1, 1, _a);
			}
			enabled = false;
		}
		else
		{
			if (tk2ds != null)
            {
                tk2ds.color = new Color (1, 1, 1, a);
            }
			else if (mat != null)
			{
				mat.color = new Color (1, 1, 1, a);
			}
		}
    }
}
