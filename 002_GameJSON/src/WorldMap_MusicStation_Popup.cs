/*
 * A singleton popup for the music station, loaded from a prefab by GetInstance. Setup turns its
 * container page into four pages for zones 35 to 38, placed 640 units apart, and builds a
 * horizontal scroll over them. It hooks finger events and restores the last viewed page from
 * Game.runtimeData.musicStationIndex. Pages change through the arrow buttons or by swiping. On
 * finger up, _OnFingerUp picks the target page, stores it back to runtime data and refreshes the
 * arrows. Update steers the scroll toward -640 * index every frame. Close plays the exit tweens,
 * and _Destroy, which runs when the page tween finishes, removes the object and its global finger
 * handlers.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using TOS;



public class WorldMap_MusicStation_Popup : MonoBehaviour
{
    public static WorldMap_MusicStation_Popup instance;
    public GameObject container;
    public TextContent descTxt;
    public Button outsideArea;

    /// <summary>
    /// Holds four pages, which must match scroll_page for the clamping and arrow logic to stay
    /// within bounds.
    /// </summary>
    private WorldMap_MusicStation_Page[] stationList = new WorldMap_MusicStation_Page[4];

    public SimpleMovementObject leftArrow;
    public SimpleMovementObject rightArrow;
    public Button leftBtn;
    public Button rightBtn;

    public tk2dSprite blackMask;

    private iScroll_Horizon scroll;
    private int scroll_page = 4;
    private float contentWidth;

    /// <summary>
    /// A release is first tested against QUICK_MOVE_LIMIT using the last-move delta; only if that
    /// fails is it tested against MOVE_LIMIT using the total drag delta.
    /// </summary>
    private float QUICK_MOVE_LIMIT = 30.0f;
    private float MOVE_LIMIT = 250.0f;

    public Button detectArea;
    public Transform scrollRoot_T;

    private bool autoMoving = false;

    private int index = 0;

    public ResourcesManager.TextureLoader.LiquidableAssets[] liquidableAssets;

    /// <summary>
    /// Shared with the page class, which indexes this list by monster id minus 8046 and adds
    /// "-dark" for uncollected notes.
    /// </summary>
    public static List<string> musicNoteList = new List<string> {
        "A", "B", "C", "D", "E",
        "A'", "B'", "C'", "D'", "E'",
        "F", "G",
        "1", "2", "3",
        "F'", "G'",
        "4", "5", "6"
    };

    public static WorldMap_MusicStation_Popup GetInstance()
    {
        if (instance == null)
        {
            // Loads the popup prefab on first use, or after _Destroy has removed the previous
            // instance.
            instance = ResourcesManager.PrefabLoader.Load<WorldMap_MusicStation_Popup>(
                    ResourcesManager.PrefabLoader.ID.WorldMap_MusicStation_Prefab);
        }
        return instance;
    }

    public void Setup()
    {
        _CheckAssets();

        descTxt.Text = Locale.t("LABEL_1599");

        container.transform.localScale = new Vector3(Common.NORMALIZED_SCALE, Common.NORMALIZED_SCALE, 1.0f);

        // The container itself becomes page 0 for zone 35. The other pages are cloned from it
        // before go_1.Setup runs, so they do not inherit page 0's active notes, glows or NEW
        // icons.
        WorldMap_MusicStation_Page go_1 = container.GetComponent<WorldMap_MusicStation_Page>();
        stationList[0] = go_1;
        go_1.zoneID = 35;
        for (int i = 1; i < stationList.Length; ++i )
        {
            GameObject go = GameObject.Instantiate(container);
            WorldMap_MusicStation_Page nextGo = go.GetComponent<WorldMap_MusicStation_Page>();
            stationList[i] = nextGo;

            nextGo.transform.parent = go_1.transform.parent;
            nextGo.transform.localScale = new Vector3(Common.NORMALIZED_SCALE, Common.NORMALIZED_SCALE, 1.0f);
            // Page i sits at x = 640 * i, so page 2 is at x 1280. It is also pushed back to z
            // -250.
            nextGo.transform.localPosition = new Vector3(640 * i, 0.0f, -250.0f);

            nextGo.zoneID = 35 + i;
            nextGo.Setup();
        }
        go_1.Setup();


		// The content width is 640 * 4 = 2560.
		contentWidth = 640 * scroll_page;
		scroll = new iScroll_Horizon(scrollRoot_T.gameObject, contentWidth, detectArea.GetComponent<Collider>().bounds.size.x);
		scroll.OMIT_MOVE_X_LIMIT = 30.0f;
		detectArea.onFingerDown += _OnFingerDown;
		iTouch.onGlobalFingerMove += _OnFingerMove;
		iTouch.onGlobalFingerUp += _OnFingerUp;



        index = Game.runtimeData.musicStationIndex;
        stationList[index].RemoveNewNotes();
        // The root is shifted left by one page width per index, so saved index 2 puts the root at
        // x -1280.
        scrollRoot_T.localPosition = new Vector3(-640 * index, scrollRoot_T.localPosition.y, scrollRoot_T.localPosition.z);

        // Both buttons stay hidden until the entry tween finishes and calls _SetArrow, which shows
        // the ones that fit the current index.
        leftBtn.gameObject.SetActive(false);
		rightBtn.gameObject.SetActive(false);


        // _SetArrow hides the left button at index 0 and the right button at the last page, which
        // keeps index within 0..3. Before the scroll is steered to the new page, it gets a press
        // at the origin, a release and a finger reset.
        leftBtn.onTap = () =>
        {
            index--;
            scroll.OnFingerDown(Vector2.zero);
            scroll.OnFingerUp();
            scroll.ResetFingerPostion();
            scroll.OnUpdate(-640 * index);
            _SetArrow();
            stationList[index].RemoveNewNotes();
        };
        rightBtn.onTap = () =>
        {
            index++;
            scroll.OnFingerDown(Vector2.zero);
            scroll.OnFingerUp();
            scroll.ResetFingerPostion();
            scroll.OnUpdate(-640 * index);
            _SetArrow();
            stationList[index].RemoveNewNotes();
        };

        float descY = descTxt.transform.localPosition.y;
        // The description and the current page start 1000 units lower. After a 0.2 s delay they
        // ease back up over 0.25 s, while the mask fades to 50% black at the same time.
        descTxt.transform.localPosition -= Vector3.up * 1000.0f;
        iTween.MoveTo(descTxt.gameObject, iTween.Hash(
            "y", descY,
            "delay", 0.2f,
            "time", 0.25f,
            "easetype", iTween.EaseType.easeOutCubic,
            "islocal", true));

        stationList[index].transform.localPosition -= Vector3.up * 1000.0f;
        iTween.MoveTo(stationList[index].gameObject, iTween.Hash(
            "y", 0.0f,
            "delay", 0.2f,
            "time", 0.25f,
            "easetype", iTween.EaseType.easeOutCubic,
            "islocal", true,
            "oncomplete", (Action<object>)((object newVal) =>
            {
                leftArrow.Flash();
                rightArrow.Flash();
                _SetArrow();
            })));

        iTween.ValueTo(blackMask.gameObject, iTween.Hash(
            "from", 0.0f,
            "to", 0.5f,
            "delay", 0.2f,
            "time", 0.25f,
            "easetype", iTween.EaseType.linear,
            "onupdate", (Action<object>)((object newnewVal) =>
            {
                blackMask.color = new Color(0.0f,0.0f,0.0f,(float)newnewVal);
            })));

        outsideArea.onTap = Close;

    }

    /// <summary>
    /// The exit runs in reverse. _Destroy is attached only to the page tween's completion, so the
    /// popup stays alive until that slide-out ends.
    /// </summary>
    public void Close()
    {
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        iTween.ValueTo(blackMask.gameObject, iTween.Hash(
            "from", (float)0.5f,
            "to", (float)0.0f,
            "time", 0.25f,
            "easetype", iTween.EaseType.linear,
            "onupdate", (Action<object>)((object newnewVal) =>
            {
                blackMask.color = new Color(0.0f, 0.0f, 0.0f, (float)newnewVal);
            })));
        iTween.MoveTo(stationList[index].gameObject, iTween.Hash(
            "y", -1000.0f,
            "time", 0.25f,
            "easetype", iTween.EaseType.easeInCubic,
            "islocal", true,
            "oncomplete", (Action<object>)((object newVal) =>
            {
                _Destroy();
            })));
        iTween.MoveTo(descTxt.gameObject, iTween.Hash(
            "y", -1000.0f,
            "time", 0.25f,
            "easetype", iTween.EaseType.easeInCubic,
            "islocal", true));
    }

    void _Destroy()
    {
        this.gameObject.SetActive(false);
        this.gameObject.transform.localScale = Vector3.one;
        if (instance != null)
        {
            GameObject.Destroy(instance.gameObject);
        }
		// The global finger events are subscribed through the iTouch type itself, so without these
		// removals they would keep calling the handlers after the popup is destroyed.
		iTouch.onGlobalFingerMove -= _OnFingerMove;
		iTouch.onGlobalFingerUp -= _OnFingerUp;
    }

    /// <summary>
    /// Both arrows are shown first, then the ones at the edges are hidden. For example, index 0
    /// hides the left arrow and index 3 hides the right one. Nothing happens if either arrow is
    /// missing or there is only one page.
    /// </summary>
    void _SetArrow()
    {
        if(leftArrow == null || rightArrow == null || scroll_page ==1)
            return;
        leftArrow.Show();
		rightArrow.Show();

        leftBtn.gameObject.SetActive(true);
		rightBtn.gameObject.SetActive(true);


		if (index <= 0)
		{
			leftArrow.Hide();
            leftBtn.gameObject.SetActive(false);
		}

		if (index >= scroll_page - 1)
		{
			rightArrow.Hide();
            rightBtn.gameObject.SetActive(false);
		}
    }


    void Update()
    {
        if(scroll != null && !autoMoving)
		{
            // In the rune tutorial, once page 1 is reached at step PHASE1_SET_LEADER and the
            // scroll has stopped, swipe input is removed and the scroll is disabled. The root is
            // then pinned to page 1.
            if (Game.runeTutorialMode && index == 1 && RuneTutorialController.currentStep == RuneTutorialController.Step.PHASE1_SET_LEADER && !scroll.moving)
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

    public void _OnFingerDown(Vector2 fingerPos)
	{
		scroll.OnFingerDown(SF.getRelativeVector(fingerPos));
	}
	
	void _OnFingerMove(Vector2 fingerPos)
	{
        // During the PHASE1_SET_LEADER tutorial step, any drag removes the guide arrow.
        if (RuneTutorialController.isTutorialMode && RuneTutorialController.currentStep == RuneTutorialController.Step.PHASE1_SET_LEADER)
        {
            if (Arrow.instance != null)
            {
                Arrow.instance.Kill();
            }
        }

		scroll.OnFingerMove(SF.getRelativeVector(fingerPos));
	}
	
	void _OnFingerUp()
	{
		scroll.OnFingerUp();

        int nextIndex = index;
		// A positive x delta goes back one page and a negative one goes forward. For example, a
		// slow drag with a total delta of -300 goes to the next page. A flick whose last move
		// delta is +40 goes to the previous page, whatever the total.
		if(Mathf.Abs(scroll.deltaPosition_FG_Move.x) > QUICK_MOVE_LIMIT)
		{
			if(scroll.deltaPosition_FG_Move.x > 0)			//move pre one page
				nextIndex --;
			else
				nextIndex ++;
		}
		else if(Mathf.Abs(scroll.deltaPosition_FG_UP.x) > MOVE_LIMIT)
		{
			if(scroll.deltaPosition_FG_UP.x > 0)
				nextIndex --;
			else
				nextIndex ++;
		}
		
		nextIndex = Mathf.Clamp(nextIndex, 0, scroll_page - 1);

        // The NEW flags are cleared only when the page actually changes, not on a release that
        // stays on the same page.
        if (index != nextIndex)
        {
            stationList[nextIndex].RemoveNewNotes();
        }
        
        index = nextIndex;
        // If the tutorial step lands back on page 0, the arrow is recreated pointing left at a
        // fixed offset from the dialog layer.
        if (RuneTutorialController.isTutorialMode && RuneTutorialController.currentStep == RuneTutorialController.Step.PHASE1_SET_LEADER && index == 0)
        {
            if (Arrow.instance != null)
            {
                Arrow.instance.Kill();
            }
            Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(320.0f, -550.0f, -200.0f), 
                Arrow.direction.LEFT, 3);
            Arrow.instance.PlayAnimation();
        }

		scroll.ResetFingerPostion();
		_SetArrow();

        // Saves the page so that the next Setup reopens on it.
        Game.runtimeData.musicStationIndex = index;
	}

    private void _CheckAssets()
    {
        ResourcesManager.TextureLoader.LoadUIMaterialsTextures(liquidableAssets, false);
    }

    private void _UnloadAssets()
    {
        ResourcesManager.TextureLoader.UnloadUIMaterialsTextures(liquidableAssets, true);
    }
}
