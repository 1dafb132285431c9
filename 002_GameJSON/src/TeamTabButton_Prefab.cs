/*
 * Unity component that only stores one public integer, index, on its object.
 */
using UnityEngine;

public class TeamTabButton_Prefab : MonoBehaviour
{
  public int index;
}
