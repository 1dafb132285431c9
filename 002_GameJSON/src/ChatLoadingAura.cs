/*
 * Copies a shared preset rotation every frame, so every aura shows the same angle.
 */
using UnityEngine;

public class ChatLoadingAura : iMonoBehaviour
{
	void Update()
	{
		transform.localEulerAngles = PresetAnimation.chatAura_V3;
	}
}
