/*
 * Fades the sprite out over 1/speed seconds (about 0.67 at the default 1.5), then disables itself.
 */
using UnityEngine;

public class Succees_Grow : MonoBehaviour
{
	public float alpha;

	public tk2dSprite tk2d_tk2ds;

	public float speed = 1.5f;

	private void Update()
	{
		alpha += Time.deltaTime * speed;
		tk2d_tk2ds.color = new Color(1f, 1f, 1f, 1f - alpha);
		if (alpha >= 1f)
		{
			base.enabled = false;
		}
	}

	public void SetAlphaFull()
	{
		tk2d_tk2ds.color = new Color(1f, 1f, 1f, 1f);
	}
}
