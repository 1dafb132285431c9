/*
 * Extends the banner to one image per ShopBannerType, each with its own schedule, and opens the
 * schedule's message in a dialog when tapped. DownloadImage starts a download for every type whose
 * schedule is active and has a URL. It stores each URL's MD5 in hashedUrls and the returned
 * texture in imageTexture under that hash. Create builds a banner only while its type's schedule
 * is in its window, and Setup finds the texture through hashedUrls to size the panel and its tap
 * collider.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ResourcesManager;

public class ShopBanner : MonoBehaviour {

	public enum ShopBannerType
	{
		DIAMOND_SHOP,
		PACKAGE_SHOP
	};

	/// <summary>
	/// typeCount sizes the per-type static arrays, which are indexed by casting a ShopBannerType to
	/// int.
	/// </summary>
	public static readonly int typeCount = Enum.GetNames(typeof(ShopBannerType)).Length;

	public static bool downLoadStarted = false;
	public static string[] hashedUrls = new string[typeCount];
	public static GameJSON.ScheduledDisplay[] scheduledDisplays = new GameJSON.ScheduledDisplay[typeCount];

	public static bool downloadComplete = false;
	public static Dictionary<string,Texture2D> imageTexture = new Dictionary<string,Texture2D>();

	public Transform container_T;
	public Transform scrollRoot_T;
	private ScrollMessage scrollMessage;
	public SimpleMovementObject arrow_L;
	public SimpleMovementObject arrow_R;
	private iScroll_Horizon scroll;
	private float contentWidth;
	public Button detectArea;
	private int scroll_page = 1;
	private float QUICK_MOVE_LIMIT = 30;
	private float MOVE_LIMIT = 250;
	private bool autoMoving = false;
	int index = 0;

	public float mipMapBias;
	public float maxPanelWidth = 640;
	public float maxPanelHeight = 160;
	public float fineScale = 1;
	public ShopBannerType myType;
	public UnityEngine.Renderer imagePanel;

	public static void DownloadImage()
	{
		if(scheduledDisplays.Length == 0 || downLoadStarted)
			return;
			
		
		float timeout = 100;
		int priority = 5;
		bool bypass_cache = true;

		// Each round starts with an empty dictionary, so every active type is fetched again.
		imageTexture = new Dictionary<string, Texture2D>();
		
		for (int i = 0;i < typeCount;++i)
		{
			if(scheduledDisplays[i] == null || !CheckWithinDisplayTime(scheduledDisplays[i]) || String.IsNullOrEmpty(scheduledDisplays[i].url) )
			{
				continue;
			}
			
			string url = scheduledDisplays[i].url;
			// typeIndex copies i so each callback names its own type instead of the loop
			// variable's value when the callback runs.
			int typeIndex = i;
			
			// Becomes true only when at least one type is active, and the first callback to return
			// clears it.
			downLoadStarted = true; 

			string fileName = Crypto.MD5(url);
			hashedUrls[i] = fileName;
			GameObject bannerDowloader = new GameObject("[ShopBanners - " + Enum.GetName(typeof(ShopBannerType), i) + "]");

			SingleImageDownloader dl = bannerDowloader.AddComponent<SingleImageDownloader>();
			if(!imageTexture.ContainsKey(hashedUrls[i]))
			{	
				dl.Download(i, url, fileName, "ShopBanners", bypass_cache, priority, timeout, delegate(Texture2D returnTexture, int returnIndex)
					{
						downLoadStarted = false;
						if (returnTexture != null)
						{
							returnTexture.name = "ShopBanner_" + Enum.GetName(typeof(ShopBannerType), typeIndex) + "_" + returnIndex;
							// The key check keeps Add from throwing when two types share a URL,
							// and so a hash, and both downloads return.
							if(!imageTexture.ContainsKey(fileName))
							{
								imageTexture.Add(fileName, returnTexture);
							}	
							downloadComplete = true;
						}
					});
			}
		}
	}

	public static bool CheckWithinDisplayTime(GameJSON.ScheduledDisplay scheduledDisplay)
	{
		if (scheduledDisplay == null)
			return false;
		
		if ((Common.UtcNow >= Common.getDateTime(scheduledDisplay.startTime)) && (Common.UtcNow < Common.getDateTime(scheduledDisplay.endTime)))
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public static ShopBanner Create(Transform parent, ShopBannerType shopBannerType)
    {
		if (!CheckWithinDisplayTime(scheduledDisplays[(int)shopBannerType]))
		{
			return null;
		}

        ShopBanner tmpShopBanner = PrefabLoader.Load<ShopBanner>(PrefabLoader.ID.ShopBanner_Prefab);
        tmpShopBanner.transform.parent = parent;
        tmpShopBanner.transform.localPosition = Vector3.zero;
		tmpShopBanner.myType = shopBannerType;
        tmpShopBanner.Setup(shopBannerType);
        return tmpShopBanner;
	}

	/// <summary>
	/// True when there is no dictionary, no hash for the type, or no non-null texture under that
	/// hash.
	/// </summary>
	public static bool IsImageNull(ShopBannerType shopBannerType)
	{
		return (imageTexture == null || hashedUrls[(int)shopBannerType] == null || (hashedUrls[(int)shopBannerType] != null && (!imageTexture.ContainsKey(hashedUrls[(int)shopBannerType]) || imageTexture[hashedUrls[(int)shopBannerType]] == null)) );
	}

	public void Setup(ShopBannerType shopBannerType)
    {
        container_T.localPosition = new Vector3(0, 0, -50);

		// hashedUrls stays null for a type that was never downloaded.
		if (downloadComplete && imageTexture != null && hashedUrls[(int)shopBannerType] != null && imageTexture.ContainsKey(hashedUrls[(int)shopBannerType]) && imageTexture[hashedUrls[(int)shopBannerType]] != null)
		{
			float pixelPerPoint = 100f;
			// Example: a 320x400 texture gives 3.2x4. The width fits under 6.4, and the height is
			// capped to 1.6 with ratio 0.4, so the width becomes 1.28.
			float scaleX = imageTexture[hashedUrls[(int)shopBannerType]].width / pixelPerPoint;
			float scaleY = imageTexture[hashedUrls[(int)shopBannerType]].height / pixelPerPoint;

			float maximumX = maxPanelWidth / pixelPerPoint;

			if (scaleX > maximumX)
            {
				float ratioScale = maximumX / scaleX;

				scaleX = maximumX;
				scaleY *= ratioScale;
            }

			float maximumY = maxPanelHeight / pixelPerPoint;

            if (scaleY > maximumY)
			{
                float ratioScale = maximumY / scaleY;

                scaleY = maximumY;
                scaleX *= ratioScale;
            }

			imageTexture[hashedUrls[(int)shopBannerType]].mipMapBias = mipMapBias;
			imagePanel.material.mainTexture = imageTexture[hashedUrls[(int)shopBannerType]];
            imagePanel.transform.localScale = new Vector3(scaleX * fineScale, scaleY * fineScale, 1);
			// The tap collider gets the fitted size back in pixel units (scale times
			// pixelPerPoint), without fineScale.
			detectArea.GetComponent<BoxCollider>().size = new Vector3(scaleX * pixelPerPoint, scaleY * pixelPerPoint, 0);

			arrow_L.Flash();
			arrow_R.Flash();
		}
		else
		{
			scroll_page--;
		}


        // The tap handler is attached whether or not an image was found.
        detectArea.onTap += _OnFingerTap;

        SetArrowVisible();
    }

	private void _OnFingerTap()
	{
		// Reads myType's schedule when the tap happens. A dialog opens only when that schedule has
		// a non-empty message, and its OK button has no callback.
		if (!string.IsNullOrEmpty(scheduledDisplays[(int)myType].message))
		{
			DialogBuilder builder = new DialogBuilder();

            builder.SetScrollText(scheduledDisplays[(int)myType].message, true, 1f, 1f, DialogBuilder.ScrollTextAlign.Left);
            builder.AddButton(
                Locale.t("LABEL_OK"),
                null);
			builder.Show();
		}
	}

    /// <summary>
    /// Slides the container down 273 units after a 0.1 s delay, hiding scrollMessage, if set, until
    /// the move ends.
    /// </summary>
    public void EnterAnim()
    {
		if (scrollMessage != null)
		{
			scrollMessage.SetActive(false);
		}
		float posY = container_T.transform.localPosition.y;
        PlayAnimation(container_T.gameObject, posY, posY - 273, 0.3f, 0.1f,
            delegate ()
            {
				if (scrollMessage != null)
				{
					scrollMessage.SetActive(true);
				}
            });
    }

    public void ExitAnim()
    {
		if (index == 0 && scrollMessage != null)
		{
			scrollMessage.SetActive(false);
		}
		float posY = container_T.transform.localPosition.y;
		PlayAnimation(container_T.gameObject, posY, posY + 273, 0.3f, 0.1f, null);
    }

    /// <summary>
    /// Snaps the target to fromY before tweening local y, so repeated calls always start from the
    /// given point.
    /// </summary>
    private void PlayAnimation(GameObject target, float fromY, float toY, float time, float delay, Action onComplete = null)
    {
        Vector3 oldPos = target.transform.localPosition;
        target.transform.localPosition = new Vector3(oldPos.x, fromY, oldPos.z);
        iTween.MoveTo(target, iTween.Hash(
           "y", toY,
           "islocal", true,
           "time", time,
           "delay", delay,
           "easetype", iTween.EaseType.easeInCirc,
           "oncomplete", new Action<object>(delegate (object newVal)
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            })));
    }

    /// <summary>
    /// Arrows hide when paging is off; otherwise they depend on whether the index is 0 or 1.
    /// </summary>
    private void SetArrowVisible()
    {
        if (scroll_page <= 1)
        {
            arrow_L.Hide();
            arrow_R.Hide();
            return;
        }

        switch (index)
        {
            case 0:
				arrow_L.Hide();
				arrow_R.Show();
                break;
            case 1:
				arrow_L.Show();
				arrow_R.Hide();
				break;
        }
    }
}
