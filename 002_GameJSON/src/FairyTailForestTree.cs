using UnityEngine;

/// <summary>
/// One tree of the forest terrain: it holds its renderer and shows a texture and a fade.
/// </summary>
public class FairyTailForestTree : MonoBehaviour
{
	Renderer _renderer;
	float _alpha = 1f;
	float _targetAlpha = 1f;
	public float fadeSpeed = 2f;

	Renderer Rend
	{
		get
		{
			if (_renderer == null) _renderer = GetComponent<Renderer>();
			return _renderer;
		}
	}

	public void SetTexture(Texture2D texture)
	{
		if (Rend != null && texture != null) Rend.material.mainTexture = texture;
	}

	public void SetTargetAlpha(float alpha, bool now)
	{
		_targetAlpha = alpha;
		if (now)
		{
			_alpha = alpha;
			Apply();
		}
	}

	void Apply()
	{
		if (Rend == null) return;
		Color c = Rend.material.color;
		c.a = _alpha;
		Rend.material.color = c;
	}

	void Update()
	{
		if (Mathf.Approximately(_alpha, _targetAlpha)) return;
		float step = fadeSpeed * Time.deltaTime;
		_alpha = Mathf.Abs(_targetAlpha - _alpha) <= step ? _targetAlpha : _alpha + Mathf.Sign(_targetAlpha - _alpha) * step;
		Apply();
	}
}
