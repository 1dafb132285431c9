using UnityEngine;

/// <summary>
/// A sprite quad that waves: Initialize puts the texture on the renderer's material; each frame
/// the object sways sideways along a sine wave and the material shows the current alpha.
/// </summary>
public class WavySprite : MonoBehaviour
{
	public Texture2D texture;
	public float alpha = 0f;
	public float amplitude = 0.1f;
	public float frequency = 1f;

	Renderer _renderer;
	Vector3 _baseLocalPosition;
	float _phase;

	public void Initialize()
	{
		_renderer = GetComponent<Renderer>();
		_baseLocalPosition = transform.localPosition;
		_phase = Random.Range(0f, Mathf.PI * 2f);
		if (_renderer != null && texture != null)
		{
			_renderer.material.mainTexture = texture;
		}
		ApplyAlpha();
	}

	void ApplyAlpha()
	{
		if (_renderer == null) return;
		Color c = _renderer.material.color;
		c.a = alpha;
		_renderer.material.color = c;
	}

	void Update()
	{
		if (_renderer == null) return;
		float x = Mathf.Sin(Time.time * frequency * Mathf.PI * 2f + _phase) * amplitude;
		transform.localPosition = _baseLocalPosition + new Vector3(x, 0f, 0f);
		ApplyAlpha();
	}
}
