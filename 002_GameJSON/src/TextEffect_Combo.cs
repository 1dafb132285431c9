/*
 * Declares Display, Update and UnDisplay with empty bodies, so calling them changes nothing.
 */
using UnityEngine;

public class TextEffect_Combo
{
	public TextEffect_Combo()
	{
	}

	public void Display()
	{
	}

	public void Update(int num)
	{
	}

	public void UnDisplay()
	{
	}
}
