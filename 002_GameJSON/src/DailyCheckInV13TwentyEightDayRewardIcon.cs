/*
 * Toggles a Tick object, and SetUp creates a card icon under parent at 1.15 scale and a fixed
 * local offset.
 */
using UnityEngine;

public class DailyCheckInV13TwentyEightDayRewardIcon : MonoBehaviour {

	public GameObject Tick;

	public void SetIcon(bool tick) {
		Tick.SetActive(tick);
	}

	public Transform parent;
	public CardIcon cardIcon;
	public void SetUp(Card card)
	{

		cardIcon = CardIcon.Create(card, parent);
		cardIcon.transform.localScale = Vector3.one * 1.15f;
		cardIcon.transform.localPosition = new Vector3(-45,45,10);
		
	}
}
