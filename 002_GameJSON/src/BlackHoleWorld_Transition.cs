/*
 * Shows one shared black-hole transition overlay: a fading mask sprite plus a fog particle system.
 * StartTransition creates it only when the static `transition` is empty. It loads the prefab under
 * the given parent, plays a sound and fades it in. EndTransition starts the fade-out and clears
 * `transition` at once. FadeOut destroys the object when its tween completes.
 */
using UnityEngine;
using TOS;

public class BlackHoleWorld_Transition : MonoBehaviour {

	public tk2dSprite mask;
	public ParticleSystem fog;
	public Shader texture_Shader;
	public Shader textureAlpha_Shader;

	/// <summary>
	/// Holds the one live overlay; null means none is showing.
	/// </summary>
	public static BlackHoleWorld_Transition transition;

	/// <summary>
	/// Fade In
	/// </summary>
	public void FadeIn() {
		fog.Play();
		// Uses the alpha shader while fading so the mask's partial alpha shows.
		mask.GetComponent<Renderer>().material.shader = textureAlpha_Shader;
		mask.color = new Color(1, 1, 1, 0);
		// Cancels any running fade on this object so a fade-in and a fade-out never tween the mask
		// at the same time.
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0f,
			"to", 1f,
			"time", 0.5f,
			"onupdate", (System.Action<object>)((newVal) => {

				float val = (float)newVal;
				// Once the tween reaches full alpha, swaps back to the texture shader.
				if (val >= 1) {
					mask.GetComponent<Renderer>().material.shader = texture_Shader;
				}

				mask.color = new Color(1, 1, 1, val);

			})
		));
	}

	/// <summary>
	/// Fade out
	/// </summary>
	public void FadeOut() {
		fog.Stop();
		mask.GetComponent<Renderer>().material.shader = textureAlpha_Shader;
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 1f,
			"to", 0f,
			"time", 0.5f,
			"onupdate", (System.Action<object>)((newVal) => {

				float val = (float)newVal;
				// Any value below 1 keeps the alpha shader; only exactly 1 uses the texture
				// shader.
				if (val < 1) {
					mask.GetComponent<Renderer>().material.shader = textureAlpha_Shader;
				} else {
					mask.GetComponent<Renderer>().material.shader = texture_Shader;
				}

				mask.color = new Color(1, 1, 1, val);

			}),
			"oncomplete", (System.Action<object>)((newVal) => {
				Destroy(gameObject);
			})
		));
	}

	/// <summary>
	/// Start Transition
	/// </summary>
	public static void StartTransition(Transform tf) {
		// While an overlay exists, further calls do nothing.
		if (transition == null) {
			AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.MIST_FLYBY), true, false);
			transition = ResourcesManager.PrefabLoader.Load<BlackHoleWorld_Transition>(ResourcesManager.PrefabLoader.ID.BlackHoleWorld_Transition_Prefab, tf);
			transition.gameObject.transform.localScale = new Vector3(200, 200, 1);
			transition.gameObject.transform.localPosition = new Vector3(265, -420, -50);

			transition.FadeIn();
		}
	}

	/// <summary>
	/// End Transition
	/// </summary>
	public static void EndTransition() {
		if (transition != null) {
			transition.FadeOut();
			// Cleared before the fade-out finishes, so a new StartTransition can build a fresh
			// overlay while the old one is still fading and destroying itself.
			transition = null;
		}
	}
}
