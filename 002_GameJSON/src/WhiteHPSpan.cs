using UnityEngine;

/// <summary>
/// The white strip that shows HP just lost on the HP bar: placed at the lost part (width), it
/// fades out over FADE_TIME and removes itself.
/// </summary>
public class WhiteHPSpan : MonoBehaviour
{
	public const float FADE_TIME = 0.5f;

	public tk2dSlicedSprite span_Sprite;

	private float _time;
	private bool _playing;

	public void Play(Transform parent, Vector3 localPosition, float width)
	{
		transform.parent = parent;
		transform.localPosition = localPosition;
		if (span_Sprite != null)
		{
			span_Sprite.dimensions = new Vector2(Mathf.Abs(width), span_Sprite.dimensions.y);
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
		float alpha = 1f - Mathf.Clamp01(_time / FADE_TIME);
		if (span_Sprite != null)
		{
			Color color = span_Sprite.color;
			span_Sprite.color = new Color(color.r, color.g, color.b, alpha);
		}
		if (_time >= FADE_TIME)
		{
			_playing = false;
			Destroy(gameObject);
		}
	}
}
