using UnityEngine;

/// <summary>
/// The world map header's advertising banner slot (the header keeps a reference; nothing else
/// drives it).
/// </summary>
public class WorldmapAdBannerController : MonoBehaviour
{
	public Renderer banner_Renderer;

	public void Show(Texture2D image)
	{
		gameObject.SetActive(image != null);
		if (image != null && banner_Renderer != null)
		{
			banner_Renderer.material.mainTexture = image;
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
