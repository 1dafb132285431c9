using UnityEngine;

/// <summary>
/// Put on an enemy's button and picture so a touch or an effect finds the enemy it belongs to.
/// </summary>
public class EnemyInstanceReference : MonoBehaviour
{
	public EnemyInstance enemyInstance;
}
