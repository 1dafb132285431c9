using UnityEngine;

/// <summary>
/// Camera motion-blur effect switched on and off by the skills; blurAmount is how much of the last
/// frame stays (0..0.92). Drawing is the renderer's; the component keeps the setting.
/// </summary>
public class MotionBlur : MonoBehaviour
{
	[Range(0f, 0.92f)]
	public float blurAmount = 0.8f;
	public bool extraBlur;
}
