/*
 * Answers device shakes and touches on the world map with particle bursts during certain special
 * events. Update compares the accelerometer with the previous frame's reading, and a large enough
 * change calls Shake, which restarts the snow systems and starts a 0.3 s cooldown. Finger events
 * from iTouch push nearby character-ball particles along z; those handlers are subscribed in Awake
 * and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class WorldMapSnowControl : MonoBehaviour
{
	public ParticleSystem[] characterBalls;
	public ParticleSystem[] shakeSnow;
	public ParticleSystem[] shakeSnow2;

	public static WorldMapSnowControl instance;

	public bool isFirst;
	public int countShake;

	Vector3 lastAccel;
	
	float time;
	bool canCountShake;
	
	/// <summary>
	/// Multiplier on every particle start size, applied only on low-end devices.
	/// </summary>
	public float size;

	const int ParticleCount = 50;
	/// <summary>
	/// World-unit distance between the touch point and a particle's world position.
	/// </summary>
	const float CharacterBallTouchRadius = 30.0f;
	const float ParticleMaxVelocity = 25.0f;
	
	void Awake()
	{
		// These subscriptions stay active even if Awake disables the component below, since
		// disabling only stops Update.
		iTouch.onGlobalFingerDown += _onGlobalFingerDown;
		iTouch.onGlobalFingerMove += _onGlobalFingerMove;
		iTouch.onGlobalFingerStationary += _onGlobalFingerStationary;

		instance = this;
		isFirst = true;

		lastAccel = Input.acceleration;

		canCountShake = true;

		if (Native.SystemInformation.IsLowEndDevice)
		{
			foreach (ParticleSystem p in shakeSnow2)
			{
				p.startSize = p.startSize * size;
			}
			foreach (ParticleSystem p in shakeSnow)
			{
				p.startSize = p.startSize * size;
			}
			foreach (ParticleSystem p in characterBalls)
			{
				p.startSize = p.startSize * size;
			}
		}

		// 이벤트만 작동
		switch (Game.runtimeData.eventSpecialEffect)
		{
			case SpecialEventEffectType.SnowShake: // 기본 눈내림 + 흔들기 인삿말 이벤트
			case SpecialEventEffectType.SnowShakeSSR: // 눈 내림 + 흔들기 + SSR 조각 이벤트
			case SpecialEventEffectType.HanmaHanabi: // 한마 화염 벽지 이펙트
			case SpecialEventEffectType.LoveLiveEnvelope:
			case SpecialEventEffectType.SnakeHeart:
				break;
			// Any other event type turns Update off, so shakes are ignored; SnowShake passes here
			// but gets no character balls in SnowEffectPlay.
			default:
				enabled = false;
				break;
		}
	}
	
	void OnDestroy()
	{
		iTouch.onGlobalFingerDown -= _onGlobalFingerDown;
		iTouch.onGlobalFingerMove -= _onGlobalFingerMove;
		iTouch.onGlobalFingerStationary -= _onGlobalFingerStationary;
	}

	void Update()
	{
		if (canCountShake == false)
		{
			// Cooldown: no shake is read until 0.3 s have passed since the last one.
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
			// Axes are tried x, then y, then z; the first whose change exceeds 0.25 in size gives
			// the absolute force. If none does, force keeps the signed x change, so an x rise of
			// 0.22 still exceeds 0.2 and shakes, while a drop of 0.22 does not.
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
			// 에디터용
			if (Input.GetKeyDown(KeyCode.A))
			{
				Shake(0.5f);
			}
			else if (Input.GetKeyDown(KeyCode.S))
			{
				Shake(1.0f);
			}

			if (force > 0.2f)
			{
				Shake(force);
			}
		}

		// Updated every frame, cooldown included, so each comparison is against the previous frame
		// only.
		lastAccel = Input.acceleration;
	}

	void SnowEffectPlay(bool useBig = false)
	{
		switch (Game.runtimeData.eventSpecialEffect)
		{
			case SpecialEventEffectType.SnowShakeSSR: // 눈 내림 + 흔들기 + SSR 조각 이벤트
			case SpecialEventEffectType.HanmaHanabi: // 한마 화염 벽지 이펙트
			case SpecialEventEffectType.LoveLiveEnvelope:
			case SpecialEventEffectType.SnakeHeart:
				foreach (ParticleSystem p in characterBalls)
				{
					p.Stop();
					p.Play();
				}
				break;
			default:
				break;
		}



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
		// The normal burst always plays; above 0.6 the large set plays too, so force 0.7 triggers
		// both.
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

	#region 마구마구

	private void _onGlobalFingerMove(Vector2 fingerPos)
	{
		_checkBallTouch(fingerPos);
	}

	private void _onGlobalFingerDown(Vector2 fingerPos)
	{
		_checkBallTouch(fingerPos);
	}

	private void _onGlobalFingerStationary(Vector2 fingerPos)
	{
		_checkBallTouch(fingerPos);
	}

	private void _checkBallTouch(Vector2 fingerPos)
	{
		if (characterBalls != null && Camera.main != null)
		{
			// Converting to Vector2 drops z, so the distance test below is in the x-y plane.
			Vector2 pos = Camera.main.ScreenToWorldPoint(fingerPos);
			var particles = new ParticleSystem.Particle[ParticleCount];
			
			foreach (ParticleSystem p in characterBalls)
			{
				// At most 50 particles per system are read into the shared buffer, which each
				// system overwrites in turn.
				int countParticles = p.GetParticles(particles);
				
				for (int i = 0; i < countParticles; i ++)
				{
					if (Vector2.Distance(pos, p.gameObject.transform.TransformPoint(particles[i].position)) < CharacterBallTouchRadius)
					{
						// Only z velocity changes, to 25; x and y are kept.
						particles[i].velocity = new Vector3(particles[i].velocity.x, particles[i].velocity.y, ParticleMaxVelocity);
					}
				}

				p.SetParticles(particles, countParticles);
			}
		}
	}

	#endregion
}
