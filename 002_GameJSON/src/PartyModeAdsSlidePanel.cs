using ResourcesManager;
using UnityEngine;

/// <summary>
/// The party mode's banner: the image the party mode's sign-in names (PartyModeManager.imgUrl),
/// downloaded once (DownloadImage) and shown on the floor list when there is one.
/// </summary>
public class PartyModeAdsSlidePanel : MonoBehaviour
{
	public Renderer banner_Renderer;

	private static Texture2D _image;
	private static string _imageUrl = string.Empty;

	/// <summary>
	/// Fetches the party mode's banner image (again only when its URL changed).
	/// </summary>
	public static void DownloadImage()
	{
		string url = PartyModeManager.GetInstance().imgUrl;
		if (string.IsNullOrEmpty(url) || (url == _imageUrl && _image != null))
		{
			return;
		}
		_imageUrl = url;
		DownloadManager.GetInstance().DownloadIMPic(url, "PartyModeAds", true, delegate (Texture2D texture)
		{
			if (url == _imageUrl)
			{
				_image = texture;
			}
		});
	}

	public static PartyModeAdsSlidePanel Create(Transform parent)
	{
		PartyModeAdsSlidePanel panel = ResourcesManager.PrefabLoader.Load<PartyModeAdsSlidePanel>(ResourcesManager.PrefabLoader.ID.PartyModeAdsSlidePanel_Prefab, parent);
		panel.Refresh();
		return panel;
	}

	/// <summary>
	/// Shows the banner when the image is there, else hides the panel.
	/// </summary>
	public void Refresh()
	{
		bool show = _image != null;
		gameObject.SetActive(show);
		if (show && banner_Renderer != null)
		{
			banner_Renderer.material.mainTexture = _image;
		}
	}

	void Update()
	{
		if (!gameObject.activeSelf)
		{
			return;
		}
		if (banner_Renderer != null && _image != null && banner_Renderer.material.mainTexture != _image)
		{
			banner_Renderer.material.mainTexture = _image;
		}
	}
}
