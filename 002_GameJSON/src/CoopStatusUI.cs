/*
 * Runs an on-screen countdown made of a status sprite, a two-digit timer and a button.
 * StartCoutDown loads the time, sprites and end callback, then enables the component so Update
 * starts ticking. Update counts down by frame time and, once under half a second, restores the
 * "wait" status, disables itself and runs the callback. Releasing the button also stops the
 * countdown. Stop disables ticking and, by default, makes later StartCoutDown calls return at
 * once.
 */
using UnityEngine;

public class CoopStatusUI : MonoBehaviour {

    public GUI_Button button;
    public BoxCollider button_c;
    public tk2dSprite button_tk2ds;

    public tk2dSprite text_tk2ds;
    public tk2dSprite text10_tk2ds;
    public tk2dSprite text01_tk2ds;

    private VoidDelegate _endFunc;

    private float _time = 10.0f;
    private string defaultStatusText = "wait";

    /// <summary>
    /// Set only by Stop; while it is true, StartCoutDown does nothing.
    /// </summary>
    bool isDestroy;

    void Awake() {
        button.buttonDownEvent += ButtonDownFunc;
        button.buttonUpEvent += ButtonUpFunc;
        button.buttonOverEvent += ButtonDownFunc;
        button.buttonExitEvent += ButtonExitFunc;
    }

    public void StartCoutDown(float time, string status_Text, string buttonSpriteID, bool buttonOn = true, VoidDelegate endFunc = null) {
        if(isDestroy)return;
        _time = time;
        int cTime = (int)Mathf.Round(_time);
        ChangeTimeText();
        _endFunc = endFunc;

        button_c.enabled = buttonOn;
        button_tk2ds.SetSprite(buttonSpriteID);
        text_tk2ds.SetSprite(status_Text);
        // Enabling the component is what makes Update tick.
        enabled = true;
    }

    void Update() {
        _time -= Time.deltaTime;
        ChangeTimeText();
        if (_time < 0.5f) {
            text_tk2ds.SetSprite(defaultStatusText);
            enabled = false;
            if(_endFunc != null) {
                VoidDelegate endFunc = _endFunc;
                // Cleared before the call so the callback can never run twice, even if AddTime
                // re-enables the countdown, and a countdown it starts keeps its own callback.
                _endFunc = null;
                endFunc();
            }
        }
    }

    void ButtonDownFunc(Transform t) {
        button_tk2ds.SetSprite("multiplay_counter_button_on");
    }

    void ButtonUpFunc(Transform t, int i = -1) {
        button_tk2ds.SetSprite("multiplay_counter_button_yellow");

        enabled = false;
        // Pressing the button ends the countdown early; the time check avoids a second call once
        // Update has already fired it. A countdown the callback starts keeps its own callback.
        if (_endFunc != null && _time > 0.5f) {
            VoidDelegate endFunc = _endFunc;
            _endFunc = null;
            endFunc();
        }
    }

    void ButtonExitFunc(Transform t) {
        button_tk2ds.SetSprite("multiplay_counter_button_yellow");
    }

    void buttonColorUpdate(bool isLight) {
        if (isLight) {
            button_tk2ds.SetSprite("multiplay_counter_button");
        }
        else {
            button_tk2ds.SetSprite("multiplay_counter_button_touch");
        }
    }

    /// <summary>
    /// Adds seconds to a running or finished countdown and turns ticking back on; a negative value
    /// shortens it.
    /// </summary>
    public void AddTime(float value) {
        _time += value;
        if(!enabled) {
            enabled = true;
        }
    }

    /// <summary>
    /// Rounds the remaining time and shows the tens and ones as digit sprite names, e.g. 37.6 gives
    /// "3" and "8". Either digit sprite may be unassigned, and is then skipped.
    /// </summary>
    public void ChangeTimeText() {
        int cTime = (int)Mathf.Round(_time);
        if(text10_tk2ds != null) {
            text10_tk2ds.SetSprite((cTime / 10).ToString());
        }
        if(text01_tk2ds != null) {
            text01_tk2ds.SetSprite((cTime % 10).ToString());
        }
    }

    public void Stop(bool isDestory = true) {
        enabled = false;
        isDestroy = isDestory;
    }
}
