/*
 * Pulses the sprite's alpha between 0.6 and 1 at 2 per second, reversing once it passes either
 * bound.
 */
using UnityEngine;

public class Flash : MonoBehaviour
{
	public tk2dSprite tk2ds;

	private bool fadeIn;

	private float alpha = 0.6f;

	private void Start()
	{
		tk2ds = GetComponent<tk2dSprite>();
	}

	private void Update()
	{
		if (fadeIn)
		{
			alpha += Time.deltaTime * 2f;
		}
		else
		{
			alpha -= Time.deltaTime * 2f;
		}
		tk2ds.color = new Color(1f, 1f, 1f, alpha);
		if (alpha > 1f)
		{
			fadeIn = false;
		}
		else if (alpha < 0.6f)
		{
			fadeIn = true;
		}
	}
}
