/*
 * Lists the floors in runtimeData.multiplayCurrentfloorList, which the group list fills, and hands
 * the tapped floor to the room setting view. ShouldEnterScene clears the refine, ultimate-evolve
 * and mission entry flags. It sets the static isMultiPlay flag, which OnEnterDidFinish clears
 * again, and builds the list in reverse order. A tap stores the floor as the "floor" parameter on
 * thisView before switching views. ShouldExitScene applies the co-op header again, and OnExit
 * turns it off when the next view lies outside the co-op view range.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TOS;

public class CoopPlay_FloorList_View : ListView
{
    public GameObject newItem_Prefab;

    /// <summary>
    /// Static, so the scroll position survives leaving and re-entering the view.
    /// </summary>
    private static float _storedPosition = 0;
    /// <summary>
    /// Target for the "current/limit" item text; it is null-checked before being reparented on
    /// exit.
    /// </summary>
    private MenuTitleBarSize _titleSize;
    private ListViewAdapter adapter = new ListViewAdapter();

    public CoopPlay_FloorList_View() {}

    public override void OnItemTapped(object data, ScrollMenuOption listOption){}

    public override void SetupTitleBar()
    {
        base.SetupTitleBar();
    }
    
    public void SetHeader()
    {
        MenuLayer.GetHeader().SetCoorp(true);
        MenuLayerMultiPlayHeader.UpdateInfo("------", Game.runtimeData.user.multiplayRecordData.scores.ToString(), Game.runtimeData.user.multiplayRecordData.wins.ToString(), Game.runtimeData.user.currentStreak.ToString(), false, Game.runtimeData.user.multiplayGroup, Game.runtimeData.user.multiplaySubGroup);
        MenuLayerMultiPlayHeader.SetShareButton(false);
    }

    public override void Setup(ViewData data = null)
    {
        base.Setup(data);
        // Inside the multiplayer lobby the view takes the multiplayer type and blocks the footer.
        if(Game.runtimeData.isInMultiPlayLobby)
        {
            viewType = ViewType.MULTIPLAY;
            blockFooter = true;
        }
    }

    public void OpenRanking(Floor floor, System.Action<string> onSuccess)
    {
    }


    public static bool isMultiPlay;
    public override bool ShouldEnterScene()
    {
        // Clears the other floor-entry modes so none of them is still set while a co-op floor is
        // picked.
        Game.runtimeData.isEnteringRefineFloor = false;
        Game.runtimeData.isEnteringUltimateEvolveFloor = false;
        Game.runtimeData.isEnteringMissionFloor = false;

        // Stays true only from here until OnEnterDidFinish, so it marks the entering phase.
        isMultiPlay = true;

        _titleName = Locale.t("MENU_49");

        // Built again on every entry, so the list always reflects the current floor list.
        ListViewAdapter adapter = new ListViewAdapter();

        int requiredStamina = thisView.paramInt(RoomSetting_Prefab.DataKey_STAMINA);
        foreach (Floor collection in Game.runtimeData.multiplayCurrentfloorList)
        {
            Floor _floor = collection;

                // Each entry captures its own floor; a tap selects it and plays the click sound.
                adapter.Add(_floor, delegate
                {
                    SetFloor(_floor);
                    AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                });
        }
        // Floors show in reverse list order: a list A, B, C is displayed as C, B, A.
        adapter.Reverse();

        //Menu List
        listPrefab = ListPrefab.Create(transform, delegate(float position) { _storedPosition = position; });
        // Uses the floor option prefab and starts at the saved scroll position.
        listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionFloor_Prefab, _storedPosition, false, ScrollAlign.LEFT, 35f);

        return base.ShouldEnterScene();
    }

    private int resultNewItemCurrentCount;
    void _SetNewItemText(int current)
    {
        // For current 3 and a stage limit of 10, the text reads "3/10".
        _titleSize.Text = current + "/" + Game.runtimeData.currentStage.requiredItemCollectLimit;
    }

    /// <summary>
    /// Plays the block sound and shows an owl dialog whose single button removes the owl.
    /// </summary>
    private void BlockMessage(string message)
    {
        AudioController.sfx.Play(SfxId.MENUITEM_BLOCK);
        Owl.Create(false);

        DialogBuilder builder = new DialogBuilder();
        builder.SetMessage(message, 0, 0);
        builder.AddButton(string.Empty, () => Owl.instance.Kill(), false, true, 500);
        builder.Show();
    }

    public override void BackPressed()
    {
        // Back returns to the floor group list, and base.BackPressed still runs afterwards.
        ViewController.SwitchView(ViewIndex.COOPPLAY_FLOORGROUPLIST, thisView);
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        base.BackPressed();
    }

    public override void OnEnterDidFinish()
    {
        base.OnEnterDidFinish();
        isMultiPlay = false;
    }

    /// <summary>
    /// Coroutine that waits one frame, then animates the item count only when new items exist for
    /// the stage just played.
    /// </summary>
    IEnumerator _PlayNewItemAnimation(System.Action onComplete = null)
    {
        yield return null;
        // Both counts must be positive and the last result must come from the current stage.
        if (Game.runtimeData.resultNewItemCount > 0 && Game.runtimeData.resultLastStageId > 0 && Game.runtimeData.resultLastStageId == Game.runtimeData.currentStage.stageId)
        {
            // The count is reset in both branches, so the animation plays at most once per result.
            Game.runtimeData.resultNewItemCount = 0;
            // Touch stays off until the count tween completes.
            iTouch.enable = false;
            // The two tutorial dialogs appear only until the second one has been seen.
            if(Game.runtimeData.isSeenNewItemFlow02 == false) {
                _CreateOwlDialog(Locale.t("DIALOG_304"), false, new Rect(415f, 192f, 200f, 60f), false, delegate {
                    _ContinueOwlDialog(Locale.t("DIALOG_305"), true, delegate {
                        Game.runtimeData.isSeenNewItemFlow02 = true;
                    });
                });
                yield return new WaitForSeconds(0.5f);
            }
            GameObject newItemPS_GO = Instantiate(newItem_Prefab) as GameObject;
            newItemPS_GO.transform.parent = transform;
            newItemPS_GO.transform.localPosition = new Vector3(475f, -220f, -200f);
            newItemPS_GO.transform.localScale = Vector3.one;
            yield return new WaitForSeconds(1f);
            // Tweens the shown count from resultNewItemCurrentCount to the stage's collected items
            // over 0.4 seconds.
            iTween.ValueTo(gameObject, iTween.Hash("from", resultNewItemCurrentCount, "to", Game.runtimeData.currentStage.itemCollected, "time", 0.4f, "onstart", new System.Action<object>(delegate(object newVal)
            {
                
            }), "onupdate", new System.Action<object>(delegate(object newVal)
            {

                // Rounds up, so an intermediate 2.3 shows as 3.
                _SetNewItemText((int) Mathf.CeilToInt((float)newVal));

            }), "oncomplete", new System.Action<object>(delegate(object newVal)
            {
                iTouch.enable = true;
                if(onComplete != null) {
                    onComplete();
                }
            })));
        }
        else
        {
            Game.runtimeData.resultNewItemCount = 0;
            if(onComplete != null) {
                onComplete();
            }
        }
    }

    public override bool ShouldExitScene()
    {
        // Removes any pointer arrow still on screen before leaving.
        if (Arrow.instance != null)
        {
            Arrow.instance.Kill();
        }
        SetHeader();
        return base.ShouldExitScene();
    }

    public override float OnExit()
    {
        if (ViewController.nextViewIndex < ViewIndex.COOPPLAY_FLOORLIST || ViewController.nextViewIndex > ViewIndex.COOPPLAY_EMOJI_SETTING)
        {
            MenuLayer.GetHeader().SetCoorp(false);
        }
        
        return base.OnExit();
    }

    public override void OnExitDidFinish()
    {
        if (_titleSize != null)
        {
            // Reparents the title element under this view again as the exit finishes.
            _titleSize.transform.parent = transform;
        }
        base.OnExitDidFinish();
    }

    public void SetFloor(Floor floor)
    {
        thisView.setParamObject("floor", floor);
        // The "allfloor" parameter is set to 0 for a single chosen floor.
        thisView.setParamInt("allfloor",0);

        ViewController.SwitchView(ViewIndex.COOPPLAY_ROOMSETTING, thisView);
    }
}
