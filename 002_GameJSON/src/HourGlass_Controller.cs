/*
 * Slides the _Alpha texture offsets of two materials by the ratio current/max, with current
 * clamped at 0: a ratio of 1 gives top -0.25 and bottom 0.78, and a ratio of 0 gives top 0.28 and
 * bottom 0.21.
 */
using UnityEngine;

public class HourGlass_Controller : MonoBehaviour
{
	public Material top_material;
	public Material bot_material;

	public ParticleSystem sand_ps;

	private float top_e = 0.28f, top_f = -0.25f;
	private float bot_e=0.78f, bot_f =0.21f;

	public void setValue(float current,float max)
	{
		current = Mathf.Max(0, current);

		float percent = (float)current / (float)max;

		top_material.SetTextureOffset("_Alpha", new Vector2(0,top_e + ((top_f - top_e) * percent)));
		bot_material.SetTextureOffset("_Alpha", new Vector2(0,bot_e + ((bot_f - bot_e) * (1 - percent))));
	}
}
