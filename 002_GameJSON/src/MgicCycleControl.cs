/*
 * Drives a light beam and a set of particle systems: Play starts the particles and, after a 0.5 s
 * coroutine delay, lets Update raise the light's alpha while stretching its z scale; once that
 * ends, z pulses between 0.9 and 1.2. Stop reverses the fade until the light and this component
 * switch themselves off. isPlaying picks the fade direction, InitEnd marks the current fade as
 * finished, and canScale allows the pulse.
 */
using UnityEngine;
using System.Collections;

public class MgicCycleControl: MonoBehaviour
{
	bool isPlaying;

	// 확대 축소 등 준비완료여부
	bool InitEnd;

	// 확대했다가 축소하는 것을 교대로 하기 위해
	bool scaleBig;
	bool canScale;


	public Renderer light_R;
	public Transform light_T;

	public ParticleSystem[] particleEffect;

	void Awake()
	{
		// 빛이 보이지않음
		light_R.material.SetColor("_Color", new Color(light_R.material.color.r, light_R.material.color.g, light_R.material.color.b, 0));

		enabled = false;
		scaleBig = true;
		light_T = light_R.transform;
		z = 0.5f;

		Play();
	}

	// 알파값 올리기 때문에 z축도 올림
	float z;

	void Update()
	{
		// 준비가 완료되지않았다.
		if (!InitEnd)
		{
			// At 0.15 alpha per second the fade-in takes about one second, by which z has grown
			// from 0.5 to about 1 before being set to exactly 1.
			if (isPlaying)
			{
				// 고리가 재생됨을 의미하므로 알파값 0.15까지. 큰 값으로 하면 뭔가 따픔.
				light_R.material.SetColor("_Color", light_R.material.GetColor("_Color") + new Color(0, 0, 0, 0.15f * Time.deltaTime));
				// z축도 증가하므로 더 크게
				z += 0.5f * Time.deltaTime;
				light_T.localScale = new Vector3(1f, 1f, z);

				// 알파값 제한(0.15)을 초과하면
				if (light_R.material.GetColor("_Color").a > 0.15f)
				{
					// 알파값 0.15로 고정
					light_R.material.SetColor("_Color", new Color(light_R.material.color.r, light_R.material.color.g, light_R.material.color.b, 0.15f));

					// 초기 크기로 고정
					z = 1f;
					light_T.localScale = new Vector3(1f, 1f, z);

					// 준비완료
					InitEnd = true;
					canScale = true;
				}
			}
			else
			{
				// 고리가 사라지므로 알파값 0
				light_R.material.SetColor("_Color", light_R.material.GetColor("_Color") - new Color(0, 0, 0, 0.075f * Time.deltaTime));
				// Fade-out runs at half the fade-in rate, so from 0.15 alpha it lasts about two
				// seconds.
				z -= 0.5f * Time.deltaTime;
				light_T.localScale = new Vector3(1f, 1f, (z));

				// 알파값 0보다 작으면
				if (light_R.material.GetColor("_Color").a < 0f)
				{
					light_R.material.SetColor("_Color", new Color(light_R.material.color.r, light_R.material.color.g, light_R.material.color.b, 0));

					z = 0.5f;
					light_T.localScale = new Vector3(1f, 1f, z);

					enabled = false;
					light_R.enabled = false;
					InitEnd = true;
				}
			}
		}
		else if (canScale)
		{
			// At 0.3 per second z climbs from 1 to 1.2 in about 0.67 s, then takes a full second
			// down to 0.9.
			if (scaleBig == true)
			{
				z += 0.3f * Time.deltaTime;
				if (z > 1.2f)
				{
					z = 1.2f;
					scaleBig = false;
				}
			}
			else
			{
				z -= 0.3f * Time.deltaTime;
				if (z < 0.9f)
				{
					z = 0.9f;
					scaleBig = true;
				}
			}
			light_T.localScale = new Vector3(1f, 1f, z);
		}
	}

	public void Play()
	{
		isPlaying = true;

		foreach (ParticleSystem p in particleEffect)
		{
			p.Play();
		}

		light_R.enabled = true;
		StartCoroutine(Delay(0.5f));
	}
	/// <summary>
	/// Clearing InitEnd only after the wait is what lets Update begin the fade.
	/// </summary>
	public IEnumerator Delay(float time)
	{
		yield return new WaitForSeconds(time);
		enabled = true;
		InitEnd = false;
	}

	public void Stop()
	{
		isPlaying = false;
		enabled = true;

		foreach (ParticleSystem p in particleEffect)
		{
			p.Stop();
		}

		InitEnd = false;
		canScale = false;
	}
}
