using UnityEngine;

/// <summary>
/// The round banner shown when a boss's HP bar is broken: it shows the round number and goes away after a
/// while.
/// </summary>
public class KOFKillBossHPBarEffect : MonoBehaviour
{
	public float lifeTime = 2f;

	public int roundNumber;

	public void PlayEffect(int roundNumber)
	{
		this.roundNumber = roundNumber;
		JText text = GetComponentInChildren<JText>();
		if (text != null)
		{
			text.text = roundNumber.ToString();
		}
		Destroy(gameObject, lifeTime);
	}
}
