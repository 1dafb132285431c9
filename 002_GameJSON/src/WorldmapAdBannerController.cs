using UnityEngine;

/// <summary>
/// The world map header's advertising banner slot (the header keeps a reference; nothing else
/// drives it).
/// </summary>
public class WorldmapAdBannerController : MonoBehaviour
{
	public Renderer banner_Renderer;
}
