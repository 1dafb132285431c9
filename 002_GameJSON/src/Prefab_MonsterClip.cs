/*
 * MonoBehaviour that adds no fields or behaviour of its own.
 */
using UnityEngine;

public class Prefab_MonsterClip : MonoBehaviour
{
}
