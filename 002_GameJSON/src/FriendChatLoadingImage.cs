/*
 * Mirrors the shared aura rotation's z angle each frame, so this image turns opposite to auras
 * that copy the preset directly.
 */
using UnityEngine;

public class FriendChatLoadingImage : MonoBehaviour
{
	void Update()
	{
		transform.localEulerAngles = new Vector3( PresetAnimation.selectedAura_V3.x, PresetAnimation.selectedAura_V3.y, -PresetAnimation.selectedAura_V3.z );
	}
}
