/*
 * Base for grid entries that slide sideways: OnEnter brings an entry in from 640 units left of its
 * resting x, OnExit sends it back there, and each returns its 0.3 second duration. StorePosition
 * must record the resting x first.
 */
using UnityEngine;

public abstract class GridOption : Button {
    public object data;
    public bool isSetup = false;
    public float targetPositionX = 0.0f;
    System.Action _setupAction;
    public abstract void Setup();
    public abstract void Init(object data);
    public abstract void Show();
    public abstract void Hide();
    /// <summary>
    /// OnExit
    /// </summary>
    /// <param name="delay"></param>
    /// <returns>return 轉場時間</returns>
    public float OnExit(float delay) {
        // Stopping running tweens and snapping to the resting x keeps a half-finished move from
        // shifting the exit's start; with targetPositionX 100 the entry ends at -540.
        iTween.Stop(gameObject);
        transform.localPosition = new Vector3(targetPositionX, transform.localPosition.y, transform.localPosition.z);
        iTween.MoveTo(gameObject, iTween.Hash( "x", targetPositionX - 640, "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.easeInCubic, "delay", delay));
        return 0.3f;
    }
    /// <summary>
    /// OnEnter
    /// </summary>
    /// <param name="delay"></param>
    /// <returns>return 轉場時間</returns>
    public float OnEnter(float delay) {
        iTween.Stop(gameObject);
        transform.localPosition = new Vector3(targetPositionX - 640, transform.localPosition.y, transform.localPosition.z);
        iTween.MoveTo(gameObject, iTween.Hash( "x", targetPositionX, "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.easeOutCubic, "delay", delay));
        return 0.3f;
    }
    public void StorePosition() {
        targetPositionX = transform.localPosition.x;
    }
    public void SetupAction(System.Action action) {
        _setupAction = action;
    }
    public void RunSetup() {
        if (_setupAction != null) _setupAction();
        // Clearing the callback means a second RunSetup does nothing until SetupAction is called
        // again.
        SetupAction(null);
    }
}
