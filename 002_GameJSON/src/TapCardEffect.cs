using UnityEngine;

/// <summary>
/// The card-tap draw effect: the effect object whose animation reveals the card, and the name
/// of the object the player touched first (the draw starts when it is the trigger).
/// </summary>
public class TapCardEffect : MonoBehaviour
{
	public GameObject Effect_GO;

	public string firstTouchObject = string.Empty;
}
