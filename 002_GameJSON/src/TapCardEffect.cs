using UnityEngine;

/// <summary>
/// The card-tap draw effect: the effect object whose animation reveals the card, and the name
/// of the object the player touched first (the draw starts when it is the trigger).
/// </summary>
public class TapCardEffect : MonoBehaviour
{
	public GameObject Effect_GO;

	public string firstTouchObject = string.Empty;

	/// <summary>
	/// Records the first object touched since the last reset.
	/// </summary>
	public void Touch(GameObject touched)
	{
		if (string.IsNullOrEmpty(firstTouchObject) && touched != null)
		{
			firstTouchObject = touched.name;
		}
	}
}
