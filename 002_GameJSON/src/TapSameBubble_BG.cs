/*
 * Create instantiates the Resources prefab "Prefab/TapSameBubble_BG" at a given position,
 * unrotated, and returns its component.
 */
using UnityEngine;

public class TapSameBubble_BG : MonoBehaviour
{
	public static TapSameBubble_BG Create(Vector3 v3)
	{
		GameObject G = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/TapSameBubble_BG"), v3, Quaternion.identity);
		TapSameBubble_BG bu = G.GetComponent<TapSameBubble_BG>();

		return bu;
	}
}
