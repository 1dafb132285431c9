/*
 * Adds hidden counter fields to the shared effect base and has no behaviour of its own.
 */
using UnityEngine;

public class AnimateEffectCurved : AnimateEffect {


	[HideInInspector]
	public int counter, maxCounter;

}
