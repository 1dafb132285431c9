/*
 * Flies a weapon from a point high above and beside the camera to the shared effect position over
 * 0.6 s. It plays a sound at launch and another at impact, and aims a speed line along the flight
 * path. EffectInit starts the position curve, then a coroutine that, after a short wait, aims the
 * weapon, places the speed line, shows the weapon and sets up the first child particle system. The
 * curve's end callback hides the speed line and plays the hit sound. The coroutine hides the
 * weapon 0.8 s after setup, which is after the 0.6 s flight has ended.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OdinShootEffect2 : GamePlayEffectBase
{
	public Transform weapon_T;

	public GameObject sppedLine1_GO;

	public Renderer sppedLine1_R;

	public Renderer sppedLine2_R;

	public AudioClip attack_AC;

	public AudioClip hit_AC;

	public Shader eleShader;

	public override void EffectInit()
	{
		Vector3 position = BriviriaParticleBank.instance.EffectPos_T.position;
		// The start point sits 10 units sideways per unit of the player's x away from 2, and 20
		// units above the camera. For example, player x 1 gives camera + (-10, 20, 0).
		Vector3 vector = LabyrinthCamera.myT.position + new Vector3((-2f + _playerMonsterInstance.myT.position.x) * 10f, 20f, 0f);
		if (Native.SystemInformation.IsLowEndDevice)
		{
			sppedLine1_GO.SetActive(false);
		}
		float flightTime = 0.6f;
		AniLib.Position_AniCurve(weapon_T, new Keyframe[2]
		{
			new Keyframe(0f, vector.x, 0f, 0f),
			new Keyframe(flightTime, position.x, 0f, 0f)
		}, new Keyframe[2]
		{
			new Keyframe(0f, vector.y),
			new Keyframe(flightTime, position.y)
		}, new Keyframe[2]
		{
			new Keyframe(0f, vector.z),
			new Keyframe(flightTime, position.z)
		}).CreateEnd(flightTime, AniEndAction.DestroyKeepAni, End);
		StartCoroutine(DelaySetUp());
	}

	/// <summary>
	/// Passed as the end callback of the flight curve built in EffectInit.
	/// </summary>
	private void End(Transform t)
	{
		sppedLine1_GO.SetActive(false);
		AudioController.sfx.Play(hit_AC, true, false);
	}

	private IEnumerator DelaySetUp()
	{
		// WaitForSeconds resumes no earlier than the next frame, so this setup runs after the
		// curve has been created.
		yield return new WaitForSeconds(0.001f);
		AudioController.sfx.Play(attack_AC, true, false);
		weapon_T.LookAt(BriviriaParticleBank.instance.EffectPos_T.position);
		// Putting the line at the weapon before LookAt turns it along the weapon-to-target
		// direction. It is then moved onto the target and keeps that rotation.
		sppedLine1_GO.transform.position = weapon_T.transform.position;
		sppedLine1_GO.transform.LookAt(BriviriaParticleBank.instance.EffectPos_T.position);
		sppedLine1_GO.transform.position = BriviriaParticleBank.instance.EffectPos_T.position;
		weapon_T.gameObject.SetActive(true);
		if (!Native.SystemInformation.IsLowEndDevice)
		{
			// Element ids outside 0 to 5 leave the material value unchanged.
			switch (_playerMonsterInstance.mData.mElement)
			{
			case 1:
				gameObject.GetComponentsInChildren<ParticleSystem>()[0].GetComponent<Renderer>().material.SetFloat("_Value", 0f);
				break;
			case 2:
				gameObject.GetComponentsInChildren<ParticleSystem>()[0].GetComponent<Renderer>().material.SetFloat("_Value", 0.4f);
				break;
			case 3:
				gameObject.GetComponentsInChildren<ParticleSystem>()[0].GetComponent<Renderer>().material.SetFloat("_Value", 0.7f);
				break;
			case 4:
				gameObject.GetComponentsInChildren<ParticleSystem>()[0].GetComponent<Renderer>().material.SetFloat("_Value", 0.5f);
				break;
			case 0:
			case 5:
				gameObject.GetComponentsInChildren<ParticleSystem>()[0].GetComponent<Renderer>().material.SetFloat("_Value", 0.3f);
				break;
			}
		}
		else
		{
			// Low-end devices swap the shader instead of setting a per-element value.
			gameObject.GetComponentsInChildren<ParticleSystem>()[0].GetComponent<Renderer>().material.shader = eleShader;
		}
		yield return new WaitForSeconds(0.001f);
		sppedLine2_R.material = sppedLine1_R.material;
		yield return new WaitForSeconds(0.8f);
		weapon_T.gameObject.SetActive(false);
	}
}
