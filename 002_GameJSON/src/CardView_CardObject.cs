using UnityEngine;

/// <summary>
/// The card as a 3D object in the get / new card animations: set up with the card (its monster on the front),
/// turned (Rotate: degrees about x and y), and its particles: drop (while it falls), shinning, sparking,
/// rainbow, explosion.
/// </summary>
public class CardView_CardObject : iMonoBehaviour {

	public CardView_CardMonster cardMonster;
	public ParticleSystem drop_PS;
	public ParticleSystem shinning_PS;
	public ParticleSystem sparking_PS;
	public ParticleSystem rainbow_PS;
	public ParticleSystem explosion_PS;

	public void Setup(Card card) {
		if (cardMonster != null) {
			cardMonster.Setup(card);
		}
	}

	/// <summary>Turns the card to x degrees about its x axis and y degrees about its y axis.</summary>
	public void Rotate(int x, int y) {
		transform.localEulerAngles = new Vector3(x, y, transform.localEulerAngles.z);
	}

	static void Restart(ParticleSystem ps) {
		if (ps != null) {
			ps.Stop();
			ps.Clear();
			ps.Play();
		}
	}

	public void PlayDropParticles() { Restart(drop_PS); }
	public void StopDropParticles() { if (drop_PS != null) drop_PS.Stop(); }
	public void PlayShinningParticles() { Restart(shinning_PS); }
	public void PlaySparkingParticles() { Restart(sparking_PS); }
	public void PlayRainbowParticles() { Restart(rainbow_PS); }
	public void PlayExplosionParticles() { Restart(explosion_PS); }
}
