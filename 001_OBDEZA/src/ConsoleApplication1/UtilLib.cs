/*
 * Two generic helpers: Swap exchanges two variables through a temporary, and Parse casts each
 * float to int, truncating toward zero (2.9 gives 2, -2.9 gives -2).
 */
using UnityEngine;

namespace ConsoleApplication1
{
	public class UtilLib
	{
		public static void Swap<E>(ref E itemA, ref E itemB)
		{
			E tempE = itemA;
			itemA = itemB;
			itemB = tempE;
		}
		
		public static int [] Parse(float [] inputFloatArray)
		{
			int [] output = new int[inputFloatArray.Length];
			for (int i =0 ; i < inputFloatArray.Length; i++)
			{
				output[i] = (int)inputFloatArray[i];
			}
			return output;
		}
	}
}
