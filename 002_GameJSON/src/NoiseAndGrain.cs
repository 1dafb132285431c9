using UnityEngine;

/// <summary>
/// Camera film-grain effect toggled by the terrains (enabled); intensity and grain size are
/// kept for the renderer.
/// </summary>
public class NoiseAndGrain : MonoBehaviour
{
	public float intensityMultiplier = 0.25f;
	public float generalIntensity = 0.5f;
	public float blackIntensity = 1f;
	public float whiteIntensity = 1f;
	public float softness = 0.052f;
}
