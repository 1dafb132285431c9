/*
 * Hosts an adventure (AVG) event sequence as a view. Setup reads the event list and a completion
 * callback from the view data's params. ShouldEnterScene refuses to enter without that callback.
 * Once entering finishes, an empty list calls the callback immediately. Otherwise any titled popup
 * is hidden and an AVG_EventController is created for the current floor, parented to this view and
 * scaled by Common's multipliers.
 */
using UnityEngine;
using System.Collections.Generic;
using TOS;

public class WorldMap_AVG_View : View {
    public const string KEY_AVG_LIST = "KEY_AVG_LIST"; // The key for avgDataList
    public const string KEY_AVG_ON_COMPLETE_ACTION = "KEY_AVG_ON_COMPLETE_ACTION"; // The key for on complete action

    private AVG_EventController controller;
    public System.Action onComplete;
    public List<AVG_Data> avgDataList = new List<AVG_Data>();
    /// <summary>
    /// Scale factors for the controller: X goes on its transform and Y on its sprite.
    /// </summary>
    float multiplierY = Common.AVG_EVENT_MULTIPLIER_Y;
	float multiplierX = Common.AVG_EVENT_MULTIPLIER_X;

    /// @fn
    ///     Method for Initialization

    private void _InitAVG() {
        // The controller receives the list and onComplete directly, so finishing the sequence is
        // reported through the same callback.
        controller = AVG_EventController.GetInstance(
            Game.runtimeData.currentFloor.name,
            avgDataList,
            onComplete,
            null,
            false,
            false
        );

        controller.gameObject.transform.SetParent(this.transform);

        // Keeps the controller's existing z scale.
        controller.gameObject.transform.localScale = new Vector3(
            multiplierX, 1, 
            controller.gameObject.transform.localScale.z);

        controller.gameObject.GetComponent<tk2dSprite>().scale = new Vector3(1, multiplierY, 1);
    }

    /// @fn
    ///     Callback Event for Back Button clicked

    public override void BackPressed(){
        base.BackPressed ();
    }

    /// @fn
    ///     Override Method for Setup View

    public override void Setup (View.ViewData data)
    {
        base.Setup(data);

        List<AVG_Data> avgDataList = data.paramObject<List<AVG_Data>>(KEY_AVG_LIST);
        // A missing list param leaves the current list, empty by default, so OnEnterDidFinish then
        // completes immediately.
        if (avgDataList !=null) {
            this.avgDataList = avgDataList;
        }

        this.onComplete = data.paramObject<System.Action>(KEY_AVG_ON_COMPLETE_ACTION);
    }

    public override bool ShouldEnterScene() {
        if(this.onComplete == null) {
            // Logs and blocks entry, since OnEnterDidFinish calls onComplete without a null check.
            Debug.LogError("Not a valid flow, missing onComplete Action");
            return false;
        }
        return base.ShouldEnterScene();
    }

    public override void OnEnterDidFinish()
    {
        base.OnEnterDidFinish ();

        if(this.avgDataList.Count <= 0) {
            this.onComplete();
            return;
        }

        // Hides the popup only when one exists and has a title.
        if(PopUpDialog.instance != null && PopUpDialog.instance.title != null)
        {
            PopUpDialog.instance.Hide();
        }

        _InitAVG();
    }

    public override float OnEnter ()
    {
        // Reports a zero-length enter animation; OnExit does the same.
        return 0;
    }
    
    public override float OnExit ()
    {
        return 0;
    }
}
