using UnityEngine;

/// <summary>
/// A wall of picture frames (the renderers below it): SetPictures gives each frame a random
/// picture from the list.
/// </summary>
public class DisneyPictureRandom : MonoBehaviour
{
	public Texture2D[] pictures;

	public void SetPictures()
	{
		if (pictures == null || pictures.Length == 0) return;
		Renderer[] frames = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < frames.Length; i++)
		{
			frames[i].material.mainTexture = pictures[Random.Range(0, pictures.Length)];
		}
	}
}
