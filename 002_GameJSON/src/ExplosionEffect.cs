/*
 * Animates up to three spinning ring sprites: Init sets how many rings are used (_lv) and makes
 * them transparent, Display hooks FadeIn and Remove hooks FadeOut onto the shared
 * UpdateControl.myEvent, and each handler unhooks itself once its alpha target is reached. Init
 * must run before Display, and _lv must not exceed either ring array's length.
 */
using UnityEngine;

public class ExplosionEffect : MonoBehaviour
{
	public GameObject[] cyclePart;
	public tk2dSprite[] cyclePart_tk2ds;

	public ParticleSystem[] flashEffect;

	public int _lv;
	public float time = 0;

	public void Init(int lv = 1, int element = 1)
	{
		_lv = lv;
		Color color = new Color(1f, 1f, 1f, 0f);

		cyclePart[0].transform.localScale = new Vector3(2f, 2f, 2f);
		if (_lv >= 2)
			cyclePart[1].transform.localScale = new Vector3(2f, 2f, 2f);
		if (_lv >= 3)
			cyclePart[2].transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);

		for (int i = 0; i < _lv; i++)
		{
			cyclePart[i].SetActive(true);
			cyclePart_tk2ds[i].color = color;
		}
	}

	public void FadeIn()
	{
		for (int i = 0; i < _lv; i++)
		{
			tk2dSprite tk2d = cyclePart_tk2ds[i];
			// Alpha rises 2 per second, so from 0 the fade-in ends after about 0.5 s, when ring 0
			// has shrunk from 2 to about 1.375 before being snapped back to 2.
			tk2d.color = tk2d.color + new Color(0, 0, 0, Time.deltaTime * 2);
		}

		// The scale changes are per second, scaled by frame time.
		cyclePart[0].transform.localScale -= new Vector3(1.25f, 1.25f, 1.25f) * Time.deltaTime;
		if (_lv >= 2)
			cyclePart[1].transform.localScale -= new Vector3(1.25f, 1.25f, 1.25f) * Time.deltaTime;
		if (_lv >= 3)
			cyclePart[2].transform.localScale += new Vector3(0.55f, 0.55f, 0.55f) * Time.deltaTime;

		// Only ring 0 is checked; every ring fades at the same rate, so they finish together.
		if (cyclePart_tk2ds[0].color.a >= 1f)
		{
			UpdateControl.myEvent -= FadeIn;
			cyclePart[0].transform.localScale = new Vector3(2f, 2f, 2f);
			if (_lv >= 2)
				cyclePart[1].transform.localScale = new Vector3(2f, 2f, 2f);
			if (_lv >= 3)
				cyclePart[2].transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
		}
	}
	public void FadeOut()
	{
		for (int i = 0; i < _lv; i++)
		{
			tk2dSprite tk2d = cyclePart_tk2ds[i];
			// Alpha falls 3 per second, so a full fade-out takes about a third of a second, after
			// which Update stops spinning the rings.
			tk2d.color = tk2d.color - new Color(0, 0, 0, Time.deltaTime * 3);
		}

		if (cyclePart_tk2ds[0].color.a <= 0)
		{
			UpdateControl.myEvent -= FadeOut;
			enabled = false;
		}
	}

	public void Display()
	{
		enabled = true;
		UpdateControl.myEvent += FadeIn;
	}

	public void Remove()
	{
		UpdateControl.myEvent += FadeOut;
	}

	void Update()
	{
		cyclePart[0].transform.eulerAngles += new Vector3(0, 0, Time.deltaTime * 25);

		if (_lv >= 2)
		{
			// Ring 1 turns in 45-degree steps: time gains 45 per second and crosses 45 after about
			// one second.
			time += Time.deltaTime * 45;
			if (time > 45)
			{
				cyclePart[1].transform.eulerAngles -= new Vector3(0f, 0f, 45f);
				time = 0;
			}
		}
		if (_lv == 3)
		{
			cyclePart[2].transform.eulerAngles += new Vector3(0, 0, Time.deltaTime * 30);
		}
	}

	public void PlayFlashEffect(int i)
	{
		flashEffect[i].Play();
	}
}
