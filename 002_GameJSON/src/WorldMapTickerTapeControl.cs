/*
 * Plays particle bursts when the device is shaken, only during the TickerTapeParade event, for
 * which Awake also starts the background systems. Update takes the frame-to-frame accelerometer
 * change, calls Shake when it exceeds 0.2, then waits out a 0.3 s cooldown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WorldMapTickerTapeControl : MonoBehaviour
{
	public ParticleSystem[] bgSnow;
	public ParticleSystem[] shakeSnow;
	public ParticleSystem[] shakeSnow2;

	public static WorldMapTickerTapeControl instance;

	public bool isFirst;
	public int countShake;

	Vector3 lastAccel;

	float time;
	bool canCountShake;

	void Awake()
	{
		instance = this;
		isFirst = true;

		lastAccel = Input.acceleration;

		canCountShake = true;

		// 이벤트만 작동
		switch (Game.runtimeData.eventSpecialEffect)
		{
			case SpecialEventEffectType.TickerTapeParade:
										  // 배경 눈 파티클 재생
				foreach (ParticleSystem p in bgSnow)
				{
					p.Play();
				}
				break;
			default:
				// Any other event type disables Update, so shakes are never read and the
				// background systems stay off.
				enabled = false;
				break;
		}
	}

	void Update()
	{
		if (canCountShake == false)
		{
			time += Time.deltaTime;
			// 조건 되면 초기화 해준다.
			if (time > 0.3f)
			{
				time = 0f;
				canCountShake = true;
			}
		}
		else
		{
			// 힘 계산
			float force = Input.acceleration.x - lastAccel.x;
			// Axes are tried x, y, z; the first change beyond 0.25 in size sets the force as its
			// absolute value, otherwise the signed x change is kept.
			if (Input.acceleration.x - lastAccel.x > 0.25f || Input.acceleration.x - lastAccel.x < -0.25f)// 가속힘처리
			{
				if (force < 0)// 음수면 절대값으로
					force = -force;
			}
			else if (Input.acceleration.y - lastAccel.y > 0.25f || Input.acceleration.y - lastAccel.y < -0.25f)// 가속힘 처리
			{
				force = Input.acceleration.y - lastAccel.y;
				if (force < 0)// 음수면 절대값으로
					force = -force;
			}
			else if (Input.acceleration.z - lastAccel.z > 0.25f || Input.acceleration.z - lastAccel.z < -0.25f)// 가속힘 처리
			{
				force = Input.acceleration.z - lastAccel.z;
				if (force < 0)// 음수면 절대값으로
					force = -force;
			}

			if (force > 0.2f)
			{
				Shake(force);
			}
		}

		// Refreshed every frame, even during cooldown.
		lastAccel = Input.acceleration;
	}

	void SnowEffectPlay(bool useBig = false)
	{
		// 기본 눈 파티클
		if (useBig == true)
		{
			foreach (ParticleSystem p in shakeSnow2)
			{
				p.Stop();
				p.Play();
			}
		}
		else
		{
			foreach (ParticleSystem p in shakeSnow)
			{
				p.Stop();
				p.Play();
			}
		}
	}

	// 흔들기
	public void Shake(float force)
	{
		// The small set always restarts; force above 0.6 also restarts shakeSnow2.
		SnowEffectPlay();
		if (force > 0.6f)
		{
			SnowEffectPlay(true);
		}

		canCountShake = false;
	}

	IEnumerator PlayEffect()
	{
		while (countShake > 0)
		{
			yield return new WaitForSeconds(0);
			// 눈 파티클 숫자만큼 재생
			foreach (ParticleSystem p in shakeSnow)
			{
				p.Play();
			}
			countShake -= 1;

			yield return new WaitForSeconds(2.2f);
		}
		isFirst = true;
		if (countShake != 0)
		{ 
			StartCoroutine(PlayEffect());
			isFirst = false;
		}
	}
}
