/*
 * Recolours a particle system by element number while keeping the alpha of its current start
 * colour.
 */
using UnityEngine;

public class GemElementTransformEffect : MonoBehaviour
{
	public ParticleSystem ParticleSystem;
	/// <summary>
	/// This property can only be written. Values 1 to 6 give cyan, red, green, yellow, purple (0.5,
	/// 0, 0.5) and magenta; any other value leaves the colour unchanged.
	/// </summary>
	public int TransformElement {
		set {
			switch (value) {
				case 1:
					ParticleSystem.startColor = new Color(Color.cyan.r, Color.cyan.g, Color.cyan.b, ParticleSystem.startColor.a);
					break;
				case 2:
					ParticleSystem.startColor = new Color(Color.red.r, Color.red.g, Color.red.b, ParticleSystem.startColor.a);
					break;
				case 3:
					ParticleSystem.startColor = new Color(Color.green.r, Color.green.g, Color.green.b, ParticleSystem.startColor.a);
					break;
				case 4:
					ParticleSystem.startColor = new Color(Color.yellow.r, Color.yellow.g, Color.yellow.b, ParticleSystem.startColor.a);
					break;
				case 5:
					ParticleSystem.startColor = new Color(0.5f, 0, 0.5f, ParticleSystem.startColor.a);
					break;
				case 6:
					ParticleSystem.startColor = new Color(Color.magenta.r, Color.magenta.g, Color.magenta.b, ParticleSystem.startColor.a);
					break;
			}
		}
	}
}
