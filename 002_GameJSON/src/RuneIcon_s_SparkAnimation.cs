using UnityEngine;

/// <summary>
/// The spark played over the helper rune ball when the helper rune changes: its particles play
/// once and the object removes itself when they are done (or after LIFETIME).
/// </summary>
public class RuneIcon_s_SparkAnimation : MonoBehaviour
{
	public const float LIFETIME = 2f;

	private float _time;
	private bool _playing;

	public void Play()
	{
		foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>())
		{
			particle.Play();
		}
		_time = 0f;
		_playing = true;
	}

	void Update()
	{
		if (!_playing)
		{
			return;
		}
		_time += Time.deltaTime;
		if (_time >= LIFETIME)
		{
			_playing = false;
			Destroy(gameObject);
		}
	}
}
