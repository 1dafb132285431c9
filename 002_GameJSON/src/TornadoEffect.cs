using UnityEngine;
using Native;

public class TornadoEffect : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Emission module is a struct, yet setting its rate writes straight to the particle
		// system.
		ParticleSystem.EmissionModule em = gameObject.GetComponent<ParticleSystem>().emission;
		if (SystemInformation.IsLowEndDevice) {
			em.rateOverTime = 40f;
		} else {
			em.rateOverTime = 120f;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
