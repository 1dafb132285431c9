using UnityEngine;

/// <summary>
/// Plays the round call of the round banner (KOFKillBossHPBarEffect) for its round number.
/// </summary>
public class KOFSFXPlayer : MonoBehaviour
{
	/// <summary>
	/// The round calls, one per round (the last one for every later round).
	/// </summary>
	public AudioClip[] roundClips = new AudioClip[0];

	public int CurrentRoundNumber;

	private void Start()
	{
		if (roundClips.Length == 0 || CurrentRoundNumber < 1)
		{
			return;
		}
		AudioClip clip = roundClips[Mathf.Min(CurrentRoundNumber, roundClips.Length) - 1];
		if (clip != null)
		{
			AudioController.sfx.Play(clip, true);
		}
	}
}
