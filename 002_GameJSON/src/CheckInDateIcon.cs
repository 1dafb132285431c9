/*
 * Picks a check-in day sprite: the two-digit index plus "r" up to currChecked, otherwise "b";
 * index 3 of 5 gives "03r".
 */
using UnityEngine;
using GameJSON;

public class CheckInDateIcon : MonoBehaviour
{
	public tk2dSprite sprite;
	
	public void SetIcon(int iconIndex, int currChecked)
	{
		if (iconIndex <= currChecked)
		{
			sprite.SetSprite(string.Format("{0:00}", iconIndex) + "r");
		}
		else
		{
			sprite.SetSprite(string.Format("{0:00}", iconIndex) + "b");
		}
	}
}
