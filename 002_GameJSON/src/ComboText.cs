using UnityEngine;

/// <summary>
/// A player's combo number in co-op: Change sets the number shown, enableRenderer shows it,
/// FadeOut fades it away over fadeTime seconds and then hides it.
/// </summary>
public class ComboText : MonoBehaviour
{
	public TextMesh text;
	public float fadeTime = 0.5f;
	public int combo;

	Renderer[] _renderers;
	float _fadeLeft = -1f;

	void Awake()
	{
		_renderers = GetComponentsInChildren<Renderer>();
		if (text == null) text = GetComponentInChildren<TextMesh>();
	}

	public void Change(int combo)
	{
		this.combo = combo;
		if (text != null)
		{
			text.text = combo.ToString();
		}
	}

	public void enableRenderer()
	{
		_fadeLeft = -1f;
		SetAlpha(1f);
		if (_renderers == null) return;
		for (int i = 0; i < _renderers.Length; i++)
		{
			if (_renderers[i] != null) _renderers[i].enabled = true;
		}
	}

	public void FadeOut()
	{
		_fadeLeft = fadeTime;
	}

	void SetAlpha(float a)
	{
		if (text == null) return;
		Color c = text.color;
		c.a = a;
		text.color = c;
	}

	void Update()
	{
		if (_fadeLeft < 0f) return;
		_fadeLeft -= Time.deltaTime;
		SetAlpha(Mathf.Clamp01(_fadeLeft / fadeTime));
		if (_fadeLeft <= 0f)
		{
			_fadeLeft = -1f;
			if (_renderers == null) return;
			for (int i = 0; i < _renderers.Length; i++)
			{
				if (_renderers[i] != null) _renderers[i].enabled = false;
			}
		}
	}
}
