using UnityEngine;

/// <summary>
/// The dice-monster attack effect: the dice fly to all enemies in DICE_ALL_ATTACK_FLY_TIME seconds
/// (the attack manager waits that long before the hits).
/// </summary>
public class GamePlayEffectDiceMonster : MonoBehaviour
{
	public const float DICE_ALL_ATTACK_FLY_TIME = 0.6f;
}
