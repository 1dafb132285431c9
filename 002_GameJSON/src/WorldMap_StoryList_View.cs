/*
 * Shows the available stories as a horizontally scrolling strip of story panels and opens the
 * stage list for the one tapped. WillEnter picks the starting story. When there is more than one
 * story, it builds an iScroll_Horizon over the container and routes finger events to it. Only
 * three panels exist: as scrolling moves the centre, ForceOutBound (called back by the scroll)
 * recomputes index, and ResetPanels moves the three panels around it and refills them through
 * SetStory. The centred story is written to Game.runtimeData.lastEnterStoryID, which WillEnter
 * reads to restore the same position next time.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldMap_StoryList_View : View
{
    private iScroll_Horizon scroll;
    public int centerStoryIndex = 0;

	/// <summary>
	/// Slot 1 holds the panel at index, and slots 0 and 2 hold its left and right neighbours; slots
	/// 0 and 2 are created only when there is more than one story.
	/// </summary>
	public StoryPanel[] storyPanels = new StoryPanel[4];
    public Story displayStory;
    public List<Story> storyList = new List<Story>();

    public ContainerObject container;
    public Button detectArea;

    /// <summary>
    /// With these values PANEL_INTERVAL is 475, the distance between the left edges of neighbouring
    /// panels.
    /// </summary>
    private static float PANEL_WIDTH = 420;
    private static float GAP = 55;
    /// <summary>
    /// Padding added once at each end of the content width.
    /// </summary>
    private static float GAP_FULL = 82.5f;
    private static float PANEL_INTERVAL = PANEL_WIDTH + GAP;
    public float contentWidth = 0;
    public float deltaPos = 0;
    /// <summary>
    /// startPos and lastPos hold the container x seen on the current and previous ForceOutBound
    /// calls, which gives the scroll direction.
    /// </summary>
    private float startPos = 0;
    private float lastPos = 0;
    public int index = 0;
    /// <summary>
    /// Index at the previous ForceOutBound call, so panels are moved only when the centred story
    /// actually changes.
    /// </summary>
    private int _lastIndex;
    public bool movedToLeft = false;
    public bool swapped = false;
    public bool autoMoving = false;
    public static bool isFirst = false;

    public override void WillEnter()
    {
        ResourcesManager.TextureLoader.LoadUIMaterialsTextures(liquidableAssets, false);

        // The list is shared with runtime data, not rebuilt here; it must hold at least one story,
        // since storyList[index] is read below even after clamping to 0.
        storyList = Game.runtimeData.availableStory;
        int newIndex = 0;

        if (Game.database.stories.ContainsKey(Game.runtimeData.lastEnterStoryID))
        {
            index = Game.database.stories[Game.runtimeData.lastEnterStoryID].storyIndex;
            newIndex = index;
        }
        else
        {
            // Without a remembered story, start from the available story with the highest storyId
            // and remember that id; if no id is above 0, index stays 0.
            int max = 0;
            foreach (Story s in Game.runtimeData.availableStory)
            {
                if (s.storyId > max)
                {
                    max = s.storyId;
                    newIndex = s.storyIndex;
                }
            }
            Game.runtimeData.lastEnterStoryID = max;
            index = newIndex;
        }

        // A stored storyIndex outside the list falls back to the first story.
        if (index < 0 || index >= storyList.Count)
        {
            index = 0;
        }

        // A single story gets no scroll and no touch handlers, so scroll stays null; Update and
        // the tap handlers check for that.
        if (storyList.Count > 1)
        {
            // Example: three stories give 3 * 475 + 2 * 82.5 = 1590.
            contentWidth = storyList.Count * (PANEL_WIDTH + GAP) + GAP_FULL * 2;

            scroll = new iScroll_Horizon(container.gameObject, contentWidth, detectArea.GetComponent<Collider>().bounds.size.x, ForceOutBound);
            detectArea.onFingerDown += _OnFingerDown;
            iTouch.onGlobalFingerMove += _OnFingerMove;
            iTouch.onGlobalFingerUp += _OnFingerUp;
        }
        // Panels, displayStory and SetStory all use the clamped index.
        InitPanels(index);

        displayStory = storyList[index];
        SetStory(index);
        SetTapEvent();
        // Starting _lastIndex at index means ForceOutBound repositions panels only once scrolling
        // reaches another story.
        _lastIndex = index;
        _titleName = displayStory.name;
        SetupTitleBar();
        base.WillEnter();
    }

    //fadein panel
    public override float OnEnter()
    {
        // The checks are needed because a single story creates only panel 1.
        if (storyPanels[0] != null)
            storyPanels[0].FadeIn();
        
        if (storyPanels[1] != null)
            storyPanels[1].FadeIn();
        
        if (storyPanels[2] != null)
            storyPanels[2].FadeIn();
        
        return base.OnEnter();
    }

    public override float OnExit()
    {
        if (storyPanels[0] != null)
            storyPanels[0].FadeOut();
        
        if (storyPanels[1] != null)
            storyPanels[1].FadeOut();
        
        if (storyPanels[2] != null)
            storyPanels[2].FadeOut();
        
        return base.OnExit();
    }

	public override void OnEnterDidFinish(){
		// The flag is cleared before showing, so the two chained owl dialogs appear once; the
		// second dialog's button removes the owl created here.
		if(Game.runtimeData.currentZone.type == Zone.Type.STORY && Game.runtimeData.showStorySpeech){
			Game.runtimeData.showStorySpeech = false;
			DialogBuilder localDialog = new DialogBuilder();
			Owl.Create(false);
			localDialog.SetMessage(Locale.t("DIALOG_285"));
			localDialog.AddButton(string.Empty, delegate() {
				DialogBuilder dialog = new DialogBuilder();
				dialog.SetMessage(Locale.t("DIALOG_286"));
				dialog.AddButton(string.Empty, delegate() {
					Owl.instance.Kill();
				});
				dialog.Show(true);
			});
			localDialog.Show(true);
		}
		base.OnEnterDidFinish();
	}

    public override void OnExitDidFinish()
    {
        // These global touch events are static, so the handlers must be removed or they would keep
        // calling into this view after it exits.
        iTouch.onGlobalFingerMove -= _OnFingerMove;
        iTouch.onGlobalFingerUp -= _OnFingerUp;
        base.OnExitDidFinish();
    }


    private void Update()
    {
        // While not auto-moving, the scroll is given GetContainerLocalPositionX(index), the
        // container x that centres the current story.
        if (scroll != null && !autoMoving)
            scroll.OnUpdate(GetContainerLocalPositionX(index));
    }

    public override void BackPressed()
    {
        ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        base.BackPressed();
    }

    void OnDestroy()
    {
        // Releases the textures loaded in WillEnter.
        ResourcesManager.TextureLoader.UnloadUIMaterialsTextures(liquidableAssets, false);
    }

    #region touch handing
    private void _OnFingerDown(Vector2 fingerPos)
    {
        scroll.OnFingerDown(SF.getRelativeVector(fingerPos));
    }
    private void _OnFingerMove(Vector2 fingerPos)
    {
        scroll.OnFingerMove(SF.getRelativeVector(fingerPos));
    }
    private void _OnFingerUp()
    {
        scroll.OnFingerUp();
    }
    #endregion

    #region InitPanel
    private void InitPanels(int i)
    {
        // Example: i = 2 puts the container at x -950 and y -243, and that panel's local x is
        // 1060, so it sits at 110 in the parent.
        container.transform.localPosition = new Vector3(GetContainerLocalPositionX(i), -470f/2f - 8, 0);

        storyPanels[1] = ResourcesManager.PrefabLoader.Load<StoryPanel>(ResourcesManager.PrefabLoader.ID.StoryPanel_Prefab);
        storyPanels[1].transform.parent = container.transform;
        storyPanels[1].transform.localPosition = GetPanelLocalPosition(i);

        if (storyList.Count > 1)
        {
            storyPanels[0] = ResourcesManager.PrefabLoader.Load<StoryPanel>(ResourcesManager.PrefabLoader.ID.StoryPanel_Prefab);
            storyPanels[0].transform.parent = container.transform;
            // At i = 0 this neighbour sits at x -365, before the content start; SetStory disables
            // it.
            storyPanels[0].transform.localPosition = GetPanelLocalPosition(i - 1);

            storyPanels[2] = ResourcesManager.PrefabLoader.Load<StoryPanel>(ResourcesManager.PrefabLoader.ID.StoryPanel_Prefab);
            storyPanels[2].transform.parent = container.transform;
            storyPanels[2].transform.localPosition = GetPanelLocalPosition(i + 1);
        }
    }

    private float GetContainerLocalPositionX(int i)
    {
        // Reduces to -475 * i, since the two GAP terms cancel.
        return -(GAP + PANEL_INTERVAL * i - GAP);
    }
    #endregion

    private void ToStage(Story s)
    {
        Game.runtimeData.currentStory = s;
        ViewController.SwitchView(ViewIndex.WORLDMAP_STAGE);
        // Stored so that re-entering the story list restores the strip to this story.
        Game.runtimeData.lastEnterStoryID = s.storyId;
        Game.SetCurrentStory(Game.runtimeData.lastEnterStoryID);
    }

    #region Reindexing
    private void Reindexing()
    {
        int newIndex = 0;
        // x is how far the content has scrolled left, and x2 is how much of it still lies right of
        // a 640-wide viewport; both are floored at 0.
        float x = container.transform.localPosition.x < 0 ? -container.transform.localPosition.x : 0;
        float x2 = contentWidth - x - 640f;
        x2 = x2 < 0 ? 0 : x2;

        if (movedToLeft)
        {
            // Example: x = 950 gives (950 - 82.5 + 356.25) / 475 = 2.58, truncated to index 2.
            newIndex = (int)((x - GAP_FULL + PANEL_INTERVAL * .75f) / PANEL_INTERVAL);
        }
        else
        {
            // Scrolling right counts from the right end instead: with three stories and x = 0, x2
            // = 950, which truncates to 2, so the index is 3 - 1 - 2 = 0.
            newIndex = storyList.Count - 1 - (int)((x2 - GAP_FULL + PANEL_INTERVAL * .75f) / PANEL_INTERVAL);

        }

        newIndex = newIndex >= storyList.Count ? storyList.Count - 1 : newIndex;
        index = newIndex;
    }
    private Vector2 GetPanelLocalPosition(int i)
    {
        // Local x of story i's panel inside the container, 110 + 475 * i.
        float x = GAP + (GAP + PANEL_WIDTH) * i + GAP;
        return new Vector2(x, 0);
    }

    private void ResetPanels(int i)
    {
        // Positions follow the field index, already updated by Reindexing, and the three panels
        // are then refilled with the stories around it.
        storyPanels[0].transform.localPosition = GetPanelLocalPosition(index - 1);
        storyPanels[1].transform.localPosition = GetPanelLocalPosition(index);
        storyPanels[2].transform.localPosition = GetPanelLocalPosition(index + 1);

        SetTapEvent();
        SetStory(index);
    }

    private void GetMoveDirection()
    {
        // Left means the container x fell since the previous call.
        if (lastPos > container.transform.localPosition.x)
        {
            movedToLeft = true;
        }
        else
        {
            movedToLeft = false;
        }
    }

    private void ForceOutBound()
    {
        // Passed to iScroll_Horizon as a callback; it does nothing unless the scroll reports it is
        // moving.
        if (!scroll.moving) return;
        GetMoveDirection();
        startPos = container.transform.localPosition.x;
        deltaPos = Mathf.Abs(startPos - lastPos);
        lastPos = startPos;

        if (container.transform.localPosition.x + contentWidth > 640 || container.transform.localPosition.x < 0)
        {
            Reindexing();
            // With two stories, the panels placed by InitPanels already cover both, so only longer
            // lists need repositioning.
            if (storyList.Count > 2 && index != _lastIndex)
            {
                ResetPanels(index);
                swapped = true;
            }
            _lastIndex = index;
        }
        ChangeTitle();
    }
    #endregion

    private void ChangeTitle()
    {
        // Also updates lastEnterStoryID, so leaving by back press still restores the story last
        // centred.
        if (storyList[index] != displayStory)
        {
            displayStory = storyList[index];
            titleBar.Setup_WithFade(displayStory.name);
            Game.runtimeData.lastEnterStoryID = displayStory.storyId;
        }
    }

    private void SetTapEvent()
    {
        if (storyPanels[0] != null)
        {
			// CleanTap runs before each handler is added, since SetTapEvent runs again on every
			// ResetPanels.
			storyPanels[0].CleanTap();
            storyPanels[0].onTap += delegate() {
                // Taps during a drag or an auto scroll are ignored; with one story scroll is null,
                // so taps always go through.
                if (scroll != null)
                {
                    if (scroll.moving || scroll.isAutoMoving)
                        return;
                }
                storyPanels[0].Tapped();
                ToStage(storyPanels[0].story);
            };
        }
        if (storyPanels[1] != null)
        {
			storyPanels[1].CleanTap();
            storyPanels[1].onTap += delegate() {
                if (scroll != null)
                {
                    if (scroll.moving || scroll.isAutoMoving)
                        return;
                }
                storyPanels[1].Tapped();
                ToStage(storyPanels[1].story);
            };
        }
        if (storyPanels[2] != null)
        {
			storyPanels[2].CleanTap();
            storyPanels[2].onTap += delegate() {
                if (scroll != null)
                {
                    if (scroll.moving || scroll.isAutoMoving)
                        return;
                }
                storyPanels[2].Tapped();
                ToStage(storyPanels[2].story);
            };
        }
    }

    /// <summary>
    /// Edge stories disable the missing neighbour panel; a single story fills only panel 1, since
    /// panels 0 and 2 are not created then.
    /// </summary>
    private void SetStory(int storyIndex)
    {
        if (storyList.Count == 1)
        {
            storyPanels[1].SetStory(storyList[storyIndex]);
        }
        else if (storyIndex == 0)
        {
            // Example: index 0 of three stories shows stories 0 and 1 in panels 1 and 2.
            storyPanels[0].Disable();
            storyPanels[1].SetStory(storyList[storyIndex]);
            storyPanels[2].SetStory(storyList[storyIndex + 1]);
        }
        else if (storyIndex == storyList.Count - 1)
        {
            storyPanels[0].SetStory(storyList[storyIndex - 1]);
            storyPanels[1].SetStory(storyList[storyIndex]);
            storyPanels[2].Disable();
        }
        else
        {
            storyPanels[0].SetStory(storyList[storyIndex - 1]);
            storyPanels[1].SetStory(storyList[storyIndex]);
            storyPanels[2].SetStory(storyList[storyIndex + 1]);
        }
    }
}
