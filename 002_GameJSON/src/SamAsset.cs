/*
 * Registers itself as GamePlay's samAsset on Awake, exposing both HP bar transforms.
 */
using UnityEngine;

public class SamAsset : MonoBehaviour
{
	public Transform enemyHPBar;
	public Transform playerHPBar;

	private void Awake()
	{
		GamePlay.getInstance().samAsset = this;
	}
}
