/*
 * A DataItem that holds an array of GameObjects and a counter that nothing in this class changes.
 */
using UnityEngine;

public class GOArray : DataItem
{
	public GameObject[] x;
	public int counter;

	public GOArray()
	{
	}
}
