/*
 * Holds the main particle system and the full particle set for an exhibit icon.
 */
using UnityEngine;

public class ExhibitItemPS_Prefab : MonoBehaviour {
    public ParticleSystem icon_mainps;

    public ParticleSystem[] icon_allps;
}
