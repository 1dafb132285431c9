using System.Collections;
using UnityEngine;

/// <summary>
/// A card an enemy dropped, lying on the battle field until it is picked up (like TreasureController for
/// coins): it knows which card it is and, when picked up, leaves the field's item list; the last item
/// picked up lets the battle go on.
/// </summary>
public class CardController : MonoBehaviour
{
	public Monster.RareType rare;

	public int cardId;

	public bool isIdle;

	/// <summary>
	/// Lies idle showing the card the enemy dropped.
	/// </summary>
	public void ChangeToIdle(EnemyInstance enemyInstance)
	{
		Loot loot = enemyInstance.mData.mData.lootItem;
		if (loot != null && loot.card != null)
		{
			ChangeToIdle(loot.card.rare, loot.card.cardId);
		}
		else
		{
			isIdle = true;
		}
	}

	public void ChangeToIdle(Monster.RareType rare, int cardId)
	{
		this.rare = rare;
		this.cardId = cardId;
		isIdle = true;
	}

	public void PickUpItem()
	{
		isIdle = false;
		StartCoroutine(WaitPickUpItemAnimation());
	}

	private IEnumerator WaitPickUpItemAnimation()
	{
		yield return new WaitForSeconds(0.5f);
		EndPickUpItem();
	}

	public void EndPickUpItem()
	{
		if (Labyrinth.itemArray.Count > 0)
		{
			if (Labyrinth.itemArray.Count == 1)
			{
				// As EndBattleZone: 0 is the battle going on, 2 a game over waiting for a retry.
				if (RestoreGameplay.gameState == 0)
				{
					RestoreGameplay.useNewEnemy = true;
					Labyrinth.instance.NextBattleZone(false);
				}
				else if (RestoreGameplay.gameState == 2)
				{
					Labyrinth.moveToNextWaveAfterRetry = true;
				}
				Labyrinth.itemArray.Clear();
			}
			else
			{
				Labyrinth.itemArray.Remove(gameObject);
			}
		}
		Destroy(gameObject);
	}
}
