using UnityEngine;

/// <summary>
/// The mini-game shown while loading; its cells (Square) take a slime or a pirate-ship kind.
/// </summary>
public class LoadingMinigameMainController : MonoBehaviour
{
	public enum SlimeType
	{
		None = 0,
	}

	public enum PirateShipType
	{
		None = 0,
	}
}
