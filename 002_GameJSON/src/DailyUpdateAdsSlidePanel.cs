/*
 * Shows a horizontally swiping panel of downloaded daily-update images, each with a button that
 * opens its link. The static DownloadImage starts one downloader per URL in runtime data. Static
 * flags carry the result to panels built later by Create. Setup reads each image from the cache
 * path, fits it inside maxPanelWidth by maxPanelHeight, and places pages PANEL_WIDTH apart. When
 * there are two or more pages, it wires finger events to an iScroll_Horizon. _OnFingerUp changes
 * index by at most one page, and Update passes that page's offset to the scroll each frame.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class DailyUpdateAdsSlidePanel : MonoBehaviour
{
    /// <summary>
    /// Stops DownloadImage from starting a second batch. Each successful download callback clears
    /// it again.
    /// </summary>
    public static bool downLoadStarted = false;
    public static List<string> urls = new List<string>();
    private const int PANEL_WIDTH = 640;
    public static bool downloadComplete = false;

    /// <summary>
    /// DownloadImage sizes this to the URL count. Panels take their textures from disk in Setup,
    /// and the animations only test this array for null.
    /// </summary>
    public static Texture2D[] imageTexture = null;

    public Transform container_T;
    public Transform scrollRoot_T;

    private ScrollMessage scrollMessage;

    public SimpleMovementObject arrow_L;
    public SimpleMovementObject arrow_R;

    private iScroll_Horizon scroll;
    private float contentWidth;
    public Button detectArea;

    private bool autoMoving = false;
    /// <summary>
    /// Page count. Setup replaces the initial 2 with the URL count, minus one when downloads are
    /// not complete.
    /// </summary>
    private int scroll_page = 2;

    private int index = 0;
    /// <summary>
    /// Thresholds used in _OnFingerUp: a finger-move delta beyond 30, or a total drag beyond 250,
    /// turns the page.
    /// </summary>
    private float QUICK_MOVE_LIMIT = 30f;
    private float MOVE_LIMIT = 250f;

    public float mipMapBias;
    public float maxPanelWidth = 580f;
    public float maxPanelHeight = 300f;
    public float fineScale = 1f;

    public Renderer[] imagePanel;
    public DialogButton[] btn_adImg;


    /// <summary>
    /// Returns at once if a batch is running or the first URL is empty. Otherwise it starts one
    /// SingleImageDownloader, on its own GameObject, per URL. Each one caches under
    /// "DailyUpdateAds" with a name that Crypto.MD5 derives from the URL, and Setup rebuilds that
    /// name the same way to read the file.
    /// </summary>
    public static void DownloadImage()
    {
        string urlStr = string.Empty;
        if (Game.runtimeData.dailyUpdateSlideImg.Count > 0)
        {
            urlStr = Game.runtimeData.dailyUpdateSlideImg[0];
        }
        else
        {
            urlStr = string.Empty;
        }
        
        if (downLoadStarted || string.IsNullOrEmpty(urlStr)) { return; }
        
        downLoadStarted = true;
        urls.Clear();
        urls.Add(urlStr);
        float width = 100;
        int retryTime = 5;
        bool cache = true;

        imageTexture = new Texture2D[Game.runtimeData.dailyUpdateSlideImg.Count];
        for (int adCount = 0; adCount < Game.runtimeData.dailyUpdateSlideImg.Count; adCount++)
        {
            string path = Crypto.MD5(Game.runtimeData.dailyUpdateSlideImg[adCount]);
            
            var go = new GameObject("[DailyUpdateAds]_" + adCount);

            var singleImageDownloader = go.AddComponent<SingleImageDownloader>();
            Debug.LogWarning("Start download daily update ads image");
            // Copied per iteration because a for-loop variable is shared by every closure created
            // in the loop.
            int tmpAdsCount = adCount;
			if(Game.runtimeData.dailyUpdateSlideImg[tmpAdsCount] != null)
			{
	            string url = Game.runtimeData.dailyUpdateSlideImg[tmpAdsCount];

	            if(!string.IsNullOrEmpty(url))
	            {
		            singleImageDownloader.Download(tmpAdsCount, url, path, "DailyUpdateAds", cache, retryTime, width, delegate(Texture2D returnTexture, int returnIndex) 
		            {
		                // On success, the slot's previous texture is destroyed before being
		                // replaced and downloadComplete is set. In every case the returned texture
		                // is then destroyed, and Setup later reads the image from the cached file.
		                if( returnTexture != null)
		                {
		                	int tmpIndex = tmpAdsCount;

		                    downLoadStarted = false;
		                    //flush old texture first
		                    if (imageTexture[tmpIndex] != null)
		                    {
		                       UnityEngine.Object.Destroy(imageTexture[tmpIndex]);
		                    }
		                    returnTexture.name = "DailyUpdateAds_" + returnIndex;
		                    imageTexture[tmpIndex] = new Texture2D(1,1);
		                    
		                    downloadComplete = true;
		                    
		                }
		                UnityEngine.Object.Destroy(returnTexture);
		                returnTexture = null;
	            
		            }, null);	            
	            }            	
			}
        }
    }

	/// <summary>
	/// True for null input, or when the start time is now or later, or the end time is now or
	/// earlier. Only times strictly between start and end count as in time.
	/// </summary>
	public static bool _IsOutOfTime(GameJSON.ScheduledDisplay scheduledDisplay)
	{
		if(scheduledDisplay == null)
		{
			return true;
		}

		//Check Start / End Time
		bool isOutOfTime = false;
		if( DateTime.Compare(Common.getDateTime(scheduledDisplay.startTime), Common.UtcNow) >= 0)
		{
			isOutOfTime = true;
		}
		else if( DateTime.Compare(Common.getDateTime(scheduledDisplay.endTime), Common.UtcNow) <=0 )
		{
			isOutOfTime = true;  
		}
		
		return isOutOfTime;
	}

    /// <summary>
    /// Setup runs immediately and checks downloadComplete at that moment, so images appear only if
    /// downloads finished before this call.
    /// </summary>
    public static DailyUpdateAdsSlidePanel Create(Transform parent)
    {

        DailyUpdateAdsSlidePanel p = ResourcesManager.PrefabLoader.Load<DailyUpdateAdsSlidePanel>(ResourcesManager.PrefabLoader.ID.DailyUpdateAdsSlidePanel_Prefab);
        p.transform.parent = parent;
        p.transform.localPosition = Vector3.zero;
        p.Setup();
        return p;
    }

    public void CleanImageTexture()
    {
        if (imagePanel != null)
        {
            foreach(Renderer r in imagePanel)
            {
                Destroy(r.material.mainTexture);
            }   
        }
    }
    
    public void Setup()
    {
        scroll_page = Game.runtimeData.dailyUpdateSlideImg.Count;
        // Without completed downloads, no panel gets an image and the page count drops by one. Two
        // URLs leave one page, so no scrolling is wired.
        if (downloadComplete)
        {
            for (int adCount = 0; adCount < scroll_page; adCount++)
            {
                string path = Crypto.MD5(Game.runtimeData.dailyUpdateSlideImg[adCount]);
                
                string fullPath = Application.persistentDataPath + "/" + "DailyUpdateAds" + "/" + path + ".png";
                
                Texture2D t = SingleImageDownloader.GetImageByPath(fullPath);
                // Sizes are in units of 100 pixels, capped first to maxPanelWidth and then to
                // maxPanelHeight, keeping the aspect ratio. For example, a 1160x300 image with
                // limits 580 and 300 gives 11.6 > 5.8 and ratio 0.5, so 5.8 x 1.5, which passes
                // the height cap.
                float _width = 100;
                float _picWidth = t.width / _width;
                float _picHeight = t.height / _width;
                float _width_change = maxPanelWidth / _width;
                if (_picWidth > _width_change)
                {
                    float _Ratio = _width_change / _picWidth;
                    _picHeight *= _Ratio;
                    _picWidth = _width_change;

                }
                float _height_change = maxPanelHeight / _width;

                if (_picHeight > _height_change)
                {
                    float _Ratio = _height_change / _picHeight;
                    _picWidth *= _Ratio;
                    _picHeight = _height_change;


                }

                t.mipMapBias = mipMapBias;
                imagePanel[adCount].material.mainTexture = t;
                imagePanel[adCount].transform.localScale = new Vector3(_picWidth * fineScale , _picHeight * fineScale, 1);
                // Each panel moves right by adCount * 640 from its prefab position, one page per
                // PANEL_WIDTH, and is brought forward to z -50.
                imagePanel[adCount].transform.localPosition = new Vector3(imagePanel[adCount].transform.localPosition.x + adCount * PANEL_WIDTH,
                                                                          imagePanel[adCount].transform.localPosition.y, -50);

                btn_adImg[adCount].transform.localScale = new Vector3(0.15f, 0.4f, 1);
                btn_adImg[adCount].title_TC.Text = Locale.t("LABEL_1365");
                btn_adImg[adCount].title_TC.transform.localScale = new Vector3(1f, 1f, 1);
                btn_adImg[adCount].transform.localPosition = new Vector3(0f, -35f, btn_adImg[adCount].transform.localPosition.z);
                int currentPosition = adCount;

                // Captured per page. A tap opens the matching dailyUpdateSlideImgUrl entry through
                // Common.GetAppLink, and does nothing for a null or empty link.
                btn_adImg[currentPosition].onTap = new Action(delegate ()
                {
                    if(Game.runtimeData.dailyUpdateSlideImgUrl[currentPosition] != null && !string.IsNullOrEmpty(Game.runtimeData.dailyUpdateSlideImgUrl[currentPosition]))
                    {
                        Application.OpenURL(Common.GetAppLink(Game.runtimeData.dailyUpdateSlideImgUrl[currentPosition]));
                    }
                });

                arrow_L.Flash();
                arrow_R.Flash();
            }

        }
        else
        {
            scroll_page--;
        }

        // Content width is 640 per page, so three pages give 1920.
        if (scroll_page > 1)
        {
            contentWidth = PANEL_WIDTH * scroll_page;
            scroll = new iScroll_Horizon(scrollRoot_T.gameObject, contentWidth, detectArea.GetComponent<Collider>().bounds.size.x, null);
            scroll.OMIT_MOVE_X_LIMIT = 30;
            detectArea.onFingerDown += _OnFingerDown;
            iTouch.onGlobalFingerMove += _OnFingerMove;
            iTouch.onGlobalFingerUp += _OnFingerUp;
        }

        SetArrowVisible();
    }

    private void Update()
    {
        if (scroll != null && !autoMoving)
        {
            // In this rune tutorial step, once the scroll rests on page 1, the finger handlers are
            // removed, scrolling is disabled, and the root is pinned at -640.
            if (Game.runeTutorialMode && index == 1 && RuneTutorialController.currentStep == RuneTutorialController.Step.PHASE1_SET_LEADER && !scroll.moving)
            {
                //going to click decorate button, stop scrolling
                detectArea.onFingerDown -= _OnFingerDown;
                iTouch.onGlobalFingerMove -= _OnFingerMove;
                iTouch.onGlobalFingerUp -= _OnFingerUp;
                scroll.SetEnable(false);
                scrollRoot_T.localPosition = new Vector3(-PANEL_WIDTH * index, scrollRoot_T.localPosition.y, scrollRoot_T.localPosition.z);
            }
            else
            {
                scroll.OnUpdate(-PANEL_WIDTH * index);
            }
        }
    }

    private void _OnFingerDown(Vector2 fingerPos)
    {
        scroll.OnFingerDown(SF.getRelativeVector(fingerPos, null));
    }

    private void _OnFingerMove(Vector2 fingerPos)
    {
        if (RuneTutorialController.isTutorialMode && RuneTutorialController.currentStep == RuneTutorialController.Step.PHASE1_SET_LEADER)
        {
            if (Arrow.instance != null) Arrow.instance.Kill();
        }
        scroll.OnFingerMove(SF.getRelativeVector(fingerPos, null));
    }

    private void _OnFingerUp()
    {
        scroll.OnFingerUp();
        int newIdx = index;
        // A fast move decides first, otherwise the total drag does. A positive x delta goes to the
        // previous page. Clamping keeps a right drag on page 0 on page 0.
        if (Mathf.Abs(scroll.deltaPosition_FG_Move.x) > QUICK_MOVE_LIMIT)
        {
            if (scroll.deltaPosition_FG_Move.x > 0)
            {
                newIdx--;
            }
            else
            {
                newIdx++;
            }

        }
        else if (Mathf.Abs(scroll.deltaPosition_FG_UP.x) > MOVE_LIMIT)
        {
            if (scroll.deltaPosition_FG_UP.x > 0)
            {
                newIdx--;
            }
            else
            {
                newIdx++;
            }
        }
        newIdx = Mathf.Clamp(newIdx, 0, scroll_page - 1);
        index = newIdx;
        // Back on page 0 in that tutorial step, the tutorial arrow is recreated pointing left.
        if (RuneTutorialController.isTutorialMode && RuneTutorialController.currentStep == RuneTutorialController.Step.PHASE1_SET_LEADER && index == 0)
        {
            if (Arrow.instance != null) Arrow.instance.Kill();
            Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(320, -550, -200), Arrow.direction.LEFT, 3);
            Arrow.instance.PlayAnimation();
        }
        scroll.ResetFingerPostion();
        SetArrowVisible();
    }

    public void EnterAnim()
    {
        // scrollMessage is hidden during the slide from -640 to 0 and shown again when the tween
        // completes.
        if (scrollMessage != null && imageTexture != null && scroll_page > 1)
        {
            scrollMessage.SetActive(false);
        }
        PlayAnimation(container_T.gameObject, -640, 0, 0.2f, 0.2f, delegate
    {
        if (scrollMessage != null)
        {
            scrollMessage.SetActive(true);
        }
    });
    }

    public void ExitAnim()
    {
        // scrollMessage is hidden before sliding out only when on page 0.
        if (index == 0 && scrollMessage != null && imageTexture != null && scroll_page > 1)
        {
            scrollMessage.SetActive(false);
        }
        PlayAnimation(container_T.gameObject, 0f, -640, 0.2f, 0.2f, null);
    }

    private void PlayAnimation(GameObject target, float fromX, float toX, float time, float delay, Action onComplete = null)
    {
        Vector3 pos = target.transform.localPosition;
        // Snaps to fromX first, so the tween always starts there whatever the current position.
        target.transform.localPosition = new Vector3(fromX, pos.y, pos.z);
        iTween.MoveTo(target, iTween.Hash("x", toX, "islocal", true, "time", time, "delay", delay, "easetype", iTween.EaseType.easeOutSine,
        "oncomplete", new Action<System.Object>(delegate (System.Object newVal)
        {
            if (onComplete != null)
            {
                onComplete();
            }
        })));
    }

    private void SetArrowVisible()
    {
        // One page hides both arrows. Otherwise page 0 shows only the right arrow, a middle page
        // shows both, and the last page shows only the left. With three URLs, index 1 shows both
        // and index 2 only the left.
        if (scroll_page <= 1)
        {
            arrow_L.Hide();
            arrow_R.Hide();
        }
        else
        {
            if (index == 0)
            {
                arrow_L.Hide();
                arrow_R.Show();
            }
            else if (index > 0 && index < Game.runtimeData.dailyUpdateSlideImg.Count - 1)
            {
                arrow_R.Show();
                arrow_L.Show();
            }
            else
            {
                arrow_R.Hide();
                arrow_L.Show();
            }
        }
    }
}
