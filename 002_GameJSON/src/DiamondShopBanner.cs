/*
 * Downloads one scheduled diamond-shop banner image into static fields and lays it out in a panel
 * with optional horizontal swipe paging. DownloadImage reads the URL from Game.runtimeData and
 * blocks a second start while one is running; its callback swaps in the new shared texture and
 * sets downloadComplete. Setup later scales that texture to fit the panel limits. When scroll_page
 * is above one, finger events from detectArea and iTouch drive an iScroll_Horizon, _OnFingerUp
 * picks the page index, and Update moves the content toward it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using ResourcesManager;

public class DiamondShopBanner : MonoBehaviour {

	/// <summary>
	/// Static, so the guard covers every banner instance; it is cleared when the download callback
	/// runs, whatever the result.
	/// </summary>
	public static bool downLoadStarted = false;
	public static List<string> urls = new List<string>();

	public static bool downloadComplete = false;
	public static Texture2D imageTexture = null;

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
	public UnityEngine.Renderer imagePanel;

	public static void DownloadImage()
	{
		if(Game.runtimeData.diamondStoreImgUrl == null)
		{
			return;
		}
		
		string url = Game.runtimeData.diamondStoreImgUrl.url;

		// A download that has started blocks new ones until its callback runs, and an empty URL
		// starts nothing.
		if (downLoadStarted || string.IsNullOrEmpty(url))
		{
			return;
		}

		downLoadStarted = true;
		urls.Clear ();
		urls.Add(url);

		float timeout = 100;
		int priority = 5;
		bool bypass_cache = true;

		// The MD5 of the URL is passed to the downloader as the file name.
		string fileName = Crypto.MD5(urls[0]);

		GameObject bannerDowloader = new GameObject("[DiamondShopBanner]");

		SingleImageDownloader dl = bannerDowloader.AddComponent<SingleImageDownloader>();
		// The callback clears downLoadStarted first so a later call can start again. It then
		// destroys any previous shared texture and, when the result is non-null, stores it as the
		// new texture and sets downloadComplete.
		dl.Download(0, urls[0], fileName, "DiamondShopBanner", bypass_cache, priority, timeout, delegate(Texture2D returnTexture, int returnIndex)
			{
				downLoadStarted = false;
				if (imageTexture != null)
				{
					Destroy(imageTexture);
				}
				if (returnTexture != null)
				{
					returnTexture.name = "DiamondShopBanner_" + returnIndex;
					imageTexture = returnTexture;
					downloadComplete = true;
				}
			});
	}

	/// <summary>
	/// The start time is inclusive and the end time exclusive, so the banner counts as shown when
	/// start &lt;= UtcNow &lt; end; a null schedule counts as outside.
	/// </summary>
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

	public static DiamondShopBanner Create(Transform parent)
    {
		if (!CheckWithinDisplayTime(Game.runtimeData.diamondStoreImgUrl))
		{
			return null;
		}

		return null;
	}

	public void Setup()
    {
        container_T.localPosition = new Vector3(0, 0, -50);

		if (downloadComplete && imageTexture != null)
		{
			// Example with the default 640x160 limits: a 1280x200 texture gives 12.8x2. The width
			// is capped to 6.4 with ratio 0.5, so the height becomes 1. That is under 1.6, so the
			// panel scale is 6.4x1 times fineScale, and the aspect ratio survives both caps.
			float pixelPerPoint = 100f;
			float scaleX = imageTexture.width / pixelPerPoint;
			float scaleY = imageTexture.height / pixelPerPoint;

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

			imageTexture.mipMapBias = mipMapBias;
			imagePanel.material.mainTexture = imageTexture;
            imagePanel.transform.localScale = new Vector3(scaleX * fineScale, scaleY * fineScale, 1);

			arrow_L.Flash();
			arrow_R.Flash();
		}
		else
		{
			// With no image the page count drops by one, which keeps paging off and hides both
			// arrows.
			scroll_page--;
		}

        //====Scroll==========
        if (scroll_page > 1)
		{
            // Content width is 640 per page, matching the -640 * index target that Update passes
            // to the scroller.
            contentWidth = 640 * scroll_page;
            scroll = new iScroll_Horizon(scrollRoot_T.gameObject, contentWidth, detectArea.GetComponent<Collider>().bounds.size.x);
            scroll.OMIT_MOVE_X_LIMIT = 30;
            
			detectArea.onFingerDown += _OnFingerDown;
            iTouch.onGlobalFingerMove += _OnFingerMove;
            iTouch.onGlobalFingerUp += _OnFingerUp;
        }

        SetArrowVisible();
    }

    /// <summary>
    /// Each frame eases the scroll root toward the page offset -640 * index. In the rune tutorial's
    /// set-leader step, once page 1 is reached and the scroller is still, the input handlers are
    /// unhooked, scrolling is disabled and the root is pinned to that page.
    /// </summary>
    void Update()
    {
		if (scroll != null && !autoMoving)
        {
            if (Game.runeTutorialMode && index == 1 &&RuneTutorialController.currentStep == RuneTutorialController.Step.PHASE1_SET_LEADER && !scroll.moving)
            {
                detectArea.onFingerDown -= _OnFingerDown;
                iTouch.onGlobalFingerMove -= _OnFingerMove;
                iTouch.onGlobalFingerUp -= _OnFingerUp;

                scroll.SetEnable(false);
                scrollRoot_T.localPosition = new Vector3(-640 * index, scrollRoot_T.localPosition.y, scrollRoot_T.localPosition.z);
            }
            else
            {
                scroll.OnUpdate(-640 * index);
            }
        }
    }

    private void _OnFingerDown(Vector2 fingerPos)
    {
		scroll.OnFingerDown(SF.getRelativeVector(fingerPos));
    }

    private void _OnFingerMove(Vector2 fingerPos)
    {
        if ( RuneTutorialController.isTutorialMode
            && RuneTutorialController.currentStep == RuneTutorialController.Step.PHASE1_SET_LEADER
            && Arrow.instance != null)
        {
            Arrow.instance.Kill();
        }

		scroll.OnFingerMove(SF.getRelativeVector(fingerPos));
	}

	private void _OnFingerUp()
    {
        scroll.OnFingerUp();

        // Works on a local copy that shadows the field and writes it back only after clamping.
        int index = this.index;
        // A quick drag over 30 units, measured by the move delta, turns one page: positive x goes
        // back, negative goes forward. Failing that, a release offset over 250 does the same.
        // Example: on page 0 a move delta of -45 gives 1, then the clamp to 0..scroll_page-1
        // applies.
        if (Mathf.Abs(scroll.deltaPosition_FG_Move.x) > QUICK_MOVE_LIMIT)
        {
            if (scroll.deltaPosition_FG_Move.x > 0)
            {
                index--;
            }
            else
            {
                index++;
            }
        }
        else if (Mathf.Abs(scroll.deltaPosition_FG_UP.x) > MOVE_LIMIT)
        {
            if (scroll.deltaPosition_FG_UP.x > 0)
            {
                index--;
            }
            else
            {
                index++;
            }
        }
        index = Mathf.Clamp(index, 0, scroll_page - 1);
        this.index = index;

        // Landing on page 0 during the set-leader tutorial step replaces any tutorial arrow with a
        // new left-pointing one.
        if (RuneTutorialController.isTutorialMode && RuneTutorialController.currentStep == RuneTutorialController.Step.PHASE1_SET_LEADER && index == 0)
        {
            if (Arrow.instance != null)
            {
                Arrow.instance.Kill();
            }
            Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(320, -550, -200), Arrow.direction.LEFT,3);
            Arrow.instance.PlayAnimation();
        }

        scroll.ResetFingerPostion();
        SetArrowVisible();
    }

    /// <summary>
    /// Slides the container down 273 units from its current y after a 0.1 s delay. scrollMessage,
    /// if set, is hidden during the move and shown again when it ends.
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

    /// <summary>
    /// Reverses EnterAnim by moving up the same 273 units, and hides scrollMessage only on page 0.
    /// </summary>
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
    /// Snaps the target to fromY so the tween always starts there, then tweens local y with
    /// easeInCirc; onComplete is wrapped in an Action&lt;object&gt; and called only when supplied.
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
    /// With paging off both arrows hide. Otherwise page 0 shows only the right arrow and page 1
    /// only the left, and any other index leaves the arrows as they are.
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
