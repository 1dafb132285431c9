/*
 * ContainerObject subclass that takes all its behaviour from its base unchanged.
 */
using UnityEngine;

public class Prefab_PowerUpClip : ContainerObject
{

}
