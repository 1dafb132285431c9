/*
 * Base class for the animated rows of a scroll menu. It holds the row's data, loads an option
 * panel on the first Init, and uses iTween to slide the row between an out position
 * (startPositionX) and an in position (targetPositionX). Each Init overload stores the data,
 * creates the panel only when myTextureGameObject is set and no panel exists yet, then calls the
 * subclass's _Init, which fills the row from data. Clicked, WillExit and OnExitDidFinish are empty
 * hooks for subclasses, and SetupAction and RunSetup hold a single deferred action.
 */
using UnityEngine;

public abstract class ScrollMenuOption : Button
{
    public object data;
    public float startPositionX = 0;
    public float targetPositionX = 0;
    public GameObject myTextureGameObject;
    protected ScrollMenuOptionPanel _panel;
    protected bool _showNew = false;
    public bool isMissingRequired = false;
    public DailyUpdateListAdapter.DataWithAction.Extra extra;
    private System.Action _setupAction;

    protected abstract void _Init();

    public void Init(object data, DailyUpdateListAdapter.DataWithAction.Extra extra)
    {
        this.data = data;
        this.extra = extra;


        // The panel is loaded once per row and reused by later Init calls. Without
        // myTextureGameObject it stays null, so any subclass _Init that uses _panel needs that
        // field set.
        if (myTextureGameObject != null && _panel == null)
        {
            _panel = ResourcesManager.PrefabLoader.Load<ScrollMenuOptionPanel>(ResourcesManager.PrefabLoader.ID.ScrollMenuOptionPanel);
            _panel.transform.parent = myTextureGameObject.transform;
            _panel.transform.localScale = Vector3.one;
            _panel.transform.localPosition = new Vector3(-305, 58, 0);
        }
        // This overload leaves _showNew as an earlier Init set it.
        _Init();
    }

    public void Init(object data, bool showNew = false)
    {
        this.data = data;

        if (myTextureGameObject != null && _panel == null)
        {
            _panel = ResourcesManager.PrefabLoader.Load<ScrollMenuOptionPanel>(ResourcesManager.PrefabLoader.ID.ScrollMenuOptionPanel);
            _panel.transform.parent = myTextureGameObject.transform;
            _panel.transform.localScale = Vector3.one;
            _panel.transform.localPosition = new Vector3(-305, 58, 0);
        }
        _showNew = showNew;
        _Init();
    }

    public virtual void Clicked()
    {

    }

    public virtual void WillExit()
    {
    }

    public virtual float OnExit(float delay, float time = 0.3f)
    {
        // Stopping any running tween and snapping the row to the in position makes the slide
        // always start from a known place. easeInCubic then moves it out after delay.
        iTween.Stop(gameObject);
        transform.localPosition = new Vector3(targetPositionX, transform.localPosition.y, transform.localPosition.z);
        iTween.MoveTo(gameObject, iTween.Hash("x", startPositionX, "islocal", true, "time", time, "easetype", iTween.EaseType.easeInCubic, "delay", delay));
        // Returns 0.3 whatever time is passed.
        return 0.3f;
    }
    public virtual void OnExitDidFinish()
    {

    }

    public void ForceOut()
    {
        // Snaps without animation, after stopping any tween that would otherwise keep moving the
        // row.
        iTween.Stop(gameObject);
        transform.localPosition = new Vector3(startPositionX, transform.localPosition.y, transform.localPosition.z);
    }

    public virtual float OnEnter(float delay, float time = 0.3f)
    {
        iTween.Stop(gameObject);
        // The reverse of OnExit: the row is snapped out, then eased in with easeOutCubic.
        transform.localPosition = new Vector3(startPositionX, transform.localPosition.y, transform.localPosition.z);
        iTween.MoveTo(gameObject, iTween.Hash("x", targetPositionX, "islocal", true, "time", time, "easetype", iTween.EaseType.easeOutCubic, "delay", delay));
        return 0.3f;
    }

    public void ForceIn()
    {
        iTween.Stop(gameObject);
        transform.localPosition = new Vector3(targetPositionX, transform.localPosition.y, transform.localPosition.z);
    }

    public void SetupAction(System.Action action)
    {
        _setupAction = action;
    }

    public void RunSetup()
    {
        if (_setupAction != null)
        {
            _setupAction();
        }
        // The action is cleared after running, so it fires at most once for each SetupAction call.
        SetupAction(null);
    }

    public ScrollMenuOptionPanel GetPanel()
    {
        return _panel;
    }
}
