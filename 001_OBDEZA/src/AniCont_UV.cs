using UnityEngine;

/// <summary>
/// Swaps a mesh's uv between the sets in uvArray, holding each for its timeInBetween, until End.
/// </summary>
public class AniCont_UV : AniOne
{
	public Mesh mesh;
	public V2Array[] uvArray;
	public float[] timeInBetween;
	int currentIndex = -1;

	public AniCont_UV()
	{
	}

	public void UpdateUV()
	{
		if (currentIndex < 0)
		{
			currentIndex = 0;
			mesh.uv = uvArray[0].x;
		}
		timePassed += Time.deltaTime;
		if (timePassed >= timeInBetween[currentIndex])
		{
			timePassed -= timeInBetween[currentIndex];
			currentIndex = (currentIndex + 1) % uvArray.Length;
			mesh.uv = uvArray[currentIndex].x;
		}
	}
}
