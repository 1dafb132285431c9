using UnityEngine;

/// <summary>
/// Put on a player status icon: the status the icon shows.
/// </summary>
public class StatusMono : MonoBehaviour
{
	public PlayerStatus status;
}
