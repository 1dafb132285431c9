/*
 * Scales an effect and its child particle systems by one factor, starts a spin tween, and plays
 * the particles on request. Init must run before Play, since Init fills the emitter array.
 */
using UnityEngine;

public class MS_EnergyCycleEmit : MonoBehaviour {
	
	private ParticleSystem[] emitter;

	private float _factor = 0.5f;
	private float _rotateDuration = 3f;

	
	public void Init(float factor){
		transform.localPosition = Vector3.zero; 
		_factor = factor;
		transform.localScale = new Vector3(_factor, _factor, _factor);

		emitter = GetComponentsInChildren<ParticleSystem>();
		for(int i = 0 ; i < emitter.Length ; i++){
			// Particle size follows the scale factor, so a factor of 0.5 gives size 0.5.
			emitter[i].startSize = 1f * _factor;
		}

		// iTween's RotateBy counts full turns, so this spins the object four times around z over
		// three seconds.
		iTween.RotateBy( this.gameObject, iTween.Hash("z", 4.0f, "time", _rotateDuration) );
	}

	public void Play(){
		for(int i = 0 ; i < emitter.Length ; i++){
			emitter[i].Play();
		}
	}
}
