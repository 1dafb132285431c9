/*
 * On Awake, spawns two copies of effectPrefab and stores their transforms in effectT and effect2T.
 */
using UnityEngine;

public class IgnoreElementLargeAttackEffect : MonoBehaviour
{
    public GameObject effectPrefab;
    public Transform effectT, effect2T;

    void Awake()
    {
        effectT = ((GameObject)Instantiate(effectPrefab)).transform;
        effect2T = ((GameObject)Instantiate(effectPrefab)).transform;
    }

    void Update()
    {
    }
}
