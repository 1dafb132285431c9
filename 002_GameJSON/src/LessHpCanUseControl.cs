using UnityEngine;

/// <summary>
/// The effect on a card icon whose skill can be used at low HP (the "LessHpCanUse" resource): its particles
/// play again each time the effect is shown.
/// </summary>
public class LessHpCanUseControl : MonoBehaviour {

	void OnEnable() {
		foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true)) {
			ps.Stop();
			ps.Clear();
			ps.Play();
		}
	}
}
