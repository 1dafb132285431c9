/*
 * Update compares the text every frame and restarts the jump timer when it changes, otherwise
 * restoring the scale saved in Init.
 */
using UnityEngine;

/// <summary>
/// Makes a party-mode group's score text jump a little each time its number changes.
/// </summary>
public class PartyModeGameplayScoreAnim : MonoBehaviour
{
	public float jumpScale = 1.3f;

	public float jumpTime = 0.25f;

	public int group;

	private JText _text;

	private string _lastText;

	private Vector3 _oriScale = Vector3.one;

	private float _timeLeft;

	public void Init(JText text, int group)
	{
		_text = text;
		this.group = group;
		_lastText = text != null ? text.text : null;
		_oriScale = transform.localScale;
		_timeLeft = 0f;
	}

	private void Update()
	{
		if (_text == null)
		{
			return;
		}
		if (_text.text != _lastText)
		{
			_lastText = _text.text;
			_timeLeft = jumpTime;
		}
		if (_timeLeft > 0f)
		{
			_timeLeft -= Time.deltaTime;
			float t = Mathf.Clamp01(_timeLeft / jumpTime);
			// t falls from 1 to 0, and sin(t·π) rises and falls. With jumpTime 0.25 and 0.125
			// left, t is 0.5, giving the full 1.3 scale.
			transform.localScale = _oriScale * Mathf.Lerp(1f, jumpScale, Mathf.Sin(t * Mathf.PI));
		}
		else
		{
			transform.localScale = _oriScale;
		}
	}
}
