/*
 * Downloads the furnace ad images listed in runtime data into shared static textures, then builds
 * a paged horizontal slider to show them. DownloadImage has to finish first, because Setup (run by
 * Create) only places images once downloadComplete is set. Setup sizes each image to fit within
 * maxPanelWidth by maxPanelHeight and spaces the pages 640 units apart. With more than one page,
 * it hooks finger events into an iScroll_Horizon. Update eases the scroll toward page index, and
 * finger-up picks the next page from the swipe distance. The arrows show which directions have
 * more pages, and EnterAnim and ExitAnim slide the container in and out.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class RuneFurnaceAdsSlidePanel : MonoBehaviour
{
    /// <summary>
    /// Blocks DownloadImage from starting again; it is cleared as each download callback arrives.
    /// </summary>
    public static bool downLoadStarted = false;
    public static List<string> urls = new List<string>();
    public static bool downloadComplete = false;
    /// <summary>
    /// Holds one slot per furnaceImg entry and is shared by every panel instance; Setup reads slots
    /// by page number.
    /// </summary>
    public static Texture2D[] imageTexture = null;
    public Transform container_T;
    public Transform scrollRoot_T;
    public SimpleMovementObject arrow_L;
    public SimpleMovementObject arrow_R;
    private iScroll_Horizon scroll;
    private int scroll_page = 2;
    /// <summary>
    /// A finger-move delta beyond this flips a page even when the total drag is short.
    /// </summary>
    private float QUICK_MOVE_LIMIT = 30f;
    /// <summary>
    /// A total drag beyond this at finger-up flips a page when the quick-swipe test did not.
    /// </summary>
    private float MOVE_LIMIT = 250f;
    private float contentWidth;

    public Button detectArea;
    private bool autoMoving = false;
    /// <summary>
    /// Current page, starting at 0; page i is reached with scrollRoot at x = -640 * i.
    /// </summary>
    private int index = 0;

    public float maxPanelWidth = 580;//圖片最大寬度
    public float maxPanelHeight = 300;//圖片最大高度
    public float fineScale = 1f;//微調縮放
    public float mipMapBias;
    public Renderer[] imagePanel;


    public static void DownloadImage()
    {
        string image_url = string.Empty;
        // Only the first URL decides whether anything starts, so an empty list or an empty first
        // URL means no download at all.
        if (Game.runtimeData.furnaceImg.Length > 0)
        {
            image_url = Game.runtimeData.furnaceImg[0];
        }
        else
        {
            image_url = string.Empty;
        }
        if (downLoadStarted || string.IsNullOrEmpty(image_url))
        {
            return;
        }
        downLoadStarted = true;
        urls.Clear();
        urls.Add(image_url);

        float limitSize = 100;//最大讀取尺寸
        int maxTrys = 5;//讀取失敗重試次數
        bool isSave = true;//是否要存到cachePath
        // Sized before any request is made, so each callback can write straight to its own slot.
        imageTexture = new Texture2D[Game.runtimeData.furnaceImg.Length];

        for (int i = 0; i < Game.runtimeData.furnaceImg.Length; i++)
        {
            // The MD5 of the URL serves as the cache file name.
            string fileName = Crypto.MD5(Game.runtimeData.furnaceImg[i]);
            int tempCount = i; // You should have been defined the counter as local variable insted of class fields.
            var go = new GameObject("[RuneFurnaceAds]_" + i);
            var downloader = go.AddComponent<SingleImageDownloader>();



            downloader.Download(i, Game.runtimeData.furnaceImg[i], fileName, "RuneFurnaceAds", isSave, maxTrys, limitSize, (returnTexture, returnIndex) =>
            {

                downLoadStarted = false;
                if (imageTexture[tempCount] != null)
                {
                    UnityEngine.Object.Destroy(imageTexture[tempCount]);
                }

                if (returnTexture != null)
                {
                    returnTexture.name = "RuneFurnaceAds_" + returnIndex;
                    imageTexture[tempCount] = returnTexture;

                    // Becomes true as soon as any single image arrives, so Setup may still find
                    // null slots, and it skips them.
                    downloadComplete = true;
                }
            });


        }

    }

    //是否發佩已過
    public static bool _IsOutOfTime(GameJSON.ScheduledDisplay scheduledDisplay)
    {
        if (scheduledDisplay == null)
        {
            return true;
        }
        bool startReturn = false;
        bool endReturn = false;
        if (DateTime.Compare(Common.getDateTime(scheduledDisplay.startTime), Common.UtcNow) >= 0)
        {
            startReturn = true;
        }
        if (DateTime.Compare(Common.getDateTime(scheduledDisplay.endTime), Common.UtcNow) <= 0)
        {
            endReturn = true;
        }
        return endReturn || startReturn;
    }



    public static RuneFurnaceAdsSlidePanel Create(Transform parent)
    {

        RuneFurnaceAdsSlidePanel panel = ResourcesManager.PrefabLoader.Load<RuneFurnaceAdsSlidePanel>(ResourcesManager.PrefabLoader.ID.RuneFurnaceAdsSlidePanel_Prefab);

        panel.transform.parent = parent;
        panel.transform.localPosition = Vector3.zero;
        panel.Setup();
        return panel;

    }

    public void Setup()
    {
        // The container starts 360 units below its parent before any enter animation.
        container_T.localPosition = new Vector3(0, -360, 0);
        // One page per image URL.
        scroll_page = Game.runtimeData.furnaceImg.Length;
        if (downloadComplete)
        {

            for (int i = 0; i < scroll_page; i++)
            {
                float limitSize = 100;
                if (imageTexture[i] != null)
                {
                    // Divides pixel size by 100 to get the scale, then shrinks to fit width and
                    // then height. Example: a 1160x300 texture gives 11.6 x 3; 11.6 exceeds 5.8,
                    // so the factor is 0.5 and the result is 5.8 x 1.5, which already fits under
                    // the height limit of 3.
                    float panelW = imageTexture[i].width / limitSize;
                    float panelh = imageTexture[i].height / limitSize;
                    float limitW = maxPanelWidth / limitSize;
                    if (panelW > limitW)
                    {
                        float magnification = limitW / panelW;
                        panelW = limitW;
                        panelh *= magnification;
                    }
                    float limitH = maxPanelHeight / limitSize;
                    if (panelh > limitH)
                    {
                        float magnification = limitH / panelh;
                        panelh = limitH;
                        panelW *= magnification;
                    }
                    imageTexture[i].mipMapBias = mipMapBias;
                    imagePanel[i].material.mainTexture = imageTexture[i];
                    imagePanel[i].transform.localScale = new Vector3(panelW * fineScale, panelh * fineScale, 1);
                    // Offsets each panel 640 units per page, matching the -640 * index scroll
                    // targets.
                    imagePanel[i].transform.localPosition = new Vector3(imagePanel[i].transform.localPosition.x + i * 640, imagePanel[i].transform.localPosition.y, -50);//為了z用至少-50
                }
                
                // Runs once per page inside the loop, whether or not that page's texture exists.
                arrow_L.Flash();
                arrow_R.Flash();
            }
        }
        else
        {
            // Without finished downloads there is one page fewer than there are URLs; for example,
            // 3 URLs give 2 pages.
            scroll_page--;
        }



        // With one page or none, no scroll is created and no input is hooked, so Update does
        // nothing.
        if (scroll_page > 1)
        {
            // Example: 3 pages give a content width of 1920.
            contentWidth = 640 * scroll_page;
            scroll = new iScroll_Horizon(scrollRoot_T.gameObject, contentWidth, detectArea.GetComponent<Collider>().bounds.size.x, null);
            scroll.OMIT_MOVE_X_LIMIT = 30f;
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
            // While the rune tutorial is on page 1 during PHASE1_SET_LEADER, once the scroll
            // stops, input is unhooked and the scroll disabled. This pins the root at x = -640 so
            // the page can no longer change.
            if (Game.runeTutorialMode && index == 1)
            {
                if (RuneTutorialController.currentStep == RuneTutorialController.Step.PHASE1_SET_LEADER)
                {
                    if (!scroll.moving)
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
                else
                {
                    scroll.OnUpdate(-640 * index);
                }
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
        // Dragging during the leader step removes the tutorial arrow.
        if (RuneTutorialController.isTutorialMode)
        {
            if (RuneTutorialController.currentStep == RuneTutorialController.Step.PHASE1_SET_LEADER)
            {
                if (Arrow.instance != null)
                {
                    Arrow.instance.Kill();
                }
            }
        }

        scroll.OnFingerMove(SF.getRelativeVector(fingerPos));
    }

    private void _OnFingerUp()
    {
        scroll.OnFingerUp();

        int tmpIndex = index;

        // A fast move is checked first. A positive x delta, dragging right, goes back a page, and
        // a negative one goes forward. Otherwise the total delta at finger-up is compared with
        // MOVE_LIMIT in the same way.
        if (Mathf.Abs(scroll.deltaPosition_FG_Move.x) > QUICK_MOVE_LIMIT)
        {
            if (scroll.deltaPosition_FG_Move.x > 0)
            {
                tmpIndex--;
            }
            else
            {
                tmpIndex++;
            }
        }
        else
        {
            if (Mathf.Abs(scroll.deltaPosition_FG_UP.x) > MOVE_LIMIT)
            {
                if (scroll.deltaPosition_FG_UP.x > 0)
                {
                    tmpIndex--;
                }
                else
                {
                    tmpIndex++;
                }
            }
        }
        // Keeps the page in range. Example: with 3 pages, a forward swipe on page 2 gives 3, which
        // is clamped back to 2.
        tmpIndex = Mathf.Clamp(tmpIndex, 0, scroll_page - 1);

        index = tmpIndex;

        if (RuneTutorialController.isTutorialMode)
        {
            if (RuneTutorialController.currentStep == RuneTutorialController.Step.PHASE1_SET_LEADER)
            {
                // Returning to page 0 during the leader step recreates the tutorial arrow pointing
                // left.
                if (index == 0)
                {
                    if (Arrow.instance != null)
                    {
                        Arrow.instance.Kill();
                    }
                    Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(320, -550, -200), Arrow.direction.LEFT, 3);
                    Arrow.instance.PlayAnimation();
                }
            }
        }

        scroll.ResetFingerPostion();

        SetArrowVisible();
    }

    public void EnterAnim()
    {
        // Hides panels 1 to 4 while the container slides, so imagePanel needs at least 5 entries.
        for (int i = 1 ; i < 5 ; i ++)
        {
            imagePanel[i].enabled = false;
        }
        // Slides from x = -640 to 0 over 0.2 s after a 0.2 s delay, then shows the hidden panels
        // again.
        PlayAnimation(container_T.gameObject, -640, 0, 0.2f, 0.2f, delegate
        {
            for (int i = 1 ; i < 5 ; i ++)
            {
                imagePanel[i].enabled = true;
            }
        });
    }

    public void ExitAnim()
    {
        // Nothing re-enables these panels after the exit slide.
        for (int i = 1; i < 5; i++)
        {
            imagePanel[i].enabled = false;
        }     
        PlayAnimation(container_T.gameObject, 0, -640, 0.2f, 0.2f);
    }

    private void PlayAnimation(GameObject target, float fromX, float toX, float time, float delay, System.Action onComplete = null)
    {
        Vector3 position = target.transform.localPosition;
        // Jumps to fromX first so the tween always starts from the same place, whatever the
        // current position.
        target.transform.localPosition = new Vector3(fromX, position.y, position.z);

        iTween.MoveTo(target, iTween.Hash(
          "x", toX,
          "islocal", true,
          "time", time,
          "delay", delay,
          "easetype", iTween.EaseType.easeOutSine,
          "oncomplete", new System.Action<object>(delegate(System.Object newVal)
          {
              if (onComplete != null)
                  onComplete();
          })));
    }

    private void SetArrowVisible()
    {
        // No arrows at one page; the first page hides left, the last hides right, and middle pages
        // show both.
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
            else if (index == (scroll_page - 1))
            {
                arrow_L.Show();
                arrow_R.Hide();
            }
            else
            {
                arrow_L.Show();
                arrow_R.Show();
            }
        }
    }
}
