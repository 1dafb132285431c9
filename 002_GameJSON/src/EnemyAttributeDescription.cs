using UnityEngine;

/// <summary>
/// The box that tells what an enemy's attribute does, shown while the player holds the enemy.
/// </summary>
public static class EnemyAttributeDescription
{
	/// <summary>
	/// The enemy whose attribute is shown (null: none).
	/// </summary>
	public static EnemyInstance shownEnemy;

	private static GameObject _box;

	public static void Display(EnemyInstance enemyInstance)
	{
		UnDisplay();
		if (enemyInstance == null || enemyInstance.mData == null || enemyInstance.mData.enemyAttribute == null)
		{
			return;
		}
		shownEnemy = enemyInstance;
		_box = new GameObject("EnemyAttributeDescription");
		_box.transform.position = enemyInstance.effectPos + new Vector3(0f, 0.5f, -5f);
	}

	public static void UnDisplay()
	{
		shownEnemy = null;
		if (_box != null)
		{
			Object.Destroy(_box);
			_box = null;
		}
	}
}
