/*
 * Abstract base for a selection panel that collects one or several choices and hands them to a
 * callback. Show starts single mode and Show_ForMutlipleSelect starts multiple mode; each sizes
 * value and resets the counters. Buttons then call SetValue followed by ReturnValue. Single mode
 * returns as soon as a positive value is stored, and multiple mode only once every slot is filled.
 */
using UnityEngine;

public abstract class GamePlaySelect_UI : MonoBehaviour 
{
    public enum Type
    {
        None,
        SelectElement,
    }

    protected Vector3[] buttonsPos;
    public Transform[] buttonsParent;
    public GamePlaySelect_Button[] buttons;
    public Renderer bg_R;
    protected Type selectType = Type.None;

    protected VoidDelegateInt _actionForSignleChoose;

    protected VoidDelegateMIntArray _actionForMultipleChoose;
    bool multipleReturned = false;
    bool multipleMode = false;

    public virtual void Init()
    {
        gameObject.SetActive(false);

        if (bg_R != null)
        {
            // Tints the panel background to 75% opaque black.
            bg_R.material.color = new Color(0f, 0f, 0f, 0.75f);
        }

        transform.parent = RestoreGameplay.gameObjectDisableEachGameT;
        selectedNum = 0;
        multipleReturned = false;
    }

    protected int[] value;

    int selectedNum = 0;
    public virtual void Show(OBDEZA.MBoolArray canSelect, VoidDelegateInt actionForSignleChoose)
    {
        value = new int[1];
        multipleMode = false;
        _actionForSignleChoose = actionForSignleChoose;
        gameObject.SetActive(true);
        selectedNum = 0;
    }

    public virtual void Show(bool[] canSelect, VoidDelegateInt actionForSignleChoose)
    {
        Show(OBDEZA.MBoolArray.ConvertFromBoolArray(canSelect), actionForSignleChoose);
    }

    public void Disable()
    {
        gameObject.SetActive(false);

        switch (selectType)
        {
            case Type.SelectElement:
                GamePlaySelectElement_MultipleInfo.instance.ResetThis();
                break;
        }
    }

    public void SetValue(int val)
    {
        // Picks that arrive after the array is full are ignored, so in single mode only the first
        // pick since Show counts.
        if (selectedNum >= value.Length)
        {
            return;
        }

        value[selectedNum] = val;
        selectedNum += 1;
        if (value.Length > 1)
        {
            switch (selectType)
            {
                case Type.SelectElement:
                    GamePlaySelectElement_MultipleInfo.instance.UpdateInfo(val, selectedNum);
                    break;
            }
        }
    }

    public void RemoveValue(int val)
    {
        value[0] = val;
    }

    /// <summary>
    /// A stored value of 0 or below does not close a single-choice panel. With three picks, the
    /// third SetValue makes selectedNum 3, equal to the length, and the result is sent 0.6 s later.
    /// During that wait multipleReturned stops further calls from scheduling it again, and GUI
    /// buttons stay disabled.
    /// </summary>
    public virtual void ReturnValue()
    {
        if (!multipleMode && value.Length == 1 && value[0] > 0)
        {
            Disable();
            _actionForSignleChoose(value[0]);
        }
        else if (multipleMode && selectedNum == value.Length && !multipleReturned)
        {
            multipleReturned = true;
            GUILibObject.DisableGUIButton();
            // Invoke finds the method by its name, so renaming ReturnForMultipleValue stops the
            // callback from running.
            Invoke("ReturnForMultipleValue", 0.6f);
        }
    }

    public virtual void Show_ForMutlipleSelect(OBDEZA.MBoolArray canSelect, int selectTimes, VoidDelegateMIntArray actionForMultipleChoose)
    {
        value = new int[selectTimes];
        multipleMode = true;
        _actionForMultipleChoose = actionForMultipleChoose;
        gameObject.SetActive(true);

        selectedNum = 0;
        multipleReturned = false;
    }

    void ReturnForMultipleValue()
    {
        Disable();
        GUILibObject.EnableGUIButton();
        _actionForMultipleChoose(OBDEZA.MIntArray.ConvertFromIntArray(value));
    }
}
